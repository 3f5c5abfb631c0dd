/*
 * Runs a boss that alternates normal and special attacks on a cooldown and casts a scripted skill
 * whenever damage drops its life past half or a quarter. Hurt counts the thresholds crossed, and
 * MainLoop compares that count with the skills already cast before calling TriggerSkillCI. That
 * call starts the frozen-time cutscene coroutine and StartSkill, which picks two distinct target
 * grids. Spine events then launch missiles from the eight MS bones. The last skill grenade clears
 * playSkill and sends the unit back to advancing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GF.Battle;
using Spine;
using System;
using System.Linq;

public class BossWeaverController: BattleMemberController {
    public Sprite pic;
    public GameObject prefabFloatGunExplosion;
    public bool isFireing;
    float coldDownTime;
    int attackCount = 1;
    public GameObject explosionArea;
    bool playSkill = false;
    int skillTriggerCount = 0;
    /// <summary>
    /// Threshold crossings earned so far, raised in Hurt. A skill is cast while this exceeds
    /// skillTriggerCount.
    /// </summary>
    int skillNeedTriggerCount;
    /// <summary>
    /// 弹药包挂载空点
    /// </summary>
    Bone[] arrMissileBone = new Bone[8];
    /// <summary>
    /// 随机格子
    /// </summary>
    GridPos pos1 = new GridPos(UnityEngine.Random.Range(1, 10), GridPos.GridType.grid3x3);
    /// <summary>
    /// 随机格子
    /// </summary>
    GridPos pos2 = new GridPos(UnityEngine.Random.Range(1, 10), GridPos.GridType.grid3x3);

    /// <summary>
    /// 战斗开始
    /// </summary>
    /// <param name="character">角色</param>
    public override void Init(BattleCharacterController character) {
        base.Init(character);

        for(int i = 0; i < 8; i++) {
            // Bone names are 1-based, so index i holds "MS" + (i + 1).
            arrMissileBone[i] = skeletonAnimation.skeleton.FindBone("MS" + (i + 1));
        }

        coldDownTime = 50f / character.realtimeRate * 1.1f;
    }
    public override void Awake() {
        base.Awake();
        isBoss = true;
    }
    public override void MainLoop() {
        // Returns before any timer or skill work once the battle is over or no controller exists.
        if(BattleController.Instance == null || BattleController.Instance.isBattleFinished) return;
        if(character.status == CharacterStatus.fighting) {
            coldDownTimer -= Time.fixedDeltaTime;
            if(coldDownTimer <= 0) {
                Attack(null);
            }
        }
        //触发技能判断
        if(!BattleController.Instance.isBattleFinished && character.gun.life > 0 && skillTriggerCount < skillNeedTriggerCount && !playSkill && BattleController.Instance.countSkillPerformance == 0) {
            TriggerSkillCI();
        }
    }
    public override void Hurt(int damage, bool isCrit, bool isMiss = false,ArmorDefenseType adType = ArmorDefenseType.none) {
        // Both values are fractions of max life taken before damage applies. Example: maxLife
        // 1000, life 600, damage 150 gives 0.6 and 0.15, and 0.45 falls below 0.5, so one cast is
        // earned. A single hit from 0.6 down to 0.2 crosses both marks but adds only one.
        float thisHurtLife = ((float)damage / (float)gun.maxLife);
        float gunLife = (float)gun.life / (float)gun.maxLife;
        if((gunLife > 0.5f && gunLife - thisHurtLife <= 0.5f) || (gunLife > 0.25f && gunLife - thisHurtLife <= 0.25f)) {
            skillNeedTriggerCount++;
        }
        base.Hurt(damage, isCrit, isMiss, adType);
    }


    void StartSkill() {
        playSkill = true;
        // Holds the cooldown at 6.1 s while the skill animation plays.
        SetSpine("bossskill", 1, false, true);
        coldDownTimer = 6.1f;
        pos1 = new GridPos(UnityEngine.Random.Range(1, 10), GridPos.GridType.grid3x3);
        pos2 = new GridPos(UnityEngine.Random.Range(1, 10), GridPos.GridType.grid3x3);
        while(pos1 == pos2) pos2 = new GridPos(UnityEngine.Random.Range(1, 10), GridPos.GridType.grid3x3);

    }

    /// <summary>
    /// Uses the same count cycle as the floating gun: four normal attacks in the first cycle and
    /// five in later ones, each followed by "spattack" with a 2.9x cooldown.
    /// </summary>
    public override void Attack(Skill skill) {
        if(!isDead) {
            if(character.status == CharacterStatus.fighting) {
                if(attackCount < 5) {
                    SetSpine("attack", 1, false);
                    coldDownTimer = 50f / character.realtimeRate * 1.1f;
                    attackCount++;
                }
                else if(attackCount == 5) {
                    SetSpine("spattack", 1, false);
                    coldDownTimer = 50f / character.realtimeRate * 2.9f;
                    attackCount = 0;
                }
            }
        }
    }
    /// <summary>
    /// 动作事件（开火）
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="e"></param>
    override public void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        switch(e.Data.Name) {
            case "fire":
                fireSourcePosition = new Vector2(boneMuzzle.worldX, boneMuzzle.worldY);
                DefaultFire(e.Int, this);
                break;
            case "fire2":
                fireSourcePosition = new Vector2(boneMuzzle2.worldX, boneMuzzle2.worldY);
                DefaultFire(e.Int, this);
                break;
            case "missile":
                SpMissile(e.Int, this);
                break;
            case "skillmissile":
                SkillMissile(e.Int, this);
                break;
            case "die":
                animator.Play("Disappear");
                break;
        }
    }

    /// <summary>
    /// 弹幕伤害
    /// </summary>
    public void SpMissile(int MissleNum ,MonoBehaviour invoker) {
        GameObject missilegameObject = Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Battle/Missile", ".prefab"));
        MissleController missile= missilegameObject.GetComponent<MissleController>();
        var bone = arrMissileBone[MissleNum-1];
        // Picks a random enemy member as the aim point, so the target list must hold at least one
        // member.
        Vector3 target = character.target.listMember[UnityEngine.Random.Range(0, character.target.listMember.Count)].transform.position;
        // The bone position is in skeleton space and is treated as local to this transform to get
        // a world launch point. The 180 added to the bone angle reverses the launch direction.
        missile.Init(
            character,
            transform.TransformPoint(new Vector2(bone.worldX, bone.worldY)),
            bone.WorldRotation + 180,
            target,
            explosionArea
            );

    }
    /// <summary>
    /// 技能抛射物事件
    /// </summary>
    public void SkillMissile(int MissleNum, MonoBehaviour invoker) {
        // Clearing playSkill on the first grenade event lets MainLoop consider the next pending
        // cast.
        playSkill = false;
        GameObject missilegameObject = Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Battle/编织者技能榴弹", ".prefab"));

        var weaverSkillGrenade = missilegameObject.GetComponent<WeaverSkillGrenadeController>();
        var bone = arrMissileBone[MissleNum - 1];

        CommonAudioController.PlayBattle(AudioBT.BT_boss6_skill_2);
        // Integer division sends events 2 and 3 to pos1 (3/2 = 1) and every other number to pos2
        // (for example 8/2 = 4).
        weaverSkillGrenade.Init(
            character,
            MissleNum / 2 == 1 ? pos1 : pos2,
            transform.TransformPoint(new Vector2(bone.worldX, bone.worldY))
            );

        //第二波投出，单位移动
        if(MissleNum == 8) {
            character.SetMemberAnimation("move", 1, true);
            character.status = CharacterStatus.advancing;
            character.Scout();
        }
    }
    //触发技能启动的过程
    public void TriggerSkillCI() {
        // Setting status away from fighting stops MainLoop's cooldown and Attack until the unit is
        // fighting again.
        character.status = CharacterStatus.coldDown;
        // The coroutine runs up to its first yield right away, so time is frozen before StartSkill
        // plays the skill animation.
        StartCoroutine(CastSkillEffect());
        StartSkill();
    }

    //释放技能过程
    public IEnumerator CastSkillEffect() {
        // Zero time scale pauses scaled gameplay. The Spine skeleton is switched off fixed updates
        // and the animator to unscaled time so the boss keeps animating.
        UnityEngine.Time.timeScale = 0;
        BattleController.Instance.TriggerActivateSkillEvent(character, null);
        skeletonAnimation.UseFixedUpdate = false;
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        CommonAudioController.PlayBattle(AudioBT.BT_boss_skill);
        GameObject effect = Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Effects/蓄力", ".prefab"));
        effect.transform.SetParent(transform, false);
        effect.transform.localPosition = new Vector3(-0.07f, 1.23f);
        effect.GetComponent<ParticleSystemController>().ingoreTimeScale = true;
        effect.GetComponent<ParticleSystemController>().DestoryTime = 1f;
        // Each yield waits one rendered frame, and frames still advance at zero time scale. The
        // cutscene is paced in frame counts: 15 before the red flash, 6 before the background, 15
        // before the cross-light effect and 30 more before time resumes.
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0;
        animator.Play("redshine");
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0;
        //技能背景
        StartCoroutine(BattleBossSkillBackgroundController.Instance.TriggerSkill(transform, "Weaver", "恶毒绽放", "MISSILE SALVO", "KNITTER", null));
        yield return 0; yield return 0; yield return 0; yield return 0;

        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0;
        GameObject effect2 = Instantiate(ResManager.GetObjectByPath<GameObject>("UGUIPrefabs/Effects/十字光", ".prefab"));
        effect2.transform.SetParent(transform, false);
        effect2.transform.localPosition = new Vector3(-0.07f, 1.23f);
        effect2.GetComponent<ParticleSystemController>().ingoreTimeScale = true;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0;

        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0; yield return 0;
        yield return 0; yield return 0; yield return 0;
        // Counting the cast here, at the end, matches it to one earned threshold so MainLoop does
        // not start it again.
        skillTriggerCount++;
        BattleController.Instance.TriggerActivateSkillEvent(null,null);

        // Puts scaled time and the skeleton's fixed updates back once the cutscene is done.
        UnityEngine.Time.timeScale = 1;
        skeletonAnimation.UseFixedUpdate = true;
        NDebug.Log("时间恢复");
        CommonAudioController.PlayBattle(AudioBT.BT_boss6_skill_1);
    }

}
