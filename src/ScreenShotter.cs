/*
 * Saves a screenshot to FileName once when the scene starts, and again each time the A key is
 * pressed.
 */
using UnityEngine;

public class ScreenShotter : MonoBehaviour
{
    public string FileName;
    
    // Start is called before the first frame update
    void Start()
    {
        ScreenCapture.CaptureScreenshot(FileName);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            ScreenCapture.CaptureScreenshot(FileName);
        }
    }
}
