// Stand-in for Spine.AnimationStateData (Spine runtime): the skeleton data an AnimationState plays from.
namespace Spine
{
    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get { return skeletonData; } }
    }
}
