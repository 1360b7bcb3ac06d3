/*
 * Holds shared text as static fields: UI labels for maps and game modes, token unlock prompts,
 * point labels, tag names, race countdown text and a shader property name. The fields are static
 * and not readonly, so any code can reassign them at run time.
 */
using UnityEngine;

public class pelsara_Strings : MonoBehaviour
{
    public static string stringEmpty = "";
    public static string slash = "/";
    public static string ui_string_mapName = "Game Map: ";
    public static string ui_string_modeNameFreeFlight = "Game Mode: Free Flight";
    public static string ui_string_modeNameBombDrop = "Game Mode: Bomb Drop";
    public static string ui_string_modeNameBalloonPop = "Game Mode: Balloon Pop";
    public static string ui_string_modeNameRingMode = "Game Mode: Rings";
    public static string ui_string_modeNameRace = "Game Mode: Time Trial";
    public static string ui_string_modeNameTutorial = "Game Mode: Tutorial";
    public static string ui_string_needTokensForMap = "You need to earn a token to unlock this map.";
    public static string ui_string_needTokensForPlane = "You need to earn a token to unlock this plane.";
    public static string ui_string_unlockMap = "Use a token to unlock this map?";
    public static string ui_string_unlockPlane = "Use a token to unlock this plane?";

    public static string points_string_rewardPoints = "Reward Points: ";
    public static string points_string_tokens = "Tokens: ";
    public static string terrainTag = "WorldCreator";
    public static string spawnTag = "Respawn";

    public static string raceModeBuildCourse = "Building Course:";
    public static string raceModeGo = "GO!";

    /// <summary>
    /// Unity's standard shaders use this property name for the main color.
    /// </summary>
    public static string shaderColor = "_Color";
}
