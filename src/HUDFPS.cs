using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows average frame rate on the Text on this GameObject, refreshed every updateInterval seconds.
/// </summary>
public class HUDFPS : MonoBehaviour
{
    // Attach this to a Text to make a framerate display.
    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    Text thisText;

    void Start()
    {
        timeleft = updateInterval;
        thisText = GetComponent<Text>();
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // deltaTime carries timeScale too, so this reads the real frame rate; a paused frame
        // (scale 0, delta 0) reads 0.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display one fractional digit (f1 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F1}", fps);
            thisText.text = "FPS " + format;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
