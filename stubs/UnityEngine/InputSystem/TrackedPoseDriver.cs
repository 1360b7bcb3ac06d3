// Stand-in for the Input System's TrackedPoseDriver: turns its object to the rotation that its action reads from a tracked XR device
// (the stand-in controllers' "DeviceRotation"); with no device attached the object keeps its pose.
namespace UnityEngine.InputSystem.XR
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        public InputAction rotationAction { get; set; }

        private void Update()
        {
            if (rotationAction == null) return;
            rotationAction.Enable();
            if (rotationAction.bound) transform.localRotation = rotationAction.ReadValue<Quaternion>();
        }
    }
}
