using System;
using System.IO;
using System.Linq;
using System.Threading;
using HardwareInterface;
using HardwareInterface.YJ;
using Host;
using UnityEngine;
using Xunit;

public class YJTests : IDisposable
{
    YJCamera camera;
    readonly string calibration = Path.Combine(HostTests.NewDataDir(), "ut_calibration.data");

    public YJTests()
    {
        YJServiceManager.Reset();
        SceneBuilder.Build("yj", HostTests.NewDataDir());
        Until(() => Logged("YJServiceManager InitService OK"));
    }

    public void Dispose()
    {
        camera?.Dispose();
        Engine.Quit();
    }

    static HardwareInterfaceManager Hub { get { return MonoSingleton<HardwareInterfaceManager>.Instance; } }

    static bool Logged(string text)
    {
        lock (Engine.Logs) return Engine.Logs.Any(l => l.Contains(text));
    }

    // Frames of 1/30 s game time, a few ms of real time each: the camera answers within a frame or two.
    static void Until(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 30)
        {
            Engine.Step(1f / 30);
            Thread.Sleep(3);
        }
        Assert.True(done());
    }

    static void Run(float seconds)
    {
        float end = Time.time + seconds;
        Until(() => Time.time >= end - 1e-3f, seconds + 1);
    }

    void Connect()
    {
        camera = new YJCamera(calibration);
        Hub.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>().ProcessRsp(new IOMsg());
        Engine.Step();
        Assert.True(Hub.IsOnline());
    }

    int Sent(string request)
    {
        lock (camera.Requests) return camera.Requests.Count(r => r == request);
    }

    [Fact]
    public void J16_CommandGoesOutAsTextAndTheAnswerIsDispatched()
    {
        Connect();
        Hub.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 2);
        Until(() => Logged("Client Socket Recive: RSP_SET_PHOTO_QUALITY 2"));
        Assert.Equal(1, Sent("REQ_SET_PHOTO_QUALITY 2"));
        Assert.Equal("2", Hub.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 0));
    }

    [Fact]
    public void J17_ReportsStoreModeAndRecordStatusAndAreAcknowledged()
    {
        Connect();
        ConnectDevice device = Hub.GetConnectDevice();
        Assert.Equal("kendie", camera.Push("current.mode:Video"));
        Until(() => device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0) == 1);
        Assert.Equal(0, device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0));

        Assert.Equal("kendie", camera.Push("status.camera.working:On"));
        Until(() => device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0) == 1);

        Assert.Equal("kendie", camera.Push("filelist:2024_0105_130709.mp4"));
        Until(() => Logged("Server Socket Recive: filelist"));
    }

    [Fact]
    public void J18_KeepAliveEveryTwoSecondsThenOfflineWhenTheCameraStopsAnswering()
    {
        Connect();
        Run(5);
        Assert.Equal(2, Sent("REQ_CONNECT_KEEPALIVE"));
        Assert.True(Hub.IsOnline());

        camera.SetAnswering(false);
        Until(() => !Hub.IsOnline());
        Assert.Null(Hub.GetConnectDevice());
    }

    [Fact]
    public void J19_TheLicenceCheckRefuses()
    {
        YJService._VerifyFinish = false;
        YJService.VerifyDevice();
        Until(() => YJService._VerifyFinish);
        Engine.Step();
        Assert.False(YJService._VerifySucc);
        Assert.Contains(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user"), Commands.Run("show"));
    }

    [Fact]
    public void J20_CalibrationIsFetchedStrippedAndAppliedOnlyWithTheMarker()
    {
        camera = new YJCamera(calibration);
        YJServiceManager manager = UnityEngine.Object.FindObjectOfType<YJServiceManager>();
        File.WriteAllText(calibration, "no marker\r\n");
        manager.GetUVAndSave();
        Until(() => Logged("参数错误"));

        File.WriteAllText(calibration, "\r\n\r\n0.5 PIPIPIPI 0.25\r\n");
        manager.GetUVAndSave();
        Until(() => Logged("Strip End CR"));
    }

    [Fact]
    public void FileCreateTimeFromAYJNameOrLoggedWhenTooShort()
    {
        YJService service = UnityEngine.Object.FindObjectOfType<YJService>();
        RawFile file = new RawFile("2024_0105_130709.mp4");
        service.SetFileCreateTime(file);
        Assert.Equal(new DateTime(2024, 1, 5, 13, 7, 9), file.getCreateTime());

        RawFile shortName = new RawFile("a.mp4");
        service.SetFileCreateTime(shortName);
        Assert.Equal(default(DateTime), shortName.getCreateTime());
        Assert.True(Logged("File Name Format Error"));
    }
}
