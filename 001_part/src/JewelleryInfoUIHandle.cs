/*
 * Drives a detail and upgrade dialog for one jewellery item, built on dfGUI controls. Create
 * places the panel prefab and a grey background, attaches this component and calls Init, which
 * wires the buttons through InitCtls, resolves the item from the enter type, picks the starting
 * tab and fills the labels via SetCommonInfo and SetPropertyNameAndValue. Pressing the upgrade
 * action runs SendMsg, which checks level and costs and sends a request. RequestReceiver then
 * refreshes the same labels and plays an effect. Closing destroys the panel and background, and
 * OnDestroy unsubscribes handlers, runs the callback and releases the fight-power block taken in
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JewelleryInfoUIHandle : MonoBehaviour
{
    #region 

    /// <summary>
    /// Number of talent rows on the detail panel; SetCommonInfo and SetPropertyNameAndValue stop at
    /// this many talents.
    /// </summary>
    const int _SkillCount = 3;
    /// <summary>
    /// Number of base property rows; matches the three property ids read from the show-property
    /// data.
    /// </summary>
    const int _PropertyCount = 3;
    const int _UpgradePropertyCount = 2;

    #endregion

    #region 

    dfGUIManager   _dfMgr;
    int            _typeId;
    eEquipInfoEnterType _enterType;
    bool           _fromZhenRong2;
    Callback       _callback;
    ItemConfig     _itemConfig;
    ItemProperty   _itemProperty;
    /// <summary>
    /// Upgrade costs for the current level, written by SetPropertyNameAndValue only while Level is
    /// below TopLevel and read by SendMsg; they keep their previous values otherwise.
    /// </summary>
    int            _costSilver;
    int            _costCopper;

    #endregion

    #region 

    dfControl      _bkgCtl;
    dfControl      _mainCtl;
    dfControl      _pnlDetail;
    dfControl      _pnlUpgrade;
    dfControl      _pnlSource;
    dfControl      _pnlMask;
    dfLabel        _lblName;
    dfLabel        _lblDesc;
    dfLabel        _lblEquipOn;
    dfLabel        _lblLevel;
    dfLabel        _lblRarity;
    dfSprite       _sprIcon;
    dfSprite       _sprQuality;
    dfSprite       _sprLevel;
    dfButton       _btnGetWay;
    dfButton       _btnUpgrade;
    dfButton       _btnDetail;
    dfButton       _btnChange;
    dfButton       _btnDoUpgrade;

    dfLabel        _lblUpgradeLevel;
    dfLabel        _lblUpgradeLevelDelta;
    dfLabel        _lblSilverCost;
    dfLabel        _lblItemCost;
    dfLabel        _lblSilverTotal;
    dfLabel        _lblItemTotal;

    #endregion

   
    #region 

    /// <summary>
    /// Each value is stored in a control's Tag by InitCtls and cast back in CtlClickHandler to
    /// route the click; Upgrade2 has no control mapped to it.
    /// </summary>
    enum eCtlTags
    {
        Close,
        GetWay,
        Upgrade,
        Detail,
        Change,
        Upgrade2,
        DoUpgrade,
    }

    /// <summary>
    /// Per-slot controls for the talent rows, indexed 0 to _SkillCount - 1 in the same order as
    /// talent_list.
    /// </summary>
    dfControl[] _pnlSkills      = new dfControl[_SkillCount];
    dfSprite[]  _sprSkillOns    = new dfSprite[_SkillCount];
    dfLabel[]   _lblSkillNames  = new dfLabel[_SkillCount];
    dfLabel[]   _lblSkillDescs  = new dfLabel[_SkillCount];
    dfLabel[]   _lblSkillOpenLevels = new dfLabel[_SkillCount];

    Color32 _skillOffColor = new Color32(122, 255, 122, 255);
    Color32 _skillOnColor  = new Color32(210, 210, 210, 255);

    /// <summary>
    /// Base property rows on the detail panel, filled from slot 0 upward with zero-id properties
    /// skipped.
    /// </summary>
    dfLabel[]   _lblPropertyValues = new dfLabel[_PropertyCount];
    dfLabel[]   _lblPropertyDescs  = new dfLabel[_PropertyCount];
    /// <summary>
    /// The upgrade panel shows only the first _UpgradePropertyCount properties, each with a value,
    /// a name and a per-level increase.
    /// </summary>
    dfLabel[]   _lblUpgradePropertyValues  = new dfLabel[_UpgradePropertyCount];
    dfLabel[]   _lblUpgradePropertyDescs   = new dfLabel[_UpgradePropertyCount];
    dfLabel[]   _lblUpgradePropertyDeltas  = new dfLabel[_UpgradePropertyCount];

    /// <summary>
    /// Keeps every wired control so OnDestroy can detach CtlClickHandler from each one.
    /// </summary>
    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
    /// <summary>
    /// Matches an underscore followed by a lowercase letter; ParseItemPropertyDef uses it to turn a
    /// server name into an enum name.
    /// </summary>
    static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("_[a-z]");

    /// <summary>
    /// Must run before any code that reads the button or label fields, which is why Init calls it
    /// first; FindCtl paths are relative to this component's game object.
    /// </summary>
    void InitCtls()
    {
        var ctlDict =new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close            , "EquipmentBasicCloseBtn" },
            { eCtlTags.GetWay           , "EquipmentBasicBtn1" },
            { eCtlTags.Upgrade          , "EquipmentBasicBtn2" },
            { eCtlTags.Detail           , "EquipmentBasicBtn4" },
            { eCtlTags.Change           , "EquipmentBasicBtn5" },
            { eCtlTags.DoUpgrade        , "jewllery_qianghua_panel/Equipment_qianghua_Btn" },
        };

        var bkgo = gameObject;
        _mainCtl = bkgo.GetdfControl();
        foreach (var item in ctlDict)
        {
            var tag = item.Key;
            var ctlName = item.Value;
            // Each found control gets its tag and the shared click handler, and is recorded for
            // later unsubscription; Add throws if a tag appears twice.
            var ctl = bkgo.FindCtl(ctlName);
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }
        _btnGetWay = _clickCtls[eCtlTags.GetWay] as dfButton;
        _btnDetail = _clickCtls[eCtlTags.Detail] as dfButton;
        _btnUpgrade = _clickCtls[eCtlTags.Upgrade] as dfButton;
        _btnChange = _clickCtls[eCtlTags.Change] as dfButton;
        _btnDoUpgrade = _clickCtls[eCtlTags.DoUpgrade] as dfButton;
        
        _pnlDetail = bkgo.FindCtl("jewllery_detail_panel");
        _pnlUpgrade = bkgo.FindCtl("jewllery_qianghua_panel"); 
        _pnlSource = bkgo.FindCtl("EquipSourcePanel");
        _pnlMask = bkgo.FindCtl("MaskPanel");
        _sprIcon        = bkgo.FindCtl("EquipmentBasicPicSprite") as dfSprite;
        _sprQuality     = bkgo.FindCtl("QualitySprite") as dfSprite;
        _sprLevel       = bkgo.FindCtl("EBFixedShuXing1/Sprite") as dfSprite;
        _lblName        = bkgo.FindCtl("EBMingCheng") as dfLabel;
        _lblDesc        = bkgo.FindCtl("EBBaoWuYuanFenPanel/EBDescText") as dfLabel;
        _lblEquipOn     = bkgo.FindCtl("EquipOn") as dfLabel;
        _lblLevel       = bkgo.FindCtl("EBFixedShuXing1/Value") as dfLabel;
        _lblRarity      = bkgo.FindCtl("EBFixedShuXing2/Value") as dfLabel;

        // Talent rows are named skill_1 to skill_3, so index i maps to the child named i+1; child
        // controls are looked up under each row's own game object.
        for (int i = 0; i < _SkillCount; i++)
        {
            var name = string.Concat("jewllery_detail_panel/suit_attr/skill_", i+1);
            _pnlSkills[i]       = bkgo.FindCtl(name);
            var go              = _pnlSkills[i].gameObject;
            _sprSkillOns[i]     = go.FindCtl("Sprite") as dfSprite; 
            _lblSkillNames[i]   = go.FindCtl("name") as dfLabel;
            _lblSkillDescs[i]   = go.FindCtl("attr") as dfLabel;
            _lblSkillOpenLevels[i]   = go.FindCtl("openLevel") as dfLabel;
        }

        for (int i = 0; i < _PropertyCount; i++)
        {
            var go = bkgo.FindGo(string.Format("attr_base/EBShuXing{0}", i+1));
            _lblPropertyValues[i] = go.FindCtl("Value") as dfLabel;
            _lblPropertyDescs[i] = go.FindCtl("Desc") as dfLabel;
        }

        // Upgrade rows use the same EBShuXing naming under the upgrade panel and add a Delta label
        // for the per-level increase.
        for (int i = 0; i < _UpgradePropertyCount; i++)
        {
            var go = bkgo.FindGo(string.Format("jewllery_qianghua_panel/attr_base/EBShuXing{0}", i + 1));
            _lblUpgradePropertyValues[i]  = go.FindCtl("Value") as dfLabel;
            _lblUpgradePropertyDescs[i]   = go.FindCtl("Desc")  as dfLabel;
            _lblUpgradePropertyDeltas[i]  = go.FindCtl("Delta") as dfLabel;
        }
        _lblUpgradeLevel = bkgo.FindCtl("jewllery_qianghua_panel/attr_base/EBlevelPanel/EBQHlevelLabel") as dfLabel;
        _lblUpgradeLevelDelta = bkgo.FindCtl("jewllery_qianghua_panel/attr_base/EBlevelPanel/EBQHlevelLabel_enchanced") as dfLabel;
        _lblSilverCost = bkgo.FindCtl("jewllery_qianghua_panel/qianghua_consume/silver_num") as dfLabel;
        _lblItemCost = bkgo.FindCtl("jewllery_qianghua_panel/qianghua_consume/copper_num") as dfLabel;
        _lblSilverTotal = bkgo.FindCtl("jewllery_qianghua_panel/jewllery_now_have/silver_num_total") as dfLabel;
        _lblItemTotal = bkgo.FindCtl("jewllery_qianghua_panel/jewllery_now_have/copper_num_total") as dfLabel;
    }

    /// <summary>
    /// Single entry point for every wired control. Init also calls it directly with a button to
    /// select the starting tab; the mouse event is not used.
    /// </summary>
    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var ctlTag = (eCtlTags)ctl.Tag;
        CommonExtensions.Print.P("CtlClickHandler", ctlTag);
        switch (ctlTag)
        {
        // Clear destroys the panel, and the rest of the teardown then runs in OnDestroy.
        case eCtlTags.Close:    Clear();
            break;
        case eCtlTags.GetWay:   clickBtnGetWay(ctl, null);
            break;
        case eCtlTags.Upgrade:  clickBtnUpgrade(ctl, null);
            break;
        case eCtlTags.Detail:   clickBtnDetail(ctl, null);
            break;
        case eCtlTags.Change:   clickBtnChange(ctl, null);
            break;
        case eCtlTags.DoUpgrade:  
            SendMsg();
            break;
        default:break;
        }
    }
#endregion

    /// <summary>
    /// Teardown for every close path: removes the fusion response receiver, detaches click
    /// handlers, runs the caller's callback and, for the BaoGuo and ZhenRong enter types, calls
    /// popBlockOff to pair with the popBlockOn in Init.
    /// </summary>
    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequFusion, RequestReceiver);

        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }

        if (_callback != null)
        {
            _callback();
        }

        if (_enterType == eEquipInfoEnterType.BaoGuo || _enterType == eEquipInfoEnterType.ZhenRong)
        {
            FightPower.popBlockOff();
        }
    }

    /// <summary>
    /// Destroys both the panel and the separate grey background created in Create, since the
    /// background is not a child of this object.
    /// </summary>
    void Clear()
    {
        GameObjectExtensions.Destroy(this.gameObject, false);
        GameObjectExtensions.Destroy(_bkgCtl.gameObject, false);
    }

    void ClickEquipmentBasicCloseBtn(dfControl control, dfMouseEventArgs args)
    {
        if (_callback != null)
        {
            _callback();
        }
    }


    /// <summary>
    /// Tab switch to the source panel; it swaps the pressed sprite between the GetWay and Detail
    /// buttons.
    /// </summary>
    void clickBtnGetWay(dfControl control, dfMouseEventArgs args)
    {
        _btnDetail.SetBackgroundSprite("button2_3char");
        _btnGetWay.SetBackgroundSprite("button2_3char_pressed");
        _pnlDetail.SetVisible(false);
        _pnlSource.SetVisible(true);
    }

    /// <summary>
    /// Tab switch to the detail panel; it resets all other tab buttons to the normal sprite and
    /// hides the upgrade and source panels.
    /// </summary>
    void clickBtnDetail(dfControl control, dfMouseEventArgs args)
    {
        _btnDetail.SetBackgroundSprite("button2_3char_pressed");
        _btnUpgrade.SetBackgroundSprite("button2_3char");
        _btnChange.SetBackgroundSprite("button2_3char");
        _btnGetWay.SetBackgroundSprite("button2_3char");
        _pnlDetail.SetVisible(true);
        _pnlUpgrade.SetVisible(false);
        _pnlSource.SetVisible(false);
    }

    void clickBtnUpgrade(dfControl control, dfMouseEventArgs args)
    {
        _btnUpgrade.SetBackgroundSprite("button2_3char_pressed");
        _btnDetail.SetBackgroundSprite("button2_3char");
        _pnlSource.SetVisible(false);
        _pnlDetail.SetVisible(false);
        _pnlUpgrade.SetVisible(true);
    }

    /// <summary>
    /// Handles the fusion response registered by SendMsg. On a non-success response it returns
    /// early and stays registered; on success it unregisters and starts the refresh coroutine.
    /// </summary>
    void RequestReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop(false);
        CommonExtensions.Print.P("RequestReceiver", msg);
        var reqType = (eMsgRequestType)msg["request_type"].ToInt();
        var resType = (eMsgResponseType)msg["response_type"].ToInt();
        if (resType !=  eMsgResponseType.eResponseSuccess)
        {
            return;
        }

        WaitUIHandle.Stop(false);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequFusion, RequestReceiver);
        StartCoroutine(PlayJewelleryUpgradeEffect());
    }

    /// <summary>
    /// Refreshes all labels from the now-updated item data, spawns the boost UI effect at the
    /// origin, then waits 1.5 seconds before the coroutine ends.
    /// </summary>
    System.Collections.IEnumerator PlayJewelleryUpgradeEffect()
    {
        SetCommonInfo();

        GameObject EffectBoost = ResourceManager.Instance.LoadResource("Effect/_UIEffects/UI_Boost_4-2") as GameObject;
        GameObject eff = GameObject.Instantiate(EffectBoost) as GameObject;
        eff.SetLocalPosition(new Vector3(0, 0, 0));
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Checks run in order: already at TopLevel, not enough of the cost item, not enough silver.
    /// Only when all three pass is the request sent. The costs compared here are those computed by
    /// the last SetPropertyNameAndValue run.
    /// </summary>
    void SendMsg()
    {
        if (_itemProperty.Level >= _itemProperty.TopLevel)
        {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }

        int _itemIdNum = GameData.GetItemCountByType(1090016);
        if ( _costCopper > _itemIdNum)
        {
            CommonUtil.DisplayHint("notenoughhammer");
            return;
        }


        // When silver is short, the message box's OK action is pointed at the silver purchase
        // screen instead of sending the request.
        if (_costSilver > GameData.roleProperty.SilverCoin)
        {
            MessageBoxUIHandle.ClickOK = BuySilverUIHandle.CreateOK;
            MessageBoxUIHandle.ShowMessageBox("go_to_buy_sliver", "tip_title");
            return;
        }


        // Unregistering before registering keeps a repeated click from adding RequestReceiver
        // twice.
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequFusion, RequestReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.eRequFusion, RequestReceiver);

        // The server identifies the item by its equip order and its id.
        var msg = new Dictionary<string, object>
        {
            {"order",_itemProperty.EquipOrder},
            {"id",_itemProperty.ID}
        };
        CommonExtensions.Print.Pf("Upgrade Jewellery: order=[{0}], id=[{1}]", _itemProperty.EquipOrder, _itemProperty.ID.ToString());
        Network.SendCommonMsg(eMsgEventID.eMsgReqJewellerUpGrade, msg);
    }


    /// <summary>
    /// Converts a snake_case server property name to the enum's name by dropping each underscore
    /// and uppercasing the letter after it, for example "attack_speed" becomes "attackSpeed".
    /// Enum.Parse is case-sensitive and throws if no member has that name.
    /// </summary>
    public static ItemPropertyDef ParseItemPropertyDef(string serverStr)
    {
        var property = regex.Replace(serverStr, (match) => { return match.Value.Substring(1).ToUpper(); });
        return (ItemPropertyDef)Enum.Parse(typeof(ItemPropertyDef), property);
    }

    #region 
    /// <summary>
    /// Hands the main and background controls to AllEquipList through its static fields before
    /// opening it, using the item's equip order, its config equipIndex as the sub type, and the
    /// cortege type passed to Init.
    /// </summary>
    void clickBtnChange(dfControl control, dfMouseEventArgs args)
    {
        AllEquipList.tempControl = _mainCtl;
        AllEquipList.tempBack = _bkgCtl;
        AllEquipList.Create(_dfMgr.gameObject, _itemProperty.EquipOrder, (ItemSubType)_itemProperty.Config.equipIndex, equipCortegeTypeID);
    }
    #endregion

    /// <summary>
    /// Set from the equipCortegeType argument of Init and only used when opening the equipment
    /// list.
    /// </summary>
    int equipCortegeTypeID = 0;

    /// <summary>
    /// Fills the header, the property rows and the talent rows. Init calls it and so does the
    /// upgrade coroutine, so it must stay safe to run more than once.
    /// </summary>
    void SetCommonInfo()
    {
        SetPropertyNameAndValue();
        CommonUtil.SetIcon(_sprIcon, 5, _typeId, false);

        _lblName.SetText(CommonUtil.GetObjectName(5, _typeId));
        _lblName.SetQualityColor(_itemConfig.quality);
        _lblDesc.SetText(StrDict.GetObjectDesc(5, _typeId));
        _sprQuality.SetQualityIcon(_itemConfig.quality);
        _lblRarity.SetText(_itemConfig.rarity);
        // _itemProperty is null for TuJian; in that case the level label keeps the value 1 set by
        // SetPropertyNameAndValue.
        if (_itemProperty != null)
        {
            _lblLevel.SetText(CommonUtil.Strcat("{0}/{1}", _itemProperty.Level, _itemProperty.TopLevel));
        }

        // All talent rows are hidden first so rows left over from a previous fill stay hidden when
        // the item has fewer talents.
        for (int i = 0; i < _SkillCount; i++)
        {
            _pnlSkills[i].SetVisible(false);
        }
        for (int i = 0; i < _itemConfig.talent_list.Count; i++)
        {
            if (i >= _SkillCount)
            {
                CommonExtensions.Print.P("Error More than three skills !!!");
                break;
            }
            else
            {
                _pnlSkills[i].SetVisible(true);
            }
            var nameCtl = _lblSkillNames[i];
            var descCtl = _lblSkillDescs[i];
            var openLevelCtl = _lblSkillOpenLevels[i];
            var openLevel = _itemConfig.talent_list[i].level;
            var effectId = _itemConfig.talent_list[i].effectId;
            nameCtl.SetText(CommonUtil.GetObjectName(100, effectId));
            
            var talismanTalentData = TalismanTalentDetailConfig.talismanDic[effectId];
            descCtl.SetText(talismanTalentData.talentDesName);
            var openLevelStr = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), openLevel);
            openLevelCtl.SetText(string.Format("({0})", openLevelStr));
            // Lays the row out left to right: the description starts 10 units right of the name's
            // right edge, and the open-level text starts 10 units right of the description. The
            // description width is read before it is moved.
            var nameSize = nameCtl.GetSize();
            var namePos = nameCtl.GetRelativePosition();
            var deltaWidth = 10;
            var descSize = descCtl.GetSize();
            descCtl.RelativePosition = new Vector3(namePos.x + nameSize.x + deltaWidth, namePos.y, namePos.z);
            var descPos = descCtl.RelativePosition;
            openLevelCtl.RelativePosition = new Vector3(descPos.x + descSize.x + deltaWidth, namePos.y, namePos.z);

            // Without an item instance, as in TuJian, the level counts as 1, so only talents that
            // open at level 1 or below are lit.
            int playerLevel = 1;
            if (_itemProperty != null)
                playerLevel = _itemProperty.Level;

            // A talent is lit with "dianliang" once the item level reaches its open level. For
            // example, level 5 against open level 8 gives "dianhei".
            if (playerLevel >= openLevel)
            {
                _sprSkillOns[i].SetSpriteName("dianliang");
                nameCtl.SetColor(_skillOffColor);
                descCtl.SetColor(_skillOffColor);
                openLevelCtl.SetColor(_skillOffColor);
            }
            else
            {
                _sprSkillOns[i].SetSpriteName("dianhei");
                nameCtl.SetColor(_skillOnColor);
                descCtl.SetColor(_skillOnColor);
                openLevelCtl.SetColor(_skillOnColor);
            }
        }
    }

    /// <summary>
    /// Reads three property ids from keys 1, 3 and 5 of the show-property data, and their percent
    /// flags from keys 2, 4 and 6; a flag of 1 appends "%" to the shown values.
    /// </summary>
    void SetPropertyNameAndValue()
    {
        var itemData = DataInterface.TalismanListShowProperty.Instance.GetData(_typeId) as Dictionary<int, object>;
        var property1 = itemData[1].ToInt();
        var property2 = itemData[3].ToInt();
        var property3 = itemData[5].ToInt();
        var propertys = new int[]{ property1, property2, property3 };
        var percents = new int[] {2, 4, 6};

        // TuJian has no item instance, so it shows the config value of each property's mapped base
        // property at level 1.
        if (_enterType == eEquipInfoEnterType.TuJian)
        {
            _lblLevel.SetText(1);
            // j is the next free label slot. A skipped property decrements j so the following
            // property reuses that slot. For ids {A, 0, C}, A lands in slot 0 and C in slot 1;
            // labels past the last filled slot keep their old text.
            for (int i = 0, j = 0; i < propertys.Length; i++, j++)
            {
                var baseProperty = 0;
                if (TalismanFinalBaseProperty.FinalBasePropertyDict.ContainsKey(propertys[i]))
                {
                    baseProperty = TalismanFinalBaseProperty.FinalBasePropertyDict[propertys[i]];
                }
                CommonExtensions.Print.Pf("baseProperty{0} = [{1}]", i, baseProperty);

                // A property with no base mapping, or one that maps to 0, gets no row.
                if (baseProperty == 0)
                {
                    j--;
                    continue;
                }

                var str = StrDict.GetPropertyName(5, baseProperty);
                _lblPropertyDescs[j].SetText(str);
                var value = ItemProperty.getConfigValueByIndex(_itemConfig, baseProperty);
                var valueStr = value.ToString();
                if (itemData[percents[i]].ToInt() == 1)
                {
                    valueStr = CommonUtil.Strcat("{0}%", value);
                }
                _lblPropertyValues[j].SetText(valueStr);
            }
        }
        else
        {
            // Collects the talent bonus for each property. Entries start at 0 for the three shown
            // ids, and any talent unlocked at the current level sets its property's bonus by
            // assignment, so a later talent on the same property replaces an earlier one.
            var deltaValues = new Dictionary<int, float>();
            deltaValues[property1] = 0;
            deltaValues[property2] = 0;
            deltaValues[property3] = 0;

            for (int i = 0; i < _itemConfig.talent_list.Count; i++)
            {
                if (i >= _SkillCount)
                {
                    Debug.Log("Error More than three skills !!!");
                    break;
                }
                // Talents whose open level is above the item's level add no bonus.
                if (_itemProperty.Level < _itemConfig.talent_list[i].level)
                {
                    continue;
                }
                var effectId = _itemConfig.talent_list[i].effectId;
                var talismanTalentData = TalismanTalentDetailConfig.talismanDic[effectId];
                var type = ParseItemPropertyDef(talismanTalentData.effectProperty);
                deltaValues[(int)type] = talismanTalentData.effectValue;
            }

            var noChange = "--";
            // Same slot compaction as the TuJian branch, but here the row is skipped when the
            // property id itself is 0.
            for (int i = 0, j = 0; i < propertys.Length; i++, j++)
            {
                if (propertys[i] == 0)
                {
                    j--;
                    continue;
                }

                var str = StrDict.GetPropertyName(5, propertys[i]);
                _lblPropertyDescs[j].SetText(str);
                // Per-level increase for this property, looked up by the item type and the
                // property's mapped delta property; the dictionary indexer throws if the id has no
                // mapping.
                var deltaValue = DataInterface.JItemDeltaValue.GetDeltaValue(_typeId, TalismanFinalDeltaProperty.FinalDeltaPropertyDict[propertys[i]]);

                // The shown value is the item's stored value minus any active talent bonus on it.
                // For a stored 120 and a bonus of 20 this shows 100; when the item holds no value,
                // the bonus is subtracted from itself and 0 is shown.
                var deltaBase = deltaValues[propertys[i]];
                if (_itemProperty.itemData.ContainsKey(propertys[i]))
                {
                    deltaBase = _itemProperty.itemData[propertys[i]].ToFloat();
                }

                CommonExtensions.Print.P("showPropertys", i, deltaBase);
                deltaBase -= deltaValues[propertys[i]];
                CommonExtensions.Print.P("showPropertys", i, deltaBase);

                var deltaValueStr = deltaValue.ToString();
                var deltaBaseStr = deltaBase.ToString();
                if (itemData[percents[i]].ToInt() == 1)
                {
                    deltaValueStr = CommonUtil.Strcat("{0}%", deltaValue);
                    deltaBaseStr = CommonUtil.Strcat("{0}%", deltaBase);
                }

                _lblPropertyValues[j].SetText(deltaBaseStr);
                // Only the first two property ids reach the upgrade panel. Since j never exceeds
                // i, the slot index stays within its arrays; at TopLevel the increase shows "--".
                if (i < _UpgradePropertyCount)
                {
                    _lblUpgradePropertyValues[j].SetText(deltaBaseStr);
                    _lblUpgradePropertyDescs[j].SetText(str);
                    if (_itemProperty.Level < _itemProperty.TopLevel)
                    {
                        _lblUpgradePropertyDeltas[j].SetText(CommonUtil.Strcat("+{0}", deltaValueStr));
                    }
                    else
                    {
                        _lblUpgradePropertyDeltas[j].SetText(noChange);
                    }
                }
            }

            // ZhenRong2 shows only properties, so it skips the equipped-on label, the level, the
            // totals and the cost computation.
            if (_fromZhenRong2)
            {
                return;
            }

            var equipOrder = _itemProperty.EquipOrder;
            // The equipped-on label is set only when the equip order has an entry in the cortege
            // list; two specific type ids show the player's own name instead of an object name.
            if (_fromZhenRong2 == false && GameData.EquipCortegeList.ContainsKey(equipOrder))
            {
                var cortegeProperty = GameData.EquipCortegeList[equipOrder];
                var cortegeTypeID = cortegeProperty.typeID;

                var cortegeName = string.Empty;
                if (cortegeTypeID == 110012000
                    || cortegeTypeID == 110012001)
                {
                    cortegeName = GameData.roleProperty.Name;
                }
                else
                {
                    cortegeName = CommonUtil.GetObjectName(4, cortegeTypeID);
                }
                _lblEquipOn.SetText(CommonUtil.Strcat(StrDict.GetStr("zhuangbeiyu_string"), cortegeName));
            }

            var level = _itemProperty.Level;
            var rarity = _itemProperty.Config.rarity;
            _lblUpgradeLevel.SetText(CommonUtil.Strcat("{0}/{1}", level, _itemProperty.TopLevel));
            _lblSilverTotal.SetText(GameData.roleProperty.SilverCoin);
            _lblItemTotal.SetText(GameData.GetItemCountByType(1090016));

            // Costs come from the rarity and current level and are kept in fields for SendMsg; at
            // TopLevel every upgrade field shows "--" and the cost fields are left unchanged.
            if (_itemProperty.Level < _itemProperty.TopLevel)
            {
                _costSilver = DataInterface.JJewelleryUpgradeCost.GetSilver(rarity, level);
                _costCopper = DataInterface.JJewelleryUpgradeCost.GetItem(rarity, level);
                _lblSilverCost.SetText(_costSilver);
                _lblItemCost.SetText(_costCopper);
                _lblUpgradeLevelDelta.SetText("+1");
            }
            else
            {
                _lblSilverCost.SetText(noChange);
                _lblItemCost.SetText(noChange);
                _lblUpgradeLevelDelta.SetText(noChange);
            }
        }
    }

    /// <summary>
    /// The item comes from a different source for each enter type. TuJian uses only typeId with no
    /// instance, ZhenRong2 uses the passed itemProperty, and every other type looks up id in the
    /// player's item list. An unknown id logs and returns with the controls wired but nothing
    /// filled.
    /// </summary>
    void Init(dfGUIManager dfMgr
        , dfControl bkgCtl
        , eEquipInfoEnterType enterType
        , long id
        , int typeId
        , bool isUpgrade
        , Callback callback = null
        , ItemProperty itemProperty = null
        , int equipCortegeType = 0)
    {
        InitCtls();
        _dfMgr = dfMgr;
        _bkgCtl = bkgCtl;
        _callback = callback;
        _enterType = enterType;
        equipCortegeTypeID = equipCortegeType;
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
                CommonExtensions.Print.Ef("Item Id is NOT in your item list !! id=[{0}]", id);
                return;
            }
            _typeId = _itemProperty.typeID;
        }
        _itemConfig = ItemProperty.GetItemConfig(_typeId); 
        _fromZhenRong2 = eEquipInfoEnterType.ZhenRong2 == enterType;
        // Button visibility by enter type: ZhenRong2 hides all four; TuJian shows Detail and
        // GetWay; ZhenRong shows Detail, Upgrade and Change; any other type shows Detail and
        // Upgrade.
        _btnDetail.SetVisible(!_fromZhenRong2);
        _btnGetWay.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.TuJian == enterType);
        _btnUpgrade.SetVisible(!_fromZhenRong2 && !(eEquipInfoEnterType.TuJian == enterType));
        _btnChange.SetVisible(!_fromZhenRong2 && eEquipInfoEnterType.ZhenRong == enterType);
        // The starting tab is picked through the normal click path, so the tab sprites and panels
        // are set the same way as for a user click.
        if (isUpgrade)
        {
            CtlClickHandler(_btnUpgrade, null);
        }
        else
        {
            CtlClickHandler(_btnDetail, null);
        }
        SetCommonInfo();

        var go = gameObject;
        // The source panel gets its own handler component, given object type 5 and this item's
        // type id so it can list where the item comes from.
        var equipSourceUIHandler = go.FindCtl("EquipSourcePanel").AddComponent<EquipSourceUIHandler>();
        equipSourceUIHandler.ShowObjectType = 5;
        equipSourceUIHandler.ShowTypeID = _typeId;
        equipSourceUIHandler.ClickType = eClickType.Talisman;

        // Blocks fight-power popups for these enter types while the dialog is open; OnDestroy
        // turns the block off for the same types.
        if (_enterType == eEquipInfoEnterType.BaoGuo || _enterType == eEquipInfoEnterType.ZhenRong)
        {
            FightPower.popBlockOn();
        }
    }
    /// <summary>
    /// Holds the most recently created handler without keeping it alive; each call to Create
    /// replaces it.
    /// </summary>
    static WeakReference _wrInstance;
    public static JewelleryInfoUIHandle Instance
    {
        get
        {
            return _wrInstance.ToOrigin<JewelleryInfoUIHandle>();
        }
    }

    /// <summary>
    /// Builds the dialog and initialises it. For ZhenRong2 both prefabs are added to the last
    /// active GUI manager at fixed positions, with the panel brought in front of the background.
    /// For every other type they are added concentric to rootGo's control, with the panel at a Y
    /// offset of 170.
    /// </summary>
    public static void Create(GameObject rootGo
        , int enterType
        , long id
        , int typeId
        , bool isUpgrade
        , Callback callback = null
        , ItemProperty itemProperty = null
        , int equipCortegeType = 0)
    {
        dfGUIManager dfMgr = null;
        dfControl bkgCtl;
        dfControl ctl;

        if (enterType == (int)eEquipInfoEnterType.ZhenRong2)
        {
            dfMgr = dfGUIManager.ActiveManagers.LastOrDefault();
            var go = ResourceManager.Instance.LoadResource("UIPanel/PackagePrefab/JewlleryBasicPanel_fixed_backup") as GameObject;
            ctl = dfMgr.AddPrefab(go);

            var bkgo = ResourceManager.Instance.LoadResource("UIPanel/GreyBackGound") as GameObject;
            bkgCtl = dfMgr.AddPrefab(bkgo);
            bkgCtl.SetRelativePosition(-100, -100, 0);
            ctl.BringToFront();
            ctl.SetRelativePosition(202, 70, 0);
        }
        else
        {
            dfMgr = dfGUIManager.ActiveManagers.LastOrDefault();
            var mainCtl = rootGo.GetdfControl();
            bkgCtl = mainCtl.AddPrefabConcentric("UIPanel/GreyBackGound");
            ctl = mainCtl.AddPrefabConcentricY("UIPanel/PackagePrefab/JewlleryBasicPanel_fixed_backup", 170);
        }

        // The new component is reached back through Instance so Init runs on the freshly added
        // handler.
        _wrInstance = new WeakReference(ctl.AddComponent<JewelleryInfoUIHandle>());
        Instance.Init(dfMgr, bkgCtl, (eEquipInfoEnterType)enterType, id, typeId, isUpgrade, callback, itemProperty, equipCortegeType);
    }

    private static string pf(System.Text.RegularExpressions.Match match)
    {
        return match.Value.Substring(1).ToUpper();
    }
}
