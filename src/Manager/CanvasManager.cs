/*
 * Builds a course, class and chapter browser from a master JSON index kept in persistent storage,
 * with a recently used section and a notification panel. Start loads the saved player data and the
 * index. OnCourseReceive fills the course dropdown, placing a placeholder at index 0, and the two
 * dropdown handlers rebuild the class options and the chapter rows under parentPos. Each selection
 * and tutorial flag is written to PlayerData and saved at once, and static events tell tutorial
 * listeners when to appear. Requests run as WWW coroutines while a single loader object is shown.
 */
namespace Manager
{
    using System.Collections;
    using System.Collections.Generic;
    using Controller;
    using Model;
    using UnityEngine;
    using UnityEngine.UI;
    using LitJson;
    using ConstantValue;
    using Utils;
    using System.Text.RegularExpressions;
   
    public class CanvasManager : MonoBehaviour
    {
        public Dropdown selectedCourseDD;
        public Dropdown selectedClassDD;
        public Text displayText;
        /// <summary>
        /// Filled once in Awake with the auth key pair and sent with every WWW request in this
        /// class.
        /// </summary>
        public Dictionary<string, string> Header = new Dictionary<string, string>();
        public List<string> presentFile;
        /// <summary>
        /// Exposed through ChapDownCount and ChapDownSuccessCount. Here only the success count is
        /// written, and it is reset to zero on each class change.
        /// </summary>
        private int chapterDownloadCount;
        private int chapterDownloadSuccessCount;
        bool isRecentUsed = true;
        private List<string> courseNameArray;
        private List<string> classNameArray;

        private string zipfileName;
        public delegate void CheckChapterPresentOrNot();
        public static event CheckChapterPresentOrNot OnClickCheckChapter;
        public delegate void ClearNotificationList();
        public static event ClearNotificationList OnClearNotificationList;
        public delegate void DeleteRecentlyUsedHeader();
        public static event DeleteRecentlyUsedHeader OnDeleteRecentlyUsedHeader;
        /// <summary>
        /// Rows of the currently shown class, destroyed by DeleteChapter. Recently used rows are
        /// not added here, so they survive class changes.
        /// </summary>
        List<GameObject> chapter;
        List<GameObject> recentlyChapter;
        public GameObject exitPopUp;
        public GameObject notificationPanel;
        public GameObject notificationPrefab;
        public GameObject synotixPrefabs;
        public Text notificationText;
        public Transform notifyParent;
        public Transform viewPanel;
        public GameObject viewPanelContentResize;
        /// <summary>
        /// A dropdown index where 0 is the placeholder. The course list also holds a placeholder at
        /// 0, so course[index] matches directly, while a class index is one ahead of classDetails.
        /// </summary>
        int indexOfSelectedCourse;
        int indexOfSelectedClass;
        public int ChapDownCount
        {
            get
            {
                return chapterDownloadCount;
            }
            set
            {
                chapterDownloadCount = value;
            }
        }

        public int ChapDownSuccessCount
        {
            get
            {
                return chapterDownloadSuccessCount;
            }
            set
            {
                chapterDownloadSuccessCount = value;
            }
        }

        public ConstantValue.Constant constant;

        public GameObject headerCategory;
        public GameObject category;
        public GameObject loaderPrefab;

        /// <summary>
        /// Holds only the most recently created loader, and LoaderTrack(false) destroys that one.
        /// </summary>
        private GameObject loader;
        private GameObject header;
        private GameObject recentHeader;
        private GameObject chap;
        private GameObject recentChap;
        public Color color;
        /// <summary>
        /// Refreshed every frame in Update from Application.internetReachability.
        /// </summary>
        private bool isNetworkAvaiable;
        public bool IsNetworkAvaiable
        {
            get
            {
                return isNetworkAvaiable;
            }
        }

        public Transform parentPos;
        public Transform notifyparentPos;
        public Transform viewParent;
        public GameObject reloadData;
        public delegate void ShowTutorialOne();
        public static event ShowTutorialOne OnShowTutorialOne;

        public delegate void ShowTutorialTwo(int index);
        public static event ShowTutorialTwo OnShowTutorialTwo;

        public delegate void ShowTutorialThree(int index);
        public static event ShowTutorialThree OnShowTutorialThree;

