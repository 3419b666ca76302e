// The scene builders: each makes a scene's objects in plain code and wires them as the Unity
// scene would, prefabs included.
using Controller;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// These names are what Player.Load and Program's first argument take; Splash is used when no
    /// argument is given.
    /// </summary>
    public static void Register()
    {
        Player.Register("Splash", Splash);
        Player.Register("Home", Home);
        Player.Register("Main", MainScene);
        Player.Register("Test", Test);
    }

    static void Splash()
    {
        Transform canvas = Obj("Canvas", null).transform;
        Splash splash = Add<Splash>("Splash", canvas);
        splash.splashScreen = Add<Image>("splashScreen", canvas);
        // Alpha 0 makes the splash image start fully transparent.
        splash.splashScreen.color = new Color(1, 1, 1, 0);
        splash.title = Text("title", canvas);
    }

    /// <summary>
    /// CanvasManager gets its dropdowns, chapter list, popups and row prefabs, then TutorialHome
    /// gets its three arrow groups.
    /// </summary>
    static void Home()
    {
        Transform canvas = Obj("Canvas", null).transform;
        CanvasManager home = Add<CanvasManager>("CanvasManager", canvas);
        home.selectedCourseDD = Dropdown("selectedCourseDD", canvas);
        home.selectedClassDD = Dropdown("selectedClassDD", canvas);
        home.displayText = Text("displayText", canvas);
        home.notificationText = Text("notificationText", canvas);
        // Buttons built without a method name call home's method of their own name, such as
        // ReloadAllMasterData, through Build.Button.
        Button("PopulateNotificatioList", canvas, home);
        Button("ResetTutorial", canvas, home);
        Button("CrossButton", canvas, home);

        // One scroll view serves as the resize object, the view panel and the view parent; rows go
        // in its child parentPos.
        Transform view = ScrollView("viewPanelContentResize", canvas);
        home.viewPanelContentResize = view.gameObject;
        home.viewPanel = view;
        home.viewParent = view;
        home.parentPos = Obj("parentPos", view).transform;

        home.reloadData = Obj("reloadData", canvas);
        Button("ReloadAllMasterData", home.reloadData.transform, home);

        // The exit popup is created inactive, as are the notification panel and the tutorial panel
        // below.
        home.exitPopUp = Obj("exitPopUp", canvas, false);
        Text("Question", home.exitPopUp.transform, "Do you want to exit?");
        Button("CloseButton", home.exitPopUp.transform, home);
        Button("DontClose", home.exitPopUp.transform, home);

        home.notificationPanel = Obj("notificationPanel", canvas, false);
        Transform notices = ScrollView("Notification View", home.notificationPanel.transform);
        home.notifyParent = notices;
        home.notifyparentPos = Obj("notifyparentPos", notices).transform;
        Button("NotificationClose", home.notificationPanel.transform, home);

        // The loader is built first because each notification row keeps it as its own
        // loaderPrefab.
        home.loaderPrefab = Loader();
        home.notificationPrefab = NotificationRow(home.loaderPrefab);
        home.synotixPrefabs = Promotion();
        home.category = ChapterRow();
        home.headerCategory = ChapterHeader();

        TutorialHome tutorial = Add<TutorialHome>("TutorialHome", canvas);
        tutorial.tutorialPanel = Obj("tutorialPanel", canvas, false);
        Transform panel = tutorial.tutorialPanel.transform;
        // Unlike the Main tutorial's background, this one starts inactive.
        Obj("Background", panel, false);
        tutorial.tutorialOne = Obj("tutorialOne", panel, false);
        tutorial.tutorialTwo = Obj("tutorialTwo", panel, false);
        tutorial.tutorialThree = Obj("tutorialThree", panel, false);
        // Text makes an active object, so the title is switched off afterwards.
        Text("Title", panel, "Tutorial").gameObject.SetActive(false);
        // No field keeps this toggle; its value change calls GotIt on the tutorial.
        Toggle("GotIt", panel, "Got it").onValueChanged.AddPersistentListener(tutorial, "GotIt");

        Transform one = tutorial.tutorialOne.transform, two = tutorial.tutorialTwo.transform;
        tutorial.selectCourse = Arrow("selectCourse", one, "Select your course here");
        tutorial.selectClass = Arrow("selectClass", one, "Then select your class");
        tutorial.tutorialPoint = Arrow("tutorialPoint", one, "Tap here to see the tutorial again");
        tutorial.pushNotification = Arrow("pushNotification", one, "Updates to chapters come here");
        tutorial.chapterHeader = Arrow("chapterHeader", two, "Download every chapter of the class");
        tutorial.chapters = Arrow("chapters", two, "Download one chapter");
        tutorial.tapChapter = Arrow("tapChapter", two, "Tap a chapter to open it");
        // tutorialThree holds only this one arrow.
        tutorial.recentlyUsed = Arrow("recentlyUsed", tutorial.tutorialThree.transform, "Chapters you opened are here");
    }

    static GameObject Loader()
    {
        // The prefab's only child is a Loading... text; both scenes' managers use this layout.
        GameObject loader = Prefab("Loader");
        Text("Loading", loader.transform, "Loading...");
        return loader;
    }

    static GameObject ChapterRow()
    {
        GameObject row = Prefab("Chapter");
        InsertCategory c = row.AddComponent<InsertCategory>();
        c.title = Text("title", row.transform);
        c.content = Text("content", row.transform);
        c.downloadStatus = Add<Image>("downloadStatus", row.transform);
        c.loaderMini = Obj("loaderMini", row.transform);
        // Both buttons call methods on the row's own InsertCategory, and downLBut below is the
        // Download button's own object, not a second one.
        c.download = Button("Download", row.transform, c, "DownloadChapter");
        c.downLBut = c.download.gameObject;
        Button("Open", row.transform, c, "SceneMain");
        c.resetColor = Color.white;
        c.downlodedColor = Green;
        return row;
    }

    static GameObject ChapterHeader()
    {
        GameObject header = Prefab("Header");
        InsertCategoryHeader h = header.AddComponent<InsertCategoryHeader>();
        h.title = Text("title", header.transform);
        h.downloadStatus = Add<Image>("downloadStatus", header.transform);
        h.loaderMini = Obj("loaderMini", header.transform);
        // This works like a chapter row without content or Open, and its Download calls
        // DownloadAllChapters.
        h.download = Button("Download", header.transform, h, "DownloadAllChapters");
        h.downLBut = h.download.gameObject;
        h.resetColor = Color.white;
        h.downlodedColor = Green;
        return header;
    }

    static GameObject NotificationRow(GameObject loader)
    {
        GameObject row = Prefab("Notice");
        InsertNotification n = row.AddComponent<InsertNotification>();
        n.date = Text("date", row.transform);
        n.content = Text("content", row.transform);
        n.loaderPrefab = loader;
        // DownloadUpdate and DeleteListItem call the InsertNotification methods of those names.
        Button("DownloadUpdate", row.transform, n);
        Button("DeleteListItem", row.transform, n);
        return row;
    }

    static GameObject Promotion()
    {
        GameObject item = Prefab("Promotion");
        SynotixAds ad = item.AddComponent<SynotixAds>();
        ad.title = Text("title", item.transform);
        ad.content = Text("content", item.transform);
        // OpenSynotixEnglish and DeleteSelf call the SynotixAds methods of those names.
        Button("OpenSynotixEnglish", item.transform, ad);
        Button("DeleteSelf", item.transform, ad);
        return item;
    }
}
