using UnityEngine;

namespace MelriVia
{
    /// <summary>
    /// Handles behavior of chat indicators on the left side of the screen.
    /// </summary>
    public class pelsara_Chat_Indicator : MonoBehaviour
    {
        //Variables:

        //Components:
        public RectTransform rectTransform; //The UI element transform.
        public UnityEngine.UI.Text nameObject; //The text object referencing a player's name.
        public UnityEngine.UI.Image platformIndicator; //The image object displaying a player's platform.

        [System.NonSerialized] public bool active = false; //Whether the player is currently being rendered.
    }
}
