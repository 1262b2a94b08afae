/*
 * Describes one media file by name, with its path, size, thumbnail path and create time. Its
 * presence on the phone is checked on disk at every call, and its type is taken from the
 * extension.
 */
using System;
using System.IO;

namespace HardwareInterface
{
    /// <summary>A media file known locally and/or on the camera.</summary>
    public class RawFile
    {
        public enum LocationFlags { Local }
        public enum FileType { TYPE_PHOTO, TYPE_VIDEO, TYPE_FILE }

        string mName;
        string mLocation;
        string mThumbLocal;
        long mSize;
        DateTime mCreateTime;
        bool mRemoteExist;
        bool mTransfering;

        public RawFile(string name)
        {
            mName = name;
        }

        public string getName() { return mName; }
        public long getSize() { return mSize; }
        public DateTime getCreateTime() { return mCreateTime; }

        /// <summary>Parts past their range (hour 25, minute 61) carry into the next unit.</summary>
        public void setCreateTime(int year, int month, int day, int hour, int minute, int second)
        {
            // Only year, month and day go through the constructor, which throws for an invalid
            // date. Example: hour 25 and minute 61 give 02:01 on the following day.
            mCreateTime = new DateTime(year, month, day).AddHours(hour).AddMinutes(minute).AddSeconds(second);
        }

        /// <summary>
        /// A null or never-set location gives false.
        /// </summary>
        public bool LocalExist() { return File.Exists(mLocation); }
        public bool RemoteExist() { return mRemoteExist; }
        public bool Transfering() { return mTransfering; }

        public void setLocation(string path)
        {
            mLocation = path;
            // The size is read once here; a missing file gets 0, and later changes on disk are not
            // seen.
            mSize = File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        public string getLocation() { return mLocation; }
        public void setThumbLocal(string path) { mThumbLocal = path; }
        public string getThumbLocal() { return mThumbLocal; }

        public FileType getType()
        {
            // Case-insensitive, so "A.JPG" is a photo; a missing or unknown extension gives
            // TYPE_FILE.
            switch (Path.GetExtension(mName).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                    return FileType.TYPE_PHOTO;
                case ".mp4":
                case ".mov":
                    return FileType.TYPE_VIDEO;
            }
            return FileType.TYPE_FILE;
        }

        /// <summary>TYPE_FILE matches any type.</summary>
        public bool Match(LocationFlags loc, FileType type)
        {
            // A file that is not on disk never matches.
            return LocalExist() && (type == FileType.TYPE_FILE || type == getType());
        }
    }
}
