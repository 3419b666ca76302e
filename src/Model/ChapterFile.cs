/*
 * Serializable shape of a chapter file: an array of pages, each holding a header and a description
 * string.
 */
using UnityEngine;

namespace Model
{
    [System.Serializable]
    public class ChapterFile
    {
        public myPage[] pages;

        [System.Serializable]
        public struct  myPage
        {
            public string header;
            public string description;            
        }
    }
}
