/*
 * Builds a battle unit for an enemy from its team entry and its enemy type data. The constructor
 * copies identity, name, code and skills into a new GunInfo, and Init then scales combat stats
 * from the type's base level to the battle level through the standard attribute table and picks
 * starting life from the battle context. The power properties combine the stats Init sets with
 * coefficients read from configuration. Init returns the unit, so it can be chained onto
 * construction.
 */
using UnityEngine;
using System.Linq;
using GF.Battle;

public class EnemyGun : Gun
{
    public EnemyType enemyType;
    /// <summary>
    /// The side this enemy is on; Init overwrites it and passes it to the team's level correction.
    /// </summary>
    public Belong belong = Belong.neutral;
    public bool isAdvance;

    // 敌方特有属性
    public float special;
    /// <summary>
    /// special and special2 are set in Init to the type's unscaled hit and rate divided by 100.
    /// </summary>
    public float special2;
    public int specialAttack;
    public int shield;
    public EnemyInTeamInfo enemy;

    public EnemyCharacterTypeInfo typeInfo;

    public EnemyGun(EnemyInTeamInfo enemy)
    {
        teamId = enemy.teamId;
        EnemyCharacterTypeInfo type = GameData.listEnemyCharacterTypeInfo.GetDataById(enemy.enemyTypeId); 
        this.typeInfo = type;
        this.enemy = enemy;
        info = new GunInfo();
        specialAttack = type.specialAttack;
        enemyType = type.type;
        isAdvance = enemy.isAdvance;
        info.name = type.name;
        info.code = type.code;
        info.type = GunType.handgun;
        info.skills.Add(type.normalAttack);
        // passiveSkill is a comma-separated id list; entries that do not parse as integers are
        // skipped, so "101,,x,102" adds 101 and 102 after the normal attack.
        string[] skills = type.passiveSkill.Split(',');
        for (int i = 0; i < skills.Length; i++)
        {
            int skillId = 0;
            if (int.TryParse(skills[i], out skillId))
            {
                info.skills.Add(skillId);
            }
        }

        // Runs only after the skill list is complete, so every parsed id is included.
        InitSkills();
    }

    public bool IsBoss()
    {
        return enemyType == EnemyType.boss;
    }

    public int AttackPower
    {
        get
        {
            // a to d are the four comma-separated coefficients of the enemy_effect_attack setting,
            // read again on each access.
            float a = Data.GetFloatFromStringArray("enemy_effect_attack", 0, ',');
            float b = Data.GetFloatFromStringArray("enemy_effect_attack", 1, ',');
            float c = Data.GetFloatFromStringArray("enemy_effect_attack", 2, ',');
            float d = Data.GetFloatFromStringArray("enemy_effect_attack", 3, ',');
            // Counts surviving members as ceil(life / maxLife * number), so life 50 of 100 with
            // number 5 gives 3; that count multiplies pow * rate / b, weighted by hit / (hit + c),
            // plus d.
            return Mathf.CeilToInt(a * Mathf.CeilToInt((float)life / maxLife * number) * ((pow * rate /b * hit /(hit +c)) + d));
        }
    }

    public int DefencePower
    {
        get
        {
            float a = Data.GetFloatFromStringArray("enemy_effect_defence", 0, ',');
            float b = Data.GetFloatFromStringArray("enemy_effect_defence", 1, ',');
            float c = Data.GetFloatFromStringArray("enemy_effect_defence", 2, ',');
            float d = Data.GetFloatFromStringArray("enemy_effect_defence", 3, ',');
            // Effective life rises with dodge by (b + dodge) / b and with armor by c / (c -
            // armor), which climbs steeply as armor nears c; d is then added.
            return Mathf.CeilToInt(a * ((life * (b + dodge) / b ) * c / (c - armor) + d ));
        }
    }

    public int EnemyPower
    {
        get
        {
            return Mathf.CeilToInt((AttackPower + DefencePower) * typeInfo.effect_ratio);
        }
    }


    public EnemyGun Init(Belong belong = Belong.neutral, int forceLevel = 0, SpotAction spotAction = null)
    {
        this.belong = belong;

        int level;
        if (forceLevel <= 0)
            level = Mathf.Max(1, enemy.level + enemy.enemyTeamInfo.BelongLevelCorrect(belong)  + enemy.enemyTeamInfo.TurnLevelCorrect);
        else
            level = forceLevel;
        // Each stat is the type's base value times the standard value at the battle level over the
        // standard value at the type's own level: pow 30 with 60 at the battle level and 40 at the
        // base level gives 45. Both levels must be keys of the table.
        pow = Mathf.RoundToInt((float)(typeInfo.pow * GameData.dictionaryEnemyStandardAttribute[level].pow / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].pow));
        hit = Mathf.RoundToInt((float)(typeInfo.hit * GameData.dictionaryEnemyStandardAttribute[level].hit / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].hit));
        dodge = Mathf.RoundToInt((float)(typeInfo.dodge * GameData.dictionaryEnemyStandardAttribute[level].dodge / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].dodge));
        armor = Mathf.RoundToInt((float)(typeInfo.armor * GameData.dictionaryEnemyStandardAttribute[level].armor / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].armor));
        piercing = Mathf.RoundToInt((float)(typeInfo.piercing * GameData.dictionaryEnemyStandardAttribute[level].piercing / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].piercing));
        shield = Mathf.RoundToInt((float)(typeInfo.shield * GameData.dictionaryEnemyStandardAttribute[level].shield / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].shield));
        range = typeInfo.range;
        speed = typeInfo.speed;
        number = enemy.number;
        rate = typeInfo.rate;
        // These use the type's raw hit and rate, not the scaled values.
        special = typeInfo.hit/100f;
        special2 = typeInfo.rate/100f;
        // Per-member base life, computed in double, times the level ratio times this entry's
        // member count: 1000 over 5 members is 200 each, and with a ratio of 1.5 and 3 members
        // that gives 900.
        maxLife = Mathf.RoundToInt((float)((double)typeInfo.maxLife / typeInfo.number * GameData.dictionaryEnemyStandardAttribute[level].maxLife / GameData.dictionaryEnemyStandardAttribute[typeInfo.level].maxLife * enemy.number));
        // Simulated battles and the tutorial battle with id 2 start at full life.
        if (BattleMoniController.instance || BattleSimulatorController.tutorialBattleId == 2)
        {
            life = maxLife;
        }
        else if (GameData.missionAction != null && enemyType == EnemyType.boss)
        {
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4)
            {
                life = maxLife;
            }
            else if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Normal)
            {
                // On normal maps boss life comes from the running battle's current spot action,
                // and a spotAction argument, when given, overrides it; with neither, life keeps
                // its prior value.
                if (GF.Battle.BattleController.Instance != null)
                    life = GF.Battle.BattleController.Instance.currentSpotAction.bossHp;
                if (spotAction != null)
                    life = spotAction.bossHp;
                
            }
            else if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
            {
                maxLife = GameData.missionAction.bossMaxHP;
                life = GameData.missionAction.bossHp;
            }
            // Applies after every boss branch, including map types that leave life untouched: with
            // maxLife 900, any life below 90 is raised to 90.
            if (life < maxLife * 0.1f)
            {
                life = Mathf.CeilToInt(maxLife * 0.1f);
            }
        }
        else
        {
            life = maxLife;
        }

        // Runs after life and number have their final values.
        UpdateMemberAmount();
        return this;
    }
}
