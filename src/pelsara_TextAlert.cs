/*
 * Spawns short-lived text labels at the screen position of a world point, parented under the
 * registered instance's transform. Both SpawnText overloads project the point through the current
 * camera, set the label text (and, in the second, its colour), and destroy the label after three
 * seconds. Nothing is spawned when there is no current camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class pelsara_TextAlert : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static SpawnText methods read the prefab and
    /// parent from it.
    /// </summary>
    private static pelsara_TextAlert instance;

    public GameObject prefab;
    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static void SpawnText(Vector3 worldPos, string text)
    {
        Camera cam = pelsara_Camera_Controller.GetCurrentCamera();
        if (cam == null) return;
        GameObject newText = Instantiate(instance.prefab, cam.WorldToScreenPoint(worldPos), Quaternion.identity, instance.transform);
        newText.GetComponentInChildren<Text>().text = text;
        Destroy(newText,3f);

    }
    public static void SpawnText(Vector3 worldPos, string text, Color color)
    {
        Camera cam = pelsara_Camera_Controller.GetCurrentCamera();
        if (cam == null) return;
        GameObject newText = Instantiate(instance.prefab, cam.WorldToScreenPoint(worldPos), Quaternion.identity, instance.transform);
        Text newTextText = newText.GetComponentInChildren<Text>();
        newTextText.text = text;
        newTextText.color = color;
        Destroy(newText, 3f);
    }
}
