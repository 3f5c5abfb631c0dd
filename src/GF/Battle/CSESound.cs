/*
 * Skill event tagged as the sound type, carrying a sound ID plus fade, volume and repeat settings;
 * CSkillActions fills only SoundID and Frame.
 */
using UnityEngine;

namespace GF.Battle
{
    public class CSESound : CSkillEvent
    {
        // 音效ID
        public int   SoundID;

        // 淡入
        public uint  FadeIn;

        // 淡出
        public uint  FadeOut;

        // 播放音量
        public float Volume;

        // 是否重复
        public bool Repeat;

        public CSESound()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_SOUND;
        }

        public bool Load()
        {
            return true;
        }

        public override void LoadRes()
        {

        }
    }
}
