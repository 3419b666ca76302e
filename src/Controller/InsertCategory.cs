/*
 * Drives one chapter row in a downloadable chapter list. It shows a title and text, downloads the
 * chapter's zip into persistent storage, colours a status image by whether that zip exists, and
 * opens the main scene for a present chapter while recording it in a recently used list capped at
 * five. InsertValue must fill the row before Start, since Start and every file check build the zip
 * path from the name it stores. Rows coordinate through static events and two counters on the
 * scene's CanvasManager, ChapDownCount and ChapDownSuccessCount: the header's download-all event
 * reaches DownloadChapter, each finished download raises OnClickHeaderColorSet, and notification
 * and canvas events trigger deletion and re-checks. Rows flagged as recently used hide the
 * download button and stay out of the counting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using Manager;
using ConstantValue;

namespace Controller {
    public class InsertCategory : MonoBehaviour {

        public Text title, content;
        public Image downloadStatus;
        public GameObject loaderMini, downLBut;
        public Button download;

        /// <summary>
        /// baseZipPath and exportPath are built in Start; downloadLink, zipfileName and chapterID
        /// come from InsertValue.
        /// </summary>
        private string folderName, baseZipPath, exportPath, downloadLink, zipfileName, chapterID;
        /// <summary>
        /// The chapter record added to the recently used list; InsertValue replaces this default
        /// instance.
        /// </summary>
        private Model.Chapters chDetails = new Model.Chapters();
        public Color resetColor, downlodedColor;
        public delegate void CheckFiles(bool isFileFound);
        public delegate void HeaderDownBtnColorSet();
        public static event CheckFiles OnClickCheckFiles;
        /// <summary>
        /// Raised after each successful download so headers can compare the success count against
        /// their chapter total again.
        /// </summary>
        public static event HeaderDownBtnColorSet OnClickHeaderColorSet;
        /// <summary>
        /// isRecently marks a row in the recently used section; isFileIsPresent caches whether the
        /// zip was last found on disk and lets DownloadChapter count the row without downloading
        /// it.
        /// </summary>
        private bool isRecently, isFileIsPresent;
        private CanvasManager _canvasCtrl;

        /// <summary>
        /// Finds the scene's CanvasManager on first use and caches it; the shared download counters
        /// and the network flag live there.
        /// </summary>
        public CanvasManager canvasCtrl
        {
            get
            {
                if (_canvasCtrl == null)
                {
                    _canvasCtrl = FindObjectOfType<CanvasManager>();
                }
                return _canvasCtrl;
            }
        }

        /// <summary>
        /// Depends on InsertValue having already set zipfileName. A zip already on disk disables
        /// the download button and shows the downloaded colour.
        /// </summary>
        private void Start () {
            loaderMini.SetActive(false);

            // Both paths are rooted in persistentDataPath, which persists across app restarts.
            baseZipPath = Application.persistentDataPath + Constant.Instant.BasePath;
            exportPath = Application.persistentDataPath + Constant.Instant.ZipExportPath;

            if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + zipfileName + ".zip"))
            {
                download.enabled = false;
                isFileIsPresent = true;
                downloadStatus.GetComponent<Image>().color = downlodedColor;
                // Counts an existing zip as a success so the header's total comparison treats
                // already-present chapters as downloaded; recent rows belong to no class header.
                if (!isRecently)
                    canvasCtrl.ChapDownSuccessCount++;
            }
        }

        /// <summary>
        /// Subscriptions follow enable and disable, so an inactive or destroyed row stops receiving
        /// header, canvas and notification events; every enabled row gets each broadcast and
        /// filters it itself.
        /// </summary>
        private void OnEnable()
        {
            InsertCategoryHeader.OnClickDownloadAll += DownloadChapter;
            CanvasManager.OnClickCheckChapter += CheckFileIsPresentOrNot;
            InsertNotification.OnDeleteRecentlyUsedChap += DeleteChapter;
        }

        private void OnDisable()
        {
            InsertCategoryHeader.OnClickDownloadAll -= DownloadChapter;
            CanvasManager.OnClickCheckChapter -= CheckFileIsPresentOrNot;
            InsertNotification.OnDeleteRecentlyUsedChap -= DeleteChapter;
        }

        private void Update () {

        }

        /// <summary>
        /// The check runs both on pause and on resume, so a zip removed while the app was in the
        /// background resets the row.
        /// </summary>
        public void OnApplicationPause(bool isBack) {
            
            if (isBack)
            {
                CheckFileIsPresentOrNot();
            }
            else
            {
                CheckFileIsPresentOrNot();
            }
        }

        /// <summary>
        /// Only the missing case changes the UI by re-enabling download and restoring resetColor; a
        /// present file just sets the flag and leaves the colour as it is.
        /// </summary>
        private void CheckFileIsPresentOrNot() {
            if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + zipfileName + ".zip"))
            {
                isFileIsPresent = true;
            }
            else {
                download.enabled = true;
                isFileIsPresent = false;
                downloadStatus.GetComponent<Image>().color = resetColor;
            }
        }

        /// <summary>
        /// Fills the row before Start runs. Recently used rows hide the download button, and
        /// DownloadChapter ignores them.
        /// </summary>
        public void InsertValue(string Title, string Content, string Link, string FileName, string chapID, bool IsRecentlyUsed, Model.Chapters ch)
        {
            title.text = Title;
            content.text = Content;
            downloadLink = Link;
            chDetails = ch;
            isRecently = IsRecentlyUsed;
            zipfileName = FileName;
            chapterID = chapID;

            if (IsRecentlyUsed)
                downLBut.SetActive(false);
            else
                downLBut.SetActive(true);
        }

        /// <summary>
        /// Opens the chapter only when its zip exists: it frees memory, loads the Main scene and
        /// copies the zip file name to the clipboard. LoadScene takes effect at the end of the
        /// frame, so the clipboard and recently used updates below still run.
        /// </summary>
        public void SceneMain()
        {
            if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + zipfileName + ".zip"))
            {
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
                Toast.MakeText("Please be patient...", Toast.Position.BottomCenter);
                SceneManager.LoadScene("Main");
                UniClipboard.SetText(zipfileName + ".zip");

                if (!isRecently)
                {
                    PopulatAndCreateRecentlyUsedList();
                }
            }
            else {
                Debug.Log("Not Found");
                Toast.MakeText("Please Download then Open", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Adds the chapter only if no entry has the same chapterId; an empty list skips the
        /// search. Example: with entries for ids 3 and 7, opening chapter 7 logs and leaves the
        /// list and file unchanged, while chapter 9 goes on to the capacity check.
        /// </summary>
        private void PopulatAndCreateRecentlyUsedList() {
            int matched = 0;
            if (Constant.Instant.recentlyUsedDataList.Count > 0)
            {
                for (int i = 0; i < Constant.Instant.recentlyUsedDataList.Count; i++)
                {
                    Model.Chapters cd = Constant.Instant.recentlyUsedDataList[i];
                    if (cd.chapterId == chDetails.chapterId)
                    {
                        matched = 1;
                        Debug.Log("Can't add...because already added");
                        break;
                    }
                }

                if (matched == 0)
                {
                    CheckRecentlyUsedChapterArrayBounce();
                }
            }
            else {
                CheckRecentlyUsedChapterArrayBounce();
            }
        }

        /// <summary>
        /// Keeps at most five entries by dropping the oldest, at index 0, before appending, so the
        /// newest entry is last; each change is written to disk at once. Example: a full list a, b,
        /// c, d, e plus f becomes b, c, d, e, f.
        /// </summary>
        private void CheckRecentlyUsedChapterArrayBounce() {
            if (Constant.Instant.recentlyUsedDataList.Count >= 5)
            {
                Constant.Instant.recentlyUsedDataList.RemoveAt(0);
                Constant.Instant.recentlyUsedDataList.Add(chDetails);
                WriteRecentlyUsedAsJson(Constant.Instant.recentlyUsedDataList);
                Debug.Log("Added to List: " + Constant.Instant.recentlyUsedDataList.Count);
            }
            else {
                Constant.Instant.recentlyUsedDataList.Add(chDetails);
                WriteRecentlyUsedAsJson(Constant.Instant.recentlyUsedDataList);
                Debug.Log("Added to List: " + Constant.Instant.recentlyUsedDataList.Count);
            }
        }

        /// <summary>
        /// JsonUtility serializes single objects, so the array is assembled by hand: each item
        /// becomes one object, joined with commas and wrapped in brackets. Two chapters give
        /// [{...},{...}]; an empty list leaves no trailing comma, so nothing is written.
        /// </summary>
        private void WriteRecentlyUsedAsJson(System.Collections.Generic.List<Model.Chapters> chapterList)
        {
            string items = String.Empty;
            for (int i = 0; i < chapterList.Count; i++)
            {
                string str = JsonUtility.ToJson(chapterList[i]);
                items += str + ",";
            }

            if (items.EndsWith(","))
            {
                items = items.Remove(items.LastIndexOf(","));
                items = "[" + items + "]";

                CreateRecentDir(items);
            }
        }

        /// <summary>
        /// Makes sure the record folder exists, then both branches write through CheckRecentFile.
        /// </summary>
        private void CreateRecentDir(string data)
        {
            if (!Directory.Exists(Application.persistentDataPath + Constant.Instant.RecentRecordPath))
            {
                Directory.CreateDirectory(Application.persistentDataPath + Constant.Instant.RecentRecordPath);
                CheckRecentFile(data);
            }
            else
            {
                CheckRecentFile(data);
            }
        }

        /// <summary>
        /// Either branch overwrites RecentlyUsed.json, so the file then holds the whole current
        /// list.
        /// </summary>
        private void CheckRecentFile(string data)
        {
            if (!File.Exists(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "RecentlyUsed.json"))
            {
                CreateJsonFile(Application.persistentDataPath + Constant.Instant.RecentRecordPath, data);
            }
            else
            {
                CreateJsonFile(Application.persistentDataPath + Constant.Instant.RecentRecordPath, data);
            }
        }

        private void CreateJsonFile(string path, string data)
        {
            File.WriteAllText(path + "RecentlyUsed.json", data);
        }

        /// <summary>
        /// Also serves as the header's download-all handler, which recent rows leave to their
        /// class rows; a row already downloading counts when that download ends, and rows whose
        /// zip exists count as done at once, so only missing chapters are fetched.
        /// </summary>
        public void DownloadChapter() {
            // Recent rows, and rows already showing the loader, do nothing here; an active loader
            // means that row's download coroutine adds to the counters itself.
            if (isRecently || loaderMini.activeSelf)
                return;
            if(isFileIsPresent) {
                Debug.Log("File is Presnt");
                canvasCtrl.ChapDownCount++;
                canvasCtrl.ChapDownSuccessCount++;
                return;
            }

            // Without network the row shows a message and adds to neither counter.
            if(canvasCtrl.IsNetworkAvaiable) {
                CreateFolder();
                StartCoroutine(StartDownload(downloadLink));
            } else {
                Toast.MakeText("No Internet Connection", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Handles the notification delete broadcast: only the recently used copy of the matching
        /// chapter destroys itself, and its class row stays.
        /// </summary>
        private void DeleteChapter(string chapId)
        {
            if (chapterID == chapId && isRecently)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Both outcomes increment ChapDownCount, which the header waits on to match the chapter
        /// total, but only success increments ChapDownSuccessCount.
        /// </summary>
        private IEnumerator StartDownload (string link) {
            loaderMini.SetActive(true);
            downLBut.SetActive(false);
            string zipPath = baseZipPath + "/" + zipfileName + ".zip";

            // Yielding the WWW resumes the coroutine once the request finishes or fails, with the
            // whole body held in memory; an empty error string means success.
            WWW www = new WWW(link);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                byte[] data = www.bytes;
                // Writing the bytes makes the zip visible to later File.Exists checks, which is
                // what marks the chapter as downloaded across the app.
                File.WriteAllBytes(zipPath, data);
                isFileIsPresent = true;

                canvasCtrl.ChapDownCount++;
                canvasCtrl.ChapDownSuccessCount++;
                downloadStatus.GetComponent<Image>().color = downlodedColor;
                loaderMini.SetActive(false);
                downLBut.SetActive(true);
                download.enabled = false;
                // Raised after the counters have gone up, so header handlers read the updated
                // success count.
                if (OnClickHeaderColorSet != null)
                    OnClickHeaderColorSet();
                Debug.Log("Done");
            }
            else
            {
                // A failed download shows red and restores the button, leaving the button's
                // enabled state as it was.
                downloadStatus.GetComponent<Image>().color = Color.red;
                loaderMini.SetActive(false);
                downLBut.SetActive(true);
                canvasCtrl.ChapDownCount++;
                print("Failure...!!!:" + www.error);
            }
        }



        /// <summary>
        /// Creates the base folder on first use; the file check inside runs only when the folder
        /// was just created.
        /// </summary>
        private void CreateFolder()
        {
            if (!Directory.Exists(Application.persistentDataPath + Constant.Instant.BasePath))
            {
                Directory.CreateDirectory(Application.persistentDataPath + Constant.Instant.BasePath);
                CheckFile();
            }
            
        }

        private void CheckFile()
        {
            if (!File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + "/" + zipfileName + ".zip"))
            {
                download.enabled = true;
            }
        }

        /// <summary>
        /// Extracts the chapter zip into exportPath and returns false instead of throwing when
        /// extraction fails.
        /// </summary>
        private bool UnzipFile()
        {
            try
            {
                ZipUtil.Unzip(baseZipPath + "/" + zipfileName + ".zip", exportPath);
                return true;
            }
            catch (Exception)
            { return false; }

        }



        /// <summary>
        /// Unzips, waits for the fade to finish, then loads Main; it needs an object named Fade
        /// carrying a Fading component in the scene.
        /// </summary>
        private IEnumerator LoadMainPage () {
            UnzipFile();
            float fadeTime = GameObject.Find("Fade").GetComponent<Utils.Fading>().BeginFade(1);
            yield return new WaitForSeconds(fadeTime);
            SceneManager.LoadScene("Main");
        }
    }
}
