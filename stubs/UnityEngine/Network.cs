// Engine stand-in (UnityEngine): legacy networking between two running instances over TCP on this machine.
// One server and one client; RPCs are addressed to a NetworkView by its view ID (or, for a view with no
// ID, by its object's name), carried with their int, float, string, Vector3, NetworkViewID and
// NetworkPlayer arguments, run in the frame loop while the message queue runs, and held back until the
// view they address has been loaded. Buffered RPCs reach a client that connects later.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Links one server and one client over TCP on the loopback address. Background threads read
    /// messages and queue actions that Pump runs each frame, so peer state, held calls and buffered
    /// calls only change on the frame loop. Buffered RPCs sent by the server are replayed to a
    /// client when it is accepted. Incoming calls wait in the held list until the view they name is
    /// loaded, and are dropped if they belong to a level this peer has left. RPCMode has no Server
    /// member, unlike Unity's, which has one.
    /// </summary>
    public enum RPCMode { Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError
    {
        NoError = 0, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        ConnectionBanned = 22, AlreadyConnectedToServer = 16, CreateSocketOrThreadFailure = -2, EmptyConnectTarget = -4
    }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

    public struct NetworkPlayer
    {
        internal int index;
        /// <summary>
        /// In Unity guid is a GUID string; here it is "player-" followed by the index, so the
        /// server is "player-0" and the client "player-1".
        /// </summary>
        public string guid { get { return "player-" + index; } }
    }

    public struct NetworkViewID
    {
        internal int id;
        internal int owner;
    }

    public sealed class NetworkView : Behaviour
    {
        public NetworkViewID viewID;
        public bool isMine
        {
            get { return viewID.id == 0 ? Network.peerType != NetworkPeerType.Client : viewID.owner == Network.player.index; }
        }
        public void RPC(string name, RPCMode mode, params object[] args) { Network.SendRPC(this, name, mode, args); }
    }

    public static class Network
    {
        const byte Hello = 1, Accept = 2, Refuse = 3, Call = 4, Bye = 5;

        static TcpListener listener;
        static Peer remote;
        static int nextViewID = 1, levelPrefix, localIndex;
        static NetworkPeerType state = NetworkPeerType.Disconnected;
        static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        static readonly List<RemoteCall> held = new List<RemoteCall>();
        static readonly List<RemoteCall> buffer = new List<RemoteCall>();
        static bool sending = true;

        public static NetworkPeerType peerType { get { return state; } }
        public static bool isServer { get { return state == NetworkPeerType.Server; } }
        public static bool isClient { get { return state == NetworkPeerType.Client; } }
        public static bool isMessageQueueRunning = true;
        public static string incomingPassword = string.Empty;
        public static NetworkPlayer player { get { return new NetworkPlayer { index = localIndex }; } }
        public static NetworkPlayer[] connections
        {
            get { return remote != null && remote.accepted ? new[] { new NetworkPlayer { index = isServer ? 1 : 0 } } : new NetworkPlayer[0]; }
        }
        /// <summary>
        /// Always false in this stub, whatever the machine's addresses; Unity checks whether the
        /// machine has a public address.
        /// </summary>
        public static bool HavePublicAddress() { return false; }

        sealed class RemoteCall
        {
            public int prefix, viewID;
            public string objectName, method;
            public object[] args;
        }

        sealed class Peer
        {
            public TcpClient client;
            public BinaryWriter writer;
            public bool accepted;
            public void Send(Action<BinaryWriter> write)
            {
                try { lock (this) { write(writer); writer.Flush(); } }
                catch (Exception) { }
            }
        }

        // ---------------- connecting ----------------
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (state != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
            try
            {
                // Listens on loopback only, unlike Unity, which takes connections from other
                // machines. The connections and useNat arguments are ignored: Welcome accepts one
                // client and refuses any later one with TooManyConnectedPlayers.
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (SocketException) { listener = null; return NetworkConnectionError.CreateSocketOrThreadFailure; }
            Reset(NetworkPeerType.Server, 0);
            var server = listener;
            new Thread(() => AcceptLoop(server)) { IsBackground = true }.Start();
            Host.Log("[network] server on port " + listenPort);
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string IP, int remotePort, string password)
        {
            if (state != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
            if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
            Reset(NetworkPeerType.Connecting, 1);
            new Thread(() =>
            {
                try
                {
                    var client = new TcpClient();
                    client.Connect(IP, remotePort);
                    var peer = new Peer { client = client, writer = new BinaryWriter(client.GetStream()) };
                    remote = peer;
                    peer.Send(w => { w.Write(Hello); w.Write(password ?? string.Empty); });
                    ReadLoop(peer);
                }
                catch (Exception)
                {
                    events.Enqueue(() => Failed(NetworkConnectionError.ConnectionFailed));
                }
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        static void Reset(NetworkPeerType newState, int index)
        {
            state = newState;
            localIndex = index;
            nextViewID = 1;
            held.Clear();
            buffer.Clear();
            sending = true;
            isMessageQueueRunning = true;
        }

        static void AcceptLoop(TcpListener server)
        {
            while (true)
            {
                TcpClient client;
                try { client = server.AcceptTcpClient(); }
                catch (Exception) { return; }
                var peer = new Peer { client = client, writer = new BinaryWriter(client.GetStream()) };
                new Thread(() => ReadLoop(peer)) { IsBackground = true }.Start();
            }
        }

        static void ReadLoop(Peer peer)
        {
            try
            {
                var reader = new BinaryReader(peer.client.GetStream());
                while (true)
                {
                    byte kind = reader.ReadByte();
                    switch (kind)
                    {
                        case Hello:
                            string password = reader.ReadString();
                            events.Enqueue(() => Welcome(peer, password));
                            break;
                        case Accept:
                            events.Enqueue(() =>
                            {
                                state = NetworkPeerType.Client;
                                peer.accepted = true;
                                Host.Log("[network] connected to the server");
                                Host.BroadcastAll("OnConnectedToServer", null, false);
                            });
                            break;
                        case Refuse:
                            var reason = (NetworkConnectionError)reader.ReadInt32();
                            events.Enqueue(() => Failed(reason));
                            return;
                        case Call:
                            RemoteCall call = ReadCall(reader);
                            events.Enqueue(() => { held.Add(call); });
                            break;
                        case Bye:
                            throw new EndOfStreamException();
                    }
                }
            }
            catch (Exception)
            {
                events.Enqueue(() => Lost(peer));
            }
        }

        // Server: a client asks to join.
        static void Welcome(Peer peer, string password)
        {
            NetworkConnectionError refusal = NetworkConnectionError.NoError;
            if (state != NetworkPeerType.Server) refusal = NetworkConnectionError.ConnectionFailed;
            else if (remote != null) refusal = NetworkConnectionError.TooManyConnectedPlayers;
            else if ((incomingPassword ?? string.Empty) != password) refusal = NetworkConnectionError.InvalidPassword;
            if (refusal != NetworkConnectionError.NoError)
            {
                peer.Send(w => { w.Write(Refuse); w.Write((int)refusal); });
                peer.client.Close();
                return;
            }
            remote = peer;
            peer.accepted = true;
            peer.Send(w => w.Write(Accept));
            foreach (RemoteCall call in buffer) Transmit(call);
            Host.Log("[network] a player connected");
            Host.BroadcastAll("OnPlayerConnected", new NetworkPlayer { index = 1 }, true);
        }

        static void Failed(NetworkConnectionError error)
        {
            if (state != NetworkPeerType.Connecting) return;
            Close();
            Host.Log("[network] could not connect: " + error);
            Host.BroadcastAll("OnFailedToConnect", error, true);
        }

        static void Lost(Peer peer)
        {
            if (peer != remote) return;
            bool wasServer = isServer;
            remote = null;
            if (wasServer)
            {
                Host.Log("[network] the player left");
                Host.BroadcastAll("OnPlayerDisconnected", new NetworkPlayer { index = 1 }, true);
            }
            else if (state == NetworkPeerType.Client)
            {
                Close();
                Host.Log("[network] disconnected from the server");
                Host.BroadcastAll("OnDisconnectedFromServer", NetworkDisconnection.LostConnection, true);
            }
        }

        static void Close()
        {
            Peer peer = remote;
            remote = null;
            if (peer != null)
            {
                peer.Send(w => w.Write(Bye));
                try { peer.client.Close(); } catch (Exception) { }
            }
            if (listener != null) { listener.Stop(); listener = null; }
            state = NetworkPeerType.Disconnected;
            buffer.Clear();
            held.Clear();
        }

        public static void Disconnect()
        {
            if (state == NetworkPeerType.Disconnected) return;
            Close();
            Host.Log("[network] disconnected");
            Host.BroadcastAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected, true);
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            if (!isServer || remote == null) return;
            Peer peer = remote;
            remote = null;
            peer.Send(w => w.Write(Bye));
            try { peer.client.Close(); } catch (Exception) { }
            if (sendDisconnectionNotification) Host.BroadcastAll("OnPlayerDisconnected", target, true);
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = localIndex * 1000 + nextViewID++, owner = localIndex }; }
        public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }
        /// <summary>
        /// The group argument is ignored, so one switch turns sending on or off for every group,
        /// unlike Unity's per-group setting.
        /// </summary>
        public static void SetSendingEnabled(int group, bool enabled) { sending = enabled; }

        // ---------------- RPC ----------------
        internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
        {
            if (state != NetworkPeerType.Server && state != NetworkPeerType.Client)
            {
                Debug.LogError("Can't send RPC function since no connection was started.");
                return;
            }
            var call = new RemoteCall { prefix = levelPrefix, viewID = view.viewID.id, objectName = view.gameObject.name, method = name, args = args };
            bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered;
            if ((mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) && isServer) buffer.Add(call);
            if (sending) Transmit(call);
            if (local) Execute(view.gameObject, call);
        }

        static void Transmit(RemoteCall call)
        {
            Peer peer = remote;
            if (peer == null || !peer.accepted) return;
            peer.Send(w =>
            {
                w.Write(Call);
                w.Write(call.prefix);
                w.Write(call.viewID);
                w.Write(call.objectName);
                w.Write(call.method);
                w.Write(call.args.Length);
                foreach (object a in call.args) WriteArg(w, a);
            });
        }

        static RemoteCall ReadCall(BinaryReader r)
        {
            var call = new RemoteCall { prefix = r.ReadInt32(), viewID = r.ReadInt32(), objectName = r.ReadString(), method = r.ReadString() };
            call.args = new object[r.ReadInt32()];
            for (int i = 0; i < call.args.Length; i++) call.args[i] = ReadArg(r);
            return call;
        }

        /// <summary>
        /// Only these types can travel, and null is sent as an empty string. Unity also carries
        /// Quaternion, which throws here.
        /// </summary>
        static void WriteArg(BinaryWriter w, object a)
        {
            if (a is int) { w.Write('i'); w.Write((int)a); }
            else if (a is float) { w.Write('f'); w.Write((float)a); }
            else if (a is string || a == null) { w.Write('s'); w.Write((string)a ?? string.Empty); }
            else if (a is Vector3) { var v = (Vector3)a; w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
            else if (a is NetworkViewID) { var id = (NetworkViewID)a; w.Write('n'); w.Write(id.id); w.Write(id.owner); }
            else if (a is NetworkPlayer) { w.Write('p'); w.Write(((NetworkPlayer)a).index); }
            else throw new ArgumentException("an RPC cannot carry " + (a == null ? "null" : a.GetType().Name));
        }

        static object ReadArg(BinaryReader r)
        {
            switch (r.ReadChar())
            {
                case 'i': return r.ReadInt32();
                case 'f': return r.ReadSingle();
                case 's': return r.ReadString();
                case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 'n': return new NetworkViewID { id = r.ReadInt32(), owner = r.ReadInt32() };
                default: return new NetworkPlayer { index = r.ReadInt32() };
            }
        }

        static void Execute(GameObject target, RemoteCall call)
        {
            bool found = false;
            foreach (Component c in target.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var methods = new List<MethodInfo>();
                for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                foreach (MethodInfo m in methods)
                {
                    // A method matches only if its parameter count equals the argument count. An
                    // RPC method with a trailing NetworkMessageInfo parameter, which Unity fills
                    // in, is never found.
                    if (m.Name != call.method || m.GetCustomAttribute<RPC>() == null || m.GetParameters().Length != call.args.Length) continue;
                    found = true;
                    try { m.Invoke(c, call.args); }
                    catch (TargetInvocationException e) { Host.LogException(e.InnerException); }
                    break;
                }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + call.method + "' does not exist in any script attached to " + target.name);
        }

        static NetworkView FindView(RemoteCall call)
        {
            foreach (NetworkView view in (NetworkView[])Object.FindObjectsOfType(typeof(NetworkView)))
                if (call.viewID != 0 ? view.viewID.id == call.viewID : view.viewID.id == 0 && view.gameObject.name == call.objectName)
                    return view;
            return null;
        }

        /// <summary>Runs the network events and the RPCs that arrived, once a frame.</summary>
        internal static void Pump()
        {
            Action e;
            while (events.TryDequeue(out e)) e();
            if (!isMessageQueueRunning || Application.isLoadingLevel) return;
            foreach (RemoteCall call in held.ToArray())
            {
                // A call to a scene view from a level this peer has left is dropped; one whose view is
                // not loaded yet waits for it.
                if (call.viewID != 0 && call.prefix < levelPrefix) { held.Remove(call); continue; }
                NetworkView view = FindView(call);
                if (view == null) continue;
                held.Remove(call);
                Execute(view.gameObject, call);
            }
        }
    }
}
