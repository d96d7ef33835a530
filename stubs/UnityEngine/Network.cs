// Stand-in for the Unity engine's legacy network (Network, NetworkView, RPC), over TCP: one JSON
// message a line. The server buffers its instantiations for clients that connect later; what comes
// from a peer is handled on the main thread, between frames, and the engine's network messages
// (OnServerInitialized, OnConnectedToServer, ...) go to every active script.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }

    public enum RPCMode { Others = 1 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, CreateSocketOrThreadFailure = -1 }

    public struct NetworkPlayer
    {
        internal int id;
        public override string ToString() => id.ToString();
    }

    public class NetworkView : Behaviour
    {
        internal string viewID;
        internal int owner;

        public void RPC(string name, RPCMode mode, params object[] args) =>
            Network.Post(new JObject { ["op"] = "rpc", ["id"] = viewID, ["name"] = name, ["args"] = JArray.FromObject(args) }, null);
    }

    public static class Network
    {
        internal class Peer
        {
            public TcpClient tcp;
            public StreamWriter writer;
            public int id;
        }

        static NetworkPeerType type;
        static TcpListener listener;
        static readonly List<Peer> peers = new List<Peer>();
        static readonly List<JObject> buffered = new List<JObject>();
        static int myId, nextPlayer = 1, nextView = 1;
        static object session = new object();

        public static NetworkPeerType peerType => type;
        public static bool isClient => type == NetworkPeerType.Client;

        /// <summary>
        /// The connections and useNat arguments are ignored, so this stub accepts any number of
        /// clients, while Unity's InitializeServer limits incoming connections to the connections
        /// count.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            try
            {
                listener = new TcpListener(IPAddress.Any, listenPort);
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError(e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            type = NetworkPeerType.Server;
            myId = 0;
            var l = listener;
            var s = session;
            new Thread(() => Accept(l, s)) { IsBackground = true }.Start();
            OnMain(s, () => Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        static void Accept(TcpListener l, object s)
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = l.AcceptTcpClient(); } catch (Exception) { return; }
                var peer = new Peer { tcp = tcp, writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true }, id = Interlocked.Increment(ref nextPlayer) - 1 };
                // The new client gets its hello and the buffered instantiations, but the server's
                // scripts get no OnPlayerConnected message, which Unity sends when a player
                // connects.
                OnMain(s, () =>
                {
                    peers.Add(peer);
                    Write(peer, new JObject { ["op"] = "hello", ["player"] = peer.id });
                    foreach (var m in buffered) Write(peer, m);
                });
                new Thread(() => Read(peer, new StreamReader(tcp.GetStream()), s)) { IsBackground = true }.Start();
            }
        }

        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            type = NetworkPeerType.Connecting;
            var s = session;
            new Thread(() =>
            {
                try
                {
                    var tcp = new TcpClient();
                    tcp.Connect(IP, remotePort);
                    var peer = new Peer { tcp = tcp, writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
                    var reader = new StreamReader(tcp.GetStream());
                    int id = (int)JObject.Parse(reader.ReadLine())["player"];
                    OnMain(s, () =>
                    {
                        peers.Add(peer);
                        myId = id;
                        type = NetworkPeerType.Client;
                        Broadcast("OnConnectedToServer");
                    });
                    Read(peer, reader, s);
                }
                catch (Exception)
                {
                    OnMain(s, () =>
                    {
                        type = NetworkPeerType.Disconnected;
                        Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                    });
                }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        static void Read(Peer peer, StreamReader reader, object s)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var msg = JObject.Parse(line);
                    OnMain(s, () => Handle(msg, peer));
                }
            }
            catch (Exception) { }
            OnMain(s, () =>
            {
                peers.Remove(peer);
                if (type == NetworkPeerType.Server) Broadcast("OnPlayerDisconnected", new NetworkPlayer { id = peer.id });
                else
                {
                    type = NetworkPeerType.Disconnected;
                    Broadcast("OnDisconnectedFromServer");
                }
            });
        }

        static void OnMain(object s, Action action) => Player.mainThread.Enqueue(() => { if (s == session) action(); });

        static void Broadcast(string message, object arg = null)
        {
            foreach (var b in Player.Behaviours())
                if (!b.destroyed && b.enabled) Messages.Send(b, message, arg);
        }

        static void Write(Peer peer, JObject msg)
        {
            try { peer.writer.WriteLine(msg.ToString(Newtonsoft.Json.Formatting.None)); } catch (Exception) { }
        }

        // To the other peers: from a client to the server, from the server to every client but the one it came from.
        internal static void Post(JObject msg, Peer from)
        {
            if (type == NetworkPeerType.Server && msg["op"].ToString() == "inst") buffered.Add(msg);
            foreach (var p in peers.ToList())
                if (p != from) Write(p, msg);
        }

        static void Handle(JObject msg, Peer from)
        {
            if (type == NetworkPeerType.Server) Post(msg, from);
            if ((string)msg["op"] == "inst")
            {
                var prefab = Player.prefabs.FirstOrDefault(p => p.name == (string)msg["prefab"]);
                if (prefab == null) { Debug.LogError("Network.Instantiate: no prefab named " + msg["prefab"]); return; }
                var p = msg["p"].ToObject<float[]>();
                var r = msg["r"].ToObject<float[]>();
                Place(Object.Instantiate(prefab), new Vector3(p[0], p[1], p[2]), new Quaternion(r[0], r[1], r[2], r[3]), (string)msg["id"], (int)msg["owner"]);
                return;
            }
            var view = Player.scene.Where(g => g.live).Select(g => g.GetComponent<NetworkView>()).FirstOrDefault(v => v != null && v.viewID == (string)msg["id"]);
            if (view == null) { Debug.LogError("RPC " + msg["name"] + ": no view " + msg["id"]); return; }
            var args = (JArray)msg["args"];
            foreach (var c in view.gameObject.components.ToList())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == (string)msg["name"] && x.IsDefined(typeof(RPC)));
                if (m == null) continue;
                var ps = m.GetParameters();
                try { m.Invoke(c, ps.Select((p, i) => args[i].ToObject(p.ParameterType)).ToArray()); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        static GameObject Place(GameObject go, Vector3 position, Quaternion rotation, string viewID, int owner)
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
            var view = go.GetComponent<NetworkView>();
            view.viewID = viewID;
            view.owner = owner;
            return go;
        }

        /// <summary>
        /// The group argument is ignored here, while Unity files the buffered instantiation under
        /// that group.
        /// </summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            string id = myId + ":" + nextView++;
            var go = Place(Object.Instantiate(source), position, rotation, id, myId);
            Post(new JObject
            {
                ["op"] = "inst", ["id"] = id, ["owner"] = myId, ["prefab"] = source.name,
                ["p"] = new JArray(position.x, position.y, position.z), ["r"] = new JArray(rotation.x, rotation.y, rotation.z, rotation.w),
            }, null);
            return go;
        }

        public static void RemoveRPCs(NetworkPlayer playerID) => buffered.RemoveAll(m => (int)m["owner"] == playerID.id);

        public static void DestroyPlayerObjects(NetworkPlayer playerID)
        {
            foreach (var view in Player.scene.Select(g => g.GetComponent<NetworkView>()).Where(v => v != null && v.owner == playerID.id).ToList())
                Object.Destroy(view.gameObject);
        }

        /// <summary>
        /// No OnDisconnectedFromServer goes to the local scripts here, while Unity sends it once
        /// Network.Disconnect has completed.
        /// </summary>
        public static void Disconnect()
        {
            session = new object();
            listener?.Stop();
            listener = null;
            foreach (var p in peers) p.tcp.Close();
            peers.Clear();
            buffered.Clear();
            type = NetworkPeerType.Disconnected;
        }
    }
}
