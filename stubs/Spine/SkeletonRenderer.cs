// Stand-in for Spine.Unity.SkeletonRenderer (spine-unity): the component holding a skeleton made from its SkeletonDataAsset; drawing is a no-op.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        // Built on first use for this object; readonly so that a copy made by Instantiate builds its own.
        internal readonly Built built = new Built();

        internal class Built
        {
            internal Skeleton skeleton;
            internal AnimationState state;
        }

        public Skeleton skeleton
        {
            get
            {
                if (built.skeleton == null)
                {
                    SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : new SkeletonData();
                    built.skeleton = new Skeleton(data);
                }
                return built.skeleton;
            }
        }
    }
}
