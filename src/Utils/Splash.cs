/*
 * Runs the startup scene: Awake makes sure a player data file exists, loads it into
 * Constant.Instant and starts waiting for text-to-speech voices. When online and the first-user
 * flag is still false, Awake also registers the device and Start downloads the master index JSON,
 * saves it and opens Home; otherwise the splash image fades to full opacity over about two seconds
 * before Home loads. The saved first-user flag decides which path later launches take, and every
 * request carries the API header from the shared dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ConstantValue;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Crosstales.RTVoice;


namespace Utils
{
    public class Splash : MonoBehaviour
    {
        [SerializeField]
        public Image splashScreen;

        [SerializeField]
        public Text title;

        float time = 2f;

        /// <summary>
        /// Request body shared by the coroutines; each one assigns it just before building its own
        /// request.
        /// </summary>
        byte[] rawData;

        public Constant constant;

        public Dictionary<string, string> header = new Dictionary<string, string>();

        int FastUser = 0;

        private void Awake()
        {
            constant = new Constant();

            // Every request in this class sends this single header, taken from Constant.Instant.
            header.Add(Constant.Instant.API_Auth, Constant.Instant.API_Key);

            // On a first run, a default file with course and class 0 is written from the current
            // in-memory data, so the Load below always finds a file.
            if (!File.Exists(Application.persistentDataPath + "/PlayerInfo.dat"))
            {
                Constant.Instant.playerData.SetCourse(0);
                Constant.Instant.playerData.SetClass(0);

                Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
            }

            Constant.Instant.playerData = PlayerData.Load(Application.persistentDataPath + "/PlayerInfo.dat");

            // The first-user flag is set once the index has been downloaded, by FetchMasterData or
            // by a registration that ends after it; after that neither runs on later launches.
            if (Application.internetReachability != NetworkReachability.NotReachable && !Constant.Instant.playerData.GetFirstUser())
            {
                StartCoroutine("SendDeviceInfo");
            }

            StartCoroutine("InitSpeechEngine");
            
        }

        // Use this for initialization
        void Start()
        {
            // Awake has already loaded the player data, so the first-user flag read here comes
            // from the file.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {

                if (!Constant.Instant.playerData.GetFirstUser())
                {

                    StartCoroutine("FetchMasterData");

                }
                else
                {
                    StartCoroutine("SplashScreen");
                }

            }
            else
            {
                StartCoroutine("SplashScreen");
            } 

            Speaker.SpeakNative("Welcome to English Course Tutor", Speaker.VoiceForCulture("en-IN"));
        }

        IEnumerator InitSpeechEngine()
        {
            print("Speech Engine Not Ready Please Wait...");

            // Each WaitWhile re-checks its condition every frame; the toast appears only after the
            // engine, an en-IN voice and the named voice are all available, in that order.
            yield return new WaitWhile(() => !Speaker.isTTSAvailable);

            print("Found Speech Engine Wait...");

            yield return new WaitWhile(() => !Speaker.isVoiceForCultureAvailable("en-IN"));

            print("Found Indian Voice Wait...");

            yield return new WaitWhile(() => !Speaker.isVoiceForNameAvailable("Microsoft Server Speech Text to Speech Voice (en-IN, Heera)"));


            Toast.MakeText("Readying Speech Engine", Toast.Position.BottomCenter);
        }

        /// <summary>
        /// Posts the device id and passes the response text to OnCRUDStatus; a network error is
        /// only printed.
        /// </summary>
        IEnumerator CheckMasterDataCRUD()
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("device_id", SystemInfo.deviceUniqueIdentifier);

            rawData = wwwForm.data;

            WWW webReq = new WWW(Constant.Instant.CheckMasterDataUpdateOrNot, rawData, header);

            yield return webReq;

            if (string.IsNullOrEmpty(webReq.error))
            {

                OnCRUDStatus(webReq.text);
            }
            else
                print("Failure...!!!:" + webReq.error);
        }

        IEnumerator FetchMasterData()
        {
            title.text = "Configuring for the first time...please be patient";

            rawData = null;

            WWW webReq = new WWW(Constant.Instant.Fetch_Content, rawData, header);

            yield return webReq;

            if (string.IsNullOrEmpty(webReq.error))
            {
                // The file path is built by plain concatenation here and again in OnCRUDStatus and
                // SendDeviceInfo, so MasterRecordPath must carry its own trailing separator and
                // all three must stay in step.
                CreateAndSaveFile(Application.persistentDataPath + Constant.Instant.MasterRecordPath, "MasterIndex", ".json", webReq.text);

                if (!Constant.Instant.playerData.GetFirstUser())
                {
                    Constant.Instant.playerData.SetFirstUser(true);
                    Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                }

                title.text = string.Empty;
            }
            else
                print("Failure...!!!:" + webReq.error);

            // The request is already finished after the yield above, so Home loads at once,
            // whether or not the download succeeded.
            yield return new WaitUntil(() => webReq.isDone);

            
            SceneManager.LoadScene("Home");
        }

        public void OnCRUDStatus(string data)
        {
            // Expects an object with response_code and response_data; for example
            // {"response_code":200,"response_data":"1"} leads to a fresh download, while any code
            // other than 200 loads no scene at all.
            JsonData getResponseCode = LitJson.JsonMapper.ToObject(data);

            string rCode = getResponseCode["response_code"].ToString();

            if (rCode.Equals("200"))
            {
                Debug.Log("Response_Data: " + getResponseCode["response_data"].ToString());

                string responseData = getResponseCode["response_data"].ToString();

                if (responseData.Equals("1") || !File.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "MasterIndex.json"))
                {
                    StartCoroutine("FetchMasterData");
                }
                else
                    SceneManager.LoadScene("Home");
            }
        }

        IEnumerator SplashScreen()
        {
            yield return new WaitForSeconds(.3f);

            float startAlfa = splashScreen.color.a;
            // A rate of 0.5 means progress reaches 1 after about 2 s; from a starting alpha of
            // 0.2, one second in gives Lerp(0.2, 1, 0.5) = 0.6.
            float rate = 1.0f / 2f;//fadeoutTime  
            float progress = 0.0f;
            while (progress < 1)
            {
                Color tmpColor = splashScreen.color;
                splashScreen.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, Mathf.Lerp(startAlfa, 1, progress));
                progress += rate * Time.deltaTime;
                yield return null;
            }



            SceneManager.LoadScene("Home");
        }

        IEnumerator SendDeviceInfo()
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
            wwwForm.AddField("device_token", string.Empty);
            wwwForm.AddField("device_type", "Desktop");

            rawData = wwwForm.data;

            WWW webReq = new WWW(Constant.Instant.DeviceTokenURL, rawData, header);

            yield return webReq;

            if (string.IsNullOrEmpty(webReq.error))
            {
                // The flag is set here only if the index file already exists; otherwise
                // FetchMasterData sets it after saving the file.
                if (File.Exists(Application.persistentDataPath + Constant.Instant.MasterRecordPath + "MasterIndex.json"))
                {
                    Constant.Instant.playerData.SetFirstUser(true);
                    Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                }
            }
            else
                print("Failure...!!!:" + webReq.error);

        }

        /// <summary>
        /// When the directory has to be created the file cannot exist yet, so it is written; in an
        /// existing directory any earlier file is overwritten.
        /// </summary>
        public static void CreateAndSaveFile(string pathToSave, string fileName, string fileExtension, string dataToWrite)
        {
            if (!Directory.Exists(pathToSave))
            {
                Directory.CreateDirectory(pathToSave);

                if (!File.Exists(pathToSave + fileName + fileExtension))
                {
                    File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
                }
            }
            else
            {
                File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
            }
        }
        /// <summary>
        /// Returns the text of the last .json or .txt file found directly in path, or an empty
        /// string if there is none.
        /// </summary>
        private string LoadJsonItem(string path)
        {

            string[] fileLink = System.IO.Directory.GetFiles(path, "*.*");
            string json = string.Empty;
            // If several .json or .txt files are there, the last one in enumeration order wins.
            foreach (string file in fileLink)
            {
                // The pattern is case-sensitive and tests the end of the full path, so a name such
                // as DATA.JSON is skipped.
                if (Regex.IsMatch(file, "\\.json$|\\.txt$"))
                {
                    json = File.ReadAllText(file);
                }


            }
            return json;
        }
    }
}
