/*
 * Reads a book aloud while highlighting it. At startup it extracts the archive named on the
 * clipboard into the persistent data folder, reads the JSON inside, and builds one UI page per
 * entry under parentPos with text, image and hidden text views. CollectTextViews then gathers the
 * views tagged TextComp into textComp, and that list sets the reading order. UIManager events
 * start, pause, skip forward or skip back, and each one stops or restarts the HighLightingText
 * coroutine, which speaks one sentence or word at a time through Speaker and wraps it in red color
 * tags. The reading position is kept between restarts in textStartIndex, textEndIndex and
 * textCompCount, along with the isPause, isForward and isBackward flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ConstantValue;
using Controller;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Util;
using JetBrains.Annotations;
using LitJson;
using Manager;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utils;

/// <summary>
/// The Inspector fields pagePrefab, mobComponent, mobileViewPort (which holds a ScrollRect),
/// parentPos, forward, backward and MagnifyWord must be assigned before the code that uses them
/// runs.
/// </summary>
public class Parse : MonoBehaviour
{
    public delegate void DisableOrEnablePlayPauseToggle(bool isEnable);

    public delegate void OpenMainTutorial(int index);

    public delegate void ResetPlayButton();

    private readonly string path = "Json/";

    private string description;

    public Button forward;

    private string jsonPath;
    private string loadItem;
    private string loadMyItem;
    private string mainContent;

    private string textToSpeech;
    private Regex validChar;
    /// <summary>
    /// Target for StartScroll. It is set to 1 before each scroll back when reading ends, because a
    /// verticalNormalizedPosition of 1 is the top of a ScrollRect.
    /// </summary>
    private float val = 1;
    /// <summary>
    /// These tags are inserted around the span being spoken. Every insert and remove in
    /// HighLightingText uses their .Length, so the offsets follow if the tag text changes.
    /// </summary>
    private string rtOpenTag = "<color=red>";
    private string rtCloseTag = "</color>";

    [Header("Show Text")]
    public Button backward;

    [SerializeField] private int[] imageIndexPair;

    private int startIndex;

    private int endIndex;

    /// <summary>
    /// The current span, written by HighLightingText each time it picks one and read back into
    /// locals when the coroutine restarts. The indices point into the untagged text of
    /// textComp[textCompCount], and the end is exclusive.
    /// </summary>
    private int textStartIndex;
    private int textEndIndex;
    private int textCompCount;

    /// <summary>
    /// Copies of the span taken by PauseSpeak. The next run uses them to strip the tags that the
    /// stopped run left in the view.
    /// </summary>
    private int lastStartIndex;
    private int lastEndIndex;

    private Model.PageID pid = new Model.PageID();

    /// <summary>
    /// Set to true when Speaker reports that speech has started; nothing in this class clears it.
    /// </summary>
    private bool isSpeakDone;
    private bool isEngineReady;

    /// <summary>
    /// Raised when reading runs past the last text view, after the position has been reset. isPause
    /// is cleared only when a handler is attached.
    /// </summary>
    public static event ResetPlayButton OnResetButton;

    public static event DisableOrEnablePlayPauseToggle OnInterractableToggle;

    /// <summary>
    /// Raised at startup with index 3 when PlayerData.GetTutorial(3) returns false, before setup
    /// waits for the unzip.
    /// </summary>
    public static event OpenMainTutorial OnMainTuts;

    #region ScriptableObject

    public GameObject pagePrefab;
    public GameObject mobComponent;
    public GameObject mobileViewPort;
    public Text MagnifyWord;
    public Text status;
    public Font myFont;
    public Color myColor;
    public Transform parentPos;

    private ParserEngine _parseCtrl;
    /// <summary>
    /// Each accessor in this region finds its object with FindObjectOfType on first use and caches
    /// it. Unity's overloaded null check treats a destroyed object as null, so a destroyed target
    /// causes a fresh search.
    /// </summary>
    public ParserEngine parseCtrl
    {
        get
        {
            if (_parseCtrl == null)
            {
                _parseCtrl = FindObjectOfType<ParserEngine>();
            }
            return _parseCtrl;
        }
    }

    private UIManager _uiCtrl;
    public UIManager uiCtrl
    {
        get
        {
            if (_uiCtrl == null)
            {
                _uiCtrl = FindObjectOfType<UIManager>();
            }
            return _uiCtrl;
        }
    }

    private InsertCategory _categoryCtrl;
    public InsertCategory catCtrl
    {
        get
        {
            if (_categoryCtrl == null)
            {
                _categoryCtrl = FindObjectOfType<InsertCategory>();
            }
            return _categoryCtrl;
        }
    }

    /// <summary>
    /// Taken from mobileViewPort during setup. It must be set before reading reaches the end,
    /// because StartScroll moves it.
    /// </summary>
    private ScrollRect m_ScrollRect;

    #endregion ScriptableObject

    #region Page Configuration
    private List<GameObject> pageList = new List<GameObject>();
    /// <summary>
    /// Every Text tagged TextComp under parentPos, in creation order, including the hidden Inv
    /// views. HighLightingText walks this list by index.
    /// </summary>
    private List<Text> textComp = new List<Text>();

    private List<int> pageCount = new List<int>();

    private List<PageContent> pCon;

    /// <summary>
    /// Parsed pages in JSON order. GetData appends to this list and GetFinalContent reads it.
    /// </summary>
    private List<PageDetails> pageArray = new List<PageDetails>();

    /* Zip File path */
    private string baseZipPath;
    private string exportPath;

    private Sprite spriteFit;

    private string textToHighlight;

    /// <summary>
    /// Requests handled by the next HighLightingText run. PauseSpeak sets isPause, and Forward and
    /// Backward set the other two. Each flag is cleared once a run has acted on it.
    /// </summary>
    private bool isPause;
    private bool isForward;
    private bool isBackward;
    private float ht;

    /// <summary>
    /// Counts the Inv blocks ConfigurePage has seen, across all pages.
    /// </summary>
    private int countInvTag = 0;
    /// <summary>
    /// Shared working copy of the view being highlighted. HighLightingText rebuilds it whenever it
    /// switches views.
    /// </summary>
    private StringBuilder sBuilder;

    #endregion Page Configuration

    #region Start-Update

    /// <summary>
    /// Static events keep a reference to this instance, so OnDisable removes every subscription
    /// made here. Without that, a disabled or destroyed reader would still get start, pause and
    /// skip events.
    /// </summary>
    private void OnEnable()
    {
        UIManager.OnStartSpeak += Speak;
        UIManager.OnStopSpeak += PauseSpeak;
        UIManager.OnBeginForward += ForwardMove;
        UIManager.OnBeginBackward += BackwardMove;
        Speaker.OnSpeakComplete += SpeakComplete;
        Speaker.OnSpeakStart += SpeakStart;
    }

    private void OnDisable()
    {
        UIManager.OnStartSpeak -= Speak;
        UIManager.OnStopSpeak -= PauseSpeak;
        UIManager.OnBeginForward -= ForwardMove;
        UIManager.OnBeginBackward -= BackwardMove;
        Speaker.OnSpeakComplete -= SpeakComplete;
        Speaker.OnSpeakStart -= SpeakStart;
    }

    /// <summary>
    /// Runs before Start, so the two paths and playerData are ready when ConfiguraingPage reads
    /// them.
    /// </summary>
    private void Awake()
    {
        validChar = new Regex(".|!|:");
        baseZipPath = Application.persistentDataPath + Constant.Instant.BasePath;
        exportPath = Application.persistentDataPath + Constant.Instant.ZipExportPath;

        Constant.Instant.playerData =
            PlayerData.Load(Application.persistentDataPath + "/PlayerInfo.dat"); // Load data from PlayerInfo.dat file
    }

    private void Start()
    {
        // Setup runs as a coroutine because it waits frame by frame for the unzip to succeed.
        StartCoroutine("ConfiguraingPage");
    }

    private void Update()
    {
    }

    #endregion Start-Update

    /// <summary>
    /// Builds the reader from a book that is already extracted, with no unzip or wait. It also
    /// fills textToSpeech with the whole book as one string.
    /// </summary>
    private void InitializePageContent()
    {
        jsonPath = exportPath;
        loadItem = LoadJsonItem(jsonPath);
        GetData(loadItem);
        textToSpeech = GetFinalContent();
        m_ScrollRect = mobileViewPort.GetComponent<ScrollRect>();
        CollectTextViews(parentPos, 2);
    }

    /// <summary>
    /// The order here matters. The archive must be extracted before the JSON is read, GetData must
    /// create the views before CollectTextViews can find them, and m_ScrollRect must be set before
    /// reading can reach the end.
    /// </summary>
    private IEnumerator ConfiguraingPage()
    {
        UnzipFile();
        if (!Constant.Instant.playerData.GetTutorial(3))
        {
            if (OnMainTuts != null)
            {
                OnMainTuts(3);
            }
        }
        
        // WaitUntil calls UnzipFile once per frame until it returns true, so setup stalls here
        // until the clipboard names an archive that extracts without an exception. Every call
        // extracts into exportPath again.
        yield return new WaitUntil(()=> UnzipFile());
        // Empties the clipboard once the book is extracted. After this, the clipboard only carries
        // words copied by CopyWord.
        UniClipboard.SetText(string.Empty);
        jsonPath = exportPath;
        loadItem = LoadJsonItem(jsonPath);
        GetData(loadItem);
        m_ScrollRect = mobileViewPort.GetComponent<ScrollRect>();
        CollectTextViews(parentPos, 2);
    }

    /// <summary>
    /// Treats the clipboard text as a file name under baseZipPath; a clipboard holding book.zip
    /// extracts baseZipPath/book.zip into exportPath. Any exception from reading the clipboard or
    /// extracting is caught and returned as false, which ConfiguraingPage treats as a retry on the
    /// next frame.
    /// </summary>
    private bool UnzipFile()
    {
        try
        {
            var zipName = UniClipboard.GetText();
            ZipUtil.Unzip(baseZipPath + "/" + zipName, exportPath);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void SpeakStart(Wrapper wrapper)
    {
        isSpeakDone = true;
    }

    private void SpeakComplete(Wrapper wrapper)
    {
    }

    /// <summary>
    /// Returns null when the folder does not exist, which GetData treats as no book. If several
    /// .json or .txt files are there, the last one in enumeration order wins. Returns empty when
    /// nothing matches, which GetData also treats as no book.
    /// </summary>
    private string LoadJsonItem(string path)
    {
        if (!Directory.Exists(path))
            return null;

        var files = Directory.GetFiles(path, "*.*");
        var content = string.Empty;

        // Only the top level of the folder is searched, and the extension test is case-sensitive,
        // so a file named Book.JSON is skipped.
        foreach (var file in files)
            if (Regex.IsMatch(file, "\\.json$|\\.txt$"))
                content = File.ReadAllText(file);

        return content;
    }

    /// <summary>
    /// Speaks from the saved position and highlights each span as it is spoken.
    /// uiCtrl.isMagnifyIsEnable, read when the coroutine starts, picks sentence mode (split on . :
    /// ! ?) or word mode (split on spaces). For each span it sets the bounds, speaks the cleaned
    /// substring, inserts the tags, waits for speech to end, and removes the tags from sBuilder.
    /// The view keeps its tags until the next span or the end of the view writes sBuilder back.
    /// </summary>
    private IEnumerator HighLightingText()
    {
        // The locals start from the shared position, so a restart after a pause or skip continues
        // where the previous run stopped.
        int textID = textCompCount;
        int WStartIndex = textStartIndex;
        int WEndIndex = textEndIndex;
        float delay = 0.5f;

        #region For Sentences

        if (uiCtrl.isMagnifyIsEnable==false)
        {
            // A paused run was stopped while its span was tagged. Removing the opening tag first
            // moves the closing tag back to the plain end index. For a span 0..20, the opening tag
            // fills 0..10 and the closing tag starts at 31. After the first removal the closing
            // tag starts at 20, which is lastEndIndex.
            if (isPause)
            {
                sBuilder = new StringBuilder(textComp[textCompCount].text);
                if (sBuilder.ToString().Contains(rtOpenTag))
                {
                    sBuilder.Remove(lastStartIndex, rtOpenTag.Length);
                }

                if (sBuilder.ToString().Contains(rtCloseTag))
                {
                    sBuilder.Remove(lastEndIndex, rtCloseTag.Length);
                }
                textComp[textCompCount].text = sBuilder.ToString();
            }

            // A skip stopped the previous run the same way. The locals still equal the span that
            // run tagged, so they locate the tags.
            if (isForward || isBackward)
            {
                sBuilder = new StringBuilder(textComp[textCompCount].text);
                if (sBuilder.ToString().Contains(rtOpenTag))
                {
                    sBuilder.Remove(WStartIndex, rtOpenTag.Length);
                }

                if (sBuilder.ToString().Contains(rtCloseTag))
                {
                    sBuilder.Remove(WEndIndex, rtCloseTag.Length);
                }

                textComp[textCompCount].text = sBuilder.ToString();
            }

            // The outer loop walks the views from textID. The inner loop walks the spans in one
            // view until the end index reaches its length.
            while (textComp.Count > textID)
            {
                textToHighlight = textComp[textID].text;
                sBuilder = new StringBuilder(textToHighlight);
                while (WEndIndex < textToHighlight.Length)
                {
                    // While speech is still running, no span is chosen; the loop waits half a
                    // second and checks again.
                    if (Speaker.isSpeaking == false)
                    {
                        // Resuming repeats the interrupted span instead of moving on to the next
                        // one.
                        if (isPause)
                        {
                            WStartIndex = lastStartIndex;
                            WEndIndex = lastEndIndex;

                            isPause = false;
                        }
                        else if (isBackward)
                        {
                            // At the start of a view, stepping back moves to the previous view and
                            // picks its last sentence, searching from its final character. In the
                            // first view nothing changes, so the current span is spoken again.
                            if (WStartIndex == 0)
                            {
                                if (textID > 0)
                                {
                                    textID--;
                                    textCompCount = textID;
                                    textToHighlight = textComp[textID].text;
                                    sBuilder = new StringBuilder(textToHighlight);

                                    WEndIndex = textToHighlight.Length - 1;
                                    WStartIndex = GetPreviousStartHighlightSentenceIndex(textToHighlight, WEndIndex);
                                }
                           
                            }
                            else
                            {
                                // For "Hi there. Bye." with the current span starting at 9, the
                                // end search stops on the period at 8. The start search then runs
                                // down to index 1 and returns 0, so the span becomes 0..8, "Hi
                                // there".
                                WEndIndex = GetPreviousEndHighlightSentenceIndex(textToHighlight, WStartIndex);
                                WStartIndex = GetPreviousStartHighlightSentenceIndex(textToHighlight, WEndIndex);
                            }

                            textStartIndex = WStartIndex;
                            textEndIndex = WEndIndex;
                            textCompCount = textID;
                            isBackward = false;
                        }
                        else if (isForward)
                        {
                            // Forward skips the terminators after the current span and takes the
                            // next sentence. If that sentence reaches the view's length, the first
                            // sentence of the next view is taken instead. Past the last view, the
                            // position resets, the view scrolls to the top, OnResetButton fires
                            // and the run ends.
                            WStartIndex = GetNextStartHighlightSentenceIndex(textToHighlight, WEndIndex);
                            WEndIndex = GetNextEndHighlightSentenceIndex(textToHighlight, WStartIndex);

                            if (WEndIndex == textToHighlight.Length)
                            {
                                textID++;

                                if (textComp.Count == textID)
                                {
                                    textCompCount = 0;
                                    WStartIndex = 0;
                                    WEndIndex = 0;
                                    textStartIndex = 0;
                                    textEndIndex = 0;

                                    val = 1;
                                    StartCoroutine(StartScroll(val));

                                    if (OnResetButton != null)
                                    {
                                        OnResetButton();
                                        isPause = false;
                                    }

                                    yield break;
                                }

                                textToHighlight = textComp[textID].text;
                                sBuilder = new StringBuilder(textToHighlight);

                                WStartIndex = 0;
                                WEndIndex = GetNextEndHighlightSentenceIndex(textToHighlight, WStartIndex);
                            }
                            textStartIndex = WStartIndex;
                            textEndIndex = WEndIndex;
                            textCompCount = textID;

                            isForward = false;
                        }

                        else
                        {
                            // During normal reading, the next span starts after the terminators
                            // that ended the previous one. For "Hi there. Bye.", the first pass
                            // gives 0..8. The second gives 9..13, because the start skips the
                            // period at 8 and the end stops at the period at 13.
                            WStartIndex = GetNextStartHighlightSentenceIndex(textToHighlight, WEndIndex);
                            WEndIndex = GetNextEndHighlightSentenceIndex(textToHighlight, WStartIndex);

                            textStartIndex = WStartIndex;
                            textEndIndex = WEndIndex;
                            textCompCount = textID;
                        }

                        // The end index is exclusive, so the terminator is not spoken. Quotes and
                        // periods are removed before the text goes to the speech engine.
                        string sentense = textToHighlight.Substring(WStartIndex, WEndIndex - WStartIndex);
                        string formatedSentense = sentense.Replace("\"", string.Empty).Replace(".", string.Empty);

                        // Speaks with the voice for the en-IN culture, at the rate set by
                        // uiCtrl.ReadingSpeed.
                        Speaker.SpeakNative(formatedSentense, Speaker.VoiceForCulture("en-IN"),
                            uiCtrl.ReadingSpeed);

                        // The closing tag goes at the end index plus the opening tag's length,
                        // because the opening tag has already shifted the text to the right.
                        sBuilder.Insert(WStartIndex, rtOpenTag);
                        sBuilder.Insert(WEndIndex + rtOpenTag.Length, rtCloseTag);
                        textComp[textID].text = sBuilder.ToString();
                        // If the coroutine is stopped here by a pause or skip, the tags stay in
                        // the view; that is why each run begins by removing them.
                        yield return new WaitUntil(() => !Speaker.isSpeaking);
                        sBuilder.Remove(WStartIndex, rtOpenTag.Length);
                        sBuilder.Remove(WEndIndex, rtCloseTag.Length);
                    }

                    yield return new WaitForSeconds(delay);

                }

                // After the last span, sBuilder holds the view's text without tags, so writing it
                // back clears the final highlight before the next view starts at index 0.
                if (WEndIndex == textToHighlight.Length)
                {
                    textComp[textID].text = sBuilder.ToString();
                    textID++;
                    WStartIndex = 0;
                    WEndIndex = 0;
                    textStartIndex = 0;
                    textEndIndex = 0;
                }

                // Past the last view, the position returns to the first view, the scroll view
                // eases to the top, and OnResetButton lets the UI reset. The outer loop then ends
                // because textID equals the count.
                if (textComp.Count == textID)
                {
                    textCompCount = 0;
                    WStartIndex = 0;
                    WEndIndex = 0;
                    textStartIndex = 0;
                    textEndIndex = 0;

                    val = 1;
                    StartCoroutine(StartScroll(val));

                    if (OnResetButton != null)
                    {
                        OnResetButton();
                        isPause = false;
                    }
                }
            }
        }

        #endregion For Sentences

        else
        {
            #region For Words

            // Word mode strips leftover tags in the same order as sentence mode.
            if (isPause)
            {
                sBuilder = new StringBuilder(textComp[textCompCount].text);
                if (sBuilder.ToString().Contains(rtOpenTag))
                {
                    sBuilder.Remove(lastStartIndex, rtOpenTag.Length);
                }

                if (sBuilder.ToString().Contains(rtCloseTag))
                {
                    sBuilder.Remove(lastEndIndex, rtCloseTag.Length);
                }
                textComp[textCompCount].text = sBuilder.ToString();
            }

            if (isForward || isBackward)
            {
                sBuilder = new StringBuilder(textComp[textCompCount].text);
                if (sBuilder.ToString().Contains(rtOpenTag))
                {
                    sBuilder.Remove(WStartIndex, rtOpenTag.Length);
                }

                if (sBuilder.ToString().Contains(rtCloseTag))
                {
                    sBuilder.Remove(WEndIndex, rtCloseTag.Length);
                }

                textComp[textCompCount].text = sBuilder.ToString();
            }

            while (textComp.Count > textID)
            {
                // Trailing whitespace is trimmed and one space is appended, so the last word ends
                // on a space like the others. sBuilder is built from this version, so it replaces
                // the view's text once the first word is tagged.
                textToHighlight = textComp[textID].text.TrimEnd();
                textToHighlight = textToHighlight + ' ';
                sBuilder = new StringBuilder(textToHighlight);
                while (WEndIndex < textToHighlight.Length)
                {
                    if (Speaker.isSpeaking == false)
                    {
                        if (isPause)
                        {
                            // Resuming starts at the saved word but works out its end again from
                            // the text, rather than using lastEndIndex.
                            WStartIndex = lastStartIndex;
                            WEndIndex = GetNextEndHighlightWordIndex(textToHighlight, WStartIndex);

                            isPause = false;
                        }
                        else if (isBackward)
                        {
                            
                            // Works as in sentence mode but searches for spaces. The previous
                            // view's text is taken as it stands, without the trim and added space
                            // used above.
                            if (WStartIndex == 0)
                            {
                                if (textID > 0)
                                {
                                    textID--;
                                    textCompCount = textID;
                                    textToHighlight = textComp[textID].text;
                                    sBuilder = new StringBuilder(textToHighlight);

                                    WEndIndex = textToHighlight.Length - 1;
                                    WStartIndex = GetPreviousStartHighlightWordIndex(textToHighlight, WEndIndex);
                                }
                            }
                            else
                            {
                                // For "Hello world " with the current word starting at 6, the end
                                // search stops on the space at 5. The start search steps to 4,
                                // scans down to index 1 and returns 0, which gives "Hello" as
                                // 0..5.
                                WEndIndex = GetPreviousEndHighlightWordIndex(textToHighlight, WStartIndex);
                                WStartIndex = GetPreviousStartHighlightWordIndex(textToHighlight, WEndIndex);
                            }

                            textStartIndex = WStartIndex;
                            textEndIndex = WEndIndex;
                            textCompCount = textID;
                            isBackward = false;
                        }
                        else
                        {
                            // Forward and normal reading share this branch. The next word starts
                            // after the spaces that ended the previous one and runs to the next
                            // space. Unlike sentence mode, forward does not jump to the next view.
                            WStartIndex = GetNextStartHighlightWordIndex(textToHighlight, WEndIndex);
                            WEndIndex = GetNextEndHighlightWordIndex(textToHighlight, WStartIndex);
                            textStartIndex = WStartIndex;
                            textEndIndex = WEndIndex;
                            textCompCount = textID;

                            isForward = false;
                        }

                        // Quotes, periods and commas are stripped, so punctuation attached to a
                        // word is neither spoken nor shown in MagnifyWord.
                        string sentense = textToHighlight.Substring(WStartIndex, WEndIndex - WStartIndex);
                        string formatedSentense = sentense.Replace("\"", string.Empty).Replace(".", string.Empty)
                            .Replace(",", string.Empty);

                        Speaker.SpeakNative(formatedSentense, Speaker.VoiceForCulture("en-IN"),
                        uiCtrl.ReadingSpeed);
                        // CopyWord copies from this field, so it always holds the last cleaned
                        // word.
                        MagnifyWord.text = formatedSentense;

                        sBuilder.Insert(WStartIndex, rtOpenTag);
                        sBuilder.Insert(WEndIndex + rtOpenTag.Length, rtCloseTag);
                        textComp[textID].text = sBuilder.ToString();

                        yield return new WaitUntil(() => !Speaker.isSpeaking);
                        sBuilder.Remove(WStartIndex, rtOpenTag.Length);
                        sBuilder.Remove(WEndIndex, rtCloseTag.Length);
                    }
                     

                    yield return new WaitForSeconds(delay);
                }

                if (WEndIndex == textToHighlight.Length)
                {
                    textComp[textID].text = sBuilder.ToString();
                    textID++;
                    WStartIndex = 0;
                    WEndIndex = 0;
                    textStartIndex = 0;
                    textEndIndex = 0;
                }

                if (textComp.Count == textID)
                {
                    textCompCount = 0;
                    WStartIndex = 0;
                    WEndIndex = 0;
                    textStartIndex = 0;
                    textEndIndex = 0;

                    val = 1;
                    StartCoroutine(StartScroll(val));

                    if (OnResetButton != null)
                    {
                        OnResetButton();
                        isPause = false;
                    }
                }
            }

            #endregion For Words
        }
    }

    #region Index

    /// <summary>
    /// Skips the run of spaces that starts at wordEndIndex and returns the first non-space after
    /// it; a non-space at wordEndIndex is returned as is. The scan has no length check, so a
    /// non-space must follow the run.
    /// </summary>
    private int GetNextWordStartIndex(string textToRead, int wordEndIndex)
    {
        var nextWordStartInd = wordEndIndex;

        if (textToRead[nextWordStartInd] == ' ')
            while (textToRead[++nextWordStartInd] == ' ')
            {
            }

        return nextWordStartInd;
    }

    /// <summary>
    /// Returns the next space after wordStartIndex, or the text length if there is none. The result
    /// is at least wordStartIndex + 1.
    /// </summary>
    private int GetNextWordEndIndex(string textToRead, int wordStartIndex)
    {
        var nextWordEndInd = wordStartIndex;

        do
        {
            nextWordEndInd++;
        } while (nextWordEndInd < textToRead.Length && textToRead[nextWordEndInd] != ' ');

        return nextWordEndInd;
    }

    /// <summary>
    /// Same as GetNextWordStartIndex, with periods in place of spaces.
    /// </summary>
    private int GetNextSentenseStartIndex(string textToRead, int wordEndIndex)
    {
        var nextWordStartInd = wordEndIndex;

        if (textToRead[nextWordStartInd] == '.')
            while (textToRead[++nextWordStartInd] == '.')
            {
            }

        return nextWordStartInd;
    }

    private int GetNextSentenseEndIndex(string textToRead, int wordStartIndex)
    {
        var nextWordEndInd = wordStartIndex;

        do
        {
            nextWordEndInd++;
        } while (nextWordEndInd < textToRead.Length && textToRead[nextWordEndInd] != '.');

        return nextWordEndInd;
    }



    /// <summary>
    /// Skips the run of . : ! ? at wordEndIndex but stops at the last index. For "Hi!!" from index
    /// 2, it stops at 3 even though that is still a terminator. wordEndIndex must be a valid index.
    /// </summary>
    private int GetNextStartHighlightSentenceIndex(string textToBold, int wordEndIndex)
    {
        var nextWordStartInd = wordEndIndex;

        if ((textToBold[nextWordStartInd].Equals('.') || textToBold[nextWordStartInd].Equals(':') ||
             textToBold[nextWordStartInd].Equals('!') || textToBold[nextWordStartInd].Equals('?')))

            while (textToBold[nextWordStartInd].Equals('.') || textToBold[nextWordStartInd].Equals(':') ||
                   textToBold[nextWordStartInd].Equals('!') || textToBold[nextWordStartInd].Equals('?'))
            {
                if (nextWordStartInd + 1 < textToBold.Length)
                {
                    nextWordStartInd++;
                }
                else
                {
                    break;
                }
            }



        return nextWordStartInd;
    }

    /// <summary>
    /// Returns the first . : ! or ? after wordStartIndex, or the text length. The character at
    /// wordStartIndex is never tested, so each span has at least one character.
    /// </summary>
    private int GetNextEndHighlightSentenceIndex(string textToBold, int wordStartIndex)
    {
        var nextWordEndInd = wordStartIndex;

        do
        {
            nextWordEndInd++;
        } while (nextWordEndInd < textToBold.Length && ((textToBold[nextWordEndInd] != '.') && (textToBold[nextWordEndInd] != ':') && (textToBold[nextWordEndInd] != '!') && (textToBold[nextWordEndInd] != '?')));

        return nextWordEndInd;
    }

    /// <summary>
    /// Scans left from wordStartIndex for a terminator. If it reaches index 1 without finding one,
    /// it wraps to the last character of the text. It then steps back over a run of terminators,
    /// such as an ellipsis, to the first of them.
    /// </summary>
    private int GetPreviousEndHighlightSentenceIndex(string textToBold, int wordStartIndex)
    {
        var nextWordEndInd = wordStartIndex;
        var flag = true;

        if (nextWordEndInd > 0)
            while (!textToBold[nextWordEndInd].Equals('.') && (!textToBold[nextWordEndInd].Equals(':') && !textToBold[nextWordEndInd].Equals('!') && !textToBold[nextWordEndInd].Equals('?')))
            {
                if (nextWordEndInd > 1)
                {
                    nextWordEndInd--;
                }
                else
                {
                    flag = false;
                    break;
                }
            }

        // The wrap happens only when the scan stopped at index 1 without finding a terminator; a
        // terminator at index 1 keeps the result at 1. A start of 0 skips the scan.
        if (nextWordEndInd == 1 && !flag) nextWordEndInd = textToBold.Length - 1;

        // For "Wait... go" searched from index 8, the scan stops on the period at 6, and this loop
        // steps back to 4, the first period of the run.
        while (nextWordEndInd > 0 && (textToBold[nextWordEndInd - 1].Equals('.') || (textToBold[nextWordEndInd - 1].Equals(':') ||
               textToBold[nextWordEndInd - 1].Equals('!') || textToBold[nextWordEndInd - 1].Equals('?'))))
        {
            nextWordEndInd--;
        }

        return nextWordEndInd;
    }

    /// <summary>
    /// Walks back to the terminator at or before wordEndIndex, steps one further, then walks back
    /// to the previous terminator and returns the index after it. If the second scan reaches index
    /// 1 without finding one, the result is 0, so the first sentence of a view starts at 0. An end
    /// of 0 is returned unchanged.
    /// </summary>
    private int GetPreviousStartHighlightSentenceIndex(string textToBold, int wordEndIndex)
    {
        var nextWordStartInd = wordEndIndex;

        if (nextWordStartInd > 0)
        {
            while (!textToBold[nextWordStartInd].Equals('.') && (!textToBold[nextWordStartInd].Equals(':') && !textToBold[nextWordStartInd].Equals('!') && !textToBold[nextWordStartInd].Equals('?')))
                if (nextWordStartInd > 1)
                    nextWordStartInd--;
                else
                    break;

            nextWordStartInd--;

            var flag = false;

            while (!textToBold[nextWordStartInd].Equals('.') && (!textToBold[nextWordStartInd].Equals(':') && !textToBold[nextWordStartInd].Equals('!') && !textToBold[nextWordStartInd].Equals('?')))
            {
                if (nextWordStartInd > 1)
                {
                    nextWordStartInd--;
                }
                else
                {
                    flag = true;
                    break;
                }
            }

            if (flag)
            {
                nextWordStartInd = 0;
            }
            else
            {
                nextWordStartInd++;
            }
        }

        return nextWordStartInd;
    }

    /// <summary>
    /// Word version of the start search. It skips spaces from wordEndIndex and stops at the last
    /// index at most.
    /// </summary>
    private int GetNextStartHighlightWordIndex(string textToBold, int wordEndIndex)
    {
        var nextWordStartInd = wordEndIndex;

        if (textToBold[nextWordStartInd].Equals(' '))
            while (textToBold[nextWordStartInd].Equals(' '))
            {
                if (nextWordStartInd + 1 < textToBold.Length)
                {
                    nextWordStartInd++;
                }
                else
                {
                    break;
                }
            }

        return nextWordStartInd;
    }

    private int GetNextEndHighlightWordIndex(string textToBold, int wordStartIndex)
    {
        var nextWordEndInd = wordStartIndex;

        do
        {
            nextWordEndInd++;
        } while (nextWordEndInd < textToBold.Length && textToBold[nextWordEndInd] != ' ');

        return nextWordEndInd;
    }

    /// <summary>
    /// Wraps each word as &lt;a=word&gt;word&lt;/a&gt; followed by a space, so "hi there" becomes
    /// "&lt;a=hi&gt;hi&lt;/a&gt; &lt;a=there&gt;there&lt;/a&gt; ". Input with no words returns
    /// null, because the result starts as null.
    /// </summary>
    private string BuildString(string textInput)
    {
        string openHref = "<a=";
        string cloeHref = ">";
        string aEndTag = "</a>";
        string finalText = null;

        string[] textArray = textInput.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
        for (var h = 0; h < textArray.Length; h++) finalText += openHref + textArray[h] + cloeHref + textArray[h] + aEndTag + " ";

        return finalText;
    }

    /// <summary>
    /// Scans left from wordStartIndex to the nearest space, which ends the previous word. If it
    /// reaches index 1 without finding one, the result wraps to the text length. A start of 0
    /// returns 0.
    /// </summary>
    private int GetPreviousEndHighlightWordIndex(string textToBold, int wordStartIndex)
    {
        var previousWordEndInd = wordStartIndex;
        var flag = true;

        if (previousWordEndInd > 0)
            while (!textToBold[previousWordEndInd].Equals(' '))
            {
                if (previousWordEndInd > 1)
                {
                    previousWordEndInd--;
                }
                else
                {
                    flag = false;
                    break;
                }
            }

        if (previousWordEndInd == 1 && !flag) previousWordEndInd = textToBold.Length;

        return previousWordEndInd;
    }

    /// <summary>
    /// Steps off a space at wordEndIndex, walks back to the space before that word and returns the
    /// index after it. If the scan reaches index 1 first, it returns 0.
    /// </summary>
    private int GetPreviousStartHighlightWordIndex(string textToBold, int wordEndIndex)
    {
        var previousWordStartInd = wordEndIndex;

        if (previousWordStartInd > 0)
        {
            if (textToBold[previousWordStartInd].Equals(' ') && previousWordStartInd > 0)
                previousWordStartInd--;

            var flag = false;

            while (!textToBold[previousWordStartInd].Equals(' '))
            {
                if (previousWordStartInd > 1)
                {
                    previousWordStartInd--;
                }
                else
                {
                    flag = true;
                    break;
                }
            }

            if (flag)
            {
                previousWordStartInd = 0;
            }
            else
            {
                previousWordStartInd++;
            }
        }

        return previousWordStartInd;
    }

    #endregion Index

    #region Scroll Anim

    /// <summary>
    /// Each frame this lerps from the current position toward the target by progress, which grows
    /// by Time.deltaTime. The move therefore speeds up, and the loop ends after about one second.
    /// At 60 frames per second, progress rises by about 0.017 per frame.
    /// </summary>
    private IEnumerator StartScroll(float target)
    {
        var rate = 1f;

        var progress = 0f;

        while (progress < 1)
        {
            m_ScrollRect.verticalNormalizedPosition = Mathf.Lerp(m_ScrollRect.verticalNormalizedPosition, target, progress);
            progress += rate * Time.deltaTime;
            yield return null;
        }
    }

    #endregion Scroll Anim

    #region Initializtion

    /// <summary>
    /// GetComponentsInChildren returns all descendants, including root itself. The parent test
    /// keeps only direct children, and the recursion visits them depth first. This gives creation
    /// order: each page's header, then its blocks, then its page number. Views tagged PageNo are
    /// visited but not collected.
    /// </summary>
    private void CollectTextViews(Transform root, int depth)
    {
        for (var i = 1; i < parentPos.childCount; i++)
        {
            pageList.Add(parentPos.GetChild(i).gameObject);
        }

        var children = root.GetComponentsInChildren<Transform>();

        foreach (var child in children)
            if (child.parent == root)
            {
                if (child.tag == "TextComp")
                {
                    var txtComp = child.gameObject.GetComponent<Text>();
                    if (!txtComp.Equals(null)) textComp.Add(txtComp);
                }

                CollectTextViews(child, depth);
            }
    }

    #endregion Initializtion

    /// <summary>
    /// Starting the coroutine by name is what lets PauseSpeak, Forward and Backward stop it with
    /// StopCoroutine("HighLightingText").
    /// </summary>
    public void Speak()
    {
        StartCoroutine("HighLightingText");

        Toast.MakeText("Start Speaking", Toast.Position.BottomCenter);
    }

    /// <summary>
    /// The position is saved before the coroutine stops. The next Speak call removes the leftover
    /// tags and speaks the same span again.
    /// </summary>
    public void PauseSpeak()
    {
        lastStartIndex = textStartIndex;
        lastEndIndex = textEndIndex;

        isPause = true;
        Speaker.Silence();
        Toast.MakeText("Pause Speak", Toast.Position.BottomCenter);

        StopCoroutine("HighLightingText");
    }

    /// <summary>
    /// The button stays disabled until Forward has restarted reading, so a second skip cannot start
    /// before the first one finishes.
    /// </summary>
    private void ForwardMove()
    {
        forward.enabled = false;
        StartCoroutine("Forward");
    }

    private void BackwardMove()
    {
        backward.enabled = false;
        StartCoroutine("Backward");
    }

    /// <summary>
    /// Silences speech, sets the request flag and restarts HighLightingText after half a second.
    /// The restarted run reads isForward when it picks its next span.
    /// </summary>
    private IEnumerator Forward()
    {
        Speaker.Silence();
        isForward = true;

        StopCoroutine("HighLightingText");
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("HighLightingText");

        forward.enabled = true;
    }

    /// <summary>
    /// Same sequence as Forward, using isBackward.
    /// </summary>
    private IEnumerator Backward()
    {
        Speaker.Silence();
        isBackward = true;

        StopCoroutine("HighLightingText");
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("HighLightingText");

        backward.enabled = true;
    }

    /// <summary>
    /// Reads the clipboard back, so the toast shows what the clipboard actually holds.
    /// </summary>
    public void CopyWord()
    {
        UniClipboard.SetText(MagnifyWord.text);
        var str = UniClipboard.GetText();
        Toast.MakeText("Copied Word: " + str, Toast.Position.BottomCenter);
    }

    #region Data

    /// <summary>
    /// Expects an object with a pages array whose entries have header, page_no and description
    /// fields. parseCtrl.Parse splits each description into typed blocks. Null or empty input only
    /// writes a log message.
    /// </summary>
    public void GetData(string json)
    {
        if (!string.IsNullOrEmpty(json))
        {
            var jsonData = JsonMapper.ToObject(json);

            for (var i = 0; i < jsonData["pages"].Count; i++)
            {
                var data = new PageDetails();

                data.header = jsonData["pages"][i]["header"].ToString();
                data.pageNo = jsonData["pages"][i]["page_no"].ToString();

                var _myDesContents = jsonData["pages"][i]["description"].ToString();
                data.pContent = parseCtrl.Parse(_myDesContents);

                pageArray.Add(data);
            }

            // Views are created in page order, which sets the reading order used by
            // CollectTextViews.
            for (var i = 0; i < pageArray.Count; i++)
            {
                CreatePage(pageArray[i].pContent, pageArray[i].header, pageArray[i].pageNo, i);
            }
        }
        else
        {
            Debug.Log("File is Empty");
        }
    }

    /// <summary>
    /// Names the page after the prefab with a number counted from 1, so index 0 gets the suffix
    /// "-1". An empty header or page number gets no view; otherwise each gets a trailing space, and
    /// the header a larger maximum font.
    /// </summary>
    private void CreatePage(List<PageContent> pcont, string header, string pageNo, int i)
    {
        var pagePref = Instantiate(pagePrefab);
        pagePref.name = pagePrefab.name + "-" + (i + 1);
        pagePref.transform.SetParent(parentPos);

        if (!header.Equals(string.Empty))
            CreateTextView(header + " ", pagePref.transform, 40, i, true);

        for (var j = 0; j < pcont.Count; j++)
            ConfigurePage(pcont[j], pagePref.transform, j, header);

        if (!pageNo.Equals(string.Empty))
            CreateTextView(pageNo + " ", pagePref.transform, 30, i, true, true);

        // SetParent keeps the world transform by default, which can change the local scale under a
        // scaled canvas, so the scale is reset to 1.
        pagePref.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Chooses a view by block type: Prose as text, Poem centered like a header, Img as an image
    /// named by the block text, and Inv as hidden text. Any other type creates nothing.
    /// </summary>
    private void ConfigurePage(PageContent pd, Transform parentPos, int k, string header)
    {
        if (pd.type.Equals("Prose")) CreateTextView(pd.final, parentPos, 30, k);

        if (pd.type.Equals("Img")) CreateImageView(pd.final, parentPos, k);

        if (pd.type.Equals("Poem")) CreateTextView(pd.final, parentPos, 30, k, true);

        if (pd.type.Equals("Inv"))
        {
            countInvTag += 1;
            CreateInvTextView(pd.final, parentPos, 30, k);
        }
    }

    /// <summary>
    /// Joins the headers and the text of Prose, Inv and Poem blocks, turning newlines into spaces
    /// and adding " ." after each block. A page with the header Intro and one Prose block "A\nB"
    /// gives " Intro A B .".
    /// </summary>
    private string GetFinalContent()
    {
        string fContent = string.Empty;

        for (var i = 0; i < pageArray.Count; i++)
        {
            fContent += " " + pageArray[i].header + " ";
            for (var j = 0; j < pageArray[i].pContent.Count; j++)
            {
                PageContent p = pageArray[i].pContent[j];

                if (p.type == "Prose" || p.type == "Inv" || p.type == "Poem")
                {
                    string content = p.final.Replace("\n", " ");
                    fContent += content + " .";
                }
            }
        }

        return fContent;
    }

    #endregion Data

    #region Page Configuration

    public void CreateTextView(string data, Transform parent, int size, int i,
        bool isHeader = false, bool isPageNo = false)
    {
        var obj = Instantiate(mobComponent);
        obj.name = mobComponent.name + "-Text-" + i;
        // The tag decides whether CollectTextViews reads this view: page numbers are tagged PageNo
        // and skipped, and every other view is tagged TextComp.
        obj.tag = isPageNo ? "PageNo" : "TextComp";

        obj.transform.SetParent(parent);
        obj.AddComponent<Text>().font = myFont;
        // A space before each newline lets word mode end a word at the line break, instead of
        // joining it to the first word of the next line.
        obj.GetComponent<Text>().text = data.Replace("\n", " \n");
        obj.GetComponent<Text>().color = myColor;
        obj.GetComponent<Text>().resizeTextForBestFit = true;
        if (isHeader) obj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        obj.GetComponent<Text>().resizeTextMaxSize = size;
        obj.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
    }

    /// <summary>
    /// Inv text is read aloud but never visible. It is tagged TextComp so CollectTextViews includes
    /// it, while a zero scale and a maximum font size of 1 hide it. Newlines become spaces.
    /// </summary>
    private void CreateInvTextView(string data, Transform parent, int size, int i)
    {
        var obj = Instantiate(mobComponent);
        obj.name = mobComponent.name + "-Text-" + i;
        obj.tag = "TextComp";

        obj.transform.SetParent(parent);
        obj.AddComponent<Text>().font = myFont;
        obj.GetComponent<Text>().text = data.Replace("\n", " ");
        obj.GetComponent<Text>().color = myColor;
        obj.GetComponent<Text>().resizeTextForBestFit = true;
        obj.GetComponent<Text>().resizeTextMaxSize = 1;
        obj.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Looks up the image file as the block text plus .jpg. The preferred-size fitter and
    /// preserveAspect make the view's height follow the sprite.
    /// </summary>
    public void CreateImageView(string imgname, Transform parent, int i)
    {
        spriteFit = LoadSpriteFromFile(imgname + ".jpg");

        var obj = Instantiate(mobComponent);
        obj.transform.SetParent(parent);
        obj.name = mobComponent.name + "-Image-" + i;
        obj.AddComponent<Image>();
        obj.AddComponent<ContentSizeFitter>();

        obj.GetComponent<Image>().sprite = spriteFit;

        obj.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        obj.GetComponent<Image>().preserveAspect = true;
    }

    /// <summary>
    /// exportPath and spriteName are joined with no separator. The 2x2 texture is a placeholder
    /// that LoadImage resizes to the decoded image. A missing file is logged and an empty Sprite is
    /// returned, so the page still gets an Image view.
    /// </summary>
    public Sprite LoadSpriteFromFile(string spriteName)
    {
        var imageFile = exportPath + spriteName;

        byte[] img;

        var spriteTexture = new Texture2D(2, 2);

        if (File.Exists(imageFile) == false)
        {
            Debug.Log("No image of that name exists");

            return new Sprite();
        }

        img = File.ReadAllBytes(imageFile);

        spriteTexture.LoadImage(img);

        var sprite = Sprite.Create(spriteTexture,
            new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0.5f, 0.5f));

        return sprite;
    }

    #endregion Page Configuration
}
