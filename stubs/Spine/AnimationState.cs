// Stand-in for the Spine runtime: animation state with nominal durations, no skeleton files or drawing.
using System.Collections.Generic;

namespace Spine {
	public class Animation {
		public string name;
		internal float duration;

		public Animation (string name, float duration) {
			this.name = name;
			this.duration = duration;
		}

		public string Name { get { return name; } }
		public float Duration { get { return duration; } }
	}

	public class TrackEntry {
		internal int trackIndex;
		internal Animation animation;
		internal bool loop;
		internal float trackTime;
		internal float nextEnd;
		internal bool complete;

		public Animation Animation { get { return animation; } }
		public bool Loop { get { return loop; } }
	}

	/// <summary>
	/// Each track entry runs for its animation's duration; Complete is raised at every loop end,
	/// and once for a non-looping entry, which then stays current at its end.
	/// </summary>
	public class AnimationState {
		public delegate void TrackEntryDelegate (TrackEntry trackEntry);

		public event TrackEntryDelegate Complete;

		public float TimeScale = 1f;

		internal object owner;
		internal System.Func<string, float> durationOf;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState (object owner, System.Func<string, float> durationOf) {
			this.owner = owner;
			this.durationOf = durationOf;
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			float duration = durationOf != null ? durationOf(animationName) : 1f;
			var entry = new TrackEntry {
				trackIndex = trackIndex,
				animation = new Animation(animationName, duration),
				loop = loop,
				nextEnd = duration
			};
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent (int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTracks () {
			tracks.Clear();
		}

		public void Update (float delta) {
			delta *= TimeScale;
			foreach (TrackEntry entry in tracks.ToArray()) {
				if (entry == null) continue;
				entry.trackTime += delta;
				float duration = entry.animation.duration;
				if (entry.loop) {
					if (duration <= 0f) {
						if (!Raise(entry)) continue;
					} else {
						while (entry.trackTime >= entry.nextEnd) {
							entry.nextEnd += duration;
							if (!Raise(entry)) break;
						}
					}
				} else if (!entry.complete && entry.trackTime >= duration) {
					entry.complete = true;
					Raise(entry);
				}
			}
		}

		// Raises Complete; false once a handler has replaced or cleared the entry.
		bool Raise (TrackEntry entry) {
			if (Complete != null) Complete(entry);
			return GetCurrent(entry.trackIndex) == entry;
		}
	}
}
