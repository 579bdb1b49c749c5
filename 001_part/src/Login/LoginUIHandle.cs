using UnityEngine;

/// <summary>
/// The login view, put up when the player signs out. ThirdPartyAPI finds it by its object name,
/// "Login(Clone)".
/// </summary>
public class LoginUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/LoginUI/Login";

    /// <summary>Shows the login view (after the channel's own sign-in).</summary>
    public void ShowLoginUI()
    {
        GetComponent<dfControl>().SetVisible(true);
    }
}
