/*
 * Wraps a PIFileListView that shows the local TYPE_FILE files grouped by creation day, and
 * forwards selection, deletion and per-item updates to it. A dirty flag defers the refill:
 * SetDownloadDirty sets it (RZFileSystemView calls it when disabled), and the next OnEnable
 * refills the list once and clears the flag. Enabling and disabling both leave edit mode through
 * the controller.
 */
using CoreFramework;
using UnityEngine;
using System.Collections.Generic;
using HardwareInterface;

/*
 * ReZolution File System List View Controller
 * */
public class RZFileListView : CoreFramework.UIView
{   
    public PIFileListView mFileListView;

    [HideInInspector]
    public bool mDownloadDirty = false;

    RawFile.FileType m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;

    #region
    // Use this for initialization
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
        // Leaving edit mode resets the controller to FOT_NONE, so tapping an item opens the player
        // instead of toggling its selection.
        ControllerInstance<RZFileSystemController>().ShowHideEditView(false);

        // Without the flag, enabling keeps whatever items the list already holds.
        if (mDownloadDirty)
        {
            FillFileView();
            mDownloadDirty = false;
        }
    }

    protected override void OnDisable()
    {
        ControllerInstance<RZFileSystemController>().ShowHideEditView(false);
        base.OnDisable();
    }
    #endregion

    public void FillFileView()
    {
        mFileListView.FillFileView(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_FILE));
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
        // The selection is put into a new list, so a caller such as the delete confirm callback
        // holds a list separate from the view's.
        List<RawFile> files = mFileListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_FILE);
        List<RawFile> result = new List<RawFile>();
        result.AddRange(files);
        return result;
    }
    public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        // Items are looked up by file name, so files that share a name resolve to the same item
        // view. A file with no item is skipped silently.
        PIFileItemView itemview = mFileListView.GetItemView(file.getName());
        if (itemview != null)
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
