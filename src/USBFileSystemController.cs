/*
 * Controls the local USB file screen. On enable it shows the switch bar and subscribes to
 * local-file, connect and remote-delete messages. If the capture helper flags a change, it also
 * rescans local files and asks an online device for its file list and card state. The stored
 * operation mode decides whether tapping an item plays it or flips its selection. Delete and share
 * act on the list view's current selection, and the list is refilled whenever a local-files
 * broadcast arrives.
 */
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;
using CoreFramework;

public class USBFileSystemController : PIFileSystemController
{
	protected override void Start()
	{
		// Base Start is not called here. The list itself is filled by OnLocalGetFiles when an
		// N_Broadcast_GetLocalFiles message comes in.
		MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
	}
	protected override void OnEnable()
	{
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>( true );
		Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
		Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
		Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);
		if(MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView)
		{
			// Clears the flag first so the rescan runs once per flagged change.
			MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = false;
			MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
			StartUpdateRomoteFile();
		}
		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
		MonoSingleton<AppMain>.Instance.ClearOnBackStack();
	}
	protected override void OnDisable()
	{
		// Mirrors OnEnable, so a disabled screen stops reacting to these messages.
		Message.RemoveListener<N_Broadcast_GetLocalFiles>( OnLocalGetFiles );
		Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
		Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);
		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
	}
	public override void ChangeFileOperationType(EFileOperationType type)
	{
		mFileOperationType = type;
		// The mode is stored first because DoFileItemOperation reads mFileOperationType on the
		// next tap.
		ViewInstance<USBFileSystemView>().UpdateOperationType(type);
	}
	public override void StartUpdateRomoteFile()
	{
		// When offline nothing is requested, and the list keeps its current contents.
		if(MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
		{
			MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
			MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
		}
	}
	public void DoOperation(EFileOperationType operaton)
	{
		if(operaton == EFileOperationType.FOT_DEL)
		{
			USBFileListView filelistview = ViewInstance<USBFileSystemView>().mFileListView;
			List<RawFile> selectFiles = filelistview.GetSelectList();
			// With a selection, confirm deletes and leaves edit mode, while cancel stays in delete
			// mode and reopens the edit bar. With no selection, the dialog only explains and
			// returns to delete mode.
			if(selectFiles.Count > 0)
			{
				
				string warning = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");
				MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(warning,
					delegate() {
							// selectFiles is captured, so the files deleted are those selected
							// when the dialog opened.
							DeleteSelectedLocalFiles(selectFiles);
							ShowHideEditView(false);
							ChangeFileOperationType(EFileOperationType.FOT_NONE);
					},
					delegate() {
							ChangeFileOperationType(EFileOperationType.FOT_DEL);
							UIViewSingleton<USBFileEditView>.Instance.Show();
					}, -1,
					PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE ,
					PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE
				);
			}
			else
			{
				MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
					Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file"),
					delegate() {
						ChangeFileOperationType(EFileOperationType.FOT_DEL);
						UIViewSingleton<USBFileEditView>.Instance.Show();
					}, null, -1,
					PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE ,
					PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE
				);
			}
		}
		else if(operaton == EFileOperationType.FOT_SHARE)
		{
			List<RawFile> files = ViewInstance<USBFileSystemView>().mFileListView.GetSelectList();
			if(files.Count > 0)
			{
				// Only the first selected file is shared; e.g. with three selected, only files[0]
				// goes to the share manager. Edit mode ends even if nothing was selected.
				MonoSingleton<PIShareManager>.Instance.Share( files[0], true );
			}
			ShowHideEditView(false);
			ChangeFileOperationType(EFileOperationType.FOT_NONE);
		}
	}

	public override void OnSelectAll()
	{
		ViewInstance<USBFileSystemView>().mFileListView.SetFileSelectAll();
	}

	public override void DoFileItemOperation(RawFile file)
	{
		if(mFileOperationType == EFileOperationType.FOT_NONE)
		{
			C2C_Show_Player msg = new C2C_Show_Player();
			List<RawFile> files = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);
			// The player message carries the full local video list plus the tapped file's index
			// within it.
			int startindex = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(files, file);
			msg._Files = files;
			msg._StartIndex = startindex;
			msg._Loc = RawFile.LocationFlags.Local;
			Message.Send(msg);
		}
		else if(mFileOperationType == EFileOperationType.FOT_DEL)
		{
			PIFileItemView itemview = ViewInstance<USBFileSystemView>().mFileListView.GetItemView(file);
			if(itemview != null)
			{
				// In delete mode a tap flips that item's selection; a file with no row does
				// nothing.
				itemview.SetSelected(!itemview.IsSelected());
			}
		}
	}
	protected override void DeleteSelectedLocalFiles(List<RawFile> selectList)
	{
		DeleteLocalFiles(selectList);

		// The toast is shown once per delete, whatever the file count, before the rows are
		// removed.
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_complete"));

		foreach(RawFile file in selectList)
		{
			DeleteFileUpdateView(file);
		}
	}
	public override void ShowHideEditView(bool b)
	{
	    ViewInstance<USBFileSystemView>().ShowHideEditView(b);
	}

	protected override void DeleteFileUpdateView(RawFile file)
	{
		ViewInstance<USBFileSystemView>().DeleteFileUpdateView(file);
	}

	protected override void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
	{
		ViewInstance<USBFileSystemView>().FillFileView();
	}
}
