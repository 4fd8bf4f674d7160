// Stand-in for the Spine runtime: SkeletonUtility and SkeletonUtilityBone (named by src/Spine/Unity/SkeletonUtilityConstraint.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonUtility : MonoBehaviour {
		[System.NonSerialized] internal readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

		public void RegisterConstraint (SkeletonUtilityConstraint constraint) {
			constraints.Add(constraint);
		}

		public void UnregisterConstraint (SkeletonUtilityConstraint constraint) {
			constraints.Remove(constraint);
		}
	}

	public class SkeletonUtilityBone : MonoBehaviour {
	}
}
