/*
 * Skill event tagged as the effect type, holding the creation config that CSkillActions looks up
 * by ID.
 */
using UnityEngine;

namespace GF.Battle
{
    public class CSEEffect : CSkillEvent
    {
        public BattleCreationCfg EffectCfg;

        public CSEEffect()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_EFFECT;
        }

        void _Destroy()
        {
            
        }

        public override void LoadRes()
        {

        }
    }
}
