/*
 * Looks up English words in a bundled SQLite file and shows the results as UI rows for two
 * searches: an English-to-Bengali translation (table words) and an English-to-English dictionary
 * (table entries). Each input field's change listener runs a display method. That method scrolls
 * its list to the top, destroys the old rows, runs a parameterized query into the shared words
 * buffer, then creates one prefab row per result. Awake sets the file name and Start builds the
 * connection string, so queries can only run once Start has finished.
 */
using UnityEngine;
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine.UI;
using Model;
using Controller;

namespace Manager
{
    public class DictionaryManager : MonoBehaviour
    {
        private string connectionString;
        private string databaseName;
        /// <summary>
        /// Shared result buffer: each Get method clears and refills it, and the Display method that
        /// called it reads it straight away.
        /// </summary>
        private List<WordsMeaning> words;
        /// <summary>
        /// Row objects currently on screen for each panel, kept so ClearList can destroy them
        /// before the next search.
        /// </summary>
        private List<GameObject> translateList, dictionaryList;

        public GameObject clearBtn;
        public GameObject translatePrefabs, dictionaryPrefabs;
        public Transform tranlatePrefabParents, dictionaryPrefabParents;
        public InputField tranlateInputField, dictionaryInputField;

        private UIManager _uiCtrl;

        /// <summary>
        /// Caches the UIManager found by the scene search; while none is found, every read searches
        /// the scene again.
        /// </summary>
        public UIManager uiCtrl{
            get { 
                if(_uiCtrl == null){
                    _uiCtrl = FindObjectOfType<UIManager>();
                }
                return _uiCtrl; 
            }
        }

        void Awake()
        {
            databaseName = "dictionary_words_mod.sqlite";

        }

        void Start()
        {
            words = new List<WordsMeaning>();
            translateList = new List<GameObject>();
            dictionaryList = new List<GameObject>();

            clearBtn.SetActive(false);

            LoadDataBase(databaseName);

            // Every change, including an empty string, runs a translation query and rebuilds the
            // list.
            tranlateInputField.onValueChanged.AddListener(_=>{ 

                DisplayTranslate(tranlateInputField.text); 
            });


            dictionaryInputField.onValueChanged.AddListener(_=>{ 

                // Empty text only hides the clear button: no query runs and the current rows stay.
                if(dictionaryInputField.text.Equals(string.Empty)){
                    clearBtn.SetActive(false);
                }else{
                    clearBtn.SetActive(true);
                    DisplayDictionary(dictionaryInputField.text); 
                }
            });
        }

        void LoadDataBase(string dbNme)
        {
            
            // Builds a file URI under Application.dataPath/StreamingAssets; Unity runs Awake
            // before Start, so databaseName is already set here.
            connectionString = "URI=file:" + Application.dataPath + "/StreamingAssets/" + dbNme;
        }

