// Stand-in for UnityEngine.XR.Management: the XR plug-in manager; its loader starts only while the stand-in headset is attached (StandIn.XRHeadset).
using System.Collections;

namespace UnityEngine.XR.Management
{
    public class XRGeneralSettings : ScriptableObject
    {
        private static XRGeneralSettings instance;
        private XRManagerSettings manager;

        public static XRGeneralSettings Instance
        {
            get
            {
                // This stub creates the settings and their manager on first access, whereas Unity
                // returns the project's configured settings asset, which can be null.
                if (instance == null)
                {
                    instance = CreateInstance<XRGeneralSettings>();
                    instance.manager = CreateInstance<XRManagerSettings>();
                }
                return instance;
            }
        }

        public XRManagerSettings Manager { get { return manager; } }
    }

    public sealed class XRManagerSettings : ScriptableObject
    {
        public XRLoader activeLoader { get; private set; }
        public bool isInitializationComplete { get { return activeLoader != null; } }

        public IEnumerator InitializeLoader()
        {
            if (activeLoader == null && StandIn.XRHeadset.attached) activeLoader = CreateInstance<XRLoader>();
            yield break;
        }

        public void StartSubsystems()
        {
            if (activeLoader != null) activeLoader.Start();
        }

        public void DeinitializeLoader() { activeLoader = null; }
    }

    public class XRLoader : ScriptableObject
    {
        private readonly XRInputSubsystem input = new XRInputSubsystem();

        public bool Start()
        {
            Debug.Log("[XR] OpenXR started: headset Head Tracking - OpenXR, controllers Oculus Touch Controller OpenXR");
            return true;
        }
        public T GetLoadedSubsystem<T>() where T : class { return input as T; }
    }
}
