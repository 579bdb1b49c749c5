// Stand-in for the Unity engine's Java bridge, written for this project. The phone platform's SDK
// (sign-in, billing) is not rebuilt: AndroidJavaClass("com.unity3d.player.UnityPlayer") hands out
// a current activity whose every Call is logged and recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made on the platform so far: method name and arguments.</summary>
        public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        public virtual void Call(string methodName, params object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            Debug.Log("platform call: " + methodName + "(" + string.Join(", ", args) + ")");
        }
        public virtual T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && currentActivity is T t) return t;
            return default(T);
        }
    }
}
