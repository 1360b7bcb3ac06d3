/*
 * Writes to the Unity console, with the header wrapped in teal rich-text colour tags.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Debug : MonoBehaviour
    {
        static string headerStart = "<color=teal>", headerEnd = "</color> ";

        public static void Log(string header, string message)
        {
            Debug.Log(headerStart + header + headerEnd + message);
        }
    }
}
