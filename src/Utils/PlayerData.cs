/*
 * Keeps a player's last course and class values, a first-user flag and one shown flag per
 * tutorial, and stores them in a small binary file. Save writes the fields in a fixed order and
 * Load reads them back in that same order, so the two must change together; a null tutorial array
 * is written as count -1 and read back as null.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    [Serializable]
    public class PlayerData
    {
        int lastCourseSaveValue;
        int lastClassSaveValue;
        bool firstUser;
        bool[] tutorial;

        /// <summary>
        /// max sets the number of tutorial slots; valid indices for SetTutorial and GetTutorial are
        /// 0 to max-1.
        /// </summary>
        public PlayerData(int max)
        {
            tutorial = new bool[max];
        }

        public void SetCourse(int CourseSaveValue)
        {
            lastCourseSaveValue = CourseSaveValue;
        }

        public void SetClass(int ClassSaveValue)
        {
            lastClassSaveValue = ClassSaveValue;
        }

        public void SetFirstUser(bool isFirstUser)
        {
            firstUser = isFirstUser;
        }

        public bool GetFirstUser()
        {
            return firstUser;
        }

        public void SetTutorial(int tutsNo, bool isShown)
        {
            tutorial[tutsNo] = isShown;
        }

        public int GetCourse()
        {
            return lastCourseSaveValue;
        }

        public int GetClass()
        {
            return lastClassSaveValue;
        }

        public bool GetTutorial(int tutsNo)
        {
            return tutorial[tutsNo];
        }

        public void ResetArray()
        {
                for (var i = 0; i < tutorial.Length; i++)
                {
                    tutorial[i] = false;
                }
                // Persists right away to PlayerInfo.dat, the same file the splash scene loads at
                // startup.
                Save(Application.persistentDataPath + "/PlayerInfo.dat");
        }

        public void Save(string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(lastCourseSaveValue);
                writer.Write(lastClassSaveValue);
                writer.Write(firstUser);
                // With three tutorials the file is 4+4+1+4+3 = 16 bytes: two Int32 values, one
                // bool byte, the Int32 count and one byte per flag.
                writer.Write(tutorial == null ? -1 : tutorial.Length);
                if (tutorial != null)
                {
                    foreach (bool shown in tutorial)
                    {
                        writer.Write(shown);
                    }
                }
            }
        }

        public static PlayerData Load(string path)
        {
            // FileMode.Open throws if the file is missing, and a file shorter than the layout Save
            // writes ends in an EndOfStreamException.
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                int course = reader.ReadInt32();
                int classValue = reader.ReadInt32();
                bool firstUser = reader.ReadBoolean();
                int count = reader.ReadInt32();

                // A negative count still builds a zero-length array first; it is then replaced by
                // null below, so a saved null comes back as null.
                PlayerData data = new PlayerData(count < 0 ? 0 : count);
                data.lastCourseSaveValue = course;
                data.lastClassSaveValue = classValue;
                data.firstUser = firstUser;
                if (count < 0)
                {
                    data.tutorial = null;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        data.tutorial[i] = reader.ReadBoolean();
                    }
                }
                return data;
            }
        }
    }
}
