// Stand-in for UnityEngine.EventSystems: UIBehaviour (the base of the UI components), EventSystem with its selected object, pointer events.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem live;
        private GameObject selected;

        public static EventSystem current { get { return live; } }
        public GameObject currentSelectedGameObject { get { return selected; } }
        /// <summary>
        /// Only stores the object; Unity's EventSystem also sends deselect and select events to the
        /// old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selection) { selected = selection; }

        internal override void EngineEnabled() { live = this; }
        internal override void EngineDisabled() { if (live == this) live = null; }
    }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
