// Stand-in for Photon PUN's PhotonNetwork: one local client; the server's lobby and rooms are held in memory and its answers come on later frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        private const int MaxViewIds = 1000;

        // Where the client is on its way through the servers (PUN's ClientState, shortened).
        private enum Link { Disconnected, Connecting, ToMaster, OnMaster, Joining, InRoom, Leaving, Disconnecting }

        private static Link link;
        private static bool offlineMode;
        private static Room room;
        private static int lastViewSubId;
        private static PhotonHandler handler;
        private static readonly List<Room> serverRooms = new List<Room>();
        private static readonly List<(int frame, Action answer)> incoming = new List<(int, Action)>();
        private static readonly List<MonoBehaviourPunCallbacks> callbackTargets = new List<MonoBehaviourPunCallbacks>();

        public static LoadBalancingClient NetworkingClient { get; private set; } = new LoadBalancingClient();
        public static ServerSettings PhotonServerSettings { get; private set; } = ScriptableObject.CreateInstance<ServerSettings>();
        public static Player LocalPlayer { get; private set; } = new Player(-1);
        public static bool IsMessageQueueRunning { get; set; } = true;
        public static bool AutomaticallySyncScene { get; set; }
        public static float KeepAliveInBackground { get; set; } = 60f;

        public static bool IsConnected { get { return offlineMode || link != Link.Disconnected; } }
        public static bool InRoom { get { return room != null && (offlineMode || link == Link.InRoom); } }
        public static Room CurrentRoom { get { return room; } }
        public static bool IsMasterClient { get { return offlineMode || room != null && room.masterClientId == LocalPlayer.ActorNumber; } }
        public static Player MasterClient { get { return offlineMode ? LocalPlayer : room?.GetPlayer(room.masterClientId); } }
        public static Player[] PlayerList { get { return Players(true); } }
        public static Player[] PlayerListOthers { get { return Players(false); } }

        public static bool OfflineMode
        {
            get { return offlineMode; }
            set
            {
                if (value == offlineMode) return;
                if (value && IsConnected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
                if (value)
                {
                    offlineMode = true;
                    Raise(t => t.OnConnectedToMaster());
                }
                else
                {
                    bool wasInRoom = room != null;
                    offlineMode = false;
                    LeaveCurrentRoom();
                    if (wasInRoom) Raise(t => t.OnLeftRoom());
                }
            }
        }

        // ---------------- connection ----------------
        public static bool ConnectUsingSettings()
        {
            if (link != Link.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + link);
                return false;
            }
            if (offlineMode)
            {
                OfflineMode = false;
                Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
            }
            link = Link.Connecting;
            Later(() =>
            {
                link = Link.ToMaster;
                Later(ArriveOnMaster);
                Raise(t => t.OnConnected());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (offlineMode)
            {
                OfflineMode = false;
                Raise(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
                return;
            }
            if (link == Link.Disconnected || link == Link.Disconnecting) return;
            incoming.Clear();
            link = Link.Disconnecting;
            Later(() =>
            {
                bool wasInRoom = room != null;
                LeaveCurrentRoom();
                link = Link.Disconnected;
                if (wasInRoom) Raise(t => t.OnLeftRoom());
                Raise(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        private static void ArriveOnMaster()
        {
            link = Link.OnMaster;
            Raise(t => t.OnConnectedToMaster());
        }

        // ---------------- lobby and rooms ----------------
        public static bool JoinLobby()
        {
            if (offlineMode || link != Link.OnMaster) return false;
            Later(() =>
            {
                List<RoomInfo> listed = new List<RoomInfo>();
                foreach (Room r in serverRooms)
                    if (r.IsVisible) listed.Add(new RoomInfo(r.Name, r.MaxPlayers, r.PlayerCount, LobbyProperties(r)));
                Raise(t => t.OnJoinedLobby());
                Raise(t => t.OnRoomListUpdate(listed));
            });
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            RoomOptions options = roomOptions ?? new RoomOptions();
            if (offlineMode) return EnterOfflineRoom("CreateRoom", roomName, options);
            if (!ReadyForMatchmaking("CreateRoom")) return false;
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            Room created = new Room(name, options, Properties(options.CustomRoomProperties, true), false);
            link = Link.Joining;
            Later(() =>
            {
                if (FindRoom(name) != null)
                {
                    link = Link.OnMaster;
                    Raise(t => t.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
                    return;
                }
                serverRooms.Add(created);
                Enter(created);
                Raise(t => t.OnCreatedRoom());
                Raise(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (offlineMode) return EnterOfflineRoom("JoinRoom", roomName, new RoomOptions());
            if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?"); return false; }
            if (!ReadyForMatchmaking("JoinRoom")) return false;
            link = Link.Joining;
            Later(() =>
            {
                Room found = FindRoom(roomName);
                short code = found == null ? (short)32758 : !found.isOpen ? (short)32764 : IsFull(found) ? (short)32765 : (short)0;
                if (code != 0)
                {
                    string message = code == 32758 ? "Game does not exist" : code == 32764 ? "Game closed" : "Game full";
                    link = Link.OnMaster;
                    Raise(t => t.OnJoinRoomFailed(code, message));
                    return;
                }
                Enter(found);
                Raise(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            if (offlineMode) return EnterOfflineRoom("JoinRandomRoom", "offline room", new RoomOptions());
            if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
            Hashtable expected = Properties(expectedCustomRoomProperties, true);
            link = Link.Joining;
            Later(() =>
            {
                Room found = serverRooms.Find(r => r.isOpen && r.IsVisible && !IsFull(r) && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers) && Matches(r, expected));
                if (found == null)
                {
                    link = Link.OnMaster;
                    Raise(t => t.OnJoinRandomFailed(32760, "No match found"));
                    return;
                }
                Enter(found);
                Raise(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool LeaveRoom()
        {
            if (offlineMode)
            {
                LeaveCurrentRoom();
                Raise(t => t.OnLeftRoom());
                Raise(t => t.OnConnectedToMaster());
                return true;
            }
            if (room == null || link != Link.InRoom)
            {
                Debug.LogWarning("PhotonNetwork.CurrentRoom is null. You don't have to call LeaveRoom() when you're not in one. State: " + link);
                return false;
            }
            link = Link.Leaving;
            Later(() =>
            {
                LeaveCurrentRoom();
                link = Link.ToMaster;
                Later(ArriveOnMaster);
                Raise(t => t.OnLeftRoom());
            });
            return true;
        }

        private static bool ReadyForMatchmaking(string operation)
        {
            if (link == Link.OnMaster) return true;
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations (State: " + link + "). Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }

        private static bool EnterOfflineRoom(string operation, string roomName, RoomOptions options)
        {
            if (room != null)
            {
                Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            Enter(new Room(roomName, options, Properties(options.CustomRoomProperties, false), true));
            Raise(t => t.OnCreatedRoom());
            Raise(t => t.OnJoinedRoom());
            return true;
        }

        private static void Enter(Room target)
        {
            target.Add(LocalPlayer);
            room = target;
            if (!target.offline) link = Link.InRoom;
        }

        private static void LeaveCurrentRoom()
        {
            if (room == null) return;
            room.Remove(LocalPlayer);
            if (room.PlayerCount == 0) serverRooms.Remove(room);
            room = null;
        }

        private static Room FindRoom(string name) { return serverRooms.Find(r => r.Name == name); }
        private static bool IsFull(Room r) { return r.MaxPlayers != 0 && r.PlayerCount >= r.MaxPlayers; }

        private static Hashtable LobbyProperties(Room r)
        {
            Hashtable listed = new Hashtable();
            foreach (string key in r.propertiesListedInLobby)
                if (r.CustomProperties.ContainsKey(key)) listed[key] = r.CustomProperties[key];
            return listed;
        }

        private static bool Matches(Room r, Hashtable expected)
        {
            Hashtable listed = LobbyProperties(r);
            foreach (KeyValuePair<object, object> entry in expected)
                if (!listed.ContainsKey(entry.Key) || !Equals(listed[entry.Key], entry.Value)) return false;
            return true;
        }

        private static Player[] Players(bool includeLocal)
        {
            List<Player> list = new List<Player>();
            if (room != null)
                foreach (Player p in room.players.Values)
                    if (includeLocal || p != LocalPlayer) list.Add(p);
            return list.ToArray();
        }

        // ---------------- views, RPCs and events ----------------
        public static bool AllocateViewID(PhotonView view)
        {
            if (view.ViewID != 0)
            {
                Debug.LogError("AllocateViewID() can't be used for PhotonViews that already have a viewID. This view is: " + view);
                return false;
            }
            lastViewSubId = lastViewSubId % (MaxViewIds - 1) + 1;
            view.ViewID = LocalPlayer.ActorNumber * MaxViewIds + lastViewSubId;
            return true;
        }

        internal static Player ViewOwner(int viewId)
        {
            if (room == null) return null;
            int actor = viewId / MaxViewIds;
            return room.GetPlayer(actor == 0 ? room.masterClientId : actor);
        }

        internal static void RPC(PhotonView view, string methodName, RpcTarget target, Player targetPlayer, object[] parameters)
        {
            if (!IsConnected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
            if (room == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
            if (view.ViewID < 1) { Debug.LogError("Illegal view ID:" + view.ViewID + " method: " + methodName + " GO:" + view.gameObject.name); return; }
            if (targetPlayer != null)
            {
                if (targetPlayer.ActorNumber == LocalPlayer.ActorNumber) ExecuteRpc(view, methodName, parameters);
                return;
            }
            switch (target)
            {
                case RpcTarget.All:
                    ExecuteRpc(view, methodName, parameters);
                    break;
                case RpcTarget.MasterClient:
                    if (IsMasterClient) ExecuteRpc(view, methodName, parameters);
                    break;
                case RpcTarget.AllViaServer:
                    if (offlineMode) ExecuteRpc(view, methodName, parameters);
                    else
                    {
                        object[] sent = (object[])Wire(parameters);
                        Later(() => { if (view) ExecuteRpc(view, methodName, sent); });
                    }
                    break;
            }
        }

        // Calls the [PunRPC] methods of that name on the view's GameObject, adding a PhotonMessageInfo where the method takes one.
        private static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
        {
            object[] args = parameters ?? new object[0];
            bool named = false, called = false;
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo method in PunRPC.MethodsOf(behaviour.GetType()))
                {
                    if (method.Name != methodName) continue;
                    named = true;
                    ParameterInfo[] ps = method.GetParameters();
                    object[] call = null;
                    if (ps.Length == args.Length && ArgumentsFit(ps, args)) call = args;
                    else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && ArgumentsFit(ps, args))
                    {
                        call = new object[ps.Length];
                        args.CopyTo(call, 0);
                        call[args.Length] = new PhotonMessageInfo(LocalPlayer);
                    }
                    if (call == null) continue;
                    called = true;
                    try { method.Invoke(behaviour, call); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            if (called) return;
            string types = string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.GetType().Name));
            if (named) Debug.LogError("PhotonView with ID " + view.ViewID + " has no (non-static) method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
            else Debug.LogError("RPC method '" + methodName + "(" + types + ")' not found on object with PhotonView " + view.ViewID + ". Implement as non-static. Apply [PunRPC]. Components on children are not found.");
        }

        private static bool ArgumentsFit(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < args.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            RaiseEventOptions options = raiseEventOptions ?? new RaiseEventOptions();
            if (offlineMode)
            {
                if (options.Receivers != ReceiverGroup.Others) NetworkingClient.Deliver(new EventData(eventCode, eventContent, LocalPlayer.ActorNumber));
                return true;
            }
            if (!InRoom || eventCode >= 200)
            {
                Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room and the eventCode < 200 (0..199).");
                return false;
            }
            bool reachesLocal = options.TargetActors != null
                ? Array.IndexOf(options.TargetActors, LocalPlayer.ActorNumber) >= 0
                : options.Receivers == ReceiverGroup.All || options.Receivers == ReceiverGroup.MasterClient && IsMasterClient;
            if (reachesLocal)
            {
                EventData eventData = new EventData(eventCode, Wire(eventContent), LocalPlayer.ActorNumber);
                LoadBalancingClient client = NetworkingClient;
                Later(() => client.Deliver(eventData));
            }
            return true;
        }

        // ---------------- what crosses the wire ----------------
        // A value as the other side reads it: a copy, with enums turned into their underlying number.
        internal static object Wire(object value)
        {
            if (value is Enum) return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            if (value is object[] array) return Array.ConvertAll(array, Wire);
            if (value is Hashtable table)
            {
                Hashtable copy = new Hashtable();
                foreach (KeyValuePair<object, object> entry in table) copy[Wire(entry.Key)] = Wire(entry.Value);
                return copy;
            }
            return value;
        }

        // Custom properties as Photon takes them: string keys only, copied (and sent over the wire where online).
        internal static Hashtable Properties(Hashtable source, bool wire)
        {
            Hashtable copy = new Hashtable();
            if (source == null) return copy;
            foreach (KeyValuePair<object, object> entry in source)
                if (entry.Key is string) copy[entry.Key] = wire ? Wire(entry.Value) : entry.Value;
            return copy;
        }

        // ---------------- callbacks and the server's answers ----------------
        internal static void AddCallbackTarget(MonoBehaviourPunCallbacks target) { if (!callbackTargets.Contains(target)) callbackTargets.Add(target); }
        internal static void RemoveCallbackTarget(MonoBehaviourPunCallbacks target) { callbackTargets.Remove(target); }

        internal static void Raise(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in callbackTargets.ToArray())
            {
                if (!callbackTargets.Contains(target)) continue;
                try { callback(target); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Queues an answer of the server; it arrives on the next frame (or later, while the message queue is paused).
        internal static void Later(Action answer)
        {
            if (handler == null)
            {
                GameObject go = new GameObject("PhotonMono");
                handler = go.AddComponent<PhotonHandler>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            incoming.Add((Time.frameCount + 1, answer));
        }

        internal static void DispatchIncoming()
        {
            while (IsMessageQueueRunning && incoming.Count > 0 && incoming[0].frame <= Time.frameCount)
            {
                Action answer = incoming[0].answer;
                incoming.RemoveAt(0);
                answer();
            }
        }

        // Forgets the connection, the server's rooms and the callback targets (the engine's Reset, between tests).
        internal static void Reset()
        {
            link = Link.Disconnected;
            offlineMode = false;
            room = null;
            lastViewSubId = 0;
            handler = null;
            serverRooms.Clear();
            incoming.Clear();
            callbackTargets.Clear();
            NetworkingClient = new LoadBalancingClient();
            PhotonServerSettings = ScriptableObject.CreateInstance<ServerSettings>();
            LocalPlayer = new Player(-1);
            IsMessageQueueRunning = true;
            AutomaticallySyncScene = false;
            KeepAliveInBackground = 60f;
        }
    }

    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
    }

    // The hidden object that lets the server's answers in, once a frame (PUN's PhotonHandler on "PhotonMono").
    internal sealed class PhotonHandler : MonoBehaviour
    {
        private void Update() { PhotonNetwork.DispatchIncoming(); }
    }
}
