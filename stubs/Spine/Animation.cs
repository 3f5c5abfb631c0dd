// Stand-in for Spine.Animation (Spine runtime): a named animation with a duration and the events it fires at given times.
namespace Spine
{
    public class Animation
    {
        // Length of an animation the skeleton data does not time otherwise, in seconds.
        public const float DefaultDuration = 1f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
        public ExposedList<Event> Events { get; } = new ExposedList<Event>();
    }
}
