using UnityEngine;

// Per-map data, one in every map scene
public class pelsara_Scene_Info : MonoBehaviour
{
    public static pelsara_Scene_Info instance;

    [System.Serializable]
    public class Scene_Info_Data
    {
        public int ID;                          // map index (rewards, stars, hidden items)
        public int[] leaderBoards = new int[4]; // leaderboard index per mode: time trial, rings, bomb drop, balloon pop
    }

    public Scene_Info_Data sceneInfo = new Scene_Info_Data();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
