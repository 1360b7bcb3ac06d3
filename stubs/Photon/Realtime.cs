// Stand-in for Photon.Realtime: players, rooms, room options, event options and the client that carries the events, as one local client sees them.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum DisconnectCause { DisconnectByClientLogic }
    public enum LobbyType : byte { Default = 0 }
    public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }
    public enum EventCaching : byte { DoNotCache = 0 }

    /// <summary>
    /// Photon's interface also has OnPlayerPropertiesUpdate; this one lacks it, so no player
    /// property change raises a callback.
    /// </summary>
    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    public class Player
    {
        internal Room room;

        internal Player(int actorNumber) { ActorNumber = actorNumber; }

        public int ActorNumber { get; internal set; }
        public string NickName { get; set; } = "";
        public Hashtable CustomProperties { get; } = new Hashtable();

        // Outside a room or offline the change is kept at once; in an online room it is kept when the server's answer comes back.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            if (room == null || room.offline)
            {
                CustomProperties.MergeProperties(PhotonNetwork.Properties(propertiesToSet, false));
                return true;
            }
            Hashtable sent = PhotonNetwork.Properties(propertiesToSet, true);
            PhotonNetwork.Later(() => CustomProperties.MergeProperties(sent));
            return true;
        }
    }

    public class RoomInfo
    {
        internal string name;
        internal byte maxPlayers;
        internal int playerCount;
        internal Hashtable customProperties;

        internal RoomInfo(string name, byte maxPlayers, int playerCount, Hashtable customProperties)
        {
            this.name = name;
            this.maxPlayers = maxPlayers;
            this.playerCount = playerCount;
            this.customProperties = customProperties;
        }

        public string Name { get { return name; } }
        public byte MaxPlayers { get { return maxPlayers; } }
        public int PlayerCount { get { return playerCount; } }
        public Hashtable CustomProperties { get { return customProperties; } }
        public bool RemovedFromList { get; internal set; }
    }

    public class Room : RoomInfo
    {
        internal readonly SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
        internal readonly string[] propertiesListedInLobby;
        internal readonly bool offline;
        internal bool isOpen;
        internal int masterClientId, nextActorNumber = 1;
        private bool isVisible;

        internal Room(string name, RoomOptions options, Hashtable customProperties, bool offline)
            : base(name, options.MaxPlayers, 0, customProperties)
        {
            isOpen = options.IsOpen;
            isVisible = options.IsVisible;
            propertiesListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
            this.offline = offline;
        }

        /// <summary>
        /// Setting this only flips the flag; in Photon an online room also sends the change to the
        /// server, which updates the lobby list.
        /// </summary>
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }

        // Offline the change and OnRoomPropertiesUpdate come at once; online both come with the server's broadcast of the change.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            if (offline)
            {
                Hashtable changed = PhotonNetwork.Properties(propertiesToSet, false);
                customProperties.MergeProperties(changed);
                PhotonNetwork.Raise(t => t.OnRoomPropertiesUpdate(changed));
                return true;
            }
            if (PhotonNetwork.CurrentRoom != this || !PhotonNetwork.InRoom) return false;
            Hashtable sent = PhotonNetwork.Properties(propertiesToSet, true);
            PhotonNetwork.Later(() =>
            {
                if (PhotonNetwork.CurrentRoom != this) return;
                customProperties.MergeProperties(sent);
                PhotonNetwork.Raise(t => t.OnRoomPropertiesUpdate(sent));
            });
            return true;
        }

        internal void Add(Player player)
        {
            player.ActorNumber = nextActorNumber++;
            player.room = this;
            players[player.ActorNumber] = player;
            playerCount = players.Count;
            if (masterClientId == 0) masterClientId = player.ActorNumber;
        }

        internal void Remove(Player player)
        {
            players.Remove(player.ActorNumber);
            playerCount = players.Count;
            player.room = null;
            player.ActorNumber = -1;
        }

        internal Player GetPlayer(int actorNumber)
        {
            return players.TryGetValue(actorNumber, out Player player) ? player : null;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public class TypedLobby
    {
        /// <summary>
        /// Both arguments are dropped; Photon's TypedLobby keeps them as Name and Type.
        /// </summary>
        public TypedLobby(string name, LobbyType type) { }
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public EventCaching CachingOption;
        public int[] TargetActors;
    }

    public class LoadBalancingPeer : PhotonPeer { }

    public class LoadBalancingClient
    {
        public LoadBalancingPeer LoadBalancingPeer { get; } = new LoadBalancingPeer();
        public event Action<EventData> EventReceived;

        internal void Deliver(EventData eventData)
        {
            if (EventReceived == null) return;
            foreach (Action<EventData> handler in EventReceived.GetInvocationList())
            {
                try { handler(eventData); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }

    public class AppSettings
    {
        public string AppVersion;
    }
}
