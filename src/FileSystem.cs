/*
 * Drives the file screen. The list view turns a day-keyed map of RawFile into grouped rows and
 * broadcasts V2V_FileList_Empty after every fill or delete, and the screen view answers that
 * message by leaving edit mode. Rows pass taps to the controller, which keeps the operation type
 * and deletes through the local device service. That deletion broadcasts nothing, so rows are
 * removed through DeleteUpdateView. A connect reply starts a remote refresh, and a remote delete
 * rescans the media folder, whose N_Broadcast_GetLocalFiles reaches OnLocalGetFiles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;


public enum EFileOperationType { FOT_NONE, FOT_DEL, FOT_SHARE }

public class PIFileSystemView : UIView
{
    public Toggle mToggleFileEdit;

    public virtual void ShowHideEditView(bool b) { }

    protected virtual void OnFileListEmpty(V2V_FileList_Empty msg)
    {
        // Leaves edit mode on every such message, whatever its flag; the flag only sets the
        // toggle's visibility.
        ShowHideEditView(false);
        mToggleFileEdit.gameObject.SetActive(!msg._b);
    }
}

public class SGPCFileSystemView : PIFileSystemView
{
    public static int _languageToggleIndex;
}

public class PIFileSystemController : UIController
{
    protected EFileOperationType mFileOperationType;

    public virtual void ChangeFileOperationType(EFileOperationType type)
    {
        mFileOperationType = type;
    }

    public virtual void StartUpdateRomoteFile() { }
    public virtual void OnSelectAll() { }

    /// <summary>
    /// Hides the edit view but leaves mFileOperationType as it was.
    /// </summary>
    public void CancelOperation()
    {
        ShowHideEditView(false);
    }

    public virtual void DoFileItemOperation(RawFile file) { }
    public virtual void ShowHideEditView(bool b) { }
    protected virtual void DeleteSelectedLocalFiles(List<RawFile> selectList) { }
    protected virtual void DeleteFileUpdateView(RawFile file) { }
    protected virtual void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg) { }

    /// <summary>
    /// Removes the files and their thumbnails from disk and from the local cache, without a
    /// broadcast.
    /// </summary>
    protected void DeleteLocalFiles(List<RawFile> files)
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().DeleteFiles(files);
    }

    protected void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
    {
        StartUpdateRomoteFile();
    }

    protected void OnRemoteFileDeleteCallback(N_Broadcast_DeleteRemoteFile msg)
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
    }
}

/// <summary>Rows grouped under one object per day (named and titled with the day); each row is named after its file.</summary>
public class PIFileListView : UIView
{
    public GameObject mItemPrefab;
    /// <summary>
    /// Live rows in creation order; lookups and selection walk this list, not the hierarchy.
    /// </summary>
    List<PIFileItemView> mItemViews = new List<PIFileItemView>();
    EFileOperationType mOperationType;

    public void FillFileView(HashMap<string, List<RawFile>> filesByDay)
    {
        // Empties mItemViews at once, while Unity destroys the old groups at the end of the frame.
        Clear();
        foreach (KeyValuePair<string, List<RawFile>> day in filesByDay)
        {
            GameObject group = new GameObject(day.Key);
            group.transform.SetParent(transform, false);
            group.AddComponent<Text>().text = day.Key;
            foreach (RawFile file in day.Value)
            {
                PIFileItemView item = Instantiate(mItemPrefab).GetComponent<PIFileItemView>();
                item.gameObject.name = file.getName();
                item.transform.SetParent(group.transform, false);
                item.UpdateView(mOperationType, file);
                mItemViews.Add(item);
            }
        }
        Bool_Base_Msg.Send<V2V_FileList_Empty>(mItemViews.Count == 0);
    }

    public void DeleteUpdateView(RawFile file)
    {
        // Only the first row with that file name is handled; an unknown name returns without
        // sending a message.
        PIFileItemView item = GetItemView(file.getName());
        if (item == null)
        {
            return;
        }
        // The row leaves the list before the group check because Destroy is deferred and the
        // hierarchy would still show it; a day that loses its last row loses its group too.
        mItemViews.Remove(item);
        Transform group = item.transform.parent;
        Destroy(item.gameObject);
        if (!mItemViews.Exists(v => v.transform.parent == group))
        {
            Destroy(group.gameObject);
        }
        Bool_Base_Msg.Send<V2V_FileList_Empty>(mItemViews.Count == 0);
    }

    public void SetFileSelectAll()
    {
        foreach (PIFileItemView item in mItemViews)
        {
            item.SetSelected(true);
        }
    }

    /// <summary>
    /// Counts a row only while its toggle is on and its file is still on disk; TYPE_FILE takes
    /// every type.
    /// </summary>
    public List<RawFile> GetSelectFiles(RawFile.LocationFlags loc, RawFile.FileType type)
    {
        List<RawFile> files = new List<RawFile>();
        foreach (PIFileItemView item in mItemViews)
        {
            if (item.IsSelected() && item.GetFile().Match(loc, type))
            {
                files.Add(item.GetFile());
            }
        }
        return files;
    }

    public PIFileItemView GetItemView(string fileName)
    {
        return mItemViews.Find(v => v.GetFile().getName() == fileName);
    }

    public void UpdateOperationType(EFileOperationType type)
    {
        mOperationType = type;
        foreach (PIFileItemView item in mItemViews)
        {
            item.UpdateView(type);
        }
    }

    public void Clear()
    {
        foreach (Transform group in transform)
        {
            Destroy(group.gameObject);
        }
        mItemViews.Clear();
    }
}

/// <summary>One file row; a tap (OnClick) hands its file to the file screen's controller.</summary>
public class PIFileItemView : UIView
{
    protected RawFile mFile;
    protected EFileOperationType mOperationType;
    public Text mDesc;
    public Image mImage;
    public Image mDownloadImage;
    public Toggle mSelectToggle;
    public Button mDownLoadButton;
    public Slider mProgress;

    public void OnClick()
    {
        ControllerInstance<PIFileSystemController>().DoFileItemOperation(mFile);
    }

    /// <summary>
    /// A null file keeps the previous one, which UpdateOperationType relies on. Every call turns
    /// the select toggle off, so a mode change clears selections. Example: a file created at 14:05
    /// with 3,145,728 bytes reads "14:05 3.00MB".
    /// </summary>
    public virtual void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0)
    {
        if (file != null)
        {
            mFile = file;
        }
        mOperationType = operationtype;
        mDesc.text = string.Format("{0:HH:mm} {1}", mFile.getCreateTime(), HardwareInterfaceManager.getFileSizeInByte2M(mFile.getSize()));
        mDownloadImage.gameObject.SetActive(mFile.Transfering());
        // The download button shows only for a file that is on the camera but not on the phone.
        mDownLoadButton.gameObject.SetActive(!mFile.LocalExist() && mFile.RemoteExist());
        mProgress.gameObject.SetActive(mFile.Transfering());
        mProgress.value = progress;
        mSelectToggle.gameObject.SetActive(operationtype == EFileOperationType.FOT_DEL);
        mSelectToggle.isOn = false;
    }

    public void SetSelected(bool selected)
    {
        mSelectToggle.isOn = selected;
    }

    public bool IsSelected()
    {
        return mSelectToggle.isOn;
    }

    public RawFile GetFile()
    {
        return mFile;
    }
}
