/*
 * Central singleton that links the app to the device. It lazily finds the scene's
 * RemoteDeviceServiceBase, owns the local file service, the UI flags and the current
 * ConnectDevice, and tracks the online state. Req_Command maps an app command to the device's raw
 * type and runs the command's request hook. It then either handles stream start and stop locally
 * or packs and sends the message. Answers are stored in ConnectDevice by the service's handlers,
 * for GetValueByCmd to read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>Hub: the flavour's device service, the local files, the connected device, the online state and the command path.</summary>
    public class HardwareInterfaceManager : MonoSingleton<HardwareInterfaceManager>
    {
        RemoteDeviceServiceBase _RemoteDeviceService;
        readonly LocalDeviceService _LocalDeviceService = new LocalDeviceService();
        readonly UIStateCacheService _UIStateCacheService = new UIStateCacheService();
        ConnectDevice _ConnectDevice = new ConnectDevice();
        bool _IsOnline;

        public void Init()
        {
            GetRemoteDeviceService().Init();
        }

        public void OnUILoadComplete()
        {
            GetRemoteDeviceService().OnUILoadComplete();
        }

        /// <summary>
        /// Unity calls this on quit; Deinit clears the service's command maps, after which
        /// Req_Command sends nothing.
        /// </summary>
        void OnApplicationQuit()
        {
            GetRemoteDeviceService().Deinit();
        }

        public UIStateCacheService GetUIStateCacheService()
        {
            return _UIStateCacheService;
        }

        public RemoteDeviceServiceBase GetRemoteDeviceService()
        {
            // Uses Unity's object bool test, so a destroyed service is looked up again; if the
            // scene holds none, the result is null.
            if (!_RemoteDeviceService)
            {
                _RemoteDeviceService = FindObjectOfType<RemoteDeviceServiceBase>();
            }
            return _RemoteDeviceService;
        }

        public LocalDeviceService GetLocalDeviceService()
        {
            return _LocalDeviceService;
        }

        public ConnectDevice GetConnectDevice()
        {
            return _ConnectDevice;
        }

        public void SetConnectDevice(ConnectDevice device)
        {
            _ConnectDevice = device;
        }

        public bool IsOnline()
        {
            return _IsOnline;
        }

        /// <summary>
        /// Going online requests the video stream, and going offline stops it, both through
        /// Req_Command.
        /// </summary>
        public void SetOnline(bool isOnline, bool flag)
        {
            _IsOnline = isOnline;
            Req_Command(isOnline ? ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM : ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
        }

        /// <summary>
        /// Sends cmd as the device's raw type. Commands without a raw message (NONE) are done here;
        /// file requests (MAX) do not go over the command channel.
        /// </summary>
        public void Req_Command(ENUM_COMMAND_DEF cmd, params object[] inputparams)
        {
            RemoteDeviceServiceBase service = GetRemoteDeviceService();
            object raw = service.GetRaw(cmd);
            Debug.Log("Req_Command " + cmd + " -> " + raw);
            // A command the service never mapped does nothing here, not even its request hook.
            if (raw == null)
            {
                return;
            }
            CmdBase req = service.GetCmd(cmd);
            if (req != null)
            {
                // Runs before sending, so the keep-alive arms its timeout before the request
                // leaves; it also runs for NONE and MAX raws.
                req.ProcessReq();
            }
            string rawName = raw.ToString();
            if (rawName == "NONE")
            {
                if (cmd == ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM)
                {
                    service.StartVideoStream();
                }
                else if (cmd == ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM)
                {
                    service.StopVideoStream();
                }
            }
            else if (rawName != "MAX")
            {
                service.Send(service.CreateMsg(raw, inputparams));
            }
        }

        public static string getFileSizeInByte2M(long size)
        {
            // Example: 1,572,864 bytes is 1.5 MiB, giving "1.50MB"; the invariant culture keeps
            // the dot as the separator.
            return (size / (1024f * 1024f)).ToString("F2", CultureInfo.InvariantCulture) + "MB";
        }

        public static string getFileNameNoEx(string fileName)
        {
            int dot = fileName.LastIndexOf('.');
            // Cuts at the last dot: "a.b.jpg" gives "a.b", "README" stays whole, and ".hidden"
            // gives an empty string.
            return dot < 0 ? fileName : fileName.Substring(0, dot);
        }
    }

    /// <summary>UI flags kept across screens.</summary>
    public class UIStateCacheService
    {
        bool _CamDirDown;
        bool _UseGravity;

        public bool GetCamDirDown() { return _CamDirDown; }
        public void SetCamDirDown(bool down) { _CamDirDown = down; }
        public bool GetUseGravity() { return _UseGravity; }
        public void SetUseGravity(bool use) { _UseGravity = use; }
    }

    /// <summary>The connected camera: its values, each kept under its REQ_ command.</summary>
    public class ConnectDevice
    {
        readonly Dictionary<ENUM_COMMAND_DEF, object[]> _Values = new Dictionary<ENUM_COMMAND_DEF, object[]>();

        public void SetValueByCmd(ENUM_COMMAND_DEF cmd, params object[] values)
        {
            _Values[cmd] = values;
        }

        public T GetValueByCmd<T>(ENUM_COMMAND_DEF cmd, int index)
        {
            object[] values;
            // A missing command, an index past the end or a null entry all yield default(T), for
            // example 0 for int.
            if (!_Values.TryGetValue(cmd, out values) || index >= values.Length || values[index] == null)
            {
                return default(T);
            }
            // Device values arrive as text, so GetValueByCmd<int> on "30" converts to 30; text
            // that does not parse makes Convert.ChangeType throw.
            return values[index] is T ? (T)values[index] : (T)Convert.ChangeType(values[index], typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
