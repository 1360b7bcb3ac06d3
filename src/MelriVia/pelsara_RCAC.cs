/*
 * Holds the map list and 32 multiplayer player profiles, and relays plane events between players
 * over Photon. Each Send_ method puts the local player's online index in front of its values and
 * calls the matching rpc_ method on every other client through this object's PhotonView. Each
 * receiver then passes the event on to pelsara_RCAC_MP when an instance exists. The crown owner
 * travels as a network ID and becomes an online index on arrival; MP_Round_Ended clears it. Awake
 * must run before any send, because it sets instance, finds the view and fills the profiles.
 */
using UnityEngine;
using Photon.Pun;

namespace MelriVia
{
    //The game's own controller: the list of maps, the multiplayer profiles and the plane messages sent to the other players.
    public class pelsara_RCAC : MonoBehaviour
    {
        [System.Serializable]
        public class Map_Info
        {
            public int ID;
            public string sceneName;
            public int sceneIndex;
        }

        [System.Serializable]
        public class Data_MP_Player_Profile
        {
            public int[] awards = { -1, -1, -1, -1 };
            public int planeIndex;
            public int wins;
        }

        public static pelsara_RCAC instance;
        //the online index of the player holding the crown, -1 when nobody has it
        public static int championOnlineIndex = -1;

        public Map_Info[] maps;
        /// <summary>
        /// Unity does not serialize this field, so Awake starts from the initializer's 32 null
        /// entries and gives each one a fresh profile.
        /// </summary>
        [System.NonSerialized]
        public Data_MP_Player_Profile[] mpPlayerProfiles = new Data_MP_Player_Profile[32];

        private PhotonView view;

        private void Awake()
        {
            instance = this;
            // The view is null when the object has no PhotonView, and Send then quietly does
            // nothing.
            view = GetComponent<PhotonView>();
            for (int i = 0; i < mpPlayerProfiles.Length; i++)
                mpPlayerProfiles[i] = new Data_MP_Player_Profile();
        }

        #region Local events
        public static void Increment_KillStreak(int killStreak)
        {
            pelsara_Window_Killstreak.Killstreak_Achieved(killStreak);
        }

        public void Got_Promotion()
        {
            pelsara_Window_Promotion.Promoted();
        }

        public void MP_Round_Ended()
        {
            // This resets the crown locally only and sends nothing to the other players.
            championOnlineIndex = -1;
            pelsara_RCAC_MP.crownCanBeTaken = true;
        }
        #endregion

        #region Messages to the other players
        public void Send_EMP_Blast_Notice_To_Other_Players() { Send("rpc_EMP_Blast"); }
        public void Send_Message_Rear_Gunner_Active() { Send("rpc_Rear_Gunner_Status", true); }
        public void Send_Message_Rear_Gunner_InActive() { Send("rpc_Rear_Gunner_Status", false); }
        public void Send_Message_Rear_Gunner_Is_Targeting_Player(int onlineIndex) { Send("rpc_Rear_Gunner_Target", onlineIndex); }
        public void Send_Message_Smoke_Canister_Released() { Send("rpc_Smoke_Canister_Released"); }
        public void Send_Message_Rocket_Fired(Vector3 position, Vector3 forward) { Send("rpc_Rocket_Fired", position, forward); }
        public void Send_Message_Bomb_Dropped(Vector3 position, Vector3 forward) { Send("rpc_Bomb_Dropped", position, forward); }
        /// <summary>
        /// A network ID of -1 tells the others that nobody holds the crown. rpc_Crown_Owner then
        /// sets -1 without a player lookup.
        /// </summary>
        public void Send_Notice_Crown_Not_Active() { Send("rpc_Crown_Owner", -1); }
        public void Send_Remote_Player_Notice_They_Took_The_Crown(int networkID) { Send("rpc_Crown_Owner", networkID); }

        /// <summary>
        /// With local index 3, Send_Message_Rocket_Fired(p, f) sends {3, p, f}, and the others run
        /// rpc_Rocket_Fired(3, p, f). The values must match the receiver's parameters after its
        /// leading int.
        /// </summary>
        private void Send(string rpcName, params object[] values)
        {
            // Nothing is sent outside multiplayer. RpcTarget.Others also means the sender never
            // runs its own receiver.
            if (!pelsara_MP.mpActive || view == null)
                return;

            object[] args = new object[values.Length + 1];
            args[0] = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
            values.CopyTo(args, 1);
            view.RPC(rpcName, RpcTarget.Others, args);
        }
        #endregion

        #region Messages from the other players
        /// <summary>
        /// Every receiver drops the event when no pelsara_RCAC_MP instance exists.
        /// </summary>
        [PunRPC]
        private void rpc_EMP_Blast(int senderOnlineIndex)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Remote_Player_EMP_Blast(senderOnlineIndex);
        }

        [PunRPC]
        private void rpc_Rear_Gunner_Status(int senderOnlineIndex, bool isActive)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Enemy_Rear_Gunner_Status(senderOnlineIndex, isActive);
        }

        [PunRPC]
        private void rpc_Rear_Gunner_Target(int senderOnlineIndex, int targetOnlineIndex)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Enemy_Rear_Gunner_Target_Info(senderOnlineIndex, targetOnlineIndex);
        }

        [PunRPC]
        private void rpc_Smoke_Canister_Released(int senderOnlineIndex)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Remote_Player_Released_Smoke_Canister(senderOnlineIndex);
        }

        [PunRPC]
        private void rpc_Rocket_Fired(int senderOnlineIndex, Vector3 position, Vector3 forward)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Remote_Player_Fired_A_Rocket(senderOnlineIndex, position, forward);
        }

        [PunRPC]
        private void rpc_Bomb_Dropped(int senderOnlineIndex, Vector3 position, Vector3 forward)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Remote_Player_Dropped_A_Bomb(senderOnlineIndex, position, forward);
        }

        [PunRPC]
        private void rpc_Crown_Owner(int senderOnlineIndex, int newChampionNetworkID)
        {
            // The sender's index is not used here; the champion comes from the network ID. The Ace
            // window shows only when the lookup gives an index above -1.
            championOnlineIndex = newChampionNetworkID > -1 ? pelsara_MP_Networked_Player.Get_Player_Index(newChampionNetworkID) : -1;
            if (championOnlineIndex > -1) pelsara_Window_Ace.Show_Ace();
        }
        #endregion
    }
}
