/*
 * Adds queue-style Enqueue and Dequeue extension methods to List<T>. Also defines SpotAction, the
 * state of a map spot: its SpotInfo, the friendly and enemy team on it, its owner, boss HP, random
 * flag and the number of supplies already used there. A SpotAction is either read from JSON or
 * filled in through an object initializer, as engagedSpot does.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using GF.Battle;

public static class ListOfQueue
{
    public static void Enqueue<T>(this List<T> list, T item)
    {
        list.Add(item);
    }

    public static T Dequeue<T>(this List<T> list)
    {
        // Throws ArgumentOutOfRangeException on an empty list, and RemoveAt(0) shifts every
        // remaining element down one place.
        var element = list[0];
        list.RemoveAt(0);
        return element;
    }
}

public class SpotAction
{
    public SpotInfo spotInfo;
    public int friendlyTeamId;
    public int enemyTeamId;
    public Belong belong;
    public int bossHp;
    public bool isRandom;

    public int hasSupplyTime;
    public int surplusturn;

    public bool active;

    private JsonData jsonSpotAction;

    public SpotAction(JsonData jsonSpotAction)
    {
        // spotInfo is null if GameData.listSpotInfo has no matching id.
        spotInfo = GameData.listSpotInfo.Find(si => si.id == jsonSpotAction["spot_id"].Int);

        friendlyTeamId = jsonSpotAction["team_id"].Int;
        enemyTeamId = jsonSpotAction["enemy_team_id"].Int;
        bossHp = jsonSpotAction["boss_hp"].Int;
        isRandom = jsonSpotAction["if_random"].Bool;
        belong = jsonSpotAction["belong"].ToEnum<Belong>();

        hasSupplyTime = jsonSpotAction["supply_count"].Int;
    }

    public SpotAction()
    {
    }

    public bool limitCanSupply
    {
        get
        {
            // True while the supply count is below the spot's limit: 1 used of 2 gives true, 2 of
            // 2 gives false; it throws when spotInfo is null, as after the parameterless
            // constructor.
            return hasSupplyTime < spotInfo.supplyTime;
        }
    }
}
