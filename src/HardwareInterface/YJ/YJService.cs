/*
 * Connects the YJ camera to the shared remote-device service. It maps framework commands to the
 * camera's IOTYPE codes and turns outgoing IOMsg objects into text that goes onto
 * YJServiceManager's queue. Response and report bytes that YJServiceManager delivers on the main
 * thread become IOMsg packages for ProcessPackage, and report text also updates the connected
 * device's photo, video and record values. A keep-alive coroutine, driven by the two
 * working-status setters and the connect-device message, sends a keep-alive request every two
 * seconds. A static licence check runs on a worker thread and is awaited by a coroutine.
 */
using System;
using System.Collections;
using CoreFramework;
using HardwareInterface;
using HardwareInterface.YJ;
using UnityEngine;

namespace HardwareInterface.YJ
{
    public class YJService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        public static bool isStreamAvailable = true;
        #region 验权
        /// <summary>
        /// Both flags are set by the worker thread in VerifyDevice. _VerifySucc is written first
        /// and _VerifyFinish last, and WaitingForVerify reads _VerifySucc only after it sees
        /// _VerifyFinish become true.
        /// </summary>
        public static bool _VerifyFinish = false;
        public static bool _VerifySucc = false;

        /// <summary>
        /// Runs the blocking native key check on a new thread so the main thread keeps running, and
        /// counts a return of 0 as success. The wait runs as a coroutine on TimerManager because
        /// this static method has no MonoBehaviour of its own to start one.
        /// </summary>
        public static void VerifyDevice()
        {
            var th = new System.Threading.Thread(() =>
            {
                _VerifySucc = (UNJni.UnityCheckoutKey("192.168.0.1", 2325, 2) == 0);
                Debug.Log("_VerifySucc: " + _VerifySucc);
                _VerifyFinish = true;
            });
            th.Start();
            MonoSingleton<TimerManager>.Instance.StartCoroutine(WaitingForVerify());
        }

        /// <summary>
        /// Polls once per frame until the worker thread reports completion. The unauthorized-user
        /// dialog is shown only when the check did not return 0, and its confirm callback does
        /// nothing.
        /// </summary>
        static IEnumerator WaitingForVerify()
        {
            while (!_VerifyFinish)
            {
                yield return 0;
            }
            if (!_VerifySucc)
                 MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user"),
                         delegate() { },
                         null,
                         -1,
                         PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED,
                         PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
        #endregion
        public override string _DeviceManifacture
        {
            get
            {
                return "YJ";
            }
        }

        public override void OnUILoadComplete()
        {
            // The base handling runs first, then panorama rendering is switched to the
            // pre-render-texture show mode.
            base.OnUILoadComplete();

            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.PRERENDERTEXTURE);
        }
        public override void Init()
        {
            base.Init();

            // Sharing is limited to the six listed platforms.
            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(new Platform[] { Platform.WEIXIN, Platform.WEIXIN_CIRCLE, Platform.QQ, Platform.QZONE, Platform.FACEBOOK, Platform.YOUTUBE });
        }

        /// <summary>
        /// IjkMediaPlayerCtrl and AVProMediaPlayerCtrl go into the first and fourth decoder slots
        /// of DecoderManager.Init, and the other three slots are left null. Both live device video
        /// and video files are then marked for hardware decoding.
        /// </summary>
        protected override void InitDecoder()
        {
            var decoderManager = MonoSingleton<DecoderManager>.Instance;

            var ijkMediaPlayer = new IjkMediaPlayerCtrl();
            var aVProMediaPlayer = new AVProMediaPlayerCtrl();

            decoderManager.Init(ijkMediaPlayer, null, null, aVProMediaPlayer, null);

            MonoSingleton<DecoderManager>.Instance.SetCurrentDeviceHardware(true);
            MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware(true);
        }

        public override void Deinit()
        {
            // The stop-stream request is issued before the base teardown runs.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
            base.Deinit();
        }

        public override void StartVideoStream()
        {
            // The device decoder is started ahead of the base stream start.
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder();
            base.StartVideoStream();
        }

        public override string GetPhotoParam(string filePathName)
        {
            return GetStandardInfo.ParseYJPhoto(filePathName);
        }

        public override string GetVideoParam(string filePathName)
        {
            return GetStandardInfo.ParseYJVideo(filePathName);
        }

        #region 来自服务器的命令
        /// <summary>
        /// CreateRspMsg works out the IOType from the bytes themselves, and that type selects the
        /// handler inside ProcessPackage.
        /// </summary>
        public void OnReciveResponseData(byte[] data)
        {
            var msg = IOMsg.CreateRspMsg(data);
            ProcessPackage(msg.IOType, msg);
        }

