// Stand-in for the Spine runtime (spine-unity 3.x): SetAnimation is accepted; draws, keeps and prints nothing.
using UnityEngine;

namespace Spine
{
    public class TrackEntry { }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public global::Spine.AnimationState state = new global::Spine.AnimationState();
    }
}
