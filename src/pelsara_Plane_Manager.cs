using UnityEngine;
using MelriVia;

// Catalogue of the planes (same order as GameManager.planePrefabs) and of the multiplayer awards.
public class pelsara_Plane_Manager : MonoBehaviour
{
    public static pelsara_Plane_Manager instance;

    [System.Serializable]
    public class Plane_Info
    {
        public int combatTokensRequired;                // price to unlock the plane for multiplayer
        public pelsara_Data_SpecialAbility specialAbility;  // ability the plane gets in multiplayer
        public GameObject staticModel;                  // model without scripts, for previews and the results screen
    }

    [System.Serializable]
    public class MP_Award
    {
        public int bitField;                            // bit of the award in pelsara_RCAC_MP.awardsEarnedThisRound
        public Sprite awardIcon;
        public string description;
    }

    public Plane_Info[] planes = new Plane_Info[0];

    public MP_Award[] mpAwards = new MP_Award[0];

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
