using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>NAME NOT ATTESTED (return type of GetLocalDeviceService()).</summary>
    public class LocalDeviceService
    {
        public void CheckLocalFiles() { }
        public HashMap<string, List<RawFile>> GetFilesDicByCreateDay(RawFile.LocationFlags loc, RawFile.FileType type) => default;
        public List<RawFile> GetFiles(RawFile.LocationFlags loc, RawFile.FileType type) => default;
        public int GetFileIndexInList(List<RawFile> files, RawFile file) => default;
        public void SetConnectDevice(string name, string address, string extra)
        {
            SetConnectDevice(new ConnectDevice { _Name = name });
        }

        public void SetConnectDevice(ConnectDevice device)
        {
            HardwareInterfaceManager.Instance.SetConnectDevice(device);
        }
        public string GetThumbPath(string fileName) => default;
    }
}
