/*
 * VR hand model that stays alive across scenes and registers itself in the static allHands list.
 * It keeps its renderers in step with the laser pointer's active state, and follows a parent
 * transform if one is set. The static methods push parent, focus and dominant-hand changes to
 * every registered hand.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_VR_Hand : MonoBehaviour
    {
        /// <summary>
        /// Every hand adds itself in Awake and removes itself in OnDestroy, so the static
        /// broadcasts reach only live hands.
        /// </summary>
        public static List<pelsara_VR_Hand> allHands = new List<pelsara_VR_Hand> { };

        public enum Hand_Type
        {
            RightHand,
            LeftHand
        }
        public Hand_Type handType;

        public pelsara_VR_Laser_Pointer mainLaserPointer;

        public Transform handParent;

        public pelsara_Renderer_List mainRenderList;

        private bool renderIsEnabled;

        private Transform parentLocation;

        private void Awake()
        {
            // Seeds the cached render state, so Update calls Toggle_Starting_State only when the
            // laser pointer state actually differs from it.
            renderIsEnabled = mainRenderList.Is_Any_Render_Visible();

            DontDestroyOnLoad(gameObject);

            allHands.Add(this);
        }

        private void Update()
        {
            if (pelsara_VR_Laser_Pointer.isLaserPointerActive != renderIsEnabled)
            {
                renderIsEnabled = pelsara_VR_Laser_Pointer.isLaserPointerActive;

                mainRenderList.Toggle_Starting_State(renderIsEnabled);
            }
        }
        /// <summary>
        /// Copies the parent's world pose each frame instead of reparenting. A null parentLocation
        /// leaves handParent where it last was.
        /// </summary>
        private void LateUpdate()
        {
            if (parentLocation != null)
            {
                handParent.position = parentLocation.position;
                handParent.rotation = parentLocation.rotation;
            }
        }

        private void OnDestroy()
        {
            allHands.Remove(this);
        }

        /// <summary>
        /// Enables the laser only on the dominant hand, as read from
        /// pelsara_VR.vrRightHandIsDominantHand, and disables it on the other.
        /// </summary>
        private void Dominant_Hand_Status_Set()
        {
            if (pelsara_VR.vrRightHandIsDominantHand)
            {
                switch (handType)
                {
                    case Hand_Type.RightHand:
                        mainLaserPointer.Enable_Laser();
                        break;
                    case Hand_Type.LeftHand:
                        mainLaserPointer.Disable_Laser();
                        break;
                }
            }
            else
            {
                switch (handType)
                {
                    case Hand_Type.RightHand:
                        mainLaserPointer.Disable_Laser();
                        break;
                    case Hand_Type.LeftHand:
                        mainLaserPointer.Enable_Laser();
                        break;
                }
            }
        }

        public static void Set_All_Hands_Parent(Transform newParent)
        {
            int i;
            for (i = 0; i < allHands.Count; ++i)
            {
                allHands[i].parentLocation = newParent;
            }
        }

        public static void Notify_All_Hands_Of_Focus_Change(bool hasFocus)
        {
            int i;
            for (i = 0; i < allHands.Count; ++i)
            {
                allHands[i].Focus_Changed(hasFocus);
            }
        }

        public static void Set_Dominant_Hand()
        {
            int i;
            for (i = 0; i < allHands.Count; ++i)
            {
                allHands[i].Dominant_Hand_Status_Set();
            }
        }

        /// <summary>
        /// Losing focus always hides the renderers. Gaining focus shows them only if
        /// renderIsEnabled is already true, so a hand hidden by the laser state stays hidden. The
        /// cached flag is not changed here.
        /// </summary>
        public void Focus_Changed(bool hasFocus)
        {
            if (hasFocus)
            {
                mainLaserPointer.Enable_Laser();
            }
            else
            {
                mainLaserPointer.Disable_Laser();
            }

            if (hasFocus && !renderIsEnabled)
            {
                return;
            }

            mainRenderList.Toggle_Starting_State(hasFocus);
        }
    }
}
