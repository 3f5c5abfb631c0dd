// Stand-in for Spine.BoneData (Spine runtime): a bone's name.
namespace Spine
{
    public class BoneData
    {
        public string name;

        public BoneData(string name)
        {
            this.name = name;
        }
    }
}
