using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MelriVia
{
    //this script is meant to handle the main element group of a panel. this works the same as the base class, but is a bit less basic.
    public class pelsara_UI_Element_Group : pelsara_UI_Element
    {

        //The group size for panels and stuff. Just changes the size of the panels to match those set here.
        [System.Serializable]
        public class element_group
        {
            public GameObject[] transforms;
            public float[] elementWidthPercentage;
            public float[] elementHeightPercentage;
        }

        //the object that has the main pelsara_UI_Element component on it.
        public GameObject mainGroupElement;

        public pelsara_UI_Element mainGroupUIElement;

        //the element group parameter. Used to allow for panels that can have a variable size.
        public element_group mainGroup;

        //defines how the main UI Element works in this particular scenerio.
        protected override void Update()
        {
            if (mainGroupElement == null)
            {
                base.Update();
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != mainGameObject || !respondToInput || disabled)
            {
                if (EventSystem.current.currentSelectedGameObject != null && mainEffect != null && mainEffect.isActive)
                {
                    mainEffect.End_Effect();
                }
                return;
            }

            if (mainEffect != null && !mainEffect.isActive)
            {
                mainEffect.Start_Effect();
            }
        }

        public override void Respond_To_Input(bool respond)
        {
            base.Respond_To_Input(respond);

            if (mainGroupUIElement != null)
            {
                mainGroupUIElement.Respond_To_Input(respond);
            }
        }

        public override void Set_Status(bool status)
        {
            base.Set_Status(status);

            if (mainGroupUIElement != null)
            {
                mainGroupUIElement.Set_Status(status);
            }
        }

        //used to update the size of the elementGroup. modifies the rect transform if it is available.
        //otherwise won't modify it, as it is forced by the var holder in this class.
        public void Update_Size()
        {
            int i;
            float width = 1;
            float height = 1;

            Vector2 newVec;

            RectTransform rect = gameObject.GetComponent<RectTransform>();
            if (rect != null)
            {
                newVec = rect.sizeDelta;
                width = newVec.x;
                height = newVec.y;
            }

            for (i = 0; i < mainGroup.transforms.Length; i++)
            {
                rect = mainGroup.transforms[i].gameObject.GetComponent<RectTransform>();
                if (rect != null)
                {
                    newVec = rect.sizeDelta;
                    newVec.x = width * mainGroup.elementWidthPercentage[i];
                    newVec.y = height * mainGroup.elementHeightPercentage[i];
                    rect.sizeDelta = newVec;
                }
            }
        }
    }
}
