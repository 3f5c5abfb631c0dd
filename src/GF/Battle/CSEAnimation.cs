/*
 * Skill event tagged as the animation type, carrying the animation ID, playback speed and frame
 * counts for the clip.
 */
using UnityEngine;

namespace GF.Battle
{
    public class CSEAnimation : CSkillEvent
    {
        // 动画ID
        public int      AnimationID;

        // 动画速度
        public float    Speed;

        // 动画总帧数
        public ushort   TotalFrames;

        // 动画每个方向帧
        public ushort   PerDirFrames;


        public CSEAnimation()
        {
            EventType = SKILL_EVENT_TYPE.SKILL_EVENT_ANIMATION;
        }
    }
}
