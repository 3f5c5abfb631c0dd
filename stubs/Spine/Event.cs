// Stand-in for Spine.Event (Spine runtime): an event an animation fires at a time, with its int value.
namespace Spine
{
    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
    }
}
