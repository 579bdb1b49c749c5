using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start of the game: loads the text table, fills GameScriptProxy, puts up the UI root,
/// connects to the game server, logs in, and once the login answer is in puts up the main view.
/// Each sign-in on the platform logs in again (ThirdPartyAPI).
/// </summary>
public class GameBoot : MonoBehaviour
{
    /// <summary>Port of the game server; 0 takes the one in Resources/Config/net_setting.json.</summary>
    public static int ServerPort;

    public static bool LoggedIn { get; private set; }

    void Awake()
    {
        LoggedIn = false;
        JSONConfigManager.Clear();
        StrDict.Load();
        dfLanguageManager.Lookup = StrDict.Lookup;

        var proxy = GameScriptProxy.Instance;
        proxy.resourceProxy = new ResourceProxy();
        proxy.commonProxy = new CommonProxy();
        proxy.netProxy = new NetProxy();
        proxy.gameDataProxy = new GameDataProxy();
        proxy.fightCallBackProxy = new FightCallbackProxy();

        new GameObject("UIRoot").AddComponent<dfGUIManager>();
        ThirdPartyAPI.Create();
        ThirdPartyAPI.PrepareEvents();

        Network.ConnectFromSetting(ServerPort);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eResEliteFightBegin, FightHandle.OnFightBegin);
        MsgHandler.RegistRequestFun(eMsgRequestType.eResEliteFightBegin, FightHandle.OnFightBegin);
        LogOn();
    }

    /// <summary>Logs in to the game server as the account kept on this device.</summary>
    public static void LogOn()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, OnLogin);
        MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, OnLogin);
        var account = PlayerPrefs.GetString("account", "guest");
        Network.SendCommonMsg(eMsgEventID.eMsgEvent_LogOn, new Dictionary<string, object> { { "account", account } });
    }

    private static void OnLogin(Dictionary<string, object> msg)
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, OnLogin);
        if (msg["response_type"].ToInt() != 0)
        {
            Debug.LogError("login refused: " + msg["response_type"]);
            return;
        }
        TimeUtil.ServerOffsetSecs = msg["server_time"].ToLong() - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        GameData.Load(msg);
        // The role and its heroes both come in the login answer: the role data is reported to the channel.
        ThirdPartyAPI.OnRoleDataEnd(true, true);
        ChargeUIHandle.UpdateChargeFlag();
        ServiceInfo.UpdateServiceInfo();
        LoginSetting.Login_Data.UserName = GameData.GetStringProperty("game_account");
        LoginSetting.Login_Data.LoginServer = Network.GetServerInfo();
        MainUIHandle.Create();
        LoggedIn = true;
    }
}
