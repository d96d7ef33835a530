/*
 * Finds a server on the local network by UDP broadcast. With IsServer set, Start attaches a
 * ServerStart and a background thread sends a fixed UTF-16 marker to the broadcast address on port
 * every half second. Otherwise OnGUI asks for a port and waits for a button press. The client
 * thread then blocks on that port until a datagram containing the marker arrives, and hands the
 * sender's address to ClientStart.Instance.StartClient. InitServer and InitClient set the run
 * flags before each thread starts, and the Stop methods clear them; OnDestroy calls both Stop
 * methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Text;
using LitJson;
public class BroadCast : MonoBehaviour
{
    #region 成员变量

    //广播时发送的特定数据
    private const string specialText = "123!!@@##$$%%-MessageFormServerBroadCast";
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static BroadCast instance;

    //是否是服务端
    public bool IsServer = false;

    //监听端口号
    public int port = 6688;

    /// <summary>
    /// Passed to the ServerStart or ClientStart component as its PlayerObject.
    /// </summary>
    public GameObject RpcObject;
    /// <summary>
    /// Status text drawn by OnGUI; the worker threads also write it.
    /// </summary>
    private string strInfo;

    /// <summary>
    /// Loop conditions read by the worker threads; the Init methods set them true and the Stop
    /// methods set them false.
    /// </summary>
    private bool serverIsRun = false;
    private bool clientIsRun = false;
    private Thread serverThread;
    private Thread clientThread;
    private UdpClient UdpSend;
    private UdpClient UdpListen;

    private float flowedime;
    #endregion
    private string postStr = string.Empty;

    #region 函数
    //初始化
    private void Awake()
    {
        instance = this;
    }

    //unity生命周期
    void Start()
    {
        // The server starts on its own at Start, while the client waits for the OnGUI button to
        // call StartCast.
        if (IsServer)
        {
            ServerStart ss = gameObject.AddComponent<ServerStart>();
            ss.PlayerObject = this.RpcObject;
            StartServer();
        }
    }

    //开始广播或监听
    private void StartCast()
    {
        // Keeps this object, and with it the sockets and threads it owns, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
        //如果是服务端
        if (IsServer)
        {
            ServerStart ss = gameObject.AddComponent<ServerStart>();
            ss.PlayerObject = this.RpcObject;
            StartServer();
        }
        else     //如果是客户端
        {
            // Reuses an existing ClientStart so that a repeated start does not stack a second
            // component.
            ClientStart cs = gameObject.GetComponent<ClientStart>();
            if (cs == null)
            {
                cs = gameObject.AddComponent<ClientStart>();
            }
            cs.PlayerObject = this.RpcObject;
            StartClient();
        }
    }

    //服务端
    private void StartServer()
    {
        strInfo = "Starting Server...";
        //新建线程去发送广播
        if (serverThread != null && serverThread.IsAlive)
        {
            return;
        }
        serverThread = new Thread(() =>
        {
            // The socket is created on the worker thread and closed by it once serverIsRun turns
            // false and the loop exits.
            UdpSend = new UdpClient();
            while (serverIsRun)
            {
                // The sleep comes first, so the first broadcast leaves about 500 ms after the
                // thread starts, then one about every 500 ms.
                Thread.Sleep(500);
                byte[] data = Encoding.Unicode.GetBytes(specialText);
                UdpSend.Send(data, data.Length, new IPEndPoint(IPAddress.Broadcast, port));

            }
            UdpSend.Close();
        });
        // Background threads do not keep the process running when the application quits.
        serverThread.IsBackground = true;
        // Must run before Start because it sets serverIsRun; with the flag still false the loop
        // would end at once.
        InitServer();
        serverThread.Start();
        strInfo = "Server Started";
    }
    //客户端
    private void StartClient()
    {
        strInfo = "Starting Client...";
        if (clientThread != null && clientThread.IsAlive)
        {
            return;
        }
        clientThread = new Thread(() =>
        {
            //监听一个特定端口
            UdpListen = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            while (clientIsRun)
            {
                Thread.Sleep(10);
                IPEndPoint iep = new IPEndPoint(IPAddress.Any, port);
                // Receive blocks until a datagram arrives, so clientIsRun is only checked between
                // datagrams; closing the socket in StopClient ends a blocked wait with an
                // exception.
                byte[] data = UdpListen.Receive(ref iep);
                string text = Encoding.Unicode.GetString(data, 0, data.Length);
                if (text.Contains(specialText))
                {

                    strInfo = "I'm client, receive from ip:" + iep.Address.ToString();
                    Debug.Log(strInfo);
                    // The first sender whose datagram contains the marker wins; the thread closes
                    // its socket and ends, so later broadcasts go unheard until ReStartSearch.
                    ClientStart.Instance.StartClient(iep.Address.ToString());
                    UdpListen.Close();
                    return;//如果收到服务端的广播，就开始连接服务端
                }
                else
                {
                    strInfo = "I'm client, receive from ip:" + iep.Address.ToString() + ",but it no use!";
                }
            }
            UdpListen.Close();
        });
        clientThread.IsBackground = true;
        // Sets clientIsRun before the thread starts, for the same reason as InitServer.
        InitClient();
        clientThread.Start();
        strInfo = "Receiving...";
    }

    //退出游戏
    private void ExitGame()
    {
        StopServer();
        StopClient();
        Application.Quit();
    }

    /// <summary>
    /// Starts a new listening thread, or returns early if one is still alive.
    /// </summary>
    public void ReStartSearch()
    {
        StartClient();
    }

    private void InitServer()
    {
        serverIsRun = true;
        // Closes a socket left from an earlier run before the new thread creates its own.
        if (UdpSend != null)
        {
            UdpSend.Close();
        }
    }

    private void InitClient()
    {
        flowedime = 0;
        clientIsRun = true;
        if (UdpListen != null)
        {
            UdpListen.Close();
        }
    }

    /// <summary>
    /// Clearing the flag lets the loop finish on its own; Abort covers a thread still sleeping or
    /// blocked in a socket call.
    /// </summary>
    private void StopServer()
    {
        serverIsRun = false;
        if (UdpSend != null)
        {
            UdpSend.Close();
        }
        if (serverThread != null && serverThread.IsAlive)
        {
            serverThread.Abort();
        }
    }

    public void StopClient()
    {
        clientIsRun = false;
        if (UdpListen != null)
        {
            UdpListen.Close();
        }
        if (clientThread != null && clientThread.IsAlive)
        {
            clientThread.Abort();
        }
    }

    #endregion

    void OnGUI()
    {
        GUILayout.Label(strInfo);

        if (!IsServer)
        {
            if (!clientIsRun)
            {
                // Port entry and the start button show only while the client is not running.
                postStr = GUI.TextArea(new Rect(20, 100, 200, 50), postStr);
                if (GUI.Button(new Rect(300, 100, 200, 50), "开始"))
                {
                    // Text that does not parse as an integer leaves port unchanged; for example,
                    // typing "abc" keeps 6688.
                    if (int.TryParse(postStr, out int typedPort)) port = typedPort;
                    StartCast();
                }
            }
            else
            {
                if (GUI.Button(new Rect(300, 100, 200, 50), "停止"))
                {
                    if (int.TryParse(postStr, out int typedPort)) port = typedPort;
                    StopClient();
                }
            }

        }
    }

    /// <summary>
    /// Stops both sides so that no thread or socket outlives this component.
    /// </summary>
    void OnDestroy()
    {
        StopClient();
        StopServer();
        Debug.Log("Stop");
    }

}
