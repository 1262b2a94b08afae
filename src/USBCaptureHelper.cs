using UnityEngine;

/// <summary>Capture helper of the USB camera.</summary>
public class USBCaptureHelper : MonoSingleton<USBCaptureHelper>
{
    public bool isUpdateFileView;
    public void StopRecord() { }
}
