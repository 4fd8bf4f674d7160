// Stand-in for the Spine runtime: the Spine.Unity.Modules namespace (imported by src, no member used).
using UnityEngine;

namespace Spine.Unity.Modules {
	public class SkeletonRenderSeparator : MonoBehaviour {
	}
}
