/*
 * Shows a translation string in its assigned UI text when InsertValue is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Controller {
    public class InsertMeaning : MonoBehaviour {

        public Text translateMeaning;

        private void Start () {

        }
        
        private void Update () {

        }

        public void InsertValue(string translateWord)
        {
            translateMeaning.text = translateWord;
        }
    }
}
