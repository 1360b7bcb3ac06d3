using UnityEngine;

// A 3-D helper (arrow / label) kept at the chopper view's camera spot and turned toward the main camera
public class PELSARA_UI_MouseOverHelper : MonoBehaviour
{
    public Transform helperTransform;
    public Vector3 offset;
    public bool forceRot;   // while set, the chopper camera holds its rotation and keeps the mouse drag for later

    public void Update3DHelper()
    {
        if (helperTransform == null || Camera.main == null)
            return;

        Vector3 toHelper = helperTransform.position - Camera.main.transform.position;
        if (toHelper != Vector3.zero)
            helperTransform.rotation = Quaternion.LookRotation(toHelper, Vector3.up);
    }

    public void Update3DHupdatePos(Vector3 position)
    {
        if (helperTransform != null)
            helperTransform.position = position + offset;
    }
}
