/*
 * File system screen that owns the edit toggle and the RZFileListView among its children. Turning
 * the toggle on or off shows or hides RZFileEditView and the switch bar and sets the controller's
 * mode. When the controller changes mode, UpdateOperationType sets the toggle to match. Every
 * change of the toggle from code removes its listeners, sets isOn and adds OnToggleFileSelect
 * back, so the change does not call back into this view. Disabling leaves edit mode, marks the
 * list dirty and clears it, so the next enable refills it.
 */
using System;
using CoreFramework;
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;
using DG.Tweening;

/*
 * ReZolution File System View Controller
 * */

public class RZFileSystemView : PIFileSystemView
{
    [HideInInspector]
    public RZFileListView mFileListView;

    #region
    protected override void Awake()
    {
        base.Awake();
        // Passing true also searches inactive children, so the list is found even when its object
        // starts disabled.
        mFileListView = gameObject.GetComponentInChildren<RZFileListView>(true);
    }

    protected override void Start()
    {
        mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        // The edit bar starts hidden, whatever its state in the scene.
        UIViewSingleton<RZFileEditView>.Instance.Hide();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mToggleFileEdit.onValueChanged.RemoveAllListeners();
    }

    protected override void OnEnable()
    {
        // The remote service is told to use the default portrait orientation each time the screen
        // is shown.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
        Message.AddListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        // Every visit starts outside edit mode with the toggle visible.
        ShowHideEditView(false);
        mToggleFileEdit.gameObject.SetActive(true);

    }
    protected override void OnDisable()
    {
        ShowHideEditView(false);
        // Marking the list dirty and clearing it makes RZFileListView rebuild from local files on
        // its next OnEnable.
        mFileListView.SetDownloadDirty();
        mFileListView.Clear();

        Message.RemoveListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);
    }
    #endregion



    #region
    private void OnToggleFileSelect(Boolean b)
    {
        ShowHideEditView(b);
    }
    #endregion
    #region
    /// <summary>
    /// For example, true shows the edit bar, hides the switch bar, sets FOT_DEL and turns the
    /// toggle on; false does the reverse with FOT_NONE. ChangeFileOperationType calls back into
    /// UpdateOperationType, which sets the toggle again with the same listener swap.
    /// </summary>
    public override void ShowHideEditView(Boolean b)
    {
        if (b)
        {
            UIViewSingleton<RZFileEditView>.Instance.Show();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
            ControllerInstance<RZFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
            // Removing the listener before setting isOn keeps OnToggleFileSelect from firing and
            // re-entering this method. RemoveAllListeners also drops any other listener on the
            // toggle.
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);

        }
        else
        {
            UIViewSingleton<RZFileEditView>.Instance.Hide();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
            ControllerInstance<RZFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    public void DeleteFileUpdateView(RawFile file)
    {
        mFileListView.DeleteUpdateView(file);
    }


    public void FillFileView()
    {
        // Unity's bool conversion is false when the component is missing or destroyed, so a fill
        // before Awake finds the list does nothing.
        if (mFileListView)
        {
            mFileListView.FillFileView();
        }
    }

    public void UpdateOperationType(EFileOperationType operationtype)
    {
        if (mFileListView)
        {
            mFileListView.UpdateOperationType(operationtype);
        }
        // Only FOT_NONE and FOT_DEL move the toggle; FOT_SHARE leaves it as it is.
        if (operationtype == EFileOperationType.FOT_NONE)
        {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
        else if (operationtype == EFileOperationType.FOT_DEL)
        {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    #endregion

    /// <summary>
    /// Going offline closes only the waiting-lock confirm dialog.
    /// </summary>
    private void OnOffline(N2C_OfflineError msg) {
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
    }
}
