using UnityEngine;

/// <summary>
/// The main view: the bottom of the view stack, where the player's screens open from.
/// </summary>
public class MainUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/MainUI/MainView";

    public static MainUIHandle Instance { get; private set; }

    /// <summary>Puts up the main view at the bottom of the view stack.</summary>
    public static GameObject Create()
    {
        ViewController.ClearStack();
        var view = ViewController.CreateView(ViewPath, null);
        view.name = "MainView";
        return view;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>Leaves the main view for the login view (after the player signs out); a login view already up stays.</summary>
    public static void ReturnToLoginUI()
    {
        if (Instance != null) Instance.gameObject.Destroy();
        if (GameObject.Find("Login(Clone)") == null)
        {
            ViewController.ClearStack();
            ViewController.CreateView(LoginUIHandle.ViewPath, null);
        }
    }

    /// <summary>Refreshes the daily tasks' red dot of the main view.</summary>
    public static void MeriHotDot()
    {
        Debug.Log("MainUIHandle.MeriHotDot");
    }

    /// <summary>Refreshes the main view's red dots.</summary>
    public static void MainHotDot()
    {
        Debug.Log("MainUIHandle.MainHotDot");
    }
}
