using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The message box: title, text, OK and Cancel buttons and a cost line, one at a time under the
/// UI root. ClickOK is the caller's action for OK; the box takes it on its first frame, runs it once
/// on OK and drops it when the box closes either way, so an action never carries over to a later box.
/// </summary>
public class MessageBoxUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/CommonPanel/MessageBoxPanel";

    /// <summary>The buttons: OK alone, or OK and Cancel.</summary>
    public enum eBtnType
    {
        OK = 1,
        BuyCancel = 2,
    }

    /// <summary>What the box costs: nothing shown, or the gold of the cost line.</summary>
    public enum eCostType
    {
        Common = 1,
        Gold = 2,
    }

    /// <summary>The caller's action for OK; callers set it before or add to it after ShowMessageBox.</summary>
    public static Action ClickOK;

    private static MessageBoxUIHandle _instance;
    private Action _clickOK;

    /// <summary>
    /// Shows a box with the text <paramref name="msgKey"/> (a key or a ready text) and the title
    /// <paramref name="titleKey"/> (none when empty). Empty button keys show "sure" and "cancel".
    /// <paramref name="btnType"/> and <paramref name="costType"/> are eBtnType and eCostType values
    /// (MessageBoxMgr and MsgBoxType name the same numbers). Every caller passes "" and 0 for
    /// <paramref name="extraKey"/> and <paramref name="extraValue"/>; the box does not use them.
    /// </summary>
    public static void ShowMessageBox(string msgKey, string titleKey, string okKey = "", string cancelKey = "",
        int btnType = (int)eBtnType.BuyCancel, int costType = (int)eCostType.Common, int cost = 0,
        string extraKey = "", int extraValue = 0)
    {
        ShowMessageBox(msgKey, titleKey, okKey, cancelKey, (eBtnType)btnType, (eCostType)costType, cost, extraKey, extraValue);
    }

    public static void ShowMessageBox(string msgKey, string titleKey, string okKey, string cancelKey,
        eBtnType btnType, eCostType costType, int cost, string extraKey, int extraValue)
    {
        if (_instance != null)
        {
            // A new box replaces the open one, whose action goes with it; the caller's ClickOK is
            // kept for the new box.
            _instance.Close();
        }
        dfControl view = CommonUtil.GetDfControl(ViewPath);
        if (view == null)
        {
            return;
        }
        _instance = view.GetComponent<MessageBoxUIHandle>();
        _instance.Init(msgKey, titleKey, okKey, cancelKey, btnType, costType, cost);
    }

    /// <summary>A box saying the gold is short; its OK opens charging.</summary>
    public static void ShowChargeTip(string textKey, string titleKey)
    {
        ClickOK = OpenCharge;
        ShowMessageBox(textKey, titleKey);
    }

    private static void OpenCharge()
    {
        ChargeUIHandle.Create();
    }

    private void Init(string msgKey, string titleKey, string okKey, string cancelKey,
        eBtnType btnType, eCostType costType, int cost)
    {
        GameObject go = gameObject;
        dfControl title = go.FindCtl("TitleLabel");
        title.SetVisible(!string.IsNullOrEmpty(titleKey));
        title.SetText(titleKey);
        go.FindCtl("TextLabel").SetText(msgKey);

        dfControl costLabel = go.FindCtl("CostLabel");
        costLabel.SetVisible(costType == eCostType.Gold);
        costLabel.SetText(CostText(cost));

        dfControl ok = go.FindCtl("OKButton");
        ok.SetText(string.IsNullOrEmpty(okKey) ? "sure" : okKey);
        ok.Click += OnClickOK;

        dfControl cancel = go.FindCtl("CancelButton");
        cancel.SetVisible(btnType != eBtnType.OK);
        cancel.SetText(string.IsNullOrEmpty(cancelKey) ? "cancel" : cancelKey);
        cancel.Click += OnClickCancel;
    }

    private static string CostText(int cost)
    {
        return string.Format(StrDict.GetStr("msgbox_cost_gold"), cost);
    }

    void Start()
    {
        _clickOK = ClickOK;
        ClickOK = null;
    }

    private void OnClickOK(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Action action = _clickOK ?? ClickOK;
        ClickOK = null;
        Close();
        if (action != null)
        {
            action();
        }
    }

    private void OnClickCancel(dfControl control, dfMouseEventArgs mouseEvent)
    {
        ClickOK = null;
        Close();
    }

    private void Close()
    {
        if (_instance == this)
        {
            _instance = null;
        }
        gameObject.FindCtl("OKButton").Click -= OnClickOK;
        gameObject.FindCtl("CancelButton").Click -= OnClickCancel;
        gameObject.Destroy();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
