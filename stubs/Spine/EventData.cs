// Stand-in for Spine.EventData (Spine runtime): the name of an animation event.
namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
