/*
 * Runs the world-space UI for a balloon-popping round as a singleton panel. It holds the timer and
 * score text, shows a timed notice, and presents an end-of-round stats screen. Awake hides the
 * notice and turns off the round-over panel's input. FinalRoundPopup turns that input on and plays
 * an animation, and the close button or FinalRoundPopdown turns it off again.
 */
using MelriVia;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class pelsara_BallonPopUI : MonoBehaviour {
    #region VARIABLES
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before Awake or after destruction.
    /// </summary>
    public static pelsara_BallonPopUI instance;
    public float MessageTimerDuration = 2.5f;
    [Header("Canvas")]
    public Canvas mainCanvas;
    [SerializeField]
    private Text timer;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text msg;
    [NonSerialized]
    public bool needToClose;
    public GameObject roundOverScreen;
    public Text stats;
    public Text statsLabel;
    public CanvasGroup noticeCanvasGroup;
    public CanvasGroup roundOverCanvasGroup;
    public pelsara_UI_Panel_Input_VR inputScript;
    public Collider buttonCollider;
    public pelsara_Data_Icon_UI[] platformIconsBack;
    public pelsara_Data_Icon_UI platformIconsBackDeafult;
    public Image imageBack;
    private Transform noticeTransform;
    private Animation anim;
    #endregion
    #region CALLBACKS
    void Awake() {
        instance = this;
        anim = GetComponent<Animation>();
        // Needs noticeCanvasGroup assigned in the inspector, or Awake throws here.
        noticeTransform = noticeCanvasGroup.transform;
        noticeCanvasGroup.alpha = 0.0f;
        Set_Panel_Items_Status(false);
        noticeTransform.localScale = Vector3.zero;
    }

    void Start() {
        if (pelsara_MainPlayer.instance != null) {
            // If no main player exists at Start, the canvas keeps whatever camera it already had.
            mainCanvas.worldCamera = pelsara_MainPlayer.instance.uiCamera;
        }
    }

    void OnDestroy() {
        instance = null;
    }
    #endregion
    #region OTHERS
    // Displays a message.
    public void DisplayNotice(string text) {
        msg.text = text;
        // The coroutine runs on this component, not on the notice object. A second call while one
        // is running starts another coroutine writing the same alpha and scale.
        StartCoroutine(Show_Notice());
        noticeCanvasGroup.gameObject.SetActive(true);
    }

    // Hides the message.
    public void HideNotice() {
        roundOverScreen.SetActive(false);
        noticeCanvasGroup.gameObject.SetActive(false);
    }

    // Fades the notice in, holds it, then fades it out.
    private IEnumerator Show_Notice() {
        float time = 0.25f;
        float timer = Time.realtimeSinceStartup;
        // Real time ignores Time.timeScale, so the fade also runs while the game is paused. For
        // example, 0.1 s elapsed gives time 0.4, so alpha and scale are both 0.4.
        while ((time = Time.realtimeSinceStartup - timer) < 0.25f) {
            time /= 0.25f;    // Normalize
            noticeCanvasGroup.alpha = time;
            noticeTransform.localScale = Vector3.one * time;
            yield return null;
        }

        // The loop exits before time reaches exactly 1, so the final values are snapped here.
        noticeCanvasGroup.alpha = 1.0f;
        noticeTransform.localScale = Vector3.one;

        timer = Time.realtimeSinceStartup;
        while ((time = Time.realtimeSinceStartup - timer) < MessageTimerDuration) {
            yield return null;
        }


        // timer now holds the end moment, and the remaining time divided by 0.25 falls from 1 to
        // 0. For example, 0.05 s left gives 0.2.
        timer = Time.realtimeSinceStartup + 0.25f;
        while ((time = timer - Time.realtimeSinceStartup) > 0.0f) {
            time /= 0.25f;    // Normalize
            noticeCanvasGroup.alpha = time;
            noticeTransform.localScale = Vector3.one * time;
            yield return null;
        }

        noticeCanvasGroup.alpha = 0.0f;
        noticeTransform.localScale = Vector3.zero;
    }

    public void FinalRoundPopup(int ballons, int score) {
        needToClose = false;
        roundOverScreen.SetActive(true);
        if (pelsara_Stars.instance.scoreToNextStar > 0) {
            // Stats and labels are newline-joined so each value lines up with its label row. The
            // fourth row appears only when scoreToNextStar is positive.
            stats.text = ballons.ToString() + "\n" + score.ToString() + "\n" + pelsara_Stars.instance.balloonStars.ToString() + "\n" + pelsara_Stars.instance.scoreToNextStar.ToString();
            statsLabel.text = "Ballons Popped:\nFinal Score:\nStars:\nScore For Next Star:";
        }
        else {
            stats.text = ballons.ToString() + "\n" + score.ToString() + "\n" + pelsara_Stars.instance.balloonStars.ToString();
            statsLabel.text = "Ballons Popped:\nFinal Score:\nStars:";
        }
        Set_Panel_Items_Status(true);
        anim.Play("FinalPopup");
    }

    public void FinalRoundPopdown() {
        Set_Panel_Items_Status(false);
        needToClose = false;
        anim.Play("FinalPopdown");
    }

    // Sets the timer text.
    public void Set_Timer_Text(string newText) {
        timer.text = newText;
    }

    // Sets the score text.
    public void Set_Score_Text(string newText) {
        score.text = newText;
    }

    // Closes the round over screen.
    public void Handle_Button_Close() {
        Set_Panel_Items_Status(false);
        needToClose = true;
        pelsara_UI.instance.Play_Button_Sound();
    }

    // Enables or disables all UI elements based on boolean input.
    private void Set_Panel_Items_Status(bool isActive) {
        roundOverCanvasGroup.blocksRaycasts = isActive;
        buttonCollider.enabled = isActive;
        inputScript.enabled = isActive;
    }

    public void Update_Sprites_For_Platform() {
        // The default sprite stays when no entry matches the current platform. The first match
        // wins.
        imageBack.sprite = platformIconsBackDeafult.mainSprite;
        for (int i = 0; i < platformIconsBack.Length; i++) {
            if (platformIconsBack[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform) {
                imageBack.sprite = platformIconsBack[i].mainSprite;
                break;
            }
        }
    }
    #endregion
}
