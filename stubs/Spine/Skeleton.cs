// Stand-in for the Spine runtime: a skeleton that only keeps each slot's attachment name and visibility.
using System.Collections.Generic;

namespace Spine {
	public class Attachment {
		readonly string name;

		public Attachment (string name) {
			this.name = name;
		}

		public string Name { get { return name; } }
	}

	public class Slot {
		/// <summary>False hides the slot.</summary>
		public bool Visible = true;
		public Attachment Attachment;
	}

	/// <summary>
	/// Slots are made on demand by name, so what the game sets can be read back.
	/// </summary>
	public class Skeleton {
		internal object owner;
		readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

		public Slot FindSlot (string slotName) {
			Slot slot;
			if (!slots.TryGetValue(slotName, out slot)) {
				slot = new Slot();
				slots[slotName] = slot;
			}
			return slot;
		}

		public void SetAttachment (string slotName, string attachmentName) {
			FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}

		/// <summary>There are no bones or setup data here, so slots keep what the game set.</summary>
		public void SetToSetupPose () {
		}
	}
}
