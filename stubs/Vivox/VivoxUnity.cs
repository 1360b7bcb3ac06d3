// Stand-in for the Vivox Unity SDK's types (VivoxUnity): accounts, channels, participants and audio devices of the local voice session.
using System.ComponentModel;

namespace VivoxUnity
{
    public enum ChannelType { NonPositional }

    public class Channel3DProperties
    {
    }

    public class AccountId
    {
        internal AccountId(string name, string displayName) { Name = name; DisplayName = displayName; }
        public string Name { get; }
        public string DisplayName { get; }
    }

    public class ChannelId
    {
        private readonly string name;

        internal ChannelId(string name) { this.name = name; }
        public override bool Equals(object obj) { return obj is ChannelId other && other.name == name; }
        public override int GetHashCode() { return name.GetHashCode(); }
        public override string ToString() { return name; }
    }

    public interface IAudioDevices
    {
        bool Muted { get; set; }
    }

    public interface IParticipant : INotifyPropertyChanged
    {
        AccountId Account { get; }
        bool IsSelf { get; }
        bool LocalMute { get; set; }
        bool SpeechDetected { get; }
    }

    internal sealed class AudioDevices : IAudioDevices
    {
        public bool Muted { get; set; }
    }

    internal sealed class Participant : IParticipant
    {
        private bool localMute;

        internal Participant(AccountId account, bool isSelf) { Account = account; IsSelf = isSelf; }

        public event PropertyChangedEventHandler PropertyChanged;
        public AccountId Account { get; }
        public bool IsSelf { get; }
        /// <summary>
        /// Never set here, so it always reads false; in Vivox it follows whether the participant is
        /// speaking and raises PropertyChanged when it changes.
        /// </summary>
        public bool SpeechDetected { get; }

        public bool LocalMute
        {
            get { return localMute; }
            set
            {
                if (localMute == value) return;
                localMute = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LocalMute)));
            }
        }
    }
}

namespace Vivox
{
    internal static class NamespaceMarker { }
}
