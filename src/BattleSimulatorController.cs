/*
 * Sets up a simulator battle scene in Awake, before the battle controller reads its data. The
 * component destroys itself unless the static tutorialBattleId matches its simulatorId, and also
 * when a Simulator-type run is not of the Ziliao type. Otherwise it clears tutorial-specific
 * state, builds a fresh SpotAction from the inspector fields, and registers it in GameData. It
 * then registers each child BattleSimulatorGun's gun in GameData.listGun, and removes the
 * field-interaction and pause objects. In Ziliao runs it also attaches the imported guns under
 * FriendlyData and targets the mission's boss team.
 */
using UnityEngine;
using GF.Battle;

public class BattleSimulatorController : MonoBehaviour 
{
    private static BattleSimulatorController instance;
    public static BattleSimulatorController Instance
    {
        get
        {
            return instance;
        }
    }

	/// <summary>
	/// Starts at -1000, so with the default value only a controller whose simulatorId is also -1000
	/// survives Awake.
	/// </summary>
	public static int tutorialBattleId = -1000;//处理新手战打残留队伍问题
    public int simulatorId; 
    public int enemyTeamId;//模拟器战斗独有的，设置敌方队伍
    public int friendlyTeamId = 10;
    public GameObject prefabHotUpdateSystem;  
    public MapType mapType;                     //战场类型（晴天1/沙漠2/雪地3/晚上4/雨天5）
    public bool isNight;                        //是否开启夜袭
    public SingleBattleType singleBattleType;  //记录是模拟器还是自走棋），因为都是放在BattleSimulatorScene地下运行，方便用于处理参数等差异代码 

    void Awake()
    {
		// |----------------------------------------------------------------------------|
		// |以下几行，这个if语句本来是在 Start 函数中的，但移到 Awake 时，BattleController/Start |
		// |依然会先执行，但数据初始化错误，于是移到上面来				| 
        if (BattleSimulatorController.tutorialBattleId != this.simulatorId)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
		// |这里，当在模拟器战斗中，模拟器类型不是子力时，会把 simulator 组件销毁，避免影响旧战斗系统|
        if (singleBattleType == SingleBattleType.Simulator && BattleSimulatorDataHelper.Instance.simulatorType != SimulatorType.Ziliao)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
		// The singleton is set only after both destroy checks pass, so Instance stays null in
		// scenes where the component removed itself.
		instance = this;
        SpotAction spot = GameData.engagedSpot;
        Application.targetFrameRate = 30;
		//---------------------------------------------------------------||
		//以下这一段为了同清除 tutorialBattle 的残留				 	 ||
        if (BattleSimulatorController.tutorialBattleId == 0)
        {
            // A value of 0 reloads cached game data; 1 and 2 instead strip the manual-skill UI,
            // background collider and pause below.
            GameData.ReadCatchData(false);
        }
        if (BattleSimulatorController.tutorialBattleId == 1 || BattleSimulatorController.tutorialBattleId == 2)
        {
            BattleUIManualSkillController.Instance.Hide();
            MeshCollider mc = BattleController.Instance.backgroundHolder.GetComponentInChildren<MeshCollider>();
            if (mc != null)
            {
                mc.gameObject.SetActive(false);
            }
            BattleUIPauseController.Instance.EnablePause(false);
        }
        ConnectionController.CloseConsole();//用于新手战后关闭之前强制打开的日志控制台
        GameData.missionAction = new MissionAction();//模拟器战斗需要new新的missionAction保存数据用于战斗记录
		//---------------------------------------------------------------||
        if (GameObject.Find("HotUpdateSystem") == null)
        {
            Object.Instantiate(this.prefabHotUpdateSystem).name = "HotUpdateSystem";                                            //编辑器模式下通过预置脚本使用本地表格，或者设置是否使用在线数据
        }
        // The spot built here carries the inspector's team ids and map type; the Ziliao branch
        // below overwrites its enemy team after it is queued.
        spot = new SpotAction();
        spot.spotInfo = new SpotInfo();
        spot.enemyTeamId = this.enemyTeamId;
        spot.friendlyTeamId = this.friendlyTeamId;
        spot.spotInfo.mapType = this.mapType;
        GameData.listSpotAction.Add(spot);
        // Night attack maps to turn 4 and daytime to turn 1.
        GameData.missionAction.turn = isNight ? 4 : 1;

        // Only guns already under this object at this point are initialised and added to
        // GameData.listGun; the objects created in the Ziliao branch below are not part of this
        // loop.
        BattleSimulatorGun[] gunList = this.GetComponentsInChildren<BattleSimulatorGun>();
        for (int i = 0; i < gunList.Length; ++i)
        {
            gunList[i].InitSimData();
            GameData.listGun.Add(gunList[i].gun);
        }

        //子力测试时，用于把子力导入作为模拟器的模拟战斗中，敌军ID设置为数据库里该关卡boss队的ID
        if (singleBattleType == SingleBattleType.Simulator && BattleSimulatorDataHelper.Instance.simulatorType == SimulatorType.Ziliao)
        {
            foreach (Gun ogun in BattleSimulatorDataHelper.Instance.listGun)
            {
                GameObject gunObj = new GameObject();
                BattleSimulatorGun bsg = gunObj.AddComponent<BattleSimulatorGun>();

                // Each imported gun is restored to its maximum life before it is attached, so
                // damage carried over from earlier play does not show up in the simulation.
                ogun.SetLife(ogun.maxLife, SubGunType.Simultor);
                bsg.gun = ogun;
                gunObj.transform.SetParent(transform.FindChild("FriendlyData"));
            }
            // Both the field and the already-queued spot get the boss team id of the currently
            // selected mission.
            enemyTeamId = GameData.currentSelectedMissionInfo.bossTeamId;
            spot.enemyTeamId = enemyTeamId;
        }

        GameObject om = GameObject.Find("BattleFieldInteractionArea");
        GameObject.Destroy(om);
        om = GameObject.Find("PauseButton");
        GameObject.Destroy(om);
    }
}
