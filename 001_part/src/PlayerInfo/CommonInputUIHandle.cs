using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The input box: a title, a text box, OK and Cancel. As the gift code input, OK sends the code
/// typed to the server and closes; the answer goes to whoever listens for it.
/// </summary>
public class CommonInputUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/CommonPanel/CommonInputPanel";

    private dfTextbox _tbxInput;
    private dfControl _btnOk;
    private dfControl _btnCancel;

    void Awake()
    {
        GameObject go = gameObject;
        _tbxInput = go.FindCtl("InputTextbox") as dfTextbox;
        _btnOk = go.FindCtl("OkButton");
        _btnCancel = go.FindCtl("CancelButton");
        _btnOk.Click += OnOk;
        _btnCancel.Click += OnCancel;
    }

    void OnDestroy()
    {
        _btnOk.Click -= OnOk;
        _btnCancel.Click -= OnCancel;
    }

    private void OnOk(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var data = new Dictionary<string, object>
        {
            { "code", _tbxInput.GetText() },
        };
        Network.SendCommonMsg(eMsgEventID.CS_PickupCoupon, data);
        gameObject.Destroy();
    }

    private void OnCancel(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        gameObject.Destroy();
    }

    /// <summary>Opens the gift code input under <paramref name="rootGo"/>.</summary>
    public static void ShowCouponInput(GameObject rootGo)
    {
        var ui = rootGo.GetdfControl().AddPrefabConcentric(ViewPath);
        ui.AddComponent<CommonInputUIHandle>();
    }
}
