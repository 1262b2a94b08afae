/*
 * Connects a USB-attached camera to the app's remote-device service. Init and OnUILoadComplete set
 * up sharing, dialogs, the render mode and the view modes. InitDecoder installs the USB stream,
 * video-file and photo decoders, and InitMapCmd2Raw pairs each generic command with a USB IOTYPE.
 * Raw bytes from the device come in through OnReciveResponseData and OnReciveReportData and go to
 * ProcessPackage, while methods taking a single string drive connection state, dialogs and the
 * authorization check. The fields _CheckingIC and isFirstCheckIC are shared by CheckIC,
 * OnUSBCheckIC, CheckFirstInsertDevice and OnUSBConnect, which reads them to decide whether an
 * open dialog must be closed on connect.
 */
using HardwareInterface.USB;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using CoreFramework;
using LitJson;
using UnityEngine.EventSystems;


namespace HardwareInterface.USB
{
    /// <summary>
    /// The generic arguments tie the base service to the IOTYPE enum and the IOMsg packet type used
    /// by every mapping and every ProcessPackage call below.
    /// </summary>
    public class USBService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {

        public static bool isStreamAvailable = true;
        public static int KeepaliveCounter = 0;
        /// <summary>
        /// Only CheckFirstInsertDevice sets this, and only on "true"; nothing in this class clears
        /// it, and OnUSBConnect reads it.
        /// </summary>
        public bool isFirstCheckIC = false;

        public override bool _NeedServerVersionAutoUpdate
        {
            get
            {
                // Always true for the USB device.
                return true;
            }
        }

        public override string _DeviceManifacture
        {
            get
            {
                return "USB";
            }
        }

        /// <summary>
        /// Init assigns this to the confirm-message manager, so it must be set in the inspector
        /// before Init runs.
        /// </summary>
        public GameObject _OverrideMessageViewPrefab;

        public override void Init ()
        {
            base.Init ();
            // Limits sharing to the three listed platforms before the share manager is initialized
            // with its four flags.
            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(new Platform[] { Platform.WEIXIN, Platform.WEIXIN_CIRCLE, Platform.FACEBOOK });
            MonoSingleton<PIShareManager>.Instance.Init(false, true, true, false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance._Prefab = _OverrideMessageViewPrefab;

            //do not allow sleep
            Screen.sleepTimeout = SleepTimeout.NeverSleep ;

        }

        public override void OnUILoadComplete ()
        {
            base.OnUILoadComplete ();
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.PRERENDERTEXTURE);
            // Only these four mesh modes are offered for USB content.
            UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode (new VRView.ENUM_SHOWMESH_MODE[]{ 
				VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN, 
				VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
				VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
                VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO
			});
            // Registers the connected device under the name "USB" with empty second and third
            // arguments, then sends REQ_SET_PHOTO_QUALITY with value 1, which InitMapCmd2Raw pairs
            // with IOTYPE.REQ_SET_PHOTO_QUALITY.
            HardwareInterfaceManager.Instance.GetLocalDeviceService ().SetConnectDevice ("USB", string.Empty, string.Empty);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 1, null);
        }

        protected override void InitDecoder ()
        {
            DecoderManager tManager = MonoSingleton<DecoderManager>.Instance;
            DecoderBase tPauseSplash = null;
            DecoderBase tDeviceStreamDecoder = new USBDeviceStreamRawDecoder();
            DecoderBase tHTTPStreamDecoder = new USBVideoFileDecoder();
            DecoderBase tPhotoDecoder = new USBPhotoDecoder();
            DecoderBase tDeviceStreamDecoderFromRaw = null;
            // The arguments are positional. The pause-splash slot and the raw-derived stream slot
            // get null, so only the device-stream, HTTP-file and photo slots receive decoders.
            tManager.Init(
                  tPauseSplash,
                  tDeviceStreamDecoder,
                  tDeviceStreamDecoderFromRaw,
                  tHTTPStreamDecoder,
                  tPhotoDecoder
                 );
        }

