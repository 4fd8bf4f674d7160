/*
 * Base for constraint components on a skeleton-utility bone. Enabling registers the component with
 * the SkeletonUtility on itself or a parent, disabling unregisters it, and subclasses supply
 * DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	[ExecuteInEditMode]
	[RequireComponent(typeof(SkeletonUtilityBone))]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}
		
		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}

		public abstract void DoUpdate ();
	}
}
