/// <summary>
/// Game server actions, as "Controller/action" paths. Request appends them to the chosen server's
/// addr, so "http://host/index.php/1001/" + "Gun/developGun" is the address a request goes to.
/// CommonGuideController compares finished requests against these paths as literals.
/// </summary>
public class RequestUrls
{
    // Login and the player's data.
    public const string GetUid = "Index/getUid";
    public const string GetUserInfo = "Index/index";

    // Home, mail and resources.
    public const string CheckNewMail = "Index/ifNewMail";
    public const string GetMailList = "Index/getMailList";
    public const string GetOneMail = "Index/getOneMail";
    public const string GetMailResource = "Index/getResourceInMail";
    public const string RecoverResource = "Index/recoverResource";
    public const string GetQuest = "Index/Quest";
    public const string SetGuideInfo = "Index/guide";
    public const string ChangeAdjutant = "Index/changeAdjutant";
    public const string UploadUserLog = "Index/uploadUserLog";
    public const string GetAttendance = "Index/attendance";
    public const string CDKey = "Index/cdkey";
    public const string Draw = "Index/draw";
    public const string DrawShareReward = "Index/drawShareReward";
    public const string ShareReward = "Index/shareReward";
    public const string CheckCarnival = "Index/carnival";
    public const string UpdateAchievement = "Index/updateAchievement";
    public const string CheckRankingList = "Index/rankingList";
    public const string InquireTeamData = "Index/inquireTeam";

    // Characters: build, team, repair, retire, feed, dummy-link, skills.
    public const string DevelopGun = "Gun/developGun";
    /// <summary>
    /// The six build actions from here share their action names with the Equip build actions below:
    /// quickDevelop, finishDevelop, developLog, developCollectList, collectDevelopLog and
    /// delDevelopCollect. Only the "Gun/" or "Equip/" prefix tells a gun build request from an
    /// equipment one.
    /// </summary>
    public const string QuickDevelopGun = "Gun/quickDevelop";
    public const string FinishDevelopGun = "Gun/finishDevelop";
    public const string GetDevelopGunLog = "Gun/developLog";
    public const string GetDevelopGunCollectList = "Gun/developCollectList";
    public const string CollectDevelopGunLog = "Gun/collectDevelopLog";
    public const string DelDevelopGunCollect = "Gun/delDevelopCollect";
    public const string BuildTeam = "Gun/teamGun";
    public const string ChangeGunLocation = "Gun/changeLocation";
    public const string SetPosition = "Gun/setPosition";
    /// <summary>
    /// "changeLock" also exists under Equip as EquipChangeLockStatus, so the controller prefix
    /// alone decides whether a gun or an equipment is locked.
    /// </summary>
    public const string ChangeLockStatus = "Gun/changeLock";
    public const string ChangeCloth = "Gun/changeSkin";
    /// <summary>
    /// The gun level that opens each equipment slot is in Ratio.arrEquipLevelLimit (index = slot id
    /// 1 to 3). The level needed for an equipment rarity is in Ratio.arrEquipLevelRankLimit.
    /// </summary>
    public const string ChangeEquip = "Gun/changeEquip";
    public const string Contract = "Gun/contract";
    public const string FixGun = "Gun/fixGuns";
    public const string QuickFix = "Gun/quickFix";
    public const string FixFinish = "Gun/fixFinish";
    /// <summary>
    /// The cores a retired gun gives come from Ratio.retireGetCore at index rank - 2, so a rank 3
    /// gun reads entry 1.
    /// </summary>
    public const string RetireGun = "Gun/retireGun";
    public const string EatGun = "Gun/eatGun";
    /// <summary>
    /// Dummy-linking up to link n takes Ratio.numberNeedRate[n - 1] copies of the gun, or that many
    /// times Ratio.rankNeedCore[rank - 2] cores. A rate of 2 with a core cost of 3 comes to 6
    /// cores.
    /// </summary>
    public const string CombineGun = "Gun/combineGun";
    /// <summary>
    /// Ratio.arrCoin_num, arrCoin_type and arrCostTime hold a training's coin count, its coin type
    /// (1 to 3) and its hours, indexed by the skill's current level.
    /// </summary>
    public const string SkillBeginTraining = "Gun/skillUpgrade";
    /// <summary>
    /// RequestType names its two members after this action and SkillQuicklyFinish, and a skill
    /// training ends with one of the two.
    /// </summary>
    public const string SkillTrainingFinish = "Gun/skillUpgradeFinish";
    public const string SkillQuicklyFinish = "Gun/skillUpgradeQuick";

