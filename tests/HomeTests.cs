/*
 * Drives the Home scene through the App harness, covering first-start registration, the master
 * index download, the course and class lists, row and whole-class chapter downloads, opening a
 * chapter into Main, notices, tutorials and the recently used list. Each test builds its own App
 * in a using statement, so it is disposed when the test ends. Failures are produced by redirecting
 * request URLs through the UNITY_WWW_MAP environment variable, by the App's offline flag, or by a
 * wrong key. The Saved and Open helpers are also used by HomePanelTests and MainTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ConstantValue;
using Controller;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Local file name of the first Spoken English Class 1 chapter, opened by row 1 of that class.
    /// </summary>
    const string Zip101 = "Spoken English_Class 1_101.zip";

    /// <summary>
    /// Reads PlayerInfo.dat back from disk on every call, so asserts check what was persisted
    /// rather than any in-memory state.
    /// </summary>
    internal static PlayerData Saved(App app) { return PlayerData.Load(Path.Combine(app.Data, "PlayerInfo.dat")); }

    [Fact]
    public void FirstStartRegistersFetchesTheIndexAndLaterStartsDoNot()
    {
        using var app = new App();
        app.Home();
        // A first start registers exactly one device, keyed by this device's identifier.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Assert.Single(app.Store.Devices).Key);
        Assert.True(File.Exists(app.Local("Master Index/MasterIndex.json")));
        Assert.True(Saved(app).GetFirstUser());
        app.Until(() => app.Output.Contains("Toast: Readying Speech Engine"));
        Assert.Contains("Speak: Welcome to", app.Output);

        // With the index deleted, the restart below shows that a later start does not fetch it
        // again.
        File.Delete(app.Local("Master Index/MasterIndex.json"));
        float start = Time.time;
        app.Restart();
        // The restart must spend more than two seconds of game time before Home is reached.
        Assert.True(Time.time - start > 2f);
        Assert.False(File.Exists(app.Local("Master Index/MasterIndex.json")));
    }

    [Fact]
    public void AnIndexThatFailsAfterRegisteringIsFetchedOnTheNextStart()
    {
        using var app = new App();
        // Kept so the redirect can be undone before the restart.
        string map = Environment.GetEnvironmentVariable("UNITY_WWW_MAP");
        Player.Load("Splash");
        // The registration's reply arrives before the first frame; the index download then fails.
        Assert.True(SpinWait.SpinUntil(() => app.Store.Devices.Count == 1, 10000));
        // The pause keeps the redirect on the next line away from the registration request, so
        // only the index request is sent to the missing path.
        Thread.Sleep(200);
        Environment.SetEnvironmentVariable("UNITY_WWW_MAP", map + "missing/");
        app.Scene("Home");
        Assert.Contains("Failure...!!!:404 Not Found", app.Output);

        // With the URLs restored, the next start fetches the index even though the device is
        // already registered.
        Environment.SetEnvironmentVariable("UNITY_WWW_MAP", map);
        app.Restart();
        Assert.True(File.Exists(app.Local("Master Index/MasterIndex.json")));
    }

    [Fact]
    public void CourseAndClassFillTheListsAndAreRestored()
    {
        using var app = new App();
        app.Home();
        Dropdown course = app.Find<Dropdown>("selectedCourseDD"), klass = app.Find<Dropdown>("selectedClassDD");
        // The first option of each list is a placeholder, so two courses give three options.
        Assert.Equal(new[] { "Select Course", "Spoken English", "Grammar" }, course.options.Select(o => o.text));
        app.Choose("Grammar", "Class 2");
        Assert.Equal(new[] { "Select Class", "Class 1", "Class 2" }, klass.options.Select(o => o.text));
        Assert.Equal("Chapters", app.Find<Text>("title").text);
        // Grammar Class 2 has two chapters, each built as one Chapter(Clone) row under the
        // Chapters title.
        Assert.Equal(2, app.Count("Chapter(Clone)"));

        // After a restart both captions are restored, and the title list shows the class section
        // header followed by its chapter titles.
        app.Restart();
        Assert.Equal("Grammar", app.Find<Dropdown>("selectedCourseDD").captionText.text);
        Assert.Equal("Class 2", app.Find<Dropdown>("selectedClassDD").captionText.text);
        Assert.Equal(new[] { "Chapters", "Asking Questions", "In, On and Under" },
            Player.LiveObjects().Where(go => go.name == "title").Select(go => go.GetComponent<Text>().text));
    }

    [Fact]
    public void WithoutAnIndexHomeOffersAReload()
    {
        using var app = new App(offline: true);
        app.Home();
        Assert.Contains("Toast: File Not Downloaded", app.Output);
        // Offline, registration is not sent, and Home shows a reload button instead of the lists.
        Assert.Empty(app.Store.Devices);
        Assert.NotNull(app.Find<Button>("ReloadAllMasterData"));

        app.Offline = false;
        app.Do("click ReloadAllMasterData");
        // Three course options (placeholder plus two courses) mean the reload fetched the index;
        // the button then disappears.
        app.Until(() => app.Find<Dropdown>("selectedCourseDD").options.Count == 3);
        Assert.Null(app.Find<Button>("ReloadAllMasterData"));
    }

    [Fact]
    public void RowDownloadSavesTheZipAndMarksTheRow()
    {
        using var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        // Download 1 is the class header's button, so row N is downloaded by Download N + 1; here
        // row 1, chapter 101.
        app.Do("click Download 2");
        // The row's download button is disabled once its zip is saved.
        app.Until(() => !app.Find<InsertCategory>("Chapter(Clone)").download.enabled);
        Assert.True(File.Exists(app.Local(Zip101)));
        InsertCategory first = app.Find<InsertCategory>("Chapter(Clone)");
        Assert.Equal(first.downlodedColor, first.downloadStatus.color);

        // Once the app is offline, a further row download only toasts and writes no zip.
        app.Offline = true;
        Player.Frame();
        app.Do("click Download 3");
        Assert.Contains("Toast: No Internet Connection", app.Output);
        Assert.False(File.Exists(app.Local("Spoken English_Class 1_102.zip")));
    }

    [Fact]
    public void HeaderDownloadFetchesTheWholeClass()
    {
        using var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        // Opening Class 1 row 1 leaves chapter 101 as a recently used row above the Class 2 rows.
        Open(app, 1);
        Player.Frame();
        Player.Load("Home");
        Player.Frame();
        app.Choose("Spoken English", "Class 2");
        Player.Load("Home");
        Player.Frame();
        // Header 2 is the Class 2 section's header, because the recently used section comes first.
        InsertCategoryHeader header = app.Find<InsertCategoryHeader>("Header(Clone)", 2);
        app.Do("click Download 2");
        // One recent row puts Class 2 row 1 at Chapter(Clone) 2; the header stays enabled while
        // row 2 is still missing.
        app.Until(() => !app.Find<InsertCategory>("Chapter(Clone)", 2).download.enabled);
        Assert.True(header.download.enabled);

        string map = Environment.GetEnvironmentVariable("UNITY_WWW_MAP"), chapters = app.Server.Urls.First() + "/englishCourse/chapters/";
        // The mapping redirects every chapter URL to a missing path, so the whole-class download
        // fails with a 404 and the header stays enabled.
        Environment.SetEnvironmentVariable("UNITY_WWW_MAP", chapters + "=" + chapters + "missing/");
        app.Do("click Download 1");
        app.Until(() => !header.loaderMini.activeSelf);
        Assert.Contains("Failure...!!!:404 Not Found", app.Output);
        Assert.True(header.download.enabled);

        Environment.SetEnvironmentVariable("UNITY_WWW_MAP", map);
        // The retry saves 105, logs that 104 is already present, then marks the header downloaded
        // and disables it.
        app.Do("click Download 1");
        app.Until(() => !header.loaderMini.activeSelf);
        Assert.True(File.Exists(app.Local("Spoken English_Class 2_105.zip")));
        Assert.Equal(header.downlodedColor, header.downloadStatus.color);
        Assert.Contains("File is Presnt", app.Output);
        Assert.True(File.Exists(app.Local("Spoken English_Class 2_104.zip")));
        Assert.False(header.download.enabled);
    }

    /// <summary>Downloads and opens the class's chapter in that row, below any recently used rows.</summary>
    internal static void Open(App app, int row)
    {
        // Every class row has a Download button plus one for the header, while recently used rows
        // have none, so recent is the number of rows above the class rows. Example: one recent row
        // and two class rows give 3 - (3 - 1) = 1, so row 1 is Chapter(Clone) 2 and Open 2.
        int recent = app.Count("Chapter(Clone)") - (app.Count("Download") - 1);
        app.Do("click Download " + (row + 1));
        app.Until(() => !app.Find<InsertCategory>("Chapter(Clone)", recent + row).download.enabled);
        Host.Execute("click Open " + (recent + row));
    }

    [Fact]
    public void OpenNeedsTheZipThenOpensMainAndRemembersTheChapter()
    {
        using var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        // Opening a row whose zip is missing only toasts.
        app.Do("click Open 1");
        Assert.Contains("Toast: Please Download then Open", app.Output);

        Open(app, 1);
        // Opening puts the zip's file name on the system clipboard; Main becomes the active scene
        // one frame later.
        Assert.Equal(Zip101, GUIUtility.systemCopyBuffer);
        Player.Frame();
        Assert.Equal("Main", Player.ActiveScene);
        // The opened chapter is stored in RecentlyUsed.json by its chapterId.
        Assert.Contains("\"chapterId\":\"101\"", "" + File.ReadAllText(app.Local("Recently Used/RecentlyUsed.json")));

        Player.Load("Home");
        Player.Frame();
        Assert.Equal("Recently Used", app.Find<Text>("title").text);
        // Back on Home, the recently used section comes first and its first row is the opened
        // chapter.
        Assert.Equal("Greetings", app.Find<InsertCategory>("Chapter(Clone)").title.text);
    }

    [Fact]
    public void RecentlyUsedKeepsFiveWithoutRepeats()
    {
        using var app = new App();
        app.Home();
        // The opens cover chapters 101, 101, 102, 103, 104, 105 and 106, in order.
        foreach (var (course, klass, row) in new[] { ("Spoken English", "Class 1", 1), ("Spoken English", "Class 1", 1), ("Spoken English", "Class 1", 2),
            ("Spoken English", "Class 1", 3), ("Spoken English", "Class 2", 1), ("Spoken English", "Class 2", 2), ("Grammar", "Class 1", 1) })
        {
            app.Choose(course, klass);
            Open(app, row);
            // One frame lets Main load, and the frame after loading Home builds its lists before
            // the next Choose.
            Player.Frame();
            Player.Load("Home");
            Player.Frame();
        }
        string json = File.ReadAllText(app.Local("Recently Used/RecentlyUsed.json"));
        // The repeated 101 is stored once, so six distinct chapters exceed the five kept and the
        // oldest, 101, is dropped, leaving oldest first 102 to 106.
        Assert.Equal(new[] { "102", "103", "104", "105", "106" },
            LitJson.JsonMapper.ToObject<Model.Chapters[]>(json).Select(c => c.chapterId));
    }
}

/// <summary>
/// Covers Home's notification panel, tutorials, exit popup, resume handling, the promotion item,
/// and a start whose requests are refused.
/// </summary>
public class HomePanelTests
{
    [Fact]
    public void NoticesUpdateAndDeleteTheirChapter()
    {
        using var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        // Sets up chapter 101 as both a recent row and a downloaded zip, and then downloads
        // Grammar Class 1 chapter 106.
        HomeTests.Open(app, 1);
        app.Scene("Main");
        app.Do("load Home");
        app.Choose("Grammar", "Class 1");
        app.Do("click Download 2");
        app.Until(() => File.Exists(app.Local("Grammar_Class 1_106.zip")));
        Assert.Equal("Greetings", app.Find<InsertCategory>("Chapter(Clone)").title.text);
        app.Do("click PopulateNotificatioList");
        app.Until(() => app.Count("Notice(Clone)") == 2);
        // The promotion item is the first child of the notice list, ahead of the two notices.
        Assert.Equal("Promotion(Clone)", GameObject.Find("notifyparentPos").transform.GetChild(0).name);

        // Notice 2's update action deletes the zip of chapter 106 and asks for it to be downloaded
        // again.
        app.Do("click DownloadUpdate 2");
        Assert.False(File.Exists(app.Local("Grammar_Class 1_106.zip")));
        Assert.Contains("Toast: Download File Again", app.Output);

        // Deleting notice 1 removes it from the server, deletes chapter 101's zip and the recently
        // used file, so Grammar Class 1's first chapter becomes the first row.
        app.Do("click DeleteListItem 1");
        app.Until(() => app.Count("Notice(Clone)") == 1);
        Assert.Equal("2", Assert.Single(app.Store.Notifications)["notification_id"].ToString());
        Assert.False(File.Exists(app.Local("Spoken English_Class 1_101.zip")));
        Assert.False(File.Exists(app.Local("Recently Used/RecentlyUsed.json")));
        Assert.Equal("Naming Words", app.Find<InsertCategory>("Chapter(Clone)").title.text);

        app.Do("click NotificationClose");
        Assert.False(App.Shown("notificationPanel"));
        // The badge shows the one notice left.
        Assert.Equal("1", app.Find<Text>("notificationText").text);
        Assert.Equal("Please Select Class", app.Find<Text>("displayText").text);
    }

    [Fact]
    public void DeletingAGoneNoticeToastsAnError()
    {
        using var app = new App();
        app.Home();
        app.Do("click PopulateNotificatioList");
        app.Until(() => app.Count("Notice(Clone)") == 2);
        // The server no longer has the notice, so the delete request fails with a toast and both
        // notices stay listed.
        app.Store.Notifications.Clear();
        app.Do("click DeleteListItem 1");
        app.Until(() => app.Output.Contains("Toast: Delete Error"));
        Assert.Equal(2, app.Count("Notice(Clone)"));

        // With the server stopped, the request fails outright, and one frame later the loader is
        // gone.
        app.Server.StopAsync().Wait();
        app.Do("click DeleteListItem 1");
        app.Until(() => app.Output.Contains("Failure...!!!:"));
        Player.Frame();
        Assert.Equal(0, app.Count("Loader(Clone)"));
    }

    [Fact]
    public void TutorialsOpenOnceAndArrowsSwitchToBengali()
    {
        using var app = new App();
        app.Home();
        Assert.True(App.Shown("tutorialOne"));
        // Switching to Bengali hides the text hint, shows the image hint, and the toggle's label
        // then offers English.
        app.Do("toggle InBengali 1");
        Assert.True(app.Find<Image>("BengaliHint").enabled);
        Assert.False(app.Find<Text>("Hint").enabled);
        Assert.Equal("In English", app.Find<Text>("InBengaliLabel").text);
        app.Until(() => App.Shown("GotIt"));
        app.Do("toggle GotIt");
        Assert.False(App.Shown("tutorialPanel"));
        // Home's tutorials are saved as indexes 0, 1 and 2, each shown once at start, on the first
        // class choice and on the first return from Main.
        Assert.True(HomeTests.Saved(app).GetTutorial(0));

        app.Choose("Spoken English", "Class 1");
        Assert.True(App.Shown("tutorialTwo"));
        app.Until(() => App.Shown("GotIt"));
        app.Do("toggle GotIt");
        Assert.True(HomeTests.Saved(app).GetTutorial(1));

        HomeTests.Open(app, 1);
        Player.Frame();
        Player.Load("Home");
        Player.Frame();
        Assert.True(App.Shown("tutorialThree"));
        app.Until(() => App.Shown("GotIt"));
        app.Do("toggle GotIt");
        Assert.True(HomeTests.Saved(app).GetTutorial(2));

        app.Restart();
        Assert.False(App.Shown("tutorialPanel"));
        // After a restart nothing is shown until ResetTutorial shows the first tutorial again.
        app.Do("click ResetTutorial");
        Assert.True(App.Shown("tutorialOne"));
    }

    [Fact]
    public void ExitPopupClosesOrQuits()
    {
        using var app = new App();
        app.Home();
        // Escape opens the exit popup on the next frame.
        Input.Press(KeyCode.Escape);
        Player.Frame();
        Assert.True(App.Shown("exitPopUp"));
        app.Do("click DontClose");
        Assert.False(App.Shown("exitPopUp"));
        // CrossButton followed by CloseButton stops the player.
        app.Do("click CrossButton");
        app.Do("click CloseButton");
        Assert.False(Player.Running);
    }

    [Fact]
    public void ResumeShowsARemovedZipAsNotDownloaded()
    {
        using var app = new App();
        app.Home();
        app.Choose("Spoken English", "Class 1");
        app.Do("click Download 2");
        InsertCategory row = app.Find<InsertCategory>("Chapter(Clone)");
        app.Until(() => !row.download.enabled);
        File.Delete(app.Local("Spoken English_Class 1_101.zip"));
        // After the zip is deleted, a pause and resume resets the row's button and status colour
        // to not downloaded.
        app.Do("pause");
        app.Do("resume");
        Assert.True(row.download.enabled);
        Assert.Equal(row.resetColor, row.downloadStatus.color);
    }

    [Fact]
    public void PromotionOpensTheStoreAndRemovesItself()
    {
        using var app = new App();
        app.Home();
        app.Do("click PopulateNotificatioList");
        Assert.NotEmpty(app.Find<SynotixAds>("Promotion(Clone)").title.text);
        // Opening the promoted app logs an OpenURL to its store page.
        app.Do("click OpenSynotixEnglish");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", app.Output);
        app.Do("click DeleteSelf");
        Assert.Equal(0, app.Count("Promotion(Clone)"));
    }

    [Fact]
    public void ARefusedRequestStillOpensHomeWithoutAnIndex()
    {
        // The server rejects the wrong key with 401, so no device is registered, the first-user
        // flag stays unsaved, and Home opens without an index.
        using var app = new App(key: "ANOTHER_KEY");
        app.Home();
        Assert.Contains("Failure...!!!:401 Unauthorized", app.Output);
        Assert.Empty(app.Store.Devices);
        Assert.False(HomeTests.Saved(app).GetFirstUser());
        Assert.Contains("Toast: File Not Downloaded", app.Output);

        app.Do("click PopulateNotificatioList");
        // The notification list still loads and its panel still closes.
        app.Until(() => !App.Shown("Loader(Clone)"));
        app.Do("click NotificationClose");
        Assert.False(App.Shown("notificationPanel"));
    }
}
