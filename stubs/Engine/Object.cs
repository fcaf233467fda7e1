// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object: a destroyed object compares equal to null.</summary>
    public class Object
    {
        string _name = "";
        internal bool _dead;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._dead, bNull = b is null || b._dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _dead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => _dead ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) { if (obj != null) EngineLoop.DestroyLater(obj); }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.Objects.ToArray())
                if (go != null && go.activeInHierarchy)
                {
                    if (go is T g) found.Add(g);
                    found.AddRange(go._components.OfType<T>());
                }
            found.AddRange(EngineLoop.Assets.OfType<T>());
            return found.ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);

        // Copies the scene-set fields the way the engine serializes them; references into the copied tree point at the copies.
        static Object Clone(Object original, Transform parent, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                EngineLoop.AddAsset(copy);
                return copy;
            }
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = CloneTree(root, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            clone.name = root.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, false, false);
            t.position = position;
            t.rotation = rotation;
            EngineLoop.Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, _activeSelf = source._activeSelf };
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component c in source._components.Skip(1))
            {
                Component d = copy.AddRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
                map[c] = d;
            }
            foreach (Transform child in from) CloneTree(child.gameObject, map).transform.SetParent(to, false, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); !EngineLoop.Bases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        /// <summary>
        /// Unity's serializer skips nested containers (arrays or lists of arrays or lists) and
        /// multidimensional arrays, and it needs [Serializable] on custom structs. This test
        /// accepts all of these, so a clone made here can keep data that Unity's copy would lose.
        /// </summary>
        static bool Serializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Serializable(t.GetElementType())
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0])
            : t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // A null field of a [Serializable] class type stays null in this stub's copy, while
            // Unity's serializer fills such a field with a new default instance.
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (depth > 10) return null;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
