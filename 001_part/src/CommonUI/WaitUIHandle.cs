using System.Linq;
using UnityEngine;

/// <summary>
/// The modal wait view shown while the game waits for the server: one at a time, under the UI
/// root, showing a tip; it closes on Stop or by itself when its time runs out.
/// </summary>
public class WaitUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/CommonPanel/WaitPanel";

    private const int DefaultSecs = 20;
    private const string DefaultTipKey = "wait_server_tip_default";

    private static WaitUIHandle _instance;

    public static void Start()
    {
        Start(DefaultSecs, DefaultTipKey);
    }

    public static void Start(int secs)
    {
        Start(secs, DefaultTipKey);
    }

    /// <summary>
    /// Shows the wait view for at most <paramref name="secs"/> seconds with <paramref name="tip"/>
    /// (a text key or a ready text). A wait already showing takes the new tip and time.
    /// </summary>
    public static void Start(int secs, string tip)
    {
        if (_instance == null)
        {
            dfControl view = CommonUtil.GetDfControl(ViewPath);
            if (view == null)
            {
                return;
            }
            _instance = view.GetComponent<WaitUIHandle>();
        }
        _instance.Show(secs, tip);
    }

    public static void Stop()
    {
        Stop(true);
    }

    /// <summary>Closes the wait view: at once, or at the end of the frame when <paramref name="immediate"/> is false.</summary>
    public static void Stop(bool immediate)
    {
        if (_instance == null)
        {
            return;
        }
        GameObject view = _instance.gameObject;
        _instance = null;
        view.Destroy(immediate);
    }

    private void Show(int secs, string tip)
    {
        gameObject.FindCtl("TipLabel").SetText(string.IsNullOrEmpty(tip) ? DefaultTipKey : tip);
        CancelInvoke("TimeUp");
        Invoke("TimeUp", secs);
    }

    private void TimeUp()
    {
        if (_instance == this)
        {
            Stop(false);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
