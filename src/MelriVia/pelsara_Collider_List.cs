/*
 * Groups the colliders of one object so they can be switched together. It can make them ignore
 * another group, a single collider or each other through Physics.IgnoreCollision, enable or
 * disable them all, and save and later restore their enabled flags. Restore_Status only returns
 * what Store_Status last saved, and both rely on the array that Awake sizes.
 */
using UnityEngine;
using Unity.Collections;

namespace MelriVia
{
    public class pelsara_Collider_List : MonoBehaviour
    {
        public Collider[] collidersOnThisObject;

        /// <summary>
        /// Enabled flag of each collider, matched by index to collidersOnThisObject; stays null
        /// when the array is null or empty at Awake.
        /// </summary>
        bool[] previousStatus;
        

        void Awake()
        {
            if (collidersOnThisObject != null && collidersOnThisObject.Length > 0)
            {
                previousStatus = new bool[collidersOnThisObject.Length];
            }
        }


        /// <summary>
        /// Calls IgnoreCollision for every pair between this list and the other list, so 3 and 4
        /// colliders give 12 calls.
        /// </summary>
        public void Set_Collision_Status(pelsara_Collider_List otherList, bool shouldIgnore)
        {
            // Any exception, such as a null other list or a null entry, ends both loops silently,
            // so pairs after the failing one keep their old state.
            try
            {
                for (byte i = 0; i < collidersOnThisObject.Length; i++)
                {
                    for (byte i2 = 0; i2 < otherList.collidersOnThisObject.Length; i2++)
                    {
                        Physics.IgnoreCollision(collidersOnThisObject[i], otherList.collidersOnThisObject[i2], shouldIgnore);
                    }
                }
            }
            catch
            {
            }
        }


        public void Set_Collision_Status_With_Collider(Collider otherCollider, bool shouldIgnore)
        {
            try
            {
                for (byte i = 0; i < collidersOnThisObject.Length; i++)
                {
                    Physics.IgnoreCollision(collidersOnThisObject[i], otherCollider, shouldIgnore);
                }
            }
            catch
            {
            }
        }


        public void Set_Colliders_Status_With_Each_Other(bool shouldIgnore)
        {
            for (byte i = 0; i < collidersOnThisObject.Length; i++)
            {
                // Starting at i + 1 visits each unordered pair once and never pairs a collider
                // with itself, so 4 colliders give 6 calls.
                for (byte i2 = (byte)(i + 1); i2 < collidersOnThisObject.Length; i2++)
                {
                    Physics.IgnoreCollision(collidersOnThisObject[i], collidersOnThisObject[i2], shouldIgnore);
                }
            }
        }

        /// <summary>
        /// Needs Awake to have run with a non-empty array, since previousStatus is null otherwise.
        /// </summary>
        public void Store_Status()
        {
            for (byte i = 0; i < collidersOnThisObject.Length; i++)
            {
                previousStatus[i] = collidersOnThisObject[i].enabled;
            }
        }

        public void Restore_Status()
        {
            for (byte i = 0; i < collidersOnThisObject.Length; i++)
            {
                collidersOnThisObject[i].enabled = previousStatus[i];
            }
        }

        public void Set_Colliders_Enabled_Status(bool isEnabled)
        {
            for (byte i = 0; i < collidersOnThisObject.Length; i++)
            {
                collidersOnThisObject[i].enabled = isEnabled;
            }
        }

        /// <summary>
        /// Compares references with Unity's == operator and returns false for an empty array.
        /// </summary>
        public bool Is_Collider_In_List(Collider colToCheck)
        {
            for (int i = 0; i < collidersOnThisObject.Length; i++)
            {
                if (collidersOnThisObject[i] == colToCheck)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
