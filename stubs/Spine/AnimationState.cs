// Stand-in for Spine.AnimationState (Spine runtime): tracks of animations advanced by time; fires start, event, complete and end as animations play, loop and end.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; private set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        // Plays the animation on the track now, dropping what was playing or queued there.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(Data.SkeletonData.FindAnimation(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // Queues the animation after the last one on the track. delay > 0: seconds after that one starts;
        // delay <= 0: when it ends, plus delay. On an empty track it starts after delay.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(Data.SkeletonData.FindAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = delay;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            entry.delay = delay <= 0f ? delay + last.EndTime : delay;
            last.next = entry;
            return entry;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (old != null && End != null) End(this, trackIndex);
            if (tracks[trackIndex] == entry && Start != null) Start(this, trackIndex);
        }

        /// <summary>
        /// Unlike Spine's own AnimationState, which fires Event and Complete from Apply as it poses
        /// the skeleton (one Complete per Apply that passes a loop end), this stub fires them here
        /// in Update, one Complete for each finished loop, and never poses a skeleton.
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float step = delta;
                if (e.delay > 0f)
                {
                    e.delay -= step;
                    if (e.delay > 0f) continue;
                    step = -e.delay;
                    e.delay = 0f;
                }
                float last = e.time;
                float now = last + step;
                e.time = now;
                float duration = e.EndTime;

                if (!FireEvents(i, e, last, now)) continue;

                if (duration > 0f && e.loop)
                {
                    int done = (int)(now / duration);
                    while (e.completedLoops < done && tracks[i] == e)
                    {
                        e.completedLoops++;
                        if (Complete != null) Complete(this, i, e.completedLoops);
                    }
                }
                else if (!e.loop && now >= duration && e.completedLoops == 0)
                {
                    e.completedLoops = 1;
                    if (Complete != null) Complete(this, i, 1);
                }
                if (tracks[i] != e) continue;

                if (e.next != null && now >= e.next.delay)
                {
                    TrackEntry n = e.next;
                    n.time = now - n.delay;
                    n.delay = 0f;
                    SetCurrent(i, n);
                }
                else if (e.next == null && !e.loop && now >= duration)
                {
                    tracks[i] = null;
                    if (End != null) End(this, i);
                }
            }
        }

        // Fires the animation's events whose time was passed in (last, now]; false if a handler replaced the entry.
        bool FireEvents(int trackIndex, TrackEntry e, float last, float now)
        {
            float duration = e.EndTime;
            ExposedList<Spine.Event> events = e.Animation.Events;
            if (events.Count == 0 || duration <= 0f) return true;
            int firstLoop = e.loop ? (int)(last / duration) : 0;
            int lastLoop = e.loop ? (int)(now / duration) : 0;
            for (int k = firstLoop; k <= lastLoop; k++)
            {
                foreach (Spine.Event ev in events.ToArray())
                {
                    float at = k * duration + ev.Time;
                    bool passed = (at > last || (at == 0f && last == 0f && now > 0f)) && at <= now;
                    if (!passed) continue;
                    if (Event != null) Event(this, trackIndex, ev);
                    if (tracks[trackIndex] != e) return false;
                }
            }
            return true;
        }
    }
}
