/*
 * Drives one row of a multiplayer scoreboard: its highlight, voice-status icon, muting and field
 * visibility. Awake records the background colour and the name text's scale as the unselected
 * state, which SetSelected restores. Selection is reported through event_Row_Selected. Muting goes
 * through pelsara_MP_Networked_Player using onlineIndex, which the owner must set to a valid slot.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;


public class pelsara_Scoreboard_Row : MonoBehaviour
{
    public enum AudioStatusDisplay
    {
        Normal,
        Speaking,
        Muted
    }

    /// <summary>
    /// Listeners receive the row itself, taken from thisScript.
    /// </summary>
    public delegate void CB_Row_Selected(pelsara_Scoreboard_Row currentRow);

    public pelsara_Scoreboard_Row thisScript;

    public CB_Row_Selected event_Row_Selected;

    [Space]
    [Header("Basic Information")]
    public RectTransform rectTransform;
    public Text playerName;
    public Text playerScore;
    public Text playerDeaths;
    public Text playerKills;
    public Text playerShots;
    public Image playerRank;
    public Image iconPlatform;
    
    [Space]
    [Header("Selection")]
    public Image image;
    public Color selectedColor;
    public Color mainPlayerSelectedColor;
    public Vector3 selectedScale;

    [Space]
    [Header("Audio Icons")]
    public Image audioIcon;
    public Sprite normal;
    public Sprite speaking;
    public Sprite muted;

    public bool isSelected = false;

    /// <summary>
    /// Index into pelsara_MP_Networked_Player.onlinePlayers for this row's player.
    /// </summary>
    [System.NonSerialized] public int onlineIndex;
    [System.NonSerialized] public Color startColor;

    Vector3 startScale;


    void Awake()
    {
        startColor = image.color;
        // Only the name's scale is stored, and deselecting restores every scaled field to that one
        // value.
        startScale = playerName.transform.localScale;
    }


    public AudioStatusDisplay audioStatus = AudioStatusDisplay.Normal;
    public void SetSelected(bool selected, bool isMainPlayer)
    {
        if (selected)
        {
            // The local player's row gets its own highlight colour.
            image.color = isMainPlayer ? mainPlayerSelectedColor : selectedColor;

            // playerShots and iconPlatform keep their scale when selected.
            playerName.transform.localScale = selectedScale;
            playerScore.transform.localScale = selectedScale;
            playerDeaths.transform.localScale = selectedScale;
            playerKills.transform.localScale = selectedScale;
            playerRank.transform.localScale = selectedScale;
        }
        else
        {
            image.color = startColor;

            playerName.transform.localScale = startScale;
            playerScore.transform.localScale = startScale;
            playerDeaths.transform.localScale = startScale;
            playerKills.transform.localScale = startScale;
            playerRank.transform.localScale = startScale;
        }

        isSelected = selected;
    }


    public void SetAudioStatusDisplay(AudioStatusDisplay newDisplay)
    {
        // A call with Normal before any other change does nothing, so the icon keeps its inspector
        // sprite.
        if (newDisplay == audioStatus) return;
        switch (newDisplay)
        {
            case AudioStatusDisplay.Normal:
                audioIcon.sprite = normal;
                break;
            case AudioStatusDisplay.Speaking:
                audioIcon.sprite = speaking;
                break;
            case AudioStatusDisplay.Muted:
                audioIcon.sprite = muted;
                break;
        }
        audioStatus = newDisplay;
    }


    public void ToggleMute()
    {
        // Reads the current mute state from the networked player list; the row holds no mute state
        // of its own.
        if(pelsara_MP_Networked_Player.onlinePlayers[onlineIndex].isMuted)
        {
            UnMute();
        }
        else
        {
            Mute();
        }
    }

    void Mute()
    {
        pelsara_MP_Networked_Player.Mute_Player(onlineIndex);
    }

    void UnMute()
    {
        pelsara_MP_Networked_Player.Un_Mute_Player(onlineIndex);
    }

    public void SelectSelf()
    {
        if (event_Row_Selected != null)
        {
            event_Row_Selected(thisScript);
        }
    }


    /// <summary>
    /// playerShots, the background image and the audio icon are not affected and stay visible.
    /// </summary>
    public void Set_Visibility(bool isVisible)
    {
        playerName.enabled = isVisible;
        playerScore.enabled = isVisible;
        playerDeaths.enabled = isVisible;
        playerKills.enabled = isVisible;
        playerRank.enabled = isVisible;
        iconPlatform.enabled = isVisible;
    }
}
