using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>Central hub (MonoSingleton; also reached as HardwareInterfaceManager.Instance).</summary>
    public class HardwareInterfaceManager : MonoSingleton<HardwareInterfaceManager>
    {
        public UIStateCacheService GetUIStateCacheService() => default;
        public RemoteDeviceServiceBase GetRemoteDeviceService() => default;
        public LocalDeviceService GetLocalDeviceService() => default;
        public ConnectDevice GetConnectDevice() => default;
        public bool IsOnline() => default;
        public void SetOnline(bool isOnline, bool flag) { }
        public void Req_Command(ENUM_COMMAND_DEF cmd, params object[] inputparams) { }
        public static string getFileSizeInByte2M(long size) => default;
        public static string getFileNameNoEx(string fileName) => default;
    }

    /// <summary>NAME NOT ATTESTED (return type of GetUIStateCacheService()).</summary>
    public class UIStateCacheService
    {
        public bool GetCamDirDown() => default;
        public void SetCamDirDown(bool down) { }
        public bool GetUseGravity() => default;
        public void SetUseGravity(bool use) { }
    }

    /// <summary>NAME NOT ATTESTED (return type of GetConnectDevice()): per-command value store of the connected camera.</summary>
    public class ConnectDevice
    {
        public void SetValueByCmd(ENUM_COMMAND_DEF cmd, params object[] values) { }
        public T GetValueByCmd<T>(ENUM_COMMAND_DEF cmd, int index) => default;
    }
}
