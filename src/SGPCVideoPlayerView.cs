/*
 * Video player screen with a folder-picker button. After a path is chosen, the player is stopped
 * and released, and the SgpcMsg coroutine ShareToAbroad11 runs with the current file and that
 * path. When it has finished, the same file list, index and location flags are loaded and played
 * again, and playback is paused after 0.5 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.NovelQuickTask;
using UnityEngine.UI;
/// <summary>
/// 视频播放
/// </summary>

public class SGPCVideoPlayerView : PIVideoPlayerView
{
    public Button ZMBtn;
    public InputField inputfield;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The listener is removed in OnDisable, and that call clears every other listener on ZMBtn
        // as well.
        ZMBtn.onClick.AddListener(ZMOpenSelectDirectoryDialog);

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ZMBtn.onClick.RemoveAllListeners();
    }


   
    public IEnumerator getCurrentFiles(string _path)
    {
        // The player is stopped and released before the coroutine runs, and it is rebuilt only
        // after that coroutine has finished.
        this.ControllerInstance<PIVideoPlayerController>().Stop();
        this.ControllerInstance<PIVideoPlayerController>().DeInit();
        int i = _VideoPlayerController._CurrentIndex;
        yield return StartCoroutine(MonoSingleton<HardwareInterface.SgpcMsg>.Instance.ShareToAbroad11(_VideoPlayerController._Files[i],  _path));
        PIVideoPlayerController playercontroller = this.ControllerInstance<PIVideoPlayerController>();
        // The file list, index and flags are read from the controller again after the wait and
        // then reused for the same file.
        playercontroller.InitAndPlay(playercontroller._Files, playercontroller._CurrentIndex, playercontroller._LocationFlags);
        yield return new WaitForSeconds(0.5f);
        playercontroller.Pause();
    }

    public void ZMOpenSelectDirectoryDialog()
    {
        string filter = "选择媒体库位置";
        byte[] filter_bytes = System.Text.Encoding.UTF8.GetBytes(filter);
        IntPtr path_ptr = PiMessage.OpenSelectDirectoryDialog(filter_bytes);
        // The native path is read as a UTF-16 string; an empty or missing path ends with a log
        // message.
        string path_str = Marshal.PtrToStringUni(path_ptr);
        if (path_str.IsNullOrEmpty())
        {
            Debug.LogError("dir null");
            return;
        }

        StartCoroutine(getCurrentFiles(path_str));

    }
}
