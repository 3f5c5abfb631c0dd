/*
 * Pushes characters along the x axis over a fixed number of battle frames. AddForce queues a move
 * with a per-frame step. Once Init registers MainLoop with BattleFrameManager, it advances every
 * queued move each frame. RemoveForce ends a move, frees its character for a new one and runs its
 * callback. Uinit ends all moves before deregistering.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GF.Battle;

namespace GF.Battle
{
    /// <summary>
    /// 强制移动控制器
    /// </summary>
    public class ForceManager
    {
        static ForceManager sInstance;
        private ForceManager() { }   
        public static ForceManager Instance { 
            get { 
                if(sInstance == null)
                    sInstance = new ForceManager();
                return sInstance; 
            } 
        }

        // 强制移动单位队列
        List<cForceUnit> mForceList = new List<cForceUnit>();

        // 一个角色只能一个强制位移(Key:角色ID)
        private HashSet<long> mForceIndex = new HashSet<long>(); 

        public void Init() {
            BattleFrameManager.Register(MainLoop);
        }
        
        public void Uinit()
        {
            // Goes through RemoveForce so each pending callback still runs; iterates backward
            // because each removal shifts later indices.
            for (int i = mForceList.Count - 1; i >= 0; i--)
                RemoveForce(i);

            BattleFrameManager.DeRegister(MainLoop);
        }

        public void AddForce(BattleCharacterController target, float distance, int frame, Action finishcb = null)
        {
            // A character already being moved keeps its current move; the new request is dropped
            // without calling finishcb.
            if(mForceIndex.Contains(target.gun.id))
                return;

            cForceUnit tempf    = new cForceUnit();
            tempf.target        = target;
            tempf.curFrame      = 0;
            tempf.maxFrame      = frame;
            // Per-frame x step, e.g. distance 3 over 6 frames moves 0.5 per frame; a frame count
            // of 0 or less divides by 1, so the whole distance is covered in one tick.
            tempf.speed         = distance / Mathf.Max(frame, 1);
            tempf.finishcb      = finishcb;
            mForceList.Add(tempf);
            mForceIndex.Add(target.gun.id);
        }

        /// <summary>
        /// Runs the callback whether the move finished, failed or was cut short by Uinit.
        /// </summary>
        public void RemoveForce(int index)
        {
            cForceUnit force = mForceList[index];

            // 删除绑定记录
            if (force.target!=null)
                mForceIndex.Remove(force.target.gun.id);

            // 完成回调
            if (force.finishcb != null)
                force.finishcb();

            // 移除
            mForceList.RemoveAt(index);
        }

        void MainLoop()
        {          
            // Backward iteration lets RemoveForce delete the current entry without skipping the
            // next one.
            for (int i = mForceList.Count - 1; i >= 0; i--)
            {
                cForceUnit force = mForceList[i];

                // 失败条件
                if (force.target == null || force.target.IsDead() || force.target.IsWithDraw())
                {
                    RemoveForce(i);
                    continue;
                }

                // 刷新位置
                Vector3 targetPos   = force.target.transform.position;
                targetPos.x         += force.speed;
                force.target.transform.position = targetPos;

                // 时间完成
                if (++force.curFrame >= force.maxFrame)
                    RemoveForce(i);
            }
        }

        void _Clear() { 
            mForceIndex.Clear(); 
            mForceList.Clear(); 
        }

        private class cForceUnit
        {
            public BattleCharacterController    target;          // 强制移动目标单位
            public int                          maxFrame;
            public int                          curFrame;        
            public float                        speed;
            public Action                       finishcb;
        }
    }
}