        private Button btn;
        private List<Course> course;
        private List<ClassInfo> classinfo;
        private List<Chapters> chapterinfo;
        byte[] rawData;
        void Awake()
        {
            Screen.orientation = ScreenOrientation.Landscape;
            constant = new Constant();
            // Dictionary.Add throws on a repeated key, so this header may be added only once per
            // instance.
            Header.Add(Constant.Instant.API_Auth, Constant.Instant.API_Key);
        }
      
        void Start()
        {
            // The course and class indices saved by the dropdown handlers come back through this
            // file.
            Constant.Instant.playerData = PlayerData.Load(Application.persistentDataPath + "/PlayerInfo.dat");
            notificationText.text = Constant.Instant.notificationCount.ToString();
            displayText.text = string.Empty;
            reloadData.SetActive(false);
            selectedCourseDD.captionText.text = "Select Course";
            selectedClassDD.captionText.text = "Select Class";
            
            presentFile = new List<string>();
            course = new List<Course>();
            courseNameArray = new List<string>();
            classNameArray = new List<string>();
            chapter = new List<GameObject>();
            recentlyChapter = new List<GameObject>();

            // These are registered before LoadMasterFile, so when OnCourseReceive assigns a
            // different value to a dropdown, the handler runs and rebuilds from the saved
            // selection.
            selectedCourseDD.onValueChanged.AddListener((int a) =>
            {
                myCourseDropdownValueChangedHandler(selectedCourseDD);
            });

            selectedClassDD.onValueChanged.AddListener((int a) =>
            {
                myClassDropdownValueChangedHandler(selectedClassDD);
            });

            LoadMasterFile();
            
        }

        private void LoadMasterFile()
        {
            // Only MasterIndex.json is checked here, but LoadJsonItem reads the last .json or .txt
            // file it finds in the folder.
            if (System.IO.File.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "MasterIndex.json"))
            {
                string fileData = LoadJsonItem(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "/");
                OnCourseReceive(fileData);
            }
            else
            {
                // With no index on disk, the reload button is the only way to fetch one.
                reloadData.SetActive(true);
                Toast.MakeText("File Not Downloaded", Toast.Position.BottomCenter);
            }
        }

