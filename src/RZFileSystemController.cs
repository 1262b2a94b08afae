/*
 * Runs the local file screen: it refills the view on local-file broadcasts, tracks the current
 * operation type and runs delete or share on the files selected in RZFileSystemView's list.
 * OnEnable subscribes to messages, rescans local files, requests the remote file list and TF card
 * check when online, resets thumbnail processing and clears the back stack. OnDisable unsubscribes
 * and resets thumbnails again. A tap on an item either opens the player or toggles its selection,
 * depending on the mode. Delete passes through a confirm dialog; share sends only the first
 * selected file.
 */
using UnityEngine;
using CoreFramework;
using System.Collections.Generic;
using HardwareInterface;

/// <summary>
/// ReZolution files.
/// </summary>
public class RZFileSystemController : PIFileSystemController
{
    #region Life cycle

    /// <summary>
    /// Unity runs OnEnable before Start, so the N_Broadcast_GetLocalFiles listener is already in
    /// place when this scan reports back.
    /// </summary>
    protected override void Start() {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
    }

    protected override void OnEnable()
    {
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
        // Each listener added here is removed in OnDisable. The pairs must stay matched, or a
        // handler would run twice after the screen is re-enabled.
        Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);


        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
        // Remote requests are sent only while the hardware manager reports online; offline, only
        // the local scan runs.
        StartUpdateRomoteFile();

        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();

        MonoSingleton<AppMain>.Instance.ClearOnBackStack();

    }
    protected override void OnDisable()
    {
        Message.RemoveListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);

        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
    }
    #endregion

    #region
    /// <summary>
    /// Stores the mode and mirrors it into the view, which updates the list items and sets the edit
    /// toggle.
    /// </summary>
    public override void ChangeFileOperationType(EFileOperationType type)
    {
        mFileOperationType = type;
        ViewInstance<RZFileSystemView>().UpdateOperationType(type);
    }

    public override void StartUpdateRomoteFile()
    {
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }
    }
    public void DoOperation(EFileOperationType operaton)
    {
        // With files selected, confirming deletes them, closes edit mode and resets the mode to
        // none. Cancelling returns to delete mode and reshows the edit bar, which RZFileEditView
        // hid before calling here.
        if (operaton == EFileOperationType.FOT_DEL)
        {
            RZFileListView _fileListview = ViewInstance<RZFileSystemView>().mFileListView;
            // The selection is captured once, before the dialog opens. The confirm callback
            // deletes exactly this list.
            List<RawFile> _files = _fileListview.GetSelectList();
            if (_files.Count > 0)
            {
                string resMsg = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");

                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(resMsg, delegate ()
                {
                    DeleteSelectedLocalFiles(_files);
                    ShowHideEditView(false);
                    ChangeFileOperationType(EFileOperationType.FOT_NONE);

                }, delegate ()
                {
                    ChangeFileOperationType(EFileOperationType.FOT_DEL);
                    UIViewSingleton<RZFileEditView>.Instance.Show();
                }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else
            {
                // With nothing selected, a warning appears. Its only callback puts the user back
                // in delete mode with the edit bar visible.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file"), delegate ()
                {
                    ChangeFileOperationType(EFileOperationType.FOT_DEL);
                    UIViewSingleton<RZFileEditView>.Instance.Show();
                }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else if (operaton == EFileOperationType.FOT_SHARE)
        {
            RZFileListView _fileListview = ViewInstance<RZFileSystemView>().mFileListView;
            List<RawFile> _files = _fileListview.GetSelectList();
            if (_files.Count > 0)
            {
                // Only the first selected file is passed to the share manager. Edit mode then
                // closes whether or not anything was shared.
                MonoSingleton<PIShareManager>.Instance.Share(_files[0], true);
            }
            ShowHideEditView(false);
            ChangeFileOperationType(EFileOperationType.FOT_NONE);
        }
    }

    public override void OnSelectAll()
    {
        ViewInstance<RZFileSystemView>().mFileListView.SetFileSelectAll();
    }

    public override void DoFileItemOperation(RawFile file)
    {
        // In normal mode the player gets every local TYPE_FILE file, plus the tapped file's
        // position from GetFileIndexInList as the start index, so it can step through the whole
        // list.
        if (mFileOperationType == EFileOperationType.FOT_NONE)
        {
            C2C_Show_Player show = new C2C_Show_Player();
            List<RawFile> files = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_FILE);
            int index = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(files, file);
            show._Files = files;
            show._StartIndex = index;
            show._Loc = RawFile.LocationFlags.Local;
            Message.Send<C2C_Show_Player>(show);
        }

        else if (mFileOperationType == EFileOperationType.FOT_DEL)
        {
            // In delete mode a tap flips that item's selection. A file with no item view is
            // ignored.
            PIFileItemView _itemView = ViewInstance<RZFileSystemView>().mFileListView.GetItemView(file);
            if (_itemView != null) {
                _itemView.SetSelected(!_itemView.IsSelected());
            }
        }
    }

    /// <summary>
    /// The files are deleted first and a completion toast is shown. Then each deleted file's item
    /// is removed from the view, one at a time.
    /// </summary>
    protected override void DeleteSelectedLocalFiles(List<RawFile> selectList)
    {
        DeleteLocalFiles(selectList);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_complete"));
        foreach (RawFile _file in selectList) {
            DeleteFileUpdateView(_file);
        }
    }
    public override void ShowHideEditView(bool b)
    {
        ViewInstance<RZFileSystemView>().ShowHideEditView(b);
    }
    protected override void DeleteFileUpdateView(RawFile file)
    {
        ViewInstance<RZFileSystemView>().DeleteFileUpdateView(file);
    }
    /// <summary>
    /// Every local-file broadcast rebuilds the list from scratch through the view.
    /// </summary>
    protected override void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
    {

        ViewInstance<RZFileSystemView>().FillFileView();
    }
    #endregion
}
