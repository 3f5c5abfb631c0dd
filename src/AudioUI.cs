/*
 * Serializable names for interface sounds, numbered by position after a NONE sentinel. Unity
 * stores serialized enum fields as their numbers, so inserting a member mid-list shifts every
 * later value and changes what saved fields point to.
 */
using System;

[Serializable]
public enum AudioUI
{
    /// <summary>
    /// NONE takes -1, so UI_battle starts at 0 and UI_DormSellFurniture ends at 48.
    /// </summary>
    NONE = -1,
    UI_battle,
    UI_default,
    UI_selete,
    UI_fadein,
    UI_status_in,
    UI_status_out,
    UI_confirm,
    UI_cancel,
    UI_b_default,
    UI_OK,
    UI_selete_2,
    UI_footstep,
    UI_equip,
    UI_ObjDown,
    UI_StarDown,
    UI_numberChange,
    UI_flash,
    UI_LIVEUP,
    UI_GetCard,
    UI_GetCard2,
    UI_dsExstart,
    UI_dsMissionStart,
    UI_dsenemy,
    UI_dsLogin,
    UI_CloseDoor,
    UI_OpenDoor,
    UI_LevelUp,
    UI_CardRotate, //卡牌展示
    UI_BarInsert,
    UI_favor_up,
    UI_favor_down,
    UI_Ring,            //订婚时弹出戒指
    UI_OpenEnvelope,
    UI_Clock,
    UI_Wedding,
    UI_Bird,
    UI_Cutin,
    UI_FurniturePerformance_r,
    UI_FurniturePerformance_n,
    UI_FurniturePerformance_11,
    UI_FurniturePerformance_11_r,
    UI_FurniturePerformance_11_n,
    UI_DormChangeEdit,         //进入家园编辑界面
    UI_DormChangeConfirm,      //确认改变家园
    UI_DormRecycle,            //回收家具
    UI_DormFurnitureSelect,    //家具选择
    UI_DormGive,               //赠送礼物
    UI_DormPutFurniture,       //放置家具
    UI_DormSellFurniture       //出售家具
}
