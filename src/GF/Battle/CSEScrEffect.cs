// 全屏效果
using UnityEngine;

namespace GF.Battle
{
    public class CSEScrEffect : CSkillEvent
    {
        public int      ID;
        public int      Duration;

        /// <summary>
        /// Arguments split on ';' from the parentheses of the config entry; null when the entry had
        /// none.
        /// </summary>
        public string[] infos;

        public CSEScrEffect()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_SCREFFECT;
        }
    }
}
