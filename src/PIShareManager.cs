/*
 * Builds and tears down a share panel. SetAvailablePlatforms fixes the platform list, and Share
 * rebuilds a child object with one labelled button per platform. A tap hands the remembered file's
 * location and thumbnail to SharePlatforms, then closes the panel. Whether the panel object exists
 * is the only open or closed state.
 */
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;

public enum Platform { WEIXIN, WEIXIN_CIRCLE, QQ, QZONE, FACEBOOK, YOUTUBE }

/// <summary>The share panel: one button per platform set for the device (child "SharePanel/&lt;platform&gt;").</summary>
public class PIShareManager : MonoSingleton<PIShareManager>
{
    /// <summary>
    /// Starts empty, so a Share before SetAvailablePlatforms builds a panel with no buttons.
    /// </summary>
    Platform[] mPlatforms = new Platform[0];
    GameObject mPanel;
    RawFile mFile;
    bool mIsPano;

    public void SetAvailablePlatforms(Platform[] platforms)
    {
        mPlatforms = platforms;
    }

    public void Init(bool a, bool b, bool c, bool d)
    {
    }

    public void Share(RawFile file, bool isPano)
    {
        // Closing first makes a second Share replace the earlier panel instead of stacking another
        // one.
        Close();
        mFile = file;
        mIsPano = isPano;
        mPanel = new GameObject("SharePanel");
        mPanel.transform.SetParent(transform, false);
        foreach (Platform platform in mPlatforms)
        {
            GameObject button = new GameObject(platform.ToString());
            button.transform.SetParent(mPanel.transform, false);
            button.AddComponent<Text>().text = platform.ToString();
            // Each listener keeps its own copy of the platform it was built for.
            Platform target = platform;
            button.AddComponent<Button>().onClick.AddListener(() => OnPlatform(target));
        }
    }

    void OnPlatform(Platform platform)
    {
        SharePlatforms.Share(platform.ToString(), mFile.getLocation(), mFile.getThumbLocal(), mIsPano);
        Close();
    }

    public bool IsShow()
    {
        // Close sets the field to null, so this turns false at once, even though Unity's Destroy
        // removes the object only later in the frame.
        return mPanel;
    }

    public void Close()
    {
        if (mPanel)
        {
            Destroy(mPanel);
        }
        mPanel = null;
    }
}
