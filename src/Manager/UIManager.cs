/*
 * Runs the reading screen's controls. Start binds each toggle and slider to a handler that shows
 * or hides a panel, or raises one of the static events (speak, record, playback, tutorials) for
 * other components to act on. State is shared through Constant.Instant (notification list and
 * count, tutorial flags) and through the PlayerPrefs key "ReadingSpeed". Notifications flow from
 * PopulateNotificatioList to the GetDeviceNotification request, then OnNotificationReceived parses
 * into Constant.Instant.noitifyList, and CheckNotification adds one row per entry under parentPos.
 * Leaving the screen stops speech, waits for the Speaker to finish, deletes the unzip folder,
 * fades and loads Home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.IO.Compression;
using MiniJSON;
using UnityEngine.UI.Extensions;
using ConstantValue;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Crosstales.RTVoice;

namespace Manager
{
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// These events are static, so subscribers register on the class and must remove
        /// themselves. Each raise below is guarded by a null check, because invoking an event that
        /// has no subscribers would throw a NullReferenceException.
        /// </summary>
        public delegate void SpeakStart();
        public static event SpeakStart OnStartSpeak;

        public delegate void SpeakStop();
        public static event SpeakStop OnStopSpeak;

        public delegate void ForwardSpeech();
        public static event ForwardSpeech OnBeginForward;

        public delegate void BackwardSpeech();
        public static event BackwardSpeech OnBeginBackward;

        public delegate void StartRecord();
        public static event StartRecord OnStartRecord;

        public delegate void StopRecord();
        public static event StopRecord OnStopRecord;

        public delegate void PlayLastRecord();
        public static event PlayLastRecord OnPlayLastOne;

        public delegate void PauseLastRecord();
        public static event PauseLastRecord OnPauseLastOne;

        /// <summary>
        /// Tutorial Event Listener
        /// </summary>
        public delegate void OpenOptionTutorial(int index);
        /// <summary>
        /// The tutorial events carry the index that was just checked with GetTutorial: 4 option, 5
        /// magnify, 6 record, 7 dictionary, 8 translate. Each is raised only while GetTutorial
        /// returns false for its index.
        /// </summary>
        public static event OpenOptionTutorial OnOptionTuts;

        public delegate void OpenMagnifyTutorial(int index);
        public static event OpenMagnifyTutorial OnMagnifyTuts;

        public delegate void OpenRecordTutorial(int index);
        public static event OpenRecordTutorial OnRecordTuts;

        public delegate void OpenDictionaryTutorial(int index);
        public static event OpenDictionaryTutorial OnDictionaryTuts;

        public delegate void OpenTranslateTutorial(int index);
        public static event OpenTranslateTutorial OnTranslateTuts;

        public GameObject OptionPopup;
        public GameObject RecordPopup;
        public GameObject RecordMinimize;
        public GameObject DictionaryPopup;
        public GameObject TranslatePopup;
        public GameObject notificationPrefab;
        public GameObject synotixPrefabs;
        public GameObject notificationPanel;
        public GameObject exitPopup;
        public GameObject speakOnPlayIcon;
        public GameObject sidePanel;
        public GameObject forwardBackword;
        public Transform parentPos;
        public Toggle optionToggle;
        public Toggle playToggle;
        public Toggle recordToggle;
        public Toggle dictionaryToggle;
        public Toggle translateToggle;
        public Toggle playpauseToggle;
        public Toggle stopToggle;
        public Toggle magnifyToggle;
        public Toggle actualRecordStartToggle;
        public Slider readSpeedSlider;
        public Slider magnifySlider;
        public Text magnifyText;
        public Text readSpeedText;
        public Text notificationText;
        public bool isMagnifyIsEnable;
        public GameObject loaderPrefab;

        /// <summary>
        /// Folder under Resources. PlayPause shows playImg[0] while speaking and playImg[1] when
        /// stopped, in the order LoadAll returns them, so the folder needs at least two sprites.
        /// </summary>
        private string resourcepath = "Play";
        /// <summary>
        /// Holds only the most recently created loader, which is the one that LoaderTrack(false)
        /// destroys.
        /// </summary>
        private GameObject loader;
        [HideInInspector]
        public Dictionary<string, string> Header = new Dictionary<string, string>();
        
        private bool isSpeaking;
        private float readingSpeed;
        public float ReadingSpeed { get { return readingSpeed; } }
        public Transform notifyParent;
        public Constant constant;
        /// <summary>
        /// Form-encoded body holding only device_id; it is reassigned on every fetch.
        /// </summary>
        private byte[] rawData;
        [SerializeField]
        private Sprite[] playImg;
        /// <summary>
        /// Built in Awake as persistentDataPath + "/" + base folder + "Unzip/".
        /// </summary>
        private string exportPath;
        

        /// <summary>
        /// Parse and RecordManager raise these events, and each handler here flips a toggle.
        /// OnDisable removes the same handlers so that a disabled manager is not called.
        /// </summary>
        private void OnEnable()
        {
            Parse.OnResetButton += OnResetPlayButton;
            Parse.OnInterractableToggle += ChangePlayPauseToggleInterraction;
            RecordManager.OnResetToggle += ResetPlayButtonState;
        }

        private void OnDisable()
        {
            Parse.OnResetButton -= OnResetPlayButton;
            Parse.OnInterractableToggle -= ChangePlayPauseToggleInterraction;
            RecordManager.OnResetToggle -= ResetPlayButtonState;
        }

        private void Awake()
        {
            // The constructor sets Constant.Instant only if it is still null, so the lines below
            // read the first instance, which may not be this constant field.
            constant = new Constant();
            magnifyText.text = "OFF";
            // Shows the count held before any fetch; DestroyNitification refreshes it after the
            // notification panel closes.
            notificationText.text = Constant.Instant.notificationCount.ToString();
            Header.Add(Constant.Instant.API_Auth, Constant.Instant.API_Key);
            exportPath = Application.persistentDataPath + Constant.Instant.ZipExportPath;
        }

        private void Start()
        {
            // When no speed is saved, readingSpeed and the slider both start from the default of 1.
            if (PlayerPrefs.HasKey("ReadingSpeed"))
            {
                readingSpeed = PlayerPrefs.GetFloat("ReadingSpeed");
                readSpeedSlider.value = readingSpeed;
            }
            else
            {
                readingSpeed = PlayerPrefs.GetFloat("ReadingSpeed", 1f);
                readSpeedSlider.value = readingSpeed;
            }

            forwardBackword.SetActive(false);
            // With no saved speed this shows "S" for the default of 1.
            DisplayReadingSpeed(readingSpeed);

            // Loaded before the listeners are bound, so PlayPause can index playImg from the first
            // tap.
            playImg = Resources.LoadAll<Sprite>(resourcepath);

            // Each listener ignores the value it receives and passes the control itself, so the
            // handler reads the control's current isOn or value.
            optionToggle.onValueChanged.AddListener((bool a) => { EnableOption(optionToggle); });
            recordToggle.onValueChanged.AddListener((bool a) => { EnableRecord(recordToggle); });
            dictionaryToggle.onValueChanged.AddListener((bool a) => { EnableDictionary(dictionaryToggle); });
            translateToggle.onValueChanged.AddListener((bool a) => { EnableTranslate(translateToggle); });
            readSpeedSlider.onValueChanged.AddListener((float a) => { ReadValueUpdate(readSpeedSlider); });
            magnifySlider.onValueChanged.AddListener((float a) => { MagnifyText(magnifySlider, magnifyToggle); });
            magnifyToggle.onValueChanged.AddListener((bool a) => { MagnifyEnable(magnifyToggle); });
            actualRecordStartToggle.onValueChanged.AddListener((bool a) => { StartActualRecording(actualRecordStartToggle); });
            stopToggle.onValueChanged.AddListener((bool a) => { RecordStop(stopToggle); });
            playToggle.onValueChanged.AddListener((bool a) => { PlayPause(playToggle); });
            playpauseToggle.onValueChanged.AddListener((bool a) => { PlayPauseLastAudio(playpauseToggle); });
            
        }

        /// <summary>
        /// Back to Home scene on Escape
        /// </summary>
        private void Update()
        {
            // Every frame with Escape held closes notifications; the frame it is pressed goes Home
            // as the Home button does, stopping speech and deleting the unzipped files.
            if (Input.GetKey(KeyCode.Escape))
            {
                notificationPanel.SetActive(false);
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    HomePage();
                }
            }
        }

        public void HomePage()
        {
            // Started by name, so the string must match the coroutine's method name exactly.
            StartCoroutine("LoadHomePage");
        }

        IEnumerator LoadHomePage()
        {
            // Speech is stopped first, then WaitUntil checks Speaker.isSpeaking every frame; scene
            // loading does not continue until speech has ended.
            if (OnStopSpeak != null)
            {
                OnStopSpeak.Invoke();
            }
            yield return new WaitUntil(() => !Speaker.isSpeaking);
            // Recursive delete of the unzipped content; the Exists check avoids a
            // DirectoryNotFoundException when nothing was unzipped.
            if (Directory.Exists(exportPath))
            {
                Directory.Delete(exportPath, true);
            }

            // Needs an active object named "Fade" that carries Utils.Fading; BeginFade(1) returns
            // how long to wait before the scene changes.
            float fadeTime = GameObject.Find("Fade").GetComponent<Utils.Fading>().BeginFade(1);
            yield return new WaitForSeconds(fadeTime);
            SceneManager.LoadScene("Home");
        }

        private void OnApplicationQuit()
        {
            if (Directory.Exists(exportPath))
            {
                Directory.Delete(exportPath, true);
            }
            else
            {
                Debug.Log("Directory Not Found");
            }

        }

        /// <summary>
        /// Unity passes true when the app goes to the background. Switching playToggle off runs
        /// PlayPause(false), which raises OnStopSpeak; translateToggle's off branch does nothing,
        /// so only the toggle is reset.
        /// </summary>
        public void OnApplicationPause(bool isBack)
        {
            if (isBack)
            {
                playToggle.isOn = false;
                translateToggle.isOn = false;
            }
        }

        /// <summary>
        /// Handler for Parse.OnResetButton. If playToggle was on, switching it off first runs
        /// PlayPause(false), which stops speech and shows "Pause Speak", and then "Complete Speak"
        /// is shown.
        /// </summary>
        public void OnResetPlayButton()
        {
            playToggle.isOn = false;
            Toast.MakeText("Complete Speak", Toast.Position.BottomCenter);
        }

        /// <summary>
        /// Enable Option panel
        /// </summary>
        public void EnableOption(Toggle tg)
        {
            if (tg.isOn)
            {
                OptionPopup.SetActive(true);
                if (!Constant.Instant.playerData.GetTutorial(4))
                {
                    if (OnOptionTuts != null)
                    {
                        OnOptionTuts.Invoke(4);
                    }
                }
            }
            else
            {
                OptionPopup.SetActive(false);
            }
        }

        /// <summary>
        /// Enable Record Panel
        /// </summary>
        /// <param name="tg"></param>
        public void EnableRecord(Toggle tg)
        {
            if (tg.isOn)
            {
                // Record mode opens the minimized panel, not RecordPopup. stopToggle is reset to
                // off so that the next press on it is a change and reaches RecordStop.
                RecordMinimize.SetActive(true);
                stopToggle.isOn = false;

                if (!Constant.Instant.playerData.GetTutorial(6))
                {
                    if (OnRecordTuts != null)
                    {
                        OnRecordTuts.Invoke(6);
                    }
                }
            }
            else
            {
                RecordMinimize.SetActive(false);
            }
        }

        /// <summary>
        /// Enable Dictionary panel
        /// </summary>
        public void EnableDictionary(Toggle tg)
        {
            if (tg.isOn)
            {
                DictionaryPopup.SetActive(true);

                if (!Constant.Instant.playerData.GetTutorial(7))
                {
                    if (OnDictionaryTuts != null)
                    {
                        OnDictionaryTuts.Invoke(7);
                    }
                }
            }
            else
            {
                DictionaryPopup.SetActive(false);
            }
        }

        /// <summary>
        /// Enable Translate Panel
        /// </summary>
        public void EnableTranslate(Toggle tg)
        {
            if (tg.isOn)
            {
                // Opens the page in the external browser each time the toggle turns on. The off
                // branch is empty, so turning it off only changes the toggle.
                Application.OpenURL("http://learning.example/tutor/");

                if (!Constant.Instant.playerData.GetTutorial(8))
                {
                    if (OnTranslateTuts != null)
                    {
                        OnTranslateTuts.Invoke(8);
                    }
                }
            }
            else
            {

            }
        }

        public void PlayPauseLastAudio(Toggle tg)
        {
            if (tg.isOn)
            {
                // The label names the action the next tap will perform: "PAUSE" while the last
                // recording plays, "PLAY" while paused.
                tg.GetComponentInChildren<Text>().text = "PAUSE";
                if (OnPlayLastOne != null)
                {
                    OnPlayLastOne.Invoke();
                }
            }
            else
            {
                tg.GetComponentInChildren<Text>().text = "PLAY";
                if (OnPauseLastOne != null)
                {
                    OnPauseLastOne.Invoke();
                }
            }
        }
        #region RECORD
        /// <summary>
        /// Both branches assign the same value, so playToggle.enabled simply follows isEnable.
        /// Disabling the component blocks taps and leaves isOn as it was.
        /// </summary>
        private void ChangePlayPauseToggleInterraction(bool isEnable)
        {
            if (isEnable)
            {
                playToggle.enabled = isEnable;
            }
            else
            {
                playToggle.enabled = isEnable;
            }
        }
        /// <summary>
        /// Handler for RecordManager.OnResetToggle. If playback was on, switching it off runs
        /// PlayPauseLastAudio(false), which relabels the toggle "PLAY" and raises OnPauseLastOne.
        /// </summary>
        public void ResetPlayButtonState()
        {
            playpauseToggle.isOn = false;
        }
        #endregion
        /// <summary>
        /// Button Close Event
        /// </summary>
        public void CloseButton()
        {
            // Each change fires that toggle's handler, so every panel that was on is hidden by its
            // own else branch. Toggles that were already off fire nothing.
            optionToggle.isOn = false;
            recordToggle.isOn = false;
            dictionaryToggle.isOn = false;
            translateToggle.isOn = false;
        }

        /// <summary>
        /// Close Notification panel
        /// </summary>
        public void NotificationClose()
        {
            // Rows are destroyed and the count label refreshed only when the panel is open.
            // Update's Escape handling hides the panel without running this.
            if (notificationPanel.activeSelf)
            {
                notificationPanel.SetActive(false);
                DestroyNitification();
            }
        }

        /// <summary>
        /// Exit popup Panel
        /// </summary>
        public void Exit()
        {
            exitPopup.SetActive(true);
        }

        /// <summary>
        /// Quit button
        /// </summary>
        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Dont quit Application
        /// </summary>
        public void DontQuit()
        {
            exitPopup.SetActive(false);
        }

        /// <summary>
        /// Updated record toggle method
        /// </summary>
        private void StartActualRecording(Toggle tg)
        {
            if (tg.isOn)
            {
                // While recording, the main toggles are disabled and playback of the last
                // recording is switched off and made non-interactable, so it cannot play during
                // capture.
                tg.GetComponentInChildren<Text>().text = "STOP";

                ResetToggle(false);

                playpauseToggle.isOn = false;
                playpauseToggle.interactable = false;
                Debug.Log("Record Start");
                if (OnStartRecord != null)
                {
                    OnStartRecord.Invoke();
                }
            }
            else
            {
                tg.GetComponentInChildren<Text>().text = "RECORD";

                playpauseToggle.interactable = false;
                ResetToggle(true);
                playpauseToggle.interactable = true;
                if (OnStopRecord != null)
                {
                    OnStopRecord.Invoke();
                }
            }
        }

        /// <summary>
        /// Reset Toggle Method
        /// </summary>
        private void ResetToggle(bool isReset)
        {
            // Sets enabled on the Toggle components, which stops their input; their isOn values
            // are left as they were.
            optionToggle.enabled = isReset;
            playToggle.enabled = isReset;
            recordToggle.enabled = isReset;
            dictionaryToggle.enabled = isReset;
            translateToggle.enabled = isReset;
        }

        /// <summary>
        /// Start record panel
        /// </summary>
        private void RecordStart(Toggle tg)
        {
            if (tg.isOn)
            {
                RecordPopup.SetActive(false);
                RecordMinimize.SetActive(true);
                recordToggle.enabled = false;
                stopToggle.isOn = false;
            }
        }

        /// <summary>
        /// Stop record panel
        /// </summary>
        public void RecordStop(Toggle tg)
        {
            // Runs only when the stop toggle turns on. It raises OnStopRecord, restores the main
            // toggles, hides the panel and resets the record toggles. If actualRecordStartToggle
            // was on, switching it off runs StartActualRecording(false), which raises OnStopRecord
            // again. Switching recordToggle off runs EnableRecord(false).
            if (tg.isOn)
            {
                if (OnStopRecord != null)
                {
                    OnStopRecord.Invoke();
                }

                ResetToggle(true);
                RecordMinimize.SetActive(false);
                playpauseToggle.isOn = false;
                recordToggle.isOn = false;
                actualRecordStartToggle.isOn = false;
            }
        }

        /// <summary>
        /// play pause
        /// </summary>
        public void PlayPause(Toggle tg)
        {
            if (tg.isOn)
            {
                // Index 0 is the icon shown while speaking and index 1 the icon shown when
                // stopped. The forward/backward controls are visible only while speaking.
                speakOnPlayIcon.GetComponent<Image>().sprite = playImg[0];
                forwardBackword.SetActive(true);
                if (OnStartSpeak != null)
                {
                    OnStartSpeak.Invoke();
                }
            }
            else
            {
                speakOnPlayIcon.GetComponent<Image>().sprite = playImg[1];
                forwardBackword.SetActive(false);
                if (OnStopSpeak != null)
                {
                    OnStopSpeak.Invoke();
                }

                Toast.MakeText("Pause Speak", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Raises OnBeginForward only when something is subscribed; BackwardSpeak does the same for
        /// OnBeginBackward.
        /// </summary>
        public void ForwardSpeak()
        {
            if (OnBeginForward != null)
            {
                OnBeginForward.Invoke();
            }
        }

        public void BackwardSpeak()
        {
            if (OnBeginBackward != null)
            {
                OnBeginBackward.Invoke();
            }
        }

        /// <summary>
        /// Value Change for Read
        /// </summary>
        public void ReadValueUpdate(Slider sl)
        {
            readingSpeed = sl.value;
            // Saved on every slider change, so Start restores the last position on the next
            // launch.
            PlayerPrefs.SetFloat("ReadingSpeed", readingSpeed);
            DisplayReadingSpeed(sl.value);
        }

        private void DisplayReadingSpeed(float slval)
        {
            // Rounds to two decimals, then picks a band: [0.7, 1.07) gives "S" and [1.07, 1.44)
            // gives "N". Everything else, including values below 0.7, gives "F". For example 1.25
            // shows "N", 1.5 shows "F" and 0.5 also shows "F".
            float value = Mathf.Round(slval * 100f) / 100f;
            if (value >= 0.7f && value < 1.07f)
            {
                readSpeedText.text = "S";
            }
            else if (value >= 1.07f && value < 1.44)
            {
                readSpeedText.text = "N";
            }
            else
            {
                readSpeedText.text = "F";
            }
        }

        public void MagnifyText(Slider sl, Toggle tg)
        {
            // Takes effect only while magnify is on; switching magnify on does not apply the
            // slider until it moves, and switching it off does not restore the old size.
            if (tg.isOn)
            {
                // This local shadows the magnifyText field and refers to the first Text under
                // sidePanel's first child. The cast to int truncates, so 24.8 becomes 24.
                Text magnifyText = sidePanel.transform.GetChild(0).GetComponentInChildren<Text>();
                magnifyText.resizeTextMaxSize = (int)sl.value;
            }
        }

        public void MagnifyEnable(Toggle tg)
        {
            if (tg.isOn)
            {
                if (!Constant.Instant.playerData.GetTutorial(5))
                {
                    if (OnMagnifyTuts != null)
                    {
                        OnMagnifyTuts.Invoke(5);
                    }
                }
                isMagnifyIsEnable = true;
                magnifyText.text = "ON";
            }
            else
            {
                isMagnifyIsEnable = false;
                magnifyText.text = "OFF";
            }
        }


        /// <summary>
        /// Method for Populating List in Notification panel
        /// </summary>
        public void PopulateNotificatioList()
        {
            // Stops speech before the panel opens. The synotixPrefabs item is added to parentPos
            // whether or not the device is online.
            playToggle.isOn = false;
            // Added before the request starts, so among the new children of parentPos this item
            // comes before the notification rows. DestroyNitification removes it along with them.
            GameObject notify = Instantiate(synotixPrefabs);
            notify.transform.SetParent(parentPos);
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

        /// <summary>
        /// Get Notification Form Server
        /// </summary>
        IEnumerator GetDeviceNotification()
        {
            // The panel opens before the request. CheckNotification fills rows only while the
            // panel is active, so closing it before the reply arrives leaves it empty.
            notificationPanel.SetActive(true);
            LoaderTrack(true, notifyParent);
            WWWForm formVal = new WWWForm();
            Debug.Log("Device ID: " + SystemInfo.deviceUniqueIdentifier);
            formVal.AddField("device_id", SystemInfo.deviceUniqueIdentifier);

            rawData = formVal.data;

            // Passing post data makes this a POST carrying the Header entries. Yielding the WWW
            // object suspends the coroutine until the request completes.
            WWW data = new WWW(Constant.Instant.GetDeviceNotification, rawData, Header);
            yield return data;

            if (string.IsNullOrEmpty(data.error))
            {
                OnNotificationReceived(data.text);
            }
            else
            {
                // On failure only the loader is removed; the panel stays open with no rows and no
                // toast.
                print("Failure...!!!:" + data.error);
                LoaderTrack(false, notifyParent);
            }
        }

        /// <summary>
        /// Once Notification received Parse Json Data
        /// </summary>
        private void OnNotificationReceived(string data)
        {
            //Parse json to Objects
            Constant.Instant.noitifyList.Clear();
            // response_code is compared as text, so both a JSON string and a JSON number 200
            // become "200" through ToString.
            JsonData notifyData = JsonMapper.ToObject(data);

            string responseCode = notifyData["response_code"].ToString();
            if (responseCode.Equals("200"))
            {
                LoaderTrack(false, notifyParent);
                for (int i = 0; i < notifyData["response_data"].Count; i++)
                {
                    Notifications item = new Notifications();
                    item.GetNotificationDetails(notifyData["response_data"][i]);
                    Constant.Instant.noitifyList.Add(item);

                    // The count is set only while it is still 0, and only the first iteration can
                    // change it. For example, with a stored 0 and 3 items it becomes 3, and later
                    // fetches returning 5 leave it at 3. An empty response_data leaves it
                    // unchanged.
                    if(Constant.Instant.notificationCount == 0)
                    {
                        Constant.Instant.notificationCount = notifyData["response_data"].Count;
                    }
                }

                CheckNotification();
            }
            else
            {
                LoaderTrack(false, notifyParent);
                Toast.MakeText("No Notifications", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Check notification count
        /// </summary>
        private void CheckNotification() {
            // Rows are created only if the panel is still open when the reply is parsed.
            if (notificationPanel.activeSelf)
            {
                if (Constant.Instant.noitifyList.Count > 0)
                {
                    for (int i = 0; i < Constant.Instant.noitifyList.Count; i++)
                    {
                        GameObject notify = Instantiate(notificationPrefab);
                        notify.transform.SetParent(parentPos);
                        notify.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                        // Passes the entry's index i as the last argument, alongside its id, date,
                        // text, zip name and chapter id.
                        notify.GetComponent<Controller.InsertNotification>().InsertValue(Constant.Instant.noitifyList[i].notificationID,
                                                                                       Constant.Instant.noitifyList[i].notificationDate,
                                                                                       Constant.Instant.noitifyList[i].notificationText,
                                                                                       Constant.Instant.noitifyList[i].chapterZipName,
                                                                                       Constant.Instant.noitifyList[i].chapterID,i);
                    }
                }
                else
                {
                    Toast.MakeText("No Notification", Toast.Position.BottomCenter);
                    Debug.Log("Notification List is Empty");
                }

            }
        }

        /// <summary>
        /// Loader track
        /// </summary>
        public void LoaderTrack(bool isLoad, Transform parentPos)
        {
            // The parameter shadows the parentPos field. Each call with true replaces the loader
            // reference, and a call with false destroys only the loader it currently holds.
            if (isLoad)
            {
                loader = Instantiate(loaderPrefab);
                loader.transform.SetParent(parentPos);
                loader.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                loader.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Destroy(loader);
            }
        }

        /// <summary>
        /// Destroy Notification Transform Prefab
        /// </summary>
        private void DestroyNitification()
        {
            // Destroys every child of parentPos, both the notification rows and the item added in
            // PopulateNotificatioList. Unity defers the destruction to the end of the frame.
            foreach (Transform child in parentPos)
            {
                GameObject.Destroy(child.gameObject);
            }

            // The label shows the stored count, which the fetch sets only while it is 0.
            notificationText.text = Constant.Instant.notificationCount.ToString();
        }
    }
}
