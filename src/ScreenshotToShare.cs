/*
 * Holds at most one shared screenshot per game. Capture grabs the screen only when no screenshot
 * is held. ShareCurrentScreenshot passes the held texture to the share utility and logs an
 * analytics event. Each game reset destroys the texture so the next Capture takes a fresh one.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GameAnalyticsSDK;

public class ScreenshotToShare : MonoBehaviourSingleton<ScreenshotToShare>
{
    public Texture2D Screenshot;

    private bool exist;

    public void Awake()
    {
        GameController.OnGameReset += OnGameReset;
    }

    private void OnGameReset()
    {
        if (Screenshot != null)
        {
            // The texture is destroyed explicitly because Texture2D memory is not freed by
            // dropping the reference.
            Destroy(Screenshot);
        }
        Screenshot = null;
        exist = false;
    }

    public void Capture()
    {
        // A screenshot taken earlier in the same game is kept, and repeat calls do nothing.
        if (IsScreenshotExist()) return;
        exist = true;

        Screenshot = CaptureScreen();
    }
    
    public Texture2D CaptureScreen()
    {
        // One screen-sized render texture with a 24-bit depth buffer receives every camera in
        // turn. Later cameras draw over earlier ones, so the composite matches the on-screen
        // layering order.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        foreach (Camera c in Camera.allCameras)
        {
            c.targetTexture = renderTexture;
            c.Render();
            c.targetTexture = null;
        }
        // ReadPixels copies from the active render texture, so this must be set before reading.
        RenderTexture.active = renderTexture;
        
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels to the texture so it can be used for rendering.
        texture.Apply();
        
        Camera.main.targetTexture = null;
        // The active target is reset and the temporary render texture destroyed. The returned
        // Texture2D is owned by the caller.
        RenderTexture.active = null;
        Destroy(renderTexture);

        return texture;
    }

    public void ShareCurrentScreenshot(string text = "")
    {
        if (IsScreenshotExist())
        {
            UM_ShareUtility.ShareMedia("Road Draw Racing", text, Screenshot);
            GameAnalytics.NewDesignEvent("Social:ScreenshotShare");
        }
    }

    public bool IsScreenshotExist()
    {
        return Screenshot != null;
    }
}
