using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>
    /// NAME NOT ATTESTED: non-generic base, the return type of GetRemoteDeviceService().
    /// A MonoBehaviour (services use StartCoroutine, Invoke, FindObjectOfType&lt;YJService&gt;).
    /// </summary>
    public abstract class RemoteDeviceServiceBase : MonoBehaviour
    {
        public SettingPageConfig _MainSettingPageConfig;
        public MeshItemBase.ShaderType[] _OverrideMaterialTypes = new MeshItemBase.ShaderType[0];
        public Material[] _OverrideMaterials = new Material[0];
        protected bool _bFirstInit;

        public virtual void SetDefaultPortraitOrientation() { }
        public void ResetThumbnailProcess() { }
        public virtual void StopVideoStream() { }
        public T GetCmd<T>() where T : CmdBase => default;

        public virtual void Send(object data) { }
        public virtual object CreateMsg(object rawCmd, params object[] inputparams) => default;
    }

    /// <summary>Generic device service base; TRaw = device IOTYPE enum, TMsg = device IOMsg.</summary>
    public abstract class RemoteDeviceServiceBase<TRaw, TMsg> : RemoteDeviceServiceBase
    {
        public virtual bool _NeedServerVersionAutoUpdate => default;
        public abstract string _DeviceManifacture { get; }

        public virtual void Init() { }
        public virtual void OnUILoadComplete() { }
        public virtual void Deinit() { }
        public virtual void StartVideoStream() { }
        protected abstract void InitDecoder();
        protected abstract void InitMapCmd2Raw();
        public abstract string GetPhotoParam(string filePathName);
        public abstract string GetVideoParam(string filePathName);
        public virtual void SetFileCreateTime(RawFile file) { }
        public virtual void SetLocalThumbFullPathNameByFileName(RawFile file) { }
        public virtual void SwitchToSceneEntity() { }
        public virtual void SetSeriviceWorkingStatus(bool isOffline) { }
        public virtual void SetCheckingSeriviceWorkingStatus(bool isChecking) { }
        protected virtual void Update() { }

        protected void AddPair(ENUM_COMMAND_DEF cmd, TRaw raw) { }
        protected void FillEnumRawDic() { }
        protected void ProcessPackage(TRaw raw, TMsg msg) { }
    }

    /// <summary>NAME NOT ATTESTED: base of the *_CMD command objects (they are also Messages).</summary>
    public class CmdBase : CoreFramework.Message
    {
        public virtual void ProcessRsp(object msg) { }
    }

    public class RSP_SEARCH_DEVICE_CMD : CmdBase { }

    public class RSP_CONNECT_DEVICE_CMD : CmdBase { }

    public class REQ_CONNECT_KEEPALIVE_CMD : CmdBase { }
}
