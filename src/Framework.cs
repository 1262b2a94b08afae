using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A component with one instance in the scene; created on first use when the scene has none.</summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
                _instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault()
                            ?? new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}

/// <summary>A plain object with one instance, made on first use.</summary>
public class Singleton<T> where T : new()
{
    static T _instance;
    public static T Instance { get { return _instance == null ? (_instance = new T()) : _instance; } }
}

public class HashMap<TKey, TValue> : Dictionary<TKey, TValue> { }

/// <summary>The app's trace log.</summary>
public static class ATrace
{
    public static void Log(string msg) { Debug.Log(msg); }
}

/// <summary>Runs actions queued from other threads on the frame loop.</summary>
public class Loom : MonoBehaviour
{
    static readonly Queue<Action> queue = new Queue<Action>();

    public static void QueueOnMainThread(Action action)
    {
        lock (queue) queue.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action a;
            lock (queue)
            {
                if (queue.Count == 0) return;
                a = queue.Dequeue();
            }
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

/// <summary>One-shot timers keyed by a type, and the host of app coroutines.</summary>
public class TimerManager : MonoSingleton<TimerManager>
{
    public delegate void TimerCallback(params object[] args);

    class Timer { public Type key; public float left; public TimerCallback callback; }
    readonly List<Timer> timers = new List<Timer>();

    public void AddTimer<TKey>(float seconds, TimerCallback callback)
    {
        timers.Add(new Timer { key = typeof(TKey), left = seconds, callback = callback });
    }

    public void CancelTimer<TKey>()
    {
        timers.RemoveAll(t => t.key == typeof(TKey));
    }

    void Update()
    {
        foreach (Timer t in timers.ToArray())
        {
            t.left -= Time.deltaTime;
            if (t.left > 0 || !timers.Remove(t)) continue;
            try { t.callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

/// <summary>A stopwatch advanced by frame time, counting the whole periods that have passed.</summary>
public class CrudeElapsedTimer
{
    readonly float period;

    public CrudeElapsedTimer(float timeout) { period = timeout; }

    public float ElapsedTime { get; private set; }
    public int TimeOutCount { get { return period > 0 ? (int)(ElapsedTime / period) : 0; } }

    public void Advance(float deltaTime) { ElapsedTime += deltaTime; }
    public void Reset() { ElapsedTime = 0; }
}
