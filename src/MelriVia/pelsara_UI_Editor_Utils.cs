/*
 * Looks up a descendant transform by name without regard to case, first by exact match and then,
 * optionally, by substring.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_UI_Editor_Utils : MonoBehaviour
    {
        /// <summary>
        /// Searches every descendant, not the root itself. An exact match anywhere beats any
        /// substring match, and null means neither pass found one.
        /// </summary>
        public static Transform Find_Transform_By_Name(Transform transformToSearch, string childName, bool doContainsCheck = false)
        {
            int i;
            List<Transform> childTransforms = new List<Transform> { };

            childName = childName.ToLower();

            // Fills the list in depth-first pre-order, so the first match is the one met earliest
            // in that walk.
            Get_List_Of_Child_Transforms(childTransforms, transformToSearch);

            for (i = 0; i < childTransforms.Count; ++i)
            {
                if (childTransforms[i].gameObject.name.ToLower() == childName)
                {
                    return childTransforms[i];
                }
            }

            if (doContainsCheck == false)
            {
                return null;
            }

            // Second pass runs only when doContainsCheck is true, and returns the first child
            // whose lowered name contains the lowered query.
            for (i = 0; i < childTransforms.Count; ++i)
            {
                if (childTransforms[i].gameObject.name.ToLower().Contains(childName))
                {
                    return childTransforms[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Recurses into each child right after adding it, and returns the same list it was given.
        /// </summary>
        static List<Transform> Get_List_Of_Child_Transforms(List<Transform> listToFill, Transform transformToSearch)
        {
            foreach (Transform childTransform in transformToSearch)
            {
                listToFill.Add(childTransform);
                Get_List_Of_Child_Transforms(listToFill, childTransform);
            }

            return listToFill;
        }
    }
}
