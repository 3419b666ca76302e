// The builders of the reader (Main) and of the small test scene (Test): each makes the scene's
// objects in plain code and wires them as the Unity scene would, prefabs included.
using Controller;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Utils;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Every object hangs under one root Canvas. Objects made with active false start hidden, and
    /// buttons built without a method name call the UIManager, Parse or DictionaryManager method of
    /// their own name.
    /// </summary>
    static void MainScene()
    {
        Transform canvas = Obj("Canvas", null).transform;

        // First in the scene, so its Awake makes Constant.Instant before Parse.Awake reads it
        // when Main is loaded directly.
        UIManager ui = Add<UIManager>("UIManager", canvas);
        Fading fade = Add<Fading>("Fade", canvas);
        // Fading gets a blank 1x1 texture as its fade texture.
        fade.fadeOutTexture = new Texture2D(1, 1);

        // The tool bar: the toggles that open the popups and the buttons of the reader.
        Transform bar = Obj("ToolBar", canvas).transform;
        ui.optionToggle = Toggle("optionToggle", bar, "Option");
        ui.playToggle = Toggle("playToggle", bar, "Play");
        // The icon is added after the toggle's label, so the label stays child 0 and this icon is
        // child 1.
        ui.speakOnPlayIcon = Add<Image>("speakOnPlayIcon", ui.playToggle.transform).gameObject;
        ui.recordToggle = Toggle("recordToggle", bar, "Record");
        ui.dictionaryToggle = Toggle("dictionaryToggle", bar, "Dictionary");
        ui.translateToggle = Toggle("translateToggle", bar, "Translate");
        Button("HomePage", bar, ui);
        // This calls the UIManager method of exactly this name.
        Button("PopulateNotificatioList", bar, ui);
        ui.notificationText = Text("notificationText", bar);
        Button("Exit", bar, ui);

        // The reader: pages go into parentPos inside the scrolling viewport.
        Parse parse = Add<Parse>("Parse", canvas);
        // No field here holds ParserEngine.
        Add<ParserEngine>("ParserEngine", canvas);
        parse.mobileViewPort = ScrollView("mobileViewPort", canvas).gameObject;
        parse.parentPos = Obj("parentPos", parse.mobileViewPort.transform).transform;
        // Page and View are bare named objects with no components of their own.
        parse.pagePrefab = Prefab("Page");
        parse.mobComponent = Prefab("View");
        parse.myFont = new Font();
        parse.myColor = Color.black;
        parse.status = Text("status", canvas);

        ui.forwardBackword = Obj("forwardBackword", canvas);
        // These buttons are Parse's fields but call UIManager's BackwardSpeak and ForwardSpeak.
        // Both sit under forwardBackword, so switching that object off hides the pair.
        parse.backward = Button("Backward", ui.forwardBackword.transform, ui, "BackwardSpeak");
        parse.forward = Button("Forward", ui.forwardBackword.transform, ui, "ForwardSpeak");

        // The zoom view: child 0 holds the magnified word, whose size the magnify slider sets.
        ui.sidePanel = Obj("sidePanel", canvas);
        parse.MagnifyWord = Text("MagnifyWord", ui.sidePanel.transform);
        // This calls CopyWord on parse.
        Button("CopyWord", ui.sidePanel.transform, parse);

        ui.OptionPopup = Obj("OptionPopup", canvas, false);
        Transform option = ui.OptionPopup.transform;
        // Read speed runs from 0.7 to 1.8 and starts at 1; the magnify slider below runs from 20
        // to 100 and starts at 40.
        ui.readSpeedSlider = Slider("readSpeedSlider", option, 0.7f, 1.8f, 1f);
        ui.readSpeedText = Text("readSpeedText", option);
        ui.magnifyToggle = Toggle("magnifyToggle", option, "Magnify");
        ui.magnifyText = Text("magnifyText", option);
        ui.magnifySlider = Slider("magnifySlider", option, 20f, 100f, 40f);
        // OptionPopup, DictionaryPopup and TranslatePopup each have a CloseButton calling
        // ui.CloseButton. Host's click counts only active objects of a name, so which one "click
        // CloseButton N" reaches depends on which popups are open.
        Button("CloseButton", option, ui);

        ui.RecordPopup = Obj("RecordPopup", canvas, false);
        Text("Title", ui.RecordPopup.transform, "Record your reading");

        RecordManager record = Add<RecordManager>("RecordManager", canvas);
        ui.RecordMinimize = Obj("RecordMinimize", canvas, false);
        Transform minimize = ui.RecordMinimize.transform;
        // The timer starts at 00:00:00 and sits in RecordMinimize with the three record toggles,
        // all inactive until that object is shown.
        record.displayRecordTimer = Text("displayRecordTimer", minimize, "00:00:00");
        record.recordStatus = Text("recordStatus", minimize);
        ui.actualRecordStartToggle = Toggle("actualRecordStartToggle", minimize, "RECORD");
        ui.playpauseToggle = Toggle("playpauseToggle", minimize, "PLAY");
        ui.stopToggle = Toggle("stopToggle", minimize, "CLOSE");

        DictionaryManager dictionary = Add<DictionaryManager>("DictionaryManager", canvas);
        ui.DictionaryPopup = Obj("DictionaryPopup", canvas, false);
        Transform dict = ui.DictionaryPopup.transform;
        dictionary.dictionaryInputField = Add<InputField>("dictionaryInputField", dict);
        // clearBtn is the object of the ClearSearchField button, which calls
        // dictionary.ClearSearchField.
        dictionary.clearBtn = Button("ClearSearchField", dict, dictionary).gameObject;
        Button("PasteWord", dict, dictionary);
        // Dictionary rows go in a child of the DictionaryView scroll view; translate rows go the
        // same way in TranslateView below.
        dictionary.dictionaryPrefabParents = Obj("dictionaryPrefabParents", ScrollView("DictionaryView", dict)).transform;
        // Both result kinds use the same Meaning layout: an InsertMeaning with one text.
        dictionary.dictionaryPrefabs = Meaning("DictionaryMeaning");
        Button("CloseButton", dict, ui);

        // No script shows or hides the translate popup (translateToggle opens the tutor page in the
        // browser), so it stays open for its input to be usable.
        ui.TranslatePopup = Obj("TranslatePopup", canvas);
        Transform translate = ui.TranslatePopup.transform;
        dictionary.tranlateInputField = Add<InputField>("tranlateInputField", translate);
        dictionary.tranlatePrefabParents = Obj("tranlatePrefabParents", ScrollView("TranslateView", translate)).transform;
        dictionary.translatePrefabs = Meaning("TranslateMeaning");
        Button("CloseButton", translate, ui);

        ui.notificationPanel = Obj("notificationPanel", canvas, false);
        Transform notices = ScrollView("Notification View", ui.notificationPanel.transform);
        // notifyParent is the notice scroll view, and its child becomes ui.parentPos, a different
        // object from parse.parentPos.
        ui.notifyParent = notices;
        ui.parentPos = Obj("notifyparentPos", notices).transform;
        Button("NotificationClose", ui.notificationPanel.transform, ui);
        // The loader is built before the row, which keeps it as its own loaderPrefab.
        ui.loaderPrefab = Loader();
        ui.notificationPrefab = NotificationRow(ui.loaderPrefab);
        ui.synotixPrefabs = Promotion();

        // Two objects are named exitPopup: this hidden popup and the tutorial arrow in
        // tutorialFive. Host's name lookups can match either when both are active.
        ui.exitPopup = Obj("exitPopup", canvas, false);
        Text("Question", ui.exitPopup.transform, "Do you want to exit?");
        Button("Quit", ui.exitPopup.transform, ui);
        Button("DontQuit", ui.exitPopup.transform, ui);

        // The tutorial is built after every other part of the scene.
        MainTutorial(canvas);
    }

    /// <summary>The tutorial panel: background, pointer, the confirm toggle, then the six tutorials.</summary>
    static void MainTutorial(Transform canvas)
    {
        TutorialMain tutorial = Add<TutorialMain>("TutorialMain", canvas);
        tutorial.tutorialPanel = Obj("tutorialPanel", canvas, false);
        Transform panel = tutorial.tutorialPanel.transform;
        Obj("Background", panel);
        Add<Image>("Pointer", panel).transform.localPosition = new Vector3(110f, -300f, 0f);
        Toggle gotIt = Toggle("GotIt", panel, "Got it");
        // A persistent listener makes each value change call TutorialMain's GotIt; the toggle's
        // object is also kept as gotIt.
        gotIt.onValueChanged.AddPersistentListener(tutorial, "GotIt");
        tutorial.gotIt = gotIt.gameObject;
        tutorial.tutorialOne = Obj("tutorialOne", panel, false);
        tutorial.tutorialTwo = Obj("tutorialTwo", panel, false);
        tutorial.tutorialThree = Obj("tutorialThree", panel, false);
        tutorial.tutorialFour = Obj("tutorialFour", panel, false);
        tutorial.tutorialFive = Obj("tutorialFive", panel, false);
        tutorial.tutorialSix = Obj("tutorialSix", panel, false);

        Transform one = tutorial.tutorialOne.transform;
        // Build.Arrow sets each Stats's private arrow field by reflection to an ArrowManager with
        // Bar, Hint, BengaliHint and an InBengali toggle beneath it. tutorialOne holds six of
        // them.
        tutorial.optionPopup = Arrow("optionPopup", one, "Reading speed and magnify are here");
        tutorial.speakPopup = Arrow("speakPopup", one, "Tap to hear the chapter read aloud");
        tutorial.recordPopup = Arrow("recordPopup", one, "Record yourself reading");
        tutorial.dictionatyPopup = Arrow("dictionatyPopup", one, "Look up the meaning of a word");
        tutorial.translatePopup = Arrow("translatePopup", one, "Ask a tutor to translate");
        tutorial.homeOption = Arrow("homeOption", one, "Go back to the chapter list");

        Transform two = tutorial.tutorialTwo.transform;
        // tutorialTwo holds three arrows; tutorials three to six hold four, two, two and two.
        tutorial.readingSpeed = Arrow("readingSpeed", two, "Slide to read slower or faster");
        tutorial.magnifyOption = Arrow("magnifyOption", two, "Read one word at a time");
        tutorial.magnifySlider = Arrow("magnifySlider", two, "Slide to make the word bigger");

        Transform three = tutorial.tutorialThree.transform;
        tutorial.timer = Arrow("timer", three, "How long you have recorded");
        tutorial.playOption = Arrow("playOption", three, "Listen to your recording");
        tutorial.recordOption = Arrow("recordOption", three, "Start and stop recording");
        tutorial.exitOption = Arrow("exitOption", three, "Close the recorder");

        Transform four = tutorial.tutorialFour.transform;
        tutorial.dictionaryOption = Arrow("dictionaryOption", four, "Type a word to see its meaning");
        tutorial.pasteOption = Arrow("pasteOption", four, "Paste a copied word");

        Transform five = tutorial.tutorialFive.transform;
        tutorial.translateOption = Arrow("translateOption", five, "Type a word to see it in Bengali");
        tutorial.exitPopup = Arrow("exitPopup", five, "Close the translator");

        Transform six = tutorial.tutorialSix.transform;
        tutorial.zoomView = Arrow("zoomView", six, "The word being read is shown big here");
        tutorial.copyWord = Arrow("copyWord", six, "Copy the word to look it up");
    }

    /// <summary>A dictionary or translation result row.</summary>
    static GameObject Meaning(string name)
    {
        GameObject row = Prefab(name);
        InsertMeaning m = row.AddComponent<InsertMeaning>();
        m.translateMeaning = Text("translateMeaning", row.transform);
        return row;
    }

    static void Test()
    {
        Transform canvas = Obj("Canvas", null).transform;
        // ParseData gets the scroll view's parentPos and a Page prefab carrying an InsetPage.
        ParseData data = Add<ParseData>("ParseData", canvas);
        data.parentPos = Obj("parentPos", ScrollView("ScrollView", canvas)).transform;

        GameObject page = Prefab("Page");
        InsetPage inset = page.AddComponent<InsetPage>();
        // title and body share this one text, so a tap in either shows its word in the same place.
        Text tapped = Text("tapped", page.transform);
        inset.title = Link("title", page.transform, tapped);
        inset.body = Link("body", page.transform, tapped);
        data.pagePrefab = page;
    }

    /// <summary>A text of links whose tapped word shows in showTapText.</summary>
    static TextPic Link(string name, Transform parent, Text showTapText)
    {
        TextPic text = Add<TextPic>(name, parent);
        // HrefManager sits beside the TextPic on the same object. Host's link command calls
        // TextPic.Tap on objects of this name.
        text.gameObject.AddComponent<HrefManager>().showTapText = showTapText;
        return text;
    }
}
