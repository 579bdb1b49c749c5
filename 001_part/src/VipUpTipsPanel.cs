/*
 * Shows a tip for one shop type that compares the player's current VIP level with the next one,
 * using the VIP service data. Create adds the prefab under the parent and sets the shop type,
 * callback and root. Start then binds the child controls and fills in the sprites and labels.
 * Confirming calls sureCallback(0,1) and destroys root; the other two buttons only destroy root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VipUpTipsPanel : MonoBehaviour {
	public ShopSureCallback sureCallback;
	public GameObject root;
	
	public dfSprite	VIP0;
	public dfSprite	VIP1;
	public dfSprite	VIP3;
	public dfSprite	VIP4;
	public dfLabel	Name1;
	public dfLabel	Count;
	public dfLabel	Name2;
	public dfControl	Panel1;
	public dfControl	Panel2;
	public dfControl	Btn;
	public dfControl	CancelBtn;
	public dfControl	SureBtn;
	
	private eShopType _shopType;
	
	/// <summary>
	/// The parent must carry a dfControl. The component is added to the new prefab's own object, so
	/// root is the same object.
	/// </summary>
	public static void Create(eShopType shopType, GameObject parent,BuyTipsItem item, ShopSureCallback callback)
	{
		dfControl p = parent.GetComponent<dfControl>();
		dfControl view = p.AddPrefabConcentric("UIPanel/Shop/VipUpTipsPanel");

		VipUpTipsPanel vipUpTipsPanel = view.gameObject.AddComponent<VipUpTipsPanel>();
		vipUpTipsPanel._shopType = shopType;
		vipUpTipsPanel.sureCallback = callback;
		vipUpTipsPanel.root = view.gameObject;
	}
		
	
	
	private void Start()
	{
		// Without Create, root stays null, so the panel is never filled and no button handlers are
		// bound.
		if(this.root == null)
			return;

		InitControl ();
		
		int currentLevel = GameData.roleProperty.VipLevel;
		
		// Levels are drawn as digit sprites. Below 10, VIP1 holds the single digit. From 10 up,
		// VIP0 takes the ones and VIP1 the tens; for example, 12 gives VIP0 "2" and VIP1 "1".
		if(currentLevel < 10)
		{
			VIP0.IsVisible = false;
			VIP1.IsVisible = true;
			VIP1.SpriteName = currentLevel.ToString();
		}
		else
		{
			VIP0.IsVisible = true;
			VIP1.IsVisible = true;
			VIP0.SpriteName = (currentLevel % 10).ToString();
			VIP1.SpriteName = (currentLevel / 10).ToString();
		}
		// The next level uses the same split, with VIP3 for the ones and VIP4 for the tens or
		// single digit; level 9 becomes 10, giving VIP3 "0" and VIP4 "1".
		int nextLevel = currentLevel + 1;
		if(nextLevel < 10)
		{
			VIP3.IsVisible = false;
			VIP4.IsVisible = true;
			VIP4.SpriteName = nextLevel.ToString();
		}
		else
		{
			VIP3.IsVisible = true;
			VIP4.IsVisible = true;
			VIP3.SpriteName = (nextLevel % 10).ToString();
			VIP4.SpriteName = (nextLevel / 10).ToString();
		}
		
		Dictionary<string, object> cslist = GameData.ServiceData[1] as Dictionary<string, object>;
		
		// Entry 1 of ServiceData maps level strings to per-level rows. A next level not below its
		// count is taken as having no next row, so the panel shows only Btn, which closes it.
		if(nextLevel >= cslist.Count)
		{
			Panel1.RelativePosition = new Vector2(65, 148);
			Name1.Text = CommonUtil.Strcat(StrDict.GetStr("shop_buy_tip8"), StrDict.GetStr("shop_buy_tip13"));
			Panel2.IsVisible = false;
			Btn.IsVisible = true;
			SureBtn.IsVisible = false;
			CancelBtn.IsVisible = false;
		}
		else
		{
			var nextCslist = cslist[nextLevel.ToString()] as Dictionary<string, object>;
			int count = 0;
			switch (_shopType)
			{
				
			// Key "6" is read for the mysterious shop and "23" for the exploit shop; any other
			// shop type leaves count at 0.
			case eShopType.MysteriousShop:
				count =  Convert.ToInt32(nextCslist[6.ToString()]); 
				break;
			case eShopType.ExploitShop:
				count =  Convert.ToInt32(nextCslist[23.ToString()]); 
				break;
			default:
				break;
			}
			Count.Text = count.ToString();
			Name2.Text = StrDict.GetStr("shop_buy_tip13");
			var currentCslist = cslist[currentLevel.ToString()] as Dictionary<string, object>;
			// count is reused for the current level's value; every shop type other than
			// ExploitShop reads key "6" here.
			count =  Convert.ToInt32(currentCslist[(_shopType == eShopType.ExploitShop ? 23 : 6).ToString()]); 
			Panel1.RelativePosition = new Vector2(53, 32);
			Name1.Text = CommonUtil.Strcat(StrDict.GetStr("shop_buy_tip15"),count, StrDict.GetStr("shop_buy_tip13"));
			Panel2.IsVisible = true;
			Btn.IsVisible = false;
			SureBtn.IsVisible = true;
			CancelBtn.IsVisible = true;
		}
	}
	
	void OnDestroy()
	{
		Btn.Click -= CancelClickHandle;
		CancelBtn.Click -= CancelClickHandle;
		SureBtn.Click -= SureClickHandle;
	}

	public void InitControl()
	{
		VIP0 = gameObject.transform.Find("Panel1/VIP0").gameObject.GetComponent<dfSprite>();
		VIP1 = gameObject.transform.Find("Panel1/VIP1").gameObject.GetComponent<dfSprite>();
		VIP3 = gameObject.transform.Find("Panel2/VIP3").gameObject.GetComponent<dfSprite>();
		VIP4 = gameObject.transform.Find("Panel2/VIP4").gameObject.GetComponent<dfSprite>();
		Name1 = gameObject.transform.Find("Panel1/Name1").gameObject.GetComponent<dfLabel>();
		Count = gameObject.transform.Find("Panel2/Count").gameObject.GetComponent<dfLabel>();
		Name2 = gameObject.transform.Find("Panel2/Name2").gameObject.GetComponent<dfLabel>();
		Panel1 = gameObject.transform.Find("Panel1").gameObject.GetComponent<dfControl>();
		Panel2 = gameObject.transform.Find("Panel2").gameObject.GetComponent<dfControl>();
		Btn = gameObject.transform.Find("Btn").gameObject.GetComponent<dfControl>();
		CancelBtn = gameObject.transform.Find("CancelBtn").gameObject.GetComponent<dfControl>();
		SureBtn = gameObject.transform.Find("SureBtn").gameObject.GetComponent<dfControl>();
        Btn.Click += CancelClickHandle;
		CancelBtn.Click += CancelClickHandle;
		SureBtn.Click += SureClickHandle;

	}
	
	public void CancelClickHandle(dfControl control, dfMouseEventArgs args)
	{

		GameObject.Destroy(root);
		this.root = null;
	}
	

	public void SureClickHandle(dfControl control, dfMouseEventArgs args)
	{
		if (sureCallback != null)
		{
			sureCallback(0,1);
		}
		
		GameObject.Destroy(root);
		this.root = null;
	}
	
}
