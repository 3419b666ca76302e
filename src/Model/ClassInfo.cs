/*
 * One class, parsed from JSON. It reads the id and name, then builds a Chapters for each element
 * of the chapter array and appends it to the existing list, so parsing twice duplicates the
 * chapters.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
    [System.Serializable]
    public class ClassInfo : BaseModel
    {
        public string classID;
        public string className;
        public List<Chapters> chapter = new List<Chapters>();

        public void ParseClassDetails(JsonData classInfo)
        {
            classID = classInfo["class_id"].ToString();
            className = classInfo["class_name"].ToString();
            for(int i=0 ; i<classInfo["chapter"].Count ; i++)
            {
                Chapters chapter = new Chapters();
                chapter.ParseChapterDetails(classInfo["chapter"][i]);
                this.chapter.Add(chapter);
            }
        }
    }
}
