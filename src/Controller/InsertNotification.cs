/*
 * Drives one notification row about an updated chapter. A canvas clear event runs
 * DeleteNotification, which posts the notification id to the delete endpoint with the API header.
 * On a 200 response it fetches the master content again, saves it as MasterIndex.json, deletes the
 * chapter's local zip, drops the chapter from the recently used list and file, lowers the
 * notification count and destroys the row. A spinner parented under the Notification View object
 * shows while requests run and is removed when each request ends. The recently used removal is
 * broadcast by chapter id so matching chapter rows destroy themselves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ConstantValue;
using Manager;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Model;
using LitJson;

namespace Controller {
    public class InsertNotification : MonoBehaviour {
        public Text date, content;
        private string notificationID, chapterID, chapterLocalZipName;
        private int prefabid;
        public GameObject loaderPrefab;
        private GameObject loader;
        private Transform viewParent;

        public delegate void DeleteRecentlyUsedChapter(string chapID);
        public static event DeleteRecentlyUsedChapter OnDeleteRecentlyUsedChap;

        private string updateURL;
        byte[] rawData;
        public Constant constant;
        /// <summary>
        /// Request headers for both calls; Start adds the API key, so a delete needs Start to have
        /// run.
        /// </summary>
        public Dictionary<string, string> Header = new Dictionary<string, string>();

        private void OnEnable()
        {
            CanvasManager.OnClearNotificationList += DeleteListItem;
        }

        private void OnDisable()
        {
            CanvasManager.OnClearNotificationList -= DeleteListItem;
        }

        /// <summary>
        /// Fills the auth header and finds the view that parents the loader; GameObject.Find only
        /// finds an active object with that name.
        /// </summary>
        private void Start()
        {
            constant = new Constant();
            Header.Add(Constant.Instant.API_Auth, Constant.Instant.API_Key);

            viewParent = GameObject.Find("Notification View").transform;
        }

        /// <summary>
        /// chapZipName names the local zip to delete; chapID matches recent entries and chapter
        /// rows.
        /// </summary>
        public void InsertValue(string noticeID, string Date, string Content, string chapZipName, string chapID, int prefabID)
        {
            date.text = Date;
            content.text = Content;
            chapterLocalZipName = chapZipName;
            prefabid = prefabID;
            notificationID = noticeID;
            chapterID = chapID;
        }

        /// <summary>
        /// Deleting the zip makes the chapter rows treat the chapter as not downloaded at their
        /// next file check.
        /// </summary>
        public void DownloadUpdate()
        {
            if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + chapterLocalZipName + ".zip"))
            {
                File.Delete(Application.persistentDataPath + Constant.Instant.BasePath + chapterLocalZipName + ".zip");
                Toast.MakeText("Download File Again", Toast.Position.BottomCenter);
            }
            else
            {
                Toast.MakeText("File Not Found", Toast.Position.BottomCenter);
            }
        }


        public void DeleteListItem()
        {
            // Every enabled notification row receives the clear event and deletes its own id; the
            // coroutine is started by its name.
            StartCoroutine("DeleteNotification");
        }

        private IEnumerator DeleteNotification()
        {
            LoaderTrack(true, viewParent);
            WWWForm postForm = new WWWForm();

            Debug.Log("Ready to Delete NID: " + notificationID);
            // The id travels as a form field; postForm.data is the encoded body, and supplying a
            // body makes WWW send a POST.
            postForm.AddField("notification_id", notificationID);
            rawData = postForm.data;
            Debug.Log("Set NID: " + notificationID);
            WWW www = new WWW(Constant.Instant.DeleteDeviceNotification, rawData, Header);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                OnNotificationListDataReceived(www.text);
            }
            else
            {
                print("Failure...!!!:" + www.error);
                LoaderTrack(false, viewParent);
            }
        }

        /// <summary>
        /// Reads response_code from the JSON body and continues only on the string 200; any other
        /// code ends with an error toast.
        /// </summary>
        private void OnNotificationListDataReceived(string data)
        {
            
            JsonData jData = JsonMapper.ToObject(data);
            string respCode = jData["response_code"].ToString();
            if (respCode.Equals("200"))
            {

                StartCoroutine("FetchAndReloadMasterData");
                
            }
            else
            {
                LoaderTrack(false, viewParent);
                Toast.MakeText("Delete Error", Toast.Position.BottomCenter);
            }
        }

        private IEnumerator FetchAndReloadMasterData()
        {
            // A null body makes this WWW call a GET that still carries the auth header.
            rawData = null;

            WWW www = new WWW(Constant.Instant.Fetch_Content, rawData, Header);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                // The master index is saved before the zip and recent entry are removed; Destroy
                // takes effect at the end of the frame, so the toast and loader cleanup after it
                // still run.
                CreateAndSaveFile(Application.persistentDataPath + Constant.Instant.MasterRecordPath,
                    "MasterIndex", ".json", www.text);
                DeleteRespectiveZipFileOnUpdate();
                DeleteRespectiveRecentChapter();
                // The count never goes below zero here.
                if(Constant.Instant.notificationCount > 0)
                    Constant.Instant.notificationCount--;
                Destroy(this.gameObject);
                Toast.MakeText("Update Data Successfully", Toast.Position.BottomCenter);
                LoaderTrack(false, viewParent);
            }
            else
            {
                LoaderTrack(false, viewParent);
                print("Failure...!!!:" + www.error);
            }
        }

        /// <summary>
        /// The same deletion as DownloadUpdate, run as one step of the update sequence.
        /// </summary>
        public void DeleteRespectiveZipFileOnUpdate()
        {
            if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + chapterLocalZipName + ".zip"))
            {
                File.Delete(Application.persistentDataPath + Constant.Instant.BasePath + chapterLocalZipName + ".zip");
                Toast.MakeText("Download File Again", Toast.Position.BottomCenter);
            }
            else
            {
                Toast.MakeText("File Not Found", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Reads the recent list from disk rather than from memory, removes entries with this
        /// chapter id, and stores the result in both the shared list and the file; an empty list on
        /// disk leaves everything unchanged.
        /// </summary>
        public void DeleteRespectiveRecentChapter()
        {
            List<Chapters> cdRecently = new List<Chapters>();
            if (File.Exists(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "RecentlyUsed.json"))
            {
                // LoadJsonItem returns the text of the last .json or .txt file found in the recent
                // record folder.
                string masterJSON = LoadJsonItem(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "/");
               cdRecently = JsonMapper.ToObject<List<Chapters>>(masterJSON);
                if (cdRecently.Count > 0)
                {
                    for (int i = 0; i < cdRecently.Count; i++)
                    {
                        if (cdRecently[i].chapterId == chapterID)
                        {
                            cdRecently.RemoveAt(i);
                        }
                    }

                    Debug.Log(cdRecently.Count);
                    Constant.Instant.recentlyUsedDataList = cdRecently;
                    WriteRecentlyUsedAsJson(cdRecently);
                    // Recently used rows of this chapter remove themselves.
                    if (OnDeleteRecentlyUsedChap != null)
                        OnDeleteRecentlyUsedChap(chapterID);
                }
            }
        }

        /// <summary>
        /// Builds the same hand-made array as the chapter row's writer, but an empty list deletes
        /// RecentlyUsed.json instead.
        /// </summary>
        private void WriteRecentlyUsedAsJson(System.Collections.Generic.List<Model.Chapters> chapterList)
        {
            string items = string.Empty;
            if (chapterList.Count > 0)
            {
                for (int i = 0; i < chapterList.Count; i++)
                {
                    string str = JsonUtility.ToJson(chapterList[i]);
                    items += str + ",";
                }

                if (items.EndsWith(","))
                {
                    items = items.Remove(items.LastIndexOf(","));
                    items = "[" + items + "]";

                    CreateAndSaveFile(Application.persistentDataPath + Constant.Instant.RecentRecordPath,
                        "RecentlyUsed", ".json", items);
                }

            }
            else {
                if (File.Exists(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "RecentlyUsed.json"))
                {
                    File.Delete(Application.persistentDataPath + Constant.Instant.RecentRecordPath + "RecentlyUsed.json");
                }
            }
        }

        

        /// <summary>
        /// Joins the parts directly, so pathToSave must end with a separator; the folder is created
        /// first when needed. Example: a folder path ending in a slash, MasterIndex and .json give
        /// MasterIndex.json inside that folder.
        /// </summary>
        public static void CreateAndSaveFile(string pathToSave, string fileName, string fileExtension, string dataToWrite)
        {
            if (!Directory.Exists(pathToSave))
            {
                Directory.CreateDirectory(pathToSave);
                if (!File.Exists(pathToSave + fileName + fileExtension))
                    File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
            }
            else
            {
                File.WriteAllText(pathToSave + fileName + fileExtension, dataToWrite);
            }
        }

        /// <summary>
        /// Returns the text of the last file ending in .json or .txt, in directory order.
        /// </summary>
        private string LoadJsonItem(string path)
        {
            string[] files = Directory.GetFiles(path, "*.*");

            string finalString = string.Empty;
            foreach (string _file in files)
            {
                if (Regex.IsMatch(_file, "\\.json$|\\.txt$"))
                {
                    finalString = File.ReadAllText(_file);
                }
            }
            return finalString;
        }

        /// <summary>
        /// SetParent keeps the world position by default, so scale and local position are reset
        /// afterwards to centre the spinner at unit scale; hiding destroys the spinner this row
        /// last created.
        /// </summary>
        public void LoaderTrack(bool isLoad, Transform parentPos)
        {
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
    }
}
