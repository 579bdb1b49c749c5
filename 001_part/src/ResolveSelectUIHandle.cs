/*
 * Runs the item selection window for the altar in one of two modes. Resolve mode (any altar but
 * revert) has one scroll list, Close and Confirm buttons and a selected count label. Revert mode
 * has hero, equipment and talisman tabs and only Close. Every list is stored reversed and drawn
 * lazily: six rows when a panel is first shown, then four more at each scroll end. Three
 * dictionaries keyed by eScrollType hold the list, panel and started flag for each kind, and
 * _scrollType picks the current key. Clear tells ResolveAltarUIHandle.AfterSelect and destroys
 * both the panel and its grey background.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 选择回炉重造的物品UI 
/// </summary>
public class ResolveSelectUIHandle : MonoBehaviour
{
    /// <summary>
    /// Rows drawn the first time a panel is shown.
    /// </summary>
    private const int _StartAddItemCount = 6;
    /// <summary>
    /// Rows added each time a panel reports it has scrolled to the end.
    /// </summary>
    private const int _DynamicAddItemCount = 4;
    /// <summary>
    /// Used only as the denominator of the count label; no limit is enforced here.
    /// </summary>
    private const int _MaxSelectedCount = 4;

    private enum eCtlTags
    {
        Close, Confirm
    }

    /// <summary>
    /// The first three values match the revert tab indices in order, because
    /// SelectedIndexChangeHandler casts the tab index straight to this enum.
    /// </summary>
    private enum eScrollType
    {
        RevertHero, RevertEquip, RevertTalisman,
        Resolve,
    }

    /// <summary>
    /// Title panels and count label exist only in resolve mode; the empty tips only in revert mode.
    /// Fields for the other mode stay null.
    /// </summary>
    private dfControl _pnlHeroTitle = null;
    private dfControl _pnlEquipTitle = null;
    private dfLabel _lblSelectedCount = null;
    private dfLabel _lblEmptyTipHero = null;
    private dfLabel _lblEmptyTipEquip = null;
    private dfLabel _lblEmptyTipTalisman = null;

    private dfScrollPanel _scpResolve = null;
    private dfScrollPanel _scpRevertHero = null;
    private dfScrollPanel _scpRevertEquip = null;
    private dfScrollPanel _scpRevertTalisman = null;

    private dfTabstrip _tstRevert = null;
    private dfTabContainer _tcnRevert = null;

    private GameObject _bkgGo = null;

    private eAltarType _altarType = eAltarType.None;
    private eScrollType _scrollType = eScrollType.Resolve;

    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    void Awake()
    { }

    private void InitCtls()
    {
        GameObject rootGo = this.gameObject;

        Dictionary<eCtlTags, string> ctlPathDict;
        if (_altarType == eAltarType.revert)
        {
            ctlPathDict = new Dictionary<eCtlTags, string>()
            {
                { eCtlTags.Close, "LIANHUN_SelectCloseButton"},
            };
            _lblEmptyTipHero = rootGo.FindCtl("EmptyTipPanel/Hero") as dfLabel;
            _lblEmptyTipEquip = rootGo.FindCtl("EmptyTipPanel/Equip") as dfLabel;
            _lblEmptyTipTalisman = rootGo.FindCtl("EmptyTipPanel/Talisman") as dfLabel;

            _tcnRevert = rootGo.FindCtl("TabContainer") as dfTabContainer;

            _tstRevert = rootGo.FindCtl("Tabstrip") as dfTabstrip;
            // Linking the tabstrip to the container lets a tab choice switch the visible page.
            _tstRevert.TabPages = _tcnRevert;
            _tstRevert.SelectedIndexChanged += SelectedIndexChangeHandler;


            GameObject tabContainerGo = _tcnRevert.gameObject;
            _scpRevertHero = tabContainerGo.FindCtl("ScrollPanelHero") as dfScrollPanel;
            _scpRevertEquip = tabContainerGo.FindCtl("ScrollPanelEquip") as dfScrollPanel;
            _scpRevertTalisman = tabContainerGo.FindCtl("ScrollPanelTalisman") as dfScrollPanel;
        }
        else
        {
            ctlPathDict = new Dictionary<eCtlTags, string>()
            {   
                { eCtlTags.Close, "LIANHUN_SelectCloseButton" },
                { eCtlTags.Confirm, "LIANHUN_SelectConfirmButton" }
            };

            _pnlHeroTitle = rootGo.FindCtl("LIANHUN_HeroTitlePanel");
            _pnlEquipTitle = rootGo.FindCtl("LIANHUN_EquipTitlePanel");

            // Each title panel is shown only for its own altar type.
            _pnlHeroTitle.SetVisible(_altarType == eAltarType.hero);
            _pnlEquipTitle.SetVisible(_altarType == eAltarType.equip);

            _lblSelectedCount = rootGo.FindCtl("LIANHUN_SelectCount") as dfLabel;

            _scpResolve = rootGo.FindCtl("LIANHUN_SelectScrollPanel") as dfScrollPanel;

            _scrollType = eScrollType.Resolve;
        }

        foreach (var item in ctlPathDict)
        {
            dfControl ctl = rootGo.FindCtl(item.Value);
            ctl.Click += CtlClickHandler;
            eCtlTags tag = item.Key;
            ctl.Tag = tag;
            _clickCtls.Add(tag, ctl);
        }

        // These capture the list and panel references at this moment, so Init must assign the
        // lists before calling InitCtls. Entries for the unused mode hold null and are never read
        // while _scrollType stays within the current mode.
        _scrollItemLists = new Dictionary<eScrollType, IList>()
        {
            { eScrollType.Resolve, _resolveItemList },
            { eScrollType.RevertHero, _revertHeroList },
            { eScrollType.RevertEquip, _revertEquipList },
            { eScrollType.RevertTalisman, _revertTalismanList },
        };

        _scrollPnls = new Dictionary<eScrollType, dfScrollPanel>()
        {
            { eScrollType.Resolve, _scpResolve },
            { eScrollType.RevertHero, _scpRevertHero },
            { eScrollType.RevertEquip, _scpRevertEquip },
            { eScrollType.RevertTalisman, _scpRevertTalisman },
        };

        _scrollPnlInited = new Dictionary<eScrollType, bool>()
        {
            { eScrollType.Resolve, false},
            { eScrollType.RevertHero, false},
            { eScrollType.RevertEquip, false},
            { eScrollType.RevertTalisman, false},
        };

        // The tabstrip starts at tab 0 and raises no event for it, so the first tab is shown here.
        // InitScrollPanel is guarded per panel, so calling it below is then harmless.
        if(_tstRevert != null)
            SelectedIndexChangeHandler(_tstRevert, 0);

        // In resolve mode this draws the single list. In revert mode the first tab is already
        // started, so the guard returns at once.
        InitScrollPanel();
    }

    private void InitOneItem(object info)
    {
        // Passes the altar type so the row shows a revert button or a resolve checkbox.
        ResolveScrollItemUIHandle.Create(_scrollPnls[_scrollType], info, _altarType);
    }

    /// <summary>
    /// The panel's current row count is the index of the next entry to draw. Example: 6 rows drawn
    /// from a list of 10 draws list[6]. Once rows equal the list length, nothing is added.
    /// </summary>
    private void AddOneItem()
    {
        int count = _scrollPnls[_scrollType].GetItemCount();
        IList list = _scrollItemLists[_scrollType];
        if (count >= list.Count)
        {
            return;
        }

        object data = list[count];
        if (data == null)
        {
            CommonExtensions.Print.E("item data is null in ResolveSelectUIHandle.AddOneItem");
            return;
        }

        InitOneItem(data);
    }

    /// <summary>
    /// Adds up to four rows; AddOneItem stops quietly when the list runs out.
    /// </summary>
    private void DynamicAddScrollItem(dfControl ctl)
    {
        for (int i = 0; i < _DynamicAddItemCount; i++)
        {
            AddOneItem();
        }
    }

    private Dictionary<eScrollType, IList> _scrollItemLists;
    private Dictionary<eScrollType, dfScrollPanel> _scrollPnls;
    private Dictionary<eScrollType, bool> _scrollPnlInited;

    /// <summary>
    /// The per-panel flag makes the first rows and the scroll-end handler happen once per panel.
    /// Without it, revisiting a tab would append rows and register the handler again.
    /// </summary>
    private void InitScrollPanel()
    {
        if (_scrollPnlInited[_scrollType])
        {
            return;
        }
        _scrollPnlInited[_scrollType] = true;

        for (int i = 0; i < _StartAddItemCount; i++)
        {
            AddOneItem();
        }
        _scrollPnls[_scrollType].RegisterScrollEndHandler(DynamicAddScrollItem);
        // Starts each newly drawn panel scrolled to the top.
        _scrollPnls[_scrollType].SetScrollPosition(0, 0);
    }

    private IList _resolveItemList = null;

    private IList _revertHeroList = null;
    private IList _revertEquipList = null;
    private IList _revertTalismanList = null;

    private bool _revertHeroInited = false;
    private bool _revertEquipInited = false;
    private bool _revertTalismanInited = false;

    /// <summary>
    /// Resolve-mode setup. The list must be stored before InitCtls, which builds the dictionaries
    /// from it.
    /// </summary>
    private void Init(GameObject bkgGo, IList itemList, int selectedCount, eAltarType altarType)
    {
        _bkgGo = bkgGo;
        _altarType = altarType;
        _resolveItemList = SortItemList(itemList);
        InitCtls();
        RefreshSelectedCount(selectedCount);
    }

    /// <summary>
    /// Revert-mode setup; the count label is not set because that mode has none.
    /// </summary>
    private void Init(GameObject bkgGo, IList heroList, IList equipList, IList talismanList)
    {
        _bkgGo = bkgGo;
        _altarType = eAltarType.revert;
        _revertHeroList = SortItemList(heroList);
        _revertEquipList = SortItemList(equipList);
        _revertTalismanList = SortItemList(talismanList);
        InitCtls();
    }

    /// <summary>
    /// Reverses the list into a new List&lt;object&gt;, so [a, b, c] becomes [c, b, a] and later
    /// changes to the caller's list do not show here.
    /// </summary>
    private IList SortItemList(IList list)
    {
        IList sortedList = new List<object>();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            sortedList.Add(list[i]);
        }
        return sortedList;
    }

    /// <summary>
    /// Public so the altar can update the label as selections change; two selected shows "2/4".
    /// </summary>
    public void RefreshSelectedCount(int selectedCount)
    {
        _lblSelectedCount.SetText(string.Format("{0}/{1}", selectedCount, _MaxSelectedCount));
    }

    void OnDestroy()
    {
        _wrInstance = null;

        foreach (var item in _clickCtls.Values)
        {
            item.Click -= CtlClickHandler;
        }

        // The tabstrip is only found and hooked in revert mode.
        if (_tstRevert != null)
            _tstRevert.SelectedIndexChanged -= SelectedIndexChangeHandler;
        
    }

    /// <summary>
    /// AfterSelect is called while this panel still exists, then the panel and the grey background
    /// added by Create are both destroyed.
    /// </summary>
    public void Clear()
    {
        ResolveAltarUIHandle.Instance.AfterSelect();
        this.gameObject.Destroy();
        _bkgGo.Destroy();
    }

    /// <summary>
    /// Both buttons only close the window; selections already went to the altar as rows changed.
    /// </summary>
    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        eCtlTags tag = (eCtlTags)ctl.Tag;
        CommonExtensions.Print.P(new object[] { "CtlClickHandler", tag });

        switch (tag)
        {
            case eCtlTags.Close:
            case eCtlTags.Confirm:
                Clear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each empty tip shows only when its tab is active and its list is empty. The new tab's panel
    /// is then drawn if it has not been drawn yet.
    /// </summary>
    private void SelectedIndexChangeHandler(dfControl ctl, int index)
    {
        _scrollType = (eScrollType)index;
        _lblEmptyTipHero.SetVisible(_revertHeroList.Count == 0 && _scrollType == eScrollType.RevertHero);
        _lblEmptyTipEquip.SetVisible(_revertEquipList.Count == 0 && _scrollType == eScrollType.RevertEquip);
        _lblEmptyTipTalisman.SetVisible(_revertTalismanList.Count == 0 && _scrollType == eScrollType.RevertTalisman);
        InitScrollPanel();
    }

    private Dictionary<long, bool> _selectedItems = new Dictionary<long, bool>();
    public static ResolveSelectUIHandle Instance
    {
        get
        {
            return _wrInstance.ToOrigin<ResolveSelectUIHandle>();
        }
    }

    private static WeakReference _wrInstance = null;
    public static void Create(GameObject rootGo, IList itemList, int selectedCount, eAltarType altarType)
    {
        dfControl guiCtl = rootGo.GetdfControl();

        dfControl bkgGo = guiCtl.AddPrefabConcentric("UIPanel/GreyBackGound");       
        dfControl selectPanel = guiCtl.AddPrefabConcentric("UIPanel/LianhunUI/LIANHUN_SelectPanel");
        selectPanel.RelativePosition += new Vector3(0, 31, 0);

        // Instance is set before Init so later calls, such as a row's revert click, can reach this
        // window.
        _wrInstance = new WeakReference(selectPanel.AddComponent<ResolveSelectUIHandle>());
        ResolveSelectUIHandle.Instance.Init(bkgGo.gameObject, itemList, selectedCount, altarType);
    }

    public static void Create(GameObject rootGo, IList heroList, IList equipList, IList talismanList)
    {
        dfControl guiCtl =  rootGo.GetdfControl();

        dfControl bkgGo = guiCtl.AddPrefabConcentric("UIPanel/GreyBackGound");
        dfControl selectPanel = guiCtl.AddPrefabConcentric("UIPanel/LianhunUI/LIANHUN_SingleSelectPanel");
        selectPanel.RelativePosition += new Vector3(0, 31, 0);

        _wrInstance = new WeakReference(selectPanel.AddComponent<ResolveSelectUIHandle>());         
        ResolveSelectUIHandle.Instance.Init(bkgGo.gameObject, heroList, equipList, talismanList);
    }
}
