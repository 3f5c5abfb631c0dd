/*
 * Base for all skill events: each subclass constructor overwrites EventType, and Frame is the
 * offset CSkillActions sorts by.
 */
using UnityEngine;

namespace GF.Battle
{
    public class CSkillEvent
    {
        public enum SKILL_EVENT_TYPE
        {
            SKILL_EVENT_ANIMATION,
            SKILL_EVENT_EFFECT,
            SKILL_EVENT_SOUND,
            SKILL_EVENT_SCREFFECT,
            SKILL_EVENT_STOPTIME
        }

        public SKILL_EVENT_TYPE EventType;

        // 相对第一帧时间(latency)
        public int              Frame;

        public CSkillEvent()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_ANIMATION;
        }

        /// <summary>
        /// Overridden by CSEEffect and CSESound, both with empty bodies.
        /// </summary>
        public virtual void LoadRes()
        {

        }
    }
}
