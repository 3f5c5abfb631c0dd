// Stand-in for Spine.Bone (Spine runtime): a bone with its world position and rotation (no art: at the skeleton's origin).
namespace Spine
{
    public class Bone
    {
        public BoneData data;
        public float worldX;
        public float worldY;

        public Bone(BoneData data)
        {
            this.data = data;
        }

        public float WorldX { get { return worldX; } }
        public float WorldY { get { return worldY; } }
        public float WorldRotation { get; set; }
    }
}
