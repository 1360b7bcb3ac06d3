// Stand-in for Crosstales.Common.Util.Singleton<T>: the one instance of a manager, found in the scene or made on first use and kept across scene loads.
using UnityEngine;

namespace Crosstales.Common.Util
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T current;

        public static T Instance
        {
            get
            {
                if (current == null) current = FindObjectOfType<T>();
                if (current == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<T>();
                }
                return current;
            }
        }
    }
}
