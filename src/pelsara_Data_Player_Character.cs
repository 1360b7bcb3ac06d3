using UnityEngine;

/* Main character definition */
public class pelsara_Data_Player_Character : ScriptableObject
{
    [System.Serializable]
    public class Character_Materials
    {
        public pelsara_Data_Team team;
        public Material teamMaterial;
    }
       
    // Unique identification id
    public byte uniqueID;
    // Used for type of character
    public GameObject model;
    // Used for menus and so forth
    public Sprite characterPortrait;
    public GameObject remotePlayerPrefab;
    public GameObject localPlayerPrefab;
    public GameObject localVrPlayerPrefab;

    public Character_Materials[] teamMaterials;

    public Mesh Arms;
    public Mesh RightArm;
    public Material[] armsMeshMaterials;
    public pelsara_Player.Gender characterGender;
}
