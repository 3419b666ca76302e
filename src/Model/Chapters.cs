/*
 * One chapter, filled from a LitJson object. ParseChapterDetails copies six values by key, each
 * converted with ToString; zipfilename is not set by parsing. ClassInfo creates one Chapters for
 * each element of its chapter array.
 */
using LitJson;
using UnityEngine;

namespace Model
{
    [System.Serializable]
    public class Chapters : BaseModel
    {
        public string chapterId;
        public string chapterName;
        public string title;
        public string desc;
        public string downloadLink;
        public string chapterJsonFileName;
        public string zipfilename;

        public void ParseChapterDetails(JsonData chapterInfo)
        {
            chapterId = chapterInfo["chapter_id"].ToString();
            chapterName = chapterInfo["chapter_name"].ToString();
            title = chapterInfo["chapter_title"].ToString();
            desc = chapterInfo["chapter_desp"].ToString();
            downloadLink = chapterInfo["chapter_link"].ToString();
            chapterJsonFileName = chapterInfo["chapter_json_file_name"].ToString();
        }
    }
}
