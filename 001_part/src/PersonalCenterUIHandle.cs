/*
 * Shows the personal center panel with the account name and two buttons: the left one opens
 * real-name registration and the right one opens password change. Awake looks up controls by path,
 * stores each enum tag on its control and routes all clicks through one handler that switches on
 * that tag. While real-name registration is pending, this panel also listens for its reply, so on
 * success it hides the left button without being reopened. Create chooses between this panel and
 * the bind-account panel from stored account data.
 */
using UnityEngine;
using System.Collections.Generic;
using Logic;
using Egret2DEngine.projectInterface;
using CommonExtensions;

/// <summary>
/// 个人中心界面
/// </summary>
public class PersonalCenterUIHandle : MonoBehaviour
{
    enum eCtlTags
    {
        Close,
        Left,
        Right,
    }

    public dfControl btnClose;
    public dfControl btnLeft;
    public dfControl btnRight;
    public dfLabel lblAccount;
    public dfRichTextLabel rtxDesc2;

    /// <summary>
    /// Maps each tag to its clickable control. OnDestroy walks this map to detach the click
    /// handler.
    /// </summary>
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    private static int _turn = 0;

    void Awake()
    {
        var ctlStrs = new Dictionary<eCtlTags, string>()
        {
            {eCtlTags.Close,"MainPanel/CloseButton"},
            {eCtlTags.Left,"MainPanel/InnerPanel/LeftButton"},
            {eCtlTags.Right,"MainPanel/InnerPanel/RightButton"},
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
        btnLeft = _clickCtls[eCtlTags.Left];
        btnRight = _clickCtls[eCtlTags.Right];
        lblAccount = gameObj.FindCtl("MainPanel/InnerPanel/AccountLabel") as dfLabel;
        rtxDesc2 = gameObj.FindCtl("MainPanel/InnerPanel/Desc2Label") as dfRichTextLabel;
        Init();
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        // Awake set Tag to an eCtlTags value, so the cast holds for every control in _clickCtls.
        var ctlTag = (eCtlTags)ctl.Tag;
        Print.P(new object[] { "CtlClickHandler", ctlTag });
        switch (ctlTag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.Left:
                // Re-registers this panel's receiver for the real-name reply before opening the
                // form, so when RegisterIdUIHandle's request succeeds, this panel updates its
                // buttons too.
                MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
                MsgHandler.RegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
                RegisterIdUIHandle.Create(PlayerInfoUIHandle.RootGo);
                break;
            case eCtlTags.Right:
                ChangePasswordUIHandle.Create(PlayerInfoUIHandle.RootGo);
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

    /// <summary>
    /// Called when an ID card number is already stored or when the real-name request succeeds. The
    /// left button is hidden and only the right one stays.
    /// </summary>
    private void AdjustBtnPos()
    {
        btnLeft.SetVisible(false);
        btnRight.SetRelativePosition(198, 274);
    }

    private void Init()
    {
        rtxDesc2.SetText(StrDict.GetStr("personal_desc3"));
        string name = GameData.GetStringProperty("pf_username");
        lblAccount.SetText(name);
        string id_card_num = GameData.GetStringProperty("id_card_num");
        // An empty stored number means real-name registration is not done yet, so both buttons
        // stay.
        if (id_card_num != string.Empty)
        {
            AdjustBtnPos();
        }
    }

    private void RequestReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        // msg must carry request_type and response_type, because a missing key throws from the
        // dictionary indexer.
        eMsgRequestType msgRequest = (eMsgRequestType)msg["request_type"].ToInt();
        eMsgResponseType msgResponse = (eMsgResponseType)msg["response_type"].ToInt();
        if (msgRequest == eMsgRequestType.eRequestRegisterReal)
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequestRegisterReal, RequestReceiver);
            if (msgResponse == eMsgResponseType.eResponseSuccess)
            {
                AdjustBtnPos();
            }
        }
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="rootGo"></param>
    public static void Create(GameObject rootGo)
    {
        string name = GameData.GetStringProperty("pf_username");
        string game_accoun = GameData.GetStringProperty("game_account");
        // Equal values, as QuickRegisterUIHandle stores them after registering, mean the account
        // is bound. Otherwise the user is sent to bind one.
        if (name == game_accoun)
        {
            var ctl = rootGo.GetdfControl().AddPrefabWithPosition(@"UIPanel/MainUI/PersonalCenterPanel", new Vector3(0, 0, 0));
            ctl.AddComponent<PersonalCenterUIHandle>();
        }
        else {
            //绑定账号:注册 登录
            BindAccountUIHandle.Create(rootGo);
        }
    }
}
