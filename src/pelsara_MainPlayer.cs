/*
 * Shares cameras, root objects and a voice-over source through a static instance that is set on
 * Awake and cleared on destroy.
 */
using UnityEngine;

public class pelsara_MainPlayer : MonoBehaviour
{
    public static pelsara_MainPlayer instance;

    public Camera mainCamera;
    public Camera uiCamera;    

    public GameObject mainGameObject;
    public GameObject mainCameraRoot;
    public GameObject previewTexture;

    public AudioSource audioVoiceOver;

    private void Awake()
    {
        // When several objects awaken, the last one overwrites any earlier reference.
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
