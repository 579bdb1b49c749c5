/*
 * Shows a reward popup for any number of prizes, laying numbered item panels out in rows of five.
 * The static Create opens the given prefab or a default one, attaches this component with the
 * root, prizes and title, and sets showFlag so that no second popup opens until OnDestroy clears
 * it. Start then fills one item panel per prize and stretches the list background and outer panel
 * down to the last row. It applies special sizing for exactly four prizes or more than fifteen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PriceMoreThanFour : MonoBehaviour
{
    private dfControl root;
	private dfLabel Title;
	private dfControl ListPanel;
	private dfControl SureButton;
	private dfControl BackButton;
    public string customTitle; //自定义标题
    //奖品列表
    public List<PrizeTable> prizeList;

    public static bool showFlag = false;

    public static void Create(GameObject parent, List<PrizeTable> prizeList, string customTitle, string prefab = null)
    {
        if (prefab == null)
        {
            prefab = "UIPanel/CommonPanel/PriceMoreThanFourPanel";
        }
        if (showFlag) return;

        showFlag = true;
        var parenDfControl = parent.GetComponent<dfControl>();
        var root = CommonUtil.GetDfControl(prefab);
        root.BringToFront();
        root.gameObject.AddComponent<PriceMoreThanFour>();
        root.gameObject.GetComponent<PriceMoreThanFour>().root = root;
        root.gameObject.GetComponent<PriceMoreThanFour>().prizeList = prizeList;
        root.gameObject.GetComponent<PriceMoreThanFour>().Title = root.Find("Title").GetComponent<dfLabel>();
        if (customTitle.Length>0)
        {
            root.gameObject.GetComponent<PriceMoreThanFour>().Title.Text = customTitle;
            root.gameObject.GetComponent<PriceMoreThanFour>().customTitle = customTitle;
        }
    }
	
	// Use this for initialization
	void Start () 
	{
	    if (prizeList == null) return;

		ListPanel = root.Find("ListPanel");

		SureButton = root.Find("SureButton");
		BackButton = root.Find("BackButton");
		Title=root.Find("Title").GetComponent<dfLabel>();

		SureButton.Click += SureBtnClickHandle;
		BackButton.Click += SureBtnClickHandle;

	    int index;
	    // Starts at 160, a value that stays in use only when the list is empty and the loop never
	    // runs.
	    int ListPanelHeigth = 160;

		int prizeCount = prizeList.Count;

        for (int i = 0; i < prizeCount; i++)
		{
	        // Names come from the 1-based index, so for N prizes the prefab needs ItemPanel1 to
	        // ItemPanelN, each holding its own Debris, Name, Count and Sprite children with the
	        // same suffix.
	        string itemPanelTag = "ItemPanel" + (i + 1);
	        string debrisTag = "Debris" + (i + 1);
            string countTag = "Count" + (i + 1);
            string nameTag = "Name" + (i + 1);
            string spriteTag = "Sprite" + (i + 1);
            var prizeMsg = prizeList[i];
			
			var tempItemPanel = root.Find(itemPanelTag);
			tempItemPanel.IsVisible = true;
			if (prizeMsg.objectType == (int)eObjectType.StarDebri || prizeMsg.objectType == (int)eObjectType.Debri)
			{
			    tempItemPanel.Find(debrisTag).IsVisible = true;
			}
			
			tempItemPanel.Find(nameTag).gameObject.GetComponent<dfLabel>().Text = CommonUtil.GetObjectName(prizeMsg.objectType, prizeMsg.attachType);
            CommonUtil.SetRewardNameColor(tempItemPanel.Find(nameTag) as dfLabel, prizeMsg.objectType, prizeMsg.attachType);
            tempItemPanel.Find(countTag).gameObject.GetComponent<dfLabel>().Text = CommonUtil.TrasformSliverCount(prizeMsg.attachCount.ToString());
            CommonUtil.SetIcon(tempItemPanel.Find(spriteTag).gameObject.GetComponent<dfSprite>(), prizeMsg.objectType, prizeMsg.attachType, false);
            
            // 每行多于 5 个后就向纵向移动
            tempItemPanel.RelativePosition = new Vector2(tempItemPanel.RelativePosition.x, tempItemPanel.RelativePosition.y + (tempItemPanel.Height + 15) * (i / 5));
            // i / 5 is integer division, so prizes 1–5 keep their prefab row and 6–10 drop one
            // pitch (height plus 15); the 8th prize (i = 7) with height 90 moves 105 down. The
            // running height is the last panel's bottom plus 10.
            ListPanelHeigth = (int)tempItemPanel.RelativePosition.y + (int)tempItemPanel.Height + 10;

            IsJiaShuMa(tempItemPanel.Find(spriteTag).gameObject.GetComponent<dfSprite>(), prizeMsg.objectType, prizeMsg.attachType);
		}
        
        // 根据每行数量定位奖品列背景大小
        index = ListPanelHeigth - (int)ListPanel.Height;
        // index is the change in list height, and the outer panel takes the same change: if the
        // list was 200 high and the new height is 310, the root grows by 110.
        ListPanel.Height = ListPanelHeigth;
        root.Height += index;

        // 4 个 2行2列布局
        if (prizeCount == 4)
        {
            // Four prizes trim a fifth of the list width from both the list and the outer panel,
            // so a width of 500 loses 100.
            var subWidth = (int) ListPanel.Width/5;
            ListPanel.Width -= subWidth;
            root.Width -= subWidth;
        }
        // 大于15个奖品则纵向扩展
        else if (prizeCount > 15)
        {
            // More than fifteen prizes replace the computed height with a fixed 660 and move the
            // panel, title, list and confirm button to fixed positions.
            root.Height = 660f;
            root.RelativePosition = new Vector2(root.RelativePosition.x, 30f);
            Title.RelativePosition = new Vector2(151f, -20f);
            ListPanel.RelativePosition = new Vector2(ListPanel.RelativePosition.x, 30f);
            SureButton.RelativePosition = new Vector2(SureButton.RelativePosition.x, 610f);
        }
    }

    public void IsJiaShuMa(dfSprite Sprite3, int object_type, int attach_type)
    {
        if (customTitle != null && customTitle.Length > 0)
        {
            if (customTitle.Equals(StrDict.GetStr("random_prize")) || customTitle.Equals("random_prize")) //看看是否是随机奖励界面
            {
                if (object_type == (int)eObjectType.Item || object_type == (int)eObjectType.StarDebri)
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
	/// Unlike the three-row popup, closing here runs no tutorial step; OnDestroy still clears
	/// showFlag and unhooks the buttons.
	/// </summary>
	public void SureBtnClickHandle(dfControl control, dfMouseEventArgs args)
	{
		Destroy(root.gameObject);
	}
}
