using UnityEngine;
using TMPro;

/* Class is used to draw permanent on screen text e.g. for when using Photon PUN pickup object */
public class pelsara_InGameText_Permanent : MonoBehaviour
{
    public TextMeshPro mainObject;

    public void Set_Text(string newText)
    {
        if (mainObject == null) { return; }

        mainObject.text = newText;
    }

    public void Set_Color(Color newColor)
    {
        if (mainObject == null) { return; }

        mainObject.color = newColor;
    }
}
