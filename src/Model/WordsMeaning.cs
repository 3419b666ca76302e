/*
 * An English word paired with its meaning. The two-argument constructor leaves ID at 0 and Status
 * null. The values are auto-properties, which Unity's serializer does not store despite
 * [Serializable].
 */
using System;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class WordsMeaning {
        public WordsMeaning(string english, string meaning) {
            this.English = english;
            this.Meaning = meaning;
        }

        public WordsMeaning(int id, string english, string meaning, string status) {
            this.ID = id;
            this.English = english;
            this.Meaning = meaning;
            this.Status = status;
        }

        public int ID { get; set; }
        public string English { get; set; }
        public string Meaning { get; set; }
        public string Status { get; set; }
    }
}
