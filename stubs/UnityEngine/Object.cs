// Stand-in for the Unity engine (not Unity's code): scene objects, components and their life
// cycle, just enough for the game's scripts to run frame by frame under the example host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the short type name, as in "Player (GameObject)", where Unity writes the
        /// namespace-qualified type name.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Engine.instantiate(original, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Engine.instantiate(original, position, rotation);
        }
        public static void Destroy(Object obj) { Engine.destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class GameObject : Object {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool persistent;
        [NonSerialized] internal int serial;
        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.activationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rect) {
                Transform old = transform;
                rect.copyFrom(old);
                components[0] = rect;
            } else {
                components.Add(c);
            }
            Engine.componentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        /// <summary>
        /// Components on inactive objects are included, whereas Unity's overload without an
        /// includeInactive argument leaves them out.
        /// </summary>
        public T[] GetComponentsInChildren<T>() {
            List<T> list = new List<T>();
            foreach (Transform t in transform.selfAndDescendants())
                foreach (Component c in t.gameObject.components)
                    if (c is T item && !c.destroyed) list.Add(item);
            return list.ToArray();
        }

        // Calls the method on each script of this object that has one; the stand-in's only caller
        // asks DontRequireReceiver.
        public void SendMessage(string methodName, SendMessageOptions options) {
            foreach (Component c in components.ToArray()) {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Engine.findMethod(c.GetType(), methodName, 0);
                if (m != null) Engine.call(c, m, null);
            }
        }
    }

    public class Component : Object {
        [NonSerialized] public GameObject gameObject;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
        // Engine-side work of a built-in component, run each frame while it is active.
        internal virtual void tick() { }
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.invoke(this, methodName, time); }
        public void CancelInvoke() { Engine.cancelInvoke(this); }
        public void CancelInvoke(string methodName) { Engine.cancelInvoke(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped, yieldedThisFrame;
        internal object waitingOn;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
