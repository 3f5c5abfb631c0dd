/// <summary>
/// Background music names, valued 0 to 10 by position. After that the values jump: BGM_Room is 12,
/// UI_top 13, GUN_bossbattledemo 16 and BGM_simulation 18. From there each member counts up by one,
/// ending with BGM_Truth at 41.
/// </summary>
public enum AudioBGM
{
    BGM_Home,
    BGM_MissionSelection,
    BGM_Win,
    BGM_Lose,
    BGM_01,
    BGM_02,
    BGM_03,
    BGM_04,
    BGM_Boss,
    BGM_Battle,
    BGM_Sad,
    BGM_Room = 12,
    UI_top,
    GUN_bossbattledemo = 16,
    BGM_simulation = 18,
    BGM_factory,
    BGM_mall,
    BGM_intermission,
    BGM_illustratedBook,
    BGM_stage1,
    BGM_stage2,
    BGM_stage3,
    BGM_stage4,
    BGM_stage5,
    BGM_stage6,
    BGM_stage7,
    BGM_stage8,
    BGM_stage9,
    BGM_Empty,
    BGM_Victory,
    BGM_PAUSE,
    BGM_UNPAUSE,
    BGM_SpecialOPS,
    BGM_Sunshine,
    BGM_Wedding,
    BGM_Dorm,
    BGM_Brain,
    BGM_Truth
}
