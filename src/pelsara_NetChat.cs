/*
 * Tracks voice chat members for a native NetChat library in fifteen slots, each holding an online
 * player index, or -1 when free. Joining a room, unless chat restrictions are in effect, marks
 * chat active and clears every slot. Removing or muting a player finds that player's slot by
 * linear search. Once chatInitCompleted is set, the change is forwarded to the native library with
 * the online index as the member id. Muting the local player goes to SetGlobalMute instead.
 */
using UnityEngine;

using MelriVia;
using System;
using System.Runtime.InteropServices;


using Photon.Pun;

public class pelsara_NetChat : MelriVia.pelsara_Manager_MP_Chat
{
    public float timeBetweenStatusUpdate = 0.5f;

    

    private bool coRoutineRunning = false;
    private bool chatInitCompleted = false;
    private float nextCheckTime = 0.0f;
    

    
    

    /// <summary>
    /// Sized to match the fifteen chat slots.
    /// </summary>
    ushort[] onlinePlayerIndexWhoAreTalking = new ushort[15];








    /// <summary>
    /// Native entry points are resolved from the NetChat library on first call, which throws
    /// DllNotFoundException if the library cannot be loaded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern int InitialiseNetChat(int userId, int deviceInId, int deviceOutId);
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern int UpdateNetChatMember(System.UInt16 roomMemberId, System.UInt64 accountId, bool addMember);
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern void RemoveAllNetChatMembers();

    /// <summary>
    /// The array is marshaled in and out with its length taken from nMaxTalkingMembers
    /// (SizeParamIndex 1), so the buffer passed must hold at least that many entries.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern int GetMembersTalking([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 1), In, Out] System.UInt16[] pTalkingMembers, int nMaxTalkingMembers);

    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern void MuteNetChatMember(System.UInt16 member, bool mute);
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern void GlobalMuteChat(bool mute);
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern void GlobalDisableMic(bool mute);
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern int TerminateNetChat();
    [System.Runtime.InteropServices.DllImport("NetChat")]
    private static extern bool GetSelfTalking();

    Chat_Player[] chatMembers = new Chat_Player[15];

    /// <summary>
    /// Slots are structs, so they must be changed through chatMembers[i] directly; changing a local
    /// copy would leave the array unchanged.
    /// </summary>
    struct Chat_Player
    {
        public bool added;
        public int onlineIndex;

        
    }

    

    
    pelsara_MP_Networking     mainNetwork;

    Coroutine playerCoRoutine;



    protected override void Start()
    {
        base.Start();

        mainNetwork = pelsara_MP_Networking.instance;
    }

    

    void Update()
    {

    }



    public override void Start_Chat()
    {


        
    }



    public override void Room_Joined()
    {
        if (chatRestrictionsInEffect)
        {
            return;
        }

        Start_Chat();
        


        chatActive = true;

        nextCheckTime = 0.0f;

        Reset_Chat_Players();

    }

    public override void Scene_Manager_Ready(bool waitForTeam)
    {

    }

    

    public override void Need_To_Check_Players()
    {
        


    }

    
 
    public override void Player_Remove(int onlinePlayerIndex)
    {

        // Only the first matching slot is freed, and the native library is told only after
        // chatInitCompleted is set.
        for (int i = 0; i < 15; i++)
        {

            if (chatMembers[i].onlineIndex == onlinePlayerIndex)
            {

                chatMembers[i].onlineIndex = -1;
                pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;

   
                // The online index is the native room member id, passed alongside the player's
                // account id; false removes the member.
                if (chatInitCompleted) UpdateNetChatMember((ushort)onlinePlayerIndex, (ulong)pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].accountID_ul, false);
                break;
            }

        }





    }
    

    public override void Player_Set_Mute(int onlinePlayerIndex, bool isMuted)
    {
        // Mute changes made before initialisation are dropped, not queued.
        if (!chatInitCompleted) {

            return;

        }

        // set local player start state

        if (onlinePlayerIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex) {

            // Muting clears isTalking immediately; unmuting leaves it unchanged.
            if (isMuted) {

                pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;
    
            }

            // The local player is muted through SetGlobalMute rather than through a member slot.
            SetGlobalMute(isMuted);
            return;

        }

        for (int i = 0; i < 15; i++)
        {


            if (chatMembers[i].onlineIndex == onlinePlayerIndex)
            {

                if (isMuted)
                {

                    pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;
                    
                }
                

                // Players without a slot are ignored; otherwise the native call mutes or unmutes
                // them by online index.
                MuteNetChatMember((ushort)onlinePlayerIndex, isMuted);

                break;
            }
        }






    }



    public override void Room_Exited()
    {
        
    }



    public override void Close_Chat_Down()
    {



        



    }


    public override void New_Level_Starting()
    {
        base.New_Level_Starting();


        nextCheckTime = 0.0f;
        
    }



    public override void SetGlobalMute(bool isMuted)
    {

    }

    void Reset_Chat_Players()
    {

        for (int i = 0; i < 15; i++)
        {

            // -1 marks a free slot; without this, every slot's default onlineIndex of 0 would
            // match online player 0.
            chatMembers[i].onlineIndex = -1;


        }




    }

    /// <summary>
    /// Returns the slot holding onlinePlayerIndex, or -1 when none does; passing -1 returns the
    /// first free slot.
    /// </summary>
    int Get_Chat_Index(int onlinePlayerIndex)
    {

        for (int i = 0; i < 15; i++)
        {

            if (chatMembers[i].onlineIndex == onlinePlayerIndex)
            {

                return i;

            }


        }


        return -1;

    }

}
