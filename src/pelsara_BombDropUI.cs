/*
 * Drives the bomb-drop mode's world-space UI: a notice message and a round-over panel. The notice
 * scales and fades in, holds, then fades out. The round-over panel shows targets hit, score and
 * star progress. Awake registers the static instance and starts the notice hidden with the panel's
 * input off. Start picks the back-button sprite for the current platform and points the canvas at
 * the player's UI camera. Raycast blocking, the close button's collider and the VR input script
 * are always switched together. Handle_Button_Close raises the public needToClose flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MelriVia;

public class pelsara_BombDropUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this object wakes and after it
    /// is destroyed.
    /// </summary>
    public static pelsara_BombDropUI instance;

    public Canvas mainCanvas;
    public GameObject roundOverScreen;
    public MelriVia.pelsara_UI_Panel_Input_VR inputScript;
    public Text timer;
    public Text score;
    public Text msg;

    /// <summary>
    /// Cleared by both popup calls and set only by Handle_Button_Close.
    /// </summary>
    [System.NonSerialized]
    public bool needToClose;

    public Text stats;
    public Text statsLabel;
    public CanvasGroup noticeCanvasGroup;
    public CanvasGroup roundOverCanvasGroup;
    public Collider buttonCollider;

    /// <summary>
    /// Seconds the notice stays fully shown, in real time, between its 0.25 s fade in and 0.25 s
    /// fade out.
    /// </summary>
    public float MessageTimerDuration = 2.5f;

    //Allows to display the correct button prompts for the current platform.
    public pelsara_Data_Icon_UI[] platformIconsBack;
    public pelsara_Data_Icon_UI platformIconsBackDeafult;
    public Image imageBack;

    private Transform noticeTransform;
    private Animation anim;
	
	void Awake ()
	{
        anim = GetComponent<Animation>();

        instance = this;

        noticeTransform = noticeCanvasGroup.transform;
        // Starts at zero alpha and zero scale, the values Show_Notice grows from.
        noticeCanvasGroup.alpha = 0f;
        Set_Panel_Items_Status(false);
        noticeTransform.localScale = Vector3.zero;
	}

    void Start()
    {
        Update_Sprites_For_Platform();
        if (pelsara_MainPlayer.instance != null)
        {
            // Without a main player, the canvas keeps the camera assigned in the inspector.
            mainCanvas.worldCamera = pelsara_MainPlayer.instance.uiCamera;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Shows a hit notice with the given text and animates it in and out...
    /// </summary>
    public void DisplayNotice(string text)
    {
        noticeCanvasGroup.gameObject.SetActive(true);
        msg.text = text;
        // Each call starts another coroutine, so two quick calls animate the same alpha and scale
        // at once.
        StartCoroutine(Show_Notice());
    }

    /// <summary>
    /// Hides the hit notice and the round over screen...
    /// </summary>
    public void HideNotice()
    {
        noticeCanvasGroup.gameObject.SetActive(false);
        roundOverScreen.gameObject.SetActive(false);
    }

    IEnumerator Show_Notice()
    {
        float progress = 0.25f;
        // realtimeSinceStartup ignores Time.timeScale, so the notice still animates while the game
        // is paused.
        float timer = Time.realtimeSinceStartup;

        while ((progress = (Time.realtimeSinceStartup - timer)) < 0.25f)
        {
            // Turns elapsed time into 0..1. For example, 0.1 s in gives 0.4 alpha and 0.4 scale.
            progress /= 0.25f;
            noticeCanvasGroup.alpha = progress;
            noticeTransform.localScale = Vector3.one * progress;
            yield return null;
        }

        // The loop exits before reaching 1, so the end values are set exactly here.
        noticeCanvasGroup.alpha = 1f;
        noticeTransform.localScale = Vector3.one;

        timer = Time.realtimeSinceStartup;

        while ((progress = (Time.realtimeSinceStartup - timer)) < MessageTimerDuration)
        {
            yield return null;
        }

        // timer now marks the end of the fade out, so the remaining time divided by 0.25 counts
        // from 1 down to 0.
        timer = Time.realtimeSinceStartup + 0.25f;

        while ((progress = timer - Time.realtimeSinceStartup) > 0f)
        {
            progress /= 0.25f;
            noticeCanvasGroup.alpha = progress;
            noticeTransform.localScale = Vector3.one * progress;
            yield return null;
        }

        noticeCanvasGroup.alpha = 0f;
        noticeTransform.localScale = Vector3.zero;

    }

    public void FinalRoundPopup(int targets, int score)
    {
        needToClose = false;
        roundOverScreen.SetActive(true);
        // The fourth row appears only while a positive score is left to the next star. The labels
        // must line up row for row with the newline-separated values.
        if (pelsara_Stars.instance.scoreToNextStar > 0)
        {
            stats.text = targets.ToString() + "\n" + score.ToString() + "\n" + pelsara_Stars.instance.bombsStars.ToString() + "\n" + pelsara_Stars.instance.scoreToNextStar.ToString();
            statsLabel.text = "Targets Hit:\nFinal Score:\nStars:\nScore For Next Star:";
        }
        else
        {
            stats.text = targets.ToString() + "\n" + score.ToString() + "\n" + pelsara_Stars.instance.bombsStars.ToString();
            statsLabel.text = "Targets Hit:\nFinal Score:\nStars:";
        }
            
        anim.Play("FinalPopup");
        Set_Panel_Items_Status(true);
    }

    public void FinalRoundPopdown()
    {
        needToClose = false;
        anim.Play("FinalPopdown");
        Set_Panel_Items_Status(false);
    }

    public void Handle_Button_Close()
    {
        // Turns off the panel input at once, so the close button cannot fire again before anything
        // responds to needToClose.
        Set_Panel_Items_Status(false);
        needToClose = true;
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

        // Sets the default first, so platforms without a matching entry still get a sprite; the
        // first match wins.
        imageBack.sprite = platformIconsBackDeafult.mainSprite;
        for (int i = 0; i < platformIconsBack.Length; ++i)
        {
            if (platformIconsBack[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
            {
                imageBack.sprite = platformIconsBack[i].mainSprite;
                return;
            }
        }
    }

}
