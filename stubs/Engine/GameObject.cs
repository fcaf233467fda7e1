// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A scene object: a transform, components, an active flag and a layer.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefab;

        public GameObject(string name)
        {
            this.name = name;
            AddRaw(typeof(Transform));
            EngineLoop.Objects.Add(this);
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Unity refuses a second Transform with an error; this stub adds whatever Component type
        /// it is given, a second Transform included.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Component c = AddRaw(componentType);
            EngineLoop.Refresh(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go._components.OfType<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (T c in t.gameObject._components.OfType<T>()) return c;
            return default;
        }

        public void SendMessage(string methodName) => Send(methodName, null, false);
        public void SendMessage(string methodName, object value) => Send(methodName, value, true);

        // Calls the named method, private or public, on every component; one taking the value is preferred.
        void Send(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                object[] args = null;
                MethodInfo m = hasValue ? EngineLoop.FindMethod(c.GetType(), methodName, p => p.Length == 1 && Fits(p[0].ParameterType, value, out args)) : null;
                if (m == null) { m = EngineLoop.FindMethod(c.GetType(), methodName, p => p.Length == 0); args = null; }
                if (m == null) continue;
                received = true;
                EngineLoop.Invoke(c, m, args);
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        static bool Fits(Type type, object value, out object[] args)
        {
            args = new[] { value };
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value)) return true;
            if (!type.IsPrimitive || !(value is IConvertible)) return false;
            args[0] = Convert.ChangeType(value, type);
            return true;
        }
    }
}
