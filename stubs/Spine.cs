// Stand-in for the Spine runtime, not the real library: the animation names and flags that the
// game sets are only held; no skeleton is drawn.
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
    }

    public class TrackEntry
    {
        public Animation animation;
    }

    public class AnimationState
    {
        public float TimeScale = 1;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public bool loop;
        public bool initialFlipX;
        public Spine.AnimationState AnimationState = new Spine.AnimationState();
        public void Initialize(bool overwrite) { }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (SkeletonAnimation)base.CloneFor(owner);
            copy.AnimationState = new Spine.AnimationState();
            return copy;
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public bool startingLoop;
        public string startingAnimation;
        public void Initialize(bool overwrite) { }
    }
}
