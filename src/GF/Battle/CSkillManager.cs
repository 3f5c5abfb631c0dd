/*
 * Caches per-skill action data built from the skill config table, and walks a skill's buffs,
 * creations and effect events to preload their resources before battle. GetSkillConfig builds and
 * stores a CSkillActions the first time an id is requested. PreloadSkill uses that cache to reach
 * effect events, while PreloadEffect and PreloadBuff call each other over linked creation and buff
 * configs. InitSkill and UninitSkill bracket a battle, and UninitSkill also empties the set of
 * preloaded creation codes, so a later battle preloads them again.
 */
using BRIRETO.Battle;
using System.Collections.Generic;

namespace GF.Battle
{
    internal class CSkillManager
    {
        public static CSkillManager Instance
        {
            get
            {
                // The instance is created on first access, with no locking.
                if ( sInstance == null )
                {
                    sInstance = new CSkillManager();
                }
                return sInstance;
            }
        }

        private static CSkillManager sInstance;

        private CSkillManager() { }

        /// <summary>
        /// Cache of skill actions by skill config id. An entry stays until _Clear runs, so repeated
        /// lookups return the same object.
        /// </summary>
        private Dictionary<int, CSkillActions> mSkillMap = new Dictionary<int, CSkillActions>();

        private Dictionary<int, CSkillHurtCfg> mSkillHurtMap = new Dictionary<int, CSkillHurtCfg>();

        /// <summary>
        /// On a miss this builds a CSkillActions from the skill config row and stores it; on a hit
        /// it returns the stored object.
        /// </summary>
        private CSkillActions _LoadSkill( int resID )
        {
            bool bExist = mSkillMap.ContainsKey( resID );
            if ( bExist == false )
            {             
                CSkillActions newResult = new CSkillActions( GameData.listBTSkillCfg.GetDataById( resID ) );
                mSkillMap.Add( resID, newResult );
                return newResult;
            }            
            return mSkillMap[resID];
        }

        public void _LoadHurtCfg()
        {
        }

        private void _Clear()
        {
            // The loop runs over a copy of the pairs, because writing a value by key while
            // enumerating the dictionary itself would invalidate the enumerator.
            foreach ( KeyValuePair<int, CSkillActions> pair in new List<KeyValuePair<int, CSkillActions>>( mSkillMap ) )
            {
                mSkillMap[pair.Key] = null;
            }
            mSkillMap.Clear();

            foreach ( KeyValuePair<int, CSkillHurtCfg> pair in new List<KeyValuePair<int, CSkillHurtCfg>>( mSkillHurtMap ) )
            {
                mSkillHurtMap[pair.Key] = null;
            }
            mSkillHurtMap.Clear();
        }

        /// <summary>
        /// Public entry to the cache. On a miss, _LoadSkill builds and adds the entry, so the first
        /// call for an id pays for construction.
        /// </summary>
        public CSkillActions GetSkillConfig( int resID )
        {
            bool bExist = mSkillMap.ContainsKey( resID );
            if ( bExist == false )
            {
                return _LoadSkill( resID );
            }

            return mSkillMap[resID];
        }

        /// <summary>
        /// This only looks up: an id with no stored hurt config returns null and nothing is loaded.
        /// </summary>
        public CSkillHurtCfg GetSkillHurtConfig( int nID )
        {
            bool bExist = mSkillHurtMap.ContainsKey( nID );
            if ( bExist == true )
            {
                return mSkillHurtMap[nID];
            }

            return null;
        }

        private void Reload()
        {
            _Clear();

            _LoadHurtCfg();
        }

        public void InitSkill()
        {
            EffectManager.Instance.Init();
            ForceManager.Instance.Init();
            // Loading the sequence sprite prefab and creating one copy, then destroying it, does
            // the load and the first instantiation during init instead of during combat.
            UnityEngine.GameObject forPreload = UnityEngine.Object.Instantiate( ResManager.GetObjectByPath( "UGUIPrefabs/Battle/SequenceSprite",".prefab" ) ) as UnityEngine.GameObject;
            UnityEngine.Object.Destroy( forPreload );
            forPreload = null;
        }

