/*
 * Per-mission player record tied to a MissionInfo: medals, best rank, play and win counts, score
 * and accumulated pass time.
 */
using UnityEngine;
using LitJson;

public class Mission
{
    public MissionInfo missionInfo;

    public bool medal1 = false;
    public bool medal2 = false;
    /// <summary>
    /// Not stored: true only while bestRank is S.
    /// </summary>
    public bool medal3 { get { return bestRank == Rank.S; } }

    public Rank bestRank = Rank.D;
    public int counter = 0;
    public int winCount = 0;
    public int type5_score;

    //记录通关的总时间
    public double passTimeCount = 0;
}
