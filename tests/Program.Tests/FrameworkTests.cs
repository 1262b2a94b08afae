/*
 * Checks the small framework pieces on their own: message dispatch and listener removal, keyed
 * timers and the elapsed-time counter, find-or-create singletons, and actions queued from another
 * thread. Tests that need a scene call Scene first. Scene resets Engine on a unique temp folder,
 * so objects and timers from earlier tests are gone. The nested classes serve only as distinct
 * message types, timer keys and singleton types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CoreFramework;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    class PingMsg : Simple_Msg { }
    class FlagMsg : Bool_Base_Msg { }
    class KeyA { }
    class KeyB { }
    class Solo : MonoSingleton<Solo> { }
    class Panel : UIViewSingleton<Panel> { }

    static string Scene()
    {
        // A GUID-named folder per call gives each reset its own data location.
        string dir = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
        Engine.Reset(dir);
        return dir;
    }

    [Fact]
    public void MessagesReachListenersUntilRemoved()
    {
        var got = new List<string>();
        Action<PingMsg> second = m => got.Add("second");
        // The first listener removes the second while the first send is being delivered; the
        // expected output shows the second never runs, not even for that send.
        Action<PingMsg> first = m => { got.Add("first"); Message.RemoveListener(second); };
        Action<FlagMsg> flag = m => got.Add("flag " + m._b);
        Message.AddListener(first);
        Message.AddListener(second);
        Message.AddListener(flag);
        Simple_Msg.Send<PingMsg>();
        Bool_Base_Msg.Send<FlagMsg>(true);
        // After both removals no listener is left, so the later sends add nothing.
        Message.RemoveListener(first);
        Message.RemoveListener(flag);
        Simple_Msg.Send<PingMsg>();
        Bool_Base_Msg.Send<FlagMsg>(false);
        Assert.Equal(new[] { "first", "flag True" }, got);
    }

    [Fact]
    public void TimersFireOnceAfterTheirTimeAndCancelByKey()
    {
        Scene();
        int a = 0, b = 0;
        // Both timers are due after half a second; only KeyB is cancelled, by its key type.
        TimerManager.Instance.AddTimer<KeyA>(0.5f, args => a++);
        TimerManager.Instance.AddTimer<KeyB>(0.5f, args => b++);
        TimerManager.Instance.CancelTimer<KeyB>();
        // 0.4 s in 0.1 s steps is short of 0.5 s, so nothing has fired; two more seconds fire KeyA
        // exactly once, showing the timer does not repeat.
        Engine.RunFor(0.4f, 0.1f);
        Assert.Equal(0, a);
        Engine.RunFor(2f, 0.1f);
        Assert.Equal(1, a);
        Assert.Equal(0, b);

        // Worked example: with a 1-second period, 0.6 + 0.6 = 1.2 counts one timeout, and another
        // 1 brings the total to 2.2, two timeouts; Reset returns the count to zero.
        var t = new CrudeElapsedTimer(1);
        t.Advance(0.6f); t.Advance(0.6f);
        Assert.Equal(1, t.TimeOutCount);
        t.Advance(1f);
        Assert.Equal(2, t.TimeOutCount);
        t.Reset();
        Assert.Equal(0, t.TimeOutCount);
    }

    [Fact]
    public void SingletonsFindOrCreateAndFindInactiveViews()
    {
        Scene();
        // With no Solo in the scene, Instance creates one on a new object and returns that same
        // component afterwards.
        Solo made = Solo.Instance;
        Assert.Same(made, Solo.Instance);
        Assert.Contains(made.gameObject, Engine.AllObjects());
        var panelGo = new GameObject("Panel");
        // The panel object is inactive, yet Instance still finds it.
        panelGo.SetActive(false);
        Panel panel = panelGo.AddComponent<Panel>();
        Assert.Same(panel, Panel.Instance);

        // A second reset checks the other path: components added before the first Instance call
        // are found, not replaced.
        Scene();
        var soloGo = new GameObject("Solo2");
        Solo there = soloGo.AddComponent<Solo>();
        Panel next = new GameObject("Panel").AddComponent<Panel>();
        Assert.Same(there, Solo.Instance);
        Assert.Same(next, Panel.Instance);
    }

    [Fact]
    public void LoomRunsQueuedActionsOnTheNextFrame()
    {
        Scene();
        new GameObject("Loom").AddComponent<Loom>();
        int main = Thread.CurrentThread.ManagedThreadId, ranOn = 0;
        // The action is queued from a pool thread, and the wait makes sure queuing has finished,
        // yet it has not run; after a step it runs on the test thread.
        Task.Run(() => Loom.QueueOnMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId)).Wait();
        Assert.Equal(0, ranOn);
        Engine.Step();
        Assert.Equal(main, ranOn);
    }

}
