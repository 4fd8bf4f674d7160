/*
 * Interfaces for Unity Spine components. One exposes a skeleton with local, world and completion
 * bone-update events plus LateUpdate, one exposes its data asset, and one its animation state.
 */
using UnityEngine;

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate ();
		Skeleton Skeleton { get; }
	}

	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
