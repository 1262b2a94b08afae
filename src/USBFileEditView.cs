/*
 * Edit bar for the file list. Its four buttons forward cancel, select-all, delete and share to the
 * USB file-system controller. Showing or hiding the bar sends the opposite visibility to the
 * switch bar, so only one of the two is on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

public class USBFileEditView : UIViewSingleton<USBFileEditView>
{
	public Button              _CancelBtn;
	public Button              _SelectBtn;
	public Button              _ShareBtn;
	public Button              _DeleteBtn;
	bool isChooseAll = false;

	protected override void Start()
	{
		base.Start();
		_CancelBtn.onClick.AddListener(OnCancel);
		_SelectBtn.onClick.AddListener(OnSelect);
		_DeleteBtn.onClick.AddListener(OnDelete);
		_ShareBtn.onClick.AddListener(OnShare);
	}

	protected override void OnDestroy()
	{
		_CancelBtn.onClick.RemoveAllListeners();
		_SelectBtn.onClick.RemoveAllListeners();
		_DeleteBtn.onClick.RemoveAllListeners();
		_ShareBtn.onClick.RemoveAllListeners();
		base.OnDestroy();

	}

	void OnDelete()
	{
		ControllerInstance< USBFileSystemController >().DoOperation(EFileOperationType.FOT_DEL);
		Hide();
		// Flags the capture helper so the file views reload local files the next time they are
		// enabled.
		MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = true;
	}

	void OnShare()
	{
		ControllerInstance< USBFileSystemController >().DoOperation(EFileOperationType.FOT_SHARE);
		Hide();
	}

	void OnCancel()
	{	
		ControllerInstance< USBFileSystemController >().CancelOperation();	
		Hide();
	}

	/// <summary>
	/// Only marks every item selected; the bar stays open so the user can still delete or share.
	/// </summary>
	void OnSelect()
	{
		ControllerInstance<USBFileSystemController>().OnSelectAll();
	}

	public override void Show()
	{
		base.Show();
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
	}

	public override void Hide()
	{
		base.Hide();
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>( true );
	}
}
