// Engine stand-in (UnityEngine): legacy networking as far as single play needs it. No connection is ever
// made here: the peer stays disconnected, and an RPC without a connection is refused with Unity's error.
using System;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError
    {
        NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
        IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
    }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

    public struct NetworkPlayer
    {
        internal int index;
        public string guid { get { return index.ToString(); } }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int id;
        public override string ToString() { return "ViewID " + id; }
    }

    public sealed class NetworkView : Behaviour
    {
        public NetworkViewID viewID;
        public bool isMine { get { return Network.peerType == NetworkPeerType.Disconnected || Network.isServer; } }
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (Network.peerType == NetworkPeerType.Disconnected)
                Debug.LogError("Can't send RPC function since no connection was started.");
        }
    }

    public static class Network
    {
        static int nextViewID = 1;
        public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
        public static bool isServer { get { return false; } }
        public static bool isClient { get { return false; } }
        public static bool isMessageQueueRunning = true;
        public static string incomingPassword = string.Empty;
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static bool HavePublicAddress() { return false; }
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            Debug.LogError("Networking is not available in this build.");
            return NetworkConnectionError.CreateSocketOrThreadFailure;
        }
        public static NetworkConnectionError Connect(string IP, int remotePort, string password)
        {
            return NetworkConnectionError.NoError;
        }
        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = nextViewID++ }; }
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
        public static void Disconnect() { }
        public static void SetLevelPrefix(int prefix) { }
        public static void SetSendingEnabled(int group, bool enabled) { }
    }
}
