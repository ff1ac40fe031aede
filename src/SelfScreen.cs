/*
 * Saves numbered PNG screenshots into a Screenshots folder on key presses. F11 renders the listed
 * cameras offscreen at a chosen resolution, and F6 captures the game view with its GUI at four
 * times screen size. Both paths share a PlayerPrefs counter that names each file and is advanced
 * after each save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Camera))]
public class SelfScreen : MonoBehaviour {
    Camera cam;
    /// <summary>
    /// These cameras make up the F11 capture, so the component's own camera appears only if it is
    /// in this list.
    /// </summary>
    public List<Camera> cameras;
    public int xres=2048, yres=1536;

	// Use this for initialization
	void Start () {
        cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            CaptureScreenshot(cam, xres, yres);
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            CaptureScreenshotWithGUI(cam);
        }
	}

    void CaptureScreenshot(Camera c, int? resx, int? resy)
    {        
        // A missing counter starts at zero, so the first file is screen_0.png.
        if (!PlayerPrefs.HasKey("LastScreenshot"))
            PlayerPrefs.SetInt("LastScreenshot", 0);
        int num = PlayerPrefs.GetInt("LastScreenshot");

        int rx = resx.HasValue ? resx.Value : 2048, ry = resy.HasValue ? resy.Value : 1536;
        RenderTexture tmpBuffer = new RenderTexture(rx, ry, 24);

        // Rendering in ascending depth lets higher-depth cameras draw over lower ones in the
        // shared buffer; each camera's own target is restored afterwards.
        foreach (Camera cc in cameras.OrderBy(x=>x.depth))
        {
            RenderTexture backupBuffer = cc.targetTexture;
            cc.targetTexture = tmpBuffer;
            cc.Render();
            cc.targetTexture = backupBuffer;
        }      
        // ReadPixels copies from the active render texture, so the buffer must be made active
        // before reading.
        RenderTexture.active = tmpBuffer;

        Texture2D screenTexture = new Texture2D(rx, ry, TextureFormat.RGB24, false);
        screenTexture.ReadPixels(new Rect(0, 0, rx, ry), 0, 0);
        RenderTexture.active = null;

        c.targetTexture = null;

        byte[] bytes = screenTexture.EncodeToPNG();
        Destroy(tmpBuffer);
        Destroy(screenTexture);

        if (!System.IO.Directory.Exists("Screenshots"))
        {
            System.IO.Directory.CreateDirectory("Screenshots");
        }
        System.IO.File.WriteAllBytes("Screenshots/screen_" + num + ".png", bytes) ;

        PlayerPrefs.SetInt("LastScreenshot", num + 1);
    }

    private void CaptureScreenshotWithGUI(Camera c) { 
        if (!PlayerPrefs.HasKey("LastScreenshot"))
            PlayerPrefs.SetInt("LastScreenshot", 0);
        int num = PlayerPrefs.GetInt("LastScreenshot");

        if (!System.IO.Directory.Exists("Screenshots"))
        {
            System.IO.Directory.CreateDirectory("Screenshots");
        }

        // A supersize factor of 4 captures the game view, GUI included, at four times the screen
        // resolution.
        Application.CaptureScreenshot("Screenshots/screen_" + num + ".png",4);

        PlayerPrefs.SetInt("LastScreenshot", num + 1);

    }

}
