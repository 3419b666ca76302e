/*
 * Runs the app's on-screen tutorials: each tutorial is opened by an event, shows its panel, and
 * then brings in a fixed series of arrows one after another. Parse and UIManager raise the events,
 * and each event passes an index that is kept until the user dismisses the tutorial. Every
 * arrow-sequence coroutine waits for each arrow's CurrentVal to reach 0, which FadeInArrow drives,
 * and then shows the panel's third child. GotIt closes whichever tutorial was opened last, as
 * recorded in tutsIndex, stops all coroutines, and stores that tutorial's index as done in the
 * player data file.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Manager {
    public class TutorialMain : MonoBehaviour {
        public GameObject tutorialPanel;
        public GameObject tutorialOne;
        public GameObject tutorialTwo;
        public GameObject tutorialThree;
        public GameObject tutorialFour;
        public GameObject tutorialFive;
        public GameObject tutorialSix;
        public GameObject gotIt;

        //Option Popup Panel
        public Stats optionPopup;
        /// <summary>
        /// Arrows for the main tutorial, handed in this order to the six-arrow sequence.
        /// </summary>
        public Stats speakPopup;
        public Stats recordPopup;
        public Stats dictionatyPopup;
        public Stats translatePopup;
        public Stats homeOption;

        /// <summary>
        /// Arrows for the option tutorial, passed to the three-arrow sequence.
        /// </summary>
        public Stats readingSpeed;
        public Stats magnifyOption;
        public Stats magnifySlider;
        public Stats zoomView;
        public Stats copyWord;

        /// <summary>
        /// Arrows for the record tutorial, passed to the four-arrow sequence.
        /// </summary>
        public Stats timer;
        public Stats playOption;
        public Stats recordOption;
        public Stats exitOption;

        /// <summary>
        /// The dictionary, translate and magnify tutorials each pass two of these arrows to the
        /// two-arrow sequence.
        /// </summary>
        public Stats dictionaryOption;
        public Stats pasteOption;

        public Stats translateOption;
        

        public Stats exitPopup;

        private ConstantValue.Constant constant;
        /// <summary>
        /// Indices received from the open events and kept until GotIt passes the matching one to
        /// SetTutorial.
        /// </summary>
        private int mainIndex;
        private int optionIndex;
        private int magnifyIndex;
        private int recordIndex;
        private int dictionaryIndex;
        private int translateIndex;
        /// <summary>
        /// Selects the GotIt case and is set by whichever open handler ran last, from 1 for main to
        /// 6 for magnify. It starts at 1, so GotIt before any tutorial opens takes the main case
        /// with mainIndex still 0.
        /// </summary>
        private int tutsIndex = 1;
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps handlers in step with the
        /// component's active state, so re-enabling it never attaches a handler twice.
        /// </summary>
        private void OnEnable() {
            Parse.OnMainTuts += OpenMainTutorial;
            UIManager.OnOptionTuts += OpenOptionTutorial;
            UIManager.OnRecordTuts += OpenRecordTutorial;
            UIManager.OnDictionaryTuts += OpenDictionaryTutorial;
            UIManager.OnMagnifyTuts += OpenMagnifyTutorial;
            UIManager.OnTranslateTuts += OpenTranslateTutorial;
        }

        private void OnDisable() {
            Parse.OnMainTuts -= OpenMainTutorial;
            UIManager.OnOptionTuts -= OpenOptionTutorial;
            UIManager.OnRecordTuts -= OpenRecordTutorial;
            UIManager.OnDictionaryTuts -= OpenDictionaryTutorial;
            UIManager.OnMagnifyTuts -= OpenMagnifyTutorial;
            UIManager.OnTranslateTuts -= OpenTranslateTutorial;
        }

        /// <summary>
        /// Hides the panel's third child at startup; each arrow sequence shows it again only after
        /// its last arrow finishes.
        /// </summary>
        private void Start() {
            constant = new ConstantValue.Constant();
            Initialization();
            tutorialPanel.transform.GetChild(2).gameObject.SetActive(false);
        }

        private void Update() {
            
        }

        /// <summary>
        /// Every Stats field must be assigned before Start runs, or the first Initialize call on a
        /// null field throws and the later ones never run.
        /// </summary>
        private void Initialization() {
            optionPopup.Initialize();
            speakPopup.Initialize();
            recordPopup.Initialize();
            dictionatyPopup.Initialize();
            translatePopup.Initialize();
            homeOption.Initialize();
            readingSpeed.Initialize();
            magnifyOption.Initialize();
            magnifySlider.Initialize();
            zoomView.Initialize();
            copyWord.Initialize();
            timer.Initialize();
            playOption.Initialize();
            recordOption.Initialize();
            exitOption.Initialize();
            dictionaryOption.Initialize();
            pasteOption.Initialize();
            translateOption.Initialize();
            exitPopup.Initialize();
        }

        /// <summary>
        /// Unlike the other handlers, this one does not activate the panel's first two children. It
        /// opens the six-arrow sequence.
        /// </summary>
        private void OpenMainTutorial(int index) {
            tutsIndex = 1;
            mainIndex = index;
            tutorialPanel.SetActive(true);
            tutorialOne.SetActive(true);
            StartCoroutine(StartTutorialMain(optionPopup, speakPopup, recordPopup, dictionatyPopup, translatePopup, homeOption));
        }

        /// <summary>
        /// Activates the panel's first two children, the panel itself and tutorialTwo, then runs
        /// the three-arrow sequence.
        /// </summary>
        private void OpenOptionTutorial(int index) {
            tutsIndex = 2;
            optionIndex = index;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialTwo.SetActive(true);
            StartCoroutine(StartTutorialMain(readingSpeed, magnifyOption, magnifySlider));
        }

        private void OpenMagnifyTutorial(int index) {
            tutsIndex = 6;
            magnifyIndex = index;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialSix.SetActive(true);
            StartCoroutine(StartTutorialMain(zoomView, copyWord));
        }

        private void OpenRecordTutorial(int index) {
            tutsIndex = 3;
            recordIndex = index;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
            // Only this tutorial moves the panel's second child, to (6, 250). GotIt cases 1 and 3
            // set it back to (110, -300) when their tutorial closes.
            tutorialPanel.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(6f, 250f, 0f);
            tutorialPanel.SetActive(true);
            tutorialThree.SetActive(true);
            StartCoroutine(StartTutorialMain(timer ,playOption, recordOption, exitOption));
        }

        private void OpenDictionaryTutorial(int index) {
            tutsIndex = 4;
            dictionaryIndex = index;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialFour.SetActive(true);
            StartCoroutine(StartTutorialMain(dictionaryOption, pasteOption));
        }

        private void OpenTranslateTutorial(int index) {
            tutsIndex = 5;
            translateIndex = index;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialFive.SetActive(true);
            StartCoroutine(StartTutorialMain(translateOption, exitPopup));
        }

        /// <summary>
        /// The overload is chosen by argument count, so a tutorial with a new number of arrows
        /// needs a matching overload. Each one waits half a second, then starts one arrow at a
        /// time. The next arrow begins only once the previous arrow's CurrentVal reads 0.
        /// </summary>
        private IEnumerator StartTutorialMain(Stats arrowOne, Stats arrowTwo) {
            yield return new WaitForSeconds(0.5f);
            // Starts the coroutine by its string name, and that form passes the single Stats
            // argument through.
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            tutorialPanel.transform.GetChild(2).gameObject.SetActive(true);
        }

        private IEnumerator StartTutorialMain(Stats arrowOne, Stats arrowTwo, Stats arrowThree) {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowThree);
            yield return new WaitUntil(() => arrowThree.CurrentVal == 0);
            tutorialPanel.transform.GetChild(2).gameObject.SetActive(true);
        }

        private IEnumerator StartTutorialMain(Stats arrowOne, Stats arrowTwo, Stats arrowThree, Stats arrowFour) {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowThree);
            yield return new WaitUntil(() => arrowThree.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowFour);
            yield return new WaitUntil(() => arrowFour.CurrentVal == 0);
            tutorialPanel.transform.GetChild(2).gameObject.SetActive(true);
        }

        /// <summary>
        /// The six-arrow form is the longest and is used only by the main tutorial.
        /// </summary>
        private IEnumerator StartTutorialMain(Stats arrowOne, Stats arrowTwo, Stats arrowThree, Stats arrowFour, Stats arrowFive, Stats arrowSix) {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowThree);
            yield return new WaitUntil(() => arrowThree.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowFour);
            yield return new WaitUntil(() => arrowFour.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowFive);
            yield return new WaitUntil(() => arrowFive.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowSix);
            yield return new WaitUntil(() => arrowSix.CurrentVal == 0);
            tutorialPanel.transform.GetChild(2).gameObject.SetActive(true);
        }

        /// <summary>
        /// The Toggle on the third child is switched off before the loop hides every direct child,
        /// the third included, and then the panel. The next tutorial therefore opens with the third
        /// child hidden until its arrows finish.
        /// </summary>
        private void DisableTutorial() {
            tutorialPanel.transform.GetChild(2).gameObject.GetComponent<Toggle>().isOn = false;
            foreach (Transform child in tutorialPanel.transform) {
                child.gameObject.SetActive(false);
            }
            tutorialPanel.SetActive(false);
        }

        /// <summary>
        /// Public entry that closes the tutorial named by tutsIndex. Each case hides the panel,
        /// stops every coroutine on this component (the sequence and any FadeInArrow still
        /// running), marks the stored index done, and saves.
        /// </summary>
        public void GotIt(){
            switch (tutsIndex) {
                case 1:
                    Debug.Log("Close Main Tutorial One");
                    // Moves the panel's second child back to (110, -300), the same position case 3
                    // uses after the record tutorial moved it.
                    tutorialPanel.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(110f, -300f, 0f);
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(mainIndex, true);
                    // Writes the player data to PlayerInfo.dat under
                    // Application.persistentDataPath, so the completed flag persists across
                    // sessions.
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 2:
                    Debug.Log("Close Option Tutorial Two");
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(optionIndex, true);
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 3:
                    Debug.Log("Close Record Tutorial Three");
                    tutorialPanel.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(110f, -300f, 0f);
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(recordIndex, true);
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 4:
                    Debug.Log("Close Dictionary Tutorial Four");
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(dictionaryIndex, true);
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 5:
                    Debug.Log("Close Translate Tutorial Five");
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(translateIndex, true);
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 6:
                    // This case closes the magnify tutorial, which OpenMagnifyTutorial marks with
                    // tutsIndex 6.
                    Debug.Log("Close Zoom Panel Tutorial Five");
                    DisableTutorial();
                    StopAllCoroutines();
                    ConstantValue.Constant.Instant.playerData.SetTutorial(magnifyIndex, true);
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                // Reached only when tutsIndex holds a value outside 1 to 6. Nothing is hidden or
                // saved.
                default:
                    Debug.Log("Incorrect Tutorial Select.");
                    break;
            }
        }

        /// <summary>
        /// Lowers CurrentVal by 3 every frame until it reaches 0, which the sequence waits on.
        /// </summary>
        private IEnumerator FadeInArrow(Stats arrow) {
            // For a CurrentVal of 9, the loop runs 9 → 6 → 3 → 0 over three frames and then exits.
            while (arrow.CurrentVal > 0) {
                arrow.CurrentVal -= 3;
                yield return null;
            }
        }
    }
}
