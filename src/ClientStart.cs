/*
 * Drives a client connection with Unity's legacy Network API: StartClient stores an address and
 * raises a flag, and the next Update calls Network.Connect once. If the peer is still not a client
 * five seconds after that, Update tells the BroadCast component to stop and restart its search,
 * destroys every object carrying a NetworkView, and reloads the stored address from PlayerPrefs.
 * On connecting, a player object is network-instantiated and its NetworkView kept in nt.
 */
using UnityEngine;

public class ClientStart : MonoBehaviour
{
    bool isfindIp = false;
    float waitTime = 0;
    /// <summary>
    /// Set in Awake, so Instance returns whichever ClientStart woke last.
    /// </summary>
    private static ClientStart instance;
    public NetworkView nt;
    [HideInInspector]
    public GameObject PlayerObject;
    [HideInInspector]
    public bool isnew = false;
    public static ClientStart Instance
    {
        get
        {
            return instance;
        }
    }
    string remoteIP = "127.0.0.1"; //要连接的IP
    int remotePort = 25000;
    bool conncted = false;
    BroadCast bc;
    void Awake()
    {
        instance = this;
        Init();
    }

    public void Init()
    {
        isnew = false;
        isfindIp = false;
        remoteIP = PlayerPrefs.GetString("remoteIP");
    }

    public void StartClient(string ip)
    {
        remoteIP = ip;
        isfindIp = true;
    }
    public void StartClient(string ip, int port)
    {
        remoteIP = ip;
        remotePort = port;
        isfindIp = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isfindIp)
        {
            Network.Connect(remoteIP, remotePort);
            isfindIp = false;
            conncted = true;

        }
        if (!Network.isClient && conncted)
        {
            // waitTime grows only while not a client after a connect attempt, and the else branch
            // zeroes it, so the five seconds must pass without a break.
            waitTime += Time.deltaTime;
            if (waitTime > 5)
            {
                conncted = false;
                bc = GetComponent<BroadCast>();
                bc.StopClient();
                bc.ReStartSearch();
                waitTime = 0;
                NetworkView[] all = FindObjectsOfType<NetworkView>();
                foreach (NetworkView nv in all)
                {
                    Destroy(nv.gameObject);
                }
                Init();
            }
        }
        else
        {
            waitTime = 0;
        }
    }

    void OnConnectedToServer()
    {
        Debug.Log("ConnectedToServer");
        //如果直接Instantiate创建,不会执行Awake和Start重载函数.
        GameObject player = Network.Instantiate(PlayerObject, Random.insideUnitSphere * 5f, Quaternion.identity, 0) as GameObject;
        nt = player.GetComponent<NetworkView>();
    }
    void OnDisconnectedFromServer()
    {
    }
    void OnFailedToConnect()
    {
        Debug.Log("OnFailedToConnect");
    }
    void OnDestroy()
    {
    }
}
