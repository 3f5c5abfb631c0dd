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
    }

    static void Scene_RankingList()
    {
        Canvas();
        Camera();
        GameObject ranking = Root("RankingList", typeof(RankingListUIController)).gameObject;
        // The list toggles share one group; the screen turns its last list on.
        BookToggles(ranking, null, "togExploit", "togCharacterCollect", "togDataSample", "togExercise", "togFuCollect", "togActivity");
        LabelList(Part(ranking, "Main/Items"), "UGUIPrefabs/RankingList/RankingListItem");
    }

    static void Scene_Setting()
    {
        Canvas();
        SettingController setting = (SettingController)Root("Setting", typeof(SettingController));
        GameObject root = setting.gameObject;
        // The sound page: three sliders, each applying its volume as it moves, and the on/off pairs.
        setting.sliderBGM = Part(root, "goMusicMain/sliderBGM").AddComponent<Slider>();
        setting.sliderSE = Part(root, "goMusicMain/sliderSE").AddComponent<Slider>();
        setting.sliderVoice = Part(root, "goMusicMain/sliderVoice").AddComponent<Slider>();
        setting.sliderBGM.onValueChanged.AddListener(v => setting.OnBGMVolumeChanged());
        setting.sliderSE.onValueChanged.AddListener(v => setting.OnSoundVolumeChanged());
        setting.sliderVoice.onValueChanged.AddListener(v => setting.OnVoiceVolumeChanged());
        // The shown side of a sound's pair (Open while on) switches it: Open turns it off, Close on.
        BookPair(root, "goMusicMain/BGM", out setting.goBGMOpen, out setting.goBGMClose, on => setting.OnClickBGM(!on));
        BookPair(root, "goMusicMain/SE", out setting.goSEOpen, out setting.goSEClose, on => setting.OnClickSE(!on));
        BookPair(root, "goMusicMain/Voice", out setting.goVoiceOpen, out setting.goVoiceClose, on => setting.OnClickVoice(!on));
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

    // An on/off pair of toggles (Open, Close) in one group, their taps wired to the handler with true/false.
    static void BookPair(GameObject root, string path, out GameObject open, out GameObject close, System.Action<bool> handler)
    {
        Part(root, path).AddComponent<CommonToggleGroupController>();
        open = Part(root, path + "/Open").AddComponent<ExToggle>().gameObject;
        close = Part(root, path + "/Close").AddComponent<ExToggle>().gameObject;
        if (handler != null)
        {
            open.GetComponent<Button>().onClick.AddListener(() => handler(true));
            close.GetComponent<Button>().onClick.AddListener(() => handler(false));
        }
    }

    // The toggles under Left/LeftButtonToggleGroup of a screen, in one group, the one named on.
    static void BookToggles(GameObject screen, string on, params string[] names)
    {
        ToggleGroup group = Part(screen, "Left/LeftButtonToggleGroup").AddComponent<ToggleGroup>();
        foreach (string name in names)
        {
            Toggle toggle = Part(screen, "Left/LeftButtonToggleGroup/" + name).AddComponent<Toggle>();
            toggle.isOn = name == on;
            toggle.group = group;
        }
    }

    // The prefabs the book, the ranking and the adjutant open.
    static void Prefabs_Book()
    {
        // The furniture sets and a set's pieces are lists of labels loaded by path; a set's pieces scroll.
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/FuClassList", go => LabelList(Part(go, "Items"), "UGUIPrefabs/IllustratedBook/FuCollectionItem"));
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/ShowFuClassDetail", go =>
        {
            LabelList(Part(go, "Windows/Show/Items"), "UGUIPrefabs/IllustratedBook/FuDetailItem");
            Part<ScrollRect>(go, "Windows/Show").content = (RectTransform)Part(go, "Windows/Show/Items").transform;
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/FuCollectionItem", go => go.AddComponent<IllustratedBookFuCollectionItem>());
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/FuDetailItem", go => go.AddComponent<IllustratedBookFuDetailItem>());
        // A piece's window: four rank sprites, two effect lines; the count sits in a row of its own, hidden in the book.
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/ShowFurnitureInfo", go =>
        {
            ShowFurnitureInfo furnitureInfo = go.AddComponent<ShowFurnitureInfo>();
            furnitureInfo.rankSprite = new Sprite[4];
            furnitureInfo.effectText = new Text[2];
            furnitureInfo.numText = Part<Text>(go, "Windows/Num/numText");
        });
        // A character's card holds four rank stars.
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/illustratedBookCharacterListLabel", go => go.AddComponent<IllustratedBookCharacterListLabelController>().arrGoRank = new GameObject[4]);
        EngineHost.RegisterPrefab("UGUIPrefabs/RankingList/RankingListItem", go => go.AddComponent<RankingListItem>());
        // The adjutant's list scrolls its items; a list row's holder leaves its list and its pooled label empty (the code
        // sets them); an outfit's name holds its background, its lock and its text, third.
        EngineHost.RegisterPrefab("UGUIPrefabs/Adjutant/AdjutantList", go => Part(go, "Scroll").AddComponent<ScrollRect>().content = (RectTransform)Part(go, "Scroll/Items").transform);
        EngineHost.RegisterPrefab("UGUIPrefabs/Adjutant/AdjutantListLabelHolder", go => EngineHost.KeepEmpty(go.AddComponent<AdjutantListLabelHolderController>(), "parentController", "currentLabel"));
        EngineHost.RegisterPrefab("UGUIPrefabs/Adjutant/AdjutantClothName", go =>
        {
            Part(go, "Background");
            Part(go, "Lock");
            Part(go, "Name").AddComponent<Text>();
        });
    }
}
