/*
 * Video player screen built on PIPlayerView. OnEnable wires the buttons, the volume slider and the
 * message listeners, and OnDisable undoes them and restores portrait layout and the toggle state.
 * The slider volume is applied to the current AVPro decoder and saved under the PlayerPrefs key
 * "sliderValue", which VideoVolume reads back when the view starts. When screen orientation
 * messages arrive, the canvas reference resolution is swapped and the matching landscape or
 * portrait bars are shown. Device orientation messages drive Screen.orientation unless gravity is
 * in use.
 */
using MyTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VR;

/// <summary>
/// 视频播放界面
/// </summary>
public class SGPCPlayerView : PIPlayerView
{
    public RectTransform _TopControlRectTransform;
    public RectTransform _VideoPlayerBarRectTransform;
    public RectTransform _LandscapeTransform;
    public RectTransform _PortraitTransform;
    public GameObject mAutoShareView;
    /// <summary>
    /// Opens the version panel vesionObj; closeBtn hides it again.
    /// </summary>
    public Button vesionBtn;//左侧产品信息
    public GameObject vesionObj;
    public Text vesionTex;
    public Button closeBtn;
    public Slider _Slider;
    public Button operationBtn;
    private bool mOldUpDown;
    /// <summary>
    /// Captured from the slider at the end of OnEnable.
    /// </summary>
    private float _seliderValue;
    /// <summary>
    /// Reset on every enable and advanced by frame time in Update; OnBack acts only while its
    /// TimeOutCount is above 1.
    /// </summary>
    private CrudeElapsedTimer _EscTimer = new CrudeElapsedTimer(1);
    [HideInInspector]
    public bool mIsPortrit;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        StartCoroutine(VideoVolume());
    }
    /// <summary>
    /// A video decoder may not be current yet at Start, so this waits one frame at a time until
    /// one is, then restores the saved volume.
    /// </summary>
    IEnumerator VideoVolume()
    {
        AVProMediaPlayerCtrl avproDc = MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() as AVProMediaPlayerCtrl;
        while (avproDc == null)
        {
            avproDc = MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() as AVProMediaPlayerCtrl;
            yield return 0;
        }
        // With no saved key the first run starts at full volume.
        float _value = PlayerPrefs.GetFloat("sliderValue", 1f);
        avproDc._mediaPlayer.Control.SetVolume(_value);
        // This logs the slider's value before it is replaced on the next line.
        Debug.LogError("_Slider.value->" + _Slider.value);
        // Setting Slider.value fires onValueChanged when the value changes. If the view is
        // enabled, OnSliderValueChanged then reapplies the volume and saves it again.
        _Slider.value = avproDc._mediaPlayer.Control.GetVolume();

    }

    protected override void OnEnable()
    {
        _EscTimer.Reset();
        // The back button is wired before base.OnEnable runs.
        mBackBtn.onClick.AddListener(OnReturn);
        base.OnEnable();
        // SMT_VR is not in this list, so the view-mode picker does not offer it on this screen.
        CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(VRView.ENUM_SHOWMESH_MODE.SMT_ONED, VRView.ENUM_SHOWMESH_MODE.SMT_TWOD, 
            VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_NORMAL,VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO, VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID);
        CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetPos(mTopBar, new Vector2(0, 0));

        //左侧产品信息
        vesionBtn.onClick.AddListener(VesionInformation);
        //关闭信息栏
        closeBtn.onClick.AddListener(ClosevesionObj);
        //联系网页
        operationBtn.onClick.AddListener(OpreationOfInternet);

        // This is added before the slider is read from the decoder below, so that read also runs
        // OnSliderValueChanged when the volume differs, and saves it.
        _Slider.onValueChanged.AddListener(OnSliderValueChanged);


        CoreFramework.Message.AddListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        CoreFramework.Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        CoreFramework.Message.AddListener<C2C_Play_File>(OnPlayFile);

        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();

        // Each enable resets both the upside-down and the X-flip rendering to off.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetUpsideDown(false);
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(false);



        mAutoShareView.SetActive(false);
        // UpdateTopToggle also keeps this toggle hidden.
        mGravityToggle.gameObject.SetActive(false);

        AVProMediaPlayerCtrl avproDc = MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() as AVProMediaPlayerCtrl;
        if (avproDc != null)
        {
            // Only read when a video decoder is current; otherwise the slider keeps its last value.
            _Slider.value = avproDc._mediaPlayer.Control.GetVolume();
        }
        _seliderValue = _Slider.value;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CoreFramework.Message.RemoveListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        CoreFramework.Message.RemoveListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        CoreFramework.Message.RemoveListener<C2C_Play_File>(OnPlayFile);
        // The canvas is returned to portrait so that the next screen starts with a tall reference
        // resolution.
        SetPortrait();
        mUpsideToggle.enabled = true;
        // When the view is being deactivated, activeInHierarchy is false, so these calls reset the
        // cached state and send messages without starting the delayed coroutine.
        OnToggleGravity(false);
        OnToggleUpside(false);
        vesionBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        operationBtn.onClick.RemoveAllListeners();
        mBackBtn.onClick.RemoveAllListeners();
        // The slider loses only this listener, while the buttons are cleared of all listeners.
        _Slider.onValueChanged.RemoveListener(OnSliderValueChanged);
    }

    public override void UpdateUI(List<HardwareInterface.RawFile> listFile, HardwareInterface.RawFile file, HardwareInterface.RawFile.LocationFlags location)
    {
        base.UpdateUI(listFile, file, location);
    }

    private void OnPlayFile(C2C_Play_File msg)
    {
        HardwareInterface.RawFile file = msg._Files[msg._StartIndex];
        if (file != null)
        {
        }

    }

    private void ModeOneUpsideToggle()
    {
        // This only hides the upside toggle in SMT_ONED mode; other modes leave it as it is.
        VRView.ENUM_SHOWMESH_MODE CurMode = CoreFramework.UIViewSingleton<VRView>.Instance._CurrentMeshMode;
        if (CurMode == VRView.ENUM_SHOWMESH_MODE.SMT_ONED)
        {
            mUpsideToggle.gameObject.SetActive(false);
        }
    }
    private void OnShiftHalf()
    {
        HardwareInterface.RawFile file = GetCurrentFile();
        // The current file is handed to the material manager's ShiftCurrentFrame.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ShiftCurrentFrame(file);
    }

    protected override void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        base.OnChangeVRMode(msg);
    }

    private void OnChangeScreenOrientation(N_Broadcast_ChangeScreenOrientation msg)
    {
        // Both landscape directions share one layout and both portrait directions share the other;
        // any other orientation changes nothing.
        if (msg._Orientation == ScreenOrientation.LandscapeLeft ||
            msg._Orientation == ScreenOrientation.LandscapeRight)
        {
            SetLandscape();
        }
        else if (msg._Orientation == ScreenOrientation.Portrait ||
            msg._Orientation == ScreenOrientation.PortraitUpsideDown)
        {
            SetPortrait();
        }
    }
    public virtual void SetLandscape()
    {
        mIsPortrit = false;
        float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;
        // Long side horizontal: 1080x1920 becomes 1920x1080, and a canvas that is already
        // landscape stays the same.
        float max = Mathf.Max(x, y);
        float min = Mathf.Min(x, y);
        gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(max, min);
        _VideoPlayerBarRectTransform.offsetMin = new Vector2(_VideoPlayerBarRectTransform.offsetMin.x, 0);
        // Only the vertical offsets of the bar change, to 0 and 86, and the horizontal offsets are
        // kept.
        _VideoPlayerBarRectTransform.offsetMax = new Vector2(_VideoPlayerBarRectTransform.offsetMax.x, 86);
        _LandscapeTransform.gameObject.SetActive(true);
        _PortraitTransform.gameObject.SetActive(false);
        _VideoPlayerBarRectTransform.gameObject.SetActive(true);
        // The switch bar is hidden in landscape and shown again by SetPortrait.
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }

    /// <summary>
    /// Swaps the reference resolution back so its long side is vertical: 1920x1080 becomes 1080x1920.
    /// </summary>
    private void SetPortrait()
    {
        mIsPortrit = true;
        float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;
        gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(Mathf.Min(x, y), Mathf.Max(x, y));
        _VideoPlayerBarRectTransform.gameObject.SetActive(true);
        _LandscapeTransform.gameObject.SetActive(false);
        _PortraitTransform.gameObject.SetActive(true);
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }

    private void SetAllHide()
    {
        // Everything is hidden before Screen.orientation changes; SetLandscape or SetPortrait
        // brings the layout back when an N_Broadcast_ChangeScreenOrientation message arrives.
        _VideoPlayerBarRectTransform.gameObject.SetActive(false);
        _LandscapeTransform.gameObject.SetActive(false);
        _PortraitTransform.gameObject.SetActive(false);
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }

    private void OnChangeDeviceOrientation(N_Broadcast_ChangeDeviceOrientation msg)
    {
       // While gravity is in use, device rotation does not change the screen orientation.
       if(MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetUseGravity())
            return;

        // Only the four upright orientations are handled, and FaceUp, FaceDown and Unknown are
        // ignored. Each branch acts only when the screen is not already in that orientation.
        if (msg._Orientation == DeviceOrientation.LandscapeLeft)
        {
            if (Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }
        else if (msg._Orientation == DeviceOrientation.LandscapeRight)
        {
            if (Screen.orientation != ScreenOrientation.LandscapeRight)
            {
                // In SMT_VR mode the screen stays as it is, except for LandscapeLeft, which is the
                // one branch without this check.
                if (CoreFramework.UIViewSingleton<VRView>.Instance._CurrentMeshMode == VRView.ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }

                SetAllHide();
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
        else if (msg._Orientation == DeviceOrientation.Portrait)
        {
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                if (CoreFramework.UIViewSingleton<VRView>.Instance._CurrentMeshMode == VRView.ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }
                SetAllHide();
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
        else if (msg._Orientation == DeviceOrientation.PortraitUpsideDown)
        {
            if (Screen.orientation != ScreenOrientation.PortraitUpsideDown)
            {
                if (CoreFramework.UIViewSingleton<VRView>.Instance._CurrentMeshMode == VRView.ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }
                SetAllHide();
                Screen.orientation = ScreenOrientation.PortraitUpsideDown;
            }
        }
    }
    protected override void OnToggleUpside(bool isOn)
    {
        // The value is stored and broadcast first, and the toggle is then set from the value read
        // back from the cache.
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCamDirDown(isOn);
        CoreFramework.Bool_Base_Msg.Send<C2C_CamDirUpDown>(isOn);
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCamDirDown())
        {
            mUpsideToggle.isOn = true;
        }
        else
        {
            mUpsideToggle.isOn = false;
        }
    }

    protected override void OnToggleGravity(bool isOn)
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetUseGravity(isOn);
        CoreFramework.Bool_Base_Msg.Send<C2C_OpenCloseGravity>(isOn);
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetUseGravity())
        {
            mGravityToggle.isOn = true;
            // While gravity is on, the upside toggle is disabled; turning gravity off enables it
            // again.
            mUpsideToggle.enabled = false;
            // StartCoroutine cannot run on an inactive object, so the delayed post is skipped when
            // the view is disabled.
            if (gameObject.activeInHierarchy)
                StartCoroutine(DelayPostGravity(true));
        }
        else
        {
            mGravityToggle.isOn = false;
            mUpsideToggle.enabled = true;
            if (gameObject.activeInHierarchy)
                StartCoroutine(DelayPostGravity(false));
        }
    }

    IEnumerator DelayPostGravity(bool b)
    {
        // Waits one frame and then the end of the next frame. After that, the camera-down state is
        // set to match gravity, so turning gravity on also turns camera-down on.
        yield return 0;
        yield return new WaitForEndOfFrame();
        if (b)
            OnToggleUpside(true);
        else
            OnToggleUpside(false);
    }

    protected override void UpdateTopToggle()
    {
        mGravityToggle.gameObject.SetActive(false);
    }

    protected override void OnShare()
    {
        base.OnShare();
    }

    protected override void SetTitle(string text)
    {
        base.SetTitle(text);
    }

    //VideoPlayer
    protected override void OnPreBtn()
    {
        // Both buttons stay locked until DelayButton unlocks them, so further taps cannot start
        // another switch while one is running.
        mPreBtn.interactable = false;
        mNextBtn.interactable = false;
        this.ControllerInstance<PIPlayerController>()._ActivePlayerController.Stop();
        StartCoroutine(DelayButton(false));
    }
    protected override void OnNextBtn()
    {
        mPreBtn.interactable = false;
        mNextBtn.interactable = false;
        this.ControllerInstance<PIPlayerController>()._ActivePlayerController.Stop();
        StartCoroutine(DelayButton(true));

    }
    /// <summary>
    /// Plays the next or the previous clip 0.5 s after Stop, then waits 0.3 s more before the
    /// buttons unlock.
    /// </summary>
    IEnumerator DelayButton(bool isNext)
    {
        yield return new WaitForSeconds(0.5f);
        if (isNext)
            this.ControllerInstance<PIPlayerController>()._ActivePlayerController.PlayNext();
        else
            this.ControllerInstance<PIPlayerController>()._ActivePlayerController.PlayPre();
        yield return new WaitForSeconds(0.3f);
        mNextBtn.interactable = true;
        mPreBtn.interactable = true;
    }


    void VesionInformation()
    {
        vesionObj.gameObject.SetActive(true);
        // The label is the localized "setting_version" string, a space, and the BUNDLE_VERSION
        // value from AppInfoConfig.
        vesionTex.text = Singleton<LocalizationConfig>.Instance.GetStringByName("setting_version") + " " + Singleton<AppInfoConfig>.Instance.GetValueByKey("BUNDLE_VERSION");
    }
    void ClosevesionObj()
    {
        vesionObj.gameObject.SetActive(false);
    }

    void OnSliderValueChanged(float f)
    {
        AVProMediaPlayerCtrl avproDc = MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() as AVProMediaPlayerCtrl;
        // With no video decoder current (none yet, or a photo) the value is only kept.
        if (avproDc != null)
        {
            // The volume is written to m_Volume on the media player and also sent to its Control.
            avproDc._mediaPlayer.m_Volume = _Slider.value;
            avproDc._mediaPlayer.Control.SetVolume(avproDc._mediaPlayer.m_Volume);
        }
        // The value is saved even when no video decoder is current, so VideoVolume restores it on
        // the next start.
        PlayerPrefs.SetFloat("sliderValue", _Slider.value);
        PlayerPrefs.Save();
    }



    public override void OnBack()
    {


        // Both OnBack and OnReturn close an open share panel first and stop there; otherwise they
        // reset the UVs and ask for the file system view. Only OnBack is gated by the timer.
        if (_EscTimer.TimeOutCount > 1)
        {
            if (MonoSingleton<PIShareManager>.Instance.IsShow())
            {
                MonoSingleton<PIShareManager>.Instance.Close();
                return;
            }

            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(null);
            CoreFramework.Simple_Msg.Send<V2V_Show_FileSystem>();
        }

    }
    public void OnReturn()
    {
        if (MonoSingleton<PIShareManager>.Instance.IsShow())
        {
            MonoSingleton<PIShareManager>.Instance.Close();
            return;
        }

        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(null);
        CoreFramework.Simple_Msg.Send<V2V_Show_FileSystem>();
    }

    public override void Update()
    {
        _EscTimer.Advance(Time.deltaTime);

        // The press position is recorded only when the pointer, checked both as the mouse and as
        // touch 0, is not over UI. It is cleared to zero on release.
        if (Input.GetMouseButtonDown(0)
            && !EventSystem.current.IsPointerOverGameObject()
            && !EventSystem.current.IsPointerOverGameObject(0))
        {
            mMouseButtonDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mMouseButtonDownPos = Vector3.zero;
        }

        // The download progress is refreshed every frame.
        UpdateDownloadProgress();
    }

    void OpreationOfInternet()
    {
        // Language index 0 opens one help page and index 1 opens the other; any other index opens
        // nothing.
        if (SGPCFileSystemView._languageToggleIndex == 0)
        {
            System.Diagnostics.Process.Start("http://help.example/help_CN.html");
        }
        else if (SGPCFileSystemView._languageToggleIndex == 1)
        {
            System.Diagnostics.Process.Start("http://help.example/help.html");
        }
    }
}
