/// <summary>
/// Item ids of the items UserInfo keeps. The values are the item ids of item_info (the same ids
/// ItemListController, MallGood.MallGoodItem and the one-click purchases use); 31 to 33 are the
/// coins GameData keeps in UserInfo.
/// </summary>
public enum ItemType
{
    gunContract = 1,
    equipContract = 2,
    quickDevelop = 3,
    quickReinforce = 4,
    autoBattle = 6,
    Ring = 7,
    quickSkillTraining = 8,
    capsule = 9,
    purchase = 41,
    exchange = 42,
    skinExchange = 43,
    equipCalibration = 44
}
