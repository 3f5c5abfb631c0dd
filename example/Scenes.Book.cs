// The scenes IllustratedBook, RankingList and Setting as the editor would have saved them: the canvas, the scene's root with
// its controller, the camera the lists check their rows against, the saved arrays of the prefabs they open, and the
// handlers the inspector wired to toggles and sliders.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Scene_IllustratedBook()
    {
        Canvas();
        Camera();
        GameObject book = Root("IllustratedBook", typeof(IllustratedBookController)).gameObject;
        // The four panel toggles share one group; the characters' is on.
        BookToggles(book, "CharacterButton", "CharacterButton", "FurnitureButton", "AchievementButton", "PlayBack");
        // The furniture sets and a set's pieces are lists of labels loaded by path; a set's pieces scroll.
        BookList("UGUIPrefabs/IllustratedBook/FuClassList", "Items", "UGUIPrefabs/IllustratedBook/FuCollectionItem");
        BookList("UGUIPrefabs/IllustratedBook/ShowFuClassDetail", "Windows/Show/Items", "UGUIPrefabs/IllustratedBook/FuDetailItem");
        GameObject detail = (GameObject)Resources.Load("UGUIPrefabs/IllustratedBook/ShowFuClassDetail");
        detail.transform.Find("Windows/Show").gameObject.AddComponent<ScrollRect>().content = (RectTransform)detail.transform.Find("Windows/Show/Items");
        Prefab<IllustratedBookFuCollectionItem>("UGUIPrefabs/IllustratedBook/FuCollectionItem");
        Prefab<IllustratedBookFuDetailItem>("UGUIPrefabs/IllustratedBook/FuDetailItem");
        // A story's portrait is saved shown nowhere yet: no name, id or place.
        AVGPicController portrait = Prefab<AVGPicController>("UGUIPrefabs/AVG/PicController");
        portrait.picName = portrait.picId = portrait.picPosition = string.Empty;
        // A piece's window: four rank sprites, two effect lines.
        ShowFurnitureInfo furnitureInfo = Prefab<ShowFurnitureInfo>("UGUIPrefabs/Common/ShowFurnitureInfo");
        furnitureInfo.rankSprite = new Sprite[4];
        furnitureInfo.effectText = new Text[2];
        // The count sits in a row of its own, hidden in the book.
        furnitureInfo.numText = furnitureInfo.transform.Find("Windows/Num/numText").gameObject.AddComponent<Text>();
        // A character's card holds four rank stars.
        Prefab<IllustratedBookCharacterListLabelController>("UGUIPrefabs/IllustratedBook/illustratedBookCharacterListLabel").arrGoRank = new GameObject[4];
    }

    static void Scene_RankingList()
    {
        Canvas();
        Camera();
        GameObject ranking = Root("RankingList", typeof(RankingListUIController)).gameObject;
        // The list toggles share one group; the screen turns its last list on.
        BookToggles(ranking, null, "togExploit", "togCharacterCollect", "togDataSample", "togExercise", "togFuCollect", "togActivity");
        CommonListController items = ranking.transform.Find("Main/Items").gameObject.AddComponent<CommonListController>();
        items.labelPath = "UGUIPrefabs/RankingList/RankingListItem";
        items.childPrefab = (GameObject)Resources.Load(items.labelPath);
        Prefab<RankingListItem>(items.labelPath);
    }

    static void Scene_Setting()
    {
        Canvas();
        SettingController setting = (SettingController)Root("Setting", typeof(SettingController));
        Transform root = setting.transform;
        // The sound page: three sliders, each applying its volume as it moves, and the on/off pairs.
        setting.sliderBGM = BookPart<Slider>(root, "goMusicMain/sliderBGM");
        setting.sliderSE = BookPart<Slider>(root, "goMusicMain/sliderSE");
        setting.sliderVoice = BookPart<Slider>(root, "goMusicMain/sliderVoice");
        setting.sliderBGM.onValueChanged.AddListener(v => setting.OnBGMVolumeChanged());
        setting.sliderSE.onValueChanged.AddListener(v => setting.OnSoundVolumeChanged());
        setting.sliderVoice.onValueChanged.AddListener(v => setting.OnVoiceVolumeChanged());
        BookPair(root, "goMusicMain/BGM", out setting.goBGMOpen, out setting.goBGMClose, setting.OnClickBGM);
        BookPair(root, "goMusicMain/SE", out setting.goSEOpen, out setting.goSEClose, setting.OnClickSE);
        BookPair(root, "goMusicMain/Voice", out setting.goVoiceOpen, out setting.goVoiceClose, setting.OnClickVoice);
        // The game page: the battle options, each an on/off pair.
        BookPair(root, "goGameMain/Switchs/Items/BulletTime", out setting.goBulletTimeOpen, out setting.goBulletTimeClose, setting.OnClickBulletTime);
        BookPair(root, "goGameMain/Switchs/Items/SkillPerformance", out setting.goSkillPerformanceOpen, out setting.goSkillPerformanceClose, setting.OnClickPerformance);
        BookPair(root, "goGameMain/Switchs/Items/BreakGunProtect", out setting.goBreakGunProtectOpen, out setting.goBreakGunProtectClose, setting.OnClickGunBreakProtect);
        BookPair(root, "goGameMain/Switchs/Items/BattleMessage", out setting.goBattleMessageOpen, out setting.goBattleMessageClose, setting.OnClickShowBattleMessage);
        BookPair(root, "goGameMain/Switchs/Items/AutoLock", out setting.goAutoLockOpen, out setting.goAutoLockClose, setting.OnClickAutoLock);
        BookPair(root, "goGameMain/Switchs/Items/Replay", out setting.goReplayButton, out setting.goNotReplayButton, setting.OnClickReplayOnceOrRepeat);
        BookPair(root, "goGameMain/Switchs/Items/AutoSupply", out setting.goAudioFeedButton, out setting.goNotAudioFeedButton, setting.OnClickAutoSupply);
        // The notification page: an on/off pair per notification, the screen adds their handlers.
        int count = ConfigData._arrLocalNotification.Length;
        setting.arrGoLocalNotificationOpen = new GameObject[count];
        setting.arrGoLocalNotificationClose = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            BookPair(root, "goNotifiMain/" + (ConfigData.NotificationSetting)i, out setting.arrGoLocalNotificationOpen[i], out setting.arrGoLocalNotificationClose[i], null);
        }
    }

    static T BookPart<T>(Transform root, string path) where T : Component
    {
        return root.Find(path).gameObject.AddComponent<T>();
    }

    // An on/off pair of toggles (Open, Close) in one group, their taps wired to the handler with true/false.
    static void BookPair(Transform root, string path, out GameObject open, out GameObject close, System.Action<bool> handler)
    {
        BookPart<CommonToggleGroupController>(root, path);
        open = BookPart<ExToggle>(root, path + "/Open").gameObject;
        close = BookPart<ExToggle>(root, path + "/Close").gameObject;
        if (handler != null)
        {
            open.GetComponent<Button>().onClick.AddListener(() => handler(true));
            close.GetComponent<Button>().onClick.AddListener(() => handler(false));
        }
    }

    // The toggles under Left/LeftButtonToggleGroup of a screen, in one group, the one named on.
    static void BookToggles(GameObject screen, string on, params string[] names)
    {
        ToggleGroup group = screen.transform.Find("Left/LeftButtonToggleGroup").gameObject.AddComponent<ToggleGroup>();
        foreach (string name in names)
        {
            Toggle toggle = screen.transform.Find("Left/LeftButtonToggleGroup/" + name).gameObject.AddComponent<Toggle>();
            toggle.isOn = name == on;
            toggle.group = group;
        }
    }

    // A list on a prefab whose labels are the prefab at labelPath.
    static void BookList(string prefab, string items, string labelPath)
    {
        CommonListController list = ((GameObject)Resources.Load(prefab)).transform.Find(items).gameObject.AddComponent<CommonListController>();
        list.labelPath = labelPath;
        // The prefab's list is wired as it is loaded: the blank row made for it goes.
        Object.DestroyImmediate(list.childPrefab);
        list.childPrefab = (GameObject)Resources.Load(labelPath);
    }

    // Home with the saved values of the adjutant's prefabs (BookPrefabs).
}

