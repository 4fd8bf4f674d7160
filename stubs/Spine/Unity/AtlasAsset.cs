// Stand-in for the Spine runtime: atlas asset holding only its materials.
using UnityEngine;

namespace Spine.Unity {
	public class AtlasAsset : ScriptableObject {
		public Material[] materials;

		[System.NonSerialized] Atlas atlas;

		public Atlas GetAtlas () {
			if (atlas == null) {
				var page = new AtlasPage { name = name };
				if (materials != null && materials.Length > 0) page.rendererObject = materials[0];
				atlas = new Atlas(page);
			}
			return atlas;
		}
	}
}
