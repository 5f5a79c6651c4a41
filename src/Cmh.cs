/*
 * While snap is on, saves a PNG screenshot into folder about every half second, named by frame
 * count; for example, frame 42 gives "0042 shot.png".
 */
using UnityEngine;

public class Cmh : MonoBehaviour {
    public string folder = "ScreenshotFolder";
    public int frameRate = 1;
    public bool snap = false;

    private float timecheck;

    void Start() {
        // Creates the folder once at start so captures have somewhere to write.
        System.IO.Directory.CreateDirectory(folder);
    }

    void Update() {
        if(snap) { 
            timecheck += Time.deltaTime;
            if(timecheck >= 0.5f)
            {
                timecheck = 0;
                ScreenCapture.CaptureScreenshot(string.Format("{0}/{1:D04} shot.png", folder, Time.frameCount));
            }
        }


    }
}
