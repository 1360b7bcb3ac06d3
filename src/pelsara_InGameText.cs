/*
 * Floating world-space text that turns to face the main camera, drifts upward at velocity units
 * per second, and destroys its object once duration seconds have passed.
 */
using UnityEngine;
using TMPro;

public class pelsara_InGameText : MonoBehaviour
{
    public float duration = 0.5f;
    public float velocity = 2f;

    public TextMeshPro mainObject;

    void Start()
    {
        transform.forward = Camera.main.transform.forward;
    }

    void Set_Text(string newText)
    {
        if (mainObject == null)
            return;

        mainObject.text = newText;
    }

    void Update()
    {
        // A duration that starts at zero or less never counts down, so the text stays.
        if (duration > 0)
        {
            if ((duration -= Time.deltaTime) <= 0f)
                Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (Camera.main == null)
            return;

        transform.Translate(0f, velocity * Time.deltaTime, 0f);
        transform.forward = Camera.main.transform.forward;
    }
}
