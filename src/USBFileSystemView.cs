/*
 * View half of the USB file screen. An edit toggle switches between browse and delete modes. Each
 * switch shows or hides the edit bar and the switch bar and tells the controller the new mode. The
 * view finds its USBFileListView child on Awake and marks it dirty on every disable, so the next
 * enable may reload. It hides the edit toggle when a list-empty message reports an empty list.
 */
using UnityEngine;
using HardwareInterface;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using CoreFramework;

public class USBFileSystemView : PIFileSystemView
{
	[HideInInspector]
	public USBFileListView mFileListView;

	protected override void Awake()
	{
		base.Awake();
		// Passing true also finds the list on an inactive child, so the reference is set even
		// while that child is hidden.
		mFileListView = gameObject.GetComponentInChildren<USBFileListView>(true);
	}

	protected override void Start()
	{
		mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		UIViewSingleton<USBFileEditView>.Instance.Hide();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		mToggleFileEdit.onValueChanged.RemoveAllListeners();
	}

	protected override void OnEnable()
	{
		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
		Message.AddListener<V2V_FileList_Empty>(OnFileListEmpty);
		Message.AddListener<N2C_OfflineError>(OnOffline);
		ShowHideEditView(false);
		mToggleFileEdit.gameObject.SetActive(true);
		
	}
	protected override void OnDisable()
	{
		ShowHideEditView(false);
		mFileListView.SetDownloadDirty();
		Message.RemoveListener<V2V_FileList_Empty>( OnFileListEmpty );
		Message.RemoveListener<N2C_OfflineError>( OnOffline );
	}

	void OnToggleFileSelect(bool b)
	{
		ShowHideEditView(b);
	}

	public override void ShowHideEditView(bool b)
	{
		if(b)
		{
			UIViewSingleton<USBFileEditView>.Instance.Show();
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>( false );
			ControllerInstance<USBFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
			
			// The listener is detached while isOn is set, so the change does not call
			// OnToggleFileSelect and re-enter this method.
			mToggleFileEdit.onValueChanged.RemoveAllListeners();
			mToggleFileEdit.isOn = true;
			mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		}
		else
		{
			UIViewSingleton<USBFileEditView>.Instance.Hide();
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>( true );
			ControllerInstance<USBFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);
			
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
		if(mFileListView)
		{
			mFileListView.FillFileView();
		}
	}

	public void UpdateOperationType(EFileOperationType operationtype)
	{
		if(mFileListView)
		{
			mFileListView.UpdateOperationType(operationtype);
		}

		// Keeps the toggle in step when the mode is changed from elsewhere, such as by the
		// controller after a delete or share; other modes leave the toggle as it is.
		if(operationtype == EFileOperationType.FOT_NONE)
		{
			mToggleFileEdit.onValueChanged.RemoveAllListeners();
			mToggleFileEdit.isOn = false;
			mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		}
		else if(operationtype == EFileOperationType.FOT_DEL)
		{
			mToggleFileEdit.onValueChanged.RemoveAllListeners();
			mToggleFileEdit.isOn = true;
			mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		}	
	}

	protected override void OnFileListEmpty(V2V_FileList_Empty msg)
	{
		ShowHideEditView(false);
		// When msg._b is true the toggle is hidden, so edit mode cannot start on an empty list.
		mToggleFileEdit.gameObject.SetActive(!msg._b);
	}

	private void OnOffline( N2C_OfflineError msg )
	{
		MonoSingleton<PIConfirmMessageViewManager>.Instance.Close( PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK );
	}
}