        /// <summary>
        /// Reports are matched by substring on their UTF-8 text, in the order tested. 'filelist'
        /// wins over every other key, and the capacity key is tested before the working key. A
        /// file-list report is tagged REQ_GET_FILE_LIST instead of being typed by CreateRspMsg. A
        /// report that matches nothing in the chain or in the two checks below is not dispatched.
        /// </summary>
        public void OnReciveReportData(byte[] data)
        {
            var dat = System.Text.Encoding.UTF8.GetString(data);
            if (dat.Contains("filelist"))
            {
                var msg = IOMsg.CreateRspMsg(IOTYPE.REQ_GET_FILE_LIST, data);
                ProcessPackage(msg.IOType, msg);
            }
            else if (dat.Contains("status.camera.capacity"))
            {
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
            else if (dat.Contains("status.camera.working"))
            {
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
            else if (dat.Contains("current.mode:Photo"))
            {
                // A mode report sets the connected device's photo and video mode values as an
                // exclusive pair before dispatch: 1 and 0 for photo, 0 and 1 for video.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 1);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0);
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
            else if (dat.Contains("current.mode:Video"))
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 1);
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
            // These two checks are separate ifs outside the chain above, so a working report that
            // already went through the working branch is also matched here. On sets video mode
            // with record status 1, Off sets video mode with record status 0, and each dispatches
            // the message again.
            if (dat.Contains("status.camera.working:On"))
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 1);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 1);
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
            if (dat.Contains("status.camera.working:Off"))
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 1);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0);
                var msg = IOMsg.CreateRspMsg(data);
                ProcessPackage(msg.IOType, msg);
            }
        }
        #endregion
        /// <summary>
        /// Pairs each framework command with the camera's raw IOTYPE. Device search, the
        /// record-status request and the video-stream start and stop pairs are all paired with
        /// IOTYPE.NONE, and the file-request pair with IOTYPE.MAX, so several commands share those
        /// values. FillEnumRawDic is called last, after every pair has been added.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, IOTYPE.REQ_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, IOTYPE.RSP_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.REQ_SYNC_TIME, IOTYPE.REQ_SYNC_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_SYNC_TIME, IOTYPE.RSP_SYNC_TIME);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, IOTYPE.REQ_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, IOTYPE.REQ_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, IOTYPE.RSP_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, IOTYPE.REQ_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, IOTYPE.RSP_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STATUS, IOTYPE.RSP_RECORD_STATUS);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_TIME, IOTYPE.REQ_RECORD_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_TIME, IOTYPE.RSP_RECORD_TIME);
            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, IOTYPE.REQ_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, IOTYPE.RSP_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, IOTYPE.REQ_GET_FILE_LIST);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GET_FILE_LIST);
            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, IOTYPE.REQ_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, IOTYPE.RSP_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, IOTYPE.REQ_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, IOTYPE.RSP_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, IOTYPE.REQ_SET_PHOTO_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY, IOTYPE.RSP_SET_PHOTO_QUALITY);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, IOTYPE.REQ_SET_RECORDER_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_QUALITY, IOTYPE.RSP_SET_RECORDER_QUALITY);
            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, IOTYPE.REQ_FIRMWARE_VERSION);
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_VERSION, IOTYPE.RSP_FIRMWARE_VERSION);
            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, IOTYPE.REQ_SET_KEYTONE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_KEYTONE, IOTYPE.RSP_SET_KEYTONE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_MUTE, IOTYPE.REQ_SET_MUTE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_MUTE, IOTYPE.RSP_SET_MUTE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, IOTYPE.REQ_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, IOTYPE.RSP_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, IOTYPE.REQ_SET_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_EXPOSURE, IOTYPE.RSP_SET_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_EXPOSURE, IOTYPE.REQ_SET_VIDEO_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_EXPOSURE, IOTYPE.RSP_SET_VIDEO_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WDR, IOTYPE.REQ_SET_WDR);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WDR, IOTYPE.RSP_SET_WDR);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, IOTYPE.REQ_SET_WATERMARK);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WATERMARK, IOTYPE.RSP_SET_WATERMARK);
            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.NONE);
            FillEnumRawDic();
        }

        /// <summary>
        /// This empty override means the base Update's per-frame work does not run for this
        /// service.
        /// </summary>
        protected override void Update()
        {

        }

        /// <summary>
        /// Sends a command through HardwareInterfaceManager exactly as other callers do, passing
        /// the given parameters on.
        /// </summary>
        void TestSend(ENUM_COMMAND_DEF ecd, params object[] obj)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ecd, obj);
        }

        public void OnDestroy()
        {
            // Unregisters the connect-device handler that Start registered.
            Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        }

        /// <summary>
        /// Null data is ignored, and a message whose Format returns null is logged but not sent.
        /// The text is encoded with Encoding.Default and only enqueued. YJServiceManager.Update
        /// sends queued commands one at a time.
        /// </summary>
        public override void Send(object data)
        {
            if (data == null) return;
            var msg = ((IOMsg)data);
            var dataString = msg.Format();
            Debug.Log("Send msg: " + dataString);
            if (dataString != null)
            {
                var reqData = System.Text.Encoding.Default.GetBytes(dataString);
                YJServiceManager.Send(reqData);
            }
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // rawCmd must be an IOTYPE, as produced by the map in InitMapCmd2Raw; any other type
            // throws InvalidCastException at the cast.
            return IOMsg.CreateReqMsg((IOTYPE)rawCmd, inputparams);
        }

        void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
        {
            // A connect-device response marks the service online, which restarts the keep-alive
            // loop.
            SetSeriviceWorkingStatus(false);
        }

        void Start()
        {
            Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        }

        /// <summary>
        /// Reads the creation time from fixed positions in the file name. Characters 0–3 are the
        /// year, 5–6 the month, 7–8 the day, and 10–11, 12–13 and 14–15 the hour, minute and
        /// second; characters 4 and 9 are skipped. A name shorter than 16 characters, or with
        /// non-numeric text in those places, throws. The catch only logs, so setCreateTime is not
        /// called.
        /// </summary>
        public override void SetFileCreateTime(RawFile file)
        {
            string fileName = file.getName();
            try
            {
                var year = Convert.ToInt32(fileName.Substring(0, 4));
                var month = Convert.ToInt32(fileName.Substring(5, 2));
                var day = Convert.ToInt32(fileName.Substring(7, 2));
                var hour = Convert.ToInt32(fileName.Substring(10, 2));
                var minute = Convert.ToInt32(fileName.Substring(12, 2));
                var second = Convert.ToInt32(fileName.Substring(14, 2));
                file.setCreateTime(year, month, day, hour, minute, second);
            }
            catch (Exception)
            {
                ATrace.Log("File Name Format Error");
            }
        }

        /// <summary>
        /// _KeepAliveNoRsp makes the loop take the device offline at its next wake-up.
        /// _CheckingKeepAlive decides whether the loop may send its next keep-alive request.
        /// </summary>
        private bool _KeepAliveNoRsp = false;
        private bool _CheckingKeepAlive = false;

        /// <summary>
        /// Each round waits two seconds. It then either takes the device offline and clears the
        /// local service's connected device, or waits frame by frame until checking is enabled,
        /// sends REQ_CONNECT_KEEPALIVE and starts the next round as a new coroutine. For example,
        /// online at 0 s, requests go out near 2 s and 4 s; going offline at 5 s makes the round
        /// waking near 6 s drop the device.
        /// </summary>
        IEnumerator SendKeepaliveCmd()
        {
            yield return new WaitForSeconds(2);
            if (_KeepAliveNoRsp)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);
            }
            else
            {
                while (!_CheckingKeepAlive)
                {
                    yield return 0;
                }
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
                StartCoroutine(SendKeepaliveCmd());
            }
        }

        /// <summary>
        /// isOffline true stops the loop at its next wake-up and cancels the pending keep-alive
        /// timer. False restarts it, stopping a loop that is still running.
        /// </summary>
        public override void SetSeriviceWorkingStatus(bool isOffline)
        {
            Debug.Log("SetSeriviceWorkingStatus -> offline:" + isOffline);
            if (isOffline)
            {
                _KeepAliveNoRsp = true;
                _CheckingKeepAlive = false;
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            }
            else
            {
                _KeepAliveNoRsp = false;
                _CheckingKeepAlive = true;
                StopAllCoroutines();
                StartCoroutine(SendKeepaliveCmd());
            }
        }

        /// <summary>
        /// Turning checking off cancels any pending keep-alive timer and holds the loop in its wait
        /// before the next request. Turning it on lets a held loop send again, but it does not
        /// start a loop that is not running.
        /// </summary>
        public override void SetCheckingSeriviceWorkingStatus(bool isChecking)
        {
            if (!isChecking)
            {
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            }
            _CheckingKeepAlive = isChecking;
        }
    }
}
