/*
 * Measures frame rate by counting frames over windows of at least 0.3 seconds of real time, then
 * shows the rate on an attached GUIText when one exists. Start builds white and red label styles
 * from the inspector font settings and sets the first window's start time, and Update switches to
 * the red style when the rate drops below 27.
 */
using UnityEngine;

public class FPSView : MonoBehaviour
{
    /// <summary>
    /// Shortest window, in seconds, before the rate is recomputed.
    /// </summary>
    const float  INTERVAL = 0.3f;

    public FontStyle fontStyle;
    public int fontSize;

    public GUIStyleState normalFontStyleState;
    public GUIStyleState redFontStyleState;
    GUIStyle normalGuiStyle;
    GUIStyle redGuiStyle;
    GUIStyle guiStyle;

    string fps = "none";
	// Use this for initialization
	void Start ()
    {
        prevTime = Time.realtimeSinceStartup;
        normalFontStyleState = new GUIStyleState { textColor = Color.white };
        redFontStyleState = new GUIStyleState { textColor = Color.red };

        normalGuiStyle = new GUIStyle { fontStyle = fontStyle , fontSize = fontSize , normal = normalFontStyleState};
        redGuiStyle = new GUIStyle { fontStyle = fontStyle , fontSize = fontSize , normal = redFontStyleState};

        guiStyle = normalGuiStyle;
	}
	
	// Update is called once per frame
	void Update ()
    {
        ++frame;
        float time = Time.realtimeSinceStartup - prevTime;
        if (time >= INTERVAL)
        {
            // Example: 18 frames over 0.3 s gives 60fps, while 7 frames over 0.35 s gives 20 and
            // selects red.
            float v = frame / time;
            fps = v.ToString() + "fps";

            prevTime = Time.realtimeSinceStartup;
            // Resetting both starts a fresh window, so each reading averages only that window's
            // frames.
            frame = 0;

            if (GetComponent<GUIText>())
            {
                GetComponent<GUIText>().text = fps;
                GetComponent<GUIText>().fontSize = fontSize;
                GetComponent<GUIText>().fontStyle = fontStyle;
            }

            if(v < 27)
            {
                guiStyle = redGuiStyle;
            }
            else
            {
                guiStyle = normalGuiStyle;
            }
        }

    }

    private void OnGUI()
    {
        bool debugOn = false;

        if(!debugOn)
        {
            return;
        }

        if (!GetComponent<GUIText>())
        {
            Rect r = new Rect(0, 0, 80, 20);
            GUI.Box(r, string.Empty);
            GUI.Box(r, string.Empty);
            GUI.Label(r, fps, guiStyle);
        }
    }

    private float prevTime = 0.0f;
    private int frame = 0;
}
