using System;
using System.Net;
using System.Net.Sockets;
using BeardedManStudios.Network;
using BeardedManStudios.Network.Unity;
using UnityEngine;

// This is the class that generates the network manager
public class MultiplayerNetworkManager : MonoBehaviour
{
    private const int MAX_PLAYERS = 4;

    // the static instance of this class
    public static MultiplayerNetworkManager instance = null;
    [SerializeField]
    private bool useNatPunchthrough;

    // the primary socket for when a connection is made
    private NetWorker socket = null;
    private bool findOnLanInProgress = false;

    // this is the port number that will be used
    private ushort port = 15937;
    private Networking.TransportationProtocolType protocolType = Networking.TransportationProtocolType.UDP;

    private ConnectComplete OnConnectComplete;
    private LanEndpointsFound OnLanEndPointsFound;
    public delegate void GameReady();

    public delegate void Disconnected(int type);

    public delegate void PlayerUpdate(bool _connected, NetworkingPlayer _player);

    public delegate void ConnectComplete(bool success);

    public delegate void LanEndpointsFound(IPEndPoint[] endPoints);
    public static event GameReady OnGameReady;
    public static event Disconnected OnDisconnected;
    public static event PlayerUpdate OnPlayerUpdate;



    // This will replace any previous instance, keep itself alive across scenes and start the firewall check
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        Application.runInBackground = true;

