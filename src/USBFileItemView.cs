/*
 * Draws one local file row, showing its size and its creation time as HH:mm. The operation mode
 * and file state then decide which of the download image, select toggle, download button and
 * progress bar are visible. In delete mode the select toggle is shown and cleared. Items not
 * marked big also swap the thumbnail's rect offsets between the none and choose layouts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using HardwareInterface;

public class USBFileItemView : PIFileItemView
{
	public Text          mFileTime;
	public Vector2       _NoneMin;
	public Vector2       _NoneMax;
	public Vector2       _CHOOSEMin;
	public Vector2       _CHOOSEMAX;
	public bool          _IsBig = false;

	public override void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0)
	{
		// A null file keeps the previously bound one, so callers can refresh the mode or progress
		// without passing the file again.
		if(file != null)
		{
			mFile = file;
		}
			
		if(mFile == null)
		{
			ATrace.Log("File Item mFile null");
			return;
		}

		mOperationType = operationtype;

		mDesc.text = HardwareInterfaceManager.getFileSizeInByte2M(mFile.getSize());
		DateTime dt = mFile.getCreateTime();
		// D2 pads to two digits, e.g. 9:05 shows as 09:05; the date and seconds are dropped.
		mFileTime.text = string.Format("{0:D2}:{1:D2}",dt.Hour,dt.Minute);
		if(operationtype == EFileOperationType.FOT_NONE)
		{
			if(!_IsBig)
			{
				mImage.rectTransform.offsetMin = _NoneMin;
				mImage.rectTransform.offsetMax = _NoneMax;
			}

			if(mFile.LocalExist())
			{
				mDownloadImage.gameObject.SetActive(false);
				mSelectToggle.gameObject.SetActive(false);
				mDownLoadButton.gameObject.SetActive(false);
				mProgress.gameObject.SetActive(false);
			}
			else if(mFile.Transfering())
			{
				mDownloadImage.gameObject.SetActive(true);
				mSelectToggle.gameObject.SetActive(false);
				mDownLoadButton.gameObject.SetActive(false);
				mProgress.gameObject.SetActive(true);
				mProgress.value = progress;
			}
			else if(mFile.RemoteExist())
			{
				// A progress of 0 on a remote-only file offers the download button; any other
				// value shows the progress bar set to that value instead.
				if(progress == 0)
				{
					mDownloadImage.gameObject.SetActive(false);
					mSelectToggle.gameObject.SetActive(false);
					mDownLoadButton.gameObject.SetActive(true);
					mProgress.gameObject.SetActive(false);
				}
				else
				{
					mDownloadImage.gameObject.SetActive(true);
					mSelectToggle.gameObject.SetActive(false);
					mDownLoadButton.gameObject.SetActive(false);
					mProgress.gameObject.SetActive(true);
					mProgress.value = progress;
				}
			}
		}
		else if(operationtype == EFileOperationType.FOT_DEL)
		{
			if(!_IsBig)
			{
				mImage.rectTransform.offsetMin = _CHOOSEMin;
				mImage.rectTransform.offsetMax = _CHOOSEMAX;	
			}
	
			mDownloadImage.gameObject.SetActive(false);
			mSelectToggle.gameObject.SetActive(true);
			mSelectToggle.isOn= false;
			mDownLoadButton.gameObject.SetActive(false);
			mProgress.gameObject.SetActive(false);
		}
	}
}
