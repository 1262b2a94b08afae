/*
 * Connects the app to an RZ panoramic camera whose native Android plugin calls back into the
 * public methods here with plain strings or byte arrays. Init and OnUILoadComplete set up sharing,
 * rendering and view modes. InitDecoder and InitMapCmd2Raw register the decoders and the
 * command-to-IOTYPE table the base class uses to route messages. Byte callbacks become IOMsg
 * objects that go through ProcessPackage, and string callbacks drive connect, authorization,
 * firmware and disconnect handling. The static isUpgraded flag connects OnRZUpgradeFirmware to the
 * next OnRZGetFwVersion call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using HardwareInterface;
using HardwareInterface.RZ;
using CoreFramework;
using DecodeMethod;
using DecoderMsg;
using PIShare;
using UnityEngine;
using U3dPlugin.AndroidPluginInterface;
using UnityEngine.SceneManagement;
namespace HardwareInterface.RZ
{
    /// <summary>
    /// Device service for the SOLVINIX camera: maps command enums to IOTYPE codes, drives the
    /// decoders and handles callbacks raised by the native Android plugin.
    /// </summary>
    public class RZService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        public static int KeepaliveCounter = 0;
		// FW升级后出现连接2次 防止2次调用处理cmd等
		private static bool isUpgraded = false;

        /// <summary>
        /// Identifies this service as the "SOLVINIX" device; keep the string stable if other code
        /// matches on it.
        /// </summary>
        public override string _DeviceManifacture
        {
            // The identifier returned is "RZ".
            get
            {
                return "RZ";
            }
        }

        public RZService()
            : base()
        {

        }



        /// <summary>
        /// Keeps the display awake, then runs base initialization before configuring the sharing
        /// manager.
        /// </summary>
        public override void Init()
        {

			// NeverSleep stops the screen from dimming or sleeping while the app is running.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            
            
            base.Init();
            // The platform list is set before PIShareManager.Init is called, so it is in place
            // when the manager initializes.
            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(new Platform[]
            {
				Platform.WEIXIN,
				Platform.WEIXIN_CIRCLE,

				Platform.QQ,
				Platform.QZONE,
                Platform.FACEBOOK,
                Platform.YOUTUBE,
                
            });
			MonoSingleton<PIShareManager>.Instance.Init(true, true, false, true);

        }

        /// <summary>
        /// After the base UI load, shows raw panorama frames and limits the view modes to the four
        /// listed; RZCaptureCenterView.OnEnable sets the same list again.
        /// </summary>
        public override void OnUILoadComplete()
        {
            
            base.OnUILoadComplete();
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
            UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[] { VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO });
        }

        /// <summary>
        /// Only the device-stream, video-file and photo slots get decoders; the first and third
        /// slots receive null.
        /// </summary>
        protected override void InitDecoder()
        {
            DecoderManager dm = MonoSingleton<DecoderManager>.Instance;
            DecoderBase stdd = null;
            RZDeviceStreamDecoder radd = new RZDeviceStreamDecoder();
            RZVideoFileDecoder rvfd = new RZVideoFileDecoder();
            dm.Init(stdd, radd, null, rvfd, new RZPhotoDecoder());
        }




        /// <summary>
        /// Stops the stream and decoder through Disconnect before the base class tears down the
        /// service.
        /// </summary>
        public override void Deinit()
        {
            Disconnect();
            base.Deinit();
        }


        /// <summary>
        /// The device decoder is started before the base stream logic runs, so it is ready for the
        /// first frames.
        /// </summary>
        public override void StartVideoStream()
        {
            DecoderManager.Instance.StartDeviceDecoder();

            base.StartVideoStream();
        }

        IEnumerator DelayStartStream() {

            yield return new WaitForSeconds(4F);
        }

        /// <summary>
        /// The decoder is stopped before the base stream logic runs; Disconnect and the offline
        /// handlers call this and then stop the decoder again.
        /// </summary>
        public override void StopVideoStream()
        {
            DecoderManager.Instance.StopDecoder();

            base.StopVideoStream();
        }

        /// <summary>
        /// Returns an empty string for every path; GetVideoParam does the same.
        /// </summary>
        public override string GetPhotoParam(string filePathName)
        {
            return string.Empty;
        }

        public override string GetVideoParam(string filePathName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Called with raw response bytes; CreateRspMsg reads the IOTYPE from the data, and
        /// ProcessPackage routes the message by that type.
        /// </summary>
        public void OnReciveResponseData(byte[] data)
        {
            IOMsg msg = IOMsg.CreateRspMsg(data);
            ProcessPackage(msg.IOType, msg);
        }

        /// <summary>
        /// Report data is always tagged as REQ_GET_FILE_LIST, whatever the bytes contain, so every
        /// report is handled as a file-list message.
        /// </summary>
        public void OnReciveReportData(byte[] data)
        {
            IOMsg msg = IOMsg.CreateRspMsg(IOTYPE.REQ_GET_FILE_LIST, data);
            ProcessPackage(msg.IOType, msg);
        }


        /// <summary>
        /// Pairs each request/response command with its IOTYPE code. Search-device and start/stop
        /// video stream map to IOTYPE.NONE, and request-file maps to IOTYPE.MAX, so those commands
        /// share codes instead of having their own.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            #region RZRadio cmd
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, IOTYPE.REQ_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, IOTYPE.RSP_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, IOTYPE.REQ_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, IOTYPE.REQ_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, IOTYPE.RSP_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_START, IOTYPE.REQ_RTSP_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_START, IOTYPE.RSP_RTSP_START);
            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_STOP, IOTYPE.REQ_RTSP_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_STOP, IOTYPE.RSP_RTSP_STOP);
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
            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_UPDATE, IOTYPE.REQ_FIRMWARE_UPDATE);
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_UPDATE, IOTYPE.RSP_FIRMWARE_UPDATE);
            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.NONE);

            // Runs only after every pair has been added, so it works from the complete table.
            FillEnumRawDic();
            #endregion
        }


        /// <summary>
        /// Reads the creation time from fixed positions in the file name: year at 0–3, then
        /// two-digit month, day, hour, minute and second at offsets 5, 8, 11, 14 and 17. This
        /// matches names like "YYYY_MM_DD_hh_mm_ss", with any single separator character. A name
        /// shorter than 19 characters makes Substring throw, and non-digits make Convert.ToInt32
        /// throw.
        /// </summary>
        public override void SetFileCreateTime(RawFile file)
        {
            string filename = file.getName();
            Debug.LogWarning("filename: " + filename);


            int year = Convert.ToInt32(filename.Substring(0, 4));
            int month = Convert.ToInt32(filename.Substring(5, 2));
            int day = Convert.ToInt32(filename.Substring(8, 2));
            int hour = Convert.ToInt32(filename.Substring(11, 2));
            int minute = Convert.ToInt32(filename.Substring(14, 2));
            int second = Convert.ToInt32(filename.Substring(17, 2));

            file.setCreateTime(year, month, day, hour, minute, second);
        }


        #region 接口类方法
        /// <summary>
        /// Stores "00000000" as the cached firmware version. OnRZGetFwVersion later compares the
        /// version the device reports against this cached value.
        /// </summary>
        public void Connect()
        {
            Debug.LogError("RZ Connect");
			HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, "00000000",null);
        }

        /// <summary>
        /// 断开RZ连接
        /// </summary>
        public void Disconnect()
        {
            Debug.LogError("RZ Disconnect");
            // Stops the stream through the manager's current remote service, then stops the
            // decoder directly.
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            DecoderManager.Instance.StopDecoder();

        }

        /// <summary>
        /// [From Android]
        /// </summary>
        /// <param name="s"></param>
        public void OnReadSPI(string s)
        {
            // Passes the string read from the device straight to the render manager to reset the
            // panorama UV mapping.
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(s);
        }

        /// <summary>
        /// [From Android]
        /// </summary>
        /// <param name="s"></param>
        public void OnRZCheckIC(string s)
        {
            // Only the exact string "ok" counts as authorized. Any other value opens an
            // unauthorized dialog whose confirm action quits the application.
            if (s == "ok")
            {
                UIViewSingleton<PIToastView>.Instance.Show("AUTHORIZED");
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user"), () =>
                {
                    Application.Quit();
                }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }

        /// <summary>
        /// [From Android]检测到口袋设备插入（初始状态判断）
        /// </summary>
        /// <param name="s"></param>
        public void OnRZReceiver(string s)
        {
            // Shows the attach toast and sends a message to open the capture center.
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_device_attach"));
            CoreFramework.Simple_Msg.Send<V2V_Show_CaptureCenter>();
        }

        public void OnRZConnect(string s)
        {
            Debug.LogError("RZ OnRZConnect");
            // Feeds an empty IOMsg to the search-device response command, so the search step
            // completes without reading any device payload. The config request follows.
            RSP_SEARCH_DEVICE_CMD cmd = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
            cmd.ProcessRsp(new IOMsg());
            
            GetFwVersion();
            HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

        }

        public void VerifyDevice(string s)
        {
            Debug.LogError("RZ VerifyDevice");
            // Only the exact string "Fail" opens the unauthorized dialog. Here the confirm action
            // just returns and the app keeps running.
            if ("Fail" == s)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user"), () =>
                {
                    return;

                }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }

        /// <summary>
        /// Only writes a log line; OnRZConnect calls it before requesting the config.
        /// </summary>
        public void GetFwVersion()
        {

            Debug.LogError("GetFwVersion");
        }
		
		public void OnRZGetFwVersion(string s)
        {
            Debug.LogError("RZ OnRZGetFwVersion: " + s );
            // isUpgraded is set by OnRZUpgradeFirmware. If the reported version equals the cached
            // one, a success toast is shown. The flag is then cleared, so this check runs for one
            // version report only.
            if (isUpgraded)
            {
                string newFwVersion = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, 0);
                Debug.LogError("mFwVersion: " + newFwVersion);
                if (s == newFwVersion)
                {
                    UIViewSingleton<PIToastView>.Instance.Show("OnRZGetFwVersion Upgrade Succuess!");
                }
                isUpgraded = false;
            }
            // "Fail" is never cached; any other string replaces the stored firmware version.
            if (s != "Fail")
            {
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, s, null);
            }

        }

        /// <summary>
        /// Only logs the path.
        /// </summary>
        public void UpgradeFirmware(string path)
        {
            Debug.LogError("UpgradeFirmware: " + path);
        }

        /// <summary>
        /// Closes the open confirm dialog and marks the upgrade, so the next version report is
        /// checked. It then runs the same offline teardown as OnRZDisconnect.
        /// </summary>
        public void OnRZUpgradeFirmware(string s)
        {
            Debug.LogError("RZ OnRZUpgradeFirmware: " + s);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            UIViewSingleton<PIToastView>.Instance.Show("OnRZUpgradeFirmware Upgrade Complete!");
			isUpgraded = true;
            

            MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
            CoreFramework.Simple_Msg.Send<N2C_OfflineError>();
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            DecoderManager.Instance.StopDecoder();

            CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index { _Index = 0 });
            CoreFramework.Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);

        }


        public void OnRZDisconnect(string s)
        {
            Debug.LogError("RZ OnRZDisconnect");
			// "onDisconnect" adds nothing, "Detached" adds a toast, and every value, including
			// unknown ones, goes through the offline teardown below.
			if (s == "onDisconnect")
			{
				
			}
			else if (s == "Detached")
			{
				UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_device_detach"));
			}

			// Sets the manager offline and broadcasts the offline error, stops the stream and
			// decoder, selects switch-bar index 0 and shows the connect view.
			MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
            CoreFramework.Simple_Msg.Send<N2C_OfflineError>();
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            DecoderManager.Instance.StopDecoder();

            CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index { _Index = 0 });
            CoreFramework.Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
        }
        #endregion



        IEnumerator CheckIC()
        {
            yield return new WaitForSeconds(1f);
            string s1 = "PE000180PIPIPIPI<DEVICE_AUTH_BLOB_1>";
            string s2 = "PE000180PIPIPIPI<DEVICE_AUTH_BLOB_2>";

            byte[] bytes = Encoding.Default.GetBytes(s1);
            byte[] bytesread = new byte[bytes.Length];
            Debug.Log("ExtensionOperateSPIWrite:" + bytes[0] + ":" + bytes[1] +
                ":" + bytes[2] + ":" + bytes[3]);
        }


        /// <summary>
        /// Loads the scene by name; "AppMain_RZ" must be in Unity's build settings.
        /// </summary>
        public override void SwitchToSceneEntity()
        {
            SceneManager.LoadScene("AppMain_RZ");
        }

        public override void SetDefaultPortraitOrientation()
        {
			// The default portrait orientation for this device is upside down.
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        }

		public static bool isStreamAvailable = true;
    }
}
