/*
 * Drives the header row of a chapter group: it shows the group title, starts a download of every
 * chapter in the group, and colours its status image once all chapters are on disk. It works with
 * the chapter rows through two counters on the shared CanvasManager: StartDownload zeroes them,
 * raises OnClickDownloadAll to every row, waits until ChapDownCount reaches the chapter total from
 * InsertValue, then compares ChapDownSuccessCount with that total. After single-row downloads,
 * OnClickHeaderColorSet runs the same comparison. Recently used headers hide the download button
 * and remove themselves once the recent list is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using ConstantValue;
using Manager;
using System.Collections.Generic;

namespace Controller {
    public class InsertCategoryHeader : MonoBehaviour {

        public Text title;
        public Image downloadStatus;
        /// <summary>
        /// chapterCount is the group's chapter total from InsertValue; count is used only by
        /// Start's disk check.
        /// </summary>
        private int chapterCount, count;
        public Color resetColor, downlodedColor;
        public GameObject loaderMini, downLBut;
        public Button download;
        public delegate void DownloadAll();
        public delegate void ErrorDownload();
        public static event DownloadAll OnClickDownloadAll;
        public static event ErrorDownload OnDownloadFail;
        private bool isRecentlyUsed;
        private CanvasManager _canvasCtrl;

        public CanvasManager canvasCtrl
        {
            get
            {
                if (_canvasCtrl == null)
                {
                    _canvasCtrl = FindObjectOfType<CanvasManager>();
                }
                return _canvasCtrl;
            }
        }

        /// <summary>
        /// chapterCount must already be set by InsertValue. A missing zip resets count to zero, so
        /// count ends as the run of present zips at the end of presentFile, and the header shows
        /// downloaded only when that run equals chapterCount. Example: present, present, missing
        /// gives 0; missing, present, present gives 2.
        /// </summary>
        private void Start () {
            loaderMini.SetActive(false);

            for (int i = 0; i < canvasCtrl.presentFile.Count; i++)
            {
                if (File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + canvasCtrl.presentFile[i] + ".zip"))
                {
                    count++;
                }
                else
                {
                    count = 0;
                }
            }
            if (chapterCount == count)
            {
                downloadStatus.GetComponent<Image>().color = downlodedColor;
                download.enabled = false;
            }
        }

        /// <summary>
        /// While enabled, every header reacts to each chapter's success event and to the canvas's
        /// recent-header delete.
        /// </summary>
        private void OnEnable()
        {
            InsertCategory.OnClickHeaderColorSet += CheckChapCountAndChangeBtnColor;
            CanvasManager.OnDeleteRecentlyUsedHeader += DeleteHeader;
        }

        private void OnDisable()
        {
            InsertCategory.OnClickHeaderColorSet -= CheckChapCountAndChangeBtnColor;
            CanvasManager.OnDeleteRecentlyUsedHeader -= DeleteHeader;
        }

        /// <summary>
        /// Resets the header to downloadable when a file is reported missing; a found file changes
        /// nothing.
        /// </summary>
        private void ChangeColor(bool isFileFound) {
            if (!isFileFound) {
                download.enabled = true;
                downloadStatus.GetComponent<Image>().color = resetColor;
            }
                
        }

        /// <summary>
        /// Called after each single-chapter download. It compares against the shared success
        /// counter, which only the class rows add to.
        /// </summary>
        public void CheckChapCountAndChangeBtnColor() {
            // Example: a group of 4 turns downloaded once the fourth success is counted, whether
            // it came from a present zip or a finished download.
            if (chapterCount == canvasCtrl.ChapDownSuccessCount) {
                download.enabled = false;
                downloadStatus.GetComponent<Image>().color = downlodedColor;
            }
                
        }
        private void Update () {

        }

        public void InsertValue(string Title, int ChapTotalCount, bool IsRecentlyUsed)
        {
            title.text = Title;
            chapterCount = ChapTotalCount;
            isRecentlyUsed = IsRecentlyUsed;

            if (IsRecentlyUsed)
                downLBut.SetActive(false);
            else
                downLBut.SetActive(true);
        }

        /// <summary>
        /// Only on pause, not on resume, it checks presentFile again and resets the header at the
        /// first missing zip; it never sets the downloaded state.
        /// </summary>
        public void OnApplicationPause(bool isBack)
        {
            if (isBack) {
            } else {
                for (int i = 0; i < canvasCtrl.presentFile.Count; i++)
                {
                    if (!File.Exists(Application.persistentDataPath + Constant.Instant.BasePath + canvasCtrl.presentFile[i] + ".zip"))
                    {
                        downloadStatus.GetComponent<Image>().color = resetColor;
                        download.enabled = true;
                        break;
                    }
                }
            }

            
        }

        /// <summary>
        /// Without network it only shows a message, so the counters keep their last values.
        /// </summary>
        public void DownloadAllChapters () {
            if (canvasCtrl.IsNetworkAvaiable)
            {
                StartCoroutine(StartDownload());
            }
            else {
                Toast.MakeText("No Internet Connection", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Removes only a recently used header, and only once the shared recent list is empty.
        /// </summary>
        private void DeleteHeader()
        {
            if(Constant.Instant.recentlyUsedDataList.Count == 0 && isRecentlyUsed)
                Destroy(this.gameObject);
        }

        /// <summary>
        /// Both counts are reset before raising the event; each row then counts once, as done when
        /// its zip is present or its download ends, and as a success when it has the zip. A failed
        /// chapter leaves the header not downloaded.
        /// </summary>
        private IEnumerator StartDownload () {
            loaderMini.SetActive(true);
            downLBut.SetActive(false);
            canvasCtrl.ChapDownCount = 0;
            canvasCtrl.ChapDownSuccessCount = 0;
            if (OnClickDownloadAll != null)
                OnClickDownloadAll();
            // WaitUntil checks the predicate each frame, so the coroutine stays suspended until
            // exactly chapterCount rows have reported, whether they succeeded or failed.
            yield return new WaitUntil(() => chapterCount == canvasCtrl.ChapDownCount);
            if (chapterCount == canvasCtrl.ChapDownSuccessCount)
            {
                downloadStatus.GetComponent<Image>().color = downlodedColor;
                download.enabled = false;
            }
            // The spinner clears and the button returns whatever the outcome.
            loaderMini.SetActive(false);
            downLBut.SetActive(true);
        }
    }
}
