/*
 * Shows timed pop-up notices and the end-of-round stats panel on a canvas rendered by the player's
 * UI camera. A static instance gives other code access. DisplayNotice starts a coroutine that
 * scales and fades the notice in, holds it for MessageTimerDuration seconds and fades it out.
 * FinalRoundPopup and FinalRoundPopdown play the panel animations. Set_Panel_Items_Status switches
 * the panel's raycast blocking, button collider and VR input script as one.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using MelriVia;


public class pelsara_GenericUI : MonoBehaviour
{
    public static pelsara_GenericUI instance;

    Transform noticeTransform;

    Animation anim;

    public float MessageTimerDuration = 2.5f;

    public Canvas mainCanvas;

    public GameObject roundOverScreen;

    public Text timer;
    public Text score;
    public Text msg;
    public Text statsLabel;
    public Text stats;

    public CanvasGroup noticeCanvasGroup;
    public CanvasGroup roundOverCanvasGroup;

    public pelsara_UI_Panel_Input_VR inputScript;


    public Collider buttonCollider;

    public pelsara_Data_Icon_UI[] platformIconsBack;
    public pelsara_Data_Icon_UI platformIconsBackDeafult;
    public Image imageBack;

    /// <summary>
    /// Set by Handle_Button_Close and reset by both popup methods; this class never reads it
    /// itself.
    /// </summary>
    [System.NonSerialized] public bool needToClose = false;


    void Awake()
    {
        anim = GetComponent<Animation>();

        instance = this;

        noticeTransform = noticeCanvasGroup.transform;

        noticeCanvasGroup.alpha = 0f;

        // The panel starts non-interactive until FinalRoundPopup.
        Set_Panel_Items_Status(false);

        noticeTransform.localScale = Vector3.zero;
    }


    void Start()
    {
        Update_Sprites_For_Platform();
        if (pelsara_MainPlayer.instance != null)
        {
            // Without a main player, the canvas keeps the camera it was given in the inspector.
            mainCanvas.worldCamera = pelsara_MainPlayer.instance.uiCamera;
        }
    }


    void OnDestroy()
    {
        instance = null;
    }


    public void DisplayNotice(string text)
    {
        msg.text = text;

        StartCoroutine(Show_Notice());
    }


    public void HideNotice()
    {
        roundOverScreen.SetActive(false);
    }


    /// <summary>
    /// Same timing pattern as pelsara_Canvas_Positioner.Show_Notice, but on a CanvasGroup and with
    /// a hold of MessageTimerDuration. Real time keeps it moving while timeScale is 0.
    /// </summary>
    IEnumerator Show_Notice()
    {
        float time;
        float timer = Time.realtimeSinceStartup;

        while ((time = Time.realtimeSinceStartup - timer) < 0.25f)
        {
            time /= 0.25f;
            noticeCanvasGroup.alpha = time;
            noticeTransform.localScale = new Vector3(time, time, time);

            yield return null;
        }

        noticeCanvasGroup.alpha = 1f;
        noticeTransform.localScale = new Vector3(1f, 1f, 1f);

        timer = Time.realtimeSinceStartup;

        while ((time = Time.realtimeSinceStartup - timer) < MessageTimerDuration)
        {
            yield return null;
        }

        timer = Time.realtimeSinceStartup + 0.25f;

        while ((time = (timer - Time.realtimeSinceStartup)) > 0f)
        {
            time /= 0.25f;

            noticeCanvasGroup.alpha = time;
            noticeTransform.localScale = new Vector3(time, time, time);

            yield return null;
        }

        noticeCanvasGroup.alpha = 0f;

        noticeTransform.localScale = new Vector3(0f, 0f, 0f);
    }


    public void FinalRoundPopup(string statsLabels, string statsResults)
    {
        // Calls pelsara_UI.Show_Mouse before the panel opens.
        pelsara_UI.instance.Show_Mouse();

        needToClose = false;

        roundOverScreen.SetActive(true);


        statsLabel.text = statsLabels;
        stats.text = statsResults;

        Set_Panel_Items_Status(true);


        anim.Play("FinalPopup");
    }


    public void FinalRoundPopdown()
    {
        needToClose = false;


        Set_Panel_Items_Status(false);


        anim.Play("FinalPopdown");
    }


    /// <summary>
    /// Turns off the panel's input at once, and leaves the actual closing to whatever code reads
    /// needToClose.
    /// </summary>
    public void Handle_Button_Close()
    {
        needToClose = true;


        Set_Panel_Items_Status(false);


        pelsara_UI.instance.Play_Button_Sound();
    }


    void Set_Panel_Items_Status(bool isActive)
    {
        roundOverCanvasGroup.blocksRaycasts = isActive;

        buttonCollider.enabled = isActive;

        inputScript.enabled = isActive;
    }


    public void Update_Sprites_For_Platform()
    {
        // The default sprite applies when no entry matches the current platform; otherwise the
        // first matching entry wins.
        imageBack.sprite = platformIconsBackDeafult.mainSprite;

        for (int i = 0; i < platformIconsBack.Length; i++)
        {
            if (platformIconsBack[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
            {
                imageBack.sprite = platformIconsBack[i].mainSprite;

                break;
            }
        }
    }
}
