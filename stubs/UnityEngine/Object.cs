// Stand-in for UnityEngine.Object: Unity's null rule (a destroyed object equals null), names, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects equal null and test false as bool; Instantiate, Destroy and the finders
    /// hand their work to Engine, and hash codes come from the reference, not an instance ID.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, (position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, (position, rotation)); }

        private static Object Clone(Object original, Transform parent, (Vector3, Quaternion)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return Engine.CloneScriptableObject(so);
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            GameObject copy = Engine.CloneGameObject(source, parent, pose);
            if (original is Component comp)
                return copy.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), comp)];
            return copy;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // Any object here moves its whole root to the DontDestroyOnLoad scene, whereas Unity
            // warns and leaves a child in its scene, since only root GameObjects are carried over.
            if (go != null) go.transform.root.gameObject.sceneIndex = Engine.DontDestroyOnLoadScene;
        }

        // ---- Finding ----
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindAll(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }
    }
}
