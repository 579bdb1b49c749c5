/*
 * Shows a reward popup with up to three fixed prize rows. The static Create opens the panel
 * prefab, attaches this component and hands it the prize list, root and title. Start, which Unity
 * runs later, looks up the child controls, fills one row per prize and grows the panel to fit. The
 * static showFlag blocks a second popup until OnDestroy clears it, and both buttons close the
 * popup through one handler that also advances the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class PriceLessThanFour : MonoBehaviour
{
    private dfControl root;
    private dfControl ListPanel;
	private dfControl ItemPanel1;
	private dfControl ItemPanel2;
	private dfControl ItemPanel3;
	
	private dfLabel Title;
	private dfSprite Debris1;   // 碎片的背景
	private dfSprite Sprite1;
	private dfLabel Name1;

	private dfSprite Debris2;   // 碎片的背景
	private dfSprite Sprite2;
	private dfLabel Name2;

	private dfSprite Debris3;   // 碎片的背景
	private dfSprite Sprite3;
	private dfLabel Name3;
	/// <summary>
	/// Set only when Create receives a non-empty title, so otherwise it stays null; IsJiaShuMa
	/// reads it to decide whether the random-prize effect applies.
	/// </summary>
	public string customTitle; //自定义标题

	private dfControl SureButton;
	private dfControl BackButton;
	
	//奖品列表
	public List<PrizeTable> prizeList;
	/// <summary>
	/// Shared by all instances and true from Create until OnDestroy, so a Create call made while a
	/// popup is open is ignored.
	/// </summary>
	public static bool showFlag = false;
	public static void Create(GameObject parent,List<PrizeTable> prizeList,string customTitle)
	{
	    if (showFlag) return;
	    
		showFlag = true;
	    var parenDfControl = parent.GetComponent<dfControl>();
	    var root = CommonUtil.GetDfControl("UIPanel/CommonPanel/PriceLessThanFourPanel");
	    root.BringToFront();
        // Start runs later, before the component's first frame update, so prizeList and root
        // assigned here are ready when Start reads them.
        root.gameObject.AddComponent<PriceLessThanFour>().prizeList = prizeList;
	    root.gameObject.GetComponent<PriceLessThanFour>().root = root;
	    root.gameObject.GetComponent<PriceLessThanFour>().Title = root.Find("Title").GetComponent<dfLabel>();

	    // customTitle must not be null because Length is read directly; an empty string leaves the
	    // prefab's title text unchanged and the field null.
	    if (customTitle.Length > 0)
	    {
	        root.gameObject.GetComponent<PriceLessThanFour>().Title.Text = customTitle;
	        root.gameObject.GetComponent<PriceLessThanFour>().customTitle = customTitle;
	    }
	}
	
	// Use this for initialization
	void Start () 
	{
	    if (prizeList == null) return;

		ListPanel = root.Find("ListPanel");
		
		ItemPanel1 = root.Find("ItemPanel1");
		ItemPanel2 = root.Find("ItemPanel2");
		ItemPanel3 = root.Find("ItemPanel3");
		
		Name1 = root.Find("Name1").GetComponent<dfLabel>();
		Debris1 = root.Find("Debris1").GetComponent<dfSprite>();
        Sprite1 = root.Find("Sprite1").GetComponent<dfSprite>();

        Debris2 = root.Find("Debris2").GetComponent<dfSprite>();
        Sprite2 = root.Find("Sprite2").GetComponent<dfSprite>();
		Name2 = root.Find("Name2").GetComponent<dfLabel>();
		
        Debris3 = root.Find("Debris3").GetComponent<dfSprite>();
        Sprite3 = root.Find("Sprite3").GetComponent<dfSprite>();
		Name3 = root.Find("Name3").GetComponent<dfLabel>();
		
		SureButton = root.Find("SureButton");
		BackButton = root.Find("BackButton");

		SureButton.Click += SureBtnClickHandle;
		BackButton.Click += SureBtnClickHandle;
		
		// Only the first three entries are displayed, and each row is filled only once the list
		// reaches that length.
		if (prizeList.Count >= 1)
		{
			ItemPanel1.IsVisible = true;
			Name1.Text = CommonUtil.Strcat("{0}x{1}", CommonUtil.GetObjectName(prizeList[0].objectType, prizeList[0].attachType),
                CommonUtil.TrasformSliverCount(prizeList[0].attachCount.ToString()));
			CommonUtil.SetIcon(Sprite1, prizeList[0].objectType, prizeList[0].attachType, false);
			
			CommonUtil.SetRewardNameColor(Name1,prizeList[0].objectType, prizeList[0].attachType);
			
			// The debris backdrop sprite is shown only for the two fragment object types.
			if (prizeList[0].objectType == (int)eObjectType.StarDebri || prizeList[0].objectType == (int)eObjectType.Debri)
			{
			    Debris1.IsVisible = true;
			}
			
			ListPanel.Height = ItemPanel1.RelativePosition.y + ItemPanel1.Height + 20;

            IsJiaShuMa(Sprite1, prizeList[0].objectType, prizeList[0].attachType);
		}
		
		if (prizeList.Count >= 2)
		{
			ItemPanel2.IsVisible = true;
			Name2.Text = CommonUtil.Strcat("{0}x{1}", CommonUtil.GetObjectName(prizeList[1].objectType, prizeList[1].attachType),
                CommonUtil.TrasformSliverCount(prizeList[1].attachCount.ToString()));
			CommonUtil.SetIcon(Sprite2, prizeList[1].objectType, prizeList[1].attachType, false);
			CommonUtil.SetRewardNameColor(Name2, prizeList[1].objectType, prizeList[1].attachType);
			
			if (prizeList[1].objectType == (int)eObjectType.StarDebri || prizeList[1].objectType == (int)eObjectType.Debri)
			{
			   Debris2.IsVisible = true;
			}
			
			// Row 2 drops one pitch (its height plus 30) below its prefab position, for example
			// 110 units for a height of 80, and the list background then ends 20 below it.
			ItemPanel2.SetRelativePosition(new Vector2(ItemPanel2.Position.x, ItemPanel2.RelativePosition.y + ItemPanel2.Height + 30));
			ListPanel.Height = ItemPanel2.RelativePosition.y + ItemPanel2.Height + 20;

            IsJiaShuMa(Sprite2, prizeList[1].objectType, prizeList[1].attachType);
		}
		
		if (prizeList.Count >= 3)
		{
			ItemPanel3.IsVisible = true;
			Name3.Text = CommonUtil.Strcat("{0}x{1}", CommonUtil.GetObjectName(prizeList[2].objectType, prizeList[2].attachType),
                CommonUtil.TrasformSliverCount(prizeList[2].attachCount.ToString()));
			CommonUtil.SetIcon(Sprite3, prizeList[2].objectType, prizeList[2].attachType, false);
			CommonUtil.SetRewardNameColor(Name3, prizeList[2].objectType, prizeList[2].attachType);
			
			if (prizeList[2].objectType == (int)eObjectType.StarDebri || prizeList[2].objectType == (int)eObjectType.Debri)
			{
			   Debris3.IsVisible = true;
			}
			
			// Row 3 drops two pitches, for example 2 × (80 + 30) = 220 units for a row height of
			// 80.
			ItemPanel3.SetRelativePosition(new Vector2(ItemPanel3.Position.x, ItemPanel3.RelativePosition.y + (ItemPanel3.Height + 30) * 2));
			ListPanel.Height = ItemPanel3.RelativePosition.y + ItemPanel3.Height + 20;

            IsJiaShuMa(Sprite3, prizeList[2].objectType, prizeList[2].attachType);
		}

	    // The outer panel grows by one pitch per prize beyond the first, using row 3's height:
	    // three prizes of height 80 add (80 + 30) × 2 = 220, and one prize adds nothing.
	    root.Height = root.Height + (ItemPanel3.Height + 30) * (prizeList.Count - 1);
    }

    /// <summary>
    /// Adds the baopao2 UI effect as a child of the given sprite only when the title equals the
    /// localized random_prize string or that raw key, the prize is an Item or StarDebri, and its
    /// item config is an AttackDEF main type of WEAPON_GREEN quality.
    /// </summary>
    public void IsJiaShuMa(dfSprite Sprite3, int object_type, int attach_type)
    {
        if (customTitle != null && customTitle.Length > 0)
        {
            if (customTitle.Equals(StrDict.GetStr("random_prize")) || customTitle.Equals("random_prize")) //看看是否是随机奖励界面
            {
                if (object_type==(int)eObjectType.Item || object_type==(int)eObjectType.StarDebri)
                {
                    ItemConfig itemConfigData = ItemProperty.GetItemConfig((int)attach_type);
                    if (itemConfigData.mainType == (int)eItemMainType.AttackDEF && itemConfigData.quality == (int)eQualityType.WEAPON_GREEN) //加数码攻防卡
                    {
                        GameObject itemModel = Instantiate(ResourceManager.Instance.LoadResource("Effect/_UIEffects/baopao2")) as GameObject;
                        Sprite3.gameObject.AddChild(itemModel);
                        itemModel.SetLocalPosition(0.1381503f, -0.1458254f, 0);
                    }

                }
            }

        }
    }

	void OnDestroy()
	{
       showFlag = false;
       SureButton.Click -= SureBtnClickHandle;
	   BackButton.Click -= SureBtnClickHandle;
	}
	
	/// <summary>
	/// Destroying the panel's GameObject also destroys this component, whose OnDestroy clears
	/// showFlag and unhooks both buttons; Unity carries out the destroy at the end of the frame,
	/// after the tutorial calls below have run.
	/// </summary>
	public void SureBtnClickHandle(dfControl control, dfMouseEventArgs args)
	{
		Destroy(root.gameObject);

	    Tutorial.GetInstance().ProcessTutorial(66, null);
	    Tutorial.GetInstance().ProcessExtra(6, 7);
	}
}
