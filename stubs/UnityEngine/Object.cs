// Stand-in for the Unity engine's Object, written for this project: names, destruction (with
// Unity's "destroyed equals null" rule), cloning and the scene-wide look-ups the game calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>Destroys the object at the end of the frame (components and objects alike).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Scene.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Scene.DestroyNow(obj);
        }
        /// <summary>
        /// This does nothing here. Unity keeps the target alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Scene.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return go.Clone();
            if (original is Component comp) { GameObject c = comp.gameObject.Clone(); return c.GetComponent(comp.GetType()); }
            return original.CloneAsset();
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); return o; }
        internal object ShallowCopy() { return MemberwiseClone(); }
    }

    /// <summary>Marks a method as a context-menu entry in the editor; the stand-in ignores it.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
