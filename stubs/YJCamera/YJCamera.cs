// Stand-in for the YJ camera: its TCP command port, the reports it pushes to the app's listener, and mmc/ut_calibration.data over HTTP, all on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class YJCamera : IDisposable
{
    public readonly List<string> Requests = new List<string>();
    readonly int commandPort, reportPort;
    readonly HttpListener http;
    TcpListener commands;

    public YJCamera(string calibrationFile, int commandPort = 8889, int reportPort = 12345, int httpPort = 80)
    {
        this.commandPort = commandPort;
        this.reportPort = reportPort;
        SetAnswering(true);
        if (calibrationFile == null) return;
        http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/mmc/");
        http.Start();
        Run(() =>
        {
            HttpListenerContext ctx = http.GetContext();
            bool found = ctx.Request.Url.AbsolutePath == "/mmc/ut_calibration.data";
            byte[] body = found ? File.ReadAllBytes(calibrationFile) : new byte[0];
            ctx.Response.StatusCode = found ? 200 : 404;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        });
    }

    /// <summary>Opens or closes the command port: a camera that stops answering refuses every request.</summary>
    public void SetAnswering(bool on)
    {
        if (!on)
        {
            commands.Stop();
            return;
        }
        TcpListener listener = commands = new TcpListener(IPAddress.Loopback, commandPort);
        listener.Start();
        Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[1024];
                string request = Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                lock (Requests) Requests.Add(request);
                Console.WriteLine("request: " + request);
                if (!request.StartsWith("REQ_")) return;
                byte[] response = Encoding.ASCII.GetBytes("RSP_" + request.Substring(4));
                stream.Write(response, 0, response.Length);
            }
        });
    }

    /// <summary>Connects to the app's report listener, sends the report and returns the app's acknowledgement.</summary>
    public string Push(string report)
    {
        using (TcpClient client = new TcpClient())
        {
            client.Connect(IPAddress.Loopback, reportPort);
            NetworkStream stream = client.GetStream();
            byte[] data = Encoding.ASCII.GetBytes(report);
            stream.Write(data, 0, data.Length);
            byte[] buffer = new byte[64];
            return Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
        }
    }

    public void Dispose()
    {
        commands.Stop();
        if (http != null) http.Close();
    }

    static void Run(Action serveOne)
    {
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    try { serveOne(); }
                    catch (IOException) { }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is HttpListenerException || e is InvalidOperationException)
            {
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Usage: YJCamera [calibration file]. Each line on stdin is a report pushed to the app;
    /// "stop" stops answering commands, "answer" answers again, "quit" ends.
    /// </summary>
    public static void Main(string[] args)
    {
        using (YJCamera camera = new YJCamera(args.Length > 0 ? args[0] : null))
        {
            Console.WriteLine("YJ camera on 127.0.0.1: commands " + camera.commandPort + ", reports to " + camera.reportPort + (args.Length > 0 ? ", calibration over HTTP on 80" : ""));
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                if (line == "stop" || line == "answer")
                    camera.SetAnswering(line == "answer");
                else
                {
                    try { Console.WriteLine("ack: " + camera.Push(line)); }
                    catch (Exception e) { Console.WriteLine("push failed: " + e.Message); }
                }
            }
        }
    }
}
