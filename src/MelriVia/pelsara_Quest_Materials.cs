/*
 * Gives the renderer the Quest material only for the original Quest model; every other model, the
 * Link ones included, gets the Quest2 material.
 */
using UnityEngine;

namespace MelriVia
{ 
    public class pelsara_Quest_Materials : MonoBehaviour
    {
        public   Renderer        mainRenderer;
        public   Material        Quest;
        public   Material        Quest2;    

        private void Awake()
        {
            if (pelsara_Quest.questHeadsetModel == pelsara_Quest.Quest_Model.Quest)
            {
                mainRenderer.sharedMaterial = Quest;
                return;
            }
            mainRenderer.sharedMaterial = Quest2;
        }
    }
}
