/*
 * One course, and the top of the parse chain Course → ClassInfo → Chapters. It reads the id and
 * name, then appends one ClassInfo per element of the class array; parsing twice duplicates the
 * entries.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
    [System.Serializable]
    public class Course : BaseModel
    {
        public string courseID;
        public string courseName;
        public List<ClassInfo> classDetails = new List<ClassInfo>();

        public void ParseCourse(JsonData courseInfo)
        {
            courseID = courseInfo["course_id"].ToString();
            courseName = courseInfo["course_name"].ToString();
            for (int i = 0; i < courseInfo["class"].Count; i++)
            {
                ClassInfo classInfo = new ClassInfo();
                classInfo.ParseClassDetails(courseInfo["class"][i]);
                this.classDetails.Add(classInfo);
            }
        }
    }
}