        Networking.InitializeFirewallCheck(port);
    }

    private void Start()
    {
        Networking.GetExternalIPAddress();
        if (MainThreadManager.Instance == null)
        {
            Debug.LogError("There is no MAIN_THREAD_MANAGER.");
        }
    }

    private void OnGUI()
    {
        if (socket != null && socket.Connected && Debug.isDebugBuild && Application.isEditor)
        {
            int sw = Screen.width;
            int sh = Screen.height;

            // config for big labels
            GUIStyle bigLabelStyle = new GUIStyle();
            bigLabelStyle.alignment = TextAnchor.UpperLeft;
            bigLabelStyle.fontSize = (sh * 2) / 100;
            bigLabelStyle.normal.textColor = new UnityEngine.Color(0f, 255f, 0, 1.0f);

            var center = new Rect(0, 10, sw, sh * 2 / 100);
            string message = "ping: " + socket.PreviousServerPing + "ms";
            GUI.Label(center, message, bigLabelStyle);
        }
    }

    #region Main functions
    public void StartHost(ConnectComplete _onConnectComplete = null)
    {
        OnConnectComplete = _onConnectComplete;
        socket = Networking.Host(port, protocolType: protocolType, natPunchthrough: useNatPunchthrough, isWinRT: IsWinRT);
        if (socket == null)
        {
            Debug.LogError("Socket failed to initialize");
            return;
        }
        socket.playerConnected += OnPlayerConnect;
        socket.playerDisconnected += OnPlayerDisconnect;
        socket.clientReady += OnClientReady;

        InitializeConnection();
    }

    public void Connect(string hostIpAddress, ushort hostPort = 0, ConnectComplete _onConnectComplete = null)
    {
        if (hostPort == 0)
        {
            hostPort = port;
        }

        OnConnectComplete = _onConnectComplete;

        Debug.Log("Connect - ip: " + hostIpAddress + ", port: " + hostPort);
        socket = Networking.Connect(hostIpAddress, hostPort, protocolType, isWinRT: IsWinRT, natPunchthrough: useNatPunchthrough);
        if (!socket.Connected)
        {
            socket.ConnectTimeout = 5000;
            socket.connectTimeout += OnConnectTimeOut;
        }
        
        InitializeConnection();
    }
    public void Connect(IPEndPoint endPoint, ConnectComplete _onConnectComplete = null)
    {
        if (endPoint == null)
        {
            Debug.Log("Connect - IPEndPoint is null.");
            return;
        }
        string ipAddress = endPoint.Address.ToString();
        ushort endPointPort = (ushort)endPoint.Port;
        Connect(ipAddress, endPointPort, _onConnectComplete);
    }
    public void FindOnLan(LanEndpointsFound _onLanEndPointsFound = null)
    {
        if (findOnLanInProgress)
        {
            return;
        }

        Debug.Log("FindOnLan");
        OnLanEndPointsFound = _onLanEndPointsFound;

        findOnLanInProgress = true;
        Networking.multipleLanEndPointFound += MultipleFoundLanEndPoint;
        Networking.LanDiscovery(port, 5000, protocolType: protocolType, isWinRT: IsWinRT);
    }

    public void Disconnect()
    {
        Debug.Log("Disconnect");
        Networking.Disconnect();
    }

    public void KickPlayer(string externalIp, string reason = null)
    {
        if (socket != null)
        {
            for (int i=0; i<socket.Players.Count; i++)
            {
                if (socket.Players[i].Ip == externalIp)
                {
                    socket.Disconnect(socket.Players[i], reason);
                    break;
                }
            }
        }
    }
    #endregion
    #region Callbacks
    #region Connection state callbacks
    public void InitializeConnection()
    {
        Debug.Log("InitializeConnection");
        Networking.NetworkReset += OnNetworkReset;
        socket.serverDisconnected += OnSocketDisconnected;

        if (socket.Connected)
        {
            OnSocketConnected();
        }
        else
        {
            socket.connected += OnSocketConnected;
        }
    }
    private void OnSocketConnected()
    {
        Debug.Log("OnSocketConnected");
        socket.connected -= OnSocketConnected;

        Networking.SetPrimarySocket(socket);
        Networking.PrimarySocket.ReadTimeout = 20000;

        socket.timeoutDisconnected += OnTimeOutDisconnect;

        if (OnConnectComplete != null)
        {
            OnConnectComplete(true);
            OnConnectComplete = null;
        }
    }

    private void OnSocketDisconnected(string message)
    {
        socket.serverDisconnected -= OnSocketDisconnected;
        Debug.Log("The server kicked you for reason: " + message);
        if (OnConnectComplete != null)
        {
            OnConnectComplete(false);
            OnConnectComplete = null;
        }
        if (OnDisconnected != null)
        {
            OnDisconnected(0);
        }
    }
    private void OnConnectTimeOut()
    {
        Debug.Log("ConnectTimeOut");
        OnNetworkReset();
        if (OnConnectComplete != null)
        {
            OnConnectComplete(false);
            OnConnectComplete = null;
        }
    }
    private void OnTimeOutDisconnect()
    {
        Debug.Log("** OnTimeOutDisconnect");
        OnNetworkReset();
        if (OnDisconnected != null)
        {
            OnDisconnected(1);
        }
    }
    private void OnNetworkReset()
    {
        Debug.Log("OnNetworkReset");
        socket = null;
        Networking.NetworkReset -= OnNetworkReset;
        if (OnDisconnected != null)
        {
            OnDisconnected(2);
        }
    }
    #endregion
    #region Player connection state callbacks
    private void OnClientReady(NetworkingPlayer player)
    {
        Debug.Log("OnClientReady - ip: " + player.Ip);
    }
    private void OnPlayerConnect(NetworkingPlayer player)
    {
        Debug.Log("OnPlayerConnect - player.Ip: " + player.Ip);
        Debug.Log("Total connections: " + socket.Connections);

        if (OnPlayerUpdate != null)
        {
            OnPlayerUpdate(true, player);
        }
    }

    private void OnPlayerDisconnect(NetworkingPlayer player)
    {
        Debug.Log("OnPlayerDisconnect - player.Ip: " + player.Ip);
        Debug.Log("Total connections: " + socket.Connections);

        if (OnPlayerUpdate != null)
        {
            OnPlayerUpdate(false, player);
        }
    }
    #endregion
    #region Server connection state callbacks
    private void CheckGameReady()
    {
        if (socket.Connections == 1)
        {
            Debug.Log("Ready");

            if (OnGameReady != null)
            {
                OnGameReady();
            }
        }
    }
    #endregion
    #region LAN discovery state callbacks

    private void FoundLanEndPoint(IPEndPoint endPoint)
    {
        Debug.Log("FoundLanEndPoint");
        Networking.lanEndPointFound -= FoundLanEndPoint;
        findOnLanInProgress = false;
        if (endPoint == null)
        {
            Debug.Log("No LAN server found.");
            return;
        }
        string ipAddress = endPoint.Address.ToString();
        ushort endPointPort = (ushort)endPoint.Port;
        Debug.Log("LAN server found - ip: " + ipAddress + ", port: " + endPointPort);

        MainThreadManager.Run(delegate
        {
            Debug.Log("***** FoundLanEndPoint");
        });
    }
    private void MultipleFoundLanEndPoint(IPEndPoint[] endPoints)
    {
        Debug.Log("MultipleFoundLanEndPoint");
        Networking.multipleLanEndPointFound -= MultipleFoundLanEndPoint;
        findOnLanInProgress = false;

        System.Collections.Generic.List<IPEndPoint> returnEndPoints = new System.Collections.Generic.List<IPEndPoint>();

        MainThreadManager.Run(delegate
        {
            if (endPoints == null || endPoints.Length == 0)
            {
                Debug.Log("No LAN servers found.");
            }
            else
            {
                for (int i = 0; i < endPoints.Length; i++)
                {
                    if (endPoints[i] == null)
                    {
                        Debug.Log("endPoint[" + i + "] is null");
                        continue;
                    }
                    string ipAddress = endPoints[i].Address.ToString();
                    ushort endPointPort = (ushort)endPoints[i].Port;

                    // don't include my Ip address
                    if (Network.player.ipAddress == ipAddress)
                    {
                        continue;
                    }
                    Debug.Log("LAN server found - ip: " + ipAddress + ", port: " + endPointPort);
                    returnEndPoints.Add(endPoints[i]);
                }
            }
            Debug.Log("returnEndPoints.Length: " + returnEndPoints.Count);
            if (OnLanEndPointsFound != null)
            {
                OnLanEndPointsFound(returnEndPoints.ToArray());
                OnLanEndPointsFound = null;
            }
        });
    }

    #endregion
    #endregion
    #region Exposed functionality
    public void SetUpNetworkedBehaviour(SimpleNetworkedMonoBehavior behaviour)
    {
        behaviour.Setup(socket, true, socket.Me.NetworkId, socket.Me.NetworkId, false);
    }
    public NetworkingPlayer GetThisPlayer()
    {
        if (socket == null)
        {
            return null;
        }
        return socket.Me;
    }
    public NetworkingPlayer[] GetPlayers()
    {
        if (socket == null)
        {
            return null;
        }
        return socket.Players.ToArray();
    }

    public bool IsHost()
    {
        if (socket == null)
        {
            return false;
        }
        return socket.IsServer;
    }
    #endregion
    private bool IsWinRT
    {
        get
        {
#if (UNITY_WSA_10_0)
            return true;
#else
            return Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerX86;
#endif
        }
    }
}