        void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                exitPopUp.SetActive(true);
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isNetworkAvaiable = false;
            }
            else
            {
                isNetworkAvaiable = true;
            }
        }

        public void ReloadAllMasterData()
        {
            reloadData.SetActive(false);
            // The coroutine is started by its name, so renaming FetchAndReloadMasterData breaks
            // this call.
            StartCoroutine("FetchAndReloadMasterData");
        }

        private void ReflectMasterData()
        {
            // Any saved course above 0 is forced to the first real course with the class
            // placeholder, while a saved 0 stays as it is.
            if (Constant.Instant.playerData.GetCourse() > 0)
            {
                Constant.Instant.playerData.SetCourse(1);
                Constant.Instant.playerData.SetClass(0);
                Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
            }
            course.Clear();
            selectedCourseDD.ClearOptions();
            selectedClassDD.ClearOptions();
            courseNameArray.Clear();
            classNameArray.Clear();
            
            // Removes every row under parentPos, including the recently used header and rows,
            // which OnCourseReceive then creates again.
            foreach (Transform item in parentPos)
            {
                Destroy(item.gameObject);
            }
            if (System.IO.File.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "MasterIndex.json"))
            {
                string fileData = LoadJsonItem(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "/");
                OnCourseReceive(fileData);
                // Setting a dropdown to its current value fires no event, so the class handler is
                // invoked directly to rebuild the chapter rows.
                selectedClassDD.onValueChanged.Invoke(selectedClassDD.value);
            }
        }

        private IEnumerator FetchAndReloadMasterData()
        {
            LoaderTrack(true, viewParent);
            float startTime = Time.realtimeSinceStartup;
            rawData = null;
            WWW www = new WWW(Constant.Instant.Fetch_Content, rawData, Header);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                CreateAndSaveFile(Application.persistentDataPath + Constant.Instant.MasterRecordPath, "MasterIndex", ".json", www.text);
            }
            else
            {
                print("Failure...!!!:" + www.error);
            }

            float elapsedTime = Time.realtimeSinceStartup - startTime;
            Debug.Log("Total Download Time:" + elapsedTime.ToString());
            yield return new WaitUntil(() => www.isDone);
            // This also runs when the request fails, so an index saved earlier still loads, or the
            // reload button appears again.
            LoadMasterFile();
            LoaderTrack(false, viewParent);
        }

        /// <summary>
        /// Paths are joined by plain concatenation, so pathToSave must end with a separator. A
        /// newly created folder cannot hold the file yet, so both branches end by writing it, and
        /// an existing file is overwritten.
        /// </summary>
        public static void CreateAndSaveFile(string pathToSave, string fileName, string fileExtension, string dataToWrite)
        {
            if (!System.IO.Directory.Exists(pathToSave))
            {
                System.IO.Directory.CreateDirectory(pathToSave);
                if (!System.IO.File.Exists(pathToSave + fileName + fileExtension))
                {
                    System.IO.File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
                }
            }
            else
            {
                System.IO.File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
            }
        }

        /// <summary>
        /// Writes only when the folder itself is missing. An existing folder without the file is
        /// left untouched.
        /// </summary>
        private void CreateAndLoadJsonFolder(string jsonData)
        {
            if (!System.IO.Directory.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + Constant.Instant.MasterRecordPath);
                CheckFile(jsonData);
            }
        }

        private void CheckFile(string jsonData)
        {
            if (!System.IO.File.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "MasterIndex.json"))
            {
                CreateJsonFile(Application.persistentDataPath + Constant.Instant.MasterRecordPath, jsonData);
            }
        }
        private void CreateJsonFile(string path, string data)
        {
            System.IO.File.WriteAllText(path + "MasterIndex.json", data);
        }

        public void CrossButton()
        {
            exitPopUp.SetActive(true);
        }

        public void CloseButton()
        {
            Application.Quit();
        }

        public void DontClose()
        {
            exitPopUp.SetActive(false);
        }

        public void OnApplicationPause(bool isBack)
        {
            if (isBack)
            {

            }
        }

        //Target == Course
        void myCourseDropdownValueChangedHandler(Dropdown target)
        {
            // This is set before the class dropdown is reset, because the reset can fire the class
            // handler, which reads this index and saves class 0.
            indexOfSelectedCourse = target.value;
            selectedClassDD.value = 0;
            Constant.Instant.playerData.SetCourse(indexOfSelectedCourse);
            Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
            
            Constant.Instant.isFastUsed = true;
            classNameArray = new List<string>();
            // Collects every chapter of every class in the chosen course.
            chapterinfo = new List<Chapters>();
            Destroy(header);
            DeleteChapter();
            if(indexOfSelectedCourse == 0)
            {
                displayText.text = "Please Select Class and Course";
            }
            else
            {
                displayText.text = "Please Select Class";
            }
            if (selectedCourseDD.options[0].Equals("Select Course"))
            {
                selectedClassDD.enabled = false;
                classNameArray.Insert(0, "Select Class");
            }
            else
            {
                // The placeholder comes first, so class option i maps to classDetails[i - 1].
                classNameArray.Insert(0, "Select Class");
                selectedClassDD.enabled = true;
                Course _course = course[target.value];
                for (int i = 0; i < _course.classDetails.Count; i++)
                {
                    classNameArray.Add(_course.classDetails[i].className);

                    ClassInfo ci = _course.classDetails[i];

                    for(int j = 0; j < ci.chapter.Count; j++)
                    {
                        chapterinfo.Add(ci.chapter[j]);

                    }
                }
                
            }
            selectedClassDD.ClearOptions();
            selectedClassDD.AddOptions(classNameArray);
        }

        public void ResetTutorial()
        {
            // After ResetArray, tutorial 1 is marked done and saved again when recently used
            // chapters exist, matching RecentlyUsedList. The reset is saved only in that branch.
            Constant.Instant.playerData.ResetArray();
            if(Constant.Instant.recentlyUsedDataList.Count > 0 && !Constant.Instant.playerData.GetTutorial(1))
            {
                Constant.Instant.playerData.SetTutorial(1, true);
                Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
            }
            if(OnShowTutorialOne != null)
            {
                OnShowTutorialOne();
            }
        }
        //Target == Class
        void myClassDropdownValueChangedHandler(Dropdown target)
        {
            
            // Scrolls the chapter list back to the top for the new class.
            viewPanelContentResize.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            indexOfSelectedClass = target.value;
            Constant.Instant.playerData.SetClass(indexOfSelectedClass);
            Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
            // Tutorial two is raised on every class change as long as the tutorial 1 flag is
            // unset.
            if (!Constant.Instant.playerData.GetTutorial(1))
            {
                if(OnShowTutorialTwo != null)
                {
                    OnShowTutorialTwo(1);
                }
            }
            Constant.Instant.isFastUsed = true;
            presentFile.Clear();
            ChapDownSuccessCount = 0;
            Destroy(header);
            DeleteChapter();

            chapter = new List<GameObject>();
            chapterinfo = new List<Chapters>();
            // This local shadows the chap field, which ChapterCreation sets to the row it creates.
            Chapters chap = new Chapters();
            Course _course = course[indexOfSelectedCourse];
            

            if (indexOfSelectedClass != 0)
            {
                displayText.text = string.Empty;
                // Class option 2, for example, picks classDetails[1], the second real class.
                ClassInfo ci = _course.classDetails[indexOfSelectedClass - 1];
                // For a class with no chapters, the header is created and then destroyed at once,
                // so nothing is shown.
                HeaderCreation("Chapters", ci.chapter.Count, false);
                if(ci.chapter.Count == 0)
                {
                    Destroy(header);
                }
                for (int i = 0; i < ci.chapter.Count; i++)
                {
                    chap = ci.chapter[i];
                    chapterinfo.Add(chap);
                    ChapterCreation(_course,ci, chap);
                }   
            }
            else
            {
                Destroy(header);
                displayText.text = "Please Select Class";
            }
        }

        public void OnCourseReceive(string Course)
        {
            JsonData data;

            // LitJson throws on an empty or malformed string. Any response_code other than "200"
            // leaves the UI as it was.
            data = JsonMapper.ToObject(Course);
            string result = data["response_code"].ToString();
            if (result.Equals("200"))
            {
                LoaderTrack(false, viewPanel);
                // Runs first so that the recently used header and rows are the first children
                // under parentPos, ahead of the class rows.
                RecentlyUsedList();
                selectedCourseDD.captionText.text = "Select Course";
                // Reloads the player data from disk, picking up any tutorial flag that
                // RecentlyUsedList saved.
                Constant.Instant.playerData = PlayerData.Load(Application.persistentDataPath + "/PlayerInfo.dat");
                for (int i = 0; i < data["response_data"].Count; i++)
                {
                    Course item = new Course();
                    item.ParseCourse(data["response_data"][i]);
                    course.Add(item);
                }
                Course ch = new Course();
                ch.courseName = "Select Course";
                // With three courses, for example, the options are the placeholder plus three
                // names, and value 2 selects course[2], the second real course.
                course.Insert(0, ch);
                for (int j = 0; j < course.Count; j++)
                {
                    courseNameArray.Add(course[j].courseName);
                }

                selectedCourseDD.AddOptions(courseNameArray);
                // When this differs from the current value, the course handler runs, which sets
                // indexOfSelectedCourse and resets the class dropdown.
                selectedCourseDD.value = Constant.Instant.playerData.GetCourse();
                classNameArray = new List<string>();
                // Reads the index set by the course handler. If the saved course equals the
                // current value, no handler has run and the old index is used.
                if (indexOfSelectedCourse == 0)
                {
                    
                    classNameArray.Insert(0, "Select Class");
                }
                else
                {
                    for (int i = 0; i < course[indexOfSelectedCourse].classDetails.Count; i++)
                    {
                        classNameArray.Add(course[indexOfSelectedCourse].classDetails[i].className);
                    }
                    classNameArray.Insert(0, "Select Class");
                }

                selectedClassDD.ClearOptions();

                selectedClassDD.AddOptions(classNameArray);
                
                // Restores the saved class. A change fires the class handler, which builds the
                // chapter rows.
                selectedClassDD.value = Constant.Instant.playerData.GetClass();
                if(!Constant.Instant.isFastUsed)
                {
                    displayText.text = "Please Select Course and Class";
                }
            }
        }

        /// <summary>
        /// Walks courses, then classes, then chapters in order and creates a row for each chapter.
        /// </summary>
        private void PopulateChapterListData()
        {
            Debug.Log("Load All Data...");

            chapterinfo = new List<Chapters>();

            for (int i = 0; i < course.Count; i++)
            {
                
                Course _course = course[i];
                
                for (int j = 0; j < _course.classDetails.Count; j++)
                {
                    ClassInfo ci = _course.classDetails[j];
                    for (int k = 0; k < ci.chapter.Count; k++)
                    {
                        Chapters chap = ci.chapter[k];
                        chapterinfo.Add(chap);
                        ChapterCreation(_course, ci, chap);
                        chapter.Add(this.chap);
                    }
                }
            }
        }
        public void PopulateNotificatioList()
        {
            // This row is added under the notification list before the fetch, whether or not a
            // connection is available.
            GameObject notify = Instantiate(synotixPrefabs);
            notify.transform.SetParent(notifyparentPos);
            notify.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                StartCoroutine("GetDeviceNotification");
            }
            else
            {
                Toast.MakeText("No Internet Connection", Toast.Position.BottomCenter);
            }

        }

        private IEnumerator GetDeviceNotification()
        {
            notificationPanel.SetActive(true);
            LoaderTrack(true, notifyParent);
            WWWForm wwwform = new WWWForm();
            Debug.Log("Device ID: "+SystemInfo.deviceUniqueIdentifier);
            // The device id goes as a form field, so the request is sent with a POST body.
            wwwform.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
            rawData = wwwform.data;

            WWW www = new WWW(Constant.Instant.GetDeviceNotification, rawData, Header);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                OnNotificationReceived(www.text);
            }
            else
            {
                print("Failure...!!!:" + www.error);
                LoaderTrack(false, notifyParent);
            }
        }

        void OnNotificationReceived(string data)
        {
            // The list is cleared before the response code is checked, so a failed response leaves
            // it empty while notificationCount keeps its old value.
            Constant.Instant.noitifyList.Clear();
            JsonData jsonData;
            jsonData = JsonMapper.ToObject(data);
            string result = jsonData["response_code"].ToString();
            if (result.Equals("200"))
            {
                LoaderTrack(false, notifyParent);
                for (int i = 0; i < jsonData["response_data"].Count; i++)
                {
                    Notifications item = new Notifications();
                    item.GetNotificationDetails(jsonData["response_data"][i]);
                    Constant.Instant.noitifyList.Add(item);
                }
                // Set after the loop, so an empty response clears the count.
                Constant.Instant.notificationCount = Constant.Instant.noitifyList.Count;
                CheckNotification();
            }
            else
            {
                LoaderTrack(false, notifyParent);
                Toast.MakeText("No Notifications", Toast.Position.BottomCenter);
            }
        }
        void CheckNotification()
        {
            // Rows are built only if the panel is still open when the response arrives.
            if (notificationPanel.activeSelf)
            {

                if (Constant.Instant.noitifyList.Count > 0)
                {
                    for (int i = 0; i < Constant.Instant.noitifyList.Count; i++)
                    {
                        GameObject notify = Instantiate(notificationPrefab);
                        notify.transform.SetParent(notifyparentPos);
                        notify.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        // The list index i is passed as the final argument.
                        notify.GetComponent<InsertNotification>().InsertValue(Constant.Instant.noitifyList[i].notificationID,
                            Constant.Instant.noitifyList[i].notificationDate,
                            Constant.Instant.noitifyList[i].notificationText,
                            Constant.Instant.noitifyList[i].chapterZipName,
                            Constant.Instant.noitifyList[i].chapterID, i);
                    }
                }
                else
                {
                    Toast.MakeText("No Notification", Toast.Position.BottomCenter);
                    Debug.Log("Notification List is Empty");
                }
            }

        }

        private void DeleteChapter()
        {
            // Destroy does not remove the entries, so the list keeps references to destroyed rows
            // until the class handler replaces it.
            foreach (GameObject item in chapter)
            {
                Destroy(item);
            }
        }
        private void ChapterCreation(Course cc,ClassInfo ci,Chapters ch)
        {
            // Course "Math", class "Six" and chapter id 3 give "Math_Six_3", which is written into
            // the Chapters object and added to presentFile.
            zipfileName = cc.courseName + "_" + ci.className + "_" + ch.chapterId;
            ch.zipfilename = zipfileName;
            chap = Instantiate(category);
            chap.transform.SetParent(parentPos);
            chap.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            chap.GetComponent<InsertCategory>().InsertValue(ch.title, ch.desc, ch.downloadLink, ch.zipfilename, ch.chapterId, false, ch);
            chapter.Add(chap);
            // presentFile holds the zip names of the current class and is cleared on each class
            // change.
            presentFile.Add(ch.zipfilename);
        }

        private void HeaderCreation(string data, int totalChapterCount,bool IsDownLoad)
        {
            header = Instantiate(headerCategory);
            header.transform.SetParent(parentPos);
            header.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // Class headers pass the real chapter count and false. The recently used header passes
            // 0 and true.
            header.GetComponent<InsertCategoryHeader>().InsertValue(data, totalChapterCount, IsDownLoad);
        }

        private void RecentlyUsedList()
        {
            
            List<Chapters> chapters = new List<Chapters>();
            if(System.IO.File.Exists(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "RecentlyUsed.json"))
            {
                string recentlyUsedJsonData = LoadJsonItem(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "/");
                // LitJson maps the JSON array onto a list of Chapters.
                chapters = JsonMapper.ToObject<List<Chapters>>(recentlyUsedJsonData);
                if (chapters.Count > 0)
                {
                    Constant.Instant.recentlyUsedDataList = chapters;
                    if(!Constant.Instant.playerData.GetTutorial(1))
                    {
                        Constant.Instant.playerData.SetTutorial(1, true);
                        // Saved, since OnCourseReceive loads the player data again from disk.
                        Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    }
                    if(!Constant.Instant.playerData.GetTutorial(2))
                    {
                        if(OnShowTutorialThree != null)
                        {
                            OnShowTutorialThree(2);
                        }
                    }
                    if (Constant.Instant.recentlyUsedDataList.Count > 0)
                    {
                        RecentlyUsedHeaderCreation("Recently Used", true);
                        for (int i = 0; i < Constant.Instant.recentlyUsedDataList.Count; i++)
                        {
                            Chapters c = Constant.Instant.recentlyUsedDataList[i];

                            RecentlyUsedChapterCreation(c);
                        }
                    }
                }
                else
                {
                    // An empty recent list clears the tutorial 1 flag, and the player data is
                    // saved in either case.
                    if(Constant.Instant.playerData.GetTutorial(1))
                    {
                        Constant.Instant.playerData.SetTutorial(1, false);
                    }
                    Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                }
            }
            else
            {

            }
     
        }

        private string LoadJsonItem(string path)
        {
            // Takes every file in the folder and keeps the text of the last one ending in .json
            // or .txt. Returns an empty string when no file matches, which makes the JSON parse
            // fail.
            string[] myFiles = System.IO.Directory.GetFiles(path, "*.*");
            string json = string.Empty;
            foreach (string fileName in myFiles)
            {
                // The match is anchored at the end of the name, so "notes.json.bak" is skipped.
                if (Regex.IsMatch(fileName, "\\.json$|\\.txt$"))
                {
                    json = System.IO.File.ReadAllText(fileName);
                }
            }
            return json;
        }

        private void RecentlyUsedChapterCreation(Chapters ch)
        {
            recentChap = Instantiate(category);
            // Recently used rows are not tracked in the chapter list, so only ReflectMasterData,
            // which clears all of parentPos, removes them.
            recentChap.transform.SetParent(parentPos);
            recentChap.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            recentChap.GetComponent<InsertCategory>().InsertValue(ch.title, ch.desc, ch.downloadLink, ch.zipfilename, ch.chapterId, true, ch);
        }

        private void RecentlyUsedHeaderCreation(string data, bool IsDownLoad)
        {
            recentHeader = Instantiate(headerCategory);
            recentHeader.transform.SetParent(parentPos);
            recentHeader.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            recentHeader.GetComponent<InsertCategoryHeader>().InsertValue(data, 0, IsDownLoad);
        }

        public void LoaderTrack(bool isLoad,Transform parentpos)
        {
            if (isLoad)
            {
                loader = Instantiate(loaderPrefab);
                loader.transform.SetParent(parentpos);
                loader.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                // The loader is centred in its parent at unit scale.
                loader.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Destroy(loader);
            }
        }

        public void NotificationClose()
        {
            // Closing the panel clears its rows, rebuilds the course and class views from the
            // index on disk, and updates the badge from the count set in OnNotificationReceived.
            if (notificationPanel.activeSelf)
            {
                notificationPanel.SetActive(false);
                DestroyNitification();
                ReflectMasterData();                
                // Forces an immediate layout pass so that the rebuilt rows are laid out before the
                // next frame.
                Canvas.ForceUpdateCanvases();
                notificationText.text = Constant.Instant.notificationCount.ToString();
            }
        }
        private void DestroyNitification()
        {
            foreach (Transform item in notifyparentPos)
            {
                // Unity defers Destroy to the end of the frame, so removing children while
                // iterating the transform does not disturb the loop.
                Destroy(item.gameObject);
            }
        }

    }
}
