/*
 * Records the player's battle actions against a count of battle ticks and, when a replay is
 * supplied, feeds them back into the battle on the same ticks. Awake switches to Play mode
 * whenever BattleMoni.instance exists and takes over its action list, time scale and seed.
 * Otherwise the Add methods append actions as they happen. MainLoop runs only between the
 * registration in Start and the removal in OnDestroy. ToJson writes the seed plus one comma string
 * per action, Save stores that text in a .rec file, and Load returns the text without parsing it.
 */
using GF.Battle;
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;

public class BattleRecorderController : MonoBehaviour
{
    public float timeScale;
    public string fileName;
    public RecordType mode;
    /// <summary>
    /// The modes under the names the battle code uses; mode is compared with them.
    /// </summary>
    public static class Mode { public const RecordType Record = RecordType.Record; }
    public static class RecordMode { public const RecordType Normal = RecordType.Normal; }
    public static BattleRecorderController Instance;
    /// <summary>
    /// In Play mode this is BattleMoni's list, walked by nextAction. Otherwise the Add methods
    /// append to it in call order, which keeps it sorted by frame.
    /// </summary>
    public LinkedList<BattleRecordAction> listRecord = new LinkedList<BattleRecordAction>();
    /// <summary>
    /// The replay cursor, pointing at the next action still to run, or null once the list is used
    /// up.
    /// </summary>
    public LinkedListNode<BattleRecordAction> nextAction;
    /// <summary>
    /// Raised at the start of each MainLoop tick, so the first tick is frame 1. The Add methods
    /// stamp actions with its current value.
    /// </summary>
    private int fixedFrameId;
    public int seed;

    private void Awake()
    {
        Instance = this;
        if (BattleMoni.instance != null)
        {
            mode = RecordType.Play;
            listRecord = BattleMoni.instance.listRecord;
            nextAction = listRecord.First;
            timeScale = BattleMoni.timeScale;
            seed = BattleMoni.seed;
        }
    }

    private void Start()
    {
        BattleFrameManager.Register(MainLoop);
    }

    private void OnDestroy()
    {
        BattleFrameManager.DeRegister(MainLoop);
    }

    private void MainLoop()
    {
        fixedFrameId++;
        if (mode == RecordType.Play)
        {
            // Runs every action stamped with this frame. The list must be in ascending frame
            // order: an action whose frame has already passed never matches, and replay halts at
            // it.
            while (nextAction != null && nextAction.Value.fixedFrameId == fixedFrameId)
            {
                // The as-cast yields null when the character found is not a
                // BattleFriendlyCharacterController.
                BattleFriendlyCharacterController c = BattleController.Instance.friendlyTeamHolder.listCharacter.Find(delegate (BattleCharacterController bc)
                {
                    return bc.gun.id == this.nextAction.Value.gunId;
                }) as BattleFriendlyCharacterController;
                // Actions whose gun is not in the friendly team are skipped but still consumed;
                // auto-skill switches carry no gun and always run.
                if (c != null || this.nextAction.Value.type == RecordActionType.autoSkillSwitch)
                {
                    switch (this.nextAction.Value.type)
                    {
                        case RecordActionType.formation:
                            c.needSwitch = true;
                            // targetPosId holds the GridPos.ToId value stored by
                            // AddFormationAction, read back as a 3x3 grid cell.
                            c.pos = new GridPos(nextAction.Value.targetPosId, GridPos.GridType.grid3x3);
                            break;
                        case RecordActionType.withdraw:
                            c.needWithDraw = true;
                            break;
                        case RecordActionType.autoSkillSwitch:
                            BattleUIManualSkillController.Instance.SwtichAutoSkill(nextAction.Value.autoSkillSwitch);
                            break;
                        case RecordActionType.manualSkill:
                            BattleManualSkillController mController = BattleUIManualSkillController.Instance.listManualSkillController.Find(delegate (BattleManualSkillController sc)
                            {
                                return this.nextAction.Value.gunId == sc.GunID;
                            });
                            mController.ManualActiveSkill();
                            break;
                    }
                }
                // Moves past the action whether it ran or was skipped.
                this.nextAction = this.nextAction.Next;
            }
        }
    }

    public void AddAutoSkillSwitch(bool auto)
    {
        // Nothing is recorded during replay, so the list being played back keeps its loaded
        // contents.
        if (this.mode == RecordType.Play)
        {
            return;
        }
        BattleRecordAction item = new BattleRecordAction
        {
            type = RecordActionType.autoSkillSwitch,
            fixedFrameId = fixedFrameId,
            autoSkillSwitch = auto
        };
        listRecord.AddLast(item);
    }

    public void AddManualSkill(long gunId)
    {
        if (this.mode == RecordType.Play)
        {
            return;
        }
        BattleRecordAction item = new BattleRecordAction
        {
            type = RecordActionType.manualSkill,
            gunId = gunId,
            fixedFrameId = fixedFrameId
        };
        listRecord.AddLast(item);
    }


    public void AddFormationAction(long gunId, GridPos pos)
    {
        if (this.mode == RecordType.Play)
        {
            return;
        }
        BattleRecordAction item = new BattleRecordAction
        {
            type = RecordActionType.formation,
            gunId = gunId,
            targetPosId = pos.ToId(),
            fixedFrameId = fixedFrameId
        };
        listRecord.AddLast(item);
    }

    public void AddWithdrawAction(long gunId)
    {
        if (this.mode == RecordType.Play)
        {
            return;
        }
        BattleRecordAction item = new BattleRecordAction
        {
            type = RecordActionType.withdraw,
            gunId = gunId,
            fixedFrameId = fixedFrameId
        };
        listRecord.AddLast(item);
    }

    /// <summary>
    /// Produces {"seed":n,"record":[...]} with each action as its ToString text. For example, frame
    /// 12, gun 1001, type value 2, position 0, flag off gives "12,1001,2,0,False".
    /// </summary>
    public StringBuilder ToJson()
    {
        StringBuilder out_ = new StringBuilder();
        JsonWriter jw = new JsonWriter(out_);
        jw.WriteObjectStart();
        jw.WritePropertyName("seed");
        jw.Write(seed);
        jw.WritePropertyName("record");

        jw.WriteArrayStart();
        foreach (BattleRecordAction action in listRecord)
        {
            jw.Write(action.ToString());
        }
        jw.WriteArrayEnd();
        jw.WriteObjectEnd();

        return out_;
    }

    public string Load()
    {
        // Returns an empty string when the file is absent. Otherwise it reads one length-prefixed
        // string, the form Save writes with BinaryWriter.
        string path = Application.persistentDataPath + "/" + fileName + ".rec";
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.UTF8);
        string result = binaryReader.ReadString();
        binaryReader.Close();
        fileStream.Close();

        return result;
    }

    public void Save()
    {
        string path = Application.persistentDataPath + "/" + fileName + ".rec";

        FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
        BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.UTF8);
        binaryWriter.Write(this.ToJson().ToString());
        binaryWriter.Flush();
        binaryWriter.Close();
        fileStream.Close();
    }
}
