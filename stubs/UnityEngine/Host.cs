// Stand-in for the engine's player loop. Host is not the engine's API: it is the side a program
// (the example, the tests) uses to play the engine's part:
//   Host.RegisterScene(index, builder)  the builder creates the objects of that scene build index
//   Host.LoadScene(index)               loads a scene now (Single mode)
//   Host.Step(frames)                   runs frames of 1/60 s: input, Start, Update, coroutines,
//                                       LateUpdate, tweens, end of frame (WaitForEndOfFrame,
//                                       screenshots, pending Destroy, pending scene load)
//   Host.SetTouches(overUI, touches)    the next frame's touches; finger 0 also drives mouse button 0
//   Host.PressKey(key)                  a key pressed in the next frame
//   Host.SetScreen(width, height)       the screen size (1080 by 1920 by default)
//   Host.Reset(saveFolder)              a fresh, empty world whose persistentDataPath is saveFolder
//   Host.QuitRequested                  true once Application.Quit was called
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every object, behaviour and coroutine in shared lists. The frame loop walks over
    /// copies of those lists, so anything added or removed mid-frame takes effect in a later pass.
    /// Objects that a scene builder creates are woken (Awake, then OnEnable) only after the builder
    /// returns. Reset also clears the ad, Facebook and tween state.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroys = new List<Object>();
        internal static List<Action> endOfFrame = new List<Action>();
        internal static bool building;
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int pendingScene = -1;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(int index, Action builder) { builders[index] = builder; }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void SetTouches(bool overUI, params Touch[] touches) { Input.next = touches; Input.nextOverUI = overUI; }

        public static void PressKey(KeyCode key) { Input.nextKeys.Add(key); }

        public static void Reset(string saveFolder)
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear(); endOfFrame.Clear();
            pendingScene = -1;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SetScreen(1080, 1920);
            PlayerPrefs.values.Clear();
            Application.persistentDataPath = saveFolder;
            DG.Tweening.TweenRunner.Clear();
            Facebook.Unity.FB.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        internal static void RequestScene(int index) { pendingScene = index; }

        public static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            building = true;
            int first = objects.Count;
            try { builders[index](); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.transform.parent == null) Activate(go);
        }

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames && !QuitRequested; f++) Frame();
        }

        static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();

            foreach (Behaviour b in behaviours.ToArray())
                if (b.enableCalled && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in behaviours.ToArray())
                if (b.enableCalled && b.started && !b.destroyed) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waiting is WaitForEndOfFrame || c.yieldFrame == Time.frameCount) continue;
                if (c.waiting is WaitForSeconds && Time.timeValue < c.resumeAt) continue;
                c.Resume();
            }
            foreach (Behaviour b in behaviours.ToArray())
                if (b.enableCalled && b.started && !b.destroyed) Call(b, "LateUpdate");
            DG.Tweening.TweenRunner.Step();

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.waiting is WaitForEndOfFrame) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (Action a in endOfFrame.ToArray()) a();
            endOfFrame.Clear();
            foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
            pendingDestroys.Clear();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[key] = found;
            return found;
        }

        // Calls a lifecycle method; as in the engine, an exception is logged and the frame goes on.
        static void Call(Behaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledValue && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b) { b.enableCalled = true; Call(b, "OnEnable"); }

        internal static void Disable(Behaviour b)
        {
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        // Wakes every component of an object that has just become active in the hierarchy, and of
        // its active children.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.transform.Tree())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.enableCalled) Disable(b);
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines.ToArray()) c.Stop();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            List<GameObject> tree = new List<GameObject>(go.transform.Tree());
            if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
            go.transform.SetParent(null);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.enableCalled) Disable(b);
                if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }

    // Instantiate's deep copy: every field is copied; references to objects inside the copied
    // hierarchy (also in arrays, lists, serializable classes and delegates) point to the copies.
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = CreateTree(source, parent, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            return copy;
        }

        static GameObject CreateTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = copy.AddComponentUnwoken(c.GetType());
                map[c] = cc;
                if (c is Behaviour) ((Behaviour)cc).enabledValue = ((Behaviour)c).enabledValue;
                Transform t = c as Transform;
                if (t == null) continue;
                Transform ct = (Transform)cc;
                ct.localPosition = t.localPosition;
                ct.localRotation = t.localRotation;
                ct.localScale = t.localScale;
                if (t is RectTransform) ((RectTransform)ct).sizeDelta = ((RectTransform)t).sizeDelta;
                ct.SetParent(parent);
            }
            foreach (Transform child in source.transform.children) CreateTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Unlike Unity, which copies only serialized fields (public ones and those marked
        /// SerializeField), this copies every field, private ones included, except those marked
        /// NonSerialized.
        /// </summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Delegate del = value as Delegate;
            if (del != null)
            {
                Delegate result = null;
                foreach (Delegate d in del.GetInvocationList())
                {
                    Object target = d.Target as Object;
                    Object mapped;
                    Delegate one = !ReferenceEquals(target, null) && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
                    result = Delegate.Combine(result, one);
                }
                return result;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly || type.Assembly == typeof(Cloner).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                CopyFields(value, copy, type, map);
                return copy;
            }
            // Any other reference, such as a Dictionary, is shared by the original and the copy,
            // whereas Unity would leave such an unserialized field at the value the new component
            // starts with.
            return value;
        }
    }
}
