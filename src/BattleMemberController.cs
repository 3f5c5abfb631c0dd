/*
 * Drives one battle member: a Spine skeleton whose animation events fire shots, play skills and
 * trigger the death fade. The owning squad controller calls Init once, then MainLoop each tick,
 * which advances and prunes running skill instances and, when nothing blocks it, picks a manual or
 * automatic skill and starts it through Attack and PlaySkill. Fire events then go through the Fire
 * delegate, by default DefaultFire, which sends pooled bullets carrying precomputed damage. Die
 * and Destroy tear down skills, timers, the object and pooled bullets.
 */
using Spine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GF.Battle;

/// <summary>
/// 战场角色(大红和滴滴的骨骼控制和攻击控制）
/// </summary>
public partial class BattleMemberController : MyMonoBehaviour
{
    //Spine动画组件
    public SkeletonAnimation skeletonAnimation;
    //动画组件（播的受击和死亡动画）
    public Animator animator;
    //fire
    public GameObject goFire;

    //角色对象
    public BattleCharacterController character;
    public Gun gun;
    //对应动画骨骼节点
    public Vector2 fireSourcePosition;

    /// <summary>
    /// Position of the enemy member picked for the latest plain shot; DefaultFire passes it to the
    /// bullet.
    /// </summary>
    private Vector3 fireTargetPosition;
    //骨骼节点
    public Bone boneMuzzle;
    public Bone boneMuzzle2;
    /// <summary>
    /// Bullets reused by DefaultFire before it instantiates new ones; Destroy also destroys every
    /// bullet still queued here.
    /// </summary>
    public Queue<BattleBulletController> listBulletPool = new Queue<BattleBulletController>();
    //CD计时器
    public float coldDownTimer = 0;
    //标识此Member死亡，播放死亡动画，不攻击
    public bool isDead = false;
    //Boss专用
    public bool isBoss = false;
    /// <summary>
    /// Only read by CheckSkillTigger, which resets coldDownTimer while this is set.
    /// </summary>
    public bool isSkillAttack = false;

    //大小
    public float sizeScale = 1f;
    //已发射子弹
    private BattleBulletController bullet;

    /// <summary>
    /// Bones already found by _GetBone, built on first use; only successful lookups are stored.
    /// </summary>
    private List<Bone> mBoneCache;

    /// <summary>
    /// Skill instances that are running or not yet removed, in start order; the last entry counts
    /// as the current skill.
    /// </summary>
    private List<CSkillInstance> mSkillInsts = new List<CSkillInstance>();

    /// <summary>
    /// Called on every fire, fire2 and skill event; Init sets it to DefaultFire, and it can be
    /// swapped for another handler with the same signature.
    /// </summary>
    public FireHandler Fire;

    private Material mat;

    private Material Mat
    {
        get
        {
            // The material is read once and then kept; sharedMaterial is the asset shared by every
            // renderer using it, so the shader change in Awake affects them all.
            if(mat == null)
            {
                mat = GetComponent<MeshRenderer>().sharedMaterial;
            }
            return mat;
        }
    }

    public virtual void Awake()
    {
        // The ghost shader is only set up when the loaded scene is Battle.
        if (Application.loadedLevelName == "Battle")
        {
            Material mat = Mat;
            if (mat)
            {
                mat.shader = Shader.Find("Spine/SkeletonGhost");
                mat.SetFloat("_AlphaControl", 1f);
            }
        }
    }
    public virtual void Init(BattleCharacterController character)
    {
        this.skeletonAnimation.BattleModeInit();
        // Must come before the event subscription below so the first fire event already has a
        // handler.
        this.Fire = this.DefaultFire;
        

        this.character = character;
        this.gun = character.gun;
        
        this.transform.SetParent(character.transform, false);
        this.transform.localRotation = Quaternion.Euler(new Vector3(20f, 0f, 0f));
        // Members are drawn at 80 percent, times sizeScale: a sizeScale of 1.5 gives 1.2 on x and
        // y, while z stays 1.
        this.transform.localScale = new Vector3(0.8f, 0.8f, 1f) * sizeScale;
        this.transform.localPosition = Vector3.zero;

        this.goFire = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Effects/Fire"));
        this.goFire.transform.SetParent(this.transform, false);
        this.goFire.SetActive(false);

        //获取动画骨骼的muzzle节点
        this.boneMuzzle = this.skeletonAnimation.skeleton.FindBone("muzzle");
        // muzzle is expected and logged with the gun code when absent; muzzle2 is optional and not
        // checked.
        if (this.boneMuzzle == null) NDebug.LogWaring(character.gun.info.code + "无动画骨骼muzzle");
        this.boneMuzzle2 = this.skeletonAnimation.skeleton.FindBone("muzzle2");
        //骨骼动画后缀为fire时，当前角色发射子弹

        this.skeletonAnimation.state.Event += state_Event;
    }

