/*
 * Runs the quick account registration form: three textboxes with hint labels, a register button
 * and two buttons that close it. Clicking a textbox or its hint hides that hint. Register reads
 * the texts, validates them and sends one login-event message while listening for both the login
 * and the register replies. A register reply of success or already-existing stores the account as
 * both the platform user name and the game account, which PersonalCenterUIHandle.Create later
 * compares, and then closes the panel. Any other register reply leaves the form open.
 */
using UnityEngine;
using System.Collections.Generic;
using Logic;
using CommonExtensions;
using Egret2DEngine.projectInterface;

/// <summary>
/// 快速注册
/// </summary>
public class QuickRegisterUIHandle : MonoBehaviour
{
    enum eCtlTags
    {
        Close,
        Back,
        Register,
        NameTbx,
        PswTbx,
        RePswTbx,
        NameHint,
        PswHint,
        RePswHint,
    }

    public dfControl btnClose;
    public dfControl btnBack;
    public dfControl btnRegister;
    public dfLabel lblNameHint;
    public dfLabel lblPasswordHint;
    public dfLabel lblRePasswordHint;
    public dfTextbox tbxName;
    public dfTextbox tbxPassword;
    public dfTextbox tbxRePassword;

    /// <summary>
    /// All nine controls, including the textboxes and hint labels, get the click handler, which is
    /// what lets a click on an input clear its hint.
    /// </summary>
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    void Awake()
    {
        var ctlStrs = new Dictionary<eCtlTags, string>()
        {
            {eCtlTags.Close,"MainPanel/CloseButton"},
            {eCtlTags.Back,"MainPanel/InnerPanel/BackButton"},
            {eCtlTags.Register,"MainPanel/InnerPanel/RegisterButton"},
            {eCtlTags.NameTbx,"MainPanel/InnerPanel/InputPanel/NameTextbox"},
            {eCtlTags.PswTbx,"MainPanel/InnerPanel/InputPanel/PasswordTextbox"},
            {eCtlTags.RePswTbx,"MainPanel/InnerPanel/InputPanel/RPasswordTextbox"},
            {eCtlTags.NameHint,"MainPanel/InnerPanel/InputPanel/NameTextbox/NameHintLabel"},
            {eCtlTags.PswHint,"MainPanel/InnerPanel/InputPanel/PasswordTextbox/PasswordHintLabel"},
            {eCtlTags.RePswHint,"MainPanel/InnerPanel/InputPanel/RPasswordTextbox/RPasswordHintLabel"},
        };
        var gameObj = gameObject;
        foreach (var kp in ctlStrs)
        {
            var tag = kp.Key;
            var ctl = gameObj.FindCtl(kp.Value);
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }

        // Typed views of entries already in _clickCtls, so each control is looked up only once.
        tbxName = _clickCtls[eCtlTags.NameTbx] as dfTextbox;
        tbxPassword = _clickCtls[eCtlTags.PswTbx] as dfTextbox;
        tbxRePassword = _clickCtls[eCtlTags.RePswTbx] as dfTextbox;
        lblNameHint = _clickCtls[eCtlTags.NameHint] as dfLabel;
        lblPasswordHint = _clickCtls[eCtlTags.PswHint] as dfLabel;
        lblRePasswordHint = _clickCtls[eCtlTags.RePswHint] as dfLabel;
    }

    private void CtlClickHandler(dfControl ctl,dfMouseEventArgs mouseEvent)
    {
        var ctlTag=(eCtlTags)ctl.Tag;
        Print.P(new object[] { "CtlClickHandler", ctlTag });
        switch (ctlTag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.Back:
                Clear();
                break;
            case eCtlTags.Register:
                string name = tbxName.GetText();
                string psword = tbxPassword.GetText();
                string rpsword = tbxRePassword.GetText();
                Print.Pf("Account=[{0}]", name);
                // The repeated password is passed only for validation, and SendMsg never sends it.
                SendMsg(name, psword, rpsword);
                break;
            case eCtlTags.NameTbx:
            case eCtlTags.NameHint:
                lblNameHint.SetVisible(false);
                break;
            case eCtlTags.PswTbx:
            case eCtlTags.PswHint:
                lblPasswordHint.SetVisible(false);
                break;
            case eCtlTags.RePswTbx:
            case eCtlTags.RePswHint:
                lblRePasswordHint.SetVisible(false);
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        // Drops both request listeners that SendMsg may have added, in case the panel is closed
        // before a reply arrives.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, RequestReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Register, RequestReceiver);
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    private void Clear()
    {
        gameObject.Destroy();
    }

    private void RequestReceiver(Dictionary<string, object> msg)
    {
        // The wait indicator started in SendMsg stops for any reply that reaches this handler,
        // whatever its type.
        WaitUIHandle.Stop();
        Print.P(new object[] {"RegisterAccount RequestReceiver",msg });
        eMsgRequestType msgRequest = (eMsgRequestType)msg["request_type"].ToInt();
        eMsgResponseType msgResponse = (eMsgResponseType)msg["response_type"].ToInt();
        // The login reply only ends listening for that type, and no state change follows from it.
        if (msgRequest == eMsgRequestType.eRequest_LogOn)
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, RequestReceiver);
        }
        if (msgRequest == eMsgRequestType.eRequest_Register)
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Register, RequestReceiver);
            // eResponseRegisterExist is handled like success except that no success hint is shown.
            // Such a reply still stores msg["account"] and closes the panel.
            if (msgResponse == eMsgResponseType.eResponseSuccess || msgResponse == eMsgResponseType.eResponseRegisterExist)
            {
                if (msgResponse == eMsgResponseType.eResponseSuccess)
                {
                    CommonUtil.DisplayHint("register_success");
                }
                // The stored account comes from the reply, not from the textbox.
                string accountStr = msg["account"].ToString();
                GameData.SetStringProperty("pf_username",accountStr);
                GameData.SetStringProperty("game_account", accountStr);
                Clear();
            }
        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="account"></param>
    /// <param name="psword"></param>
    /// <param name="rpsword"></param>
    private void SendMsg(string account,string psword,string rpsword)
    {
        // On a false result nothing is sent, no wait indicator starts and no listener is added.
        if (!BindAccountUIHandle.CheckAccountPassword(account, psword, rpsword))
        {
            return;
        }
        WaitUIHandle.Start();
        // Each pair removes and then adds RequestReceiver, so pressing Register again does not
        // stack a second listener for the same type.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, RequestReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, RequestReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Register, RequestReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_Register, RequestReceiver);
        var msgCont = new Dictionary<string, object>
        {
            {"account",account},
            {"password",CommonUtil.StringToMD5(psword)},
        };
        // The request goes out under the login event id. RequestReceiver tells the replies apart
        // by request_type.
        Network.SendCommonMsg(eMsgEventID.eMsgEvent_LogOn, msgCont);
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="rootGo"></param>
    public static void Create(GameObject rootGo)
    {
        // The panel is added at the origin under rootGo's control and gets this handler, whose
        // Awake then wires the controls.
        var ctl = rootGo.GetdfControl().AddPrefabWithPosition(@"UIPanel/MainUI/QuickRegisterPanel", new Vector3(0, 0, 0));
        ctl.AddComponent<QuickRegisterUIHandle>();
    }
}
