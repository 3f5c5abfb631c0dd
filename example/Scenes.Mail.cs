// The scenes Mail and Home as the editor would have saved them (Home: the parts the events panel, the echelons' list and
// the banners need), and the achievements' list prefab.
using UnityEngine;

public static partial class Scenes
{
    // The mail list (its rows under it) shown, its empty-state marker and the open mail's panel (which hides the same list
    // while a mail is open) hidden.
    static void Scene_Mail()
    {
        Canvas();
        MailController mail = (MailController)Root("Mail", typeof(MailController));
        mail.goList = Part(mail.gameObject, "goList");
        mail.mailHolder = Part(mail.goList, "mailHolder").transform;
        mail.goMailNoMail = Part(mail.gameObject, "goMailNoMail");
        mail.goMailNoMail.SetActive(false);
        mail.mailContentController = Part(mail.gameObject, "mailContentController");
        mail.mailContentController.SetActive(false);
        mail.mailContentController.AddComponent<MailContentController>().goList = mail.goList;
    }

    // The scene Home: the home screen and its events panel (HomeEventController, "HomeEvent"), whose panel (Event) is
    // hidden until opened. The panel's side list holds, in the order the code indexes it, the daily and the event sign-in,
    // the seven days, the first purchase and the lottery, and apart the CD key's entry; each entry's button shows its page
    // (Event/Background/Main/...), the lottery's page holding DrawEventController.
    static void Scene_Home()
    {
        Canvas();
        GameObject home = Root("Home", typeof(HomeController)).gameObject;
        // The echelons' list the arrow slides in (its TweenPosition moves the list itself) and the banners.
        HomeTeamListController teamList = Part<HomeTeamListController>(home, "Static/TeamList");
        teamList.tweenPosition = teamList.GetComponent<TweenPosition>();
        teamList.tweenPosition.transObject = teamList.transform;
        // Its banner's template and web window wait hidden.
        GameObject bar = Part<HomeEventBarController>(home, "Static/EventBar").gameObject;
        foreach (string part in new[] { "itemBanner", "gobjWeb" }) Part(bar, part).SetActive(false);
        HomeEventController events = (HomeEventController)Root("HomeEvent", typeof(HomeEventController));
        events.canvas = events.gameObject;
        GameObject panel = Part(events.gameObject, "Event");
        panel.SetActive(false);
        events.systemNoticeWindows = Part(panel, "SystemAnnouncementWindow");
        events.systemNoticeWindows.SetActive(false);
        events.updataLogWindows = Part(panel, "UpdateInfoWindow");
        events.updataLogWindows.SetActive(false);
        GameObject side = Part(panel, "Background/Left");
        GameObject main = Part(panel, "Background/Main");
        events.cursor = Part(side, "cursor").transform;
        events.listEvent = new System.Collections.Generic.List<HomeEventListItemController>();
        events.goArray = new GameObject[5];
        string[] pages = { "Attendance", "CDKey", "7days", "FirstPurchase", "Draw" };
        for (int i = 0; i < pages.Length; i++)
        {
            events.goArray[i] = Part(main, pages[i]);
            events.goArray[i].SetActive(false);
        }
        events.goArray[4].AddComponent<DrawEventController>();
        events.attendanceIconHolder = Part(events.goArray[0], "Icons").transform;
        HomeEntry("Attendance1", HomeEventListItemController.EventType.attendance, 1);
        HomeEntry("Attendance2", HomeEventListItemController.EventType.attendance, 2);
        HomeEntry("SevenSupply", HomeEventListItemController.EventType.SevenSupply, 0);
        HomeEntry("FirstPurchase", HomeEventListItemController.EventType.FirstPurchase, 0);
        HomeEntry("Draw", HomeEventListItemController.EventType.draw, 0);
        events.goCDKeyToggle = HomeEntry("CDKey", HomeEventListItemController.EventType.CDKey, 0).gameObject;
        events.listEvent.Remove(events.goCDKeyToggle.GetComponent<HomeEventListItemController>());

        HomeEventListItemController HomeEntry(string name, HomeEventListItemController.EventType type, int subId)
        {
            GameObject go = Part(side, name);
            HomeEventListItemController entry = go.AddComponent<HomeEventListItemController>();
            entry.type = type;
            entry.subId = subId;
            go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(entry.OnClick);
            events.listEvent.Add(entry);
            return entry;
        }
    }

    // The achievements' list the illustrated book opens: its rows scroll in ScrollList, whose content is Items; the row
    // they copy and the filter's options are hidden.
    static void Prefabs_Achievements()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/IllustratedBook/AchievementList", go =>
        {
            Part<UnityEngine.UI.ScrollRect>(go, "ScrollList").content = (RectTransform)Part(go, "ScrollList/Items").transform;
            Part(go, "ScrollList/Items/Achievement").SetActive(false);
            Part(go, "Top/FilterBG/Options").SetActive(false);
        });
    }
}
