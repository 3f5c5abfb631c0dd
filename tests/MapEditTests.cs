/*
 * Drives the map editor scene through scripted key and mouse commands, then checks both the spot
 * and curve objects it shows and the JSON it saves to MapEditData.FilePath. Each test starts the
 * MapEdit scene fresh and loads mission 1 with ReadData. Three of the four tests build on
 * OpenWithNewSpot, which leaves a new spot 204 with its panel open. The saved file is parsed with
 * LitJson and its spot_info array is searched by string id.
 */
using System.IO;
using System.Linq;
using LitJson;
using Xunit;

// The map editor, opened on its own scene: mission 1's map from the static tables, edited by the keys and the mouse.
public class MapEditTests
{
    const string Area = "CanvasMap/Map/Background/MapBackground";
    const string Panel = "CanvasMap/Map/SpotMessage(Clone)";

    // Mission 1's map (spots 101-103); a CA spot placed at the screen point (1200, 700) gets the next free id, 204, and
    // a right-click opens its panel.
    static void OpenWithNewSpot()
    {
        Harness.Start("MapEdit");
        // The right-click on spot 204's image only finds an object because the F2 press and
        // release on the background have already placed that spot.
        Harness.Play("wait 30", "call MapEdit MapEdit.ReadData 1", "wait 10",
            "key F2", "mouse down 0 " + Area + " 1200 700", "mouse up 0 " + Area,
            "key LeftControl", "mouse down 1 CanvasMap/Map/Spots/204/Image", "mouse up 1 CanvasMap/Map/Spots/204/Image", "wait 20");
    }

    [Fact]
    public void ASpotIsAddedEditedLinkedAnotherDeletedAndTheMapSaved()
    {
        OpenWithNewSpot();
        // Once the panel's id field is set to 210, every later path names the spot 210. F1 plus a
        // drag from 210 to 101 links them, and Delete plus a click on 103 removes that spot.
        string shown = Harness.Play("type " + Panel + "/enemy_team_id 3", "type " + Panel + "/id 210",
            "key F1", "mouse down 0 CanvasMap/Map/Spots/210/Image", "mouse up 0 CanvasMap/Map/Spots/101/Image",
            "key Delete", "mouse down 0 CanvasMap/Map/Spots/103/Image", "mouse up 0 CanvasMap/Map/Spots/103/Image",
            "call MapEdit MapEditData.Save", "show CanvasMap/Map/Spots", "show CanvasMap/Map/Curves");
        // Carriage returns are stripped so the match holds whatever line endings the dump uses.
        Assert.Contains("Id \"210\"\n    EnemyId \"3\"", shown.Replace("\r", ""));
        Assert.DoesNotContain("103", shown);
        // A link's curve is named by its two spot ids, here 101 and 210.
        Assert.Contains("101-210", shown);

        JsonData spots = JsonMapper.ToObject(File.ReadAllText(MapEditData.FilePath))["spot_info"];
        JsonData added = spots.Cast<JsonData>().Single(s => (string)s["id"] == "210");
        Assert.Equal(new[] { "1", "2", "240", "101", "101" },
            new[] { (string)added["mission_id"], (string)added["type"], (string)added["coordinator_x"], (string)added["route"], (string)added["map_route"] });
        Assert.Equal(3, (int)added["enemy_team_id"]);
        // Spot 102 still routes to 101 after 103 is deleted.
        Assert.Equal("101", (string)spots.Cast<JsonData>().Single(s => (string)s["id"] == "102")["map_route"]);
        Assert.DoesNotContain(spots.Cast<JsonData>(), s => (string)s["id"] == "103");
    }

    [Fact]
    public void TheHeadquartersKeyPlacesAHeadquartersSpot()
    {
        Harness.Start("MapEdit");
        Harness.Play("wait 30", "call MapEdit MapEdit.ReadData 1", "wait 10",
            "key F8", "mouse down 0 " + Area + " 1200 700", "mouse up 0 " + Area, "call MapEdit MapEditData.Save");
        // With no id edit, the placed spot keeps the next free id, 204. F8 saves type 1, where the
        // F2 spot in the first test saves type 2.
        JsonData added = JsonMapper.ToObject(File.ReadAllText(MapEditData.FilePath))["spot_info"].Cast<JsonData>().Single(s => (string)s["id"] == "204");
        Assert.Equal("1", (string)added["type"]);
    }

    [Fact]
    public void LinkingTwoLinkedSpotsAgainKeepsOneRoute()
    {
        OpenWithNewSpot();
        string link = "mouse down 0 CanvasMap/Map/Spots/204/Image";
        // The same drag from 204 to 101 is played twice, yet the saved route must hold 101 just
        // once.
        Harness.Play("key F1", link, "mouse up 0 CanvasMap/Map/Spots/101/Image", link, "mouse up 0 CanvasMap/Map/Spots/101/Image",
            "call MapEdit MapEditData.Save");
        JsonData added = JsonMapper.ToObject(File.ReadAllText(MapEditData.FilePath))["spot_info"].Cast<JsonData>().Single(s => (string)s["id"] == "204");
        Assert.Equal(new[] { "101", "101" }, new[] { (string)added["route"], (string)added["map_route"] });
    }

    [Fact]
    public void AnIdThatExistsIsRefusedWithTheEditorsMessage()
    {
        OpenWithNewSpot();
        // Typing the existing id 102 logs the editor's refusal, and the spot stays listed as 204.
        Assert.Contains("输入ID重复，请重新再试", Harness.Logged("type " + Panel + "/id 102"));
        Assert.Contains("Id \"204\"", Harness.Play("show CanvasMap/Map/Spots"));
    }
}
