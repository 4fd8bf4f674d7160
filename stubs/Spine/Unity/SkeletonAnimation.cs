// Stand-in for the Spine runtime: SkeletonAnimation without drawing; its state advances each Update.
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// state and skeleton are made on first use, so they work right after AddComponent or
	/// Instantiate; a clone gets its own. AnimationName/loop are the starting animation, as in
	/// the inspector.
	/// </summary>
	public class SkeletonAnimation : MonoBehaviour, ISkeletonAnimation, IAnimationStateComponent, ISkeletonComponent {
		public SkeletonDataAsset skeletonDataAsset;
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;

		[System.NonSerialized] Spine.AnimationState madeState;
		[System.NonSerialized] Skeleton madeSkeleton;

		public event UpdateBonesDelegate UpdateLocal;
		public event UpdateBonesDelegate UpdateWorld;
		public event UpdateBonesDelegate UpdateComplete;

		public Spine.AnimationState state {
			get {
				if (madeState == null || madeState.owner != (object)this) {
					madeState = new Spine.AnimationState(this, animationName => SkeletonDataAsset.DurationOf(skeletonDataAsset, animationName));
					if (!string.IsNullOrEmpty(AnimationName)) madeState.SetAnimation(0, AnimationName, loop);
				}
				return madeState;
			}
		}

		public Skeleton skeleton {
			get {
				if (madeSkeleton == null || madeSkeleton.owner != (object)this)
					madeSkeleton = new Skeleton { owner = this };
				return madeSkeleton;
			}
		}

		public Spine.AnimationState AnimationState { get { return state; } }
		public Skeleton Skeleton { get { return skeleton; } }
		public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

		void Update () {
			state.Update(Time.deltaTime * timeScale);
		}

		public void LateUpdate () {
			if (UpdateLocal != null) UpdateLocal(this);
			if (UpdateWorld != null) UpdateWorld(this);
			if (UpdateComplete != null) UpdateComplete(this);
		}
	}
}
