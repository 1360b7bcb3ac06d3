// Stand-in for VivoxVoiceManager, the game's copy of the Vivox sample manager: login and channel joins succeed locally, and each channel's roster holds the local user.
// Each login, channel join, channel leave and logout is logged ("VivoxVoice: ..."), as the sample logs its session changes.
using System.Collections.Generic;
using UnityEngine;
using VivoxUnity;

public class VivoxVoiceManager : MonoBehaviour
{
    public enum ChatCapability { AudioOnly }

    public delegate void ParticipantStatusChangedHandler(string username, ChannelId channel, IParticipant participant);
    public delegate void ChannelDisconnectedHandler(ChannelId channel);
    public delegate void LoginStatusChangedHandler();

    public event ParticipantStatusChangedHandler OnParticipantAddedEvent;
    public event ParticipantStatusChangedHandler OnParticipantRemovedEvent;
    public event ChannelDisconnectedHandler OnChannelDisconnectedEvent;
    public event LoginStatusChangedHandler OnUserLoggedInEvent;
    public event LoginStatusChangedHandler OnUserLoggedOutEvent;

    private static VivoxVoiceManager current;

    private readonly IAudioDevices inputDevices = new AudioDevices();
    private readonly IAudioDevices outputDevices = new AudioDevices();
    private readonly Dictionary<ChannelId, IParticipant> joinedChannels = new Dictionary<ChannelId, IParticipant>();
    private AccountId account;

    public static VivoxVoiceManager instance
    {
        get
        {
            if (current == null) current = FindObjectOfType<VivoxVoiceManager>();
            if (current == null)
            {
                GameObject go = new GameObject("VivoxVoiceManager");
                DontDestroyOnLoad(go);
                current = go.AddComponent<VivoxVoiceManager>();
            }
            return current;
        }
    }

    public IAudioDevices AudioInputDevices { get { return inputDevices; } }
    public IAudioDevices AudioOutputDevices { get { return outputDevices; } }

    private void Awake()
    {
        if (current == null) current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Login(string displayName, string userName)
    {
        account = new AccountId(userName, displayName);
        VivoxLog("Logged in as " + userName + " (" + displayName + ")");
        OnUserLoggedInEvent?.Invoke();
    }

    public void Logout()
    {
        if (account == null) return;
        DisconnectAllChannels();
        VivoxLog("Logged out " + account.Name);
        account = null;
        OnUserLoggedOutEvent?.Invoke();
    }

    public void JoinChannel(string channelName, ChannelType channelType, ChatCapability chatCapability, Channel3DProperties properties = null)
    {
        if (account == null)
        {
            Debug.LogError("Cannot join a channel when not logged in.");
            return;
        }
        ChannelId channel = new ChannelId(channelName);
        if (joinedChannels.ContainsKey(channel)) return;
        IParticipant self = new Participant(account, true);
        joinedChannels[channel] = self;
        VivoxLog("Joined channel " + channelName);
        OnParticipantAddedEvent?.Invoke(account.Name, channel, self);
    }

    public void DisconnectAllChannels()
    {
        foreach (KeyValuePair<ChannelId, IParticipant> joined in new List<KeyValuePair<ChannelId, IParticipant>>(joinedChannels))
        {
            joinedChannels.Remove(joined.Key);
            VivoxLog("Left channel " + joined.Key);
            OnParticipantRemovedEvent?.Invoke(joined.Value.Account.Name, joined.Key, joined.Value);
            OnChannelDisconnectedEvent?.Invoke(joined.Key);
        }
    }

    public void Cross_Mute(AccountId accountId)
    {
        foreach (IParticipant participant in joinedChannels.Values)
            if (participant.Account.Name == accountId.Name) participant.LocalMute = true;
    }

    private void VivoxLog(string msg)
    {
        Debug.Log("VivoxVoice: " + msg);
    }
}
