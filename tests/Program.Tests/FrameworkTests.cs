using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CoreFramework;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests
{
    class PingMsg : Simple_Msg { }
    class FlagMsg : Bool_Base_Msg { }
    class KeyA { }
    class KeyB { }
    class Solo : MonoSingleton<Solo> { }
    class Panel : UIViewSingleton<Panel> { }

    class Probe : MonoBehaviour
    {
        public List<string> log = new List<string>();
        public Text label;
        public GameObject outside;
        void Awake() { log.Add("Awake"); }
        void OnEnable() { log.Add("OnEnable"); }
        void Start() { log.Add("Start"); }
        void OnDisable() { log.Add("OnDisable"); }
        void OnDestroy() { log.Add("OnDestroy"); }
        void Ping() { log.Add("Ping"); }
        public IEnumerator Frames(string tag, object wait, int times)
        {
            for (int i = 0; i < times; i++) { yield return wait; log.Add(tag); }
        }
        public IEnumerator Outer()
        {
            yield return StartCoroutine(Frames("inner", 0, 2));
            log.Add("outer");
        }
        public IEnumerator Fetch(string url)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.Send();
                log.Add(string.IsNullOrEmpty(www.error) ? "body:" + www.downloadHandler.text : "error");
            }
        }
    }

    class Thrower : MonoBehaviour
    {
        void Update() { throw new InvalidOperationException("boom"); }
    }

    static string Scene()
    {
        string dir = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
        Engine.Reset(dir);
        return dir;
    }

    static Probe NewProbe(string name = "P") { return new GameObject(name).AddComponent<Probe>(); }

    [Fact]
    public void MessagesReachListenersUntilRemoved()
    {
        var got = new List<string>();
        Action<PingMsg> second = m => got.Add("second");
        Action<PingMsg> first = m => { got.Add("first"); Message.RemoveListener(second); };
        Action<FlagMsg> flag = m => got.Add("flag " + m._b);
        Message.AddListener(first);
        Message.AddListener(second);
        Message.AddListener(flag);
        Simple_Msg.Send<PingMsg>();
        Bool_Base_Msg.Send<FlagMsg>(true);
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
        TimerManager.Instance.AddTimer<KeyA>(0.5f, args => a++);
        TimerManager.Instance.AddTimer<KeyB>(0.5f, args => b++);
        TimerManager.Instance.CancelTimer<KeyB>();
        Engine.RunFor(0.4f, 0.1f);
        Assert.Equal(0, a);
        Engine.RunFor(2f, 0.1f);
        Assert.Equal(1, a);
        Assert.Equal(0, b);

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
        Solo made = Solo.Instance;
        Assert.Same(made, Solo.Instance);
        Assert.Contains(made.gameObject, Engine.AllObjects());
        var panelGo = new GameObject("Panel");
        panelGo.SetActive(false);
        Panel panel = panelGo.AddComponent<Panel>();
        Assert.Same(panel, Panel.Instance);

        Scene();
        var soloGo = new GameObject("Solo2");
        Solo there = soloGo.AddComponent<Solo>();
        Panel next = new GameObject("Panel").AddComponent<Panel>();
        Assert.Same(there, Solo.Instance);
        Assert.Same(next, Panel.Instance);
    }

    [Fact]
    public void CoroutinesWaitAsYielded()
    {
        Scene();
        Probe p = NewProbe();
        p.log.Clear();
        p.StartCoroutine(p.Frames("eof", new WaitForEndOfFrame(), 1));
        p.StartCoroutine(p.Frames("zero", 0, 3));
        p.StartCoroutine(p.Frames("sec", new WaitForSeconds(0.5f), 1));
        p.StartCoroutine(p.Outer());
        Engine.Step(0.1f);
        Assert.Equal(new[] { "Start", "zero", "inner", "eof" }, p.log);
        Engine.RunFor(0.3f, 0.1f);
        Assert.Equal(3, p.log.Count(l => l == "zero"));
        Assert.True(p.log.LastIndexOf("inner") < p.log.IndexOf("outer"));
        Assert.DoesNotContain("sec", p.log);
        Engine.Step(0.1f);
        Assert.Contains("sec", p.log);

        p.StartCoroutine(p.Frames("stopped", 0, 5));
        p.gameObject.SetActive(false);
        Engine.Step();
        p.gameObject.SetActive(true);
        Engine.RunFor(0.5f);
        Assert.DoesNotContain("stopped", p.log);
    }

    [Fact]
    public void LifecycleInvokeAndDeferredDestroy()
    {
        Scene();
        var parent = new GameObject("Parent");
        Probe p = NewProbe("Child");
        p.transform.SetParent(parent.transform, false);
        p.Invoke("Ping", 0.2f);
        Engine.Step(0.1f);
        parent.SetActive(false);
        parent.SetActive(true);
        Engine.RunFor(0.2f, 0.1f);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "OnDisable", "OnEnable", "Ping" }, p.log);

        foreach (Transform child in parent.transform) UnityEngine.Object.Destroy(child.gameObject);
        Assert.True(p && p.gameObject);
        Engine.Step();
        Assert.True(p == null && p.gameObject == null && !ReferenceEquals(p, null));
        Assert.Equal(new[] { "OnDisable", "OnDestroy" }, p.log.Skip(6));
        Assert.Equal(0, parent.transform.childCount);
    }

    [Fact]
    public void InstantiateRemapsReferencesInsideThePrefab()
    {
        Scene();
        var scene = new GameObject("Scene");
        Engine.BeginLoad();
        var prefab = new GameObject("Row");
        Probe row = prefab.AddComponent<Probe>();
        var label = new GameObject("label");
        label.transform.SetParent(prefab.transform, false);
        row.label = label.AddComponent<Text>();
        row.outside = scene;
        Engine.MakePrefab(prefab);
        Engine.EndLoad();

        GameObject clone = UnityEngine.Object.Instantiate(prefab);
        Probe copy = clone.GetComponent<Probe>();
        Assert.Same(clone.transform.Find("label").GetComponent<Text>(), copy.label);
        Assert.Same(scene, copy.outside);
        Assert.Equal(new[] { "Awake", "OnEnable" }, copy.log);
        Engine.Step();
        Assert.Empty(row.log);
    }

    [Fact]
    public void ToggleGroupAndSliderRaiseChanges()
    {
        Scene();
        var group = new GameObject("G").AddComponent<ToggleGroup>();
        Toggle t1 = new GameObject("T1").AddComponent<Toggle>(), t2 = new GameObject("T2").AddComponent<Toggle>();
        var got = new List<string>();
        t1.onValueChanged.AddListener(v => got.Add("t1 " + v));
        t2.onValueChanged.AddListener(v => got.Add("t2 " + v));
        t1.group = group; t2.group = group;
        t1.isOn = true; t1.isOn = true;
        t2.isOn = true;
        t2.isOn = false;
        Slider s = new GameObject("S").AddComponent<Slider>();
        s.onValueChanged.AddListener(v => got.Add("s " + v));
        s.value = 2f; s.value = 1f;
        Assert.Equal(new[] { "t1 True", "t1 False", "t2 True", "s 1" }, got);
        Assert.True(t2.isOn);
    }

    [Fact]
    public void ScriptExceptionIsLoggedAndTheFrameGoesOn()
    {
        Scene();
        new GameObject("Bad").AddComponent<Thrower>();
        Probe p = NewProbe();
        p.StartCoroutine(p.Frames("after", 0, 1));
        Engine.Step();
        Assert.Contains("after", p.log);
        Assert.Contains(Engine.Logs, l => l.StartsWith("Exception:") && l.Contains("boom") && l.Contains("Thrower.Update"));
    }

    [Fact]
    public void PlayerPrefsSurviveARestartInTheSameFolder()
    {
        string dir = Scene();
        PlayerPrefs.SetInt("tip", 1);
        PlayerPrefs.SetFloat("sliderValue", 0.25f);
        PlayerPrefs.Save();
        PlayerPrefs.SetInt("unsaved", 3);
        Engine.Reset(dir);
        Assert.Equal(1, PlayerPrefs.GetInt("tip", 0));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("sliderValue"));
        Assert.Equal(9, PlayerPrefs.GetInt("unsaved", 9));
        Assert.Equal(0f, PlayerPrefs.GetFloat("missing"));
        Scene();
        Assert.Equal(0, PlayerPrefs.GetInt("tip", 0));
    }

    [Fact]
    public void WebRequestGetsABodyOrAnError()
    {
        Scene();
        int port = FreePort(), closed = FreePort();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext ctx = http.GetContext();
                if (ctx.Request.Url.AbsolutePath == "/missing") ctx.Response.StatusCode = 404;
                byte[] body = Encoding.UTF8.GetBytes("PIPIPIPI\r\n");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        });
        Probe p = NewProbe();
        Engine.Step();
        p.log.Clear();
        foreach (string url in new[] { "/ok", "/missing" }.Select(u => "http://127.0.0.1:" + port + u).Append("http://127.0.0.1:" + closed + "/"))
        {
            int n = p.log.Count;
            p.StartCoroutine(p.Fetch(url));
            for (int i = 0; i < 500 && p.log.Count == n; i++) { Engine.Step(); Thread.Sleep(10); }
        }
        http.Stop();
        Assert.Equal(new[] { "body:PIPIPIPI\r\n", "error", "error" }, p.log);
    }

    [Fact]
    public void LoomRunsQueuedActionsOnTheNextFrame()
    {
        Scene();
        new GameObject("Loom").AddComponent<Loom>();
        int main = Thread.CurrentThread.ManagedThreadId, ranOn = 0;
        Task.Run(() => Loom.QueueOnMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId)).Wait();
        Assert.Equal(0, ranOn);
        Engine.Step();
        Assert.Equal(main, ranOn);
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
