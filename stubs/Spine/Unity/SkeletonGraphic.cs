// Stand-in for the Spine runtime: SkeletonGraphic (UI skeleton) without drawing; its state advances each Update.
using UnityEngine;

namespace Spine.Unity {
	/// <summary>startingAnimation/startingLoop are the starting animation, as in the inspector.</summary>
	public class SkeletonGraphic : UnityEngine.UI.Graphic, IAnimationStateComponent {
		public SkeletonDataAsset skeletonDataAsset;
		public string startingAnimation;
		public bool startingLoop;

		[System.NonSerialized] Spine.AnimationState madeState;

		public Spine.AnimationState AnimationState {
			get {
				if (madeState == null || madeState.owner != (object)this) {
					madeState = new Spine.AnimationState(this, animationName => SkeletonDataAsset.DurationOf(skeletonDataAsset, animationName));
					if (!string.IsNullOrEmpty(startingAnimation)) madeState.SetAnimation(0, startingAnimation, startingLoop);
				}
				return madeState;
			}
		}

		void Update () {
			AnimationState.Update(Time.deltaTime);
		}
	}
}
