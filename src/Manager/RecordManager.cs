/*
 * Records from one microphone into this object's AudioSource, replays the clip, and drives an
 * hours:minutes:seconds label while doing either. UIManager events start and stop recording and
 * play or pause the last clip; they are subscribed in OnEnable and removed in OnDisable. While
 * recording, the shared timer counts up each frame. Stopping waits one second, then saves the
 * timer to ConstantValue.Constant.Instant.recordTimer. Replay counts the same timer down to zero,
 * stops the audio, raises OnResetToggle and restores the timer from the saved value, so the next
 * play starts from the full length again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manager
{
    [RequireComponent(typeof(AudioSource))]
    public class RecordManager : MonoBehaviour
    {
        private AudioSource audioSource;
        private AudioSource playLocalAS;

        private int audioSampleRate = 44100;

        private List<string> options = new List<string>();

        private float timer;
        private float fraction;
        private string microphone;

        private string minutes;
        private string seconds;
        private string hours;

        public bool isRecording;
        public bool isReplay;
        private bool isAnyMicrophone;

        public Text recordStatus;
        public Text displayRecordTimer;

        public delegate void ResetToggle();
        public static event ResetToggle OnResetToggle;

        public AudioSource LastAudio { get { return audioSource; } }
        public bool IsAnyMicrophone { get { return isAnyMicrophone; } }

        // Use this for initialization
        void Start()
        {
            audioSource = GetComponent<AudioSource>();
            // Both fields get the same AudioSource component, so they refer to one source.
            playLocalAS = GetComponent<AudioSource>();

            // The first device listed becomes the recording microphone, and every device name goes
            // into options; with no devices, microphone stays null and StartRecord only shows a
            // toast.
            foreach (string device in Microphone.devices) {
                if (microphone == null)
                    microphone = device;

                options.Add(device);
            }
        }

        private void OnEnable()
        {
            UIManager.OnStartRecord += StartRecord;
            UIManager.OnStopRecord += StopRecord;
            UIManager.OnPlayLastOne += PlayRecord;
            UIManager.OnPauseLastOne += PauseRecord;
        }

        private void OnDisable()
        {
            UIManager.OnStartRecord -= StartRecord;
            UIManager.OnStopRecord -= StopRecord;
            UIManager.OnPlayLastOne -= PlayRecord;
            UIManager.OnPauseLastOne -= PauseRecord;
        }

        // Update is called once per frame
        void Update()
        {
            // Recomputed every frame, so IsAnyMicrophone follows whether a device was chosen in
            // Start.
            if (microphone != null)
                isAnyMicrophone = true;
            else
                isAnyMicrophone = false;
        }

        #region Record Mode
        private void StartRecord()
        {
            if (microphone != null)
            {
                // Stopping playback and zeroing the timer makes the clock count from 00:00:00 for
                // the new recording.
                audioSource.Stop();
                if (timer > 0)
                {
                    timer = 0;
                }
                Debug.Log("Actual Recording Start Now...");
                isRecording = true;
                // With loop set to true and a 60-second length at 44100 Hz, the clip is a circular
                // buffer, so audio past 60 seconds overwrites the start.
                audioSource.clip = Microphone.Start(microphone, true, 60, audioSampleRate);
                // Started by name so that FreezeMicrophone can stop it with the same string.
                StartCoroutine("StartRecordingTimer");
                Debug.Log(Microphone.IsRecording(microphone).ToString());
                recordStatus.text = "Is Recording:" + Microphone.IsRecording(microphone).ToString();
            }
            else
            {
                Debug.Log("No Microphone Found");
                Toast.MakeText("No Microphone Found", Toast.Position.BottomCenter);
            }
        }

        /// <summary>
        /// Runs the same timer path as StartRecord but opens no microphone and sets no clip.
        /// </summary>
        private void TestStartRecord()
        {
            audioSource.Stop();
            if (timer > 0)
            {
                timer = 0;
            }
            isRecording = true;
            StartCoroutine("StartRecordingTimer");
        }

        private void StopRecord()
        {
            // The stop is deferred one second, and the timer keeps counting during that second.
            Invoke("FreezeMicrophone", 1f);
        }

        private void FreezeMicrophone()
        {
            StopCoroutine("StartRecordingTimer");
            // The final length is saved so StartReplayTimer can restore the timer after counting
            // it down.
            ConstantValue.Constant.Instant.recordTimer = timer;
            // Clearing isRecording here also ends the StartRecordingTimer loop if it is still
            // running.
            Reseter();
            Debug.Log("Actual Recording Stop...");
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            Microphone.End(microphone);
            Toast.MakeText("Stop Microphone", Toast.Position.BottomCenter);
        }

        private void Reseter()
        {
            isRecording = false;
            isReplay = false;
            displayRecordTimer.text = "00:00:00";
        }
        #endregion


        #region Replay Mode
        public void PlayRecord()
        {
            // Plays only when timer is above zero, which holds after a recording or after a
            // finished replay restores the saved length.
            if (timer > 0)
            {
                isReplay = true;
                StartCoroutine("StartReplayTimer");
                Debug.Log("Play Last Recording Audio...");
                audioSource.Play();
            }
        }

        public void PauseRecord()
        {
            // Pausing leaves isReplay true and the timer where it was, so a later PlayRecord
            // resumes the countdown from that point.
            StopCoroutine("StartReplayTimer");
            Debug.Log("Pause Last Recording Audio...");
            audioSource.Pause();
        }
        #endregion

        #region Coroutine To Display Clock
        private IEnumerator StartRecordingTimer()
        {
            while (isRecording)
            {
                timer += Time.deltaTime;
                // Minutes wrap at 60, so at 3700 s the clock reads 01:01:40.
                minutes = Mathf.Floor(timer / 60 % 60).ToString("00");
                seconds = Mathf.Floor(timer % 60).ToString("00");
                // Milliseconds are computed but not shown on the label.
                fraction = (timer * 1000);
                // Hours are not wrapped, so at 90000 s the label reads 25:00:00.
                hours = Mathf.Floor(timer / 3600).ToString("00");
                displayRecordTimer.text = hours + ":" + minutes + ":" + seconds;
                yield return null;
            }
        }

        private IEnumerator StartReplayTimer()
        {
            while (isReplay)
            {
                // Clamped at zero so the last frame cannot drive the clock negative.
                timer = Mathf.Max(0, timer - Mathf.Abs(Time.deltaTime));
                minutes = Mathf.Floor(timer / 60 % 60).ToString("00");
                seconds = Mathf.Floor(timer % 60).ToString("00");
                fraction = (timer * 1000);
                hours = Mathf.Floor(timer / 3600).ToString("00");
                displayRecordTimer.text = hours + ":" + minutes + ":" + seconds;

                // Playback ends when the countdown reaches zero.
                if (timer <= 0)
                {
                    Debug.Log("Stop Last Recording Audio...");
                    audioSource.Stop();

                    if (OnResetToggle != null)
                    {
                        OnResetToggle();
                    }

                    // Example: a 12.4 s recording counts from 12.4 to 0, then timer is set back to
                    // 12.4 for the next play.
                    timer = ConstantValue.Constant.Instant.recordTimer;
                    isReplay = false;
                }
                yield return null;
            }
        }
        #endregion
    }
}
