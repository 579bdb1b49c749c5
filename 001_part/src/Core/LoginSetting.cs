using UnityEngine;

/// <summary>The login of this session: account, password and server; a bound account is kept in PlayerPrefs.</summary>
public static class LoginSetting
{
    public class LoginData
    {
        public string UserName = "";
        public ServerInfo LoginServer = new ServerInfo();
    }

    public static LoginData Login_Data = new LoginData();

    /// <summary>Remembers the account that the player bound, for the next login.</summary>
    public static void BindAccount(string account, string password)
    {
        Login_Data.UserName = account;
        PlayerPrefs.SetString("account", account);
        PlayerPrefs.SetString("password", password);
        PlayerPrefs.Save();
    }

    /// <summary>Whether the channel is one of the CPS channels (PLATFORM_CPS up to PLATFORM_CPS + 99).</summary>
    public static bool IsCpsPlatform(PlatformType platform)
    {
        return platform >= PlatformType.PLATFORM_CPS && (int)platform < (int)PlatformType.PLATFORM_CPS + 100;
    }
}
