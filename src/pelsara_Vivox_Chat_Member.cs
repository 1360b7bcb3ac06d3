/*
 * Wraps one voice-chat participant and links it to a networked player. Setup_Member reads a
 * network ID from the account name, finds that ID's slot in the online player list and applies the
 * current mute state. When a slot is found, it also forwards speech-detection changes for that
 * slot. Muting the local user mutes the input device, while muting anyone else sets their local
 * mute flag.
 */
using UnityEngine;
using VivoxUnity;
using MelriVia;

public class pelsara_Vivox_Chat_Member : MonoBehaviour
{
    public IParticipant Participant;

    [System.NonSerialized]
    public bool isMuted, isSpeaking;

    [System.NonSerialized]
    public int networkID;

    [System.NonSerialized]
    public int onlineIndex;

    [System.NonSerialized]
    public string playerName;

    char[] charSeparators = new char[] { '_' };
    string[] str1;

    

    public void Setup_Member (IParticipant participant)
    {
        Participant = participant;
        networkID = -1;
        onlineIndex = -1;
        isSpeaking = false;
        try
        {
            // An account name such as "12_abc" yields "12". A non-numeric prefix makes int.Parse
            // throw, and the empty catch swallows it, so both IDs stay at -1.
            str1 = participant.Account.Name.Split(charSeparators);

            if (str1 != null && str1.Length > 0)
                Set_NetworkID(int.Parse(str1[0]));
        }
        catch { }

        playerName = Participant.Account.DisplayName;

        Set_Mute_Status(participant.IsSelf ? VivoxVoiceManager.instance.AudioInputDevices.Muted : Participant.LocalMute);

        // Only a participant matched to an online slot gets the speech handler, because the
        // handler reports talking status by that onlineIndex.
        if (onlineIndex > -1)
        {
            Participant.PropertyChanged += (object obj, System.ComponentModel.PropertyChangedEventArgs args) =>
            {
                switch (args.PropertyName)
                {
                    case "SpeechDetected":
                        isSpeaking = participant.SpeechDetected;
                        pelsara_MP_Networked_Player.Set_Player_Talking_Status(onlineIndex, isSpeaking);
                        break;
                    default:
                        break;
                }
            };
        }
    }

    public void Set_Mute_Status(bool isNowMuted)
    {
        if (this.Participant.IsSelf)
            VivoxVoiceManager.instance.AudioInputDevices.Muted = isNowMuted;
        else
            this.Participant.LocalMute = isNowMuted;

        isMuted = isNowMuted;
    }

    public void Set_NetworkID(int networkingIndentifier)
    {
        networkID = networkingIndentifier;

        // Takes the first slot whose networkID matches. If no slot matches, onlineIndex keeps its
        // previous value.
        for (int i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length; i++)
        {
            if (pelsara_MP_Networked_Player.onlinePlayers[i].networkID == networkingIndentifier)
            {
                onlineIndex = i;
                break;
            }
        }
    }
}
