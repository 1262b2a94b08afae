/*
 * Wraps a PIFileListView for the USB screen. It fills the list with local video files grouped by
 * creation day and forwards selection, deletion and per-item updates to it. A reload on enable
 * happens only when a previous disable marked the view dirty and the capture helper's
 * isUpdateFileView flag is also set. The dirty mark is cleared either way, and the helper flag
 * only when the reload runs.
 */
using System.Collections.Generic;
using UnityEngine;
using CoreFramework;
using HardwareInterface;

public class USBFileListView : UIView
{
	public PIFileListView       mFileListView;
	
	private RawFile.FileType m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;

	[HideInInspector] public bool mDownloadDirty = false;
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Each enable starts outside edit mode.
		ControllerInstance<USBFileSystemController>().ShowHideEditView(false);
		if(mDownloadDirty)
		{
			if(MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView)
			{
				MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = false;
				FillFileView();
			}

			mDownloadDirty = false;
		}
	}


	protected override void OnDisable()
	{
		ControllerInstance<USBFileSystemController>().ShowHideEditView(false);
		base.OnDisable();
	}

	public void FillFileView()
	{
		mFileListView.FillFileView(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO));
	}

	public void DeleteUpdateView(RawFile file)
	{
		mFileListView.DeleteUpdateView(file);
	}

	public void SetFileSelectAll()
	{
		mFileListView.SetFileSelectAll();
	}
	public List<RawFile> GetSelectList()
	{
		// Returns a new list holding the selected local videos, separate from the list object the
		// inner view returned.
		List<RawFile> files = mFileListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);
		List<RawFile> filesall = new List<RawFile>();

		filesall.AddRange(files);
		return filesall;
	}

    public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        // Items are looked up by file name, and a null result (no row for that name) is skipped
        // silently.
        PIFileItemView itemview = mFileListView.GetItemView(file.getName());

        if(itemview != null)
        {
            itemview.UpdateView(operationtype, file, progress);
        }
    }

	public void UpdateOperationType(EFileOperationType operationtype)
	{
		mFileListView.UpdateOperationType(operationtype);
	}

	public void SetDownloadDirty()
	{
		mDownloadDirty = true;
	}

	public PIFileItemView GetItemView(RawFile file)
	{
		return mFileListView.GetItemView(file.getName());
	}

	public void Clear()
	{
		mFileListView.Clear();
	}
}
