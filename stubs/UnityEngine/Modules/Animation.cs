// Stand-in for UnityEngine's animation components (Animation, Animator, Avatar): nothing moves; they keep what they were told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public class Animator : Behaviour
    {
        private readonly HashSet<int> triggers = new HashSet<int>();

        // Unity hashes parameter and state names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(int id) { triggers.Add(id); }
    }

    public sealed class Avatar : Object
    {
        private Avatar() { }
    }
}
