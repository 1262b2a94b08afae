// Stand-in for the share platforms' SDK: keeps its setup and records each share it is handed instead of posting it.
using System.Collections.Generic;
using UnityEngine;

public static class ShareSDK
{
    public class Shared
    {
        public string Platform;
        public string FilePath;
        public string ThumbPath;
        public bool IsPano;
    }

    public static bool[] Options;
    public static readonly List<Shared> Records = new List<Shared>();

    static ShareSDK()
    {
        Engine.ResetHooks += () => { Options = null; Records.Clear(); };
    }

    public static void Init(params bool[] options)
    {
        Options = options;
    }

    public static void Share(string platform, string filePath, string thumbPath, bool isPano)
    {
        Records.Add(new Shared { Platform = platform, FilePath = filePath, ThumbPath = thumbPath, IsPano = isPano });
        Debug.Log("ShareSDK: " + platform + " <- " + filePath);
    }
}
