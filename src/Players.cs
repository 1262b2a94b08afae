using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

/// NAME NOT ATTESTED: type of PIPlayerController._ActivePlayerController / PIPhotoPlayerView._PhotoPlayerController base.
public class PIBasePlayerController : UIController
{
    public RawFile _CurFile;
    public List<RawFile> _Files;
    public int _CurrentIndex;
    public void Stop() { }
    public void PlayNext() { }
}

public class PIVideoPlayerController : PIBasePlayerController
{
    public RawFile.LocationFlags _LocationFlags;
    public void DeInit() { }
    public void InitAndPlay(List<RawFile> files, int startIndex, RawFile.LocationFlags loc) { }
    public void Pause() { }
}

/// NAME NOT ATTESTED: type of PIPhotoPlayerView._PhotoPlayerController.
public class PIPhotoPlayerController : PIBasePlayerController { }

public class PIPlayerController : UIController
{
    public PIBasePlayerController _ActivePlayerController;
    public void ShareCurFile() { }
}

public class PIPlayerView : UIView
{
    public Button mBackBtn;
    public RectTransform mTopBar;
    public Toggle mGravityToggle;
    public Toggle mUpsideToggle;
    public Button mPreBtn;
    public Button mNextBtn;
    protected Vector3 mMouseButtonDownPos;

    public virtual void UpdateUI(List<RawFile> listFile, RawFile file, RawFile.LocationFlags location) { }
    protected virtual void OnChangeVRMode(C2C_Change_VRMode msg) { }
    protected virtual void OnToggleUpside(bool isOn) { }
    protected virtual void OnToggleGravity(bool isOn) { }
    protected virtual void UpdateTopToggle() { }
    protected virtual void OnShare() { }
    protected virtual void SetTitle(string text) { }
    protected virtual void OnPreBtn() { }
    protected virtual void OnNextBtn() { }
    public virtual void OnBack() { }
    public virtual void Update() { }
    protected RawFile GetCurrentFile() => default;
    protected void UpdateDownloadProgress() { }
}

public class USBPlayerView : PIPlayerView
{
    public bool mIsPortrit;
}

public class PIVideoPlayerView : UIView
{
    public PIVideoPlayerController _VideoPlayerController;
}

public class PIPhotoPlayerView : UIView
{
    public PIPhotoPlayerController _PhotoPlayerController;
}
