/*
 * Maps a favor level to the minimum favor it needs and its skin, read from JSON.
 */
using LitJson;

public class KalinaFavorLevelLimit {
    public int level;
    public int minFavor;
    public int skinId;

    public KalinaFavorLevelLimit(JsonData jsonData) {
        level = jsonData["level"].Int;
        minFavor = jsonData["min_favor"].Int;
        skinId = jsonData["skin_id"].Int;
    }
}
