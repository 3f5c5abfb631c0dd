// Stand-in for Spine.TrackEntry (Spine runtime): an animation playing (or queued) on a track, with its end time.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay;
        internal float time;
        internal bool loop;
        internal int completedLoops;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            this.loop = loop;
            EndTime = animation.Duration;
        }

        public Animation Animation { get; private set; }
        public float EndTime { get; private set; }
    }
}
