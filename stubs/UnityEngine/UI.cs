// Stand-in for the Unity engine's UI, events and event system (not Unity's code): widgets keep
// their state; the host presses buttons by invoking onClick and sets toggles through isOn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {

    // A listener that is a method of a scene object is kept as target and method, as the editor
    // keeps it, so a copy of a prefab calls the copied object.
    public abstract class UnityEventBase {
        internal abstract UnityEventBase copy(Func<object, object> remap);
        internal static List<T> copyListeners<T>(List<T> listeners, Func<object, object> remap) where T : Delegate {
            List<T> copy = new List<T>();
            foreach (T d in listeners) {
                object target = d.Target is Object ? remap(d.Target) : d.Target;
                copy.Add(target == d.Target ? d : (T)Delegate.CreateDelegate(typeof(T), target, d.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase {
        List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
        internal override UnityEventBase copy(Func<object, object> remap) {
            var e = (UnityEvent)MemberwiseClone();
            e.listeners = copyListeners(listeners, remap);
            return e;
        }
    }

    public class UnityEvent<T> : UnityEventBase {
        List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T arg) { foreach (Action<T> a in listeners.ToArray()) a(arg); }
        internal override UnityEventBase copy(Func<object, object> remap) {
            var e = (UnityEvent<T>)MemberwiseClone();
            e.listeners = copyListeners(listeners, remap);
            return e;
        }
    }
}

namespace UnityEngine.EventSystems {

    public class EventSystem {
        public static EventSystem current { get; } = new EventSystem();
        // Taps reach the board through Physics2D; no UI element sits over it here.
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ToggleGroup : Behaviour { }

    // Turning a toggle of a group on turns the others off first, then reports the change.
    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool on;
        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                if (value && group != null)
                    foreach (GameObject go in Engine.allObjects) {
                        Toggle other = go.GetComponent<Toggle>();
                        if (other != null && other != this && other.group == group) other.isOn = false;
                    }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour { }
}