// The saved values of the adjutant's prefabs, set once the scene is built (so the rest of each prefab is wired as the
// engine loads it): the list scrolls its items; a list row's holder leaves its list and its pooled label empty (the code
// sets them); an outfit's name holds its background, its lock and its text, third.
public class BookPrefabs : MonoBehaviour
{
    void Awake()
    {
        GameObject list = (GameObject)Resources.Load("UGUIPrefabs/Adjutant/AdjutantList");
        ScrollRect scroll = list.transform.Find("Scroll").GetComponent<ScrollRect>();
        if (scroll.content != null) return;  // set already, the prefab being still loaded
        scroll.content = (RectTransform)list.transform.Find("Scroll/Items");
        AdjutantListLabelHolderController holder = ((GameObject)Resources.Load("UGUIPrefabs/Adjutant/AdjutantListLabelHolder")).GetComponent<AdjutantListLabelHolderController>();
        if (holder.parentController) DestroyImmediate(holder.parentController.gameObject);
        if (holder.currentLabel) DestroyImmediate(holder.currentLabel.gameObject);
        holder.parentController = null;
        holder.currentLabel = null;
        Transform clothName = ((GameObject)Resources.Load("UGUIPrefabs/Adjutant/AdjutantClothName")).transform;
        clothName.Find("Background");
        clothName.Find("Lock");
        clothName.Find("Name").gameObject.AddComponent<Text>();
    }
}
