/*
 * Drives a UI Image's alpha along a timeline measured from Start: hidden for phase1 seconds, faded
 * in over fadeTime, held opaque for phase2 seconds, faded out over fadeTime, then hidden. Start
 * resets the time scale to 1, calls GameTime.StartPauseNoStop and works out the segment
 * boundaries, and Update picks the segment each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TormeVex
{
    /// <summary>
    /// Used in the Start menu, keeps the image hidden for phase1 seconds, fades it in,
    /// shows it for phase2 seconds and then fades it out again.
    /// </summary>
    public class FadeImage : MonoBehaviour
    {

        private bool debug = false;

        float alphaOn = 1.0f;
        float alphaOff = 0.0f;
        public float phase1 = 2f;
        public float phase2 = 2f;
        public float fadeTime = 2f;

        float time1;
        float time2;
        float time3;
        float time4;

        float fadeSpeed;
        float startTime;

        private Color color;

        private Image image;

        void Start()
        {
            Time.timeScale = 1f;
            GameTime.StartPauseNoStop();

            startTime = Time.time;
            image = GetComponent<Image>();
            color = image.color;

            // Cumulative offsets from startTime; with the defaults 2, 2 and 2: time1 2, time2 4,
            // time3 6, time4 8.
            time1 = phase1;
            time2 = time1 + fadeTime;
            time3 = time2 + phase2;
            time4 = time3 + fadeTime;

            // Alpha change per second; a fadeTime of 2 gives 0.5.
            fadeSpeed = 1f / fadeTime;

            if (debug) Debug.Log("name " + name + " Time 1:" + time1);
            if (debug) Debug.Log("name " + name + " Time 2:" + time2);
            if (debug) Debug.Log("name " + name + " Time 3:" + time3);
            if (debug) Debug.Log("name " + name + " Time 4:" + time4);
            if (debug) Debug.Log("name " + name + " Time startTime:" + startTime);
            if (debug) Debug.Log("name " + name + " Time now:" + Time.time);
        }

        void Update()
        {

            // Checks run from the latest boundary back, so each frame falls into exactly one
            // segment.
            if (Time.time > startTime + time4)
            {
                SetColor(alphaOff);
                if (debug) Debug.Log("name " + name + " Time: larger than 4 " + time4 + " - " + Time.time + " = " + startTime);
            }
            else if (Time.time > startTime + time3)
            {
                // Fade out: 7 s after start with the defaults gives 1 - (7 - 6) * 0.5 = 0.5.
                float value = 1 - ((Time.time - (startTime + time3)) * fadeSpeed);
                SetColor(value);
                if (debug) Debug.Log("name " + name + " Time: larger than 3 " + time3 + " - " + Time.time + " = " + startTime);
            }
            else if (Time.time > startTime + time2)
            {
                SetColor(alphaOn);
                if (debug) Debug.Log("name " + name + " Time: larger than 2 " + time2 + " - " + Time.time + " = " + startTime);
            }
            else if (Time.time > startTime + time1)
            {
                // Fade in: 3 s after start gives (3 - 2) * 0.5 = 0.5.
                float value = (Time.time - (startTime + time1)) * fadeSpeed;
                SetColor(value);
                if (debug) Debug.Log("name " + name + " Time: larger than 1 " + time1 + " - " + Time.time + " = " + startTime);
            }
            else
            {
                SetColor(alphaOff);
                if (debug) Debug.Log("name " + name + "Time: smaller than 1 " + Time.time + " = " + startTime);
            }
        }

        private void SetColor(float alpha)
        {
            // Keeps the RGB read in Start and changes only the alpha.
            Color temp = new Color(color.r, color.g, color.b, alpha);
            image.color = temp;
        }
    }

}
