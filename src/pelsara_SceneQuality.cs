using UnityEngine;

// Per scene detail: objects that only show at or above a quality level, and never in VR
public class pelsara_SceneQuality : MonoBehaviour
{
    public static pelsara_SceneQuality instance;

    public GameObject[] detailObjects;
    public int minimumQualityLevel = 2;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Update_Scene_Quality(MelriVia.pelsara_Variables.vrMode);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void Update_Scene_Quality(bool vrMode)
    {
        bool showDetail = !vrMode && pelsara_GlobalVariables.qualityLevel >= minimumQualityLevel;

        for (int i = 0; i < detailObjects.Length; i++)
        {
            detailObjects[i].SetActive(showDetail);
        }
    }
}
