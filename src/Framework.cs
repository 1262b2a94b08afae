// Compiling, empty-bodied signatures of the missing surface that src/ uses: shapes only, no behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance => default;
    protected virtual void OnDestroy() { }
}

public class Singleton<T> where T : new()
{
    public static T Instance => default;
}

public class HashMap<TKey, TValue> : Dictionary<TKey, TValue> { }

public static class ATrace
{
    public static void Log(string msg) { }
}

public class Loom : MonoBehaviour
{
    public static void QueueOnMainThread(Action action) { }
}

public class TimerManager : MonoSingleton<TimerManager>
{
    public delegate void TimerCallback(params object[] args);
    public void AddTimer<TKey>(float seconds, TimerCallback callback) { }
    public void CancelTimer<TKey>() { }
}

public class CrudeElapsedTimer
{
    public CrudeElapsedTimer(float timeout) { }
    public void Advance(float deltaTime) { }
    public float ElapsedTime => default;
    public int TimeOutCount => default;
    public void Reset() { }
}

public class AppMain : MonoSingleton<AppMain>
{
    public void ClearOnBackStack() { }
    public void PushOnBack(Action onBack) { }
    public void PopOnBack() { }
}

public class ServiceManagerBase : MonoBehaviour
{
    public virtual void InitService() { }
    public virtual void DeInitService() { }
}

public static class UNJni
{
    public static int UnityCheckoutKey(string ip, int port, int arg) => default;
}

public static class GetStandardInfo
{
    public static string ParseYJPhoto(string filePathName) => default;
    public static string ParseYJVideo(string filePathName) => default;
}

public static class PiMessage
{
    public static IntPtr OpenSelectDirectoryDialog(byte[] filter) => default;
}

public class USBCaptureHelper : MonoSingleton<USBCaptureHelper>
{
    public bool isUpdateFileView;
    public void StopRecord() { }
}

