// Stand-in for the Unity player's own loop (not a Unity API): objects, messages, the frame loop, coroutines, scene loading and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const int DontDestroyOnLoadScene = -1;

        /// <summary>The build's scene list: the builder of each build index.</summary>
        public static readonly List<Action> sceneBuilders = new List<Action>();
        /// <summary>Runs once a frame after FixedUpdate (the physics step, set by the physics stand-in).</summary>
        public static Action physicsStep;
        public static bool quitRequested;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<GameObject> allObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        private static readonly List<(int index, LoadSceneMode mode, AsyncOperation op, bool unload)> pendingLoads = new List<(int, LoadSceneMode, AsyncOperation, bool)>();
        private static readonly List<Component> pendingAwake = new List<Component>();
        private static readonly Dictionary<(Type, string, int), (MethodInfo method, bool takesArgs)> messageCache = new Dictionary<(Type, string, int), (MethodInfo, bool)>();
        internal static readonly HashSet<int> loadedScenes = new HashSet<int>();
        private static int deferAwake;
        private static int buildingScene = int.MinValue;
        internal static int activeScene;

        internal static int SceneForNewObjects { get { return buildingScene != int.MinValue ? buildingScene : activeScene; } }

        // ---------------- start and frames ----------------
        /// <summary>Loads scene 0, as the player does at start.</summary>
        public static void Boot()
        {
            LoadNow(0, LoadSceneMode.Single, null);
        }

        /// <summary>Drops every object and engine state (tests start each case from nothing).</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); allObjects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear(); pendingLoads.Clear(); pendingAwake.Clear();
            loadedScenes.Clear(); sceneBuilders.Clear();
            SceneManager.ClearHandlers();
            physicsStep = null; quitRequested = false; deferAwake = 0; buildingScene = int.MinValue; activeScene = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); ModuleState.Reset(); Photon.Pun.PhotonNetwork.Reset();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) RunFrame();
        }

        public static void RunFrame()
        {
            Time.Advance();
            CallStarts();
            // Exactly one FixedUpdate and one physics step run every frame, whatever the frame
            // time; Unity runs FixedUpdate zero or more times a frame, by its fixed timestep.
            ForEachLive("FixedUpdate");
            physicsStep?.Invoke();
            CallStarts();
            ForEachLive("Update");
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            RunLoads();
            Input.EndFrame();
        }

        private static void ForEachLive(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live) Send(b, message, Array.Empty<object>());
        }

        private static void CallStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.live || b.started) continue;
                b.started = true;
                Send(b, "Start", Array.Empty<object>());
            }
        }

        /// <summary>Calls the message on a behaviour if its class (or a base class) declares it. True where it did.</summary>
        public static bool Send(MonoBehaviour b, string message, object[] args)
        {
            (MethodInfo m, bool takesArgs) = FindMessage(b.GetType(), message, args.Length);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, takesArgs ? args : null);
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does that only for some messages, such as Start, and not for Awake or Update.
                if (result is IEnumerator routine && b.gameObject.activeInHierarchy) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        private static (MethodInfo, bool) FindMessage(Type type, string name, int argCount)
        {
            if (messageCache.TryGetValue((type, name, argCount), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.method == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount || n == 0) { found = (m, n > 0); break; }
                }
            }
            messageCache[(type, name, argCount)] = found;
            return found;
        }

        // ---------------- objects and their life ----------------
        internal static void Register(GameObject go) { roots.Add(go); allObjects.Add(go); }
        internal static void Unroot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in allObjects.ToArray()) if (!go.destroyed) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static void Attach(Component c, GameObject go)
        {
            c.owner = go;
            c.name = go.name;
            go.components.Add(c);
            if (c is MonoBehaviour mb) { behaviours.Add(mb); FillSerialized(mb, 0); }
            if (deferAwake > 0) pendingAwake.Add(c);
            else Wake(c);
        }

        /// <summary>Brings a behaviour's Awake, OnEnable and OnDisable in line with its object's activity and its enabled flag.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || deferAwake > 0 && pendingAwake.Contains(b)) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb) Send(mb, "Awake", Array.Empty<object>());
            }
            bool shouldLive = active && b.enabled;
            if (shouldLive && !b.live)
            {
                b.live = true;
                b.EngineEnabled();
                if (b is MonoBehaviour mb) Send(mb, "OnEnable", Array.Empty<object>());
            }
            else if (!shouldLive && b.live)
            {
                Disable(b);
                if (!active && b is MonoBehaviour mb) coroutines.RemoveAll(c => c.owner == mb);
            }
        }

        private static void Disable(Behaviour b)
        {
            b.live = false;
            b.EngineDisabled();
            if (b is MonoBehaviour mb) Send(mb, "OnDisable", Array.Empty<object>());
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Refresh(b);
                else if (go.activeInHierarchy) c.EngineEnabled(); else c.EngineDisabled();
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
        }

        private static void BeginDefer() { deferAwake++; }
        private static void EndDefer()
        {
            if (--deferAwake > 0) return;
            Component[] pending = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in pending) if (!c.destroyed) Wake(c);
        }

        private static void Wake(Component c)
        {
            if (c is Behaviour b) Refresh(b);
            else if (c.gameObject.activeInHierarchy) c.EngineEnabled();
        }

        internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add((obj, Time.timeAsDouble + delay)); }

        private static void RunDestroys()
        {
            foreach (var d in pendingDestroys.ToArray())
            {
                if (d.time > Time.timeAsDouble + 1e-6) continue;
                pendingDestroys.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go); allObjects.Remove(go);
                go.transform.destroyed = true;
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses with an
                // error and destroys nothing.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.live) Disable(b);
                    if (b is MonoBehaviour mb)
                    {
                        coroutines.RemoveAll(co => co.owner == mb);
                        if (b.awoken) Send(mb, "OnDestroy", Array.Empty<object>());
                        behaviours.Remove(mb);
                    }
                }
                else c.EngineDisabled();
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.lastFrame = Time.frameCount;
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && (routine == null && which == null || co.root == routine || co == which)) { co.done = true; coroutines.Remove(co); }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.lastFrame == Time.frameCount && !endOfFrame) continue;
                if (co.Ready(endOfFrame)) { co.lastFrame = Time.frameCount; Step(co); }
            }
        }

        private static void Step(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                if (y is WaitForSeconds w) { co.resumeAt = Time.timeAsDouble + w.seconds - 1e-6; }
                co.wait = y;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        // ---------------- scenes ----------------
        internal static void RequestLoad(int index, LoadSceneMode mode, AsyncOperation op, bool unload)
        {
            if (!unload && (index < 0 || index >= sceneBuilders.Count))
            {
                Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoads.Add((index, mode, op, unload));
        }

        private static void RunLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (load.unload) UnloadNow(load.index);
                else LoadNow(load.index, load.mode, load.op);
                if (load.op != null) load.op.Complete();
            }
        }

        private static void UnloadNow(int index)
        {
            foreach (GameObject go in roots.ToArray()) if (go.sceneIndex == index) DestroyNow(go);
            if (loadedScenes.Remove(index)) SceneManager.RaiseUnloaded(new Scene(index));
        }

        private static void LoadNow(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int old in new List<int>(loadedScenes)) UnloadNow(old);
                activeScene = index;
                Time.LevelLoaded();
            }
            loadedScenes.Add(index);
            BeginDefer();
            buildingScene = index;
            try { sceneBuilders[index](); }
            finally { buildingScene = int.MinValue; EndDefer(); }
            SceneManager.RaiseLoaded(new Scene(index), mode);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live) Send(b, "OnLevelWasLoaded", new object[] { index });
        }

        // ---------------- Instantiate's copy ----------------
        internal static GameObject CloneGameObject(GameObject source, Transform parent, (Vector3 position, Quaternion rotation)? pose)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            BeginDefer();
            GameObject copy;
            try
            {
                copy = CloneTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var p in pairs) CopyFields(p.from, p.to, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (pose.HasValue) { copy.transform.position = pose.Value.position; copy.transform.rotation = pose.Value.rotation; }
            }
            finally { EndDefer(); }
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name);
            if (!source.activeSelf) go.SetActive(false);
            go.layer = source.layer; go.tag = source.tag;
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component copy = go.transform;
                if (!(c is Transform)) { copy = (Component)Activator.CreateInstance(c.GetType(), true); Attach(copy, go); }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal static ScriptableObject CloneScriptableObject(ScriptableObject source)
        {
            ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(source.GetType(), true);
            CopyFields(source, copy, new Dictionary<Object, Object>());
            copy.name = source.name + "(Clone)";
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Behaviour) && f.Name != "enabledFlag") continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    if (t == typeof(Transform) && (f.Name == "children" || f.Name == "parentTransform")) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map, 0));
                }
            }
        }

        // Unity's serializer never leaves a serialized array, list, string or [Serializable] class null.
        private static void FillSerialized(object target, int depth)
        {
            // Nested objects four levels below the behaviour are created but left with null
            // fields; Unity's serializer goes down to its depth limit of ten.
            if (depth > 3) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!IsSerialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        FillSerialized(value, depth + 1);
                    }
                }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static object MapValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(MapValue(item, map, depth + 1));
                return copy;
            }
            // an event's listeners set on the prefab call the copy's components, as the inspector's listeners do
            if (value is UnityEngine.Events.UnityEventBase events && t.GetConstructor(Type.EmptyTypes) != null)
            {
                UnityEngine.Events.UnityEventBase copy = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(t);
                foreach (Delegate d in events.listeners)
                    copy.listeners.Add(d.Target is Object target && map.TryGetValue(target, out Object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f)) f.SetValue(copy, MapValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Any other object, such as a Dictionary in a public field, is shared by the source
            // and the copy; Unity doesn't serialize a Dictionary, so its copy keeps the value its
            // own field initializer gives.
            return value;
        }
    }
}