        public override void Deinit ()
        {
            // The stop-stream request goes out before the base teardown. REQ_STOP_VIDEO_STREAM is
            // paired with IOTYPE.NONE in InitMapCmd2Raw.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command (ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);//需求需要
            base.Deinit ();
        }

        public override void StartVideoStream ()
        {
            // The device decoder is started before the base class starts the stream.
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder ();
            base.StartVideoStream ();
        }

        public override void StopVideoStream ()
        {
            // The decoder is stopped before the base class stops the stream, which mirrors
            // StartVideoStream.
            MonoSingleton<DecoderManager>.Instance.StopDecoder ();
            base.StopVideoStream ();
        }

        public override string GetPhotoParam (string filePathName)
        {
            // Returns an empty string whatever path is given; GetVideoParam does the same.
            return string.Empty;
        }

        public override string GetVideoParam (string filePathName)
        {
           return string.Empty;
        }

        public void OnReciveResponseData(byte[] data)
		{
            // CreateRspMsg takes the message type from the bytes themselves, and the packet is
            // then dispatched under that type.
            IOMsg msg = IOMsg.CreateRspMsg(data);
            ProcessPackage(msg.IOType, msg);
		}

        public void OnReciveReportData(byte[] data)
        {
            // Every report is wrapped as a REQ_GET_FILE_LIST message and dispatched as one,
            // whatever the bytes contain.
            IOMsg msg = IOMsg.CreateRspMsg(IOTYPE.REQ_GET_FILE_LIST, data);
            ProcessPackage(msg.IOType, msg);
        }

