/*
 * Holds an ordered list of skill events with a frame counter that starts at zero; callers read
 * EventCount() and then fetch events by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GF.Battle
{
    /// <summary>
    /// 技能事件序列
    /// </summary>
    public class CSESequence
    {
        int                         m_nFrame;
        List<CSkillEvent>	        m_SkillEvents = new List<CSkillEvent>();

        public CSESequence()
        {
            m_nFrame = 0;
        }

        public int Frame()
        {
            return m_nFrame;
        }

        void AddEvent(CSkillEvent pEvent)
        {
            m_SkillEvents.Add(pEvent);
        }

        /// <summary>
        /// Indexes the list directly, so an index outside 0 to EventCount()-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CSkillEvent GetEvent(int index)
        {
            return m_SkillEvents[index];
        }

        /// <summary>
        /// 获取当前频窜事件总数
        /// </summary>
        public int EventCount()
        {
            return m_SkillEvents.Count;
        }

        public bool Load(BattleSkillCfg cfg)
        {
            return true;
        }

        void Destroy()
        {
            for (int i = 0; i < m_SkillEvents.Count; ++i)
                m_SkillEvents[i] = null;

            m_SkillEvents.Clear();
        }
    }
}
