/*
 * Skill event tagged as the stop-time type; Speed is a fraction, e.g. config 50 gives 0.5.
 */
using UnityEngine;

namespace GF.Battle
{
    public class CSEStopTime : CSkillEvent
    {
        public int Duration;
        public float Speed;

        public CSEStopTime()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_STOPTIME;
        }
    }
}
