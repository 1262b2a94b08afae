/*
 * Keeps the list of media files stored on the phone and serves filtered and day-grouped views of
 * it. CheckLocalFiles rebuilds the list from disk, asking the active device service for each
 * file's create time and thumbnail path, then broadcasts N_Broadcast_GetLocalFiles. The getters
 * read only that cached list, so they stay stale until the next scan. DeleteFiles updates both
 * disk and cache but broadcasts nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using CoreFramework;

namespace HardwareInterface
{
    /// <summary>The phone's media library (persistentDataPath/main/media) and the connected device.</summary>
    public class LocalDeviceService
    {
        List<RawFile> mFiles = new List<RawFile>();

        /// <summary>A name the active service cannot parse keeps no create time and is still listed.</summary>
        public void CheckLocalFiles()
        {
            RemoteDeviceServiceBase service = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService();
            string dir = Path.Combine(Application.persistentDataPath, "main", "media");
            // Creates the folder on first run so that Directory.GetFiles does not throw.
            Directory.CreateDirectory(dir);
            List<RawFile> files = new List<RawFile>();
            // Sorts by ordinal name first; the stable time sort below keeps that order for equal
            // times, and files whose time was never set (DateTime.MinValue) end up last.
            foreach (string path in Directory.GetFiles(dir).OrderBy(p => p, StringComparer.Ordinal))
            {
                RawFile file = new RawFile(Path.GetFileName(path));
                file.setLocation(path);
                try
                {
                    service.SetFileCreateTime(file);
                    service.SetLocalThumbFullPathNameByFileName(file);
                }
                catch (Exception e)
                {
                    ATrace.Log(file.getName() + ": " + e.Message);
                }
                files.Add(file);
            }
            mFiles = files.OrderByDescending(f => f.getCreateTime()).ToList();
            Message.Send(new N_Broadcast_GetLocalFiles());
        }

        /// <summary>Newest day first; the key is the day as yyyy-MM-dd.</summary>
        public HashMap<string, List<RawFile>> GetFilesDicByCreateDay(RawFile.LocationFlags loc, RawFile.FileType type)
        {
            HashMap<string, List<RawFile>> days = new HashMap<string, List<RawFile>>();
            foreach (RawFile file in GetFiles(loc, type))
            {
                // Grouping key; within each day, files keep the cached newest-first order.
                string day = file.getCreateTime().ToString("yyyy-MM-dd");
                if (!days.ContainsKey(day))
                {
                    days[day] = new List<RawFile>();
                }
                days[day].Add(file);
            }
            return days;
        }

        public List<RawFile> GetFiles(RawFile.LocationFlags loc, RawFile.FileType type)
        {
            return mFiles.FindAll(f => f.Match(loc, type));
        }

        public int GetFileIndexInList(List<RawFile> files, RawFile file)
        {
            // Matches by name only; -1 when absent.
            return files.FindIndex(f => f.getName() == file.getName());
        }

        public void DeleteFiles(List<RawFile> files)
        {
            foreach (RawFile file in files)
            {
                // File.Delete does not throw for a missing file, and every cached entry with the
                // same name is dropped.
                File.Delete(file.getLocation());
                if (File.Exists(file.getThumbLocal()))
                {
                    File.Delete(file.getThumbLocal());
                }
                mFiles.RemoveAll(f => f.getName() == file.getName());
            }
        }

        public void SetConnectDevice(string name, string address, string extra)
        {
            // Installs a fresh ConnectDevice, so values stored for the previous device are lost.
            SetConnectDevice(new ConnectDevice());
        }

        public void SetConnectDevice(ConnectDevice device)
        {
            HardwareInterfaceManager.Instance.SetConnectDevice(device);
        }

        public string GetThumbPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, "main", "thumb", fileName);
        }
    }
}
