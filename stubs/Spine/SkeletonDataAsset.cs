// Stand-in for Spine.Unity.SkeletonDataAsset (spine-unity): the skeleton asset (its atlases and its skeleton data, one per asset).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets;

        SkeletonData skeletonData;

        internal SkeletonData GetSkeletonData()
        {
            if (skeletonData == null) skeletonData = new SkeletonData();
            return skeletonData;
        }
    }
}
