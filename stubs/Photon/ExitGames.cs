// Stand-in for ExitGames.Client.Photon (the Photon client library): Hashtable, EventData, SendOptions and PhotonPeer's settings.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }

        // Photon's merge of changed properties: a null value removes the key.
        internal void MergeProperties(Hashtable changes)
        {
            foreach (KeyValuePair<object, object> entry in changes)
            {
                if (entry.Value == null) Remove(entry.Key);
                else base[entry.Key] = entry.Value;
            }
        }
    }

    public class EventData
    {
        public byte Code;
        public object CustomData { get; }
        public int Sender { get; }

        internal EventData(byte code, object customData, int sender)
        {
            Code = code;
            CustomData = customData;
            Sender = sender;
        }
    }

    public struct SendOptions
    {
        public bool Reliability;
        public byte Channel;
    }

    /// <summary>
    /// Only holds the two values; nothing here opens a connection, so neither setting changes any
    /// timing.
    /// </summary>
    public class PhotonPeer
    {
        public byte ChannelCount { get; set; } = 2;
        public int DisconnectTimeout { get; set; } = 10000;
    }
}
