// Stand-in for the YJ camera's native libraries: the licence check (UNJni) and the media file info reader (GetStandardInfo).
using System.IO;
using System.Text;

public static class UNJni
{
    public static int UnityCheckoutKey(string ip, int port, int arg) { return -1; }
}

public static class GetStandardInfo
{
    public static string ParseYJPhoto(string filePathName) { return Parse(filePathName); }
    public static string ParseYJVideo(string filePathName) { return Parse(filePathName); }

    static string Parse(string filePathName)
    {
        string text = Encoding.ASCII.GetString(File.ReadAllBytes(filePathName));
        int i = text.IndexOf("PIPIPIPI");
        return i < 0 ? "" : text.Substring(i).Split('\0')[0];
    }
}
