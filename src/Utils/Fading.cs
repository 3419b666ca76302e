/*
 * Draws a full-screen texture on every GUI pass with an alpha that moves toward 1 when the
 * direction is 1 and toward 0 when it is -1; each newly loaded level starts moving toward 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class Fading : MonoBehaviour
    {
        public Texture2D fadeOutTexture;
        public float fadeSpeed = 0.7f;

        int drawDepth = -1000;
        float alpha = 1f;
        int fadeDir = -1;

        void OnGUI()
        {
            // At the default 0.7 per second, a fade from 1 to 0 takes about 1.4 s.
            alpha += fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
        }

        public float BeginFade(int direction)
        {
            fadeDir = direction;
            return (fadeSpeed);
        }

        void OnLevelWasLoaded()
        {
            BeginFade(-1);
        }
    }
}
