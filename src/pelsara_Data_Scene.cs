/*
 * Scene asset data: a byte scene index and one of six scene kinds.
 */
using UnityEngine;

public class pelsara_Data_Scene : ScriptableObject
{
    public enum scene_type { mainMenu, loadingScreen, MP_Menu, BR_Menu, Party_Lobby, CoOp_Level }

    // ================
    // = Main Members =
    // ================
    public byte sceneIndex;
    public scene_type sceneType;
}
