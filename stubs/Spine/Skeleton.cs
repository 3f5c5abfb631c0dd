// Stand-in for Spine.Skeleton (Spine runtime): a skeleton of the data; without the art, a bone asked for by name is made at the origin.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly List<Bone> bones = new List<Bone>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        public Bone FindBone(string boneName)
        {
            if (boneName == null) return null;
            foreach (Bone b in bones)
            {
                if (b.data.name == boneName) return b;
            }
            Bone made = new Bone(new BoneData(boneName));
            bones.Add(made);
            return made;
        }
    }
}
