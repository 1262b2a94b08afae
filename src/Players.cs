/*
 * Drives the file player screen. PIPlayerController hears C2C_Show_Player, picks the video or
 * photo controller by the tapped file's type, shows the matching views and starts playback. On
 * V2V_Show_FileSystem it hides those views and stops the decoder. The play controllers keep the
 * list, index and location of the current file, and stepping moves to a file of the same type and
 * replays it through DecoderManager. PIPlayerView wires its buttons and the back handler only
 * while enabled and leaves the rest to subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

/// <summary>Plays the files of a list one at a time through a decoder of the DecoderManager.</summary>
public abstract class PIBasePlayerController : UIController
{
    public RawFile _CurFile;
    public List<RawFile> _Files;
    public int _CurrentIndex;
    public RawFile.LocationFlags _LocationFlags;

    /// <summary>
    /// startIndex must be a valid index of files. The list is kept by reference, and the decoder is
    /// started before the view's UpdateUI runs.
    /// </summary>
    public void InitAndPlay(List<RawFile> files, int startIndex, RawFile.LocationFlags loc)
    {
        _Files = files;
        _CurrentIndex = startIndex;
        _LocationFlags = loc;
        _CurFile = files[startIndex];
        Play(_CurFile);
        ViewInstance<PIPlayerView>().UpdateUI(files, _CurFile, loc);
    }

    /// <summary>The next file of the list that is of the current file's type, from the start after the last.</summary>
    public void PlayNext()
    {
        PlayBy(1);
    }

    /// <summary>The previous file of the list that is of the current file's type, from the end before the first.</summary>
    public void PlayPre()
    {
        PlayBy(-1);
    }

    /// <summary>
    /// Walks the list in the step direction, wrapping around, until it meets a file of the current
    /// file's type. Adding Count keeps the sum non-negative, since C#'s % keeps the sign of the
    /// dividend. With five files and index 0, a step of -1 gives (0 - 1 + 5) % 5 = 4. If no other
    /// file shares the type, the walk ends back on the current index and replays it.
    /// </summary>
    void PlayBy(int step)
    {
        int next = _CurrentIndex;
        do
        {
            next = (next + step + _Files.Count) % _Files.Count;
        }
        while (_Files[next].getType() != _CurFile.getType());
        // Going through InitAndPlay changes the index, file, decoder and title together.
        InitAndPlay(_Files, next, _LocationFlags);
    }

    public virtual void Stop()
    {
        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }

    protected abstract void Play(RawFile file);
}

public class PIVideoPlayerController : PIBasePlayerController
{
    protected override void Play(RawFile file)
    {
        MonoSingleton<DecoderManager>.Instance.StartVideoFileDecoder(file);
    }

    /// <summary>
    /// Stops the current decoder's player rather than the decoder itself, unlike the base Stop;
    /// DeInit is what stops the decoder.
    /// </summary>
    public override void Stop()
    {
        Player().Stop();
    }

    public void Pause()
    {
        Player().Pause();
    }

    public void DeInit()
    {
        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }

    /// <summary>
    /// The current decoder must be an AVProMediaPlayerCtrl, or this cast throws
    /// InvalidCastException.
    /// </summary>
    AVProMediaPlayerCtrl Player()
    {
        return (AVProMediaPlayerCtrl)MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder();
    }
}

public class PIPhotoPlayerController : PIBasePlayerController
{
    protected override void Play(RawFile file)
    {
        MonoSingleton<DecoderManager>.Instance.StartPhotoDecoder(file);
    }
}

/// <summary>The player screen's controller: opens the tapped file with the video or the photo controller, closes on the way back to the files.</summary>
public class PIPlayerController : UIController
{
    public PIBasePlayerController _ActivePlayerController;

    protected override void Awake()
    {
        Message.AddListener<C2C_Show_Player>(OnShowPlayer);
        Message.AddListener<V2V_Show_FileSystem>(OnShowFileSystem);
    }

    protected override void OnDestroy()
    {
        Message.RemoveListener<C2C_Show_Player>(OnShowPlayer);
        Message.RemoveListener<V2V_Show_FileSystem>(OnShowFileSystem);
    }

    void OnShowPlayer(C2C_Show_Player msg)
    {
        // The tapped file decides the controller. Passing true lets GetComponentInChildren find
        // controllers on inactive children too.
        RawFile file = msg._Files[msg._StartIndex];
        bool isVideo = file.getType() == RawFile.FileType.TYPE_VIDEO;
        if (isVideo)
            _ActivePlayerController = GetComponentInChildren<PIVideoPlayerController>(true);
        else
            _ActivePlayerController = GetComponentInChildren<PIPhotoPlayerController>(true);
        // The views are set up before InitAndPlay because InitAndPlay calls UpdateUI on
        // PIPlayerView.
        ViewInstance<PIPlayerView>().Show();
        ViewInstance<PIVideoPlayerView>().gameObject.SetActive(isVideo);
        ViewInstance<PIPhotoPlayerView>().gameObject.SetActive(!isVideo);
        _ActivePlayerController.InitAndPlay(msg._Files, msg._StartIndex, msg._Loc);
    }

    void OnShowFileSystem(V2V_Show_FileSystem msg)
    {
        ViewInstance<PIPlayerView>().Hide();
        ViewInstance<PIVideoPlayerView>().Hide();
        ViewInstance<PIPhotoPlayerView>().Hide();
        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }

    public void ShareCurFile()
    {
        // Always marks the file as panoramic. A file must have been opened first, since
        // _ActivePlayerController stays null until the first C2C_Show_Player.
        MonoSingleton<PIShareManager>.Instance.Share(_ActivePlayerController._CurFile, true);
    }
}

/// <summary>The player screen: top bar with back, title, share and the upside/gravity toggles, previous/next clip.</summary>
public abstract class PIPlayerView : UIView
{
    public Button mBackBtn;
    public RectTransform mTopBar;
    public Text mTitle;
    public Button mShareBtn;
    public Toggle mGravityToggle;
    public Toggle mUpsideToggle;
    public Button mPreBtn;
    public Button mNextBtn;
    protected Vector3 mMouseButtonDownPos;

    /// <summary>
    /// Listeners and the back handler are added on every enable and removed on every disable.
    /// Hiding and reshowing the view therefore never registers them twice, and the toggles are
    /// refreshed each time the view appears.
    /// </summary>
    protected override void OnEnable()
    {
        mShareBtn.onClick.AddListener(OnShare);
        mPreBtn.onClick.AddListener(OnPreBtn);
        mNextBtn.onClick.AddListener(OnNextBtn);
        mUpsideToggle.onValueChanged.AddListener(OnToggleUpside);
        mGravityToggle.onValueChanged.AddListener(OnToggleGravity);
        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);
        MonoSingleton<AppMain>.Instance.PushOnBack(OnBack);
        UpdateTopToggle();
    }

    protected override void OnDisable()
    {
        mShareBtn.onClick.RemoveListener(OnShare);
        mPreBtn.onClick.RemoveListener(OnPreBtn);
        mNextBtn.onClick.RemoveListener(OnNextBtn);
        mUpsideToggle.onValueChanged.RemoveListener(OnToggleUpside);
        mGravityToggle.onValueChanged.RemoveListener(OnToggleGravity);
        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);
        // Pairs with the PushOnBack made in OnEnable.
        MonoSingleton<AppMain>.Instance.PopOnBack();
    }

    public virtual void UpdateUI(List<RawFile> listFile, RawFile file, RawFile.LocationFlags location)
    {
        SetTitle(file.getName());
    }

    protected virtual void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        UpdateTopToggle();
    }

    protected virtual void OnShare()
    {
        GetComponentInChildren<USBShareView>(true).Show();
    }

    protected virtual void SetTitle(string text)
    {
        mTitle.text = text;
    }

    protected RawFile GetCurrentFile()
    {
        // Reaches through PIPlayerController, so this works only after a C2C_Show_Player has
        // chosen an active controller.
        return ControllerInstance<PIPlayerController>()._ActivePlayerController._CurFile;
    }

    protected void UpdateDownloadProgress()
    {
    }

    protected abstract void OnToggleUpside(bool isOn);
    protected abstract void OnToggleGravity(bool isOn);
    protected abstract void UpdateTopToggle();
    protected abstract void OnPreBtn();
    protected abstract void OnNextBtn();
    public abstract void OnBack();
    public abstract void Update();
}

public class PIVideoPlayerView : UIView
{
    protected PIVideoPlayerController _VideoPlayerController;

    protected override void Awake()
    {
        _VideoPlayerController = ControllerInstance<PIVideoPlayerController>();
    }
}

public class PIPhotoPlayerView : UIView
{
    protected PIPhotoPlayerController _PhotoPlayerController;

    protected override void Awake()
    {
        _PhotoPlayerController = ControllerInstance<PIPhotoPlayerController>();
    }
}
