// Stand-in for the Spine runtime: skeleton data asset holding only animation durations.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonDataAsset : ScriptableObject {
		/// <summary>Animation name to seconds; an animation not listed lasts one second.</summary>
		public Dictionary<string, float> durations = new Dictionary<string, float>();

		internal static float DurationOf (SkeletonDataAsset asset, string animationName) {
			float duration;
			if (asset != null && animationName != null && asset.durations.TryGetValue(animationName, out duration))
				return duration;
			return 1f;
		}
	}
}
