/*
 * Per-platform asset data: the platform and its cross-play group, player and scoreboard icons,
 * button and direction prompt sprites, control images, a recenter message and a trigger name.
 */
using UnityEngine;
using static MelriVia.pelsara_MP;


public class pelsara_Data_Hardware_Platform : ScriptableObject

{
    public platformType platform;
    public CrossPlay_Group platformCrossPlayGroup;
    public Sprite platformIconInGamePlayer, platformIconScoreboard;

    public Sprite buttonPrimary, buttonSecondary, buttonBack, buttonInteraction, buttonInteraction2, buttonMenu;
    public Sprite directional, directionalUp, directionalDown, directionalLeft, directionalRight, directionalUpDown, directionalLeftRight;

    public Sprite controls1, controls2, controls3, controls4, controls5, controls6;
    /// <summary>
    /// Shows a text box two to thirty lines tall in the inspector.
    /// </summary>
    [TextArea(2, 30)]
    public string recenterMessage;

    /// <summary>
    /// Unity stores enum fields as their index, so inserting a value shifts what saved assets mean.
    /// Oculus and oculus are distinct values.
    /// </summary>
    public enum platformType
    {
        PC,
        Playstation4,
        Playstation5,
        Rift,
        Vive,
        Index,
        Windows,
        Steam,
        Steam_VR,
        Oculus,
        Playstation,
        XBox,
        Stadia,
        oculus,
        openxr
    }

    public string triggerName;
}
