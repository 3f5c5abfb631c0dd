/*
 * Models one buff or debuff on a battle character, built from a skill config and a buff config.
 * The constructor resolves the strength and the duration through SkillUtils.GetSkillPoolValue,
 * picking the buff-config field that matches the condition type. GetConditionValue then scales a
 * stat by that strength as a percentage, but only while the condition is active and of the
 * requested type. Type, id and delay are read from the buff config on each access rather than
 * stored.
 */
using System.Collections.Generic;
using GF.Battle;
using UnityEngine;

namespace GF.Battle {
    public class CharacterCondition {
        public BattleSkillCfg skillCfg;
        public BattleBuffCfg buffCfg;

        public int duration;
        public int num;
        public float value;
        public bool active;

        public CharacterCondition (BattleSkillCfg skillCfg, BattleBuffCfg buffCfg, int num = 1) {
            this.buffCfg = buffCfg;
            this.skillCfg = skillCfg;
            this.num = num;
            // buffCfg must be assigned before _GetValue runs, because _GetValue reads the
            // condition type from it.
            value = _GetValue ();
            duration = (int) SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.duration);
        }

        public int id {
            get {
                return (int) buffCfg.GetID ();
            }
        }

        public CharacterConditionType conditionType {
            get {
                return (CharacterConditionType) buffCfg.type;
            }
        }

        public int delay {
            get {
                return buffCfg.delay;
            }
        }

        public bool IsDebuff () {
            // Type numbers above 200 are debuffs; 200 itself counts as a buff.
            return buffCfg.type > 200;
        }

        /// <summary>
        /// 获得Buff， Debuff的变化值
        /// </summary>
        public float GetConditionValue (CharacterConditionType type, float var) {
            // The strength is a percentage of the incoming value: a value of 120 turns 50 into 60.
            // Inactive or non-matching conditions return var unchanged.
            if (active && type == conditionType) {
                return var * this.value * 0.01f;
            }
            return var;
        }

        /// <summary>
        /// Each buff and its debuff counterpart read the same buff-config field. Without a skill
        /// config, or for any other type, the strength is 0.
        /// </summary>
        float _GetValue () {
            if (skillCfg == null) {
                return 0f;
            }

            switch (conditionType) {
                case CharacterConditionType.powBuff:
                case CharacterConditionType.powDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.powNumber);
                case CharacterConditionType.dodgeBuff:
                case CharacterConditionType.dodgeDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.dodgeNumber);
                case CharacterConditionType.hitBuff:
                case CharacterConditionType.hitDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.hitNumber);
                case CharacterConditionType.rateBuff:
                case CharacterConditionType.rateDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.rateNumber);
                case CharacterConditionType.moveBuff:
                case CharacterConditionType.moveDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.moveNumber);
                case CharacterConditionType.critBuff:
                case CharacterConditionType.critDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.criticalNumber);
                case CharacterConditionType.piercingBuff:
                case CharacterConditionType.piercingDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.armorReduceNumber);
                case CharacterConditionType.armorBuff:
                case CharacterConditionType.armorDebuff:
                    return SkillUtils.GetSkillPoolValue (skillCfg, buffCfg.damageReduceNumber);
                default:
                    return 0f;
            }
        }

    }

    public class BattleCharacterEffect {
        public List<uint> listEffect = new List<uint> ();
        public int count;
        public int creationId;
    }
}
