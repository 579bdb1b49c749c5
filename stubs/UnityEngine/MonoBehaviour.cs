// Stand-in for the Unity engine's MonoBehaviour, written for this project: Unity's messages found
// by name (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit), coroutines with
// WaitForSeconds, Invoke/InvokeRepeating/CancelInvoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        List<Routine> routines = new List<Routine>();
        List<Invocation> invocations = new List<Invocation>();

        class Routine { public IEnumerator body; public float resumeAt; public bool done; }
        class Invocation { public string method; public float at; public float rate; }

        internal override void ResetForCopy()
        {
            base.ResetForCopy();
            awoken = started = false;
            routines = new List<Routine>();
            invocations = new List<Invocation>();
        }

        internal bool CallMessage(string message)
        {
            MethodInfo m = FindMessage(GetType(), message);
            if (m == null) return false;
            // A message that returns IEnumerator, such as a coroutine Start, runs none of its body
            // here. Unity runs such a message as a coroutine.
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindMessage(Type type, string message)
        {
            if (messageCache.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            messageCache[(type, message)] = found;
            return found;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { body = routine };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { r.done = true; return; }
            // Only WaitForSeconds gives a real delay here. A yielded Coroutine is not waited on
            // the way Unity waits for it to finish.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + float.Epsilon;
        }

        public void Invoke(string methodName, float time) { invocations.Add(new Invocation { method = methodName, at = Time.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Invocation { method = methodName, at = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }

        /// <summary>One frame of this behaviour: Start if due, Update, then due invokes and coroutines.</summary>
        internal void Tick()
        {
            // Coroutines pause here while the behaviour is disabled and resume once it is enabled
            // again. Unity keeps them running on a disabled component and stops them when the
            // object goes inactive.
            if (!isActiveAndEnabled) return;
            if (!started) { started = true; CallMessage("Start"); }
            if (destroyed || !isActiveAndEnabled) return;
            CallMessage("Update");
            foreach (Invocation inv in invocations.ToArray())
            {
                if (destroyed || !isActiveAndEnabled) return;
                if (!invocations.Contains(inv) || inv.at > Time.time) continue;
                if (inv.rate < 0) invocations.Remove(inv);
                else inv.at += inv.rate > 0 ? inv.rate : Time.deltaTime;
                CallMessage(inv.method);
            }
            foreach (Routine r in routines.ToArray())
            {
                if (destroyed || !isActiveAndEnabled) return;
                if (!r.done && r.resumeAt <= Time.time) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
