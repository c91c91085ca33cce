/*
 * Runs a two-player match over Unity's legacy Network API, drawing its connect, host and alert
 * windows in OnGUI. A client that connects sends its version, GUID and name to the server through
 * VerifyConnection, and the server answers with AllowConnection or with DenyConnection followed by
 * closing the link. Once accepted, each side allocates network view IDs and broadcasts them
 * through SyncAllocatedViewID, which files them under slot names in serverViewID and clientViewID
 * for RetrieveViewID. Ready flags, team data and the stage name travel by RPC into local fields or
 * BattleConfig, and AllMembersAreReady consumes the ready flags once per round. LoadLevel holds
 * network traffic while a scene loads, and Awake keeps one persistent instance across scenes.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// 通信対戦を担当するクラス
[RequireComponent(typeof(NetworkView))]
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// VerifyConnection compares this string exactly, so any difference between the two builds
    /// makes the server deny the client.
    /// </summary>
    public const String VERSION = "0.1.3b";
    /// <summary>
    /// Used both by Network.Connect and by Network.InitializeServer, so host and client must use
    /// the same value.
    /// </summary>
    public int remotePort = 10800;         /// 公開ポート
    /// <summary>
    /// Sets both the dictionary capacity and how many view IDs each side allocates after the
    /// handshake.
    /// </summary>
    const int VIEW_ID_QUEUE_CAPACITY = 10; /// 割り当てる通信IDの最大数
    /// <summary>
    /// GUID of the client accepted by VerifyConnection, and empty until then. isReadyForMatch and
    /// OnPlayerDisconnected on the server compare against it.
    /// </summary>
    string authorizedPlayer = String.Empty;/// 認証済みプレイヤー
    /// <summary>
    /// While not empty, and no connecting or disconnected window takes priority, OnGUI shows
    /// AlertWindow. Its OK button empties it again.
    /// </summary>
    String alertMessage = String.Empty;    /// 通知メッセージ
    String noticeMessage = String.Empty;   /// お知らせメッセージ
    String serverIP = String.Empty;        /// 接続先IP
    String loginPassword = String.Empty;   /// 接続パスワード
    String hostPassword = String.Empty;    /// 公開パスワード
    public GUISkin skin;                   /// GUIスキン
    /// <summary>
    /// Set by buffered RPCs from either side and reset together by AllMembersAreReady once both are
    /// true.
    /// </summary>
    bool serverReady = false;              /// サーバー準備OKフラグ
    bool clientReady = false;              /// クライアント準備OKフラグ
    String serverPlayerName;               /// サーバー名
    String clientPlayerName;               /// クライアント名
    /// <summary>
    /// Maps slot names to view IDs. Server-allocated IDs go here, client-allocated IDs go in
    /// clientViewID.
    /// </summary>
    Dictionary<String, NetworkViewID> serverViewID; /// サーバーの通信ID
    Dictionary<String, NetworkViewID> clientViewID; /// クライアントの通信ID
    /// <summary>
    /// Raised by one on every LoadLevel, so each load gets a new network level prefix.
    /// </summary>
    int lastLevelPrefix = 0;               /// レベルの識別ID
    UIButton mask;                         /// ウィンドウの後ろのマスク

    /// 全員の通信が可能な状態か
    public bool isReadyForMatch
    {
        // A client counts as ready as soon as it is connected. A server counts only after a client
        // has passed VerifyConnection.
        get { return Network.isClient || (Network.isServer && authorizedPlayer != String.Empty); }
    }

    /// サーバーが対戦開始の合図(RPC)
    [RPC]
    void ServerIsReadyForStart() { serverReady = true; }

    /// クライアントが対戦開始の合図(RPC)
    [RPC]
    void ClientIsReadyForStart() { clientReady = true; }

    /// ホスト、クライアントがゲーム開始の合図をするメソッド
    public void ImReadyForStart()
    {
        if (Network.isServer)
        {
            // AllBuffered also runs the RPC locally, so the sender's own flag is set on its side
            // as well as on the peer.
            networkView.RPC("ServerIsReadyForStart", RPCMode.AllBuffered);
        }
        else if (Network.isClient)
        {
            networkView.RPC("ClientIsReadyForStart", RPCMode.AllBuffered);
        }
    }

    /// 対戦開始できるか判定するメソッド(ローカルは常にTrue)
    public bool AllMembersAreReady()
    {
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            // Both flags are cleared before returning true, so the next round needs fresh
            // ImReadyForStart calls from both sides.
            if (serverReady && clientReady)
            {
                serverReady = clientReady = false;
                return true;
            }
            // Cycles from zero to three dots once per second; for example Time.time 6.7 gives 6 %
            // 4 = 2 dots. The 0.01 s notice vanishes unless this is called every frame.
            int d = Mathf.FloorToInt(Time.time) % 4;
            ShowNotice(0.01f, "他のプレイヤーを待っています" + new String('.', d));
            return false;
        }
        // When offline, no peer exists to wait for, so the check always passes.
        return true;
    }

    /// 戦闘シーンはランダム選出
    static readonly String[] battleScenes = new String[]{ "Hakurei", "FoggyLake", "Koumakan", "Koumakan Hall" };

    /// ホストしか採用できない、戦闘シーンのランダム選定メソッド
    public String GetRandomBattleScene()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to 3.
        return battleScenes[UnityEngine.Random.Range(0, battleScenes.Length)];
    }

    /// 編成データ送信
    [RPC]
    void SendTeamData(int teamID, int model1, int status1, int model2, int status2, int model3, int status3, int model4, int status4, int model5, int status5, int model6, int status6)
    {
        // 受け付けるのは相手側チームの編成のみ
        int remoteTeamID = Network.isServer ? 1 : 0;
        // The server accepts only team 1 and the client only team 0, so an echo of a side's own
        // team is ignored.
        if (teamID != remoteTeamID)
        {
            return;
        }
        var config = BattleConfig.Instance;
        config.SetTeamName(0, serverPlayerName, true);
        config.SetTeamName(1, clientPlayerName, true);
        // Exactly six members are rebuilt from the model/status pairs received.
        config.SetTeamMembers(teamID, new CharStatus[]
        {
            CharDBHolder.GetStatus(model1, status1),
            CharDBHolder.GetStatus(model2, status2),
            CharDBHolder.GetStatus(model3, status3),
            CharDBHolder.GetStatus(model4, status4),
            CharDBHolder.GetStatus(model5, status5),
            CharDBHolder.GetStatus(model6, status6)
        });
    }

    /// サーバークライアント間で編成情報を交換する
    public void ExchangeTeamData()
    {
        // The server always sends team 0 and the client team 1, matching the check in
        // SendTeamData.
        int teamID;
        if (Network.isServer)
        {
            teamID = 0;
        }
        else if (Network.isClient)
        {
            teamID = 1;
        }
        else
        {
            // With no connection there is no peer, so the link is reset and nothing is sent.
            Network.Disconnect();
            return;
        }
        var config = BattleConfig.Instance;
        var team = config.GetTeamMembers(teamID);
        // Reads team[0] through team[5], so the local team must hold at least six members.
        // OthersBuffered keeps the data for the peer without applying it locally.
        networkView.RPC("SendTeamData", RPCMode.OthersBuffered, teamID,
                        team[0].charID.model, team[0].charID.status,
                        team[1].charID.model, team[1].charID.status,
                        team[2].charID.model, team[2].charID.status,
                        team[3].charID.model, team[3].charID.status,
                        team[4].charID.model, team[4].charID.status,
                        team[5].charID.model, team[5].charID.status);
    }

    /// 戦闘シーン変更を通達
    [RPC]
    void BroadcastBattleSceneName(String levelName)
    {
        BattleConfig.Instance.StageName = levelName;
    }

    /// 戦闘シーンを全員に設定する
    public void SetBattleScene(String levelName)
    {
        // AllBuffered sets the sender's own BattleConfig too, so both sides end up with the same
        // stage name.
        networkView.RPC("BroadcastBattleSceneName", RPCMode.AllBuffered, levelName);
    }

    /// 割り当てる識別情報IDの要求
    [RPC]
    void SyncAllocatedViewID(int index, NetworkViewID newID)
    {
        // Index 0 comes from the server's loop in VerifyConnection and 1 from the client's loop in
        // AllowConnection. The slot is picked by how many IDs are already stored: the first ID
        // becomes GameManager, the second Party 1, and so on. Counts beyond the last case match
        // nothing, so those IDs are not stored.
        if (index == 0)
        {
            switch (serverViewID.Count)
            {
                case 0: serverViewID.Add("GameManager", newID); break;
                case 1: serverViewID.Add("Party 1", newID); break;
                case 2: serverViewID.Add("Party 2", newID); break;
                case 3: serverViewID.Add("Party 3", newID); break;
                case 4: serverViewID.Add("Outpost 1", newID); break;
                case 5: serverViewID.Add("Homebase 2", newID); break;
                case 6: serverViewID.Add("Outpost 3", newID); break;
            }
        }
        else
        {
            switch (clientViewID.Count)
            {
                case 0: clientViewID.Add("Party 4", newID); break;
                case 1: clientViewID.Add("Party 5", newID); break;
                case 2: clientViewID.Add("Party 6", newID); break;
                case 3: clientViewID.Add("Outpost 4", newID); break;
                case 4: clientViewID.Add("Homebase 5", newID); break;
                case 5: clientViewID.Add("Outpost 6", newID); break;
            }
        }
    }

    /// 通信IDを取ってくるメソッド
    public NetworkViewID RetrieveViewID(String key)
    {
        // Server slots are searched first, then client slots. An unknown key throws
        // KeyNotFoundException.
        NetworkViewID id;
        if (serverViewID.TryGetValue(key, out id))
        {
            return id;
        }
        if (clientViewID.TryGetValue(key, out id))
        {
            return id;
        }
        throw new KeyNotFoundException();
    }

    /// レベルをロードするメソッド
    public void LoadLevel(String levelName)
    {
        // The prefix is always one above the last one, so loads get 1, 2, 3 and so on.
        StartCoroutine(LoadLevelCoroutine(levelName, lastLevelPrefix + 1));
    }

    /// レベルをロードするコルーチン
    IEnumerator LoadLevelCoroutine(String levelName, int levelPrefix)
    {
        lastLevelPrefix = levelPrefix;
        // Sending on group 0 and the message queue are both paused before the load, so incoming
        // RPCs wait until the new scene's objects exist.
        Network.SetSendingEnabled(0, false);
        Network.isMessageQueueRunning = false;
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel(levelName);
        // Polls once per frame until Application.LoadLevel finishes, then resumes traffic in the
        // reverse order.
        while (Application.isLoadingLevel)
        {
            yield return null;
        }
        Network.isMessageQueueRunning = true;
        Network.SetSendingEnabled(0, true);
    }

    void Awake()
    {
        // シーンを跨いで存在するマネージャなので、シーンごとに複数存在しないよう制限する
        foreach (UnityEngine.Object value in FindObjectsOfType(typeof(NetworkManager)))
        {
            // FindObjectsOfType also returns this instance, so only a different instance means a
            // manager already exists. In that case this new GameObject is destroyed before its
            // dictionaries are ever created.
            if (ReferenceEquals(this, value))
            {
                continue;
            }
            DestroyImmediate(gameObject);
            return;
        }
        // Only the surviving instance reaches this point and persists across scene loads.
        DontDestroyOnLoad(gameObject);
        serverViewID = new Dictionary<string, NetworkViewID>(VIEW_ID_QUEUE_CAPACITY);
        clientViewID = new Dictionary<string, NetworkViewID>(VIEW_ID_QUEUE_CAPACITY);
    }

    void Start()
    {
        // The Mask object is found by name. If it is absent, mask stays null and every Hide call
        // is skipped.
        var target = GameObject.Find("Mask");
        if (target)
        {
            mask = target.GetComponent<UIButton>();
        }
        // Prefills the IP field with the address saved by the last successful Connect call.
        if (PlayerPrefs.HasKey(LAST_LOGIN_IP_PREFS))
        {
            serverIP = PlayerPrefs.GetString(LAST_LOGIN_IP_PREFS);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // The mask belongs to the scene, so it is looked up again after every load.
        var target = GameObject.Find("Mask");
        if (target)
        {
            mask = target.GetComponent<UIButton>();
        }
    }

    /// お知らせを表示するメソッド
    public void ShowNotice(float time, String msg)
    {
        // The time is in seconds and is counted down by Time.deltaTime in OnGUI.
        noticeTimer = time;
        noticeMessage = msg;
    }

    /// お知らせウィンドウの場所
    Rect noticeRect;

    /// お知らせウィンドウを消すまでの時間
    float noticeTimer = 0.0F;
    
    /// ウィンドウの描画
    void OnGUI()
    {
        if (noticeTimer > 0.0F)
        {
            noticeTimer -= Time.deltaTime;
            // A zero width means the notice window has never been laid out. It is placed once,
            // centred at the bottom with an 8 px margin; on a 1280-wide screen x = 640 - 160 =
            // 480.
            if (noticeRect.width == 0)
            {
                noticeRect.width = 320;
                noticeRect.height = 50;
                noticeRect.x = (Screen.width / 2) - (noticeRect.width / 2);
                noticeRect.y = Screen.height - noticeRect.height - 8;
            }
            GUI.skin = skin;
            // Uses window ID 1, so it does not clash with ID 0 used by the main windows.
            GUI.Window(1, noticeRect, (id) =>
            {
                GUILayout.Label(noticeMessage);
            }, String.Empty);
        }

        // Windows are chosen in priority order: connecting, then disconnected, then alert, then
        // the connect form. Only when connected with none of these does the mask get hidden.
        if (isConnecting) // 接続中
        {
            if (mask)
            {
                mask.Hide(false);
            }
            if (windowRect.height != 300)
            {
                windowRect.width = 300;
                windowRect.height = 120;
                // Centres the window on screen; for example 1280x720 gives x = 490 and y = 300.
                windowRect.x = (Screen.width / 2) - (windowRect.width / 2);
                windowRect.y = (Screen.height / 2) - (windowRect.height / 2);
            }
            GUI.skin = skin;
            GUI.Window(0, windowRect, ConnectingWindow, "接続中");
        }
        else if (isDisconnected) // エラー
        {
            if (mask)
            {
                mask.Hide(false);
            }
            if (windowRect.width != 300)
            {
                windowRect.width = 300;
                windowRect.height = 120;
                windowRect.x = (Screen.width / 2) - (windowRect.width / 2);
                windowRect.y = (Screen.height / 2) - (windowRect.height / 2);
            }
            GUI.skin = skin;
            GUI.Window(0, windowRect, DisconnectedWindow, "ネットワーク切断");
        }
        else if (alertMessage.Length > 0) // 注意喚起
        {
            if (mask)
            {
                mask.Hide(false);
            }
            if (windowRect.width != 300)
            {
                windowRect.width = 300;
                windowRect.height = 120;
                windowRect.x = (Screen.width / 2) - (windowRect.width / 2);
                windowRect.y = (Screen.height / 2) - (windowRect.height / 2);
            }
            GUI.skin = skin;
            GUI.Window(0, windowRect, AlertWindow, String.Empty);
        }
        else if (Network.peerType == NetworkPeerType.Disconnected) // 繋がっていない
        {
            if (mask)
            {
                mask.Hide(false);
            }
            // The 360 width sets this larger window apart from the 300-wide ones, so switching
            // between them resizes the rectangle.
            if (windowRect.width != 360)
            {
                windowRect.width = 360;
                windowRect.height = 240;
                windowRect.x = (Screen.width / 2) - (windowRect.width / 2);
                windowRect.y = (Screen.height / 2) - (windowRect.height / 2);
            }
            GUI.skin = skin;
            GUI.Window(0, windowRect, ConnectWindow, "通信対戦");
        }
        else if (mask) // 繋がっている
        {
            mask.Hide(true);
        }
    }

    /// 通信可能な状態ではないときに表示するウィンドウ
    void ConnectWindow(int id)
    {
        GUILayout.BeginVertical("box");
        GUILayout.Label("サーバーに接続する");
        GUILayout.BeginHorizontal();
        GUILayout.Label("IP:", GUILayout.Width(60));
        serverIP = GUILayout.TextField(serverIP);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("PASS:", GUILayout.Width(60));
        loginPassword = GUILayout.PasswordField(loginPassword, '*');
        if (GUILayout.Button("接続", GUILayout.Width(80)))
        {
            // A NoError result only means the attempt started. The outcome arrives later through
            // OnConnectedToServer or OnFailedToConnect.
            var err = Network.Connect(serverIP, remotePort, loginPassword);
            if (err == NetworkConnectionError.NoError)
            {
                isConnecting = true;
                PlayerPrefs.SetString(LAST_LOGIN_IP_PREFS, serverIP);
                // Leaving early still closes both open layout groups, keeping GUILayout Begin and
                // End calls balanced.
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                return;
            }
            else
            {
                Debug.LogError(err);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        GUILayout.BeginVertical("box");
        GUILayout.Label("サーバーを建てる");
        GUILayout.BeginHorizontal();
        GUILayout.Label("PASS:", GUILayout.Width(60));
        hostPassword = GUILayout.PasswordField(hostPassword, '*');
        if (GUILayout.Button("開始", GUILayout.Width(80)))
        {
            Network.incomingPassword = hostPassword;
            // Allows a single incoming connection and turns on NAT punchthrough when the machine
            // has no public address.
            var err = Network.InitializeServer(1, remotePort, !Network.HavePublicAddress());
            if (err == NetworkConnectionError.NoError)
            {
                // The host goes straight to DeckSelect, while a client waits for AllowConnection.
                LoadLevel("DeckSelect");
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                return;
            }
            else
            {
                Debug.LogError(err);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        if (!Network.HavePublicAddress())
        {
            GUILayout.Label("公開IPがありません。サーバーを開始するには\nUDPポート10800番を解放する必要があります");
        }
        else
        {
            GUILayout.FlexibleSpace();
        }

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("キャンセル", GUILayout.Width(80)))
        {
            // Removes the whole manager, so this window is not drawn again.
            Destroy(this.gameObject);
            if (mask)
            {
                mask.Hide(true);
            }
        }
        GUILayout.EndHorizontal();
    }

    /// ネットワーク接続中に表示するウィンドウ
    void ConnectingWindow(int id)
    {
        // Same one-to-three-dot cycle as in AllMembersAreReady.
        int d = Mathf.FloorToInt(Time.time) % 4;
        var dots = new String('.', d);
        GUILayout.Label("接続先を探しています" + dots + "\n[" + serverIP + "]");
    }

    /// ネットワークエラー時に表示するウィンドウ
    void DisconnectedWindow(int id)
    {
        GUILayout.Label(alertMessage);
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("OK"))
        {
            if (mask)
            {
                mask.Hide(true);
            }
            // Closes any connection and removes the manager, leaving no error state behind.
            Network.Disconnect();
            Destroy(this.gameObject);
        }
    }

    /// 単純な通知を表示するためのウィンドウ
    void AlertWindow(int id)
    {
        GUILayout.Label(alertMessage);
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("OK"))
        {
            // Emptying the message is what stops OnGUI from drawing this window.
            alertMessage = string.Empty;
            if (mask)
            {
                mask.Hide(true);
            }
        }
    }

    /// 接続状態
    bool isConnecting, isDisconnected;

    /// ネットワークウィンドウ配置情報
    Rect windowRect;
    
    /// 接続に失敗した場合、ログインウィンドウに戻り、エラーを表示するメソッド
    void OnFailedToConnect(NetworkConnectionError error)
    {
        // Switches OnGUI from the connecting window to the disconnected window, which shows the
        // message built below.
        isConnecting = false;
        isDisconnected = true;
        switch (error)
        {
            case NetworkConnectionError.InvalidPassword:
                alertMessage = "パスワードが正しくありません";
                break;
            case NetworkConnectionError.TooManyConnectedPlayers:
                alertMessage = "サーバーの同時接続数が限界です";
                break;
            case NetworkConnectionError.ConnectionBanned:
                alertMessage = "サーバーから接続を拒否されました";
                break;
            case NetworkConnectionError.ConnectionFailed:
                alertMessage = "指定されたIPにサーバーが見つかりません";
                break;
            default:
                alertMessage = "サーバーに接続できませんでした\n" + error.ToString();
                break;
        }
        // The target IP is added to every failure message.
        alertMessage += "\n[" + serverIP + "]";
    }

    /// 接続成功時に行われるメソッド
    void OnConnectedToServer()
    {
        // Sent to Others, which on a client is the server. The server answers through
        // AllowConnection or DenyConnection.
        networkView.RPC("VerifyConnection", RPCMode.Others, VERSION, Network.player.guid, SaveData.GetPlayerName());
    }

    /// サーバー側で接続情報を検証する
    [RPC]
    void VerifyConnection(String version, String playerGUID, String playerName)
    {
        // Only an exact version match is accepted.
        if (version == VERSION)
        {
            authorizedPlayer = playerGUID;
            // The server allocates its IDs with index 0, and AllBuffered applies them on both
            // sides.
            for (int i = 0; i < VIEW_ID_QUEUE_CAPACITY; i++)
            {
                networkView.RPC("SyncAllocatedViewID", RPCMode.AllBuffered, 0, Network.AllocateViewID());
            }
            // Names are swapped: the client receives the server's name, and the server keeps the
            // client's name from the arguments.
            networkView.RPC("AllowConnection", RPCMode.Others, SaveData.GetPlayerName());
            serverPlayerName = SaveData.GetPlayerName();
            clientPlayerName = playerName;
            ShowNotice(5, playerName + "が接続しました");
        }
        else
        {
            // The client is told the server's version first, and then its connection is closed by
            // matching GUIDs.
            networkView.RPC("DenyConnection", RPCMode.Others, VERSION);
            foreach (NetworkPlayer target in Network.connections)
            {
                if (target.guid == playerGUID)
                {
                    Network.CloseConnection(target, false);
                }
            }
        }
    }

    /// クライアント側が接続を許可したのを受信する
    [RPC]
    void AllowConnection(String serverName)
    {
        isConnecting = false;
        // The client allocates its own IDs with index 1, filling the client slots on both sides.
        for (int i = 0; i < VIEW_ID_QUEUE_CAPACITY; i++)
        {
            networkView.RPC("SyncAllocatedViewID", RPCMode.AllBuffered, 1, Network.AllocateViewID());
        }
        serverPlayerName = serverName;
        clientPlayerName = SaveData.GetPlayerName();
        ShowNotice(5, serverName + "のサーバーに接続しました");
        LoadLevel("DeckSelect");
    }

    /// クライアント側が接続を拒否したのを受信する
    [RPC]
    void DenyConnection(String version)
    {
        // Moves the client to the disconnected window showing both versions.
        isConnecting = false;
        isDisconnected = true;
        alertMessage = "バージョンが一致していません\nサーバー:" + version + "\nローカル：" + VERSION;
    }

    /// プレイヤーが接続した時にサーバーが行うメソッド(今は何もすることはない)
    void OnPlayerConnected(NetworkPlayer player)
    {
    }

    /// プレイヤーが切断した時にサーバーが行うメソッド
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Disconnects from players who were never authorized, such as a rejected client, are
        // ignored.
        if (player.guid != authorizedPlayer)
        {
            return;
        }
        isDisconnected = true;
        if (clientPlayerName.Length > 0)
        {
            alertMessage = clientPlayerName + "が退出しました";
            clientPlayerName = String.Empty;
        }
        // Returns to the title scene unless it is already loaded.
        if (Application.loadedLevelName != "TitleMenu")
        {
            LoadLevel("TitleMenu");
        }
    }

    /// <summary>
    /// PlayerPrefs key under which the last IP used for a started connection is saved.
    /// </summary>
    const String LAST_LOGIN_IP_PREFS = "LAST_LOGIN_IP";

    /// サーバーから切断された場合の処理
    void OnDisconnectedFromServer(NetworkDisconnection error)
    {
        // If a disconnect state already exists, for example one set by DenyConnection, its message
        // is kept and nothing is reloaded.
        if (isDisconnected)
        {
            return;
        }
        isDisconnected = true;
        switch (error)
        {
            case NetworkDisconnection.LostConnection:
                alertMessage = "サーバーとの接続が切れました";
                break;
            case NetworkDisconnection.Disconnected:
                alertMessage = "サーバーから退出しました";
                break;
        }
        if (Application.loadedLevelName != "TitleMenu")
        {
            LoadLevel("TitleMenu");
        }
    }
}