        private void GetEngToBengWordsMeaning(string englishWord)
        {
            
            words.Clear();

            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();

                using (IDbCommand dbcmd = dbconn.CreateCommand())
                {
                    string sqlQuery = "SELECT  * "
                        + "FROM words "
                        + "WHERE en_word = @word COLLATE NOCASE";

                    dbcmd.CommandText = sqlQuery;
                    IDbDataParameter wordParam = dbcmd.CreateParameter();
                    wordParam.ParameterName = "@word";
                    wordParam.Value = englishWord;
                    dbcmd.Parameters.Add(wordParam);
                    using (IDataReader reader = dbcmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals refer to the table's column order under SELECT *, with
                            // column 1 as the word and column 2 as the meaning.
                            string word =  reader.GetString(1);
                            string meaning = reader.GetString(2);
                            words.Add(new WordsMeaning(word,meaning));
                        }
                        reader.Close();
                    }
                }
                dbconn.Close();
            }
        }

        private void GetEngToEngWordsMeaning(string englishWord){
            
            words.Clear();

            using (IDbConnection dbconn = new SqliteConnection(connectionString))
            {
                dbconn.Open();

                using (IDbCommand dbcmd = dbconn.CreateCommand())
                {
                    string sqlQuery = "SELECT * "
                        + "FROM entries "
                        + "WHERE word = @word";

                    dbcmd.CommandText = sqlQuery;
                    IDbDataParameter wordParam = dbcmd.CreateParameter();
                    wordParam.ParameterName = "@word";
                    wordParam.Value = englishWord;
                    dbcmd.Parameters.Add(wordParam);
                    using (IDataReader reader = dbcmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string word = reader.GetString(1);
                            // Column 3 of entries holds the definition text.
                            string meaning = reader.GetString(3);
                            // Removes literal backslash-n, backslash-t and backslash-r sequences,
                            // double hyphens and the three-character text ' ' from the stored
                            // definition.
                            string cleanMeaning = System.Text.RegularExpressions.Regex.Replace(meaning, "\\\\n|\\\\t|\\\\r|--|' '", string.Empty);
                            words.Add(new WordsMeaning(word,cleanMeaning));
                        }
                        reader.Close();
                    }
                }
                dbconn.Close();
            }
        }


        public void ClearSearchField()
        {
            dictionaryInputField.text = string.Empty;
            ClearList(dictionaryList);
        }

        public void PasteWord()
        {
            string pasteTxt = UniClipboard.GetText();

            // An empty clipboard leaves the field unchanged and only shows a toast.
            if(pasteTxt.Equals(string.Empty)){

                Toast.MakeText("No Such Word Found", Toast.Position.BottomCenter);
            }else{

                // Setting the text fires the field's onValueChanged listener, which runs the
                // dictionary search.
                dictionaryInputField.text = pasteTxt;
                Toast.MakeText("Paste word: "+pasteTxt, Toast.Position.BottomCenter);
            }
        }

        void DisplayTranslate(string englishWord){

            // Assumes the row container's parent holds the ScrollRect; 1 scrolls the list to the
            // top.
            tranlatePrefabParents.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition=1;

            ClearList(translateList);

            GetEngToBengWordsMeaning(englishWord);

            for(int v=0; v < words.Count;v++)
            { 
                GameObject wPrefabs = Instantiate(translatePrefabs);

                WordsMeaning dbWord = words[v];
                wPrefabs.GetComponent<InsertMeaning>().InsertValue(dbWord.Meaning);
                wPrefabs.transform.SetParent(tranlatePrefabParents);
                // SetParent keeps the world scale by default, so the local scale is reset to 1 to
                // match the container.
                wPrefabs.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

                translateList.Add(wPrefabs);
            }
        }

        void DisplayDictionary(string englishWord){

            dictionaryPrefabParents.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition=1;

            ClearList(dictionaryList);

            // Example: "hELLO wORLD" is lowercased to "hello world" and becomes "Hello World";
            // each word is capitalized, not only the first.
            string FSWordUpper = FirstCharToUpper(englishWord);

            GetEngToEngWordsMeaning(FSWordUpper);

            for(int v=0; v < words.Count;v++)
            { 
                GameObject wPrefabs = Instantiate(dictionaryPrefabs);

                WordsMeaning dbWord = words[v];

                wPrefabs.GetComponent<InsertMeaning>().InsertValue(dbWord.Meaning);

                wPrefabs.transform.SetParent(dictionaryPrefabParents);
                wPrefabs.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

                dictionaryList.Add(wPrefabs);
            }
        }

        void ClearList(List<GameObject> GList)
        {
                foreach (var item in GList)
                {
                    // Destroy is deferred to the end of the frame, but the list is emptied at
                    // once, so new rows never mix with old references.
                    Destroy(item);
                }

                GList.Clear();
        }

        private string FirstCharToUpper(string input)
        {
            // Uses the device's current culture, so casing rules can differ by locale.
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
        }

    }
    
}
