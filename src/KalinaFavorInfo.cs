/*
 * Holds the player's favor level, favor value, skin and used click count from server JSON, plus
 * two click limits read from config by key.
 */
using LitJson;

public class KalinaFavorInfo {
    public int favorLevel;
    public int currentFavorValue;
    public int currentSkinId;

    public int maxClickNum;
    public int oneClickValue;
    public int favorClickedNum;

    public KalinaFavorInfo(JsonData jsonKalinaWithUserinfo) {
        favorClickedNum = jsonKalinaWithUserinfo["click_num"].Int;
        favorLevel = jsonKalinaWithUserinfo["level"].Int;
        currentFavorValue = jsonKalinaWithUserinfo["favor"].Int;
        currentSkinId = jsonKalinaWithUserinfo["skin"].Int;

        maxClickNum = Data.GetInt("kalina_favor_n");
        oneClickValue = Data.GetInt("kalina_favor_click");

    }

    /// <summary>
    /// Clicks left: a maximum of 10 with 3 used gives 7.
    /// </summary>
    public int currentFavorRestClickNum {
        get {
            return maxClickNum - favorClickedNum;
        }
    }
}
