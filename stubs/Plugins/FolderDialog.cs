// Stand-in for the native folder dialog of the desktop player (PiMessage).
using System;

public static class PiMessage
{
    public static IntPtr OpenSelectDirectoryDialog(byte[] filter) { return IntPtr.Zero; }
}
