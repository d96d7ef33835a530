/*
 * Starts a legacy Unity network server on port 25000 for up to 32 connections if the peer is
 * disconnected at Start, then spawns a player object across the network once the server is
 * initialized. When a player leaves, its buffered RPCs and network-instantiated objects are
 * removed, and destroying this component disconnects.
 */
using UnityEngine;

public class ServerStart : MonoBehaviour
{
    [HideInInspector]
    public GameObject PlayerObject;
    private static ServerStart instance;
    public static ServerStart Instance
    {
        get
        {
            return instance;
        }
    }
    int listenPort = 25000;
    void Update()
    {
        float[] tempAllBlend = new float[7];
        for (int i = 0; i < tempAllBlend.Length; i++)
        {
            tempAllBlend[i] = 0;
        }
    }
    void Start()
    {
        instance = this;
        // Skipping initialization when already connected or serving keeps a second server from
        // starting.
        if (Network.peerType == NetworkPeerType.Disconnected)
            Network.InitializeServer(32, listenPort, true);
    }

    void OnConnectedToServer()
    {
        Debug.Log("ConnectedToServer");
        Network.Instantiate(PlayerObject, Random.insideUnitSphere * 5f, Quaternion.identity, 0);
    }

    void OnServerInitialized()
    {
        Debug.Log("ServerInitialized");
        //如果直接Instantiate创建,不会执行Awake和Start重载函数.
        Network.Instantiate(PlayerObject, Random.insideUnitSphere * 5f, Quaternion.identity, 0);
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Debug.Log("Clean up after player " + player);
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
    }

    void OnDestroy()
    {
        //Close the connection with the other peers (if any) and disable network processing so we don't get any messages.
        Network.Disconnect();
    }

}
