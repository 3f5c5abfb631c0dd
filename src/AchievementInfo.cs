/*
 * Builds an achievement record from one server JSON object, copying its fields by key and passing
 * the same object to Package for the reward part.
 */
using System;
using LitJson;

public class AchievementInfo {
    public long id;
    public string title;
    public string content;
    public string typeName;
    public int typeSort;
    public int sortSequence;
    public int count;
    public int userExp;
    public Package package;

    public AchievementInfo(JsonData jsonData) {
        id = jsonData["identity"].Long;
        title = jsonData["title"].String;
        content = jsonData["content"].String;
        typeName = jsonData["type"].String;
        typeSort = jsonData["type_sort"].Int;
        sortSequence = jsonData["sort"].Int;
        count = jsonData["count"].Int;
        userExp = jsonData["user_exp"].Int;
        package = new Package(jsonData);
    }
}
