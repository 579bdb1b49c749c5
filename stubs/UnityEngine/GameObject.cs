// Stand-in for the Unity engine's GameObject, written for this project: components, activation
// (Awake/OnEnable/OnDisable as Unity runs them), look-up by name, cloning and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool activeSelfValue = true;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Transform tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            if (!asset) Scene.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Scene.ActivationChanged(this, isActive);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) Scene.Awaken(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !ReferenceEquals(c, null) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            GameObject go = t.gameObject;
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (Component c in go.components) if (c is T x && !c.destroyed) found.Add(x);
            foreach (Transform child in t.children) Collect(child, includeInactive, found);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, as Unity does.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) { m.Invoke(c, null); received = true; break; }
                    if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) { m.Invoke(c, new[] { value }); received = true; break; }
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Finds an active object by name, or by path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Scene.Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Scene.AllObjects()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Deep copy of this object and its children; references between them are pointed at the copies.</summary>
        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(this, map);
            foreach (Object o in map.Values)
                if (o is Component c) Remap(c, map);
            copy.name = name + "(Clone)";
            if (copy.activeInHierarchy) Scene.ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name, true);
            copy.activeSelfValue = src.activeSelfValue;
            copy.layer = src.layer;
            map[src] = copy;
            Transform st = src.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // Every field is copied as it stands, so a list or array field ends up shared by
                // the original and the copy. Unity's Instantiate copies only serialized fields,
                // gives the copy its own lists and arrays, and leaves the other fields as the
                // component's constructor sets them.
                Component cc = (Component)c.ShallowCopy();
                cc.ResetForCopy();
                cc.Attach(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                CopyTree(child.gameObject, map).transform.SetParentRaw(ct);
            }
            copy.isAsset = false;
            Scene.Register(copy);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object r)) f.SetValue(c, r);
                }
        }
    }
}
