/*
 * Shows one of three fixed warning strings (outside controller range, leaving controller range,
 * EMP hit) in a UI text together with its backing image, or hides both. A static reference set on
 * wake lets other code call it without a lookup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Canvas Text Notification shows and clears the warning messages about controller range and EMP hits.
/// </summary>
public class CanvasTextNotification : MonoBehaviour
{
    public static CanvasTextNotification instance;

    public Text mainText;

    public Image mainImage;

    string stringOutsideRange = "Outside of Controller Range!";

    string stringLeavingRange = "Leaving Controller Range!";

    string stringEMPBlast = "EMP Blast Hit!";

    private void Awake()
    {
        // The most recent instance to wake replaces any earlier one, and OnDestroy clears the
        // reference, so callers must handle null once this object is gone.
        instance = this;
        mainText.enabled = false;
        mainImage.enabled = false;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void ShowMessageOutOfBounds()
    {
        mainText.text = stringOutsideRange;
        mainText.enabled = true;
        mainImage.enabled = true;
    }

    public void ShowMessageLeavingControllerRange()
    {
        mainText.text = stringLeavingRange;
        mainText.enabled = true;
        mainImage.enabled = true;
    }

    /// <summary>
    /// Only visibility changes and the old string stays in mainText; the next Show call overwrites
    /// it before enabling.
    /// </summary>
    public void ClearMessage()
    {
        mainText.enabled = false;
        mainImage.enabled = false;
    }

    public void ShowMessageEMPDamage()
    {
        mainText.text = stringEMPBlast;
        mainText.enabled = true;
        mainImage.enabled = true;
    }

}
