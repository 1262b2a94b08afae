/*
 * Translates between the app's ENUM_COMMAND_DEF commands and one device's raw message types. A
 * device subclass fills the command-to-raw map in InitMapCmd2Raw, and Init creates a handler for
 * each mapped RSP_ command from it. Requests leave through CreateMsg and Send as packed bytes for
 * the Android plugin. Incoming packages enter ProcessPackage, which finds the command through the
 * reverse map and calls its handler. The default handler stores the values in ConnectDevice under
 * the command one below it, so each answer must follow its request in ENUM_COMMAND_DEF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CoreFramework;
using U3dPlugin.AndroidPluginInterface;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>The device service as the app sees it, whatever the device's raw types.</summary>
    public abstract class RemoteDeviceServiceBase : MonoBehaviour
    {
        public SettingPageConfig _MainSettingPageConfig;
        public MeshItemBase.ShaderType[] _OverrideMaterialTypes = new MeshItemBase.ShaderType[0];
        public Material[] _OverrideMaterials = new Material[0];
        protected bool _bFirstInit;
        /// <summary>
        /// Handlers by command; one object may sit under two keys, as the keep-alive does.
        /// </summary>
        protected readonly Dictionary<ENUM_COMMAND_DEF, CmdBase> _Cmds = new Dictionary<ENUM_COMMAND_DEF, CmdBase>();

        public abstract void Init();
        public virtual void OnUILoadComplete() { }
        public abstract void Deinit();
        public virtual void StartVideoStream() { }
        public virtual void StopVideoStream()
        {
            DecoderManager.Instance.StopDecoder();
        }

        /// <summary>The device's raw type for cmd, null when the device has none.</summary>
        public abstract object GetRaw(ENUM_COMMAND_DEF cmd);

        public virtual void SetDefaultPortraitOrientation()
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        public void ResetThumbnailProcess() { }

        public T GetCmd<T>() where T : CmdBase
        {
            // The first handler of type T in dictionary enumeration order, or null when there is
            // none.
            return _Cmds.Values.OfType<T>().FirstOrDefault();
        }

        public CmdBase GetCmd(ENUM_COMMAND_DEF cmd)
        {
            CmdBase c;
            _Cmds.TryGetValue(cmd, out c);
            return c;
        }

        /// <summary>The request's bytes for the Android plugin.</summary>
        public virtual object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // Convert.ToInt32 on a boxed enum yields its numeric value, which becomes the packet's
            // 4-byte header.
            return DeviceMsg.Pack(Convert.ToInt32(rawCmd), inputparams);
        }

        public virtual void Send(object data)
        {
            AndroidPlugin.Send(this, (byte[])data);
        }

        public virtual void SetSeriviceWorkingStatus(bool isOffline)
        {
            // Only going offline acts here: SetOnline(false) requests the stream stop, and
            // reporting online changes nothing.
            if (isOffline)
            {
                HardwareInterfaceManager.Instance.SetOnline(false, false);
            }
        }

        public virtual void SetCheckingSeriviceWorkingStatus(bool isChecking) { }
        public virtual void SetFileCreateTime(RawFile file) { }

        public virtual void SetLocalThumbFullPathNameByFileName(RawFile file)
        {
            // Example: "clip.mp4" becomes main/thumb/clip.jpg under persistentDataPath.
            file.setThumbLocal(HardwareInterfaceManager.Instance.GetLocalDeviceService().GetThumbPath(HardwareInterfaceManager.getFileNameNoEx(file.getName()) + ".jpg"));
        }
    }

    /// <summary>Device service base; TRaw = device IOTYPE enum, TMsg = device IOMsg.</summary>
    public abstract class RemoteDeviceServiceBase<TRaw, TMsg> : RemoteDeviceServiceBase
    {
        readonly Dictionary<ENUM_COMMAND_DEF, TRaw> _Cmd2Raw = new Dictionary<ENUM_COMMAND_DEF, TRaw>();
        readonly Dictionary<TRaw, ENUM_COMMAND_DEF> _Raw2Cmd = new Dictionary<TRaw, ENUM_COMMAND_DEF>();

        public virtual bool _NeedServerVersionAutoUpdate
        {
            get { return false; }
        }

        public abstract string _DeviceManifacture { get; }

        public override void Init()
        {
            _bFirstInit = true;
            // The map must be filled before the loop below reads its keys.
            InitMapCmd2Raw();
            InitDecoder();
            foreach (ENUM_COMMAND_DEF cmd in _Cmd2Raw.Keys)
            {
                // Picked by name, so only mapped RSP_ commands get a generic handler.
                if (cmd.ToString().StartsWith("RSP_"))
                {
                    _Cmds[cmd] = new CmdBase { _Cmd = cmd };
                }
            }
            // Set after the loop so these special handlers replace any generic ones;
            // RSP_SEARCH_DEVICE gets one even when it is unmapped.
            _Cmds[ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE] = new RSP_SEARCH_DEVICE_CMD();
            // One instance sits under both keys, so the request hook and the answer reach the same
            // keep-alive object.
            _Cmds[ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE] = _Cmds[ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE] = new REQ_CONNECT_KEEPALIVE_CMD();
        }

        public override void Deinit()
        {
            // Afterwards GetRaw returns null for everything, and ProcessPackage finds no command
            // until Init runs again.
            _Cmd2Raw.Clear();
            _Raw2Cmd.Clear();
            _Cmds.Clear();
        }

        protected abstract void InitDecoder();
        protected abstract void InitMapCmd2Raw();
        public abstract string GetPhotoParam(string filePathName);
        public abstract string GetVideoParam(string filePathName);
        public virtual void SwitchToSceneEntity() { }
        protected virtual void Update() { }

        public override object GetRaw(ENUM_COMMAND_DEF cmd)
        {
            TRaw raw;
            return _Cmd2Raw.TryGetValue(cmd, out raw) ? (object)raw : null;
        }

        protected void AddPair(ENUM_COMMAND_DEF cmd, TRaw raw)
        {
            _Cmd2Raw[cmd] = raw;
        }

        /// <summary>The reverse map; a raw shared by several commands (NONE, MAX) keeps the last.</summary>
        protected void FillEnumRawDic()
        {
            foreach (KeyValuePair<ENUM_COMMAND_DEF, TRaw> pair in _Cmd2Raw)
            {
                _Raw2Cmd[pair.Value] = pair.Key;
            }
        }

        /// <summary>Hands a device package to the handler of its response command; a REQ_ type (reports) goes to its RSP_.</summary>
        protected void ProcessPackage(TRaw raw, TMsg msg)
        {
            ENUM_COMMAND_DEF cmd;
            if (!_Raw2Cmd.TryGetValue(raw, out cmd))
            {
                Debug.LogError("No command for package " + raw);
                return;
            }
            if (cmd.ToString().StartsWith("REQ_"))
            {
                // A REQ_ command becomes the member right after it, its RSP_, because handlers sit
                // under RSP_ keys.
                cmd++;
            }
            CmdBase handler = GetCmd(cmd);
            if (handler != null)
            {
                handler.ProcessRsp(msg);
            }
        }
    }

    /// <summary>Binary form of the USB/RZ device messages: the IOTYPE in 4 bytes, then the values as comma-separated text.</summary>
    public class DeviceMsg
    {
        public byte[] _Data = new byte[0];

        public object[] GetValues()
        {
            string text = Encoding.UTF8.GetString(_Data);
            // Values come back as strings, and ConnectDevice converts them on read. An empty
            // payload gives no values, and a value containing a comma splits in two.
            return text.Length == 0 ? new object[0] : text.Split(',');
        }

        public static byte[] Pack(int type, object[] values)
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Join(",", values));
            byte[] packet = new byte[4 + data.Length];
            // BitConverter uses the platform's byte order. Example: Pack(5, {"1","2"}) gives 4
            // header bytes followed by the 3 bytes of "1,2".
            BitConverter.GetBytes(type).CopyTo(packet, 0);
            data.CopyTo(packet, 4);
            return packet;
        }

        protected static int TypeOf(byte[] packet)
        {
            return BitConverter.ToInt32(packet, 0);
        }

        protected static byte[] DataOf(byte[] packet)
        {
            return packet.Skip(4).ToArray();
        }
    }

    /// <summary>Handler of a device answer: stores its values under the REQ_ command in the connected device, then broadcasts itself.</summary>
    public class CmdBase : Message
    {
        public ENUM_COMMAND_DEF _Cmd;

        public virtual void ProcessReq() { }

        public virtual void ProcessRsp(object msg)
        {
            DeviceMsg m = msg as DeviceMsg;
            if (m != null)
            {
                // _Cmd - 1 is the REQ_ member before this RSP_. Only DeviceMsg answers are stored,
                // but every answer is broadcast.
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(_Cmd - 1, m.GetValues());
            }
            ATrace.Log("ProcessRsp " + _Cmd + (m != null ? " stored " + (_Cmd - 1) + " = " + string.Join(",", m.GetValues()) : ""));
            // Broadcasts the handler object itself, and the same instance is reused for every
            // answer.
            Send(this);
        }
    }

    /// <summary>A found device: connected (a new one if there is none), online, then RSP_CONNECT_DEVICE_CMD is broadcast.</summary>
    public class RSP_SEARCH_DEVICE_CMD : CmdBase
    {
        public override void ProcessRsp(object msg)
        {
            if (HardwareInterfaceManager.Instance.GetConnectDevice() == null)
            {
                HardwareInterfaceManager.Instance.GetLocalDeviceService().SetConnectDevice(new ConnectDevice());
            }
            // Going online also requests the video stream start.
            HardwareInterfaceManager.Instance.SetOnline(true, false);
            // A fresh message each time, of the type PIFileSystemController.OnConnectDevice
            // accepts to start a remote refresh.
            Send(new RSP_CONNECT_DEVICE_CMD());
        }
    }

    public class RSP_CONNECT_DEVICE_CMD : CmdBase { }

    /// <summary>Each keep-alive arms a timeout under this type; the answer cancels it; a timeout tells the service it is offline.</summary>
    public class REQ_CONNECT_KEEPALIVE_CMD : CmdBase
    {
        const float TIMEOUT = 3f;

        public override void ProcessReq()
        {
            TimerManager.Instance.AddTimer<REQ_CONNECT_KEEPALIVE_CMD>(TIMEOUT, OnTimeout);
        }

        public override void ProcessRsp(object msg)
        {
            // Does not call the base, so keep-alive answers store nothing and are not broadcast.
            TimerManager.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
        }

        static void OnTimeout(params object[] args)
        {
            // Reports offline, which sets the manager offline and stops the video stream.
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetSeriviceWorkingStatus(true);
        }
    }
}
