using HardwareInterface;

/// <summary>Capture helper of the USB camera.</summary>
public class USBCaptureHelper : MonoSingleton<USBCaptureHelper>
{
    public bool isUpdateFileView;

    public void StopRecord()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
    }
}
