using UnityEngine;

public class pelsara_MP_UI_Chat_Box : MonoBehaviour
{
    // True while the chat box is open, so other input (camera drag) leaves the mouse to it
    public static bool windowActive;

    private void OnEnable()
    {
        windowActive = true;
    }

    private void OnDisable()
    {
        windowActive = false;
    }
}
