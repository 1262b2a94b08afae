/*
 * Singleton that holds a camera texture and a Java camera object; StartCamera caps the frame rate
 * at 30, and the other lifecycle methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class USBOneDeviceCamera : MonoSingleton<USBOneDeviceCamera>
{

    private Texture2D mTexture;

    private AndroidJavaObject mCameraPanoObject;
    private bool isPlaying;

	// Use this for initialization
    void Awake()
    {
    }

    public void UpdateFrame()
    {
    }

    public Texture2D GetTexture()
    {
        return mTexture;
    }

    public void StartCamera()
    {
        // Applies to the whole application, not just this camera.
        Application.targetFrameRate = 30;
    }

    public void StopCamera()
    {
    }

    /**
    * @brief 应用暂停
    * @param [in]pause 是否
    */
    void OnApplicationPause(bool pause)
    {
    }
}
