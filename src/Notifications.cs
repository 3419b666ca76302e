/*
 * One notification, parsed from a JSON object. GetNotificationDetails copies five values by key as
 * strings. UIManager builds one per element of response_data and passes these fields, plus the
 * index, to each row it creates.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class Notifications
{
    public string notificationID;
    public string notificationText;
    public string notificationDate;
    public string chapterZipName;
    public string chapterID;

    public void GetNotificationDetails(JsonData notificationInfo)
    {
        notificationID = notificationInfo["notification_id"].ToString();
        notificationText = notificationInfo["notification_text"].ToString();
        notificationDate = notificationInfo["create_date"].ToString();
        chapterZipName = notificationInfo["chapter_zip_name"].ToString();
        chapterID = notificationInfo["chapter_id"].ToString();
    }
}
