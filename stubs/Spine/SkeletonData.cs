// Stand-in for Spine.SkeletonData (Spine runtime): a skeleton's animations. Without the art, an animation asked for by name is made with the default duration.
namespace Spine
{
    public class SkeletonData
    {
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            foreach (Animation a in Animations)
            {
                if (a.Name == animationName) return a;
            }
            Animation made = new Animation(animationName, Animation.DefaultDuration);
            Animations.Add(made);
            return made;
        }
    }
}
