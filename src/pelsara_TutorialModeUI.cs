/*
 * Drives a tutorial overlay that other code reaches through a static instance, set in Awake and
 * cleared in OnDestroy. ShowInstructions turns the instruction panel on and fills its text, and
 * HideInstructions turns it off. DisplayNotice sets a message and runs a coroutine that grows and
 * fades the notice in, holds it, then shrinks and fades it out, timed in real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class pelsara_TutorialModeUI : MonoBehaviour
{
    public static pelsara_TutorialModeUI instance;

    public Text score;

    public Text msg;

    public Text use;

    public float MessageTimerDuration = 2.5f;

    public Image buttonReq;

    public Text instructionText;

    public GameObject instructionCanvas;

    public CanvasGroup noticeCanvasGroup;

    Transform noticeTransform;

    Animation anim;

    void Awake()
    {
        // Whichever instance runs Awake last becomes the shared instance.
        instance = this;
        // Cached because the notice coroutine rescales it every frame; noticeCanvasGroup must
        // already be assigned when Awake runs.
        noticeTransform = noticeCanvasGroup.transform;
    }
    void Start()
    { 

        use.gameObject.SetActive(true);
        instructionCanvas.SetActive(false);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void OnEnable()
    {
        use.gameObject.SetActive(true);
        instructionCanvas.SetActive(false);
    }

    #region Notices

    /// <summary>
    /// Displays a notice message.
    /// </summary>
    /// <param name="text"></param>
    public void DisplayNotice(string text)
    {
        msg.text = text;
        // Each call starts its own coroutine, and any earlier one keeps running alongside it.
        StartCoroutine(Show_Notice());
    }

    public void ShowInstructions(string instruction, int buttonRequired)
    {
        instructionCanvas.SetActive(true);

        instructionText.text = instruction;

        // Codes 0 to 6 each pick a hint line, and any other code clears the hint.
        switch (buttonRequired)
        {
            case 0:
                use.text = "Use the switch view button";
                break;
            case 1:
                use.text = "Use the increase throttle button";
                break;
            case 2:
                use.text = "Use the right stick";
                break;
            case 3:
                use.text = "Use the left stick";
                break;
            case 4:
                use.text = "Use the right stick";
                break;
            case 5:
                use.text = "Use the lower flaps button";
                break;
            case 6:
                use.text = "Use the decrease throttle button";
                break;
            default:
                use.text = "";
                break;
        }

        SetButtonIcon(buttonRequired);
    }

    void SetButtonIcon(int buttonRequired)
    {
        switch (buttonRequired)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            default:
                break;
        }
    }

    public void HideInstructions()
    {
        instructionCanvas.SetActive(false);

    }

    IEnumerator Show_Notice()
    {
        float adjustmentRTSST = 0.25f;

        // Real time keeps the animation running even when Time.timeScale is 0.
        float realTimeSinceStartup = Time.realtimeSinceStartup;
        while ((adjustmentRTSST = Time.realtimeSinceStartup - realTimeSinceStartup) < 0.25f)
        {
            // Elapsed time becomes a 0 to 1 fraction, so 0.1 s in gives alpha and scale 0.4.
            adjustmentRTSST = adjustmentRTSST / 0.25f;

            noticeCanvasGroup.alpha = adjustmentRTSST;
            noticeTransform.localScale = Vector3.one * adjustmentRTSST;

            yield return null;
        }

        // The loop exits with the last frame's value still below 1, so it is set to full here.
        noticeCanvasGroup.alpha = 1.0f;
        noticeTransform.localScale = Vector3.one;

        realTimeSinceStartup = Time.realtimeSinceStartup;
        // The notice holds at full size for MessageTimerDuration seconds, 2.5 by default.
        while ((adjustmentRTSST = Time.realtimeSinceStartup - realTimeSinceStartup) < MessageTimerDuration)
        {
            yield return null;
        }

        // This holds the end time, so the time left divided by 0.25 counts from 1 down to 0; 0.05
        // s left gives 0.2.
        realTimeSinceStartup = Time.realtimeSinceStartup + 0.25f;
        while ((adjustmentRTSST = realTimeSinceStartup - Time.realtimeSinceStartup) > 0)
        {
            adjustmentRTSST = adjustmentRTSST / 0.25f;

            noticeCanvasGroup.alpha = adjustmentRTSST;
            noticeTransform.localScale = Vector3.one * adjustmentRTSST;

            yield return null;
        }

        // The notice ends fully transparent and at zero scale.
        noticeCanvasGroup.alpha = 0;
        noticeTransform.localScale = Vector3.zero;
    }

    #endregion
}
