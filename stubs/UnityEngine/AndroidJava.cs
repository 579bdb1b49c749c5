// Stand-in for the Unity engine's Java bridge and, behind it, the phone platform's SDK, written for
// this project. Sign-in and billing are not rebuilt: AndroidJavaClass("com.unity3d.player.UnityPlayer")
// hands out a current activity whose every Call is logged and recorded, and which answers the way
// the platform would, through a message to the game's "ThirdParty" object delivered on the next
// frame (as UnitySendMessage does): debug set and init answer "0" and then report the channel flag,
// sign-in (also through WeChat or QQ) and an account switch answer a local guest identity, sign-out
// answers "0". Billing always answers unpaid (the App Store purchase, which has no order but a
// product id, through its own callback).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made on the platform so far: method name and arguments.</summary>
        public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        /// <summary>The channel number the platform reports after init.</summary>
        public static string ChannelFlag = "0";

        static readonly Queue<KeyValuePair<string, string>> answers = new Queue<KeyValuePair<string, string>>();

        public virtual void Call(string methodName, params object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            Debug.Log("platform call: " + methodName + "(" + string.Join(", ", args) + ")");
            switch (methodName)
            {
                case "SDK_setDebug": Answer("onSetDebugCallback", "0"); break;
                case "SDK_init": Answer("onInitCallback", "0"); Answer("onGetFlag", ChannelFlag); break;
                case "SDK_login":
                case "SDK_login_WX":
                case "SDK_login_QQ":
                case "SDK_switchAccount":
                    Answer("getIdCallback", "local-guest");
                    Answer("getNameCallback", "Guest");
                    Answer("getTokenCallback", "local-guest-token");
                    Answer("onLoginCallback", "0");
                    break;
                case "SDK_logout": Answer("onLogoutCallback", "0"); break;
                case "SDK_payment":
                    bool appStore = args.Length > 7 && args[0] == null && args[7] != null;
                    Answer(appStore ? "OnIosPurchaseCallback" : "onPayResultCallback", "1");
                    break;
            }
        }

        static void Answer(string method, string value) { answers.Enqueue(new KeyValuePair<string, string>(method, value)); }

        /// <summary>Delivers the platform's answers queued so far to the "ThirdParty" object.</summary>
        internal static void DeliverAnswers()
        {
            int count = answers.Count;
            for (int i = 0; i < count; i++)
            {
                KeyValuePair<string, string> a = answers.Dequeue();
                GameObject target = GameObject.Find("ThirdParty");
                if (target == null) Debug.LogError("platform answer " + a.Key + " has no ThirdParty object");
                else target.SendMessage(a.Key, a.Value);
            }
        }

        internal static void Reset() { answers.Clear(); Calls.Clear(); ChannelFlag = "0"; }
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
