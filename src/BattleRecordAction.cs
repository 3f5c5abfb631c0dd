/*
 * Holds one recorded battle action and converts it to and from a line of five comma-separated
 * fields: frame, gun id, type as an integer, target position and auto-skill flag.
 */
using GF.Battle;
using System;

public class BattleRecordAction
{
    public int fixedFrameId;
    public long gunId;
    public RecordActionType type;
    public int targetPosId;
    public bool autoSkillSwitch;
    public BattleRecordAction()
    {
    }
    public BattleRecordAction(string arg)
    {
        // The fields are read in the order ToString writes them, and fewer than five throws.
        string[] ss = arg.Split(',');
        fixedFrameId = Convert.ToInt32(ss[0]);
        gunId = Convert.ToInt64(ss[1]);
        type = ((RecordActionType)Convert.ToInt64(ss[2]));
        targetPosId = Convert.ToInt32(ss[3]);
        autoSkillSwitch = Convert.ToBoolean(ss[4]);
    }
    public override string ToString()
    {
        return string.Format("{0},{1},{2},{3},{4}", fixedFrameId, gunId, (int)type, targetPosId, autoSkillSwitch);
    }
}
