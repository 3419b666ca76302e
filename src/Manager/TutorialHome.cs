/*
 * Runs three guided tutorial overlays on one shared panel, each playing its arrow animations one
 * after another and then showing the panel's sixth child, which GotIt treats as a Toggle. Tutorial
 * one opens at Start when the saved player data has slot 0 unset; CanvasManager events open
 * tutorials two and three and pass the slot to record. tutsIndex remembers which tutorial is
 * showing, so GotIt knows which arrows to reset and which slot to mark done before saving
 * PlayerInfo.dat. Each arrow is a Stats value that FadeInArrow counts down from 100, and a
 * sequence waits for each arrow to reach exactly 0 before starting the next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Manager
{
    public class TutorialHome : MonoBehaviour
    {
        public GameObject tutorialPanel;
        public GameObject tutorialOne; //Course & Class
        public GameObject tutorialTwo; //Chapter
        public GameObject tutorialThree; //Recent Used

        public Stats selectCourse;
        public Stats selectClass;
        public Stats tutorialPoint;
        public Stats pushNotification;

        public Stats chapterHeader;
        public Stats chapters;
        public Stats tapChapter;

        public Stats recentlyUsed;

        public delegate void ResetTutorialImage();
        public static event ResetTutorialImage OnResetTutorialImg;

        private ConstantValue.Constant constant;

        /// <summary>
        /// Slot passed by CanvasManager for tutorial two, written as completed in GotIt.
        /// </summary>
        private int courseClassTuts;
        /// <summary>
        /// Slot passed by CanvasManager for tutorial three, written as completed in GotIt.
        /// </summary>
        private int recentlyTuts;
        private int tutsIndex = 1;

        private void OnEnable()
        {
            CanvasManager.OnShowTutorialOne += EnableTutorialOne;
            CanvasManager.OnShowTutorialTwo += EnableTutorialTwo;
            CanvasManager.OnShowTutorialThree += EnableTutorialThree;
        }

        private void OnDisable()
        {
            CanvasManager.OnShowTutorialOne -= EnableTutorialOne;
            CanvasManager.OnShowTutorialTwo -= EnableTutorialTwo;
            CanvasManager.OnShowTutorialThree -= EnableTutorialThree;
        }

        private void Start()
        {
            constant = new ConstantValue.Constant();
            // Pushes every arrow's serialized values into its ArrowManager before any tutorial can
            // run.
            Initialization();

            // The sixth child stays hidden until an arrow sequence finishes.
            tutorialPanel.transform.GetChild(5).gameObject.SetActive(false);
            #region Always Create Player Data
            // Player data is loaded from the persistent data path on each Start, and GotIt saves
            // back to the same file.
            ConstantValue.Constant.Instant.playerData = Utils.PlayerData.Load(Application.persistentDataPath + "/PlayerInfo.dat");
            #endregion

            // Slot 0 marks tutorial one as seen, so it opens automatically only until GotIt has
            // saved it.
            if (!ConstantValue.Constant.Instant.playerData.GetTutorial(0))
            {
                EnableTutorialOne();
            }
        }

        private void Initialization()
        {
            selectCourse.Initialize();
            selectClass.Initialize();
            tutorialPoint.Initialize();
            pushNotification.Initialize();

            chapterHeader.Initialize();
            chapters.Initialize();
            tapChapter.Initialize();

            recentlyUsed.Initialize();
        }

        private void Update()
        {
        }


        #region TutsType 2

        private void EnableTutorialOne()
        {
            // Read by GotIt to pick the arrows to reset and the slot to save.
            tutsIndex = 1;

            // Children 0 and 4 of the panel are shown with each of the three tutorials.
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(4).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialOne.SetActive(true);

            StartCoroutine(StartTutorialHome(selectCourse,
                selectClass, tutorialPoint, pushNotification));
        }

        private void EnableTutorialTwo(int index)
        {
            tutsIndex = 2;
            courseClassTuts = index;

            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(4).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialTwo.SetActive(true);

            StartCoroutine(StartTutorialHome(chapterHeader,
                chapters, tapChapter));
        }

        private void EnableTutorialThree(int index)
        {
            tutsIndex = 3;
            recentlyTuts = index;

            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
            tutorialPanel.transform.GetChild(4).gameObject.SetActive(true);
            tutorialPanel.SetActive(true);
            tutorialThree.SetActive(true);

            StartCoroutine(StartTutorialHome(recentlyUsed));
        }

        /// <summary>
        /// The three overloads differ only in how many arrows they chain; each waits half a second
        /// and then fades one arrow at a time.
        /// </summary>
        private IEnumerator StartTutorialHome(Stats arrowOne, Stats arrowTwo, Stats arrowThree)
        {
            yield return new WaitForSeconds(0.5f);
            // The string form of StartCoroutine passes the single Stats argument to FadeInArrow.
            StartCoroutine("FadeInArrow", arrowOne);
            // Equality with 0 holds because the CurrentVal setter clamps, so the countdown lands
            // on 0 exactly instead of passing below it.
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowThree);
            yield return new WaitUntil(() => arrowThree.CurrentVal == 0);
            tutorialPanel.transform.GetChild(5).gameObject.SetActive(true);
        }

        private IEnumerator StartTutorialHome(Stats arrowOne, Stats arrowTwo, Stats arrowThree, Stats arrowFour)
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowTwo);
            yield return new WaitUntil(() => arrowTwo.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowThree);
            yield return new WaitUntil(() => arrowThree.CurrentVal == 0);
            StartCoroutine("FadeInArrow", arrowFour);
            yield return new WaitUntil(() => arrowFour.CurrentVal == 0);
            tutorialPanel.transform.GetChild(5).gameObject.SetActive(true);
        }

        private IEnumerator StartTutorialHome(Stats arrowOne)
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("FadeInArrow", arrowOne);
            yield return new WaitUntil(() => arrowOne.CurrentVal == 0);
            tutorialPanel.transform.GetChild(5).gameObject.SetActive(true);
        }


        /// <summary>
        /// Each frame lowers the value by 5, so an arrow goes from 100 to 0 in 20 frames, and the
        /// loop ends there.
        /// </summary>
        private IEnumerator FadeInArrow(Stats arrow)
        {
            while (arrow.CurrentVal > 0)
            {
                // The setter clamps the result, so a value of 3 becomes 0 rather than -2, which
                // lets the waiting loop in StartTutorialHome finish.
                arrow.CurrentVal -= 5;
                yield return null;
            }
        }

        public void GotIt()
        {
            switch (tutsIndex)
            {
                case 1:
                    Debug.Log("Close Tutorial One");
                    // Arrows are reset to 100 only when a handler is subscribed; otherwise they
                    // stay at 0 and a rerun would find every wait already satisfied.
                    if (OnResetTutorialImg != null)
                    {
                        OnResetTutorialImg();
                        selectCourse.CurrentVal = 100;
                        selectClass.CurrentVal = 100;
                        tutorialPoint.CurrentVal = 100;
                        pushNotification.CurrentVal = 100;
                    }
                    // The toggle is switched off before the panel children are hidden, so it
                    // starts off the next time it is shown.
                    tutorialPanel.transform.GetChild(5).gameObject.GetComponent<Toggle>().isOn = false;
                    // Every child of the panel is deactivated, including children 0, 4 and 5
                    // turned on by the Enable methods.
                    foreach (Transform child in tutorialPanel.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                    tutorialPanel.SetActive(false);
                    // Ends any arrow sequence or fade still running, so a closed tutorial cannot
                    // reveal child 5 later.
                    StopAllCoroutines();

                    //Save Tutorial One Custom Predefined
                    ConstantValue.Constant.Instant.playerData.SetTutorial(0, true);
                    // Written straight after the flag so the completion survives a restart.
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 2:
                    Debug.Log("Close Tutorial Two");
                    if (OnResetTutorialImg != null)
                    {
                        OnResetTutorialImg();
                        chapterHeader.CurrentVal = 100;
                        chapters.CurrentVal = 100;
                        tapChapter.CurrentVal = 100;
                    }
                    tutorialPanel.transform.GetChild(5).gameObject.GetComponent<Toggle>().isOn = false;
                    foreach (Transform child in tutorialPanel.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                    tutorialPanel.SetActive(false);
                    StopAllCoroutines();

                    //Save Tutorial Two
                    ConstantValue.Constant.Instant.playerData.SetTutorial(courseClassTuts, true);
                    // Saves the slot given by the CanvasManager event for tutorial two.
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                case 3:
                    Debug.Log("Close Tutorial Three");
                    if (OnResetTutorialImg != null)
                    {
                        OnResetTutorialImg();
                        recentlyUsed.CurrentVal = 100;
                    }
                    tutorialPanel.transform.GetChild(5).gameObject.GetComponent<Toggle>().isOn = false;
                    foreach (Transform child in tutorialPanel.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                    tutorialPanel.SetActive(false);
                    StopAllCoroutines();

                    //Save Tutorial Three
                    ConstantValue.Constant.Instant.playerData.SetTutorial(recentlyTuts, true);
                    // Saves the slot given by the CanvasManager event for tutorial three.
                    ConstantValue.Constant.Instant.playerData.Save(Application.persistentDataPath + "/PlayerInfo.dat");
                    break;
                // Reached only if tutsIndex holds a value other than 1, 2 or 3.
                default:
                    Debug.Log("Incorrect Tutorial Select.");
                    break;
            }
        }
        #endregion
    }
}
