// Stand-in for the Unity engine's legacy network (Network, NetworkView, RPC).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }

    public enum RPCMode { Server = 0, Others = 1, All = 2 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1 }

    public struct NetworkPlayer
    {
        internal int id;
        public override string ToString() => id.ToString();
    }

    public class NetworkView : Behaviour
    {
        public void RPC(string name, RPCMode mode, params object[] args) { }
    }

    public static class Network
    {
        public static NetworkPeerType peerType => NetworkPeerType.Disconnected;
        public static bool isClient => peerType == NetworkPeerType.Client;
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) => NetworkConnectionError.CreateSocketOrThreadFailure;
        public static NetworkConnectionError Connect(string IP, int remotePort) => NetworkConnectionError.CreateSocketOrThreadFailure;
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => null;
        public static void RemoveRPCs(NetworkPlayer playerID) { }
        public static void DestroyPlayerObjects(NetworkPlayer playerID) { }
        public static void Disconnect() { }
    }
}
