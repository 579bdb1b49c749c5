using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The resolve altar. Its tabs choose what it works on: heroes or items to resolve (up to four,
/// picked in ResolveSelectUIHandle from its slots, a prompt warning about the best ones before
/// they go), or one hero, equipment or talisman to revert to its first state. The server's answer
/// shows what it gave. Heroes in the lineup, the role's own hero and worn items are not offered.
/// </summary>
public class ResolveAltarUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/LianhunUI/LIANHUN_MainPanel";
    private const int _MaxSelectedCount = 4;

    /// <summary>The panel hosting the spirit shop when the shop is opened on the altar (SpiritShopUIHandle sets it).</summary>
    public GameObject _shopBkgGo;
    private bool _fromShop;

    private eAltarType _altarType = eAltarType.hero;
    private List<long> _selectedIds = new List<long>();
    private object _revertItem;
    private dfSprite[] _sprSlots = new dfSprite[_MaxSelectedCount];

    private static WeakReference _wrInstance;

    public static ResolveAltarUIHandle Instance
    {
        get { return _wrInstance.ToOrigin<ResolveAltarUIHandle>(); }
    }

    /// <summary>Opens the altar on the UI root; <paramref name="fromShop"/> tells that the spirit shop opened it.</summary>
    public static void Create(bool fromShop = false)
    {
        _wrInstance = new WeakReference(CommonUtil.GetDfControl(ViewPath).AddComponent<ResolveAltarUIHandle>());
        Instance._fromShop = fromShop;
    }

    void Awake()
    {
        GameObject go = gameObject;
        go.FindCtl("CloseBtn").Click += (ctl, args) => go.Destroy();
        go.FindCtl("HeroTab").Click += (ctl, args) => SetAltarType(eAltarType.hero);
        go.FindCtl("EquipTab").Click += (ctl, args) => SetAltarType(eAltarType.equip);
        go.FindCtl("RevertTab").Click += (ctl, args) => SetAltarType(eAltarType.revert);
        go.FindCtl("ResolveBtn").Click += OnClickResolve;
        go.FindCtl("ShopBtn").Click += OnClickShop;
        for (int i = 0; i < _MaxSelectedCount; i++)
        {
            _sprSlots[i] = go.FindCtl("Slots/slot" + (i + 1)) as dfSprite;
            _sprSlots[i].Click += OnClickSlot;
        }
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeResolve, OnResult);
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeRevert, OnResult);
        AfterSelect();
    }

    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeResolve, OnResult);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeRevert, OnResult);
    }

    private void SetAltarType(eAltarType altarType)
    {
        _altarType = altarType;
        _selectedIds.Clear();
        _revertItem = null;
        AfterSelect();
    }

    /// <summary>Closes the altar when the spirit shop opened it, else opens the shop on the altar; closing that shop removes its host panel.</summary>
    private void OnClickShop(dfControl control, dfMouseEventArgs args)
    {
        if (_fromShop)
        {
            gameObject.Destroy();
            return;
        }
        SpiritShopUIHandle.Create(gameObject, () => _shopBkgGo.Destroy(), isFromLianHun: true);
    }

    private void OnClickSlot(dfControl control, dfMouseEventArgs args)
    {
        if (_altarType == eAltarType.revert)
        {
            IList heroes = FreeHeroes().Where(cp => cp.Level > 1).ToList();
            Func<ItemProperty, bool> used = ip => ip.Level > 1 || ip.IntensifyLevel > 0;
            IList equips = FreeItems().Where(ip => ip.Config.mainType == (int)eItemMainType.GENERAL && used(ip)).ToList();
            IList talismans = FreeItems().Where(ip => ip.Config.mainType == (int)eItemMainType.TREASURE && used(ip)).ToList();
            ResolveSelectUIHandle.Create(gameObject, heroes, equips, talismans);
            return;
        }
        IList list = _altarType == eAltarType.hero ? (IList)FreeHeroes().ToList()
            : FreeItems().Where(ip => ip.Config.mainType == (int)eItemMainType.GENERAL || ip.Config.mainType == (int)eItemMainType.TREASURE
                || ip.Config.canUse == (int)eCanUserType.CHANGEQUIP).ToList();
        if (list.Count == 0)
        {
            CommonUtil.DisplayHint("lianhun_nothing_to_resolve");
            return;
        }
        ResolveSelectUIHandle.Create(gameObject, list, _selectedIds.Count, _altarType);
    }

    private static IEnumerable<CortegeProperty> FreeHeroes()
    {
        return GameData.cortegeList.Values.Where(cp => cp != GameData.roleCortege && !GameData.EquipCortegeList.ContainsValue(cp));
    }

    private static IEnumerable<ItemProperty> FreeItems()
    {
        return GameData.itemList.Values.Where(ip => ip.EquipOrder == 0);
    }

    public bool CheckResolveItemSelected(long id)
    {
        return _selectedIds.Contains(id);
    }

    /// <summary>Adds one to the selection; refused (with a hint) when four are chosen.</summary>
    public bool SelecteResolveItem(long id)
    {
        if (_selectedIds.Count >= _MaxSelectedCount)
        {
            CommonUtil.DisplayHint("lianhun_manual_select_full");
            return false;
        }
        _selectedIds.Add(id);
        ResolveSelectUIHandle.Instance.RefreshSelectedCount(_selectedIds.Count);
        return true;
    }

    public void UnSelecteResolveItem(long id)
    {
        _selectedIds.Remove(id);
        ResolveSelectUIHandle.Instance.RefreshSelectedCount(_selectedIds.Count);
    }

    /// <summary>The hero (CortegeProperty) or item (ItemProperty) to revert.</summary>
    public void SelecteRevertItem(object info)
    {
        _revertItem = info;
    }

    /// <summary>Shows the selection in the slots (only the first for revert) and its count.</summary>
    public void AfterSelect()
    {
        IList chosen = Chosen();
        for (int i = 0; i < _MaxSelectedCount; i++)
        {
            _sprSlots[i].SetVisible(i == 0 || _altarType != eAltarType.revert);
            object info = i < chosen.Count ? chosen[i] : null;
            CortegeProperty cp = info as CortegeProperty;
            ItemType type = cp != null ? ItemType.eTypeCortege : ItemType.eTypeEquip;
            int typeId = cp != null ? cp.typeID : info == null ? 0 : ((ItemProperty)info).typeID;
            _sprSlots[i].SetSpriteNone();
            if (info != null) _sprSlots[i].SetIcon(type, typeId);
            _sprSlots[i].Find("name").SetText(info == null ? string.Empty : CommonUtil.GetObjectName(type, typeId));
        }
        dfControl count = gameObject.FindCtl("CountLabel");
        count.SetVisible(_altarType != eAltarType.revert);
        count.SetText(CommonUtil.Strcat("{0}/{1}", _selectedIds.Count, _MaxSelectedCount));
        gameObject.FindCtl("ResolveBtn").SetText(_altarType == eAltarType.revert ? "lianhun_revert" : "lianhun_resolve");
    }

    /// <summary>The heroes or items chosen, in the order chosen; for revert the one chosen.</summary>
    private IList Chosen()
    {
        if (_altarType == eAltarType.revert)
        {
            return _revertItem == null ? new List<object>() : new List<object> { _revertItem };
        }
        return _selectedIds.Select(id => _altarType == eAltarType.hero ? (object)GameData.cortegeList[id] : GameData.itemList[id]).ToList();
    }

    private void OnClickResolve(dfControl control, dfMouseEventArgs args)
    {
        IList chosen = Chosen();
        if (chosen.Count == 0)
        {
            CommonUtil.DisplayHint("lianhun_choose_first");
        }
        else if (!ResolveConfirmUIHandle.Create(gameObject, chosen, _altarType))
        {
            SendMsg();
        }
    }

    /// <summary>Sends the resolve of the selection, or the revert of the one chosen.</summary>
    public void SendMsg()
    {
        WaitUIHandle.Start();
        if (_altarType == eAltarType.revert)
        {
            CortegeProperty cp = _revertItem as CortegeProperty;
            Network.SendCommonMsg(eMsgEventID.eMsgRevertReq, new Dictionary<string, object>
            {
                { "object_type", (int)(cp != null ? ItemType.eTypeCortege : ItemType.eTypeEquip) },
                { "id", cp != null ? cp.ID : ((ItemProperty)_revertItem).ID },
            });
            return;
        }
        Dictionary<string, object> ids = new Dictionary<string, object>();
        for (int i = 0; i < _selectedIds.Count; i++)
        {
            ids[(i + 1).ToString()] = _selectedIds[i];
        }
        Network.SendCommonMsg(eMsgEventID.eMsgResolveReq, new Dictionary<string, object> { { "type", (int)_altarType }, { "id_list", ids } });
    }

    /// <summary>The answer to a resolve or revert: the selection is gone, the prizes show.</summary>
    private void OnResult(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() != 0)
        {
            return;
        }
        _selectedIds.Clear();
        _revertItem = null;
        AfterSelect();
        CommonUtil.DisplayPrizeWithWebData(gameObject, msg["prize_list"].ToMsg(), "getprice");
    }
}
