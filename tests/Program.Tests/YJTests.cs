/*
 * Integration tests that build the scene against a simulated camera and step the engine frame by
 * frame. They check which text requests the app sends, which replies it dispatches as commands,
 * and how it goes offline and comes back. The constructor resets the service manager, builds a
 * fresh scene and waits for the init log line; Dispose stops the camera and quits the engine.
 * Parallelization is disabled for the assembly, so tests run one at a time over the shared logs
 * and singletons. Until polls a condition, Sent counts requests the camera received, and
 * Dispatched collects commands through a message listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CoreFramework;
using HardwareInterface;
using HardwareInterface.YJ;
using Host;
using UnityEngine;
using Xunit;

public class YJTests : IDisposable
{
    YJCamera camera;

    public YJTests()
    {
        // Reset runs before Build, so each scene is built on reset service state.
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
        // Logs is read under its own lock, and a match is any substring, so a log line only needs
        // to contain text.
        lock (Engine.Logs) return Engine.Logs.Any(l => l.Contains(text));
    }

    // Frames paced in real time, as the start runs them: the app's timeouts leave the camera at least their length.
    static void Until(Func<bool> done, float seconds = 10)
    {
        // Each pass steps one 1/30 s frame and sleeps 33 ms, so the default 10 s allows about 300
        // frames and about 10 s of wall time. done is checked once more after the loop, so a
        // timeout fails the assertion.
        for (float t = 0; t < seconds && !done(); t += 1f / 30)
        {
            Engine.Step(1f / 30);
            Thread.Sleep(33);
        }
        Assert.True(done());
    }

    static void Run(float seconds)
    {
        // The 1e-3 tolerance absorbs float drift from adding up 1/30 steps. Until gets one extra
        // second so the wait cannot time out first; Run(5) allows 6 s, about 180 frames.
        float end = Time.time + seconds;
        Until(() => Time.time >= end - 1e-3f, seconds + 1);
    }

    void Connect(string calibration = null)
    {
        camera = new YJCamera(calibration);
        // The camera must answer the push with the ack string. Connect then waits until the hub is
        // online and the video mode response is processed.
        Assert.Equal("kendie", camera.Push("current.mode:Video"));
        Until(() => Hub.IsOnline() && Logged("ProcessRsp RSP_SET_VIDEO_MODE"));
    }

    int Sent(string request)
    {
        // Only exact matches count, so a request with a different value is not counted.
        lock (camera.Requests) return camera.Requests.Count(r => r == request);
    }

    static List<ENUM_COMMAND_DEF> Dispatched()
    {
        List<ENUM_COMMAND_DEF> cmds = new List<ENUM_COMMAND_DEF>();
        // The listener is added when Dispatched is called, so only commands dispatched after that
        // are collected.
        Message.AddListener<CmdBase>(c => cmds.Add(c._Cmd));
        return cmds;
    }

    [Fact]
    public void J16_CommandGoesOutAsTextAndTheAnswerIsDispatched()
    {
        Connect();
        List<ENUM_COMMAND_DEF> dispatched = Dispatched();
        Hub.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 2);
        Until(() => dispatched.Count > 0);
        Assert.Equal(1, Sent("REQ_SET_PHOTO_QUALITY 2"));
        Assert.True(Logged("Client Socket Recive: RSP_SET_PHOTO_QUALITY 2"));
        Assert.Equal(new[] { ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY }, dispatched);
    }

    [Fact]
    public void J17_ReportsStoreModeAndRecordStatusAreDispatchedAndAcknowledged()
    {
        Connect();
        ConnectDevice device = Hub.GetConnectDevice();
        List<ENUM_COMMAND_DEF> dispatched = Dispatched();
        Assert.Equal("kendie", camera.Push("current.mode:Video"));
        Until(() => dispatched.Count == 1);
        Assert.Equal(1, device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0));
        Assert.Equal(0, device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0));

        Assert.Equal("kendie", camera.Push("status.camera.working:On"));
        // One working:On report yields two dispatches, taking the count from 1 to 3; both are
        // RSP_RECORD_STATUS, as asserted below.
        Until(() => dispatched.Count == 3);
        Assert.Equal(1, device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0));

        Assert.Equal("kendie", camera.Push("filelist:2024_0105_130709.mp4"));
        Until(() => dispatched.Count == 4);
        Assert.Equal(new[] { ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, ENUM_COMMAND_DEF.RSP_RECORD_STATUS, ENUM_COMMAND_DEF.RSP_RECORD_STATUS, ENUM_COMMAND_DEF.RSP_GET_FILE_LIST }, dispatched);

        // A second raw connection sends two capacity reports. Each must be acked before the next
        // is sent, and together they raise the count from 4 to 6.
        using (TcpClient client = new TcpClient("127.0.0.1", 12345) { ReceiveTimeout = 5000 })
        {
            NetworkStream stream = client.GetStream();
            byte[] ack = new byte[6];
            for (int i = 1; i <= 2; i++)
            {
                stream.Write(Encoding.ASCII.GetBytes("status.camera.capacity:" + i));
                Assert.Equal("kendie", Encoding.ASCII.GetString(ack, 0, stream.Read(ack, 0, 6)));
            }
        }
        Until(() => dispatched.Count == 6);
    }

    [Fact]
    public void J18_KeepAliveEveryTwoSecondsThenOfflineWhenTheCameraStopsAnsweringAndOnlineAgainOnItsReport()
    {
        Connect();
        Assert.IsType<IjkMediaPlayerCtrl>(DecoderManager.Instance.GetCurrentDecoder());
        Run(5);
        // With a keepalive every two seconds, 5 s of frames gives 2 requests, at about 2 s and 4
        // s.
        Assert.Equal(2, Sent("REQ_CONNECT_KEEPALIVE"));
        Assert.True(Hub.IsOnline());

        camera.SetAnswering(false);
        Until(() => !Hub.IsOnline());
        // Going offline clears both the connected device and the current decoder.
        Assert.Null(Hub.GetConnectDevice());
        Assert.Null(DecoderManager.Instance.GetCurrentDecoder());

        camera.SetAnswering(true);
        Assert.Equal("kendie", camera.Push("status.camera.working:On"));
        Until(() => Hub.IsOnline() && Logged("ProcessRsp RSP_RECORD_STATUS"));
        Assert.Equal(1, Hub.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0));
        Assert.False(Logged("NullReferenceException"));
    }

    [Fact]
    public void J19_TheLicenceCheckOnConnectRefusesOnce()
    {
        string unauthorized = Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user");
        // Splitting on the localized text yields one more piece than it has occurrences, so this
        // counts dialogs in the show output.
        Func<int> dialogs = () => Commands.Run("show").Split(unauthorized).Length - 1;
        Connect();
        Until(() => dialogs() > 0);
        // The extra second checks that no second refusal dialog appears.
        Run(1);
        Assert.Equal(1, dialogs());
        Assert.False(YJService._VerifySucc);
    }

    [Fact]
    public void J20_CalibrationIsFetchedOnConnectStrippedAndAppliedOnlyWithTheMarker()
    {
        string calibration = Path.Combine(HostTests.NewDataDir(), "ut_calibration.data");
        Func<Mesh[]> meshes = () => MonoSingleton<PanoBoardRenderMaterialManager>.Instance._PanoBoards.Select(b => b.GetComponent<MeshFilter>().mesh).ToArray();
        Mesh[] before = meshes();
        // The marker line sits between leading and trailing CRLF pairs. The strip logs and the
        // replacement of every old mesh show the file was trimmed and applied.
        File.WriteAllText(calibration, "\r\n\r\n0.5 PIPIPIPI 0.25\r\n");
        Connect(calibration);
        Until(() => meshes().All(m => m != null && !before.Contains(m)));
        Assert.True(Logged("Strip Head CR") && Logged("Strip End CR"));

        before = meshes();
        File.WriteAllText(calibration, "no marker\r\n");
        UnityEngine.Object.FindObjectOfType<YJServiceManager>().GetUVAndSave();
        Until(() => Logged("参数错误"));
        // Without the marker, the error is logged and the board meshes stay the same ones.
        Assert.Equal(before, meshes());
    }

    [Fact]
    public void FileCreateTimeFromAYJNameOrLoggedWhenTooShort()
    {
        YJService service = UnityEngine.Object.FindObjectOfType<YJService>();
        RawFile file = new RawFile("2024_0105_130709.mp4");
        service.SetFileCreateTime(file);
        // 2024_0105_130709 is read as 2024-01-05 13:07:09. The name "a.mp4" is too short, so its
        // create time stays default and a format error is logged.
        Assert.Equal(new DateTime(2024, 1, 5, 13, 7, 9), file.getCreateTime());

        RawFile shortName = new RawFile("a.mp4");
        service.SetFileCreateTime(shortName);
        Assert.Equal(default(DateTime), shortName.getCreateTime());
        Assert.True(Logged("File Name Format Error"));
    }
}
