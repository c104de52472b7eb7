// Stand-in for the Unity engine (not Unity's code): the player loop. The host registers scene
// builders, loads a scene and steps frames; this runs Awake/OnEnable/Start/Update, Invoke,
// coroutines, animators, delayed destruction and level loads, and logs any exception a script
// throws without stopping the loop, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public static class Engine {
        class Invocation { public MonoBehaviour target; public string method; public float due; public long order; }
        class Scene { public string name; public Action build; }

        internal static List<GameObject> objects = new List<GameObject>();
        static List<Scene> scenes = new List<Scene>();
        static List<Invocation> invocations = new List<Invocation>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        static List<Object> pendingDestroys = new List<Object>();
        static bool loading;
        static string pendingLevel;
        static long counter;
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        public static int loadedLevel { get; private set; } = -1;
        public static string loadedLevelName { get; private set; }
        public static float levelLoadTime { get; private set; }
        public static bool quitRequested { get; set; }
        public static IEnumerable<GameObject> allObjects { get { return objects.ToArray(); } }

        // ---------------------------------------------------------------- host interface
        public static void registerScene(string name, Action build) { scenes.Add(new Scene { name = name, build = build }); }

        // Forgets every object, scheduled call and setting held in memory, so a new run starts clean.
        public static void reset() {
            foreach (GameObject go in objects.ToArray()) destroyNow(go);
            objects.Clear(); scenes.Clear(); invocations.Clear(); coroutines.Clear();
            delayedDestroys.Clear(); pendingDestroys.Clear();
            loading = false; pendingLevel = null; quitRequested = false;
            loadedLevel = -1; loadedLevelName = null; levelLoadTime = 0;
            Time.reset(); Input.reset(); PlayerPrefs.reload(); Random.reseed(); Debug.reset(); Social.reset(); Parse.ParseConfig.reset();
        }

        public static void loadScene(string name) {
            int index = scenes.FindIndex(s => s.name == name);
            // An unregistered name throws ArgumentException here. A name queued through
            // Application.LoadLevel reaches this from step, so the exception leaves step, whereas
            // Unity only logs an error for a level it cannot load.
            if (index < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: it is not registered");
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent) destroyNow(go);
            loadedLevel = index;
            loadedLevelName = name;
            levelLoadTime = Time.time;
            loading = true;
            try { scenes[index].build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray()) wake(go, true);
            flushDestroys();
        }

        // One frame of deltaTime seconds.
        public static void step(float deltaTime) {
            Time.advance(deltaTime);
            Input.beginFrame();
            foreach (Behaviour b in liveBehaviours())
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; send(b, "Start"); }
            // Only Update is sent each frame; no FixedUpdate or LateUpdate is ever sent, though
            // Unity calls both on every active script that declares them.
            foreach (Behaviour b in liveBehaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) send(b, "Update");
            runInvocations();
            resumeCoroutines(false);
            foreach (Behaviour b in liveBehaviours())
                if (b.isActiveAndEnabled && !b.destroyed) guarded(b.tick);
            resumeCoroutines(true);
            foreach (var d in delayedDestroys.ToArray())
                if (d.Key <= Time.time) { delayedDestroys.Remove(d); pendingDestroys.Add(d.Value); }
            flushDestroys();
            if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; loadScene(level); }
        }

        public static void applicationPause(bool paused) {
            foreach (Behaviour b in liveBehaviours())
                if (b.isActiveAndEnabled && b is MonoBehaviour) send(b, "OnApplicationPause", paused);
        }

        // ---------------------------------------------------------------- objects
        internal static void register(GameObject go) { go.serial = (int)++counter; objects.Add(go); }

        internal static void requestLevel(string name) { pendingLevel = name; }
        internal static void requestLevel(int index) {
            if (index >= 0 && index < scenes.Count) pendingLevel = scenes[index].name;
            else Debug.LogError("Level " + index + " couldn't be loaded");
        }

        internal static void componentAdded(Component c) {
            if (!loading && c is Behaviour b && c.gameObject.activeInHierarchy) wakeBehaviour(b);
        }

        internal static void activationChanged(GameObject go, bool nowActive) {
            foreach (Transform t in go.transform.selfAndDescendants()) {
                GameObject g = t.gameObject;
                if (nowActive) {
                    if (!loading && g.activeInHierarchy) wake(g, false);
                } else if (g.activeSelf || g == go) {
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.awoken && b.enabled) send(b, "OnDisable");
                    foreach (Coroutine co in coroutines) if (co.owner.gameObject == g) co.stopped = true;
                }
            }
        }

        // Awake (once) then OnEnable for each script of an object that is active in the scene.
        static void wake(GameObject go, bool onlyNew) {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && !(onlyNew && b.awoken)) wakeBehaviour(b);
        }

        static void wakeBehaviour(Behaviour b) {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) {
                b.awoken = true;
                send(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled) send(b, "OnEnable");
        }

        static IEnumerable<Behaviour> liveBehaviours() {
            foreach (GameObject go in objects.ToArray()) {
                if (go.destroyed) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) yield return b;
            }
        }

        internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = cloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from) copyFields(from, (Component)pair.Value, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!loading && copy.activeInHierarchy) {
                foreach (Transform t in copy.transform.selfAndDescendants()) wake(t.gameObject, true);
            }
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag; copy.activeSelf = source.activeSelf;
            map[source] = copy;
            for (int i = 0; i < source.components.Count; i++) {
                Component from = source.components[i];
                if (from.destroyed) continue;
                Component to;
                if (i == 0) {
                    if (from is RectTransform) copy.AddComponent<RectTransform>();
                    to = copy.transform;
                } else {
                    to = (Component)Activator.CreateInstance(from.GetType(), true);
                    to.gameObject = copy;
                    copy.components.Add(to);
                }
                map[from] = to;
            }
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in source.transform.children) cloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void copyFields(Component from, Component to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Every instance field is copied, private ones included, unless it is marked
                    // NonSerialized. Unity copies only serialized fields (public or
                    // SerializeField) and leaves the rest as the new instance's initializers set
                    // them.
                    if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly && f.FieldType.IsValueType) continue;
                    f.SetValue(to, copyValue(f.GetValue(from), map));
                }
            }
        }

        static object copyValue(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a when !(a.GetType().GetElementType().IsValueType): {
                    Array copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(copyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case Array a: return a.Clone();
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>): {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(copyValue(item, map));
                    return copy;
                }
                case Events.UnityEventBase e: return e.copy(x => copyValue(x, map));
                // Any other reference value, such as a plain class instance or a dictionary, ends
                // up shared by the original and the copy, whereas Unity gives the copy its own
                // instances of serializable classes.
                default: return value;
            }
        }

        internal static void destroy(Object obj, float delay) {
            if (obj is null || obj.destroyed) return;
            if (delay > 0) delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        static void flushDestroys() {
            while (pendingDestroys.Count > 0) {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                destroyNow(obj);
            }
        }

        static void destroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                bool active = go.activeInHierarchy;
                foreach (Transform t in go.transform.selfAndDescendants().Reverse()) {
                    GameObject g = t.gameObject;
                    foreach (Component c in g.components.ToArray()) {
                        if (c is Behaviour b && b.awoken) {
                            if (active && b.enabled) send(b, "OnDisable");
                            send(b, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                    invocations.RemoveAll(i => i.target.gameObject == g);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            } else if (obj is Component c) {
                if (c is Transform) { destroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.awoken) {
                    if (b.isActiveAndEnabled) send(b, "OnDisable");
                    send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invocations.RemoveAll(i => i.target == c);
            } else {
                obj.destroyed = true;
            }
        }

        // ---------------------------------------------------------------- calls
        internal static MethodInfo findMethod(Type type, string name, int argCount) {
            string key = type.FullName + "." + name + "/" + argCount;
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
                }
            }
            methodCache[key] = found;
            return found;
        }

        // Calls a message such as Awake or Update on a script, if it declares one.
        internal static void send(Behaviour b, string message, params object[] args) {
            if (!(b is MonoBehaviour)) return;
            MethodInfo m = findMethod(b.GetType(), message, args.Length);
            if (m != null) call(b, m, args.Length == 0 ? null : args);
        }

        internal static void call(object target, MethodInfo m, object[] args) {
            try {
                m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        static void guarded(Action action) {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void invoke(MonoBehaviour target, string method, float delay) {
            invocations.Add(new Invocation { target = target, method = method, due = Time.time + delay, order = ++counter });
        }
        internal static void cancelInvoke(MonoBehaviour target, string method = null) {
            invocations.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void runInvocations() {
            for (int guard = 0; guard < 10000; guard++) {
                Invocation next = null;
                foreach (Invocation i in invocations)
                    if (i.due <= Time.time + 1e-4f && (next == null || i.due < next.due || i.due == next.due && i.order < next.order)) next = i;
                if (next == null) return;
                invocations.Remove(next);
                if (next.target.destroyed) continue;
                MethodInfo m = findMethod(next.target.GetType(), next.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + next.target.GetType().Name + "." + next.method + " couldn't be called.");
                else call(next.target, m, null);
            }
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            advance(co);
            return co;
        }

        static void resumeCoroutines(bool endOfFrame) {
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.stopped || co.owner.destroyed) { coroutines.Remove(co); continue; }
                object w = co.waitingOn;
                // Only null and WaitForEndOfFrame ever resume a routine. Any other yielded object
                // leaves the routine suspended for good, whereas Unity resumes a routine that
                // yields a value it does not recognise on the next frame.
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : !co.yieldedThisFrame && w == null;
                if (ready) advance(co);
            }
            if (endOfFrame) foreach (Coroutine co in coroutines) co.yieldedThisFrame = false;
        }

        // A routine yields null (the next frame) or WaitForEndOfFrame.
        static void advance(Coroutine co) {
            try {
                if (!co.routine.MoveNext()) { co.stopped = true; return; }
            } catch (Exception e) { Debug.LogException(e); co.stopped = true; return; }
            co.waitingOn = co.routine.Current;
            co.yieldedThisFrame = true;
        }
    }
}
