/*
 * Shows a frame-rate readout. Update averages the per-frame rate over each timerInterval window of
 * unscaled time and recolors the text by threshold. OnGUI draws the text only while isShow and
 * GameTest.isTest are both true.
 */
using UnityEngine;

public class UIFps : MonoBehaviour {
	public float timerInterval = 0.5f;
	public bool isShow = true;
	public GUIStyle guiStyle = new GUIStyle();
    private float leftTimer;
    private int frames;
    private float accum;
    private string textData;
    private Rect posSize;

	private bool alreadyTip;
    private int lowCount;
	// Use this for initialization
	void Start () {
        // Unscaled time keeps the sampling window at real seconds even when Time.timeScale is
        // changed.
        leftTimer = timerInterval;
        guiStyle.normal.textColor = Color.red;
        guiStyle.fontSize = 20;
        posSize = new Rect(0f, 30f, 150f, 100f);
	}

    void Update() {
        frames++;
        leftTimer -= Time.unscaledDeltaTime;
        // This averages per-frame rates instead of dividing the frame count by elapsed time.
        // Frames of 0.02 s and 0.04 s give (50 + 25) / 2 = 37.5.
        accum += 1 / Time.unscaledDeltaTime;
        if (leftTimer <= 0) {
            float fps = accum / frames;
            textData = string.Format("FPS:{0:F2}", fps);
            // Below 20 is red, 20 up to 25 is yellow, and 25 or more is green.
            if (fps < 20) {
                guiStyle.normal.textColor = Color.red;
            }
            else if (fps < 25) {
                guiStyle.normal.textColor = Color.yellow;
            }
            else {
                guiStyle.normal.textColor = Color.green;
            }
            leftTimer = timerInterval;
            accum = 0;
            frames = 0;
        }
    }

    void OnGUI() {
        if (isShow &&GameTest.isTest) {
            GUI.Label(posSize, textData, guiStyle);
        }

    }
}
