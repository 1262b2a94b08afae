/*
 * Runs the YJ camera's two TCP channels. A listener on local port 12345 accepts camera
 * connections, reads report text, answers each report with a fixed reply and passes the report on.
 * Commands queued by Send go out one at a time from Update, each on a new connection to the
 * configured camera IP at port 8889. A response ends when the camera closes that connection or
 * when a timer fires. Both paths hand bytes to YJService on the main thread through Loom.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Text;
using HardwareInterface;
using HardwareInterface.YJ;

public class YJServiceManager : ServiceManagerBase
{
    #region 全局变量
    private static HardwareInterface.YJ.YJService mYJService;
    /// <summary>
    /// Read from AppInfoConfig when the class is first initialised. ipEndPoint and the calibration
    /// URL are both built from it.
    /// </summary>
    private static string serverIP = Singleton<AppInfoConfig>.Instance.GetValueByKey("YJ_CAMERA_IP");
    private static int serverPort = 8889;
    private static int clientPort = 12345;

    /// <summary>
    /// buffer and sb are reused for every command response, and StartSend clears sb before each
    /// send.
    /// </summary>
    private static int bufferSize = 1024;
    private static byte[] buffer = new byte[bufferSize];
    private static StringBuilder sb = new StringBuilder();
    private static string listServer = null;

    public static YJServiceManager Instance;
    private static Socket clientSocket;
    private static IPEndPoint ipEndPoint;
    private static Socket serverSocket;

    private static bool isServerDateIn = false;

    public static Action<byte[]> onReciveData;

    public class StateObject
    {
        public Socket workSocket;
        public const int BufferSize = 1024;
        public byte[] buffer = new byte[BufferSize];
        public StringBuilder sb = new StringBuilder();
    }

    //is等待响应进入过程中
    private static Queue<byte[]> SendCmdQueue = new Queue<byte[]>();
    /// <summary>
    /// True from SocketSend until the response completes, the timeout fires or Reset runs. Update
    /// sends the next queued command only while it is false.
    /// </summary>
    private static bool SendingCmd = false;
    #endregion
    /// <summary>
    /// The listening socket is set up on a new thread. ReuseAddress lets the port be bound again
    /// while an earlier socket on it lingers, and BeginAccept starts accepting without blocking.
    /// </summary>
    public override void InitService()
    {
        Instance = this;
        mYJService = GameObject.FindObjectOfType<HardwareInterface.YJ.YJService>();
        ipEndPoint = new IPEndPoint(IPAddress.Parse(serverIP), serverPort);
        System.Threading.Thread th = new System.Threading.Thread(() =>
        {
            serverSocket = new Socket(AddressFamily.InterNetwork,
                                         SocketType.Stream, ProtocolType.Tcp);
            serverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            serverSocket.Bind(new IPEndPoint(IPAddress.Any, clientPort));

            serverSocket.Listen(5);

            serverSocket.BeginAccept(new AsyncCallback(OnConnectRequest), serverSocket);
            Debug.Log("YJServiceManager InitService OK");
        }); th.Start();
    }

    /// <summary>
    /// Each accepted connection gets its own StateObject, so concurrent camera connections keep
    /// separate buffers. Accepting is re-armed after every connection.
    /// </summary>
    private void OnConnectRequest(IAsyncResult ar)
    {
        var server = (Socket)ar.AsyncState;
        var client = server.EndAccept(ar);
        var state = new StateObject();
        state.workSocket = client;
        client.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallBack), state);
        server.BeginAccept(new AsyncCallback(OnConnectRequest), server);
    }

    public void ReadCallBack(IAsyncResult IA)
    {
        var state = (StateObject)IA.AsyncState;
        var socket = state.workSocket;

        int bytesRead = 0;
        try
        {
            bytesRead = socket.EndReceive(IA);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        if (bytesRead > 0)
        {
            // Chunks are decoded as ASCII and appended, so a report split over several reads is
            // joined here.
            state.sb.Append(Encoding.ASCII.GetString(state.buffer, 0, bytesRead));
            // A read shorter than the buffer is taken as the end of the report. A report that is
            // an exact multiple of 1024 bytes waits for a further read. The reply text is sent
            // back as an acknowledgement before the report is dispatched, and the next read waits
            // for a further report on the same connection.
            if (bytesRead < StateObject.BufferSize)
            {
                // Tells Update, on the main thread, that a report arrived.
                isServerDateIn = true;
                socket.BeginSend(Encoding.ASCII.GetBytes("kendie"), 0, "kendie".Length, SocketFlags.None, ar =>
               {
                   socket.EndSend(ar);
               }, null);
                //该server收到的信息
                NotifyReceiveReprot(Encoding.ASCII.GetBytes(state.sb.ToString()));
                // Clearing the builder lets the next report on this connection start empty. Its
                // text was already copied out by GetBytes.
                state.sb.Length = 0;
            }
            socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallBack), state);
        }
        else
        {
            // The camera closed the connection, or the read failed.
            socket.Close();
        }
    }
    #region 发送指令部分
    /// <summary>
    /// A null payload skips the send but still starts the receive.
    /// </summary>
    private static void StartSend(byte[] bytes)
    {
        //开始发送,接受,处理
        if (bytes != null)
        {
            sb.Length = 0; //清除之前接受到的内容
            clientSocket.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, ar =>
            {
                clientSocket.EndSend(ar);
            }, null);
        }
        StartReceive();
    }

    private static void StartReceive()
    {
        clientSocket.BeginReceive(buffer, 0, bufferSize, SocketFlags.None, Received, clientSocket);
    }

    /// <summary>
    /// The response is complete only when the camera closes the connection, because a zero-byte
    /// read ends it. Until then every chunk is appended and another read is started. A read on a
    /// socket that a timeout closed, or that a newer command replaced, ends there.
    /// </summary>
    private static void Received(IAsyncResult ar)
    {
        var socket = (Socket)ar.AsyncState;
        int bytesReceived;
        try
        {
            bytesReceived = socket.EndReceive(ar);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return;
        }
        if (socket != clientSocket)
            return;
        if (bytesReceived > 0)
        {
            sb.Append(Encoding.ASCII.GetString(buffer, 0, bytesReceived));
            StartReceive();
        }
        else
        {
            SendingCmd = false;
            if (clientSocket.Connected)
            {
                clientSocket.Disconnect(true);
                clientSocket.Close();
            }
            // SendingCmd was cleared above, so Update can send the next command while this
            // response is still being handled.
            NotifyReceiveResponse(Encoding.ASCII.GetBytes(sb.ToString()));
        }
    }

    public static void Reset()
    {
        SendingCmd = false;
        if (clientSocket != null && clientSocket.Connected)
        {
            clientSocket.Disconnect(true);
            clientSocket.Close();
        }

        SendCmdQueue.Clear();
    }

    /// <summary>
    /// Only enqueues; Update dequeues and sends on the main thread.
    /// </summary>
    public static void Send(byte[] bytes)
    {
        SendCmdQueue.Enqueue(bytes);
    }

    /// <summary>
    /// Fired by the timer that SocketSend starts. Clearing SendingCmd lets Update move on to the
    /// next queued command without a response.
    /// </summary>
    public static void OnTimeout(params object[] arr)
    {
        SendingCmd = false;
        if (clientSocket.Connected)
        {
            Debug.Log("------------------------------------------------OnTimeout disconnect");
            clientSocket.Disconnect(true);
        }
        // A connect still pending is closed too, so its late callback ends on this socket.
        clientSocket.Close();
    }

    /// <summary>
    /// The new socket replaces clientSocket before connecting, and the callback keeps its own
    /// reference, so a late connect result acts on the socket it belongs to. On a connect error the
    /// callback logs and returns, and SendingCmd stays set until OnTimeout clears it.
    /// </summary>
    public static void SocketSend(byte[] bytes)
    {
        SendingCmd = true;
        // The timer is keyed by YJServiceManager, the same key Update cancels before the next
        // send.
        MonoSingleton<TimerManager>.Instance.AddTimer<YJServiceManager>(1, OnTimeout);
        var socket = clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.BeginConnect(ipEndPoint, ar =>
        {
            try
            {
                socket.EndConnect(ar);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return;
            }
            StartSend(bytes);
        }, null);
    }
    #endregion
    /// <summary>
    /// Closes only the command connection; OnApplicationQuit closes the listener as well.
    /// </summary>
    public override void DeInitService()
    {
        if (clientSocket != null)
        {
            if (clientSocket.Connected)
                clientSocket.Disconnect(true);
            clientSocket.Close();
        }
    }
    #region 接受命令部分
    /// <summary>
    /// Socket callbacks run off the main thread, so delivery is queued onto it with Loom. The
    /// YJService lookup is repeated there if the cached reference is null.
    /// </summary>
    private static void NotifyReceiveReprot(byte[] datas)
    {
        Loom.QueueOnMainThread(() => {
            Debug.LogWarning("Server Socket Recive: " + Encoding.UTF8.GetString(datas).Trim('\0'));
            if (mYJService == null)
                mYJService = FindObjectOfType<HardwareInterface.YJ.YJService>();
            mYJService.OnReciveReportData(datas);
        });
    }

    private static void NotifyReceiveResponse(byte[] datas)
    {
        Loom.QueueOnMainThread(() => {
            Debug.LogWarning("Client Socket Recive: " + Encoding.UTF8.GetString(datas).Trim('\0'));
            if (mYJService == null)
                mYJService = FindObjectOfType<HardwareInterface.YJ.YJService>();
            mYJService.OnReciveResponseData(datas);
        });
    }
    #endregion
    private void Start()
    {
        InitService();
    }
    public void Update()
    {
        // A report while offline means the camera is there: connect as USB/RZ do, then check the
        // licence and fetch the calibration.
        if (isServerDateIn)
        {
            isServerDateIn = false;
            if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                mYJService.GetCmd<RSP_SEARCH_DEVICE_CMD>().ProcessRsp(new IOMsg());
                HardwareInterface.YJ.YJService.VerifyDevice();
                GetUVAndSave();
            }
        }
        //发送指令
        if (!SendingCmd)
        {
            if (SendCmdQueue.Count > 0)
            {
                // Cancels the previous command's timer, which is still pending if that response
                // arrived in time, so it cannot fire against the new socket.
                MonoSingleton<TimerManager>.Instance.CancelTimer<YJServiceManager>();
                SocketSend(SendCmdQueue.Dequeue());
            }
        }
    }
    #region quit
    public void OnApplicationQuit()
    {
        DeInitService();
        if (serverSocket != null)
            serverSocket.Close();
    }
    #endregion
    #region GET UV
    /// <summary>
    /// Fetches the calibration file over HTTP from the camera at serverIP.
    /// </summary>
    public void GetUVAndSave()
    {
        StartCoroutine(GetUVParams(getURL));
    }
    string getURL = "http://" + serverIP + "/mmc/ut_calibration.data";
    /// <summary>
    /// Leading and trailing CRLF pairs are stripped two characters at a time. For example, text
    /// starting with two CRLF pairs loses four characters, while a lone CR or LF stays. Only text
    /// containing the expected marker goes to ReSetUV; anything else is logged as a parameter
    /// error.
    /// </summary>
    IEnumerator GetUVParams(string url, bool isSaveTolocal = true)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.Send();
            

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("下载失败:\r\n" + www.error);
            }
            else
            {
                string massge = www.downloadHandler.text;
                Debug.Log("下载成功\r\n" + massge);
                // In the editor only, the raw download is also written to a fixed local file
                // before stripping.
                if (UnityEngine.Application.isEditor)
                {
                    System.IO.File.WriteAllText("E:/a.txt", massge);
                }

                while (massge.StartsWith("\r\n"))
                {
                    massge = massge.Remove(0, 2);
                    Debug.LogWarning("Strip Head CR");
                }
                while (massge.EndsWith("\r\n"))
                {
                    massge = massge.Remove(massge.Length - 2, 2);
                    Debug.LogWarning("Strip End CR");
                }
                if (massge.Contains("PIPIPIPI"))
                {
                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(massge);
                }
                else
                {
                    Debug.LogError("参数错误");
                }
            }
        }
    }
    #endregion
}
