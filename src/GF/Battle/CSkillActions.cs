/*
 * Builds a skill's event timeline from its config. The action config found through the skill's
 * actionId supplies comma-separated lists for animations, effects, sounds, screen effects and time
 * stops. Each entry becomes one event, taking its delay, speed or duration from the same position
 * in the parallel lists. The constructor parses at once, and the merged events are sorted by
 * Frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GF.Battle
{
    public class CSkillActions
    {
        public const int INVALID_SKILLID = -1;

        private const char c_spliter = ',';


        private BattleSkillCfg mSkillCfg;

        public int                           TotalFrames;
        List<CSkillEvent> mSkillEventList = new List<CSkillEvent>();

        public CSkillActions(BattleSkillCfg cfg)
        {

            // cfg must be non-null here, since _LoadEvents reads its actionId right away; only
            // GetSkillID tolerates a null config.
            mSkillCfg = cfg;
            _LoadEvents();
        }

        public int GetSkillID()
        {
            return mSkillCfg != null ? (int)mSkillCfg.GetID() : INVALID_SKILLID;
        }

        /// <summary>
        /// Appends parsed events; if no action config matches the skill's actionId it returns early
        /// and the list stays empty.
        /// </summary>
        void _LoadEvents()
        {
            int temp;

            // Action
            BattleActionCfg act_cfg = GameData.listBTActionCfg.GetDataById(mSkillCfg.actionId);
            if (act_cfg == null)
                return;

            // Lists pair by position: the animation at index i takes delay i and speed i. An empty
            // field splits to one empty string, which fails to parse and adds no event.
            string[] pActionList = act_cfg.actionOrder.Split(c_spliter);
            string[] pActionDelay = act_cfg.actionDelay.Split(c_spliter);
            string[] pActionSpeed = act_cfg.actionPlayspeed.Split(c_spliter);
            for (int i = 0; i < pActionList.Length; ++i)
            {
                CSEAnimation tempa = new CSEAnimation();
                // Non-integer entries are dropped, but i still advances, so later entries keep
                // their positional pairing with the delay and speed lists.
                if (Int32.TryParse(pActionList[i], out temp))
                {
                    tempa.AnimationID = temp;

                    // With no delay at this position Frame stays 0; a present but unparsable delay
                    // gives -1.
                    if (i < pActionDelay.Length)
                    {
                        tempa.Frame = Int32.TryParse(pActionDelay[i], out temp) ? temp : -1;
                    }

                    if (i < pActionSpeed.Length)
                    {
                        // Speed is in hundredths: "150" gives 1.5, an unparsable entry gives 1.0,
                        // and no entry leaves Speed at 0.
                        tempa.Speed = Int32.TryParse(pActionSpeed[i], out temp) ? temp * 0.01f : 1.0f;
                    }

                    mSkillEventList.Add(tempa);
                }
            }

            // Effect
            string[] pEffectList = act_cfg.creationOrder.Split(c_spliter);
            string[] pEffectDelay = act_cfg.creationDelay.Split(c_spliter);

            for (int i = 0; i < pEffectList.Length; ++i)
            {
                CSEEffect tempe = new CSEEffect();
                if (Int32.TryParse(pEffectList[i], out temp))
                {
                    tempe.EffectCfg = GameData.listBTCreationInfo.GetDataById(temp);

                    if (i < pEffectDelay.Length)
                    {
                        tempe.Frame = Int32.TryParse(pEffectDelay[i], out temp) ? temp : -1;
                    }

                    mSkillEventList.Add(tempe);
                }
            }

            // Sound
            string[] pSoundList = act_cfg.soundOrder.Split(c_spliter);
            string[] pSoundDelay = act_cfg.soundDelay.Split(c_spliter);

            for (int i = 0; i < pSoundList.Length; ++i)
            {
                CSESound temps = new CSESound();
                if (Int32.TryParse(pSoundList[i], out temp))
                {
                    temps.SoundID = temp;

                    if (i < pSoundDelay.Length)
                    {
                        temps.Frame = Int32.TryParse(pSoundDelay[i], out temp) ? temp : -1;
                    }

                    mSkillEventList.Add(temps);
                }
            }

            // Screen Effect
            string[] pScrList = act_cfg.effectOrder.Split(c_spliter);
            string[] pScrDelay = act_cfg.effectDelay.Split(c_spliter);
            string[] pScrDuration = act_cfg.effectDuration.Split(c_spliter);

            for (int i = 0; i < pScrList.Length; ++i)
            {
                CSEScrEffect temps = new CSEScrEffect();

                // An entry may carry arguments in parentheses, e.g. "12(a;b)" gives ID 12 and
                // infos ["a", "b"]; without both brackets the whole entry is parsed as the ID and
                // infos stays null.
                int index0 = pScrList[i].IndexOf('(');
                int index1 = pScrList[i].IndexOf(')');

                if (index0 != -1 && index1 != -1)
                {
                    temps.ID = Int32.TryParse(pScrList[i].Substring(0, index0), out temp) ? temp : 0;
                    temps.infos = pScrList[i].Substring(index0 + 1, index1 - index0 - 1).Split(';'); 
                }
                else
                {
                    temps.ID = Int32.TryParse(pScrList[i], out temp) ? temp : 0;
                }

                // ID 0, from a zero or unparsable entry, skips the event; the delay and duration
                // lists still pair by position i.
                if (temps.ID == 0)
                    continue;

                if (i < pScrDelay.Length)
                {
                    temps.Frame = Int32.TryParse(pScrDelay[i], out temp) ? temp : -1;
                }

                if (i < pScrDuration.Length)
                {
                    temps.Duration = Int32.TryParse(pScrDuration[i], out temp) ? temp : -1;
                }

                mSkillEventList.Add(temps);
            }

            // StopTime
            string[] pStopTimeDelay = act_cfg.stopTimeDelay.Split(c_spliter);
            string[] pStopTimeDuration = act_cfg.stopTimeDuration.Split(c_spliter);
            string[] pStopTimeSpeed = act_cfg.stopTimeSpeed.Split(c_spliter);

            // Time stops have no ID list, so the delay list drives the loop: each parsable delay
            // becomes one event at that frame.
            for (int i = 0; i < pStopTimeDelay.Length; ++i)
            {
                CSEStopTime temps = new CSEStopTime();
                if (Int32.TryParse(pStopTimeDelay[i], out temp))
                {
                    temps.Frame = temp;

                    if (i < pStopTimeDuration.Length)
                    {
                        temps.Duration = Int32.TryParse(pStopTimeDuration[i], out temp) ? temp : -1;
                    }

                    if (i < pStopTimeSpeed.Length)
                    {
                        // Speed in hundredths, e.g. "20" gives 0.2; an unparsable entry falls back
                        // to 0.
                        temps.Speed = Int32.TryParse(pStopTimeSpeed[i], out temp) ? temp * 0.01f : 0.0f;
                    }

                    mSkillEventList.Add(temps);
                }
            }


            // 从小到大排序
            mSkillEventList.Sort((CSkillEvent left, CSkillEvent right) => { return left.Frame < right.Frame ? -1 : 1; });
        }

        public List<CSkillEvent> GetEventList()
        {
            // Returns the internal list, not a copy, so changes by callers affect this object.
            return mSkillEventList;
        }
    }
}