    public virtual void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "fire"://gun
                // Only the assignment depends on the bone; Fire is called even without a muzzle,
                // and the previous fireSourcePosition is then kept.
                if (boneMuzzle != null)
                    this.fireSourcePosition = new Vector2(boneMuzzle.worldX, boneMuzzle.worldY);

                    this.Fire(e.Int, this);
                break;
            case "fire2"://gun
                if (boneMuzzle2 != null)
                    this.fireSourcePosition = new Vector2(boneMuzzle2.worldX, boneMuzzle2.worldY);

                this.Fire(e.Int, this);
                break;
            case "die":
                // The die event, from the die animation started in Die, hands the rest of the
                // death to the Animator fade.
                this.animator.Play("Disappear");
                break;
            case "loop":
                // Replaces track 0 with the looping victory animation.
                state.SetAnimation(0, "victoryloop", true);
                break;
            case "skill":
                this.Fire(e.Int, this);
                break;
        }
    }

    public CSkillInstance GetCurSkillInstance()
    {
        // Returns the newest instance, or null when none are held.
        return mSkillInsts.Count > 0 ? mSkillInsts[mSkillInsts.Count - 1] : null;
    }

    public void InterruptCurSkill()
    {
        CSkillInstance si = GetCurSkillInstance();
        if (si != null)
        {
            // Only unfinished instances that allow interruption are stopped; others run on.
            if (!si.IsFinish() && si.IsCanInterrupt())
            {
                si.InterruptSkill();
            }
        }
    }

    public void StopAllSkill()
    {
        for (int i = 0; i < mSkillInsts.Count; ++i)
        {
            mSkillInsts[i].CancelSkill();
        }
        // Every instance is cancelled before the list is emptied, so none keeps running after
        // removal.
        mSkillInsts.Clear();
    }
    public virtual void MainLoop()
    {
        if (this.character == null || this.character.IsDead())//角色不存在或已死亡
            return;

        if (BattleController.Instance == null || BattleController.Instance.isBattleFinished) return;
        if (this.character.isOutOfMRE || this.character.isOutOfAMMO) return;

        CSkillInstance curSkillInstance = GetCurSkillInstance();
        // While stunned, the tick stops here unless the current skill is still running and may
        // cast under stun.
        if (this.character.isStun && (curSkillInstance == null || curSkillInstance.IsFinish() 
            || !curSkillInstance.IsCanCastWhenStun()))
        {
            return;
        }

        for (int i = 0; i < mSkillInsts.Count; ++i)
        {
            mSkillInsts[i].FrameMove();
        }

        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = mSkillInsts.Count - 1; i >= 0; --i)
        {
            if (mSkillInsts[i].CanRemove())
            {
                mSkillInsts[i].CancelSkill();
                mSkillInsts.RemoveAt(i);
            }
        }

        // Skills keep advancing above for dead or non-fighting members, but no new attack starts
        // below this point.
        if (this.isDead || this.character.status != CharacterStatus.fighting)//角色不存在/死亡/非作战状态(撤退/入场)不能攻击
        {
            return;
        }

        if (BattleSkillPerformanceController.instance.currentPerformaceSkill != null)
        {
            return;
        }

        if (curSkillInstance != null && !curSkillInstance.IsFinish())
        {
            return;
        }

        //如果当前还有技能演示，则不能释放技能
        if (this.character.skillPerformance != null)
        {
            return;
        }
        
        // A manual skill is ignored once another active skill has started this frame; PlaySkill
        // sets that flag.
        Skill skill = BattleController.Instance.curFrameActiveSkill ? null : SkillUtils.GetManaulSkill(gun.id);
        if (skill != null)
        {
            // The queued manual skill is consumed here even if its trigger check then fails.
            SkillUtils.RemoveManaulSkill(gun.id);
        }

        if (skill != null)
        {
            if (!skill.IsTrigger(character))//各种条件是否达到
            {
                skill = null;
            }
        }

        if (skill == null)
        {
            // Enemies always look for an automatic skill; friendly members only do when
            // SkillUtils.AutoSkill is on.
            skill = this.gun.GetTriggerSkill(character, !character.isFriendly || SkillUtils.AutoSkill);
        }

        if (skill == null)
        {
            return;
        }

        this.Attack(skill);
    }

    public bool PlaySkill(BattleSkillCfg cfg)
    {
        BattleCharacterController target = character.target;
        if (BattleController.Instance.isBattleFinished)
        {
            return false;
        }
        // Fails if the squad target is missing or has no life left, so no instance is created.
        if (target == null || target.gun == null || target.gun.life <= 0)
        {
            return false;
        }
        CSkillInstance skillInst = new CSkillInstance();
        //列队，单体技能，不需要 Scout ，使用拟真攻击，即随机从目标列队里挑选个成员
        if (cfg.IsCommonSkill() && SkillUtils.GetSkillTargetNum(cfg.id) <= 1)
        {
            // Common single-target skills skip Scout and hit a random member of the target squad;
            // Random.Range with ints excludes the upper bound, so the index stays valid.
            skillInst.ResetData(this, target.listMember[UnityEngine.Random.Range(0, target.listMember.Count)], cfg);
        }
        else
        {
            List<BattleCharacterController> targets = SkillUtils.Scout(this.character, cfg);
            if (targets == null || targets.Count == 0)
            {
                return false;
            }
            skillInst.ResetData(this, targets, cfg);
        }
        skillInst.Play(true);
        mSkillInsts.Add(skillInst);
        if (cfg.isFormAction)
        {
            // While set, MainLoop starts no further skill for this character.
            this.character.skillPerformance = skillInst;
        }
        if (cfg.IsActiveSkill())
        {
            BattleController.Instance.curFrameActiveSkill = true;
        }
        return true;
    }
    public void PlaySkill(Skill skill)
    {
        // The skill is marked used only when an instance actually started.
        if (PlaySkill(skill.info))
        {
            skill.UseSkill(this.character);
        }
    }
    //注意直接调用Fire为没有动画且瞬间的伤害，一般供测试
    //通常调用该方法，将同时触发技能的动画播放和动画结束后的伤害计算
    public virtual void Attack(Skill skill)
    {
        // Entry point from MainLoop: skips empty skills, dead or non-fighting members and stunned
        // characters before PlaySkill.
        if (skill == null || skill.info == null) return;

        //角色存活且处于作战状态
        if (this.isDead == false && this.character.status == CharacterStatus.fighting)
        {
            //角色处于眩晕状态不攻击
            if (this.character.isStun)
            {
                return;
            }
            
            this.PlaySkill(skill);
        }
    }

    /// <summary>
    /// The plain shot of a fire event, at the given target or else the squad's target. While a
    /// skill instance runs, that skill deals the hurt and the shot only shows the muzzle flash.
    /// Otherwise a pooled bullet flies to a random member of the target and deals the damage when
    /// it lands: hit chance hit / (dodge + hit) as in the skill damage model, crit chance and crit
    /// harm in percent. An isCount of 0 fires without damage.
    /// </summary>
    public virtual void DefaultFire(int isCount, MonoBehaviour invoker, BattleCharacterController target = null)
    {
        // The flash shows even when a running skill then returns early below, as the summary
        // describes.
        if (BattleController.Instance == null || BattleController.Instance.isBattleFinished) return;
        this.goFire.SetActive(true);
        // Hides the flash again through the inherited fixed timer with an argument of 3; Die stops
        // these timers.
        AddFixedTimer(() => this.goFire.SetActive(false), 3);
        CSkillInstance si = GetCurSkillInstance();
        if (si != null && !si.IsFinish()) return;
        if (target == null) target = this.character.target;
        if (target == null || target.gun == null || target.gun.life <= 0 || target.listMember.Count == 0) return;
        float hit = this.character.realtimeHit;
        // Example: hit 80 against dodge 20 gives a hit chance of 80 / 100 = 0.8.
        bool isMiss = !GameData.GetProb(hit / (target.realtimeDodge + hit));
        bool isCrit = !isMiss && GameData.GetProb(this.character.realtimeCrit * 0.01f);
        int damage = 0;
        if (!isMiss && isCount != 0)
        {
            // Example: realtimePow 100 and criHarmRate 50 give 150 on a crit and 100 otherwise;
            // CeilToInt rounds fractions up and Max keeps the result at 0 or more.
            damage = Mathf.Max(Mathf.CeilToInt(this.character.realtimePow * (isCrit ? 1f + this.gun.criHarmRate * 0.01f : 1f)), 0);
            // Only friendly damage is added to the battle tally, and it is counted when the shot
            // is fired, not when the bullet lands.
            if (this.character.isFriendly) BattleController.Instance.AddDamage(this.gun.id, damage);
        }
        this.bullet = this.listBulletPool.Count > 0 ? this.listBulletPool.Dequeue()
            : ((GameObject)GameObject.Instantiate(ResManager.GetObjectByPath("Battle/Bullet", ".prefab"))).GetComponent<BattleBulletController>();
        this.fireTargetPosition = target.listMember[UnityEngine.Random.Range(0, target.listMember.Count)].transform.position;
        this.bullet.Init(isMiss, damage, isCrit, this, this.fireTargetPosition, target);
    }

    public void StopAnimator()
    {
        // The character's own condition list is tried first; the global list is only asked when
        // the own list returns false.
        if (!this.character.conditionListSelf.SwitchBuffAnim(this.character)) this.character.conditionListGlobal.SwitchBuffAnim(this.character);
    }

    //dadi gun member
    public virtual void Hurt(int damage, bool isCrit, bool isMiss = false, ArmorDefenseType adType = ArmorDefenseType.NONE)
    {
        // The number pops up at a random spot 1 unit either side and 1 to 1.5 units above the
        // member.
        BattleController.Instance.TriggerShowDamageEvent(this.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(1f, 1.5f), 0), damage, isCrit, isMiss, adType);
        if (this.character.listEffect.Count == 0)
        {
            // The hurt animation plays only while the character has no entries in listEffect.
            this.animator.Play("Hurt");
        }
    }

    //dadi gun member
    public virtual void Die()
    {
        // Skills and timers stop first so nothing fires during the death animation; the member is
        // then detached from its squad and marked dead, which stops MainLoop from starting
        // attacks.
        StopAllSkill();
        StopFixedTimer();
        this.skeletonAnimation.state.SetAnimation(0, "die", false);
        this.transform.SetParent(null);
        this.isDead = true;
    }
    public void Destroy()
    {
        if (mBoneCache != null)
        {
            mBoneCache.Clear();
        }
        GameObject.Destroy(this.gameObject);

        // Pooled bullets are separate objects, so they are destroyed one by one.
        foreach (BattleBulletController bullet in this.listBulletPool)
        {
            GameObject.Destroy(bullet.gameObject);
        }
    }
    public virtual TrackEntry SetSpine(string nameAnimation, int direction = 1, bool isLoop = true, bool addMode = false)
    {
        // Returns null and leaves the facing unchanged when the skeleton has no animation of that
        // name.
        if (!this.HasAnimation(nameAnimation)) return null;

        TrackEntry result = null;

        if (addMode)
        {
            // AddAnimation queues after the current animation on track 0 with no delay;
            // SetAnimation replaces it at once.
            result = this.skeletonAnimation.state.AddAnimation(0, nameAnimation, isLoop, 0);
        }
        else
        {
            result = this.skeletonAnimation.state.SetAnimation(0, nameAnimation, isLoop);
        }

        // Only the sign of x changes: with x at 0.8, direction -1 gives -0.8 and mirrors the
        // member, while 1 gives 0.8.
        this.transform.localScale = new Vector3(Mathf.Abs(this.transform.localScale.x) * direction, this.transform.localScale.y, this.transform.localScale.z);

        return result;
    }

    public bool HasAnimation(string nameAnimation)
    {
        return this.skeletonAnimation.state.Data.skeletonData.FindAnimation(nameAnimation) != null;
    }

    public void CheckSkillTigger()
    {
        if (this.isSkillAttack)
            this.coldDownTimer = 0;
    }

    private void _CacheBone(Bone node)
    {
        if (mBoneCache == null)
        {
            mBoneCache = new List<Bone>();
        }
        mBoneCache.Add(node);
    }

    private Bone _GetBone(string node)
    {
        if (mBoneCache != null)
        {
            for (int i = 0; i < mBoneCache.Count; ++i)
            {
                // Linear search on the bone's data name; a name that is never found is not cached
                // and is looked up in the skeleton on every call.
                if (mBoneCache[i].data.name == node)
                    return mBoneCache[i];
            }
        }

        
        var bone = skeletonAnimation.skeleton.FindBone(node);
        if (bone != null)
        {
            _CacheBone(bone);
        }
        return bone;
    }

    public Vector3 GetPos(string node)
    {
        Bone bone = _GetBone(node);
        // Falls back to the object position when no bone has that name; otherwise the bone's world
        // x and y are added as an offset.
        return bone == null ? gameObject.transform.position :
            GetPos() + new Vector3(bone.worldX, bone.worldY, 0);
    }

    public Vector3 GetPos()
    {
        return gameObject.transform.position;
    }

    public Vector3 GetFirePos()
    {
        Vector3 firepos = GetPos();
        if (this.boneMuzzle != null)
        {
            firepos += new Vector3(this.boneMuzzle.worldX, this.boneMuzzle.worldY, 0f);
        }
        else
        {
            // Without a muzzle bone the plain object position is returned after logging the error.
            NDebug.LogError(skeletonAnimation.name + "Spine找不到boneMuzzle节点！");
        }
        return firepos;
    }
    public Vector3 GetBodyPos()
    {
        // One unit above the object position.
        return GetPos() + new Vector3(0, 1f, 0);
    }
    /// <summary>
    /// DefaultFire takes a MonoBehaviour invoker, which C# delegate variance accepts for this
    /// BattleMemberController parameter.
    /// </summary>
    public delegate void FireHandler(int isCount, BattleMemberController invoker, BattleCharacterController target = null);
}
