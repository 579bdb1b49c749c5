// Stand-in for the Unity engine's scene and player loop, written for this project: it keeps the live
// objects, wakes components, runs each frame and destroys objects at the end of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Scene
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(Object target, float at)> pendingDestroy = new List<(Object, float)>();

        internal static void Register(GameObject go) { all.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return all.Where(g => !g.destroyed).ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; mb.CallMessage("Awake"); }
            if (mb.enabled && !mb.destroyed) mb.CallMessage("OnEnable");
        }

        /// <summary>An object and its children became active or inactive in the hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (active) Awaken(mb);
                else if (mb.awoken && mb.enabled) mb.CallMessage("OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) ActivationChanged(child.gameObject, active);
        }

        internal static void QueueDestroy(Object target, float at) { pendingDestroy.Add((target, at)); }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                // As in Unity, the object's OnDestroy calls run before its children's, with its
                // components and hierarchy still whole.
                Component[] own = go.components.Where(c => !(c is Transform)).ToArray();
                foreach (Component c in own) SendDestroyMessages(c);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in own) c.destroyed = true;
                go.transform.SetParentRaw(null);
                go.transform.destroyed = true;
                go.destroyed = true;
                all.Remove(go);
            }
            else if (target is Component c)
            {
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.components.Remove(c); }
            }
            else target.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            SendDestroyMessages(c);
            c.destroyed = true;
        }

        static void SendDestroyMessages(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) mb.CallMessage("OnDisable");
                mb.CallMessage("OnDestroy");
            }
        }

        /// <summary>One frame: Start/Update/invokes/coroutines of every active behaviour, then due destroys.</summary>
        internal static void RunFrame()
        {
            // Each behaviour's due invokes and coroutines run right after its own Update here.
            // Unity resumes coroutines only after every Update of the frame has run.
            foreach (GameObject go in AllObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) mb.Tick();
            foreach (var p in pendingDestroy.ToArray())
                if (p.at <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.target); }
        }

        internal static void Quit()
        {
            foreach (GameObject go in AllObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) mb.CallMessage("OnApplicationQuit");
        }

        internal static void Clear()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            all.Clear();
            pendingDestroy.Clear();
        }
    }
}
