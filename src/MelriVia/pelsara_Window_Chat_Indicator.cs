/*
 * Shows a name-and-platform badge for each online player who is talking, stacked downward in the
 * order the players are listed. Start spawns a fixed pool of 32 hidden badges. Each FixedUpdate
 * fills slots from index 0 for every talking player, then hides every slot after the last one
 * used. Each badge's active flag mirrors whether its object is shown, so SetActive is called only
 * when that state changes.
 */
using UnityEngine;

namespace MelriVia
{
    /// <summary>
    /// Controls chat indicators on the left side of the screen.
    /// </summary>
    public class pelsara_Window_Chat_Indicator : MonoBehaviour
    {
        //Variables:

        public pelsara_Window_Chat_Indicator mainScript; //The main script, disabled when multiplayer is not active.
        public GameObject chatIndicatorPrefab; //The prefab for the on-screen chat indicator.
        public float spacing; //Spacing between chat elements.
        /// <summary>
        /// Holds the 32 pooled badges; slot order is the order on screen.
        /// </summary>
        public ChatIndicator[] chatIndicators;
        private ChatIndicator currentElement;
        private pelsara_Chat_Indicator currentPELSARAChatIndicator;

        void Start()
        {
            //Spawn chat indicators:
            chatIndicators = new ChatIndicator[32];

            for (int i = 0; i < 32; i++)
            {
                chatIndicators[i] = new ChatIndicator(Instantiate(chatIndicatorPrefab, transform));
                chatIndicators[i].indicator.active = false;
                chatIndicators[i].indicatorObject.SetActive(false);
            }

            // Disabling mainScript when multiplayer is off stops its FixedUpdate from running.
            if (!pelsara_MP.mpActive)
            {
                mainScript.enabled = false;
            }
        }

        void FixedUpdate()
        {
            // Next free slot, equal to the number of talking players found so far.
            int index = 0;

            //Go through all talking players:
            for (int i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length; i++)
            {
                if (pelsara_MP_Networked_Player.onlinePlayers[i].isTalking)
                {
                    currentElement = chatIndicators[index];
                    currentPELSARAChatIndicator = currentElement.indicator;
                    currentPELSARAChatIndicator.nameObject.text = pelsara_MP_Networked_Player.onlinePlayers[i].playerName;

                    //Set platform indicator:
                    currentPELSARAChatIndicator.platformIndicator.sprite = pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform(pelsara_MP_Networked_Player.onlinePlayers[i].hardwarePlatformIndex, pelsara_Manager_Hardware_Platforms.platform_button.platformScoreboard);

                    if (!currentPELSARAChatIndicator.active)
                    {
                        currentElement.indicatorObject.SetActive(true);
                    }

                    currentPELSARAChatIndicator.active = true;
                    Vector3 position = currentPELSARAChatIndicator.rectTransform.anchoredPosition;
                    // Each badge sits spacing units below the one before it; with spacing 30, the
                    // third talker (index 2) gets y = -60.
                    position.y = index * spacing * -1f;
                    currentPELSARAChatIndicator.rectTransform.anchoredPosition = position;
                    index++;
                }
            }

            //Turn off all unused indicators:
            for (int i = index; i < 32; i++)
            {
                currentElement = chatIndicators[i];

                // Only badges shown in the previous step are hidden, and then every slot from
                // index onward is marked unused.
                if (currentElement.indicator.active)
                {
                    currentElement.indicatorObject.SetActive(false);
                }
                    
                currentElement.indicator.active = false;
            }
        }

        [System.Serializable]
        public struct ChatIndicator
        {
            public GameObject indicatorObject;
            public pelsara_Chat_Indicator indicator;

            public ChatIndicator(GameObject initialIndicatorObject)
            {
                indicatorObject = initialIndicatorObject;
                // The prefab needs a pelsara_Chat_Indicator on its root object, because
                // GetComponent does not search child objects.
                indicator = indicatorObject.GetComponent<pelsara_Chat_Indicator>();
            }
        }
    }
}
