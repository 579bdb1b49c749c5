/*
 * Shows the bind-account panel and sends the bind request. Create adds the prefab and this
 * component. Awake finds each named child control, stores its enum value in the control's Tag, and
 * sends every click to one handler that switches on that tag. Pressing Bind reads both textboxes.
 * SendMsg validates them, shows a wait indicator, registers RequestReceiver for the bind request,
 * and sends the account with an MD5 of the password. On success the receiver saves the account
 * from the reply locally, passes it to LoginSetting with the password kept from SendMsg, and
 * destroys the panel.
 */
using System.Collections.Generic;
using CommonExtensions;
using UnityEngine;

public class BindAccountUIHandle : MonoBehaviour
{
    #region 引用

    public dfControl btnClose;
    public dfControl btnQuickReg;   //快速注册
    public dfControl btnBind;

    public dfLabel lblNameHint;
    public dfLabel lblPasswordHint;

    public dfTextbox tbxName;
    public dfTextbox tbxPassword;

    #endregion

    #region var

    //发送时输入的值
    private string _account;
    private string _password;

    /// <summary>
    /// Filled in Awake and keyed by tag. OnDestroy walks its values to detach the click handler.
    /// </summary>
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    //const value
    private enum eCtlTags
    {
        Close = 0,
        QuickReg,
        Bind,
        NameTbx,
        PswTbx,
        NameHint,
        PswHint,
    }


    #endregion

    #region MonoBehaviour function

