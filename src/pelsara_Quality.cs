/*
 * Maps configured quality level names to Unity's QualitySettings indices, then sets the active
 * level either by a 0–1 fraction or by index, raising event_Quality_Settings_Changed after each
 * change. It listens to the VR manager: entering VR caps the index at maxVRLevel, and leaving VR
 * restores either the global quality level or a pending levelToSet. A pending level, flagged by
 * needToSetLevel, is also applied on the next scene load. The static currentPercent records the
 * fraction for whichever level was last chosen.
 */
using MelriVia;
using UnityEngine;
using UnityEngine.SceneManagement;

public class pelsara_Quality : MonoBehaviour
{
    public static float currentPercent = .75f;
    public static pelsara_Quality instance;
    public string[] pcLevels;
    bool needToSetLevel;
    int levelToSet;

    public delegate void CB_Quality_Event();
    public static CB_Quality_Event event_Quality_Settings_Changed;

    void Awake()
    {
        instance = this;
        // Index i holds the QualitySettings index whose name equals pcLevels[i]; a name with no
        // match falls back to index 0, and if names repeat, the last match wins because the inner
        // loop never breaks.
        qualityLevelsPC = new int[pcLevels.Length];
        for (int i = 0; i < pcLevels.Length; i++)
        {
            qualityLevelsPC[i] = 0;
            for (int j = 0; j < QualitySettings.names.Length; j++)
            {
                if (QualitySettings.names[j] == pcLevels[i])
                { qualityLevelsPC[i] = j; }
            }
        }
    }

    void Start()
    {
        pelsara_Manager_VR.instance.cb_VR_Change_Starting += vr_Mode_Starting;
        pelsara_Manager_VR.instance.cb_VR_Status_Changed += vr_Mode_Ending;
        SceneManager.sceneLoaded += OnSceneLoad;
    }

    void OnDestroy()
    {
        // Removes the same three handlers added in Start, so the manager and SceneManager stop
        // calling into a destroyed component.
        pelsara_Manager_VR.instance.cb_VR_Change_Starting -= vr_Mode_Starting;
        pelsara_Manager_VR.instance.cb_VR_Status_Changed -= vr_Mode_Ending;
        SceneManager.sceneLoaded -= OnSceneLoad;
    }

    public void vr_Mode_Starting(bool isVrMode)
    {
        Update_Quality_After_VR_Mode_Changed(pelsara_GlobalVariables.qualityLevel, true);
    }

    public void vr_Mode_Ending(bool isVrMode)
    {
        // Callbacks that report VR as still on are ignored; only the switch back to flat mode
        // restores the quality level.
        if (isVrMode)
        { return; }

        Update_Quality_After_VR_Mode_Changed(needToSetLevel ? levelToSet : pelsara_GlobalVariables.qualityLevel, false);
        needToSetLevel = false;
    }

    public void OnSceneLoad(Scene scene, LoadSceneMode mode)
    {
        if (needToSetLevel)
        {
            // The flag is cleared before applying, so the pending level is used only once.
            needToSetLevel = false;
            Set_Quality_Level_By_Index(levelToSet);
        }
    }

    public void Set_Quality_Level_By_Percent(float percent)
    {
        percent = percent < 0f ? 0f : (percent > 1f ? 1f : percent);
        currentPercent = percent;
        if (qualityLevelsPC.Length == 0)
        { return; }
        // Truncates rather than rounds, so only percent 1 reaches the top entry; with 4 levels,
        // 0.75 gives (int)(0.75*3)=2.
        int index = (int)(percent * (qualityLevelsPC.Length - 1));
        QualitySettings.SetQualityLevel(qualityLevelsPC[index]);
        if (event_Quality_Settings_Changed != null) { event_Quality_Settings_Changed(); }
    }

    public void Set_Quality_Level_By_Index(int index)
    {
        // Clamps to 0..Length-1, so out-of-range indices pick the nearest end entry.
        index = index < 0 ? 0 : (index < qualityLevelsPC.Length ? index : qualityLevelsPC.Length - 1);
        currentPercent = index / (float)(pcLevels.Length - 1);
        QualitySettings.SetQualityLevel(qualityLevelsPC[index]);
        if (event_Quality_Settings_Changed != null) { event_Quality_Settings_Changed(); }
    }

    public void Update_Quality_After_VR_Mode_Changed(int index, bool isInVR)
    {
        index = index < 0 ? 0 : (index < qualityLevelsPC.Length ? index : qualityLevelsPC.Length - 1);
        if (isInVR)
        {
            // Caps the index at maxVRLevel while in VR; for example, a requested 6 becomes 4.
            index = index <= maxVRLevel ? index : maxVRLevel;
            if (index < qualityLevelsPC.Length)
            {
                currentPercent = index / (float)(pcLevels.Length - 1);
                QualitySettings.SetQualityLevel(qualityLevelsPC[index]);
            }
        }
        else
        {
            currentPercent = index / (float)(pcLevels.Length - 1);
            QualitySettings.SetQualityLevel(qualityLevelsPC[index]);
        }
        if (event_Quality_Settings_Changed != null) { event_Quality_Settings_Changed(); }
    }
    int[] qualityLevelsPC;
    public int maxVRLevelPS4;
    public int maxVRLevelPS4Pro = 1;
    public int maxVRLevelPS5 = 4;
    public int maxVRLevel = 4;
    public int ps4Level = 6;
    public int ps4ProLevel = 7;
    public int Ps5Level = 8;
}
