/*
 * Chooses, for each hand, one grip point the hand can hold, tracked in shared statics along with a
 * stored squared distance. The trigger callbacks claim or release points, and OnDisable and
 * OnDestroy drop a point's claims. The static attach methods then fix the non-dominant hand, the
 * one opposite primaryVrHand, onto the claimed point through instance.Set_Second_Hand_Position.
 */
using UnityEngine;
using static MelriVia.pelsara_VR_Controller_Tracking;

namespace MelriVia
{
    public class pelsara_VR_Grip_Point : MonoBehaviour
    {
        /// <summary>
        /// Stored squared distance for each hand's claim; 1000 marks the hand as unclaimed, and
        /// every release path sets it back to 1000.
        /// </summary>
        public static float currentDistanceRight = 1000.0f, currentDistanceLeft = 1000.0f;

        public static pelsara_VR_Grip_Point instanceNonDominant;
        public static pelsara_VR_Grip_Point pointOfInteractionRight;
        public static pelsara_VR_Grip_Point pointOfInteractionLeft;

        /// <summary>
        /// Every ownership check compares against this field, so it must reference this component
        /// or claims will never be released.
        /// </summary>
        public pelsara_VR_Grip_Point thisScript;

        public Transform mainTransform, gripPointRight, gripPointLeft;

        private pelsara_VR_Grip_Hand localVarGripHand;

        /// <summary>
        /// Drops any claim this point holds so the statics never point to a destroyed point;
        /// OnDisable repeats the same reset.
        /// </summary>
        private void OnDestroy()
        {
            if (pointOfInteractionLeft == thisScript)
            {
                currentDistanceLeft = 1000.0f;
                pointOfInteractionLeft = null;
            }

            if (pointOfInteractionRight == thisScript)
            {
                currentDistanceRight = 1000.0f;
                pointOfInteractionRight = null;
            }
        }
        private void OnDisable()
        {
            if (pointOfInteractionLeft == thisScript)
            {
                currentDistanceLeft = 1000.0f;
                pointOfInteractionLeft = null;
            }

            if (pointOfInteractionRight == thisScript)
            {
                currentDistanceRight = 1000.0f;
                pointOfInteractionRight = null;
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            if ((localVarGripHand = collider.GetComponent<pelsara_VR_Grip_Hand>()) != null)
            {
                float distance,
                    xValue,
                    yValue,
                    zValue;

                Vector3 position;

                if (localVarGripHand.hand == VR_Hand_Type.Left)
                {
                    // If no other point holds this hand, distance stays -1. That is below any
                    // stored value, so this point claims the hand, and -1 is what gets stored.
                    distance = -1;

                    if (pointOfInteractionLeft != null
                        && pointOfInteractionLeft != thisScript)
                    {
                        position = collider.transform.position;

                        xValue = position.x - mainTransform.position.x;
                        yValue = position.y - mainTransform.position.y;
                        zValue = position.z - mainTransform.position.z;

                        // Squared distance from the hand to this point, without a square root.
                        // Example: offset (0.3, 0.4, 0) gives 0.25.
                        distance = ((xValue * xValue) + (yValue * yValue) + (zValue * zValue));
                    }

                    // A closer point takes over a hand from another point. A stored -1 is below
                    // every squared distance, so that claim holds until it is reset to 1000.
                    if (distance < currentDistanceLeft)
                    {
                        currentDistanceLeft = distance;
                        pointOfInteractionLeft = thisScript;
                    }
                }
                else
                {
                    distance = -1;

                    if (pointOfInteractionRight != null
                        && pointOfInteractionRight != thisScript)
                    {
                        position = collider.transform.position;

                        xValue = position.x - mainTransform.position.x;
                        yValue = position.y - mainTransform.position.y;
                        zValue = position.z - mainTransform.position.z;

                        distance = ((xValue * xValue) + (yValue * yValue) + (zValue * zValue));
                    }

                    if (distance < currentDistanceRight)
                    {
                        currentDistanceRight = distance;
                        pointOfInteractionRight = thisScript;
                    }
                }
            }
        }
        /// <summary>
        /// Releases only this point's own claim; leaving a point that another point already
        /// replaced changes nothing.
        /// </summary>
        private void OnTriggerExit(Collider collider)
        {
            if ((localVarGripHand = collider.GetComponent<pelsara_VR_Grip_Hand>()) != null)
            {
                switch (localVarGripHand.hand)
                {
                    case VR_Hand_Type.Right:
                        if (pointOfInteractionRight == thisScript)
                        {
                            currentDistanceRight = 1000.0f;
                            pointOfInteractionRight = null;
                        }
                        break;
                    case VR_Hand_Type.Left:
                        if (pointOfInteractionLeft == thisScript)
                        {
                            currentDistanceLeft = 1000.0f;
                            pointOfInteractionLeft = null;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Attaches the non-dominant hand to the point that hand currently has claimed, and records
        /// that point. It returns false, changing nothing, when that hand has no claim.
        /// </summary>
        public static bool Attach_Non_Dominant_Hand()
        {
            if (primaryVrHand == VR_Hand_Type.Right
                && pointOfInteractionLeft != null)
            {
                pointOfInteractionLeft.Player_Non_Dominant_Hand_Attached_To_This_Point(VR_Hand_Type.Left);
                instanceNonDominant = pointOfInteractionLeft;
                return true;
            }
            else if (primaryVrHand == VR_Hand_Type.Left
                && pointOfInteractionRight != null)
            {
                pointOfInteractionRight.Player_Non_Dominant_Hand_Attached_To_This_Point(VR_Hand_Type.Right);
                instanceNonDominant = pointOfInteractionRight;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Hands this point's grip transform for the given side to
        /// instance.Set_Second_Hand_Position, then sets the global non-dominant gripping flag.
        /// </summary>
        public void Player_Non_Dominant_Hand_Attached_To_This_Point(VR_Hand_Type hand)
        {
            instance.Set_Second_Hand_Position(hand == VR_Hand_Type.Left ? gripPointLeft : gripPointRight);
            pelsara_VR.vrGrippingWithNonDominantHand = true;
        }
        /// <summary>
        /// Clears only the attachment and flag; the hand's claimed point and stored distance stay
        /// as they are.
        /// </summary>
        public static void Release_Non_Dominant_Hand()
        {
            instanceNonDominant = null;
            pelsara_VR.vrGrippingWithNonDominantHand = false;
        }

        /// <summary>
        /// When moveHandToInteractPoint is true, this point takes the non-dominant hand's claim
        /// even without trigger contact; otherwise it attaches only if it already holds that claim.
        /// The stored distance is left unchanged either way.
        /// </summary>
        public void Manually_Place_Grip_On_This_Point(bool moveHandToInteractPoint)
        {
            if (primaryVrHand == VR_Hand_Type.Right
                && (pointOfInteractionLeft == thisScript
                || moveHandToInteractPoint))
            {
                pointOfInteractionLeft = thisScript;
                pointOfInteractionLeft.Player_Non_Dominant_Hand_Attached_To_This_Point(VR_Hand_Type.Left);
                instanceNonDominant = pointOfInteractionLeft;
            }
            else if (primaryVrHand == VR_Hand_Type.Left
                && (pointOfInteractionRight == thisScript
                || moveHandToInteractPoint))
            {
                pointOfInteractionRight = thisScript;
                pointOfInteractionRight.Player_Non_Dominant_Hand_Attached_To_This_Point(VR_Hand_Type.Right);
                instanceNonDominant = pointOfInteractionRight;
            }
        }
    }
}
