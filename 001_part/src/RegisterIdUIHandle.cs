/*
 * Runs the real-name verification form: it shows the current account, takes a real name and an ID
 * number, and sends them to the server. Awake wires controls by path and tag, as the other panels
 * do. Clicking an input or its hint hides that hint, the left button submits, and the close and
 * right buttons destroy the panel. On a successful reply, the ID card number, real name and
 * registration time from the reply are stored in GameData and the panel closes.
 * PersonalCenterUIHandle reads that ID card number to drop its own registration button.
 */
using UnityEngine;
using System.Collections.Generic;
using Logic;
using Egret2DEngine.projectInterface;
using CommonExtensions;

/// <summary>
/// 注册实名认证
/// </summary>
public class RegisterIdUIHandle : MonoBehaviour
{
    enum eCtlTags
    {
        Close,
        Left,
        Right,
        NameTbx,
        IdTbx,
        NameHint,
        IdHint,
    }

    public dfControl btnClose;
    public dfControl btnLeft;
    public dfControl btnRight;
    public dfLabel lblAccount;
    public dfLabel lblNameHint;
    public dfLabel lblIdHint;
    public dfTextbox tbxName;
    public dfTextbox tbxId;

    /// <summary>
    /// Holds every tagged control, including inputs and hint labels, keyed by tag. OnDestroy uses
    /// it to detach the click handler.
    /// </summary>
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    void Awake()
    {
        var ctlStrs = new Dictionary<eCtlTags, string>()
        {
            {eCtlTags.Close,"MainPanel/CloseButton"},
            {eCtlTags.Left,"MainPanel/InnerPanel/LeftButton"},
            {eCtlTags.Right,"MainPanel/InnerPanel/RightButton"},
            {eCtlTags.NameTbx,"MainPanel/InnerPanel/InputPanel/NameTextbox"},
            {eCtlTags.IdTbx,"MainPanel/InnerPanel/InputPanel/IDTextbox"},
            {eCtlTags.NameHint,"MainPanel/InnerPanel/InputPanel/NameTextbox/NameHintLabel"},
            {eCtlTags.IdHint,"MainPanel/InnerPanel/InputPanel/IDTextbox/IDHintLabel"},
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

        tbxName = _clickCtls[eCtlTags.NameTbx] as dfTextbox;
        tbxId = _clickCtls[eCtlTags.IdTbx] as dfTextbox;
        lblNameHint = _clickCtls[eCtlTags.NameHint] as dfLabel;
        lblIdHint = _clickCtls[eCtlTags.IdHint] as dfLabel;

        // The account label is found separately and is not tagged, so clicking it does nothing.
        lblAccount = gameObj.FindCtl("MainPanel/InnerPanel/AccountLabel") as dfLabel;

        Init();
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var ctlTag = (eCtlTags)ctl.Tag;
        Print.P(new object[] { "CtlClickHandler", ctlTag });
        switch (ctlTag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.Left:
                string name = tbxName.GetText();
                string id = tbxId.GetText();
                Print.Pf("Name=[{0}] Identify=[{1}]", name, id);
                SendMsg(name, id);
                break;
            case eCtlTags.Right:
                Clear();
                break;
            case eCtlTags.NameTbx:
            case eCtlTags.NameHint:
                lblNameHint.SetVisible(false);
                break;
            case eCtlTags.IdTbx:
            case eCtlTags.IdHint:
                lblIdHint.SetVisible(false);
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    private void Clear()
    {
        gameObject.Destroy();
    }

    private void Init()
    {
        string name = GameData.GetStringProperty("pf_username");
        // Shows pf_username, the same property the personal center displays.
        lblAccount.SetText(name);
    }

    private void RequestReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        Print.P(new object[] { "RegisterReal RequestReceiver", msg });
        eMsgRequestType msgRequest = (eMsgRequestType)msg["request_type"].ToInt();
        eMsgResponseType msgResponse = (eMsgResponseType)msg["response_type"].ToInt();
        // Replies of other request types only stop the wait indicator.
        if (msgRequest == eMsgRequestType.eRequestRegisterReal)
        {
            // Listening ends after the first real-name reply, success or not. A failed reply
            // leaves the form open for another submit, which registers the listener again.
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
            if (msgResponse == eMsgResponseType.eResponseSuccess)
            {
                CommonUtil.DisplayHint("register_real_success");
                // msg["account"] must be a nested dictionary holding id_card_num, real_name and
                // real_register_time. The last value is stored under register_real_time.
                var account_info = (Dictionary<string, object>)msg["account"];
                GameData.SetStringProperty("id_card_num", account_info["id_card_num"].ToString());
                GameData.SetStringProperty("real_name", account_info["real_name"].ToString());
                GameData.SetStringProperty("register_real_time", account_info["real_register_time"].ToString());
                Clear();
            }
        }
    }

    /// <summary>
    /// 发送
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    private void SendMsg(string name,string id)
    {
        // Both fields are required. For example, an empty ID number shows the personal_desc4 hint,
        // and neither the request nor the wait indicator starts.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(id))
        {
            CommonUtil.DisplayHint("personal_desc4");
            return;
        }
        WaitUIHandle.Start();
        // Remove-then-add keeps a single listener if Left is pressed repeatedly.
        // PersonalCenterUIHandle may hold its own listener for the same type.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
        var msgCont = new Dictionary<string, object>
        {
            {"name",name},
            {"identity_card",id},
        };
        // The ID number is sent as typed, under identity_card, with no format check here.
        Network.SendCommonMsg(eMsgEventID.eMsgEventRegisterReal, msgCont);
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="rootGo"></param>
    public static void Create(GameObject rootGo)
    {
        // Called from the personal center's left button with the same root object.
        var ctl = rootGo.GetdfControl().AddPrefabWithPosition(@"UIPanel/MainUI/RegisterIdPanel", new Vector3(0, 0, 0));
        ctl.AddComponent<RegisterIdUIHandle>();
    }
}
