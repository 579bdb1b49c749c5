/*
 * Runs an item info window with detail, upgrade, source and refine tabs, and an upgrade flow that
 * feeds up to six materials of the same subtype into the item. Create builds the panel and
 * attaches this component. Awake finds the controls and routes their clicks to CtlClickHandler,
 * and Init picks the item, sets which tabs are visible and fills the view through SetCommonInfo.
 * Choosing materials updates the pending exp, the silver cost and a predicted level in
 * AfterSelect. DoUpgrade then applies that result through a locally built OK response and plays
 * effects. The window keeps its own level, exp and silver in the Adjust properties, and the
 * materials used are sent in one server request when the close button runs Clear.
 */
using LuaInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using data;
using CommonExtensions;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class HorseAndBookInfoUIHandle : MonoBehaviour
{
    /// <summary>
    /// Initial tab asked for by Create's showType. Init compares the int against these values and
    /// opens the detail tab when none match; the ZhenRong enter type forces upgrade.
    /// </summary>
    public enum showTypeDef
    {
        detail = 1,
        upgrade = 2,
        refine = 3,
    };

    /// <summary>
    /// Awake stores these values as the Tag of clickable controls, and CtlClickHandler reads them
    /// back. Slot1 to Slot6 must stay consecutive, because Awake and the slot click case get a slot
    /// index as the offset from Slot1.
    /// </summary>
    private enum eCtlTags
    {
        Close,
        GetWay,
        Upgrade,
        Detail,
        Refine,
        Change,
        Upgrade2,
        DoUpgrade,
        AutoSelect,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
    }
    #region private variables
    int numberPerPage = 6; // 每页的显示个数
    int dynamicNumberPerPage = 4; // 动态滑动列表每刷新时显示的饰品个数
    /// <summary>
    /// At most three talent rows exist. SetCommonInfo and SetPropertyNameAndValue stop at this
    /// count and log an error if the config has more talents.
    /// </summary>
    private const int _SkillCount = 3;
    private dfControl[] _pnlSkills = new dfControl[_SkillCount];
    private dfSprite[] _sprSkillOns = new dfSprite[_SkillCount];
    private dfLabel[] _lblSkillNames = new dfLabel[_SkillCount];
    private dfLabel[] _lblSkillDescs = new dfLabel[_SkillCount];
    private dfLabel[] _lblSkillOpenLevels = new dfLabel[_SkillCount];
    /// <summary>
    /// Grey marks talents above the window's level and green marks unlocked ones; SetCommonInfo
    /// chooses between them.
    /// </summary>
    private Color32 _skillOffColor = new Color32(128, 128, 128, 255);
    private Color32 _skillOnColor = new Color32(68, 156, 34, 255);

    private const int _PropertyCount = 3;
    private dfLabel[] _lblPropertyValues = new dfLabel[_PropertyCount];
    private dfLabel[] _lblPropertyDescs = new dfLabel[_PropertyCount];

    /// <summary>
    /// The upgrade tab mirrors just the first two of the three shown properties, because
    /// SetUpgradeValues checks for an index below two.
    /// </summary>
    private const int _UpgradePropertyCount = 2;
    private dfLabel[] _lblUpgradePropertyValues = new dfLabel[_UpgradePropertyCount];
    private dfLabel[] _lblUpgradePropertyDescs = new dfLabel[_UpgradePropertyCount];
    private dfLabel[] _lblUpgradePropertyDeltas = new dfLabel[_UpgradePropertyCount];

    /// <summary>
    /// Six material slots. This caps _selectedMaterials in SelecteUpgradeItem and in the
    /// auto-select loop, and matches the effect positions keyed 1 to 6.
    /// </summary>
    private const int _MaxSlotCount = 6;
    private dfSprite[] _sprSlotIcons = new dfSprite[_MaxSlotCount];
    private dfLabel[] _lblSlotNames = new dfLabel[_MaxSlotCount];

    /// <summary>
    /// Fate grid of three rows by four icons, filled in SetCommonInfo.
    /// </summary>
    private const int _MaxFateCortegeCount = 12;
    private dfSprite[] _sprFateCortegeIcons = new dfSprite[_MaxFateCortegeCount];
    private dfLabel[] _lblFateCortegeNames = new dfLabel[_MaxFateCortegeCount];

    /// <summary>
    /// Filled by Awake and keyed by tag; OnDestroy unhooks the click handler from each entry.
    /// </summary>
    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
    /// <summary>
    /// Materials now in the slots, six at most. SelecteUpgradeItem and UnSelecteUpgradeItem keep
    /// _addExp and _costSilver in step with this list.
    /// </summary>
    List<ItemProperty> _selectedMaterials = new List<ItemProperty>();
    /// <summary>
    /// Every material applied by a local upgrade while this window is open; Clear sends them all in
    /// one upgrade request.
    /// </summary>
    List<ItemProperty> _allSelectedMaterials = new List<ItemProperty>();
    /// <summary>
    /// Ids gathered by clickEquipment_qianghua_Btn from checked boxes and auto ids. It is a
    /// dictionary, so an id listed in both places is sent once.
    /// </summary>
    Dictionary<Int64, bool> _usingMaterialIds = new Dictionary<Int64, bool>();
    /// <summary>
    /// Materials already consumed by a local upgrade. GetSelectItemList skips them, so they cannot
    /// be picked again before the batched request goes out.
    /// </summary>
    Dictionary<Int64, bool> _usedMaterialIds = new Dictionary<Int64, bool>();
    private dfGUIManager _dfMgr;
    private int _typeId;
    private int _subType;
    private eEquipInfoEnterType _enterType;
    private bool _fromZhenRong2;
    private Callback _callback;

    private ItemConfig _itemConfig;
    private ItemProperty _itemProperty;
    private dfSprite _sprLastTab;
    private dfControl _mainCtl;
    private dfControl _bkgCtl;
    private dfControl _pnlDetail;
    private dfControl _pnlUpgrade;
    private dfControl _pnlSource;
    private dfControl _pnlRefine;
    private dfControl _pnlMask;
    private dfLabel _lblName;
    private dfLabel _lblDesc;
    private dfLabel _lblEquipOn;
    private dfLabel _lblLevel;
    private dfLabel _lblRarity;
    private dfSprite _sprIcon;
    private dfSprite _sprQuality;
    private dfSprite _sprIconUpgrade;
    private dfSprite _btnGetWay;
    private dfSprite _btnUpgrade;
    private dfSprite _btnDetail;
    private dfSprite _btnRefine;
    private dfButton _btnChange;
    private dfButton _btnDoUpgrade;
    private dfLabel _lblUpgradeLevelDelta;
    private dfLabel _lblUpgradeLevel;
    private dfLabel _lblSilverCost;
    private dfLabel _lblExpAdd;
    private dfControl _pnlExpBar;
    private dfLabel _lblExpProgress;
    private dfSprite _sprExpMain;
    private dfSprite _sprExpBlink;
    private dfControl _sprFateTitle;
    private int equipCortegeTypeID;
    /// <summary>
    /// Held weakly, so this static reference does not by itself keep a destroyed panel alive.
    /// </summary>
    private static WeakReference _wrInstance;

    /// <summary>
    /// Set by the first local upgrade; Clear sends the server request only when it is true.
    /// </summary>
    private bool _consumedItem;
    private dfControl TFCloseBtn;
    private dfControl TalismanFangRuPanelControl;
    private dfControl TFQueDingBtn;
    private int talismanFangRuNumber;
    private List<dfCheckbox> myTFCheckBox;
    private List<dfCheckbox> myCheckedTFCheckBox;
    private bool isAutoUpgrade;
    public static dfControl TalismanSourceUIPanel;
    private int addExp;
    private int cost;
    private Dictionary<int, ItemCortegesFateList> talismanCortegesDic;
    private int fangruCheckIndex;

    private bool playingEffect;
    private JObject valueConfig;
    private int _curExp;
    private int _addExp;
    private int _costSilver;
    /// <summary>
    /// Level and exp predicted by AfterSelect, copied into the Adjust values when the upgrade is
    /// applied.
    /// </summary>
    private int _newCurExp;
    private int _newCurLevel;
    private List<Int64> autoFangRuIds;

    /// <summary>
    /// Backing values of the Adjust properties. Init seeds them from the item and the role, and
    /// each local upgrade advances them, so later previews and costs build on earlier upgrades made
    /// in this window.
    /// </summary>
    private int _adjustCurExp;
    private int _adjustCurLevel;
    private int _adjustOldLevel;
    private int _adjustCurSilver;
    /// <summary>
    /// Show-property config row for _typeId, loaded once. Keys 1, 3 and 5 hold property ids; keys
    /// 2, 4 and 6 hold flags, and a flag of 1 means the value is shown as a percent.
    /// </summary>
    private Dictionary<int, object> tData;
    /// <summary>
    /// For each shown property, the amount added by talents unlocked when the dictionary was built;
    /// SetUpgradeValues subtracts it to show the item's own value.
    /// </summary>
    private Dictionary<int, float> talentValues;
    /// <summary>
    /// Property ids in display order, paired by index with isRateKeys.
    /// </summary>
    private int[] showProperties;
    private int[] isRateKeys;

    /// <summary>
    /// Seconds that the per-material effect and the result effect are held in
    /// PlayTalismanUpgradeEffect.
    /// </summary>
    private const float _effect3LastSecs = 1.5f;
    private const float _effect4LastSecs = 1.5f;
    private const float _effect4LastSecs2 = 1.5f;
    private const float _expBarUpdateLastSecs = 0.1f;
    #endregion

    public static HorseAndBookInfoUIHandle Instance
    {
        get
        {
            return _wrInstance.ToOrigin<HorseAndBookInfoUIHandle>();
        }
    }

    /// <summary>
    /// Entry point. It takes the last active GUI manager, adds a grey backdrop and the panel
    /// prefab, attaches this component and then calls Init. Unity runs Awake while the component is
    /// added to an active object, so the controls are found before Init uses them. The backdrop is
    /// passed on as _bkgCtl, so Clear can destroy it with the panel.
    /// </summary>
    public static void Create(GameObject rootGo, int enterType, Int64 id, int typeId, int showType, Callback callback = null, ItemProperty itemProperty = null, int equipCortegeType = 0)
    {
        dfGUIManager dfMgr = null;

        // Takes the most recently listed manager; when none is active this is null.
        dfMgr = dfGUIManager.ActiveManagers.LastOrDefault();

        dfControl basicPanel;
        dfControl greyBack = null;
        greyBack = dfMgr.AddPrefabConcentric("UIPanel/GreyBackGound");
        basicPanel = dfMgr.AddPrefabConcentric("UIPanel/PackagePrefab/TalismanBasicPanel_fixed_backup");
        _wrInstance = new WeakReference(basicPanel.AddComponent<HorseAndBookInfoUIHandle>());
        HorseAndBookInfoUIHandle.Instance.Init(dfMgr, greyBack, (eEquipInfoEnterType)enterType, id, typeId, showType, callback, itemProperty, equipCortegeType);

    }

    /// <summary>
    /// Binds controls by path. Each clickable control gets its eCtlTags value as its Tag and
    /// CtlClickHandler as its Click handler, and the other controls are cached in fields. Labels
    /// are blanked here, so nothing stale shows before SetCommonInfo fills them.
    /// </summary>
    private void Awake()
    {
        var dicControlNameByTag = new Dictionary<eCtlTags, string> {
            { eCtlTags.Close, "CloseBtn" },
            { eCtlTags.GetWay, "TabList/SourceBtn" },
            { eCtlTags.Upgrade, "TabList/UpgradeBtn" },
            { eCtlTags.Detail, "TabList/DetailBtn"},
            { eCtlTags.Refine, "TabList/RefineBtn"},
            { eCtlTags.Change, "BasicPanel/BasicInfo/ReplaceBtn" },
            { eCtlTags.DoUpgrade, "EquipUpgradePanel/UpgradeBtn" },
            { eCtlTags.AutoSelect, "EquipUpgradePanel/AutoUpgradeBtn" },
            { eCtlTags.Slot1, "EquipUpgradePanel/Slots/Left/slot1" },
            { eCtlTags.Slot2, "EquipUpgradePanel/Slots/Left/slot2" },
            { eCtlTags.Slot3, "EquipUpgradePanel/Slots/Left/slot3" },
            { eCtlTags.Slot4, "EquipUpgradePanel/Slots/Right/slot4" },
            { eCtlTags.Slot5, "EquipUpgradePanel/Slots/Right/slot5" },
            { eCtlTags.Slot6, "EquipUpgradePanel/Slots/Right/slot6" },
        };

        var basicPanel = gameObject;
        _mainCtl = basicPanel.GetdfControl();
        foreach (var tctl in dicControlNameByTag)
        {
            var tag = tctl.Key;
            var ctl = basicPanel.FindCtl(tctl.Value);
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }
        // The four tab controls are cast to dfSprite so TapClickHandler and SwitchTab can change
        // their sprite; Change and DoUpgrade are dfButtons.
        _btnGetWay = _clickCtls[eCtlTags.GetWay] as dfSprite;
        _btnDetail = _clickCtls[eCtlTags.Detail] as dfSprite;
        _btnUpgrade = _clickCtls[eCtlTags.Upgrade] as dfSprite;
        _btnRefine = _clickCtls[eCtlTags.Refine] as dfSprite;
        _btnChange = _clickCtls[eCtlTags.Change] as dfButton;
        _btnDoUpgrade = _clickCtls[eCtlTags.DoUpgrade] as dfButton;
        _pnlDetail = basicPanel.FindCtl("EquipDetailPanel");
        _pnlUpgrade = basicPanel.FindCtl("EquipUpgradePanel");
        _pnlSource = basicPanel.FindCtl("EquipSourcePanel");
        _pnlRefine = basicPanel.FindCtl("EquipRefinePanel");
        _pnlMask = basicPanel.FindCtl("MaskPanel");
        _sprIcon = basicPanel.FindCtl("BasicPanel/BasicInfo/EquipIcon") as dfSprite;
        _sprQuality = basicPanel.FindCtl("BasicPanel/BasicInfo/QualityIcon") as dfSprite;
        _sprIconUpgrade = basicPanel.FindCtl("EquipUpgradePanel/Sprite2/icon") as dfSprite;
        _lblName = basicPanel.FindCtl("BasicPanel/BasicInfo/name") as dfLabel;
        _lblDesc = basicPanel.FindCtl("BasicPanel/EquipDesc/content") as dfLabel;
        _lblEquipOn = basicPanel.FindCtl("BasicPanel/BasicInfo/OwnerDesc") as dfLabel;
        _lblLevel = basicPanel.FindCtl("BasicPanel/BasicInfo/level") as dfLabel;
        _lblRarity = basicPanel.FindCtl("BasicPanel/BasicInfo/rarity") as dfLabel;

        for (int i = 0; i < _SkillCount; ++i)
        {
            var path = "EquipDetailPanel/suit_attr/skill_" + (i + 1);
            _pnlSkills[i] = basicPanel.FindCtl(path);
            var go = _pnlSkills[i].gameObject;
            _sprSkillOns[i] = go.FindCtl("Sprite") as dfSprite;
            _lblSkillNames[i] = go.FindCtl("name") as dfLabel;
            _lblSkillDescs[i] = go.FindCtl("attr") as dfLabel;
            _lblSkillOpenLevels[i] = go.FindCtl("openLevel") as dfLabel;
        }
        for (int i = 0; i < _PropertyCount; ++i)
        {
            // Rows on the basic panel are named attr1 to attr3.
            var go = basicPanel.FindGo(string.Format("BasicPanel/AttrPanel/attr{0}", i + 1));
            _lblPropertyValues[i] = go.FindCtl("base") as dfLabel;
            _lblPropertyDescs[i] = go.FindCtl("name") as dfLabel;
            _lblPropertyValues[i].SetText(string.Empty);
            _lblPropertyDescs[i].SetText(string.Empty);
        }
        for (int i = 0; i < _UpgradePropertyCount; ++i)
        {
            // Rows on the upgrade panel are numbered from zero, attr0 and attr1.
            var go = basicPanel.FindGo(string.Format("EquipUpgradePanel/AttrPanel/attr{0}", i));
            _lblUpgradePropertyValues[i] = go.FindCtl("CurValue") as dfLabel;
            _lblUpgradePropertyDescs[i] = go.FindCtl("name") as dfLabel;
            _lblUpgradePropertyDeltas[i] = go.FindCtl("AddValue") as dfLabel;
            _lblUpgradePropertyValues[i].SetText(string.Empty);
            _lblUpgradePropertyDescs[i].SetText(string.Empty);
            _lblUpgradePropertyDeltas[i].SetText(string.Empty);
        }
        _lblUpgradeLevel = basicPanel.FindCtl("EquipUpgradePanel/AttrPanel/EBlevelPanel/Value") as dfLabel;
        _lblUpgradeLevelDelta = basicPanel.FindCtl("EquipUpgradePanel/AttrPanel/EBlevelPanel/Delta") as dfLabel;
        _lblSilverCost = basicPanel.FindCtl("EquipUpgradePanel/consume/CurSilver") as dfLabel;
        _lblExpAdd = basicPanel.FindCtl("EquipUpgradePanel/ExpAdd") as dfLabel;
        for (int i = 0; i < _MaxSlotCount; ++i)
        {
            // Slot1 + i walks the consecutive slot tags. For example, i = 3 gives Slot4, whose
            // control is at Right/slot4.
            var go = _clickCtls[eCtlTags.Slot1 + i].gameObject;
            _sprSlotIcons[i] = go.FindCtl("fangru_talisman") as dfSprite;
            _lblSlotNames[i] = go.FindCtl("name") as dfLabel;
            _lblSlotNames[i].SetText(string.Empty);
        }
        _pnlExpBar = basicPanel.FindCtl("EquipUpgradePanel/Slots/ExpBar");
        _lblExpProgress = basicPanel.FindCtl("EquipUpgradePanel/Slots/ExpBar/Progress") as dfLabel;
        _sprExpMain = basicPanel.FindCtl("EquipUpgradePanel/Slots/ExpBar/Base") as dfSprite;
        _sprExpBlink = basicPanel.FindCtl("EquipUpgradePanel/Slots/ExpBar/Blink") as dfSprite;
        _sprFateTitle = basicPanel.FindCtl("EquipDetailPanel/bond_attr/Sprite");
        for (int i = 0; i < _MaxFateCortegeCount; ++i)
        {
            // Maps the index to the grid. For example, i = 5 gives row 1 and col 1, so the control
            // path is CortegeList_2/cortege_icon_2.
            var row = i / 4;
            var col = i % 4;
            _sprFateCortegeIcons[i] = basicPanel.FindCtl("EquipDetailPanel/bond_attr/CortegeList_" + (row + 1) + "/cortege_icon_" + (col + 1)) as dfSprite;
            _lblFateCortegeNames[i] = _sprFateCortegeIcons[i].gameObject.FindCtl("cortege_name") as dfLabel;
        }
    }

    private static readonly float[] effect3Xs = { -0.765f, -0.46f };
    private static readonly float[] effect3Ys = { 0.0f, 0.18f };
    private static readonly Vector3 _effectPostionAdjust = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Effect offsets keyed by material number 1 to 6. Keys 1 to 3 sit at negative x and keys 4 to
    /// 6 at the mirrored positive x, like the Left and Right grouping of the slot paths.
    /// </summary>
    private static readonly Dictionary<int, Vector3> _equipEffect3Positions = new Dictionary<int, Vector3>
    {
        { 1, new Vector3(effect3Xs[0], effect3Ys[0], 0.0f) },
        { 2, new Vector3(effect3Xs[1], effect3Ys[1], 0.0f) },
        { 3, new Vector3(effect3Xs[1], -effect3Ys[1], 0.0f) },
        { 4, new Vector3(-effect3Xs[1], effect3Ys[1], 0.0f) },
        { 5, new Vector3(-effect3Xs[1], -effect3Ys[1], 0.0f) },
        { 6, new Vector3(-effect3Xs[0], effect3Ys[0], 0.0f) }
    };

    /// <summary>
    /// PlayTalismanUpgradeEffect raises the first counter when it starts and the second when it
    /// ends, so the two differ while any upgrade effect runs. CtlClickHandler uses this to drop
    /// most clicks, and only the run that brings the counters level resets the selection.
    /// </summary>
    int _playEffectTimes = 0;
    int _stopEffectTimes = 0;

    /// <summary>
    /// Fills the two refine attribute rows for quality 1 or 2 items. It reads valueConfig, which
    /// Init loads just before calling it. Example: subType 4, quality 2 and refine level 3 read
    /// valueConfig["4"]["2"]["3"], using index 0 for the first row and index 1 for the second.
    /// </summary>
    private void ShowRefineAttr()
    {
        //2赋值基础属性 3赋值额外属性

        var basicPanel = gameObject;
        int lv = _itemConfig.quality;
        if (lv != 1 && lv != 2)
        {
            return;
        }
        // Uses the refine level (IntensifyLevel), not the upgrade level kept in AdjustCurLevel.
        int level = _itemProperty.IntensifyLevel;
        //赋值基础属性
        GameObject attr = basicPanel.FindGo("BasicPanel/AttrPanel/RefineAttr1");
        attr.GetComponent<dfControl>().IsVisible = true;
        dfLabel baseValueLbl = attr.FindCtl("base") as dfLabel;
        dfLabel baseName = attr.FindCtl("name") as dfLabel;
        baseName.Text = StrDict.GetPropertyName(5, GetAttrName((ItemSubType)_subType)) + ":";
        baseValueLbl.Text = GetAttr((ItemSubType)_subType, level).ToString();

        attr = basicPanel.FindGo("BasicPanel/AttrPanel/RefineAttr2");
        attr.GetComponent<dfControl>().IsVisible = true;
        baseValueLbl = attr.FindCtl("base") as dfLabel;
        baseName = attr.FindCtl("name") as dfLabel;
        baseName.Text = StrDict.GetPropertyName(5, GetAttrName2((ItemSubType)_subType)) + ":";
        baseValueLbl.Text = GetAttr2((ItemSubType)_subType, level).ToString();

    }


    /// <summary>
    /// Looks up the value array by subtype, then item quality, then level, and takes element 0;
    /// GetAttr2 reads element 1 of the same array.
    /// </summary>
    private int GetAttr(ItemSubType subtype, int level)
    {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()][_itemConfig.quality.ToString()][level.ToString()][0]);
    }

    private int GetAttr2(ItemSubType subtype, int level)
    {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()][_itemConfig.quality.ToString()][level.ToString()][1]);
    }
    /// <summary>
    /// Property id for a refine row's label, taken from the subtype's plus_fields array;
    /// GetAttrName2 reads element 1.
    /// </summary>
    private int GetAttrName(ItemSubType subtype)
    {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()]["plus_fields"][0]);
    }
    private int GetAttrName2(ItemSubType subtype)
    {
        return Convert.ToInt32(valueConfig[((int)subtype).ToString()]["plus_fields"][1]);
    }

    /// <summary>
    /// One dispatcher for every tagged control, and also for Init's choice of starting tab, which
    /// passes a null event. While an upgrade effect runs the counters differ, and only Close,
    /// AutoSelect and DoUpgrade get through; tab switches, Change and slot clicks are dropped.
    /// </summary>
    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)ctl.Tag;
        Print.P("CtlClickHandler", tag);
        if (_playEffectTimes != _stopEffectTimes && tag != eCtlTags.Close && tag != eCtlTags.AutoSelect && tag != eCtlTags.DoUpgrade)
        {
            return;
        }
        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.GetWay:
                {
                    TapClickHandler(ctl, mouseEvent);
                    break;
                }
            case eCtlTags.Upgrade:
                {
                    TapClickHandler(ctl, mouseEvent);
                    break;
                }
            case eCtlTags.Detail:
                {
                    TapClickHandler(ctl, mouseEvent);
                    break;
                }
            case eCtlTags.Refine:
                {
                    //判断等级
                    if (GameData.roleCortege.Level < 38)
                    {
                        CommonUtil.DisplayHint(StrDict.GetStr("open_less_level").Replace("{0}", (38).ToString()));
                        return;
                    }
                    TapClickHandler(ctl, mouseEvent);
                }
                break;
            case eCtlTags.Change:
                {
                    clickBtnChange(ctl, null);
                }
                break;
            case eCtlTags.AutoSelect:
                {
                    clickBtnAutoSelect(ctl, null);
                }
                break;
            case eCtlTags.DoUpgrade:
                {
                    DoUpgrade();
                }
                break;
            case eCtlTags.Slot6:
            case eCtlTags.Slot5:
            case eCtlTags.Slot4:
            case eCtlTags.Slot3:
            case eCtlTags.Slot2:
            case eCtlTags.Slot1:
                {
                    // Slot clicks are refused once the window's level has reached the item's
                    // TopLevel.
                    if (AdjustCurLevel >= _itemProperty.TopLevel)
                    {
                        CommonUtil.DisplayHint("max_level_reached");
                        break;
                    }
                    // A filled slot is emptied on click, and an empty one opens the picker. For
                    // example, with two materials, Slot2 (index 1) removes the second material and
                    // Slot4 (index 3) opens the picker.
                    var selectIdx = (int)tag - (int)eCtlTags.Slot1;
                    if (selectIdx < _selectedMaterials.Count)
                    {
                        UnSelecteUpgradeItem(_selectedMaterials[selectIdx].ID);
                    }
                    else
                    {
                        var equipProps = GetSelectItemList();
                        if (equipProps.Count == 0)
                        {
                            CommonUtil.DisplayHint("meiyoucailiao");
                            break;
                        }
                        // Passes the current count and pending exp, so the picker starts from the
                        // existing selection.
                        HorseAndBookSelectUIHandle.Create(gameObject, equipProps, _selectedMaterials.Count, _addExp);
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Switches tabs. It hides all four panels, restores the previous tab's look, raises the new
    /// tab's z-order and shows the panel that matches the tab's Tag. Clicking the current tab does
    /// nothing.
    /// </summary>
    private void TapClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (_sprLastTab == control as dfSprite)
            return;

        _pnlDetail.SetVisible(false);
        _pnlSource.SetVisible(false);
        _pnlUpgrade.SetVisible(false);
        _pnlRefine.SetVisible(false);

        if (_sprLastTab)
            SwitchTab(_sprLastTab, false);

        _sprLastTab = control as dfSprite;
        _sprLastTab.SetZOrder(1000);
        SwitchTab(_sprLastTab, true);

        switch ((eCtlTags)_sprLastTab.Tag)
        {
            case eCtlTags.Detail:
                _pnlDetail.SetVisible(true);
                break;
            case eCtlTags.Upgrade:
                _pnlUpgrade.SetVisible(true);
                break;
            case eCtlTags.GetWay:
                _pnlSource.SetVisible(true);
                break;
            case eCtlTags.Refine:
                _pnlRefine.SetVisible(true);
                break;
        }
    }

    /// <summary>
    /// A selected tab uses sprite "tag" and shows Label2; an unselected tab uses "tag_2" and shows
    /// Label1.
    /// </summary>
    private void SwitchTab(dfSprite tab, bool choose)
    {
        if (choose)
            tab.SpriteName = "tag";
        else
            tab.SpriteName = "tag_2";
        tab.Find("Label1").IsVisible = !choose;
        tab.Find("Label2").IsVisible = choose;
    }

    /// <summary>
    /// Teardown when the panel is destroyed. It unregisters the response handler, unhooks the
    /// clicks, runs the caller's callback and pops the FightPower block that Init pushes for the
    /// same two enter types.
    /// </summary>
    private void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Talisman_Upgrade, this.RequestReceiver);
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
        if (_callback != null)
            _callback();
        if (_enterType == eEquipInfoEnterType.BaoGuo || _enterType == eEquipInfoEnterType.ZhenRong)
            FightPower.popBlockOff();
    }

    /// <summary>
    /// Close button path. It destroys the panel and its backdrop. If any upgrade was applied
    /// locally, it then sends one request covering every material used in this window.
    /// </summary>
    private void Clear()
    {
        gameObject.Destroy(false);
        _bkgCtl.gameObject.Destroy(false);

        if (_consumedItem)
        {
            SendMsg(true);
        }
    }

    /// <summary>
    /// Blanks the icon and name of all six slots.
    /// </summary>
    private void ClearTFSlots()
    {
        for (int i = 0; i < _MaxSlotCount; ++i)
        {
            _sprSlotIcons[i].SetSpriteNone();
            _lblSlotNames[i].SetText(string.Empty);
        }
    }

    /// <summary>
    /// Empties the pending id set and then, depending on the flags, the checked-box list and the
    /// auto id list. A list that is null is skipped.
    /// </summary>
    private void ClearSelectedItem(bool clearManual = true, bool clearAuto = true)
    {
        _usingMaterialIds.Clear();
        if (clearManual && myCheckedTFCheckBox != null)
        {
            myCheckedTFCheckBox.Clear();
        }
        if (clearAuto && autoFangRuIds != null)
        {
            autoFangRuIds.Clear();
        }
    }

    /// <summary>
    /// Exp a material gives when consumed: its config base exp, plus its current exp, plus the exp
    /// of each level it has already passed. Example: Level 3, itemExp 20, CurExp 5, and levels 1
    /// and 2 needing 30 and 50 give 20 + 5 + 30 + 50 = 105. A level 1 item adds no level terms.
    /// </summary>
    public static int GetTotalExp(ItemProperty thisItemProperty)
    {
        var subType = thisItemProperty.Config.subType;
        var rarity = thisItemProperty.Config.rarity;
        var level = thisItemProperty.Level;
        int exp = thisItemProperty.Config.itemExp + thisItemProperty.CurExp;
        for (int topup = 1; topup < level; ++topup)
        {
            exp += DataInterface.JTalismanUpgradeCost.GetExp(subType, rarity, topup);
        }
        return exp;
    }

    /// <summary>
    /// Silver needed to pour addExp into the item. Each level costs exp × rate for that level, and
    /// the first level counts only the exp still missing. Exp past TopLevel costs nothing. The walk
    /// starts from the window's level and exp. Example: level 2 with CurExp 10, where level
    /// 2 needs 50 at rate 3 and level 3 needs 80 at rate 4. An addExp of 100 then costs 40×3 + 60×4
    /// = 360.
    /// </summary>
    private int GetUpgradeCost(ItemProperty thisItemProperty, int addExp)
    {
        {
            var cost = 0;
            var rarity = thisItemProperty.Config.rarity;
            var level = AdjustCurLevel;
            // Here topLevel is the level being filled, not the cap. It advances each pass, and the
            // loop stops at _itemProperty.TopLevel.
            var topLevel = level;
            var curExp = AdjustCurExp;
            while (addExp > 0 && topLevel < _itemProperty.TopLevel)
            {
                // Only the first level subtracts the exp already held. curExp is then zeroed, so
                // every later level counts its full need.
                var fullExp = DataInterface.JTalismanUpgradeCost.GetExp(_subType, rarity, topLevel) - curExp;
                curExp = 0;
                var rate = DataInterface.JTalismanUpgradeCost.GetMonyeRate(_subType, rarity, topLevel);
                var exp = fullExp > addExp ? addExp : fullExp;
                // 每级消耗银两 = 当前升级经验/最大经验 * 基准消耗银两
                cost += exp * rate;
                ++topLevel;
                addExp -= exp;
            }
            return cost;
        }
    }

    /// <summary>
    /// Builds candidates from the bag: items of this item's subtype with EquipOrder 0 that are not
    /// this item and not already consumed here. Auto mode also skips quality 1 items whose config
    /// topLevel is above 1. Sorting uses TalismanQiangHuaData's own comparison, and each entry is
    /// looked up again by fangruId.
    /// </summary>
    private List<ItemProperty> GetSelectItemList(bool isAuto = false, bool sort = true)
    {
        {
            var itemList = GameData.itemList;
            var sortArray = new List<TalismanQiangHuaData>();
            foreach (var kv in itemList)
            {
                var ip = kv.Value;
                if (_usedMaterialIds.ContainsKey(ip.ID))
                {
                    continue;
                }
                if (isAuto && 1 < ip.Config.topLevel && ip.Config.quality == 1)
                    continue;
                if (ip.Config.subType == _subType
                    && ip.EquipOrder == 0
                    && ip.ID != _itemProperty.ID)
                {
                    var qhd = new TalismanQiangHuaData(ip);
                    sortArray.Add(qhd);
                }
            }
            if (sort) sortArray.Sort();

            var ret = new List<ItemProperty>();
            for (var i = 0; i < sortArray.Count; i++)
            {
                var data = sortArray[i];
                ret.Add(GameData.itemList[data.fangruId]);
            }
            return ret;
        }
    }

    /// <summary>
    /// Adds a material while fewer than six are held. It adds the material's total exp, reprices
    /// the silver for the whole pending exp and tells an open picker the new count. When all slots
    /// are full it shows a hint and returns false. It does not redraw the slots; clickBtnAutoSelect
    /// calls AfterSelect after its loop.
    /// </summary>
    public bool SelecteUpgradeItem(Int64 id)
    {
        if (_selectedMaterials.Count < _MaxSlotCount)
        {
            var ip = GameData.itemList[id];
            _selectedMaterials.Add(ip);
            _addExp += GetTotalExp(ip);
            _costSilver = GetUpgradeCost(_itemProperty, _addExp);
            if (HorseAndBookSelectUIHandle.Instance != null)
                HorseAndBookSelectUIHandle.Instance.RefreshSelectedCount(_selectedMaterials.Count, _addExp);
            return true;
        }
        CommonUtil.DisplayHint("lianhun_manual_select_full");
        return false;
    }

    /// <summary>
    /// Removes the first entry with this id, takes its exp back off and reprices the silver. It
    /// redraws the slots itself only when no picker is open. An id that is not selected changes
    /// nothing.
    /// </summary>
    public void UnSelecteUpgradeItem(Int64 id)
    {
        for (var i = 0; i < _selectedMaterials.Count; i++)
        {
            var ip = _selectedMaterials[i];
            if (ip.ID == id)
            {
                _selectedMaterials.RemoveAt(i);
                _addExp -= GetTotalExp(ip);
                _costSilver = GetUpgradeCost(_itemProperty, _addExp);
                if (HorseAndBookSelectUIHandle.Instance != null)
                    HorseAndBookSelectUIHandle.Instance.RefreshSelectedCount(_selectedMaterials.Count, _addExp);
                else
                    AfterSelect();
                break;
            }
        }
    }

    public bool CheckUpgradeItemSelected(Int64 id)
    {
        foreach (var ip in _selectedMaterials)
        {
            if (ip.ID == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Redraws the slots and the cost, previews the pending exp on the blinking bar, then predicts
    /// the level that would result. Example: level 2, AdjustCurExp 10, _addExp 100, with level 2
    /// needing 50 and level 3 needing 80. The total is 110; 110 - 50 leaves 60 at level 3, and 60
    /// is below 80, so the prediction is level 3 with 60 exp.
    /// </summary>
    public void AfterSelect()
    {
        for (int i = 0; i < _MaxSlotCount; ++i)
        {
            _sprSlotIcons[i].SetVisible(i < _selectedMaterials.Count);
            _lblSlotNames[i].SetVisible(_sprSlotIcons[i].GetVisible());
            if (_sprSlotIcons[i].GetVisible())
            {
                _sprSlotIcons[i].SetIcon(ItemType.eTypeEquip, _selectedMaterials[i].typeID);
            }
        }
        _lblExpAdd.SetText(_addExp);
        _costSilver = GetUpgradeCost(_itemProperty, _addExp);
        _lblSilverCost.SetText(string.Format("{0}/{1}", _costSilver, AdjustCurSilver));
        SetExpBar(_itemProperty, mainAdd: 0, blinkAdd: _addExp);
        var cfg = ItemProperty.GetItemConfig(_typeId);
        var subType = cfg.subType;
        var rarity = cfg.rarity;
        var level = AdjustCurLevel;
        int levExp = DataInterface.JTalismanUpgradeCost.GetExp(subType, rarity, level);
        var exp = _addExp + AdjustCurExp;
        while (exp >= levExp)
        {
            exp -= levExp;
            ++level;
            // Stops at the config top level and keeps any surplus exp in _newCurExp.
            if (level >= cfg.topLevel)
                break;
            levExp = DataInterface.JTalismanUpgradeCost.GetExp(subType, rarity, level);
        }
        _newCurExp = exp;
        _newCurLevel = level;
        // upgradeLevel is at least 1, so the preview shows a one-level gain even when the pending
        // exp does not finish a level.
        var upgradeLevel = 1;
        if (level > AdjustCurLevel)
        {
            upgradeLevel = level - AdjustCurLevel;
        }
        SetUpgradeValues(upgradeLevel);
    }

    /// <summary>
    /// Fills the slots with up to six materials from the sorted auto list. The unsorted full list
    /// only decides which hint shows: no materials at all, or none that auto mode may use.
    /// </summary>
    private void clickBtnAutoSelect(dfControl control, dfMouseEventArgs args)
    {
        if (AdjustCurLevel >= _itemProperty.TopLevel)
        {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }
        isAutoUpgrade = true;

        var ret = GetSelectItemList(false, false);
        var list = GetSelectItemList(sort: true, isAuto: true);
        if ((list.Count == 0))
        {
            if (ret.Count == 0)
            {
                CommonUtil.DisplayHint("meiyoucailiao");
            }
            else
            {
                CommonUtil.DisplayHint("meiyoucailiao2");
            }
            return;
        }

        // Auto selection replaces any manual picks and recounts the exp from zero.
        _selectedMaterials.Clear();
        _addExp = 0;
        for (int selecteIndex = 0; selecteIndex < list.Count && selecteIndex < _MaxSlotCount; ++selecteIndex)
        {
            SelecteUpgradeItem(list[selecteIndex].ID);
        }
        AfterSelect();
    }

    /// <summary>
    /// Sends a strengthen request built from the checked boxes (each box's Tag is its ItemProperty)
    /// and the auto id list. It refuses when nothing is gathered, and offers to buy silver when the
    /// field cost is above the window's silver.
    /// </summary>
    private void clickEquipment_qianghua_Btn(dfControl control, dfMouseEventArgs args)
    {
        if (AdjustCurLevel >= _itemProperty.TopLevel)
        {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }
        _usingMaterialIds.Clear();
        if (myCheckedTFCheckBox != null && myCheckedTFCheckBox.Count > 0)
        {
            foreach (var item in myCheckedTFCheckBox)
            {
                var ip = (item.Tag as ItemProperty);
                _usingMaterialIds[ip.ID] = true;
            }
        }
        if (autoFangRuIds != null && autoFangRuIds.Count > 0)
        {
            foreach (var item in autoFangRuIds)
            {
                _usingMaterialIds[item] = true;
            }
        }

        if (_usingMaterialIds.Count == 0)
        {
            CommonUtil.DisplayHint("haimeifangrucailiao");
            return;
        }
        else if (cost > AdjustCurSilver)
        {
            MessageBoxUIHandle.ClickOK = BuySilverUIHandle.CreateOK;
            MessageBoxUIHandle.ShowMessageBox("go_to_buy_sliver", "tip_title", string.Empty, string.Empty, 2);
            return;
        }

        // item_list is keyed "1", "2" and so on in dictionary order; each entry holds the
        // material's ID and EquipOrder.
        var itemsDic = new Dictionary<string, object>();
        var index = 1;

        foreach (var item in _usingMaterialIds.Keys)
        {
            var ip = GameData.itemList[item];
            var itemDic = new Dictionary<string, object>();
            itemDic["id"] = ip.ID;
            itemDic["order"] = ip.EquipOrder;
            itemsDic[index.ToString()] = itemDic;
            index++;
        }
        var param = new Dictionary<string, object>();
        param["talisman_order"] = _itemProperty.EquipOrder;
        param["talisman_id"] = _itemProperty.ID;
        param["item_list"] = itemsDic;

        WaitUIHandle.Start(20);
        Network.SendCommonMsg(eMsgEventID.ReqTalismanStrenghten, param);
    }

    private void clickEquipmentBasicCloseBtn_main(dfControl control, dfMouseEventArgs args)
    {
    }

    private void clickBtnGetWay(dfControl control, dfMouseEventArgs args)
    {
        _pnlDetail.SetVisible(false);
        _pnlUpgrade.SetVisible(false);
        _pnlSource.SetVisible(true);
        _pnlRefine.SetVisible(false);
    }

    private void clickBtnDetail(dfControl control, dfMouseEventArgs args)
    {
        _pnlDetail.SetVisible(true);
        _pnlUpgrade.SetVisible(false);
        _pnlSource.SetVisible(false);
        _pnlRefine.SetVisible(false);
    }

    private void clickBtnUpgrade(dfControl control, dfMouseEventArgs args)
    {
        _pnlSource.SetVisible(false);
        _pnlDetail.SetVisible(false);
        _pnlUpgrade.SetVisible(true);
        _pnlRefine.SetVisible(false);
    }

    private void SetCommonInfo0()
    {
    }

    private void setPropertyNameAndValue0(int typeId)
    {
    }

    private void ShowEnterTypeOne()
    {
    }

    /// <summary>
    /// Hands the panel and backdrop to AllEquipList through its static fields, then opens that list
    /// for this item's EquipOrder, its config equipIndex and the cortege type given to Create.
    /// </summary>
    private void clickBtnChange(dfControl control, dfMouseEventArgs args)
    {
        AllEquipList.tempControl = _mainCtl;
        AllEquipList.tempBack = _bkgCtl;
        AllEquipList.Create(_dfMgr.gameObject, _itemProperty.EquipOrder,
                            (ItemSubType)_itemProperty.Config.equipIndex, equipCortegeTypeID);
    }

    public static void upgradeTalismanFunction(Dictionary<string, object> msg)
    {
    }

    /// <summary>
    /// Applies the prediction made by AfterSelect. It copies the new level and exp into the Adjust
    /// values, subtracts the silver and updates both level labels. It then marks the slot materials
    /// as used, empties the slots and starts the effect.
    /// </summary>
    private void myGetTalismanUpgradeMsgHandlerFunction(Dictionary<string, object> msg)
    {
        _consumedItem = true;

        AdjustCurExp = _newCurExp;
        AdjustCurLevel = _newCurLevel;
        AdjustCurSilver -= _costSilver;
        _lblLevel.SetText(CommonUtil.Strcat("{0}/{1}", AdjustCurLevel, _itemProperty.TopLevel));
        _lblUpgradeLevel.SetText(CommonUtil.Strcat("{0}/{1}", AdjustCurLevel, _itemProperty.TopLevel));

        // The count is taken before the list is cleared, so the effect spawns one piece per
        // consumed material.
        var materialCount = _selectedMaterials.Count;

        foreach (var mtrl in _selectedMaterials)
        {
            _usedMaterialIds[mtrl.ID] = true;
        }
        _selectedMaterials.Clear();
        for (int i = 0; i < _MaxSlotCount; ++i)
        {
            _sprSlotIcons[i].SetVisible(false);
            _lblSlotNames[i].SetVisible(false);
        }

        StartCoroutine(PlayTalismanUpgradeEffect(materialCount, msg));
    }

    /// <summary>
    /// Plays one effect per material at its slot position, then the result effect, and only then
    /// allows a reset of the selection. The counters let a later upgrade start while this one is
    /// still playing.
    /// </summary>
    private IEnumerator PlayTalismanUpgradeEffect(int materialCount, Dictionary<string, object> msg)
    {
        playingEffect = true;
        ++_playEffectTimes;

        var oldLevel = msg["old_level"].ToInt();
        var effects = new List<GameObject>();
        //play effect3
        for (int index = 1; index <= materialCount; index++)
        {
            GameObject effect3 = GameObjectExtensions.Create(string.Format("Effect/_UIEffects/UI_Equipment_3_{0}", index));
            _sprIconUpgrade.gameObject.AddChild(effect3);
            // index runs from 1 to materialCount, at most six, which matches the keys of
            // _equipEffect3Positions.
            effect3.SetLocalPosition((_equipEffect3Positions[index] + _effectPostionAdjust));
            effect3.SetLayerRecursively("GUI");
            effects.Add(effect3);
        }
        yield return new WaitForSeconds(_effect3LastSecs);
        foreach (var effect in effects)
        {
            effect.Destroy(false);
        }
        //play effect4

        var isBoost = 1 == msg["is_doubled"].ToInt();
        GameObject effect4;
        if (isBoost)
        {
            effect4 = GameObjectExtensions.Create("Effect/_UIEffects/UI_Boost_4");
            CommonUtil.DisplayHint("gain_double_exp");
        }
        else
        {
            effect4 = GameObjectExtensions.Create("Effect/_UIEffects/UI_Boost_4-2");
        }
        effect4.SetLocalPosition(0f, 0f, 0f);
        effect4.SetLayerRecursively("GUI");
        yield return new WaitForSeconds(_effect4LastSecs);

        ++_stopEffectTimes;
        playingEffect = false;
        // Only the run that brings the counters level resets the selection and redraws. An earlier
        // effect that ends during a later upgrade leaves the newer selection alone.
        if (_playEffectTimes == _stopEffectTimes)
        {
            _selectedMaterials.Clear();
            _addExp = 0;
            _costSilver = 0;
            SetCommonInfo();
        }
    }

    /// <summary>
    /// Handles the upgrade response; SendMsg also calls it directly with a locally built OK
    /// message. A non-OK response returns right after stopping the wait overlay.
    /// </summary>
    private void RequestReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop(false);
        Print.P("RequestReceiver", msg);
        var rType = (eMsgRequestType)msg["request_type"].ToInt();
        var rspType = (eMsgResponseType)msg["response_type"].ToInt();

        if (rspType != eMsgResponseType.eMRT_OK)
            return;

        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Talisman_Upgrade, RequestReceiver);

        myGetTalismanUpgradeMsgHandlerFunction(msg);
    }

    /// <summary>
    /// Handles the reply to the batched request sent from Clear. If a talisman equip list is open,
    /// it refreshes that list, then stops the wait overlay. It is static and touches none of this
    /// panel's state.
    /// </summary>
    private static void RequestReceiver2(Dictionary<string, object> msg)
    {
        var list = ItemListUIHandleBase.itemList as EquipListUIHandle;
        if (list != null)
            list.RefreshTalismanList();
        WaitUIHandle.Stop(false);
    }

    /// <summary>
    /// Validates and applies one upgrade. It checks the level cap, an empty selection, silver, and
    /// whether a material would be wasted at the last level. A quality 1 material then goes through
    /// a confirmation window before SendMsg.
    /// </summary>
    private void DoUpgrade()
    {
        if (AdjustCurLevel >= _itemProperty.TopLevel)
        {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }
        else if (_selectedMaterials.Count == 0)
        {
            CommonUtil.DisplayHint("haimeifangrucailiao");
            return;
        }
        else if (_costSilver > AdjustCurSilver)
        {
            MessageBoxUIHandle.ClickOK = BuySilverUIHandle.CreateOK;
            MessageBoxUIHandle.ShowMessageBox("go_to_buy_sliver", "tip_title", string.Empty, string.Empty, 2);
            return;
        }

        // Starts from the last material and keeps the minimum, so lastExp ends as the smallest
        // single material's total exp.
        var lastExp = GetTotalExp(_selectedMaterials.LastOrDefault());
        var goodQuality = false;
        foreach (var item in _selectedMaterials)
        {
            var fullExp = GetTotalExp(item);
            if (lastExp > fullExp)
            {
                lastExp = fullExp;
            }
            if (item.Config.quality == 1)
            {
                goodQuality = true;
            }
        }

        // One level below the cap with two or more materials: if the exp still fills the last
        // level without the smallest material, that material would be wasted. Example: need 100,
        // held 20, pending 150, smallest 40; 20 + 150 - 40 = 130 is at least 100, so a hint shows
        // and nothing is sent.
        if (AdjustCurLevel + 1 == _itemProperty.Config.topLevel && _selectedMaterials.Count >= 2)
        {
            var levExp = DataInterface.JTalismanUpgradeCost.GetExp(_subType, _itemConfig.rarity, AdjustCurLevel);
            if (levExp <= (AdjustCurExp + _addExp - lastExp))
            {
                CommonUtil.DisplayHint("avoid_waste_spare_materials");
                return;
            }
        }

        // When the confirmation window is not opened (CreateFromTalisman returns false), the
        // upgrade goes ahead at once.
        bool opendResolveUI = false;
        if (goodQuality)
        {
            var go = gameObject.transform.parent.gameObject;
            opendResolveUI = ResolveConfirmUIHandle.CreateFromTalisman(go, _selectedMaterials);
        }
        if (opendResolveUI == false)
            SendMsg();
    }

    /// <summary>
    /// With doSend false, it applies the current selection locally and adds the materials to
    /// _allSelectedMaterials. With doSend true (from Clear), it sends one strengthen request
    /// holding every material gathered so far. _curExp records the exp before the change.
    /// </summary>
    public void SendMsg(bool doSend = false)
    {
        _curExp = AdjustCurExp;//曾经的经验
        if (doSend == false)
        {
            foreach (ItemProperty item in _selectedMaterials)
            {
                _allSelectedMaterials.Add(item);
            }

            var msgEvent = new Dictionary<string, object>
            {
                {"request_type", ((int)eMsgRequestType.eRequest_Talisman_Upgrade).ToString()},
                {"response_type", ((int)eMsgResponseType.eMRT_OK).ToString()},
                {"old_level", AdjustCurLevel.ToString()},
                {"is_doubled", "0"}
            };
            // Feeds a locally built OK response through the normal handler, so a local upgrade
            // takes the same path as a reply.
            RequestReceiver(msgEvent);
        }
        else
        {

            // Numbers every gathered material from "1" with its ID and EquipOrder.
            var param = new Dictionary<string, object>();
            for (var i = 0; i < _allSelectedMaterials.Count; i++)
            {
                var ip = _allSelectedMaterials[i];
                var today = new Dictionary<string, object>
                {
                    {"id", ip.ID},
                    {"order", ip.EquipOrder}
                };
                param[(i + 1).ToString()] = today;
            }

            // Unregistering first keeps RequestReceiver2 from being registered twice if this
            // branch runs again.
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_Talisman_Upgrade, RequestReceiver2);
            MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_Talisman_Upgrade, RequestReceiver2);

            var msg = new Dictionary<string, object>
            {
                {"talisman_order",_itemProperty.EquipOrder},
                {"talisman_id",_itemProperty.ID},
                {"item_list",param}
            };
            Print.Pf("Upgrade Talisman: order=[{0}], id=[{1}]", _itemProperty.EquipOrder, _itemProperty.ID);
            WaitUIHandle.Start(20);
            Network.SendCommonMsg(eMsgEventID.ReqTalismanStrenghten, msg);
        }
    }

    /// <summary>
    /// The window's own view of level, exp and silver, as plain wrappers over the _adjust fields.
    /// </summary>
    private int AdjustCurExp
    {
        get
        {
            return _adjustCurExp;
        }
        set
        {
            _adjustCurExp = value;
        }
    }

    private int AdjustCurLevel
    {
        get
        {
            return _adjustCurLevel;
        }
        set
        {
            _adjustCurLevel = value;
        }
    }

    private int AdjustCurSilver
    {
        get
        {
            return _adjustCurSilver;
        }
        set
        {
            _adjustCurSilver = value;
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Redraws the whole view for _typeId: properties, icons, name, quality, rarity, level, empty
    /// slots, talent rows and the fate grid. PlayTalismanUpgradeEffect calls it again after an
    /// upgrade, so it must work on the updated Adjust values.
    /// </summary>
    private void SetCommonInfo()
    {
        SetPropertyNameAndValue();
        _sprIcon.SetIcon(ItemType.eTypeEquip, _typeId);
        _sprIconUpgrade.SetIcon(ItemType.eTypeEquip, _typeId);
        _lblName.SetText(CommonUtil.GetObjectName(ItemType.eTypeEquip, _typeId));
        _lblName.SetQualityColor(_itemConfig.quality);
        _lblDesc.SetText(StrDict.GetObjectDesc(ItemType.eTypeEquip, _typeId));
        _sprQuality.SetQualityIcon(_itemConfig.quality);
        _lblRarity.SetText(_itemConfig.rarity);

        if (_itemProperty != null)
        {
            _lblLevel.SetText(CommonUtil.Strcat("{0}/{1}", AdjustCurLevel, _itemProperty.TopLevel));
        }

        for (int index = 0; index < _MaxSlotCount; ++index)
        {
            _sprSlotIcons[index].SetVisible(false);
            _lblSlotNames[index].SetVisible(false);
        }

        for (int i = 0; i < _SkillCount; ++i)
        {
            _pnlSkills[i].SetVisible(false);
        }

        for (int i = 0; i < _itemConfig.talent_list.Count; ++i)
        {
            // With more than three talents it logs and returns, which also skips the fate grid
            // below.
            if (i >= _SkillCount)
            {
                Print.P("Error More than three skills !!!");
                return;
            }
            _pnlSkills[i].SetVisible(true);

            dfLabel lblName = _lblSkillNames[i];
            dfLabel lblDesc = _lblSkillDescs[i];
            dfLabel lblUnlockLevel = _lblSkillOpenLevels[i];

            var unlockedLevel = _itemConfig.talent_list[i].level;
            var effectId = _itemConfig.talent_list[i].effectId;

            lblName.SetText(CommonUtil.GetObjectName(100, effectId));
            var tdata = TalismanTalentDetailConfig.talismanDic[effectId];
            lblDesc.SetText(tdata.talentDesName);
            var str4 = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), unlockedLevel);//少于
            lblUnlockLevel.SetText(string.Format("({0})", str4));
            // Lays each row out left to right on the name's line. Example: a name at x 20 that is
            // 80 wide puts the description at 110; a description 150 wide then puts the unlock
            // label at 270.
            var name_rect = lblName.GetSize();
            var reqPos = lblName.GetRelativePosition();
            var desc_rect = lblDesc.GetSize();
            lblDesc.RelativePosition = new Vector3(reqPos.x + name_rect.x + 10f, reqPos.y, reqPos.z);
            var descPos = lblDesc.RelativePosition;
            lblUnlockLevel.RelativePosition = new Vector3(descPos.x + desc_rect.x + 10f, reqPos.y, reqPos.z);

            // Without an item (the TuJian entry), talents are judged against level 1.
            var level = 1;
            if (_itemProperty != null)
            {
                level = AdjustCurLevel;
            }
            if (level >= unlockedLevel)
            {
                _sprSkillOns[i].SetSpriteName("dianliang");
                lblName.SetColor(_skillOnColor);
                lblDesc.SetColor(_skillOnColor);
                lblUnlockLevel.SetColor(_skillOnColor);
            }
            else
            {
                _sprSkillOns[i].SetSpriteName("dianhei");
                lblName.SetColor(_skillOffColor);
                lblDesc.SetColor(_skillOffColor);
                lblUnlockLevel.SetColor(_skillOffColor);
            }
        }

        for (int i = 0; i < _MaxFateCortegeCount; ++i)
        {
            _sprFateCortegeIcons[i].SetVisible(false);
        }
        // The title and icons show only when the inverted fate map built in Init has an entry for
        // this type; at most twelve icons are filled.
        _sprFateTitle.SetVisible(talismanCortegesDic.ContainsKey(_typeId));
        if (talismanCortegesDic.ContainsKey(_typeId))
        {
            var cids = talismanCortegesDic[_typeId].myCortegeList;
            for (int i = 0; i < cids.Count && i < _MaxFateCortegeCount; ++i)
            {
                _sprFateCortegeIcons[i].SetVisible(true);
                _sprFateCortegeIcons[i].SetIcon(ItemType.eTypeCortege, cids[i]);
                _lblFateCortegeNames[i].SetText(CommonUtil.GetObjectName(ItemType.eTypeCortege, cids[i]));
            }
        }
    }

    /// <summary>
    /// Fills the property rows and the upgrade tab's values, deltas and level gain. upgradeLevel
    /// multiplies the per-level delta.
    /// </summary>
    private void SetUpgradeValues(int upgradeLevel = 1)
    {
        var noValue = "--";
        for (int i = 0, row = 0; i < showProperties.Length; ++i, ++row)
        {
            var propKey = showProperties[i];
            // A zero property id is skipped without using a row, so the next property moves up.
            // For example, ids {7, 0, 9} fill rows 0 and 1.
            if (propKey == 0)
            {
                --row;
                continue;
            }
            var propName = StrDict.GetPropertyName(5, propKey);
            _lblPropertyDescs[row].SetText(propName);
            Print.P("showProperties", i, propKey);
            float delta = 0f;
            if (TalismanFinalDeltaProperty.FinalDeltaPropertyDict.ContainsKey(propKey))
            {
                delta = DataInterface.JItemDeltaValue.GetDeltaValue(_typeId, TalismanFinalDeltaProperty.FinalDeltaPropertyDict[propKey]);
                // Example: a per-level delta of 12 with upgradeLevel 3 shows +36.
                delta *= upgradeLevel;
            }
            float value = talentValues[propKey];
            var itemData = (Dictionary<int, object>)_itemProperty.itemData;
            if (itemData.ContainsKey(propKey))
            {
                value = itemData[propKey].ToFloat();
            }
            Print.P("showPropertys", i, value);
            // Shows the value without talent bonuses. For example, a stored 150 with a talent
            // adding 20 shows 130; with no stored value the result is 0.
            value -= talentValues[propKey];
            Print.P("showPropertys", i, value);
            var deltaStr = delta.ToString();
            var valueStr = value.ToString();
            // isRateKeys[i] picks the tData flag for the property at the same index; a flag of 1
            // adds a percent sign.
            if (tData[isRateKeys[i]].ToInt() == 1)
            {
                deltaStr = CommonUtil.Strcat("{0}%", delta);
                valueStr = CommonUtil.Strcat("{0}%", value);
            }
            _lblPropertyValues[row].SetText(valueStr);
            // The upgrade tab mirrors indices 0 and 1 only, and shows "--" as the delta at the
            // level cap.
            if (i < _UpgradePropertyCount)
            {
                _lblUpgradePropertyValues[row].SetText(valueStr);
                _lblUpgradePropertyDescs[row].SetText(propName);
                if (AdjustCurLevel < _itemProperty.TopLevel)
                    _lblUpgradePropertyDeltas[row].SetText(CommonUtil.Strcat("+{0}", deltaStr));
                else
                    _lblUpgradePropertyDeltas[row].SetText(noValue);
            }
        }
        if (AdjustCurLevel < _itemProperty.TopLevel)
            _lblUpgradeLevelDelta.SetText(string.Format("+{0}", upgradeLevel));
        else
            _lblUpgradeLevelDelta.SetText(noValue);
    }

    /// <summary>
    /// Loads and caches the show-property config, then fills the property rows. The TuJian entry
    /// shows the config's base values at level 1; any other entry shows the item's values, the
    /// owner, the level, cost, exp and the exp bar.
    /// </summary>
    private void SetPropertyNameAndValue()
    {
        if (tData == null)
        {
            tData = DataInterface.TalismanListShowProperty.Instance.GetData(_typeId) as Dictionary<int, object>;
        }
        var firstProp = tData[1].ToInt();
        var secondProp = tData[3].ToInt();
        var thirdProp = tData[5].ToInt();
        if (showProperties == null)
        {
            // The display order is first, third, second property (keys 1, 5, 3), and isRateKeys
            // {2, 6, 4} pairs each with its flag key.
            showProperties = new int[] { firstProp, thirdProp, secondProp };
        }
        if (isRateKeys == null)
        {
            isRateKeys = new int[] { 2, 6, 4 };
        }
        if (_enterType == eEquipInfoEnterType.TuJian)
        {
            _lblLevel.SetText(1);
            for (int i = 0, row = 0; i < showProperties.Length; ++i, ++row)
            {
                int baseProp = 0;
                // Maps the shown property id to its base property id; an id with no mapping
                // becomes 0, and that row is skipped.
                if (TalismanFinalBaseProperty.FinalBasePropertyDict.ContainsKey(showProperties[i]))
                {
                    baseProp = TalismanFinalBaseProperty.FinalBasePropertyDict[showProperties[i]];
                }
                Print.Pf("baseProperty{0} = [{1}]", i, baseProp);
                if (baseProp == 0)
                {
                    --row;
                    continue;
                }
                var propName = StrDict.GetPropertyName(5, baseProp);
                _lblPropertyDescs[row].SetText(propName);
                float value = ItemProperty.getConfigValueByIndex(_itemConfig, baseProp);
                var valueStr = value.ToString();
                if (tData[isRateKeys[i]].ToInt() == 1)
                {
                    valueStr = CommonUtil.Strcat("{0}%", value);
                }
                _lblPropertyValues[row].SetText(valueStr);
            }
        }
        else
        {
            // Built once. Each shown property starts at 0, and each talent unlocked at the current
            // level sets the value for its parsed property. Later calls reuse the same numbers.
            if (talentValues == null)
            {
                talentValues = new Dictionary<int, float>();
                talentValues[firstProp] = 0f;
                talentValues[secondProp] = 0f;
                talentValues[thirdProp] = 0f;
                for (int i = 0; i < _itemConfig.talent_list.Count; ++i)
                {
                    if (i >= _SkillCount)
                    {
                        Debug.Log("Error More than three skills !!!");
                        break;
                    }
                    if (AdjustCurLevel < _itemConfig.talent_list[i].level)
                        continue;
                    var effectId = _itemConfig.talent_list[i].effectId;
                    var tdata = TalismanTalentDetailConfig.talismanDic[effectId];
                    var propDef = JewelleryInfoUIHandle.ParseItemPropertyDef(tdata.effectProperty);
                    talentValues[(int)propDef] = tdata.effectValue;
                }
            }
            SetUpgradeValues(1);
            // The ZhenRong2 entry stops after the values and skips the owner, level, cost and exp
            // bar.
            if (_fromZhenRong2)
                return;

            var noValue = "--";
            var equipOrder = _itemProperty.EquipOrder;
            if (GameData.EquipCortegeList.ContainsKey(equipOrder))
            {
                var cortege = GameData.EquipCortegeList[equipOrder];
                var cortegeTypeId = cortege.typeID;
                var ownerName = string.Empty;
                // For the two listed cortege type ids, the role's own name is shown as the owner;
                // for any other type, the cortege's name.
                if (cortegeTypeId == 110012000 || cortegeTypeId == 110012001)
                    ownerName = GameData.roleProperty.Name;
                else
                    ownerName = CommonUtil.GetObjectName(ItemType.eTypeCortege, cortegeTypeId);
                _lblEquipOn.SetText(CommonUtil.Strcat(StrDict.GetStr("zhuangbeiyu_string"), ownerName));
            }
            var curLevel = AdjustCurLevel;
            _lblUpgradeLevel.SetText(CommonUtil.Strcat("{0}/{1}", curLevel, _itemProperty.TopLevel));
            // At the level cap the cost, exp gain and level gain show "--" in place of numbers.
            if (AdjustCurLevel < _itemProperty.TopLevel)
            {
                _lblSilverCost.SetText(string.Format("{0}/{1}", 0, AdjustCurSilver));
                _lblExpAdd.SetText(0);
                _lblUpgradeLevelDelta.SetText("+1");
            }
            else
            {
                _lblSilverCost.SetText(string.Format("{0}/{1}", noValue, AdjustCurSilver));
                _lblExpAdd.SetText(noValue);
                _lblUpgradeLevelDelta.SetText(noValue);
            }
            SetExpBar(_itemProperty, 0, 0);
        }
    }

    /// <summary>
    /// Works on copies of the Adjust values, so the ref updates in the overload below never change
    /// the window's level or exp.
    /// </summary>
    private void SetExpBar(ItemProperty ip, int mainAdd = 0, int blinkAdd = 0)
    {
        var level = AdjustCurLevel;
        var curExp = AdjustCurExp;
        SetExpBar(ip.typeID, ref level, ref curExp, mainAdd, blinkAdd);
    }

    /// <summary>
    /// Draws the exp bar for a level and exp. mainAdd is added with rollover into later levels, and
    /// the method returns true when a level is gained. blinkAdd is added without rollover and only
    /// moves the blinking layer. At or past the config top level both fills are set to zero and the
    /// label shows "0/0".
    /// </summary>
    private bool SetExpBar(int typeId, ref int level, ref int curExp, int mainAdd = 0, int blinkAdd = 0)
    {
        var cfg = ItemProperty.GetItemConfig(typeId);
        var topLevel = cfg.topLevel;
        if (level >= topLevel)
        {
            _sprExpMain.FillAmount = 0f;
            _sprExpBlink.FillAmount = 0f;
            _lblExpProgress.SetText("0/0");
            return false;
        }
        var subType = cfg.subType;
        var rarity = cfg.rarity;
        int levExp = DataInterface.JTalismanUpgradeCost.GetExp(subType, rarity, level);
        bool levelUp = false;
        if (mainAdd > 0)
        {
            curExp += mainAdd;
            // Example: level 2 needing 50, curExp 40, mainAdd 30 makes 70, which rolls to level 3
            // with 20 and returns true.
            while (curExp >= levExp)
            {
                levelUp = true;
                ++level;
                if (level >= topLevel)
                {
                    _sprExpMain.FillAmount = 0f;
                    _sprExpBlink.FillAmount = 0f;
                    _lblExpProgress.SetText("0/0");
                    return levelUp;
                }
                curExp -= levExp;
                levExp = DataInterface.JTalismanUpgradeCost.GetExp(subType, rarity, level);
            }
        }
        else if (blinkAdd > 0)
        {
            curExp += blinkAdd;
        }
        // Example: levExp 50, curExp 10, blinkAdd 20 gives 30/50, so the blink fill is 0.6, the
        // main fill stays as it was, and the label reads 30/50(60.00%).
        float rate = (float)curExp / levExp;
        _sprExpBlink.FillAmount = rate;
        if (blinkAdd == 0)
        {
            _sprExpMain.FillAmount = rate;
        }
        _lblExpProgress.SetText(string.Format("{0}/{1}({2:0.00}%)", curExp, levExp, rate * 100f));
        return levelUp;
    }

    /// <summary>
    /// Sets up the window for one item. It chooses the item by enter type, seeds the Adjust values,
    /// sets which tabs and buttons show and opens the first tab. It also attaches the source and
    /// refine components, builds the fate map, draws the view and loads the refine value config. If
    /// the item id is missing from the bag, it returns before any of this.
    /// </summary>
    private void Init(dfGUIManager dfMgr, dfControl bkgCtl, eEquipInfoEnterType enterType, Int64 id, int typeId, int showType,
                                                    Callback callback = null, ItemProperty itemProperty = null, int equipCortegeType = 0)
    {
        _dfMgr = dfMgr;
        _bkgCtl = bkgCtl;
        _callback = callback;

        _enterType = enterType;
        equipCortegeTypeID = equipCortegeType;
        // The TuJian entry has only a type id and no item; ZhenRong2 uses the ItemProperty passed
        // in; any other entry looks the id up in GameData.itemList.
        if (enterType == eEquipInfoEnterType.TuJian)
        {
            _typeId = typeId;
            _itemProperty = null;
        }
        else if (enterType == eEquipInfoEnterType.ZhenRong2)
        {
            _itemProperty = itemProperty;
            _typeId = _itemProperty.typeID;
        }
        else
        {
            if (GameData.itemList.ContainsKey(id))
            {
                _itemProperty = GameData.itemList[id];
            }
            else
            {
                Print.Ef("Item Id is NOT in your item list !! id=[{0}]", id);
                return;
            }
            _typeId = _itemProperty.typeID;
        }
        _itemConfig = ItemProperty.GetItemConfig(_typeId);
        _subType = _itemConfig.subType;


        // The ZhenRong2 entry does not copy CurExp, so AdjustCurExp stays 0 there.
        if (_itemProperty != null)
        {
            if (enterType != eEquipInfoEnterType.ZhenRong2)
                AdjustCurExp = _itemProperty.CurExp;
            AdjustCurLevel = _itemProperty.Level;
        }
        AdjustCurSilver = GameData.roleProperty.SilverCoin;
        _fromZhenRong2 = eEquipInfoEnterType.ZhenRong2 == enterType;
        // The exp bar and the upgrade tab show only outside ZhenRong2 and TuJian. Get-way shows
        // only for TuJian, and Change only for ZhenRong.
        _pnlExpBar.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.TuJian != enterType);
        _btnDetail.SetVisible(!_fromZhenRong2);
        _btnGetWay.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.TuJian == enterType);
        _btnUpgrade.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.TuJian != enterType);
        _btnChange.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.ZhenRong == enterType);
        if (enterType == eEquipInfoEnterType.ZhenRong)
        {
            showType = (int)showTypeDef.upgrade;
        }
        // Goes through CtlClickHandler, so the tab changes exactly as a user click would. Both
        // effect counters are still 0 here, so the effect guard passes.
        if (showType == (int)showTypeDef.upgrade)
        {
            CtlClickHandler(_btnUpgrade, null);
        }
        else if (showType == (int)showTypeDef.refine)
        {
            CtlClickHandler(_btnRefine, null);
        }
        else
        {
            CtlClickHandler(_btnDetail, null);
        }

        var basicPanel = gameObject;
        var _equipSourceComponent = basicPanel.FindGo("EquipSourcePanel").AddComponent<EquipSourceUIHandler_new>();
        _equipSourceComponent.EquipTypeID = _typeId;

        // Refine is offered only for quality 1 or 2 items outside TuJian. Otherwise the detail tab
        // moves to the refine tab's place and the refine tab is hidden.
        if ((_itemConfig.quality == 1 || _itemConfig.quality == 2) && enterType != eEquipInfoEnterType.TuJian)
        {
            var _equipRefineComponent = basicPanel.FindGo("EquipRefinePanel").AddComponent<HorseAndBookRefineHandle>();
            _equipRefineComponent.Init(id, ShowRefineAttr, !_fromZhenRong2, itemProperty);
        }
        else
        {
            basicPanel.FindCtl("TabList/DetailBtn").RelativePosition = new Vector2(144, 1);
            basicPanel.FindCtl("TabList/RefineBtn").IsVisible = false;
        }

        // Inverts fate_list. For each entry, every type id in the object_list groups of section
        // "5" gets a list, and the entry's key is added to it. For example, key 200 listing types
        // 7 and 9 adds 200 to the lists of 7 and 9. Entries keyed by the two listed ids still
        // create empty lists but are not added.
        talismanCortegesDic = new Dictionary<int, ItemCortegesFateList>();

        var fateDict = JSONConfigManager.GetConfigData("fate_list");
        foreach (var fateItem in fateDict)
        {
            var equipId = Convert.ToInt32(fateItem.Key);
            var fateSkillDict = fateDict[equipId.ToString()] as JObject;
            var fateSkillItem = fateSkillDict["5"] as JObject;
            foreach (var gVal in fateSkillItem)
            {
                var val = fateSkillItem[gVal.Key] as JObject;
                var val2 = val["object_list"] as JArray;
                var count = val2.Count;
                for (int index = 0; index < count; index++)
                {
                    var fateTypeId = Convert.ToInt32(val2[index]);
                    if (talismanCortegesDic.ContainsKey(fateTypeId) == false)
                    {
                        var tempItemList = new ItemCortegesFateList();
                        talismanCortegesDic.Add(fateTypeId, tempItemList);
                    }
                    var accType = GameData.roleProperty.ShowType;
                    if (equipId != 110012000 && equipId != 110012001)
                        talismanCortegesDic[fateTypeId].myCortegeList.Add(equipId);
                }
            }
        }
        SetCommonInfo();

        // Pushes the FightPower block for the same enter types that OnDestroy pops it for.
        if (_enterType == eEquipInfoEnterType.BaoGuo || _enterType == eEquipInfoEnterType.ZhenRong)
            FightPower.popBlockOn();
        // Loaded here, before the ShowRefineAttr call below, which reads it.
        valueConfig = JSONConfigManager.GetConfigData("talisman_intensify_value");
        if (_itemConfig.quality == 1 || _itemConfig.quality == 2)
        {
            if (enterType != eEquipInfoEnterType.TuJian)
                //赋值装备炼魂页面的属性
                ShowRefineAttr();
        }

        // Registers a tutorial callback that opens the refine tab through CtlClickHandler, so the
        // role-level check still applies.
        Tutorial.CallbackFunc[] quickTalismanRefine = new Tutorial.CallbackFunc[] {
            delegate (int _attr) { CtlClickHandler(_btnRefine, null); }
        };
        Tutorial.GetInstance().ProcessExtra(777, 71, quickTalismanRefine);
    }
}
