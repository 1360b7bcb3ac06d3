// Stand-in for UnityEngine's Canvas and CanvasGroup: nothing is drawn; they keep their camera, alpha and raycast settings.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool blocksRaycasts = true;
    }
}
