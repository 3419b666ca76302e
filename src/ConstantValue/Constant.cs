/*
 * Holds the API header name, key and endpoint URLs as constants, the relative local folder paths,
 * and mutable state that other classes share. Every value is exposed through instance getters or
 * public fields, and callers reach them through the static Instant rather than the instance they
 * create. The constructor sets Instant only while it is still null, so every later Constant leaves
 * the first one in place. The first instance also owns the notification lists and count, the
 * recently used chapter lists and the PlayerData that UIManager reads tutorial flags from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;
using Utils;

namespace ConstantValue
{
    public class Constant
    {
        #region CONSTANT_VALUE
        //1.To store API-Auth
        //2.To store API_Key value
        //3.To store URL Path
        const string API = "Api-Auth-Key";
        const string KeyValue = "YOUR_API_KEY";
        const string baseURL = "https://learning.example/englishCourse/api/";
        const string getContent = "https://learning.example/englishCourse/api/content/get_all_content";
        const string sendDeviceTokenURL = "https://learning.example/englishCourse/api/auth/device_details";
        const string getDeviceNotification = "https://learning.example/englishCourse/api/notification/device_notification";
        const string deleteDeviceNotification = "https://learning.example/englishCourse/api/notification/delete_notification";
                const string masterDataIsUpdateOrNot = "https://learning.example/englishCourse/api/auth/is_updated";


        //android folder structure
        /*
         *1. To store persistent data path or local device path
         *2. To store base folder
         *3. To store download zip file folder
         *4. To store download file folder
         *5. To store master data folder => dataset to show in course data
         *6. To store recently used data
        */
        static string projectPath = Application.persistentDataPath;
        /// <summary>
        /// Begins and ends with a slash so it can be appended straight to
        /// Application.persistentDataPath, as UIManager does with ZipExportPath. Static
        /// initializers run in textual order, so this must stay above the paths built from it.
        /// </summary>
        static string basePath = "/Synotix Local Data/";
        /// <summary>
        /// Resolves to basePath + "Unzip/"; UIManager deletes this folder recursively when leaving
        /// the scene and when the app quits.
        /// </summary>
        static string zipExportPath = basePath + "Unzip/";
        /// <summary>
        /// Same value as basePath: downloads go into the base folder itself, not into a subfolder.
        /// </summary>
        static string downloadPath = basePath;
        static string masterRecordPath = basePath + "Master Index/";
        static string recentRecordPath = basePath + "Recently Used/";
        #endregion

        /// <summary>
        /// Null until the first Constant is constructed; the constructor never replaces it
        /// afterwards.
        /// </summary>
        public static Constant Instant = null;
        public List<Chapters> recentlyUsedDataList = new List<Chapters>();
        public List<string> lastRecentSaveDataList = new List<string>();

        public string API_Auth { get { return API; } }
        public string API_Key { get { return KeyValue; } }
        public string Base_URL { get { return baseURL; } }
        public string Fetch_Content { get { return getContent; } }
        public string DeviceTokenURL { get { return sendDeviceTokenURL; } }
        public string GetDeviceNotification { get { return getDeviceNotification; } }
        public string DeleteDeviceNotification { get { return deleteDeviceNotification; } }
        public string CheckMasterDataUpdateOrNot { get { return masterDataIsUpdateOrNot; } }
        public string BasePath { get { return basePath; } }
        public string ZipExportPath { get { return zipExportPath; } }
        public string DownloadPath { get { return downloadPath; } }
        public string MasterRecordPath { get { return masterRecordPath; } }
        public string RecentRecordPath { get { return recentRecordPath; } }
        public string zipFileName;        
        public int courseSaveValue;
        public int classSaveValue;
        public float recordTimer;
        public bool isLastSaveVal;
        public bool isFastUsed;
        /// <summary>
        /// UIManager shows this count on its label and fills it from a notification response only
        /// while it is still 0.
        /// </summary>
        public int notificationCount;
        public NotificationData notification;
        public List<NotificationData> notifyDataSet = new List<NotificationData>();
        /// <summary>
        /// Rebuilt by UIManager on each successful notification fetch: it is cleared first, then
        /// gets one entry per element of response_data.
        /// </summary>
        public List<Notifications> noitifyList = new List<Notifications>();
        public PlayerData playerData;

        //Constructor
        public Constant()
        {
            if (Instant == null)
            {
                Instant = this;
            }

            notification = new NotificationData();
            // UIManager reads tutorial flags from this through GetTutorial with indices 4 to 8.
            playerData = new PlayerData(20);
        }

        /// <summary>
        /// Plain holder for one notification. Every property is a string, including IsAnyUpdate, so
        /// callers compare text rather than a bool.
        /// </summary>
        public class NotificationData
        {
            public NotificationData() { }
            public string Content { get; set; }
            public string Date { get; set; }
            public string IsAnyUpdate { get; set; }
            public string UpdateURL { get; set; }
            public string Title { get; set; }
        }

    }
}
