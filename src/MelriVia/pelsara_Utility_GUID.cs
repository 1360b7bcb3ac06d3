/*
 * Component that only stores two Inspector-set strings; it has no behaviour.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Utility_GUID : MonoBehaviour
    {
        public string GUID_To_Find;
        public string Path;
    }
}
