using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment picker of a lineup slot: the player's items of the slot's kind but the one worn
/// there. Choosing one sends the change; its answer closes the picker and the info screen that
/// opened it (tempControl and tempBack, hidden while the picker is open). Closing the picker
/// shows that screen again.
/// </summary>
public class AllEquipList : ItemListUIHandleBase
{
    public const string ViewPath = "UIPanel/CommonPanel/PickListPanel";

    /// <summary>The opener's screen and its background; set before Create.</summary>
    public static dfControl tempControl;
    public static dfControl tempBack;

    private int _order;
    private int _cortegeType;

    public static void Create(GameObject parent, int order, ItemSubType subType, int cortegeType)
    {
        AllEquipList list = Open<AllEquipList>(parent, ViewPath);
        list._order = order;
        list._cortegeType = cortegeType;
        list.Init(subType);
    }

    private void Init(ItemSubType subType)
    {
        ShowOpener(false);
        gameObject.FindCtl("CloseBtn").Click += (ctl, args) => Close();
        dfScrollPanel rows = gameObject.FindCtl("ListPanel") as dfScrollPanel;
        foreach (ItemProperty ip in GameData.itemList.Values)
        {
            if (ip.Config.equipIndex == (int)subType && ip.EquipOrder != _order)
            {
                long id = ip.ID;
                AddRow(rows, (int)ItemType.eTypeEquip, ip.typeID, ip.Level, (ctl, args) => Choose(id));
            }
        }
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipCortegeAttributesReset, OnChangeResult);
    }

    private void Choose(long id)
    {
        WaitUIHandle.Start();
        Network.SendCommonMsg(eMsgEventID.eMsgEquipChangeReq, new Dictionary<string, object>
        {
            { "order", _order },
            { "id", id },
            { "cortege_type", _cortegeType },
        });
    }

    private void OnChangeResult(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            if (tempControl != null) tempControl.gameObject.Destroy();
            if (tempBack != null) tempBack.gameObject.Destroy();
            tempControl = tempBack = null;
            gameObject.Destroy();
        }
    }

    private void Close()
    {
        ShowOpener(true);
        tempControl = tempBack = null;
        gameObject.Destroy();
    }

    private static void ShowOpener(bool show)
    {
        if (tempControl != null) tempControl.SetVisible(show);
        if (tempBack != null) tempBack.SetVisible(show);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipCortegeAttributesReset, OnChangeResult);
    }
}
