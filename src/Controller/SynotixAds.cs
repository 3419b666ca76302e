/*
 * Fills a promotional card with fixed title and body text on Start, opens an app store page when
 * its button handler runs, and can remove its own object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Controller
{
    public class SynotixAds : MonoBehaviour {
        public Text content, title;
        
        private void Start () {
            content.text = "Install and study Synotix English from Google Play Store. It is a popular, free and comprehensive app from Synotix Foundation for learning basic English through quizzes and easy grammar. You will learn English through your mother tongue.";
            title.text = "English for Every Indian";
        }
        
        private void Update () {

        }

        public void OpenSynotixEnglish() {
            // Hands the link to the platform, which opens it outside the app.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.bradatra.synotix_droid&hl=en");
        }

        public void DeleteSelf () {
            Destroy(this.gameObject);
        }
    }
}
