/*
 * Shows the change-password panel. Awake tags and wires three textboxes, their hints and three
 * buttons, as the bind panel does. Modify reads the old, new and repeated passwords. SendMsg
 * validates them through BindAccountUIHandle.CheckAccountPassword in change mode, registers a
 * static receiver, sends MD5 hashes of the old and new passwords, and shows a "sent" hint. Because
 * the receiver is static, it reaches the live panel through a weak reference set in Create and
 * cleared in OnDestroy, and uses it to close the panel on success.
 */
using System;
using System.Collections.Generic;
using CommonExtensions;
using UnityEngine;

public class ChangePasswordUIHandle : MonoBehaviour
{

    #region 引用
    public dfControl btnClose;

    public dfControl btnBack;

    public dfControl btnModify;

    public dfLabel lblOldPasswordHint;

    public dfLabel lblPasswordHint;

    public dfLabel lblRePasswordHint;

    public dfTextbox tbxOldPassword;

    public dfTextbox tbxPassword;

    public dfTextbox tbxRePassword;

    #endregion

    #region var
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    //const value
    private enum eCtlTags
    {
        Close = 0,
        Back,
        Modify,
        OldPswTbx,
        PswTbx,
        RePswTbx,
        OldPswHint,
        PswHint,
        RePswHint,
    }

    /// <summary>
    /// Held weakly so the static receiver can find the panel without keeping it alive.
    /// </summary>
    private static WeakReference _wrInstance;
    public static ChangePasswordUIHandle Instance
    {
        get { return _wrInstance.ToOrigin<ChangePasswordUIHandle>(); }
    }

    #endregion

    #region MonoBehaviour function
    void Awake()
    {
        var dic = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close, "MainPanel/CloseButton" },
            {eCtlTags.Back, "MainPanel/InnerPanel/BackButton"},
            { eCtlTags.Modify, "MainPanel/InnerPanel/ModifyButton" },
            {eCtlTags.OldPswTbx, "MainPanel/InnerPanel/InputPanel/OldPasswordTextbox"},
            {eCtlTags.PswTbx, "MainPanel/InnerPanel/InputPanel/PasswordTextbox"},
            {eCtlTags.RePswTbx, "MainPanel/InnerPanel/InputPanel/RPasswordTextbox"},
            {eCtlTags.OldPswHint, "MainPanel/InnerPanel/InputPanel/OldPasswordTextbox/OldPasswordHintLabel"},
            {eCtlTags.PswHint, "MainPanel/InnerPanel/InputPanel/PasswordTextbox/PasswordHintLabel"},
            {eCtlTags.RePswHint, "MainPanel/InnerPanel/InputPanel/RPasswordTextbox/RPasswordHintLabel"},
        };

        var rootGo = gameObject;
        foreach (var elm in dic)
        {
            var tag = elm.Key;
            var ctl = rootGo.FindCtl(elm.Value);
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;

            _clickCtls.Add(tag, ctl);
        }

        tbxOldPassword = _clickCtls[eCtlTags.OldPswTbx] as dfTextbox;
        tbxPassword = _clickCtls[eCtlTags.PswTbx] as dfTextbox;
        tbxRePassword = _clickCtls[eCtlTags.RePswTbx] as dfTextbox;
        lblOldPasswordHint = _clickCtls[eCtlTags.OldPswHint] as dfLabel;
        lblPasswordHint = _clickCtls[eCtlTags.PswHint] as dfLabel;
        lblRePasswordHint = _clickCtls[eCtlTags.RePswHint] as dfLabel;
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)ctl.Tag;
        Print.P("CtlClickHandler",tag);

        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            // Same effect as Close: the panel is destroyed.
            case eCtlTags.Back:
                //back to bind or quickReg
                Clear();
                break;
            case eCtlTags.Modify:
                var oldPsword = tbxOldPassword.GetText();
                var psword = tbxPassword.GetText();
                var rpsword = tbxRePassword.GetText();
                Print.P("Modify password");
                // The old password takes the account slot of the shared validator.
                SendMsg(oldPsword, psword, rpsword);
                break;

            case eCtlTags.OldPswTbx:
            case eCtlTags.OldPswHint:
                lblOldPasswordHint.SetVisible(false);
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

    private void OnDestroy()
    {
        // Cleared so the weak reference no longer points at a destroyed panel.
        _wrInstance = null;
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

    /// <summary>
    /// Static so that it works without an instance reference. It reaches the panel only through
    /// Instance.
    /// </summary>
    private static void RequestReceiver(Dictionary<string, object> msg)
    {
        Print.P("ChangePassword RequestReceiver", msg);
        var requestType = (eMsgRequestType)msg["request_type"].ToInt();
        var responseType = (eMsgResponseType) msg["response_type"].ToInt();

        if (requestType == eMsgRequestType.CS_ChangePassword)
        {
            // Unregistered after any change-password response, whether it succeeded or failed.
            MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_ChangePassword, RequestReceiver);
            if (responseType == eMsgResponseType.SC_MsgResponse_CommonSeccess || responseType == eMsgResponseType.SC_MsgResponse_ModifySuccess)
            {
                // ModifySuccess closes the panel without a hint. Only CommonSeccess shows
                // "changePW_success".
                if (responseType == eMsgResponseType.SC_MsgResponse_CommonSeccess)
                {
                    CommonUtil.DisplayHint("changePW_success");
                }

                // Closes the panel only if it still exists.
                if (null != Instance)
                {
                    Instance.Clear();
                }
            }
        }
    }

    private void SendMsg(string opsword, string psword, string rpsword)
    {
        if (!BindAccountUIHandle.CheckAccountPassword(opsword, psword, rpsword, true))
        {
            return;
        }

        // Unregistering before registering keeps repeated Modify presses from stacking the
        // receiver.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_ChangePassword, RequestReceiver); 
        MsgHandler.RegistRequestFun(eMsgRequestType.CS_ChangePassword, RequestReceiver);

        // Both passwords are hashed. The repeated password is only checked locally and is not
        // sent.
        var data = new Dictionary<string, object>
        {	
			{"old_pw", CommonUtil.StringToMD5(opsword)},
			{"new_pw", CommonUtil.StringToMD5(psword)},
        };
        Network.SendCommonMsg(eMsgEventID.CS_ChangePassword, data);

        //tips msg
        CommonUtil.DisplayHint("changePW_send_msg");
    }


    #endregion

    #region Create function

    public static void Create(GameObject rootGo)
    {
        var ui = rootGo.GetdfControl().AddPrefabWithPosition("UIPanel/MainUI/ChangePasswordPanel",
            new Vector3(0, 0, 0));
        // The new component is stored so the static receiver can close this panel later.
        _wrInstance = new WeakReference(ui.AddComponent<ChangePasswordUIHandle>());
    }
    #endregion
}
