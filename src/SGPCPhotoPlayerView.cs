/*
 * Photo player screen with a button that opens a native folder picker. If the picker returns a
 * path, the current photo file and that path are passed to the SgpcMsg coroutine ShareToAbroad11.
 */
using SimpleJSON;
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.NovelQuickTask;
using UnityEngine.UI;
/// <summary>
/// 图片播放界面
/// </summary>
public class SGPCPhotoPlayerView : PIPhotoPlayerView
{

    public Button ZMBtn;
    public InputField inputfield;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The listener added here is removed in OnDisable, which also clears any other listeners
        // on ZMBtn.
        ZMBtn.onClick.AddListener(ZMOpenSelectDirectoryDialog);
  
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ZMBtn.onClick.RemoveAllListeners();
    }

    public void getCurrentFiles(string _path)
    {
        int i = _PhotoPlayerController._CurrentIndex;

        // The coroutine is only started and not awaited, so this method returns at once.
        StartCoroutine(MonoSingleton<HardwareInterface.SgpcMsg>.Instance.ShareToAbroad11(_PhotoPlayerController._Files[i], _path));
    }

    public void ZMOpenSelectDirectoryDialog()
    {
        string filter = "选择媒体库位置";
        // The prompt is passed to the native dialog as UTF-8 bytes, while the returned path is
        // read as a UTF-16 string.
        byte[] filter_bytes = System.Text.Encoding.UTF8.GetBytes(filter);
        IntPtr path_ptr = PiMessage.OpenSelectDirectoryDialog(filter_bytes);
        string path_str = Marshal.PtrToStringUni(path_ptr);
        // A cancelled dialog, or one that returns an empty path, ends here with only a log
        // message.
        if (path_str.IsNullOrEmpty())
        {
            Debug.LogError("dir null");
            return;
        }
        getCurrentFiles(path_str);
    }
}
