/*
 * Counts frames and, about once a second, turns the count into a frames-per-second figure. It
 * shows the figure in the assigned Text, coloured green above 50, yellow above 40 and red
 * otherwise. When no Text is assigned, Update sets a flag so OnGUI draws the same figure as an
 * immediate-mode label instead.
 */
using System.Reflection;
using System;
using UnityEngine;
using UnityEngine.UI;

[Obfuscation(Exclude = true)]
public class FPS : MonoBehaviour {

    private bool guiFps;

    public Text fpsText;

    private long mFrameCount;

    private long mLastFrameTime = 0;

    /// <summary>
    /// Static, so every FPS instance shares and overwrites the last measured rate.
    /// </summary>
    private static long mLastFps = 0;

    public static long TickToMilliSec(long tick)
    {
        return tick / TimeSpan.TicksPerMillisecond;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        UpdateTick();
        if (fpsText != null)
        {
            guiFps = false;
            if (mLastFps > 50)
                fpsText.color = new Color(0, 1, 0);
            else if (mLastFps > 40)
                fpsText.color = new Color(1, 1, 0);
            else
                fpsText.color = new Color(1, 0, 0);
            fpsText.text = mLastFps + "";
        }
        else
        {
            guiFps = true;
        }
    }

    void OnGUI()
    {
        if (guiFps == true)
        {
            DrawFps();
        }
    }


    void DrawFps()
    {
        if (mLastFps > 50)
            GUI.color = new Color(0, 1, 0);
        else if (mLastFps > 40)
            GUI.color = new Color(1, 1, 0);
        else
            GUI.color = new Color(1, 0, 0);
        GUI.Label(new Rect(50, 32, 64, 24), "fps: " + mLastFps + "");
    }

    void UpdateTick()
    {
        mFrameCount++;

        long now = TickToMilliSec(DateTime.Now.Ticks);

        // The first frame only starts the timer; no rate is produced until a full second has
        // passed.
        if (mLastFrameTime == 0)
            mLastFrameTime = TickToMilliSec(DateTime.Now.Ticks);

        if (now - mLastFrameTime >= 1000)
        {
            // Example: 61 frames over 1016 ms gives 61 / 1.016 ≈ 60.04, which is truncated to 60;
            // the counter then restarts for the next window.
            mLastFps = (long)(mFrameCount * 1.0f / ((now - mLastFrameTime) / 1000.0f));
            mFrameCount = 0;
            mLastFrameTime = now;
        }
    }

}
