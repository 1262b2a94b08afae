using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HardwareInterface
{
    /// <summary>A media file known locally and/or on the camera.</summary>
    public class RawFile
    {
        public enum LocationFlags { Local }            // only Local is referenced ("Flags" suggests more, e.g. Remote)
        public enum FileType { TYPE_PHOTO, TYPE_VIDEO, TYPE_FILE }

        public RawFile(string name) { }
        public string getName() => default;
        public long getSize() => default;
        public DateTime getCreateTime() => default;
        public void setCreateTime(int year, int month, int day, int hour, int minute, int second) { }
        public bool LocalExist() => default;
        public bool RemoteExist() => default;
        public bool Transfering() => default;
        public void setLocation(string path) { }
        public string getLocation() => default;
        public void setThumbLocal(string path) { }
        public string getThumbLocal() => default;
    }
}
