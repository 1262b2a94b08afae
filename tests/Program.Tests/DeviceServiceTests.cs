/*
 * Exercises the USB and RZ device services in a freshly built scene, feeding them device callbacks
 * directly or through "send" command lines. It then checks online state, the current decoder,
 * recorded answers, dialogs, toasts and the quit request. Each test first gets its service through
 * Service, which builds the scene with a new data directory. Time moves only through Engine.Step
 * and Engine.RunFor, so an assertion made before and after a step shows whether an effect is
 * immediate or waits for the next frame. Timed behaviour is bracketed by two RunFor calls, one
 * just short of the expected delay and one just past it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CoreFramework;
using Host;
using HardwareInterface;
using HardwareInterface.RZ;
using HardwareInterface.USB;
using UnityEngine;
using Xunit;
using CMD = HardwareInterface.ENUM_COMMAND_DEF;
using TAG = PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW;

public class DeviceServiceTests
{
    static HardwareInterfaceManager Him { get { return HardwareInterfaceManager.Instance; } }
    static ConnectDevice Device { get { return Him.GetConnectDevice(); } }

    /// <summary>
    /// Builds the named scene flavour with a fresh data directory, so no stored state carries over
    /// between tests, and steps one frame before fetching the service. The cast throws if the
    /// flavour yields another service type.
    /// </summary>
    static T Service<T>(string flavour) where T : RemoteDeviceServiceBase
    {
        SceneBuilder.Build(flavour, HostTests.NewDataDir());
        Engine.Step();
        return (T)Him.GetRemoteDeviceService();
    }

    /// <summary>
    /// Shows a confirm dialog with no OK callback; a negative timeout is passed when none is given.
    /// Passing null for cancel is what leaves the cancel button hidden in
    /// Dialogs_CancelOnlyWhenGivenAndTimeoutCloses.
    /// </summary>
    static void Dialog(string text, PIConfirmMessageView.OK cancel = null, float timeout = -1)
    {
        PIConfirmMessageViewManager.Instance.Show(text, null, cancel, timeout, TAG.ECMV_NONE, 0);
    }

    /// <summary>
    /// Matches the text exactly and keeps only views active in the hierarchy, so a closed dialog
    /// drops out of the list. Callers then assert Single or Empty on the result.
    /// </summary>
    static List<PIConfirmMessageView> Dialogs(string text)
    {
        return Engine.AllObjects().Select(g => g.GetComponent<PIConfirmMessageView>())
            .Where(v => v && v.gameObject.activeInHierarchy && v.mText.text == text).ToList();
    }

    static string L(string name) { return LocalizationConfig.Instance.GetStringByName(name); }
    /// <summary>
    /// Gives null while the toast view is inactive, so Assert.Null(Toast) means no toast is
    /// showing.
    /// </summary>
    static string Toast { get { PIToastView t = UIViewSingleton<PIToastView>.Instance; return t.gameObject.activeSelf ? t.mText.text : null; } }

    [Fact]
    public void J1_UsbConnectGoesOnlineAndTheFileScreenAsksForFilesAndCard()
    {
        Service<USBService>("usb");
        // A new scene starts with photo quality 1; J5 relies on the same starting value.
        Assert.Equal(1, Device.GetValueByCmd<int>(CMD.REQ_SET_PHOTO_QUALITY, 0));
        Commands.Run("click Canvas/SwitchBar/Tab1");
        // Both recorders are taken before the connect so they capture what it causes.
        var connected = HostTests.Listen<RSP_CONNECT_DEVICE_CMD>();
        var answers = HostTests.Answers();
        Commands.Run("send USBService OnUSBConnect attached");
        // Going online, choosing the raw USB decoder and the connect event all happen within the
        // send itself.
        Assert.True(Him.IsOnline());
        Assert.IsType<USBDeviceStreamRawDecoder>(DecoderManager.Instance.GetCurrentDecoder());
        Assert.Single(connected);
        // The file list and card check answers arrive only after a frame, in that order.
        Engine.Step();
        Assert.Equal(new[] { CMD.RSP_GET_FILE_LIST, CMD.RSP_CHECK_TF_CARD }, answers);
    }

    [Fact]
    public void J2_UsbDetachGoesOfflineToTheFirstTabAndClosesDialogs()
    {
        USBService usb = Service<USBService>("usb");
        usb.OnUSBConnect("attached");
        Dialog("busy");
        var tabs = HostTests.Listen<C2C_SetSwitchBar_Index>();
        var offline = HostTests.Listen<N2C_OfflineError>();
        // Going offline, dropping the decoder, returning to tab 0 and closing the open "busy"
        // dialog are all checked after one step.
        Commands.Run("send USBService OnUSBDisconnect onDettach");
        Engine.Step();
        Assert.False(Him.IsOnline());
        Assert.Null(DecoderManager.Instance.GetCurrentDecoder());
        Assert.Equal(0, tabs.Single()._Index);
        Assert.Single(offline);
        Assert.Empty(Dialogs("busy"));
    }

    [Fact]
    public void J3_UsbAuthorizationOkToastsAfterASecondElseTheDialogQuits()
    {
        USBService usb = Service<USBService>("usb");
        usb.StartCoroutine(usb.CheckIC());
        // After 2.1 seconds the checking dialog is showing.
        Engine.RunFor(2.1f);
        Assert.Single(Dialogs(L("security_warning_authorize_checking")));
        Commands.Run("send USBService OnUSBCheckIC ok");
        // The authorized toast must not appear by 0.9 s but must appear by 1.1 s, which brackets
        // the one-second delay.
        Engine.RunFor(0.9f);
        Assert.Null(Toast);
        Engine.RunFor(0.2f);
        Assert.Equal(L("security_warning_authorized"), Toast);
        Assert.Empty(Dialogs(L("security_warning_authorize_checking")));

        // A refusal shows the unauthorized dialog, and only pressing its OK requests quit.
        Commands.Run("send USBService OnUSBCheckIC refused");
        PIConfirmMessageView dialog = Dialogs(L("security_warning_unauthorized")).Single();
        Assert.False(Engine.QuitRequested);
        dialog.mOK.Press();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J4_UsbReceiverToastsAndAPhoneCallStopsTheRecordingOnTheDevice()
    {
        Service<USBService>("usb");
        var answers = HostTests.Answers();
        // The received text is toasted verbatim, and the toast is gone again after 2.1 seconds.
        Commands.Run("send USBService OnUSBReceiver hello");
        Assert.Equal("hello", Toast);
        Engine.RunFor(2.1f);
        Assert.Null(Toast);
        Commands.Run("send USBService OnUSBPhoneCall ringing");
        Engine.Step();
        Assert.Equal(new[] { CMD.RSP_RECORD_STOP }, answers);
    }

    [Fact]
    public void J5_ACommandGoesToTheDeviceAndItsAnswerIsStoredAsAreReports()
    {
        USBService usb = Service<USBService>("usb");
        var answers = HostTests.Answers();
        // The stored value stays at 1 until a frame has passed, and then it holds the requested 2.
        Him.Req_Command(CMD.REQ_SET_PHOTO_QUALITY, 2);
        Assert.Equal(1, Device.GetValueByCmd<int>(CMD.REQ_SET_PHOTO_QUALITY, 0));
        Engine.Step();
        Assert.Equal(2, Device.GetValueByCmd<int>(CMD.REQ_SET_PHOTO_QUALITY, 0));
        Assert.Equal(new[] { CMD.RSP_SET_PHOTO_QUALITY }, answers);

        // The comma-separated report is stored as a list, so index 1 gives "b.mp4". Its answer is
        // recorded without a step.
        usb.OnReciveReportData(Encoding.UTF8.GetBytes("a.mp4,b.mp4"));
        Assert.Equal(CMD.RSP_GET_FILE_LIST, answers.Last());
        Assert.Equal("b.mp4", Device.GetValueByCmd<string>(CMD.REQ_GET_FILE_LIST, 1));
    }

    [Fact]
    public void CommandMapToleratesSharedRawsAndSendsOnlyRealRawCommands()
    {
        USBService usb = Service<USBService>("usb");
        var answers = HostTests.Answers();
        // Each raw value is sent as four little-endian bytes, as BitConverter gives on common
        // platforms. NONE resolves to RSP_SET_BRIGHTNESS and MAX to RSP_REQUEST_FILE, and neither
        // response brings the device online.
        usb.OnReciveResponseData(BitConverter.GetBytes((int)HardwareInterface.USB.IOTYPE.NONE));
        usb.OnReciveResponseData(BitConverter.GetBytes((int)HardwareInterface.USB.IOTYPE.MAX));
        Assert.Equal(new[] { CMD.RSP_SET_BRIGHTNESS, CMD.RSP_REQUEST_FILE }, answers);
        Assert.False(Him.IsOnline());

        answers.Clear();
        // None of these three requests may produce an answer within 0.2 seconds.
        Him.Req_Command(CMD.REQ_STOP_VIDEO_STREAM);
        Him.Req_Command(CMD.REQ_REQUEST_FILE, "a.mp4");
        Him.Req_Command(CMD.REQ_SET_KEYTONE, 1);
        Engine.RunFor(0.2f);
        Assert.Empty(answers);
    }

    [Fact]
    public void Dialogs_CancelOnlyWhenGivenAndTimeoutCloses()
    {
        Service<USBService>("usb");
        int cancelled = 0;
        Dialog("two", () => cancelled++, 1);
        // Cancel runs the callback once, but the dialog stays listed until the next frame.
        Dialogs("two").Single().mCancel.Press();
        Assert.Equal(1, cancelled);
        Engine.Step();
        Assert.Empty(Dialogs("two"));

        Dialog("timed", null, 1);
        Engine.RunFor(0.9f);
        // With no cancel callback the cancel button is hidden, and the one-second timeout closes
        // the dialog between 0.9 and 1.1 seconds.
        Assert.False(Dialogs("timed").Single().mCancel.gameObject.activeSelf);
        Engine.RunFor(0.2f);
        Assert.Empty(Dialogs("timed"));
    }

    [Fact]
    public void J12_RzConnectAsksConfigStoresVersionAndToastsUpgradeOnce()
    {
        Service<RZService>("rz");
        var answers = HostTests.Answers();
        var connectView = HostTests.Listen<V2V_Show_ConnectView>();
        // Going online and choosing the RZ decoder are immediate; the config request is answered
        // after a step.
        Commands.Run("send RZService OnRZConnect attached");
        Assert.True(Him.IsOnline());
        Assert.IsType<RZDeviceStreamDecoder>(DecoderManager.Instance.GetCurrentDecoder());
        Engine.Step();
        Assert.Equal(new[] { CMD.RSP_GET_CONFIG }, answers);

        Commands.Run("send RZService OnRZGetFwVersion 1.0.2");
        // A "Fail" version report must not overwrite the stored "1.0.2".
        Commands.Run("send RZService OnRZGetFwVersion Fail");
        Assert.Equal("1.0.2", Device.GetValueByCmd<string>(CMD.REQ_FIRMWARE_VERSION, 0));

        // A finished upgrade toasts and goes offline, and the connect view is shown with its flag
        // set.
        Commands.Run("send RZService OnRZUpgradeFirmware done");
        Assert.Equal("OnRZUpgradeFirmware Upgrade Complete!", Toast);
        Assert.False(Him.IsOnline());
        Assert.True(connectView.Single()._b);
        // Two version reports after the upgrade must log the success toast exactly once.
        Commands.Run("send RZService OnRZGetFwVersion 1.0.2");
        Commands.Run("send RZService OnRZGetFwVersion 1.0.2");
        Assert.Single(Engine.Logs, "Toast: OnRZGetFwVersion Upgrade Succuess!");

        Commands.Run("send RZService OnRZConnect attached");
        // A detach after a fresh attach goes offline, shows the connect view a second time and
        // toasts the localized detach text.
        Commands.Run("send RZService OnRZDisconnect Detached");
        Assert.False(Him.IsOnline());
        Assert.Equal(2, connectView.Count);
        Assert.Equal(L("view_device_detach"), Toast);
    }

    [Fact]
    public void J13_RzAuthorizationAttachAndVerify()
    {
        Service<RZService>("rz");
        var capture = HostTests.Listen<V2V_Show_CaptureCenter>();
        Commands.Run("send RZService OnRZCheckIC ok");
        // The literal "AUTHORIZED" is toasted, not a localized string.
        Assert.Equal("AUTHORIZED", Toast);
        Commands.Run("send RZService OnRZReceiver attached");
        Assert.Equal(L("view_device_attach"), Toast);
        Assert.Single(capture);

        // A failed verification shows the unauthorized dialog, but its OK does not quit even after
        // a frame. The same dialog raised by a refused check does quit.
        Commands.Run("send RZService VerifyDevice Fail");
        Dialogs(L("app_unauthorized_user")).Single().mOK.Press();
        Engine.Step();
        Assert.False(Engine.QuitRequested);
        Commands.Run("send RZService OnRZCheckIC refused");
        Dialogs(L("app_unauthorized_user")).Single().mOK.Press();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CreateTimeFromTheNameCarriesSuffixSecondsAndThumbnailTakes19Characters()
    {
        USBService usb = Service<USBService>("usb");
        // The trailing field is added as seconds: 13:59:50 plus 75 s gives 14:01:05.
        var file = new RawFile("2024_01_05_13_59_50_75.mp4");
        usb.SetFileCreateTime(file);
        Assert.Equal(new DateTime(2024, 1, 5, 14, 1, 5), file.getCreateTime());
        // Adding 1 s to 23:59:59 rolls over into the next day at 00:00:00.
        file = new RawFile("2024_01_05_23_59_59_1.mp4");
        usb.SetFileCreateTime(file);
        Assert.Equal(new DateTime(2024, 1, 6, 0, 0, 0), file.getCreateTime());
        // The thumbnail name keeps the first 19 characters, "2024_01_05_23_59_59", and adds
        // ".jpg".
        usb.SetLocalThumbFullPathNameByFileName(file);
        Assert.EndsWith("2024_01_05_23_59_59.jpg", file.getThumbLocal());
        // A name without the time fields must throw.
        Assert.ThrowsAny<Exception>(() => usb.SetFileCreateTime(new RawFile("2024_01_05.mp4")));

        // Rebuilds the scene as the RZ flavour. Here the trailing "5" is not added, so the time
        // stays 14:07:09.
        RZService rz = Service<RZService>("rz");
        file = new RawFile("2021_03_05_14_07_09_5.jpg");
        rz.SetFileCreateTime(file);
        Assert.Equal(new DateTime(2021, 3, 5, 14, 7, 9), file.getCreateTime());
        Assert.ThrowsAny<Exception>(() => rz.SetFileCreateTime(new RawFile("2021_03_05")));
    }
}