    // Equipment.
    public const string StartEquipDevelop = "Equip/develop";
    public const string QuickEquipDevelop = "Equip/quickDevelop";
    public const string FinishDevelopEquip = "Equip/finishDevelop";
    public const string GetDevelopEquipLog = "Equip/developLog";
    public const string GetDevelopEquipCollectList = "Equip/developCollectList";
    public const string CollectDevelopEquipLog = "Equip/collectDevelopLog";
    public const string DelDevelopEquipCollect = "Equip/delDevelopCollect";
    public const string EquipChangeLockStatus = "Equip/changeLock";
    public const string EquipmentLevelUp = "Equip/levelUp";
    public const string EquipmentCalibration = "Equip/calibrate";
    public const string EquipmentResetCalibration = "Equip/resetCalibrate";
    public const string EquipmentRetire = "Equip/retire";

    // Missions on the map and battles.
    public const string StartMission = "Mission/startMission";
    public const string AbortMission = "Mission/abortMission";
    /// <summary>
    /// Each reply key that reports what a random-event spot gave or took is one of the RandomEvent
    /// names, such as "ammo", "losemre" or "runaway".
    /// </summary>
    public const string MoveTeam = "Mission/teamMove";
    public const string StartTurn = "Mission/startTurn";
    public const string EndTurn = "Mission/endTurn";
    public const string SupplyTeam = "Mission/supplyTeam";
    public const string ReinforceTeam = "Mission/reinforceTeam";
    public const string Withdraw = "Mission/withdrawTeam";
    public const string MissionFix = "Mission/missionFix";
    public const string battleFinish = "Mission/battleFinish";
    public const string CoinBattleFinish = "Mission/coinBattleFinish";
    public const string CoinTeamChanged = "Mission/coinTeamChanged";
    public const string RecoverBp = "Mission/recoverBp";

    // Defense drill.
    public const string DefenseTrialMissionStart = "Trial/startTrial";
    public const string DefenseTrialBattleStart = "Trial/battleStart";
    public const string DefenseTrialBattleFinish = "Trial/battleFinish";
    public const string DefenseTrialAbort = "Trial/abortTrial";

    // Logistics and auto-battle.
    public const string StartOperation = "Operation/startOperation";
    public const string AbortOperation = "Operation/abortOperation";
    public const string FinishOperation = "Operation/finishOperation";
    public const string StartAutoMission = "Automission/startAutomission";
    public const string AbortAutoMission = "Automission/abortAutomission";
    public const string FinishAutoMission = "Automission/finishAutomission";

    // Dorm, gifts, furniture gacha, Kalina.
    public const string DormList = "Dorm/dormList";
    public const string DormPet = "Dorm/pet";
    public const string ChangeFurniture = "Dorm/changeFurniture";
    public const string SellFurniture = "Dorm/sellFurniture";
    public const string GiftToGun = "Dorm/giftToGun";
    public const string DressToGun = "Dorm/dressToGun";
    public const string GetGashaInfo = "Dorm/gasha_info";
    public const string DrawGashaPrize = "Dorm/gasha_draw";
    public const string ExchangeGashaPrize = "Dorm/gasha_exchange";
    public const string BlackCardExchangeList = "Dorm/blackcard_list";
    public const string ExchangeBlackCard = "Dorm/blackcard_exchange";
    public const string DormKalinaFavor = "Dorm/kalinaFavor";
    public const string DormKalinaFavorUpLevel = "Dorm/kalinaFavorUpLevel";

    // Shop.
    public const string GetMallList = "Mall/getList";
    /// <summary>
    /// A mall good may carry a "quota" of day, week or month (Quota 1 to 3, with 0 meaning no
    /// limit). The mall list also brings the storage caps Ratio.maxGun, maxDorm, maxTeam and
    /// maxEquip.
    /// </summary>
    public const string GemBuyItem = "Mall/gemBuyItem";
    public const string GemBuyRes = "Mall/gemBuyRes";
    public const string GemBuyGiftbag = "Mall/gemBuyGiftbag";
    public const string GemBuyConstruction = "Mall/gemBuyConstruction";
    public const string GemQuickBuyResource = "Mall/gemQuickBuyResource";
    public const string RMBBuyConfirm = "Mall/rmbBuyConfirm";
}
