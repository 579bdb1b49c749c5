/*
 * Builds one row in the selection scroll panel, for either a hero (CortegeProperty) or an item
 * (ItemProperty). Create picks the row prefab from the runtime type, attaches this component and
 * calls Init. Init hands the drawing to HeroInfoSlot or EquipInfoSlot, then shows either a revert
 * button (revert altar) or a resolve checkbox (all other altars). The button passes the row's
 * object to ResolveAltarUIHandle and closes the selection window. The checkbox asks
 * ResolveAltarUIHandle to select or unselect the row's id, and unticks itself if the altar
 * refuses.
 */
using System;
using UnityEngine;

/// <summary>
/// 联合选中或单独选中的显示item
/// </summary>
public class ResolveScrollItemUIHandle : MonoBehaviour
{
    private dfControl _btnRevert = null;

    private dfCheckbox _cbxResolve = null;

    private dfLabel _lblName = null;
    private dfLabel _lblLevel = null;
    private dfSprite _sprIcon = null;
    private dfLabel _lblPower = null;
    private dfSprite _sprStar = null;
    private dfLabel _lblEquipOnDesc = null;
    private dfLabel _lblEquipOn = null;

    private CortegeProperty _cp = null;
    private ItemProperty _ip = null;

    /// <summary>
    /// The entity ID, used as the key in every selection call to ResolveAltarUIHandle.
    /// </summary>
    private long _id = 0;

    void Awake()
    { }

    private void Init(object info, eAltarType altarType)
    {
        GameObject go = this.gameObject;
        dfControl ctl = go.GetdfControl();

        // Exact type comparison; Create already filtered the types, so anything else here is
        // treated as an ItemProperty.
        System.Type infoType = info.GetType();
        if (infoType == typeof(CortegeProperty))
        {
            _cp = (CortegeProperty)info;
            _id = _cp.ID;
            HeroInfoSlot hero = ctl.AddComponent<HeroInfoSlot>();
            hero.HeroInfo = _cp;
            hero.MainPanel = ctl;
            hero.FindControls();
            hero.InitOneHero(false);
        }
        else
        {
            _ip = (ItemProperty)info;
            _id = _ip.ID;
            EquipInfoSlot equip = ctl.AddComponent<EquipInfoSlot>();
            equip.MainPanel = ctl;
            equip.ItemInfo = _ip;
            equip.FindControls();
            equip.ShowInfo(true);
        }

        _btnRevert = go.FindCtl("SelectPanel/SelectButton");
        _cbxResolve = go.FindCtl("SelectPanel/CheckBox") as dfCheckbox;

        _btnRevert.SetVisible(altarType == eAltarType.revert);
        _btnRevert.Click += CtlClickHandler;
        
        _cbxResolve.SetVisible(altarType != eAltarType.revert);
        // Starts ticked if the altar already holds this id. It is set before CheckChanged is
        // hooked, so setting the start state never reaches the handler.
        _cbxResolve.SetChecked(ResolveAltarUIHandle.Instance.CheckResolveItemSelected(_id));
        _cbxResolve.CheckChanged += CbxChangeHandler;
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        // Whichever of _cp and _ip Init filled.
        object obj = _cp == null ? (object)_ip : (object)_cp;
        ResolveAltarUIHandle.Instance.SelecteRevertItem(obj);
        ResolveSelectUIHandle.Instance.Clear();
    }

    /// <summary>
    /// Marks the untick that the handler itself causes when the altar refuses a selection. If
    /// SetChecked(false) then raises CheckChanged(false), the flag is cleared and
    /// UnSelecteResolveItem is skipped, because nothing was selected.
    /// </summary>
    private bool _isClick = false;
    private void CbxChangeHandler(dfControl ctl, bool value)
    {
        if (value)
        {
            if (!ResolveAltarUIHandle.Instance.SelecteResolveItem(_id))
            {
                _isClick = true;
                (ctl as dfCheckbox).SetChecked(false);
            }
        }
        else
        {
            if (_isClick)
            {
                _isClick = false;
            }
            else
            {
                ResolveAltarUIHandle.Instance.UnSelecteResolveItem(_id);
            }
        }
    }
    
    void OnDestroy()
    {
        // Both controls are found and hooked in Init.
        _btnRevert.Click -= CtlClickHandler;
        _cbxResolve.CheckChanged -= CbxChangeHandler;
    }

    /// <summary>
    /// Types other than exactly CortegeProperty or ItemProperty log an error, and no row is added.
    /// </summary>
    public static void Create(dfScrollPanel fatherScp, object info, eAltarType altarType)
    {
        dfControl infoPanel = null;
        Type infoType = info.GetType();
        if (infoType == typeof(CortegeProperty))
        {
            infoPanel = fatherScp.AddPrefab("UIPanel/LianhunUI/LIANHUN_HeroItemPanel");
        }
        else if (infoType == typeof(ItemProperty))
        {
            infoPanel = fatherScp.AddPrefab("UIPanel/LianhunUI/LIANHUN_EquipItemPanel");
        }
        if (infoPanel == null)
        {
            CommonExtensions.Print.Ef("object info type is wrong, type=[{0}] in ResolveScrollItemUIHandle.Create", new object[] { infoType.Name });
            return;
        }

        ResolveScrollItemUIHandle handle = infoPanel.AddComponent<ResolveScrollItemUIHandle>();
        handle.Init(info, altarType);
    }
}
