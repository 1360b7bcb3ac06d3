// Stand-in for the Unity Input System's actions: no XR controller is bound, so no action starts or cancels and every value reads as zero.
using System;

namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        private InputAction actionObject;

        public InputAction action
        {
            get
            {
                if (actionObject == null) actionObject = new InputAction();
                return actionObject;
            }
        }
    }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> canceled;

        public void Enable() { }
        public TValue ReadValue<TValue>() where TValue : struct { return default(TValue); }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    internal static class NamespaceMarker { }
}