        /// <summary>
        /// Pairs each ENUM_COMMAND_DEF with the IOTYPE sent over USB. Pairs with IOTYPE.NONE
        /// (device search, stream start and stop, brightness) have no USB message of their own, and
        /// file requests are paired with IOTYPE.MAX. FillEnumRawDic is called last, after every
        /// pair has been added.
        /// </summary>
        protected override void InitMapCmd2Raw ()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.NONE );
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.NONE );


            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, IOTYPE.REQ_GET_CONFIG );
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, IOTYPE.RSP_GET_CONFIG );

            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE );
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE );

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, IOTYPE.REQ_SET_PHOTO_MODE );
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_PHOTO_MODE );

            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, IOTYPE.REQ_TAKE_PHOTO );
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, IOTYPE.RSP_TAKE_PHOTO );

            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, IOTYPE.REQ_TIME_TAKE_PHOTO );
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, IOTYPE.RSP_TIME_TAKE_PHOTO );

            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE );
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE );

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START );

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP );
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP );

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE, IOTYPE.REQ_SET_RTSP_MODE );
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RTSP_MODE, IOTYPE.RSP_SET_RTSP_MODE );

            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_START, IOTYPE.REQ_RTSP_START );
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_START, IOTYPE.RSP_RTSP_START );

            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_STOP, IOTYPE.REQ_RTSP_STOP );
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_STOP, IOTYPE.RSP_RTSP_STOP );

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_TIME, IOTYPE.REQ_RECORD_TIME );
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_TIME, IOTYPE.RSP_RECORD_TIME );

            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, IOTYPE.REQ_CHECK_TF_CARD );
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, IOTYPE.RSP_CHECK_TF_CARD );

            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, IOTYPE.REQ_GET_FILE_LIST );
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GET_FILE_LIST );

            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, IOTYPE.REQ_DELETE_FILE );
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, IOTYPE.RSP_DELETE_FILE );


            //文件下载不通过JINI传输，而采用HTTP传输
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, IOTYPE.MAX );

            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL ,IOTYPE.REQ_GET_THUMBNAIL );
            AddPair (ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL,IOTYPE.RSP_GET_THUMBNAIL );

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, IOTYPE.REQ_SET_PHOTO_QUALITY );
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY, IOTYPE.RSP_SET_PHOTO_QUALITY );

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, IOTYPE.REQ_SET_RECORDER_QUALITY );
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_QUALITY, IOTYPE.RSP_SET_RECORDER_QUALITY );

            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, IOTYPE.REQ_FIRMWARE_VERSION );
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_VERSION, IOTYPE.RSP_FIRMWARE_VERSION );

            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD );
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD );
            
            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET );
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET );

            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.NONE );
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.NONE );

            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.NONE );
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.NONE );
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, IOTYPE.REQ_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, IOTYPE.RSP_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_BRIGHTNESS, IOTYPE.NONE);

            FillEnumRawDic();
        }

		public override void SetFileCreateTime(RawFile file)
		{
			// テンポラリ対応
			string name = file.getName();
			// The time is read from fixed character positions in the file name: year 0-3, month
			// 5-6, day 8-9, hour 11-12, minute 14-15 and second 17-18. The name must therefore
			// hold digits at those places, or Substring or Convert throws.
			int Year = System.Convert.ToInt32(name.Substring(0, 4));
			int Month = System.Convert.ToInt32(name.Substring(5, 2));
			int Day = System.Convert.ToInt32(name.Substring(8, 2));
			int Hour = System.Convert.ToInt32(name.Substring(11, 2));
			int Minute = System.Convert.ToInt32(name.Substring(14, 2));
			int Second = System.Convert.ToInt32(name.Substring(17, 2));
			// Drops the last four characters (the extension and its dot) before the length check
			// below.
			name = name.Substring(0, name.Length - 4);  // 拡張子なしに

            // 時間を足して修正
            if (name.Length > 19) // 足したい時間あり
            {
                // 足したい時間
                string str2 = name.Substring(20, name.Length - 20);
                // Anything after index 19 is parsed as whole seconds to add, and index 19 itself
                // is skipped as a separator. For example, second 50 with suffix 75 gives 125, so
                // the minute rises by 2 and the second becomes 5.
                int add_sec = System.Convert.ToInt32(str2);

                // 秒を足す
                Second += add_sec;

                // 時分とも繰り上げ
                if (Second >= 60)
                {
                    Minute += Second / 60;
                    Second %= 60;
                    if (Minute >= 60)
                    {
                        // Minutes carry into the hour only inside this seconds-overflow branch.
                        // For example, minute 59 plus a carry of 2 gives 61, so the hour rises by
                        // 1 and the minute becomes 1.
                        Hour += Minute / 60;
                        Minute %= 60;
                    }
                }
            }

			file.setCreateTime(Year, Month, Day, Hour, Minute, Second);

		}

        public override void SetLocalThumbFullPathNameByFileName(RawFile file)
        {

			// Only the first 19 characters of the name are used, the same timestamp part that
			// SetFileCreateTime reads. Files whose names share that prefix therefore map to the
			// same .jpg thumbnail path from the local service.
			string fullpath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetThumbPath(HardwareInterfaceManager.getFileNameNoEx(file.getName().Substring(0, 19)) + ".jpg" ) ;
            file.setThumbLocal(fullpath);

        }

        /// <summary>
        /// Connect and Disconnect have empty bodies.
        /// </summary>
        public void Connect()
        {
        }
        public void Disconnect()
        {
        }

        public void OnReadSPI(string s)
        {
            // Hands the SPI read string straight to the render material manager's ReSetUV.
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(s);

        }

        public void OnUSBCheckIC(string s)
        {
            // Only the exact string "ok" counts as authorized. Any other value shows the
            // unauthorized dialog, whose confirm action quits the application.
            if (s == "ok")
            { //授权成功
                // Invoke finds UICheckICAuthorized by its name after one second, so renaming that
                // method breaks this call without a compile error.
                Invoke("UICheckICAuthorized", 1.0f);
            }
            else
            {
                //授权失败,直接退出,不再联网
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(LocalizationConfig.Instance.GetStringByName("security_warning_unauthorized"), () => {
                    Application.Quit();
                }, null, -1.0f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            }
            // Cleared on both outcomes, so OnUSBConnect no longer sees a check in progress.
            _CheckingIC = false;
        }
        private void UICheckICAuthorized()
        {
            Debug.Log("Excute UICheckICAuthorized");

            // Closes whatever confirm dialog is open, such as the checking message shown by
            // CheckIC, before the authorized toast appears.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("security_warning_authorized"));
        }

        public void CheckFirstInsertDevice(string res)
        {
            // Compares with "true" exactly. Any other value only logs an error and leaves
            // isFirstCheckIC as it was.
            if (res.Equals("true"))
            {
                Debug.LogFormat("InsertDevice isFirstCheckIC={0}", res);
                this.isFirstCheckIC = true;

            }
            else
            {
                Debug.LogErrorFormat("InsertDevice isFirstCheckIC={0}", res);

            }
        }
        public void OnUSBReceiver(string s)
        {
            // Shows the received string unchanged as a toast.
            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(s);
        }

        public void OnUSBConnect(string s)
        {
            // Clears the first-init flag inherited from the base service.
            _bFirstInit = false;
            // The open confirm dialog is closed only while a check is running or after a
            // first-insert check.
            if (_CheckingIC || isFirstCheckIC)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }

            ATrace.Log("OnUSBConnect:" + s);
            // Drives the connected path by passing an empty IOMsg to the search-device response
            // command, as if the device had answered a search. Device search is paired with
            // IOTYPE.NONE, so no real packet exists for it.
            RSP_SEARCH_DEVICE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
            cmd.ProcessRsp(new IOMsg());
        }

        public void OnUSBDisconnect(string s)
        {
            // Whatever the string, the offline steps below run the same way.
            if (s == "onDisconnect")
            {

            }
            else if (s == "onDettach")
            {

            }

			// Marks the device offline, moves the switch bar to index 0, sends the offline error
			// message and closes any confirm dialog.
			MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline (false, true);
            CoreFramework.Message.Send(new C2C_SetSwitchBar_Index
            {
                _Index = 0
            });
            CoreFramework.Simple_Msg.Send<N2C_OfflineError>();
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        }

        public void OnUSBPhoneCall(string param)
        {
            // An incoming phone call stops the USB capture recording.
            MonoSingleton<USBCaptureHelper>.Instance.StopRecord();
        }

        /// <summary>
        /// True from the start of CheckIC until OnUSBCheckIC receives a result.
        /// </summary>
        bool _CheckingIC = false;

        /// <summary>
        /// Must be run as a coroutine. It waits 2 s, replaces any open dialog with a checking
        /// message that closes itself after 5 s, then encodes param1 with the platform default
        /// encoding and logs its first four bytes.
        /// </summary>
        public IEnumerator CheckIC()
        {
            this._CheckingIC = true;

            yield return new WaitForSeconds(2.0f);

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(LocalizationConfig.Instance.GetStringByName("security_warning_authorize_checking"), null, null, 5.0f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            string param1 = "YOUR_IC_AUTH_PARAM_1";
            string param2 = "YOUR_IC_AUTH_PARAM_2";

            byte[] bytes = System.Text.Encoding.Default.GetBytes(param1);
            byte[] bytesread = new byte[bytes.Length];

            Debug.Log("ExtensionOperateSPIWrite:" + bytes[0] + ":" + bytes[1] + ":" + bytes[2] + ":" + bytes[3]);
        }
        public bool IsConnected()
        {
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Maps v to a size: 0 gives 3040x1520, 1 gives 1920x960, and any other value leaves both
        /// at 0.
        /// </summary>
        public void SetResolution(int v)
        {
            int video_w = 0;
            int video_h = 0;

            if ( v == 0 )
            {
                video_w = 3040;
                video_h = 1520;
            }

            if ( v == 1 )
            {
                video_w = 1920 ;
                video_h = 960 ;
            }


        }

        public override void SwitchToSceneEntity()
        {
            // Loads the scene by name, so "AppMain_USB" must be in the build's scene list.
            SceneManager.LoadScene("AppMain_USB");
        }

        public override void SetDefaultPortraitOrientation()
        {
			// USB portrait uses the upside-down orientation.
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		}
    }
}
