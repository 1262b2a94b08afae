using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public enum EFileOperationType { FOT_NONE, FOT_DEL, FOT_SHARE }

public class PIFileSystemView : UIView
{
    public Toggle mToggleFileEdit;
    public virtual void ShowHideEditView(bool b) { }
    protected virtual void OnFileListEmpty(V2V_FileList_Empty msg) { }
}

public class SGPCFileSystemView : PIFileSystemView
{
    public static int _languageToggleIndex;
}

public class PIFileSystemController : UIController
{
    protected EFileOperationType mFileOperationType;
    public virtual void ChangeFileOperationType(EFileOperationType type) { }
    public virtual void StartUpdateRomoteFile() { }
    public virtual void OnSelectAll() { }
    public void CancelOperation() { }
    public virtual void DoFileItemOperation(RawFile file) { }
    public virtual void ShowHideEditView(bool b) { }
    protected virtual void DeleteSelectedLocalFiles(List<RawFile> selectList) { }
    protected virtual void DeleteFileUpdateView(RawFile file) { }
    protected virtual void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg) { }
    protected void DeleteLocalFiles(List<RawFile> files) { }
    protected void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg) { }
    protected void OnRemoteFileDeleteCallback(N_Broadcast_DeleteRemoteFile msg) { }
}

public class PIFileListView : UIView
{
    public void FillFileView(HashMap<string, List<RawFile>> filesByDay) { }
    public void DeleteUpdateView(RawFile file) { }
    public void SetFileSelectAll() { }
    public List<RawFile> GetSelectFiles(RawFile.LocationFlags loc, RawFile.FileType type) => default;
    public PIFileItemView GetItemView(string fileName) => default;
    public void UpdateOperationType(EFileOperationType type) { }
    public void Clear() { }
}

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
    public virtual void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0) { }
    public void SetSelected(bool selected) { }
    public bool IsSelected() => default;
}

