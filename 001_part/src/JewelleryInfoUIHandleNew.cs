/*
 * Shows one jewellery item's details, attributes, talent skills and upgrade costs in a Unity
 * panel, and sends upgrade requests. Create loads the prefab, attaches this component and fills
 * enterType, id, callback, IP and IC; Start later finds the controls, subscribes events, builds
 * ShowAttr, fills every view and picks the opening tab from enterType. ShowAttr and the talent
 * values from GetTalentValues feed both the attribute view and the upgrade view, so InitShowAttr
 * has to run before either is drawn. A successful upgrade reply redraws those views. Closing runs
 * the callback and destroys the object, and OnDestroy removes every handler that RegisterAllEvent
 * added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;

public class JewelleryInfoUIHandleNew : MonoBehaviour
{
    /// <summary>
    /// Caps how many talent_list entries GetTalentValues reads; a fourth entry logs an error and
    /// stops the loop.
    /// </summary>
    public static readonly int _SkillCount = 3;
    /// <summary>
    /// Number of ShowAttr entries shown on the upgrade view; SetUpgradeAttr reads ShowAttr[0] and
    /// ShowAttr[1], so ShowAttr must hold at least two entries.
    /// </summary>
    public static readonly int _UpgradePropertyCount = 2;

    /// <summary>
    /// InitCurPanel handles 1 to 4: 1 opens details with the source tab, 4 opens details alone as a
    /// preview, 2 and 3 open the upgrade view, and only 3 can show the replace button.
    /// </summary>
    public int enterType;
    public long id;
    public int TypeId;

    public Callback callback;

    /// <summary>
    /// Null when Create gets no itemProperty; then IC comes from the type id, and methods that read
    /// IP.Level or IP.itemData need a non-null IP.
    /// </summary>
    public ItemProperty IP;
    public ItemConfig IC;

    /// <summary>
    /// Attribute id paired with whether its value prints with a percent sign, in config order with
    /// zero ids left out.
    /// </summary>
    public List<KeyValuePair<int, bool>> ShowAttr;


    /// <summary>
    /// Cached by SetUpgradeCost and checked by OnClickUpgrade; both stay zero until SetUpgradeCost
    /// runs.
    /// </summary>
    private int CostSilver;
    private int CostCopper;

    private dfButton CloseBtn;
    private dfButton UpgradeBtn;
    private dfButton ReplaceBtn;


    private dfSprite UpgradeTab;
    private dfSprite DetailTab;
    private dfSprite SourceTab;

    public dfLabel CurCopper;
    public dfLabel CurSilver;

    private dfPanel EquipDetailPanel;
    private dfPanel EquipUpgradePanel;
    private dfPanel EquipBasicPanel;
    private dfPanel EquipSourcePanel;

    /// <summary>
    /// Currently selected tab; OnClickBtn ignores clicks on it and deselects it when another tab is
    /// chosen.
    /// </summary>
    private dfSprite LastTab;

    /// <summary>
    /// Green, applied by ShowTelentSkill to talents whose unlock level the item has reached.
    /// </summary>
    public static Color32 _skillOffColor = new Color32(68, 156, 34, 255);

    /// <summary>
    /// Grey, applied by ShowTelentSkill to talents still above the item's level.
    /// </summary>
    public static Color32 _skillOnColor = new Color32(128, 128, 128, 255);

    /// <summary>
    /// Matches an underscore followed by one lowercase letter; ParseItemPropertyDef uses it to turn
    /// snake case into camel case.
    /// </summary>
    public static Regex regex = new Regex("_[a-z]");
    /// <summary>
    /// The panel is added to the last active GUI manager, and nothing is drawn until Unity calls
    /// Start. TypeId is used only when itemProperty is null.
    /// </summary>
    public static void Create(GameObject root, int enterType, long id, int TypeId, ItemProperty itemProperty = null, Callback callback = null)
    {
        dfGUIManager packageManager = dfGUIManager.ActiveManagers.LastOrDefault();

        dfControl msg_panel = packageManager.AddPrefabConcentric("UIPanel/PackagePrefab/JewlleryBasicPanelNew");

        JewelleryInfoUIHandleNew temp = msg_panel.AddComponent<JewelleryInfoUIHandleNew>();
        temp.enterType = enterType;
        temp.id = id;
        temp.callback = callback;
        temp.IP = itemProperty;

        if (itemProperty != null)
        {
            temp.IC = temp.IP.Config;
        }
        else
        {
            temp.IC = ItemProperty.GetItemConfig(TypeId);
        }
    }


    /// <summary>
    /// Fills the name, rarity, description, both icons, owner label and quality sprite from IC,
    /// passing category 5 to the name, description and icon lookups.
    /// </summary>
    private void InitEquipInfo()
    {
        dfLabel name = transform.gameObject.transform.Find("BasicPanel/BasicInfo/name").GetComponent<dfLabel>();
        dfLabel rarity = transform.gameObject.transform.Find("BasicPanel/BasicInfo/rarity").GetComponent<dfLabel>();

        dfLabel desc = transform.gameObject.transform.Find("BasicPanel/EquipDesc/content").GetComponent<dfLabel>();
        dfSprite icon = transform.gameObject.transform.Find("BasicPanel/BasicInfo/EquipIcon").GetComponent<dfSprite>();

        dfSprite upgradeIcon = transform.gameObject.transform.Find("EquipUpgradePanel/Sprite2/icon").GetComponent<dfSprite>();


        // basic info
        name.Text = CommonUtil.GetObjectName(5, IC.typeID);
        name.SetQualityColor(IC.quality);

        rarity.Text = IC.rarity.ToString();
        desc.Text = StrDict.GetObjectDesc(5, IC.typeID);

        CommonUtil.SetIcon(icon, 5, IC.typeID);
        CommonUtil.SetIcon(upgradeIcon, 5, IC.typeID);

        bool isPreviewJewellery = (enterType == 4);

        dfLabel ownerLabel = transform.gameObject.transform.Find("BasicPanel/BasicInfo/OwnerDesc").GetComponent<dfLabel>();
        // The owner label is hidden when there is no item, the order is 0 or missing from
        // EquipCortegeList, or this is a preview. Order 1 names the player's role, any other order
        // names that entry's typeID under category 4, and enterType 1 leaves the label text as it
        // is.
        if (IP == null || IP.EquipOrder == 0 || !GameData.EquipCortegeList.ContainsKey(IP.EquipOrder) || isPreviewJewellery)
        {
            ownerLabel.IsVisible = false;
        }
        else if (IP.EquipOrder == 1)
        {
            if(enterType != 1)
                ownerLabel.Text = CommonUtil.Strcat("({0}{1})", StrDict.GetStr("zhuangbeiyu"), GameData.roleProperty.Name);
        }
        else
        {
            if (enterType != 1)
            {
                int npcPreID = GameData.EquipCortegeList[IP.EquipOrder].typeID;
                ownerLabel.Text = CommonUtil.Strcat("({0}{1})", StrDict.GetStr("zhuangbeiyu"), CommonUtil.GetObjectName(4, npcPreID));
            }
        }


        dfSprite qualityIcon = transform.gameObject.transform.Find("BasicPanel/BasicInfo/QualityIcon").GetComponent<dfSprite>();
        // Quality 1 to 4 pick a sprite; any other value keeps the prefab's sprite.
        switch (IC.quality)
        {
            case 1:
                {
                    qualityIcon.SpriteName = "jia";
                    break;
                }
            case 2:
                {
                    qualityIcon.SpriteName = "yi";
                    break;
                }
            case 3:
                {
                    qualityIcon.SpriteName = "bing";
                    break;
                }
            case 4:
                {
                    qualityIcon.SpriteName = "ding";
                    break;
                }
        }
    }

    /// <summary>
    /// Keys 1 to 6 are read as three pairs: the odd key is an attribute id and the next key is 1
    /// for percent. Example: {1:a, 2:1, 3:0, 4:0, 5:b, 6:0} gives [(a, true), (b, false)]. A
    /// missing key throws KeyNotFoundException from the indexer.
    /// </summary>
    private void InitShowAttr()
    {
        ShowAttr = new List<KeyValuePair<int, bool>>();
        Dictionary<int, object> dic = DataInterface.TalismanListShowProperty.Instance.GetData(IC.typeID) as Dictionary<int, object>;
        for (int i = 1; i < 7; i += 2)
        {
            int attrID = dic[i].ToInt();
            bool percent = (dic[i+1].ToInt() == 1);

            if (attrID != 0)
            {
                ShowAttr.Add(new KeyValuePair<int, bool>(attrID, percent));
            }
        }
    }

    /// <summary>
    /// The level label shows "1" when there is no item instance.
    /// </summary>
    private void SetAttrInfo()
    {
        dfLabel level = transform.gameObject.transform.Find("BasicPanel/BasicInfo/level").GetComponent<dfLabel>();

        if (IP != null)
        {
            level.Text = IP.Level.ToString();
        }
        else
        {
            level.Text = "1";
        }
            
        // enterType 1 shows config values. Ids missing from FinalBasePropertyDict are skipped, and
        // realIndex steps back so the labels stay packed: if entry 1 is unmapped, entries 0 and 2
        // fill attr1 and attr2.
        if (enterType == 1)
        {
            
            int realIndex = 0;
            for (int i = 0; i < ShowAttr.Count; i++, realIndex++)
            {
                int attrID = 0;

                if (TalismanFinalBaseProperty.FinalBasePropertyDict.ContainsKey(ShowAttr[i].Key))
                {
                    attrID = TalismanFinalBaseProperty.FinalBasePropertyDict[ShowAttr[i].Key];
                }
                else
                {
                    --realIndex;
                    continue;
                }

                dfLabel name = transform.gameObject.transform.Find(CommonUtil.Strcat("BasicPanel/AttrPanel/attr{0}/name", realIndex + 1)).GetComponent<dfLabel>();
                dfLabel bs = transform.gameObject.transform.Find(CommonUtil.Strcat("BasicPanel/AttrPanel/attr{0}/base", realIndex + 1)).GetComponent<dfLabel>();

                name.SetText(StrDict.GetPropertyName(5, attrID));
                // The value comes from the item config via the mapped id, not from the item's own
                // data.
                float configValue = ItemProperty.getConfigValueByIndex(IC, attrID);



                if (ShowAttr[i].Value)
                {
                    bs.SetText(CommonUtil.Strcat("{0}%", configValue));
                }
                else
                {
                    bs.SetText(configValue);
                }
            }
            

        }
        else
        {
            // Other entry types show the item's stored value with talent bonuses removed, so IP
            // must be set here.
            Dictionary<int, float> talentValue = GetTalentValues();
			// i and j both advance once per pass (i at the loop's end), so row j+1 always shows
			// ShowAttr[i].
			for (int i = 0,j = 0; i < ShowAttr.Count;j++){
				int attrID = ShowAttr[i].Key;

                dfLabel name = transform.gameObject.transform.Find(CommonUtil.Strcat("BasicPanel/AttrPanel/attr{0}/name", j + 1)).GetComponent<dfLabel>();
                name.SetText(StrDict.GetPropertyName(5, attrID));

                dfLabel bs = transform.gameObject.transform.Find(CommonUtil.Strcat("BasicPanel/AttrPanel/attr{0}/base", j + 1)).GetComponent<dfLabel>();

                
                // Example: stored 120 with an active talent adding 20 shows 100. Every ShowAttr
                // key exists in talentValue because GetTalentValues seeds each one with 0.
                float finalValue = IP.itemData[attrID].ToFloat() - talentValue[attrID];

                if (ShowAttr[i].Value)
                {
                    bs.Text = CommonUtil.Strcat("{0}%", finalValue);
                }
                else
                {
                    bs.Text = finalValue.ToString();
                }

				i = i + 1;

			}
        }
        
    }

    /// <summary>
    /// Refreshes the costs first, then for the first two ShowAttr entries shows the current value
    /// without talent bonuses and the gain for one more level.
    /// </summary>
    private void SetUpgradeAttr()
    {
        SetUpgradeCost();

        string nullValue = "--";

        Dictionary<int, float> talentValue = GetTalentValues();
  
        for (int i = 0, j = 0; i < _UpgradePropertyCount; j++)
        {

            int attrID = ShowAttr[i].Key;

            dfLabel name = transform.gameObject.transform.Find(CommonUtil.Strcat("EquipUpgradePanel/AttrPanel/attr{0}/name", j + 1)).GetComponent<dfLabel>();
            name.SetText(StrDict.GetPropertyName(5, attrID));

            dfLabel bs = transform.gameObject.transform.Find(CommonUtil.Strcat("EquipUpgradePanel/AttrPanel/attr{0}/CurValue", j + 1)).GetComponent<dfLabel>();

            float curValue = IP.itemData[attrID].ToFloat() - talentValue[attrID];

            if (ShowAttr[i].Value)
            {
                bs.Text = CommonUtil.Strcat("{0}%", curValue);
            }
            else
            {
                bs.Text = curValue.ToString();
            }

            dfLabel addValueLabel = transform.gameObject.transform.Find(CommonUtil.Strcat("EquipUpgradePanel/AttrPanel/attr{0}/AddValue", j + 1)).GetComponent<dfLabel>();
            
            // The per-level gain is looked up by item type and the attribute's id mapped through
            // FinalDeltaPropertyDict.
            float addValue = (float)DataInterface.JItemDeltaValue.GetDeltaValue(IC.typeID, TalismanFinalDeltaProperty.FinalDeltaPropertyDict[attrID]);

            string displayValue = addValue.ToString();
            if(ShowAttr[i].Value){
                displayValue = CommonUtil.Strcat("{0}%", addValue);
            }

            if (i < _UpgradePropertyCount)
            {
                // At TopLevel the gain is replaced by "--".
                if (IP.Level < IP.TopLevel)
                {
                    addValueLabel.SetText(CommonUtil.Strcat("+{0}", displayValue));
                }
                else
                {
                    addValueLabel.SetText(nullValue);
                }
            }

            i = i + 1;
        }

    }

    /// <summary>
    /// Costs are looked up by rarity and current level and cached for OnClickUpgrade; at max level
    /// both labels show "--".
    /// </summary>
    private void SetUpgradeCost()
    {
        string nullValue = "--";

        if (IP.Level < IP.TopLevel)
        {
            int costCopper = DataInterface.JJewelleryUpgradeCost.GetItem(IP.Config.rarity, IP.Level);
            int costSilver = DataInterface.JJewelleryUpgradeCost.GetSilver(IP.Config.rarity, IP.Level);

            CostCopper = costCopper;
            CostSilver = costSilver;

            int curCopper = GameData.GetItemCountByType(1090016);
            int curSilver = GameData.roleProperty.SilverCoin;

          


            // Shows cost over holding, e.g. "5/12". The held count of item type 1090016 is
            // compared with the copper cost and the silver coin balance with the silver cost.
            CurCopper.Text = string.Format("{0}/{1}", costCopper, curCopper);
            CurSilver.Text = string.Format("{0}/{1}", costSilver, curSilver);


            // Red when holding is below cost, otherwise the light default colour.
            CurCopper.Color = (curCopper < costCopper) ? new Color32(255, 58, 58, 255) : new Color32(255, 252, 202, 255);

            CurSilver.Color = (curSilver < costSilver) ? new Color32(255, 58, 58, 255) : new Color32(255, 252, 202, 255);
        }
        else
        {
            CurCopper.SetText(nullValue);
            CurSilver.SetText(nullValue);
        }
    }

    /// <summary>
    /// Seeds a 0 entry for each ShowAttr key, then for up to three talents unlocked at IP.Level
    /// stores the talent's effectValue under its parsed property. Example: a talent unlocking at
    /// level 5 is skipped while IP.Level is 4. A later talent on the same property overwrites an
    /// earlier one rather than adding to it, and the result may hold keys outside ShowAttr.
    /// </summary>
    private Dictionary<int, float> GetTalentValues()
    {
        Dictionary<int, float> result = new Dictionary<int, float>();

        for (int i = 0; i < ShowAttr.Count; i++)
        {
            result[ShowAttr[i].Key] = 0;
        }

        for (int i = 0; i < IC.talent_list.Count; ++i)
        {

            if (i >= JewelleryInfoUIHandleNew._SkillCount)
            {
                Debug.Log("Error More than three skills !!!");
                break;
            }

            if (IP.Level < IC.talent_list[i].level)
            {
                continue;
            }

            int effectId = IC.talent_list[i].effectId;

            // Throws if effectId has no entry in talismanDic.
            TalismanTalentData talentData = TalismanTalentDetailConfig.talismanDic[effectId];

            ItemPropertyDef propertyDef = ParseItemPropertyDef(talentData.effectProperty);

            result[(int)propertyDef] = talentData.effectValue;
        }

        return result;
    }


    /// <summary>
    /// Example: "abc_def" becomes "abcDef" before Enum.Parse. Only a lowercase letter after an
    /// underscore is raised, the first letter is kept, and Enum.Parse throws ArgumentException when
    /// no member matches the exact case.
    /// </summary>
    public static ItemPropertyDef ParseItemPropertyDef(string serverStr)
    {
        string specName = regex.Replace(serverStr, match =>
        {
            return match.Value.Substring(1).ToUpper();
        }
               );
        return (ItemPropertyDef)Enum.Parse(typeof(ItemPropertyDef), specName);
    }

    /// <summary>
    /// Shows panel skill_{i+1} for every talent_list entry, with no limit, so the prefab needs one
    /// panel per talent. Labels are laid out in a row: attr starts 10 units right of name's right
    /// edge, openLevel 10 right of attr's, all at name's y. Example: name at x 0 and width 60 puts
    /// attr at 70; with attr width 40, openLevel goes to 120.
    /// </summary>
    private void ShowTelentSkill()
    {
        for (int i = 0; i < IC.talent_list.Count; ++i)
        {
            dfPanel skill_panel = transform.gameObject.transform.Find(CommonUtil.Strcat("EquipDetailPanel/skill_list/skill_{0}",i+1)).GetComponent<dfPanel>();
            skill_panel.SetVisible(true);

            dfLabel name = (skill_panel.Find("name") as dfLabel);
            dfLabel attr = (skill_panel.Find("attr") as dfLabel);
            dfLabel openLevel = (skill_panel.Find("openLevel") as dfLabel);
            dfSprite sprite = (skill_panel.Find("Sprite") as dfSprite);


            int curLevel = IC.talent_list[i].level;
            int effectId = IC.talent_list[i].effectId;

            name.SetText(CommonUtil.GetObjectName(100,effectId));
            
            TalismanTalentData talentData = TalismanTalentDetailConfig.talismanDic[effectId];
            
            attr.SetText(talentData.talentDesName);

            string openlevelStr = CommonUtil.Strcat(StrDict.GetStr("open_less_level"), curLevel);
            openLevel.SetText(string.Format("({0})",openlevelStr));

            Vector2 nameSize = name.GetSize();
            Vector3 nameRelPos = name.GetRelativePosition();
            Vector2 attrSize = attr.GetSize();
            attr.RelativePosition = new Vector3(nameRelPos.x + nameSize.x + 10, nameRelPos.y, nameRelPos.z);
            Vector3 attrPos = attr.RelativePosition;
            openLevel.RelativePosition = new Vector3(attrPos.x + attrSize.x + 10, nameRelPos.y, nameRelPos.z);


            // Without an item instance the level counts as 1, so talents that unlock at level 1
            // show as unlocked.
            int itemLevel = 1;
            if (IP != null)
            {
                itemLevel = IP.Level;
            }

            // Reaching the unlock level lights the dot sprite and uses _skillOffColor; otherwise
            // the dark sprite and _skillOnColor are used.
            if (itemLevel >= curLevel)
            {
                sprite.SetSpriteName("dianliang");
                name.SetColor(_skillOffColor);
                attr.SetColor(_skillOffColor);
                openLevel.SetColor(_skillOffColor);
            }
            else
            {
                sprite.SetSpriteName("dianhei");
                name.SetColor(_skillOnColor);
                attr.SetColor(_skillOnColor);
                openLevel.SetColor(_skillOnColor);
            }
        }

    }

    /// <summary>
    /// Hides all three content views, deselects the old tab, selects the clicked one and shows the
    /// view named by the Tag that FindAllControl set.
    /// </summary>
    private void OnClickBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (LastTab == control as dfSprite)
        {
            return;
        }

        EquipDetailPanel.IsVisible = false;
        EquipSourcePanel.IsVisible = false;
        EquipUpgradePanel.IsVisible = false;
        
        

        if (LastTab)
        {
            SwitchTab(LastTab, false);
        }

        LastTab = control as dfSprite;

        SwitchTab(LastTab, true);

            

        

        switch ((string)LastTab.Tag)
        {
            case ("detail"):
                {
                    EquipDetailPanel.IsVisible = true;
                    break;
                }
            case ("upgrade"):
                {
                    EquipUpgradePanel.IsVisible = true;
                    break;
                }
            case ("source"):
                {
                    EquipSourcePanel.IsVisible = true;
                    break;
                }
        }

        
       

    }

    /// <summary>
    /// Always sets ZOrder to 100. Selected tabs use sprite "tag" with Label2 visible; unselected
    /// tabs use "tag_2" with Label1 visible.
    /// </summary>
    private void SwitchTab(dfSprite TabBtn, bool choose)
    {
        TabBtn.ZOrder = 100;
        dfSprite tab = TabBtn.Find("tab") as dfSprite;


        if (choose)
        {
            tab.SpriteName = "tag";
        }
        else
        { 
            tab.SpriteName = "tag_2";
        }


        tab.Find("Label1").IsVisible = !choose;
        tab.Find("Label2").IsVisible = choose;

    }

    /// <summary>
    /// Checks run in order: max level shows a hint, too few items of type 1090016 shows another
    /// hint, and too little silver opens the buy-silver panel. The request is sent only when all
    /// checks pass. The costs come from the last SetUpgradeCost, which InitCurPanel runs for entry
    /// types 2 and 3, the only types with the upgrade tab visible.
    /// </summary>
    private void OnClickUpgrade(dfControl control, dfMouseEventArgs mouseEvent)
    {

        if (IP.Level >= IP.TopLevel)
        {
            CommonUtil.DisplayHint("max_level_reached");
            return;
        }
        

        if (CostCopper > GameData.GetItemCountByType(1090016))
        {
            CommonUtil.DisplayHint("notenoughhammer");
            return;
        }

        if (CostSilver > GameData.roleProperty.SilverCoin)
        {
            BuySilverUIHandle.Create(false);
            return;
        }

        Dictionary<string, object> msg;
        msg = new Dictionary<string, object>(){
            {"order", IP.EquipOrder},
            {"id", IP.ID}
        };

        // The reply arrives in OnUpgradeResult, which RegisterAllEvent registers.
        Network.SendCommonMsg(eMsgEventID.eMsgEquipItemUpgradeReq, msg);
    }


    /// <summary>
    /// The callback runs before the object is destroyed; OnDestroy then unsubscribes.
    /// </summary>
    private void OnClickCloseBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (callback != null)
        {
            callback();
        }

        Destroy(gameObject);
    }


    /// <summary>
    /// Opens the equip list for this item's order and equip slot; a reset reply with response_type
    /// 0 later reaches OnChangeResult and closes this panel.
    /// </summary>
    private void OnClickReplaceBtn(dfControl control, dfMouseEventArgs mouseEvent)
    {
        AllEquipList.Create(gameObject, IP.EquipOrder, (ItemSubType)IP.Config.equipIndex, 0);

    }

    /// <summary>
    /// Reads IC.typeID, so Create must have set IC before Start runs. The tab tags set here are the
    /// strings OnClickBtn switches on.
    /// </summary>
    private void FindAllControl()
    {
        CloseBtn = transform.gameObject.transform.Find("CloseBtn").GetComponent<dfButton>();
        ReplaceBtn = transform.gameObject.transform.Find("BasicPanel/BasicInfo/ReplaceBtn").GetComponent<dfButton>();

        UpgradeTab = transform.gameObject.transform.Find("TabList/UpgradeBtn").GetComponent<dfSprite>();
        DetailTab = transform.gameObject.transform.Find("TabList/DetailBtn").GetComponent<dfSprite>();
        SourceTab = transform.gameObject.transform.Find("TabList/SourceBtn").GetComponent<dfSprite>();
        UpgradeBtn = transform.gameObject.transform.Find("EquipUpgradePanel/UpgradeBtn").GetComponent<dfButton>();

        DetailTab.Tag = "detail";
        UpgradeTab.Tag = "upgrade";
        SourceTab.Tag = "source";
        

        CurCopper = transform.gameObject.transform.Find("EquipUpgradePanel/consume/CurCopper").GetComponent<dfLabel>();
        CurSilver = transform.gameObject.transform.Find("EquipUpgradePanel/consume/CurSilver").GetComponent<dfLabel>();

        EquipBasicPanel = transform.gameObject.transform.Find("BasicPanel").GetComponent<dfPanel>();
        EquipDetailPanel = transform.gameObject.transform.Find("EquipDetailPanel").GetComponent<dfPanel>();
        EquipSourcePanel = transform.gameObject.transform.Find("EquipSourcePanel").GetComponent<dfPanel>();
        EquipUpgradePanel = transform.gameObject.transform.Find("EquipUpgradePanel").GetComponent<dfPanel>();

        EquipSourceUIHandler_new temp = EquipSourcePanel.gameObject.AddComponent<EquipSourceUIHandler_new>();
        temp.EquipTypeID = IC.typeID;

        return;
    }


    /// <summary>
    /// Closes on response_type 0 without calling the callback.
    /// </summary>
    void OnChangeResult(Dictionary<string, object> msg)
    {
        if (msg["response_type"].ToInt() == 0)
            Destroy(gameObject);
    }

    /// <summary>
    /// Stops the wait indicator for any reply. On response_type 0 it redraws the attribute, upgrade
    /// and talent views from IP and spawns the boost effect at local origin.
    /// </summary>
    void OnUpgradeResult(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            SetAttrInfo();
            SetUpgradeAttr();
            ShowTelentSkill();



            GameObject effPrefab = ResourceManager.Instance.LoadResource("Effect/_UIEffects/UI_Boost_4-2") as GameObject;
            GameObject eff = Instantiate(effPrefab) as GameObject;
            eff.SetLocalPosition(new Vector3(0, 0, 0));
        }
    }

    IEnumerator PlayJewelleryUpgradeEffect()
    {
        yield return new WaitForSeconds(1.5f);
    }


    /// <summary>
    /// Each subscription here is removed in OnDestroy, so the two lists must stay in step.
    /// </summary>
    void RegisterAllEvent()
    {
        CloseBtn.Click += this.OnClickCloseBtn;
        ReplaceBtn.Click += this.OnClickReplaceBtn;

        UpgradeTab.MouseUp += this.OnClickBtn;
        DetailTab.MouseUp += this.OnClickBtn;
        SourceTab.MouseUp += this.OnClickBtn;
        UpgradeBtn.Click += this.OnClickUpgrade;

        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipCortegeAttributesReset, this.OnChangeResult);
        MsgHandler.RegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipItemUpgrade, this.OnUpgradeResult);
    }

    void OnDestroy()
    {
        CloseBtn.Click -= this.OnClickCloseBtn;
        ReplaceBtn.Click -= this.OnClickReplaceBtn;

        UpgradeTab.MouseUp -= this.OnClickBtn;
        DetailTab.MouseUp -= this.OnClickBtn;
        SourceTab.MouseUp -= this.OnClickBtn;
        UpgradeBtn.Click -= this.OnClickUpgrade;

        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipCortegeAttributesReset, this.OnChangeResult);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eMsgRequestTypeEquipItemUpgrade, this.OnUpgradeResult);
    }

    /// <summary>
    /// Hides all content views, then shows the tab and view chosen by enterType and sets LastTab to
    /// it.
    /// </summary>
    private void InitCurPanel()
    {
        EquipDetailPanel.IsVisible = false;
        EquipUpgradePanel.IsVisible = false;
        EquipSourcePanel.IsVisible = false;
       

        switch (enterType)
        {
            case(1):
                {
                    UpgradeTab.IsVisible = false;
                    SourceTab.IsVisible = true;

                    LastTab = DetailTab;
                    EquipDetailPanel.IsVisible = true;
                    
                    ReplaceBtn.IsVisible = false;
                    break;
                }
            case(4):
                {

                    UpgradeTab.IsVisible = false;
                    SourceTab.IsVisible = false;

                    // With the upgrade and source tabs hidden, the detail tab is moved to x -14.
                    DetailTab.SetRelativePositionX(-14);
                    LastTab = DetailTab;
                    EquipDetailPanel.IsVisible = true;

                    ReplaceBtn.IsVisible = false;
                    break;
                }
            case (2):
                {
                    SetUpgradeAttr();

                    LastTab = UpgradeTab;
                    EquipUpgradePanel.IsVisible = true;

                    ReplaceBtn.IsVisible = false;
                    break;
                }
            case (3):
                {
                    SetUpgradeAttr();

                    LastTab = UpgradeTab;
                    EquipUpgradePanel.IsVisible = true;

                    ReplaceBtn.IsVisible = (IP.EquipOrder != 0);
                    break;
                }
        }

        // Marks the opening tab as selected; because it is LastTab, OnClickBtn ignores a first
        // click on it.
        SwitchTab(LastTab, true);
    }

    /// <summary>
    /// Order matters: controls must be found before events hook them, ShowAttr must exist before
    /// SetAttrInfo, and InitCurPanel runs last because it may call SetUpgradeAttr, which needs
    /// ShowAttr and the cost labels.
    /// </summary>
    void Start()
    {
        (transform.gameObject.GetComponent<dfPanel>() as dfControl).ZOrder = 100;


        FindAllControl();

        RegisterAllEvent();

        InitShowAttr();

        InitEquipInfo();
        SetAttrInfo();

        ShowTelentSkill();
        InitCurPanel();

    }
    

}