        public void UninitSkill()
        {
            EffectManager.Instance.Uinit();
            ForceManager.Instance.Uinit();
            SkillUtils.ClearManaulSkill();
            SkillUtils.ClearScout();
            // Emptying the set lets the next battle's PreloadEffect calls load each creation
            // again.
            mPreloadSet.Clear();
        }

        private HashSet<string> mPreloadSet = new HashSet<string>();
        /// <summary>
        /// Preloads the creation a buff triggers, then loads each non-empty description prefab
        /// under UGUIPrefabs/UI/ and creates an inactive copy that is destroyed at once. Prefabs
        /// that fail to load are skipped.
        /// </summary>
        private void PreloadBuff( BattleBuffCfg buff )
        {
            if (buff == null)
                return;

            if (buff.triggerCreationId != 0)
                PreloadEffect(GameData.listBTCreationInfo.GetDataById(buff.triggerCreationId));

            for (int i = 0; i < buff.buffDescription.Length; i++)
            {
                if (buff.buffDescription[i].Length <= 0)
                    continue;
                var go = ResManager.GetObjectByPath("UGUIPrefabs/UI/" + buff.buffDescription[i],".prefab") as UnityEngine.GameObject;
                if (go == null)
                    continue;
                var item = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(go);
                item.SetActive(false);
                UnityEngine.Object.Destroy(item);
            }
        }

        private void PreloadEffect( BattleCreationCfg cfg )
        {
            if (cfg == null)
                return;
            // Each creation code is preloaded at most once until UninitSkill clears the set.
            if (mPreloadSet.Contains(cfg.code))
                return;
            EffectManager.Instance.Preload(cfg);
            // The code is recorded before the recursion below. This stops cycles: a creation whose
            // buff triggers the same creation returns early on the second visit.
            mPreloadSet.Add(cfg.code);

            for (int i = 0; i < cfg.triggerCreateIds.Count; i++)
                PreloadEffect(GameData.listBTCreationInfo.GetDataById(cfg.triggerCreateIds[i]));
            
            if ( cfg.buffId != 0 )
                this.PreloadBuff(GameData.listBTBuffCfg.GetDataById(cfg.buffId));
        }

        /// <summary>
        /// Preloads the buffs applied to self and to targets, then the creation config of every
        /// effect event in the skill's action list. An unknown skill id returns before anything is
        /// loaded.
        /// </summary>
        public void PreloadSkill( int skillid )
        {
            BattleSkillCfg cfg = GameData.listBTSkillCfg.GetDataById( skillid );
            if ( cfg == null )
                return;
            for ( int i = 0; i < cfg.buffSelf.Count; i++ )
                this.PreloadBuff(GameData.listBTBuffCfg.GetDataById(cfg.buffSelf[i]));
            for ( int i = 0; i < cfg.buffTarget.Count; i++ )
                this.PreloadBuff(GameData.listBTBuffCfg.GetDataById(cfg.buffTarget[i]));

            CSkillActions resource = this.GetSkillConfig( skillid );
            if ( resource == null )
                return;
            List<CSkillEvent> eventList = resource.GetEventList();
            for ( int j = 0 ; j < eventList.Count ; j++)
            {
                // Only effect events carry a creation config. The type check runs first, and the
                // cast also skips an effect-typed event of another class.
                if ( eventList[j].EventType != CSkillEvent.SKILL_EVENT_TYPE.SKILL_EVENT_EFFECT )
                    continue;
                CSEEffect pEffect = eventList[j] as CSEEffect;
                if ( pEffect == null )
                    continue;
                this.PreloadEffect( pEffect.EffectCfg );
            }
        }

        public void PreloadSkill( Gun gun )
        {
            // Only the load of the gun's big picture for its current skin matters here; the
            // returned object is dropped.
            var go = ResManager.GetObjectByPath(CommonController.GetBigPicPath(gun.info, gun.currentSkinId),".prefab") as UnityEngine.GameObject;
            go = null;

            // Preloads the normal attack and the first skill, each only when the gun has its info.
            if (gun.GetSkill(enumSkill.eNormal).info != null)
                PreloadSkill(gun.GetSkill(enumSkill.eNormal).info.id);
            if (gun.GetSkill(enumSkill.eSkill1).info != null)
                PreloadSkill(gun.GetSkill(enumSkill.eSkill1).info.id);
        }
    }
}
