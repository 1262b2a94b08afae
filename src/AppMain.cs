/*
 * Keeps the app's top-level screens in step with view messages and reacts to device input. Awake
 * links each switch-bar tab to its screen and subscribes to the show and hide messages, and
 * OnDestroy unsubscribes the same handlers. Update runs the newest back handler on Escape and
 * broadcasts orientation changes, while views manage the back handlers through PushOnBack,
 * PopOnBack and ClearOnBackStack.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The app's root: switches screens on the view messages, runs the back key's handlers and broadcasts orientation changes.</summary>
public class AppMain : MonoSingleton<AppMain>
{
    public GameObject _ConnectView;
    public GameObject _CaptureCenter;
    public GameObject _FileSystem;
    public GameObject _SwitchBar;
    public Toggle[] _Tabs;
    public GameObject[] _TabScreens;

    readonly List<Action> mOnBackStack = new List<Action>();
    DeviceOrientation mDeviceOrientation;
    ScreenOrientation mScreenOrientation;

    void Awake()
    {
        // The current orientations are cached so that the first Update broadcasts only real
        // changes.
        mDeviceOrientation = Input.deviceOrientation;
        mScreenOrientation = Screen.orientation;
        for (int i = 0; i < _Tabs.Length; i++)
        {
            // The screen is copied per iteration because the lambda would otherwise capture the
            // shared loop variable and see its final value.
            GameObject screen = _TabScreens[i];
            // A tab turning on shows its screen and turning off hides it; within a ToggleGroup,
            // turning one tab on turns the others off and so hides their screens.
            _Tabs[i].onValueChanged.AddListener(on => screen.SetActive(on));
        }
        Message.AddListener<V2V_Show_ConnectView>(OnShowConnectView);
        Message.AddListener<V2V_Show_CaptureCenter>(OnShowCaptureCenter);
        Message.AddListener<V2V_Show_FileSystem>(OnShowFileSystem);
        Message.AddListener<C2C_Show_Player>(OnShowPlayer);
        Message.AddListener<C2C_SetSwitchBar_Index>(OnSetSwitchBarIndex);
        Message.AddListener<V2V_ShowHideSwitchBar>(OnShowHideSwitchBar);
    }

    protected override void OnDestroy()
    {
        // Method-group delegates with the same method and target compare equal, so these calls
        // remove the handlers added in Awake.
        Message.RemoveListener<V2V_Show_ConnectView>(OnShowConnectView);
        Message.RemoveListener<V2V_Show_CaptureCenter>(OnShowCaptureCenter);
        Message.RemoveListener<V2V_Show_FileSystem>(OnShowFileSystem);
        Message.RemoveListener<C2C_Show_Player>(OnShowPlayer);
        Message.RemoveListener<C2C_SetSwitchBar_Index>(OnSetSwitchBarIndex);
        Message.RemoveListener<V2V_ShowHideSwitchBar>(OnShowHideSwitchBar);
        base.OnDestroy();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && mOnBackStack.Count > 0)
        {
            // Only the newest handler runs, and it stays on the stack; handlers are removed only
            // by PopOnBack or ClearOnBackStack.
            mOnBackStack[mOnBackStack.Count - 1]();
        }
        if (Input.deviceOrientation != mDeviceOrientation)
        {
            mDeviceOrientation = Input.deviceOrientation;
            Message.Send(new N_Broadcast_ChangeDeviceOrientation { _Orientation = mDeviceOrientation });
        }
        if (Screen.orientation != mScreenOrientation)
        {
            mScreenOrientation = Screen.orientation;
            Message.Send(new N_Broadcast_ChangeScreenOrientation { _Orientation = mScreenOrientation });
        }
    }

    public void ClearOnBackStack() { mOnBackStack.Clear(); }
    public void PushOnBack(Action onBack) { mOnBackStack.Add(onBack); }
    /// <summary>
    /// Popping an empty stack does nothing.
    /// </summary>
    public void PopOnBack() { if (mOnBackStack.Count > 0) mOnBackStack.RemoveAt(mOnBackStack.Count - 1); }

    void OnShowConnectView(V2V_Show_ConnectView msg)
    {
        SelectTab(0);
        // _b true shows the connect view and false shows the capture center; either way the home
        // tab is selected first.
        _ConnectView.SetActive(msg._b);
        _CaptureCenter.SetActive(!msg._b);
    }

    void OnShowCaptureCenter(V2V_Show_CaptureCenter msg)
    {
        SelectTab(0);
        _ConnectView.SetActive(false);
        _CaptureCenter.SetActive(true);
    }

    void OnShowFileSystem(V2V_Show_FileSystem msg)
    {
        // The file system screen is shown without changing which tab is selected.
        _FileSystem.SetActive(true);
    }

    void OnShowPlayer(C2C_Show_Player msg)
    {
        _FileSystem.SetActive(false);
    }

    void OnSetSwitchBarIndex(C2C_SetSwitchBar_Index msg) { SelectTab(msg._Index); }

    void OnShowHideSwitchBar(V2V_ShowHideSwitchBar msg) { _SwitchBar.SetActive(msg._b); }

    void SelectTab(int index)
    {
        // An index outside _Tabs throws.
        _Tabs[index].isOn = true;
    }
}
