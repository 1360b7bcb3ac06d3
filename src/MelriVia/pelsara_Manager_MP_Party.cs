/*
 * Keeps a table of the multiplayer parties found among 32 online player slots. Received_Party_ID
 * and Notifty_Remote_Players_Of_Party_ID write the local player's party ID into that player's
 * online slot and then send it over the network. Set_Party_Member_Counts rebuilds the static
 * parties table from every slot, counting members for each party ID, and orders the filled entries
 * by count, largest first. Awake must run before counting, because it creates the 32 records the
 * counting loop reads.
 */
using UnityEngine;
using UI;

namespace MelriVia {
    public class pelsara_Manager_MP_Party : MonoBehaviour {
        static public pelsara_Manager_MP_Party instance = null;

        public class party_record {
            public int count = 0;
            public int partyID = -1;
        }

        static public int numParties = 0;
        /// <summary>
        /// Only the first numParties entries hold live parties after a rebuild; unused entries keep
        /// partyID -1.
        /// </summary>
        static public party_record[] parties = new party_record[32];

        private void Awake() {
            instance = this;

            for (int i = 0; i < 32; i++) {
                parties[i] = new party_record();
            }
        }

        public void Received_Party_ID(int newPartyID) {
            pelsara_MP.localPlayerPartyID = newPartyID;
            pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].partyID = newPartyID;

            pelsara_MP_Networking.instance.Send_Message_Receive_Player_Party_ID();
        }

        public void Notifty_Remote_Players_Of_Party_ID() {
            pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].partyID = pelsara_MP.localPlayerPartyID;

            pelsara_MP_Networking.instance.Send_Message_Receive_Player_Party_ID();
        }

        public string Get_Room_With_Vacant_Spots(byte numSpotsNeeded, pelsara_MP.Room_Grouping desiredGroup) {
            string result = pelsara_MP_Strings.emptyString;

            return result;
        }

        public void Set_Party_Member_Counts() {
            bool partyExists;
            int i, j;
            int swapCount = 0;

            numParties = 0;

            i = 0;
            while (i < 32) {
                parties[i].partyID = -1;
                i++;
            }

            i = 0;
            while ( i < 32) {
                // A negative partyID means the player is in no party and is skipped.
                if (pelsara_MP_Networked_Player.onlinePlayers[i].partyID >= 0) {
                    partyExists = false;

                    j = 0;
                    while (j < 32) {
                        if (parties[j].partyID == pelsara_MP_Networked_Player.onlinePlayers[i].partyID) {
                            partyExists = true;
                            parties[j].count++;
                            break;
                        }

                        j++;
                    }

                    // Entries fill in order, so a new party lands at index numParties. Players
                    // with IDs 5, 5, 9 give parties[0] = {5, 2}, parties[1] = {9, 1} and
                    // numParties = 2.
                    if (!partyExists) {
                        j = 0;
                        while (j < 32) {
                            if (parties[j].partyID < 0) {
                                numParties++;

                                parties[j].partyID = pelsara_MP_Networked_Player.onlinePlayers[i].partyID;
                                parties[j].count = 1;

                                break;
                            }

                            j++;
                        }
                    }
                }

                i++;
            }

            //Sort parties array for the highest count to be first
            partyExists = true;
            // A bubble sort over adjacent pairs; partyExists is reused as the swapped-this-pass
            // flag, and swapCount stops it after 99 passes.
            while (partyExists && ++swapCount < 100) {
                partyExists = false;

                i = 0;
                j = 1;
                while (j <  numParties) {
                    // The strict comparison keeps parties with equal counts in the order they were
                    // first seen.
                    if (parties[i].count < parties[j].count) {
                        partyExists = true;
                        party_record hold = parties[i];
                        parties[i] = parties[j];
                        parties[j] = hold;
                    }

                    i++;
                    j = i + 1;
                }
            }
        }
    }
}