    private void Awake()
    {
        // Paths are relative to this GameObject. Every entry gets a click subscription, including
        // the textboxes and hint labels, so clicking a field or its hint hides that hint.
        var dic = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close, "MainPanel/CloseButton" },
            {eCtlTags.QuickReg, "MainPanel/InnerPanel/QuickRegisterButton"},
            { eCtlTags.Bind, "MainPanel/InnerPanel/BindButton" },
            {eCtlTags.NameTbx, "MainPanel/InnerPanel/InputPanel/NameTextbox"},
            {eCtlTags.PswTbx, "MainPanel/InnerPanel/InputPanel/PasswordTextbox"},
            {eCtlTags.NameHint, "MainPanel/InnerPanel/InputPanel/NameTextbox/NameHintLabel"},
            {eCtlTags.PswHint, "MainPanel/InnerPanel/InputPanel/PasswordTextbox/PasswordHintLabel"},
        };

        var rootGo = gameObject;
        foreach (var elm in dic)
        {
            var tag = elm.Key;
            // The result is used without a check, so each path must exist in the prefab.
            var ctl = rootGo.FindCtl(elm.Value);
            // The enum value stored here is what CtlClickHandler casts back to decide what was
            // clicked.
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;

            _clickCtls.Add(tag, ctl);
        }

        // These assignments replace whatever the public fields held before, using the controls
        // just found.
        tbxName = _clickCtls[eCtlTags.NameTbx] as dfTextbox;
        tbxPassword = _clickCtls[eCtlTags.PswTbx] as dfTextbox;
        lblNameHint = _clickCtls[eCtlTags.NameHint] as dfLabel;
        lblPasswordHint = _clickCtls[eCtlTags.PswHint] as dfLabel;
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)ctl.Tag;
        Print.P("CtlClickHandler", tag);

        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.QuickReg:
                // The quick-register panel opens under PlayerInfoUIHandle.RootGo, and this panel
                // stays open.
                QuickRegisterUIHandle.Create(PlayerInfoUIHandle.RootGo);
                break;
            case eCtlTags.Bind:
                var account = tbxName.GetText();
                var psword = tbxPassword.GetText();
                Print.Pf("Account=[{0}]", account);
                // Validation happens inside SendMsg, so invalid input sends nothing.
                SendMsg(account, psword);
                break;

            case eCtlTags.NameTbx:
            case eCtlTags.NameHint:
                lblNameHint.SetVisible(false);
                break;

            case eCtlTags.PswTbx:
            case eCtlTags.PswHint:
                lblPasswordHint.SetVisible(false);
                break;

            default:
                break;
        }
    }

    private void OnDestroy()
    {
        // Removes the receiver so a reply arriving after the panel is gone is not delivered to it.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_BindAccount, RequestReceiver);

        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    #endregion

    #region private function

    private void Clear()
    {
        GameObjectExtensions.Destroy(gameObject, false);
    }

    private void RequestReceiver(Dictionary<string, object> msg)
    {
        // Stops the indicator started in SendMsg, before the message type is checked.
        WaitUIHandle.Stop();
        Print.P("ActivateAccount RequestReceiver", msg);
        var requestType = (eMsgRequestType)msg["request_type"].ToInt();
        var responseType = (eMsgResponseType)msg["response_type"].ToInt();

        if (requestType == eMsgRequestType.CS_BindAccount)
        {
            // Unregistered after any bind response, whatever its result. Another Bind press
            // registers again in SendMsg.
            MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_BindAccount, RequestReceiver);
            if (responseType == eMsgResponseType.SC_MsgResponse_CommonSeccess || responseType == eMsgResponseType.SC_MsgResponse_BindSuccess)
            {
                // Both success codes close the panel, but only CommonSeccess shows the
                // "bind_success" hint.
                if (responseType == eMsgResponseType.SC_MsgResponse_CommonSeccess)
                {
                    CommonUtil.DisplayHint("bind_success");
                }

                // The account comes from the server reply, not the textbox, and is written under
                // both keys below.
                var accountPsw = msg["account"].ToString();

                //更新本地账户存储
                GameData.SetStringProperty("pf_username", accountPsw);
                GameData.SetStringProperty("game_account", accountPsw);
                // The reply carries no password, so the plain-text value saved in SendMsg is used.
                LoginSetting.BindAccount(accountPsw, _password);

                //关闭当前界面
                Clear();
            }
        }
    }

    private void SendMsg(string account, string psword)
    {
        if (!CheckAccountPassword(account, psword))
        {
            return;
        }

        // Started only after validation passes, so rejected input never leaves the indicator
        // showing.
        WaitUIHandle.Start(20, "wait_server_tip_default");
        _account = account;
        _password = psword;

        // Unregistering before registering keeps repeated Bind presses from adding the receiver
        // more than once.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_BindAccount, RequestReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.CS_BindAccount, RequestReceiver);

        var data = new Dictionary<string, object>
        {	
			{"account", account},
			{"password", CommonUtil.StringToMD5(psword)},
        };
        Network.SendCommonMsg(eMsgEventID.CS_BindAccount, data);
    }

    /// <summary>
    /// Shared validator, also called by ChangePasswordUIHandle in change mode. Checks run in order,
    /// and the first failure shows one hint and returns false. Example: account "abc" and password
    /// "12345" pass the empty checks, skip the confirmation because rpsword is null, then fail the
    /// length test (5 &lt; 6) with "password_desc4".
    /// </summary>
    public static bool CheckAccountPassword(string account, string psword, string rpsword = null, bool isChangePsw = false)
    {
        // A null rpsword means there is no confirmation field. Only an explicit empty string
        // counts as missing.
        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(psword) || rpsword == string.Empty)
        {
            if (isChangePsw)
            {
                CommonUtil.DisplayHint("password_desc3");
            }
            else
            {
                CommonUtil.DisplayHint("password_desc2");
            }
            return false;
        }

        if (rpsword != null && rpsword != psword)
        {
            CommonUtil.DisplayHint("password_desc1");
            return false;
        }

        // Accepted password length is 6 to 20 characters inclusive.
        if (psword.Length < 6 || psword.Length > 20)
        {
            CommonUtil.DisplayHint("password_desc4");
            return false;
        }

        //modify password
        if (isChangePsw)
        {
            var tmpAccount = account;
            if (tmpAccount.Length < 6 || tmpAccount.Length > 20)
            {
                CommonUtil.DisplayHint("password_desc4");
                return false;
            }
            //"账户,密码不能相同"
            if (tmpAccount == psword)
            {
                CommonUtil.DisplayHint("password_desc5");
                return false;
            }
        }

        return true;
    }
    #endregion

    public static void Create(GameObject rootGo)
    {
        // Awake runs as AddComponent attaches the handle, so the controls are wired before Create
        // returns.
        var ui = rootGo.GetdfControl().AddPrefabWithPosition("UIPanel/MainUI/BindAccountPanel",
            new Vector3(0, 0, 0));
        ui.AddComponent<BindAccountUIHandle>();
    }
}
