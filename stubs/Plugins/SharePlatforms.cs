// Stand-in for the share platforms' SDK: records each share it is handed instead of posting it.
using System.Collections.Generic;
using UnityEngine;

public static class SharePlatforms
{
    public class Shared
    {
        public string Platform;
        public string FilePath;
        public string ThumbPath;
        public bool IsPano;
    }

    public static readonly List<Shared> Records = new List<Shared>();

    static SharePlatforms()
    {
        Engine.ResetHooks += () => Records.Clear();
    }

    public static void Share(string platform, string filePath, string thumbPath, bool isPano)
    {
        Records.Add(new Shared { Platform = platform, FilePath = filePath, ThumbPath = thumbPath, IsPano = isPano });
        Debug.Log("SharePlatforms: " + platform + " <- " + filePath + " thumb " + thumbPath + " pano " + isPano);
    }
}
