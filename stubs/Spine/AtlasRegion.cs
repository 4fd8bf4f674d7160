// Stand-in for the Spine runtime: an atlas whose regions are made on demand by name (no atlas files).
using System.Collections.Generic;

namespace Spine {
	public class AtlasPage {
		public string name;
		public object rendererObject;
	}

	public class AtlasRegion {
		public AtlasPage page;
		public string name;
		public float u, v, u2, v2;
		public bool rotate;
		public float offsetX, offsetY;
		public int width, height, originalWidth, originalHeight;
	}

	/// <summary>Every region name is found, on one page whose renderer object is the atlas material.</summary>
	public class Atlas {
		readonly AtlasPage page;
		readonly Dictionary<string, AtlasRegion> regions = new Dictionary<string, AtlasRegion>();

		internal Atlas (AtlasPage page) {
			this.page = page;
		}

		public AtlasRegion FindRegion (string name) {
			AtlasRegion region;
			if (!regions.TryGetValue(name, out region)) {
				region = new AtlasRegion { page = page, name = name, u2 = 1f, v2 = 1f };
				regions[name] = region;
			}
			return region;
		}
	}
}
