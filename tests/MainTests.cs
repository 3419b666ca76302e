/*
 * Tests the Main reading scene on chapter 101 opened from Home: unpacking and page building,
 * sentence by sentence speech with pause and skips, reading speed, magnify, recording, dictionary
 * and translate, tool tutorials, notices and the ways out. Reader starts each test from a fresh
 * App and returns it once the pages exist and the welcome has been spoken; each test owns that App
 * and disposes it with using. GotIt confirms whichever tutorial is open, and Texts lists a page's
 * visible strings in hierarchy order. Speech is observed through app.Spoken, app.Output and
 * Speaker's static state and events.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConstantValue;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainTests
{
    /// <summary>From the program's start: downloads and opens Greetings, and runs until its pages are built and the welcome is spoken.</summary>
    static App Reader()
    {
        var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        HomeTests.Open(app, 1);
        // Waiting until speech stops keeps the welcome out of later asserts on what is spoken.
        app.Until(() => App.Shown("Page-3") && !Speaker.isSpeaking);
        return app;
    }

    /// <summary>Confirms the open tutorial once its confirm toggle shows.</summary>
    static void GotIt(App app)
    {
        app.Until(() => App.Shown("GotIt"));
        app.Do("toggle GotIt");
        Assert.False(App.Shown("tutorialPanel"));
    }

    static string[] Texts(string page)
    {
        // Returns every Text under the page in hierarchy order, so index 2 of Page-2 is that
        // page's third text.
        return GameObject.Find(page).GetComponent<Transform>().GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }

    [Fact]
    public void OpeningAChapterUnpacksAndBuildsItsPages()
    {
        using App app = Reader();
        // The chapter's JSON is unpacked under Unzip and gives three pages, built in order under
        // parentPos.
        Assert.True(File.Exists(app.Local("Unzip/chapter_101.json")));
        Assert.Equal(new[] { "Page-1", "Page-2", "Page-3" }, GameObject.Find("parentPos").GetComponent<Transform>().Cast<Transform>().Select(t => t.name));
        // Page-1 yields its header, body, caption and page number, in that order.
        Assert.Equal(new[] { "Say Hello ", "Hello... I am a new student. What is your name?", "Look at the picture. Two friends say hello.", "1 " }, Texts("Page-1"));
        // View-Text-2 is hidden by a zero horizontal scale.
        Assert.Equal(0f, GameObject.Find("View-Text-2").transform.localScale.x);
        Sprite picture = app.Find<Image>("View-Image-1").sprite;
        Assert.Equal((80f, 60f), (picture.rect.width, picture.rect.height));
        Assert.Equal("Good morning to you! \nGood morning to me! \nWe are happy friends. \nAs happy as can be!", Texts("Page-2")[2]);
        Assert.True(App.Shown("tutorialOne"));
        GotIt(app);
        // Main's first tutorial is saved as index 3, after Home's three.
        Assert.True(HomeTests.Saved(app).GetTutorial(3));
    }

    [Fact]
    public void PlayReadsSentenceBySentenceWithPauseAndSkips()
    {
        using App app = Reader();
        Text header = app.Find<Text>("View-Text-0");
        app.Do("toggle playToggle");
        // The sentence being read is wrapped in red colour tags and passed to the speaker.
        Assert.Equal("<color=red>Say Hello </color>", header.text);
        Assert.Equal("Say Hello ", app.Spoken);
        app.Until(() => app.Spoken == "Hello");
        app.Do("toggle playToggle");
        Assert.Contains("Toast: Pause Speak", app.Output);
        // Resuming after the pause toast continues from the same sentence.
        app.Do("toggle playToggle");
        Assert.Equal("Hello", app.Spoken);
        app.Do("click Forward");
        app.Until(() => app.Spoken == " I am a new student");
        app.Do("click Backward");
        app.Until(() => app.Spoken == "Hello");

        // Reading then runs to the chapter's last sentence, toggles play off, toasts completion
        // and leaves no red highlight anywhere.
        app.Until(() => !app.Find<Toggle>("playToggle").isOn, 60);
        Assert.Contains("Speak: It is time to go home", app.Output);
        Assert.Contains("Toast: Complete Speak", app.Output);
        Assert.DoesNotContain("<color=red>", string.Join("", Player.LiveObjects().Select(go => go.GetComponent<Text>()?.text)));
    }

    [Fact]
    public void SpeedIsShownSavedAndSpokenAt()
    {
        var rates = new List<float>();
        // Records the rate of each utterance as it starts.
        SpeakEvent heard = w => rates.Add(w.Rate);
        using App app = Reader();
        Speaker.OnSpeakStart += heard;
        try
        {
            app.Do("toggle optionToggle");
            // The label reads S at the starting rate, N at 1.2 and F at 1.5.
            Assert.Equal("S", app.Find<Text>("readSpeedText").text);
            app.Do("toggle playToggle");
            app.Do("slide readSpeedSlider 1.2");
            Assert.Equal("N", app.Find<Text>("readSpeedText").text);
            app.Do("slide readSpeedSlider 1.5");
            Assert.Equal("F", app.Find<Text>("readSpeedText").text);
            app.Until(() => rates.Count > 1);
            // The sentence already playing keeps rate 1 and the next one starts at 1.5; 1.2 is
            // replaced before any sentence begins with it.
            Assert.Equal(new[] { 1f, 1.5f }, rates.Take(2));

            Player.Load("Main");
            Player.Frame();
            UIManager ui = Object.FindObjectOfType<UIManager>();
            // Reloading Main restores the saved speed to both the slider and ReadingSpeed.
            Assert.Equal((1.5f, 1.5f), (ui.readSpeedSlider.value, ui.ReadingSpeed));
        }
        finally { Speaker.OnSpeakStart -= heard; }
    }

    [Fact]
    public void MagnifyReadsWordByWordAndCopiesTheWord()
    {
        using App app = Reader();
        app.Do("toggle optionToggle");
        app.Do("toggle magnifyToggle");
        Assert.Equal("ON", app.Find<Text>("magnifyText").text);
        app.Do("slide magnifySlider 60");
        // The slider value becomes the magnified word's maximum font size.
        Assert.Equal(60, app.Find<Text>("MagnifyWord").resizeTextMaxSize);
        app.Do("toggle playToggle");
        Assert.Equal("Say", app.Find<Text>("MagnifyWord").text);
        // In magnify mode the highlight and the magnified word move a word at a time rather than a
        // sentence.
        Assert.StartsWith("<color=red>Say</color> Hello", app.Find<Text>("View-Text-0").text);
        app.Until(() => app.Find<Text>("MagnifyWord").text == "Hello");
        app.Do("click CopyWord");
        Assert.Equal("Hello", GUIUtility.systemCopyBuffer);
    }

    [Fact]
    public void RecordRunsTheClockAndPlaysTheTakeBack()
    {
        using App app = Reader();
        app.Do("toggle recordToggle");
        app.Do("toggle actualRecordStartToggle");
        Assert.Equal("Is Recording:True", app.Find<Text>("recordStatus").text);
        Player.Wait(2.5f);
        // After 2.5 seconds the timer shows whole seconds only, here 00:00:02.
        Assert.Equal("00:00:02", app.Find<Text>("displayRecordTimer").text);
        app.Do("toggle actualRecordStartToggle");
        // Stopping is not immediate: the stop toast appears only after about another second, and
        // the timer then reads about 3.5.
        Assert.DoesNotContain("Toast: Stop Microphone", app.Output);
        Player.Wait(1.1f);
        Assert.Contains("Toast: Stop Microphone", app.Output);
        Assert.False(Microphone.IsRecording(Microphone.devices[0]));
        Assert.Equal(3.5f, Constant.Instant.recordTimer, 1);

        app.Do("toggle playpauseToggle");
        Assert.Equal("PAUSE", app.Find<Text>("playpauseToggleLabel").text);
        Player.Wait(3f);
        Assert.Equal("PAUSE", app.Find<Text>("playpauseToggleLabel").text);
        // The take plays back for more than three seconds, after which the toggle switches off and
        // its label returns to PLAY.
        app.Until(() => !app.Find<Toggle>("playpauseToggle").isOn);
        Assert.Equal("PLAY", app.Find<Text>("playpauseToggleLabel").text);

        // With no microphone devices, starting a recording only toasts.
        Microphone.devices = new string[0];
        Player.Load("Main");
        Player.Frame();
        app.Do("toggle recordToggle");
        app.Do("toggle actualRecordStartToggle");
        Assert.Contains("Toast: No Microphone Found", app.Output);
    }

    [Fact]
    public void DictionaryAndTranslateListMeanings()
    {
        using App app = Reader();
        app.Do("toggle dictionaryToggle");
        app.Do("click PasteWord");
        Assert.Contains("Toast: No Such Word Found", app.Output);
        // The lookup matches regardless of letter case, and typing shows the clear button.
        app.Do("type dictionaryInputField cAT");
        Assert.True(App.Shown("ClearSearchField"));
        Assert.Contains("A small furry animal often kept as a pet.", app.Find<Text>("translateMeaning").text);
        // Clearing empties the field, removes every meaning row and hides the clear button.
        app.Do("click ClearSearchField");
        Assert.Equal("", app.Find<InputField>("dictionaryInputField").text);
        Assert.Equal(0, app.Count("DictionaryMeaning(Clone)"));
        Assert.False(App.Shown("ClearSearchField"));

        GUIUtility.systemCopyBuffer = "fly";
        // Paste copies the clipboard word into the field and lists its two meanings.
        app.Do("click PasteWord");
        Assert.Equal("fly", app.Find<InputField>("dictionaryInputField").text);
        Assert.Equal(2, app.Count("DictionaryMeaning(Clone)"));

        app.Do("type tranlateInputField Hello");
        // The fourth translateMeaning holds the Bengali translation of the typed word.
        Assert.Equal("হ্যালো", app.Find<Text>("translateMeaning", 3).text);
    }

    [Fact]
    public void TranslateOpensTheTutorPage()
    {
        using App app = Reader();
        app.Do("toggle translateToggle");
        // Opening translate only logs an OpenURL to the tutor page.
        Assert.Contains("OpenURL: http://learning.example/tutor/", app.Output);
    }

    [Fact]
    public void EachToolTutorialOpensOnceAndIsSaved()
    {
        using App app = Reader();
        GotIt(app);
        // Main's tool tutorials are saved as indexes 4 to 8.
        foreach (var (toggle, tutorial, index) in new[] { ("optionToggle", "tutorialTwo", 4), ("magnifyToggle", "tutorialSix", 5),
            ("recordToggle", "tutorialThree", 6), ("dictionaryToggle", "tutorialFour", 7), ("translateToggle", "tutorialFive", 8) })
        {
            app.Do("toggle " + toggle);
            Assert.True(App.Shown(tutorial), tutorial);
            GotIt(app);
            Assert.True(HomeTests.Saved(app).GetTutorial(index));
            // Turning a tool off and on again shows no tutorial once its tutorial is saved.
            app.Do("toggle " + toggle);
            app.Do("toggle " + toggle);
            Assert.False(App.Shown("tutorialPanel"));
        }
    }

    [Fact]
    public void NoticesWorkAsOnHome()
    {
        using App app = Reader();
        app.Do("click PopulateNotificatioList");
        app.Until(() => app.Count("Notice(Clone)") == 2);
        Assert.Equal(1, app.Count("Promotion(Clone)"));
        // The same notice controls as on Home work here, and deleting one leaves a badge of 1.
        app.Do("click DeleteListItem 2");
        app.Until(() => app.Count("Notice(Clone)") == 1);
        app.Do("click NotificationClose");
        Assert.False(App.Shown("notificationPanel"));
        Assert.Equal("1", app.Find<Text>("notificationText").text);
    }

    [Fact]
    public void HomeEscapeAndQuitLeaveTheReader()
    {
        using App app = Reader();
        app.Do("toggle playToggle");
        // Going Home stops speech and removes the Unzip folder.
        app.Do("click HomePage");
        app.Scene("Home");
        Assert.False(Speaker.isSpeaking);
        Assert.False(Directory.Exists(app.Local("Unzip")));

        // Open row 2 of Class 1 again, so the Main scene reloads with chapter 102.
        HomeTests.Open(app, 2);
        app.Until(() => App.Shown("Page-1"));
        app.Do("toggle playToggle");
        // Escape leaves the reader the same way HomePage does.
        Input.Press(KeyCode.Escape);
        app.Scene("Home");
        Assert.False(Speaker.isSpeaking);
        Assert.False(Directory.Exists(app.Local("Unzip")));

        HomeTests.Open(app, 2);
        app.Until(() => App.Shown("Page-1"));
        // The exit popup is cancelled once, and then Quit stops the player and removes Unzip.
        app.Do("click Exit");
        app.Do("click DontQuit");
        Assert.False(App.Shown("exitPopup"));
        app.Do("click Exit");
        app.Do("click Quit");
        Assert.False(Player.Running);
        Assert.False(Directory.Exists(app.Local("Unzip")));
    }
}
