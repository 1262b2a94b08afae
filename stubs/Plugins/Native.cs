// Stand-in for the native plugins the app calls: the licence check (UNJni), the YJ file info library (GetStandardInfo).
using System;

public static class UNJni
{
    public static int UnityCheckoutKey(string ip, int port, int arg) { return 0; }
}

public static class GetStandardInfo
{
    public static string ParseYJPhoto(string filePathName) { return null; }
    public static string ParseYJVideo(string filePathName) { return null; }
}
