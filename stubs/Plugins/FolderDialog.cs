// Stand-in for the native folder dialog of the PC player (PiMessage): picks the folder named by the setting PI_SELECT_DIRECTORY, or is cancelled when it is unset.
using System;
using System.Runtime.InteropServices;

public static class PiMessage
{
    public static IntPtr OpenSelectDirectoryDialog(byte[] filter)
    {
        string folder = Environment.GetEnvironmentVariable("PI_SELECT_DIRECTORY");
        return string.IsNullOrEmpty(folder) ? IntPtr.Zero : Marshal.StringToHGlobalUni(folder);
    }
}
