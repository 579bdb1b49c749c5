/*
 * Opens the detail view for an item, chosen by the item's config. Items with the CHANGEQUIP use
 * type and GENERAL items go to EquipMainUIHandler. TREASURE items go to
 * CommonUtil.InitItemInfoUIHandle. Plain ITEM entries get a popup built here: Create finds the
 * panel and the grey background, attaches this component, and ShowItemBase fills in the icon, the
 * quality-tinted name and the description. The close button then destroys both objects.
 */
using UnityEngine;
using DataInterface;

class ItemBaseUIHandle : MonoBehaviour
{
	public dfControl _itemBaseInfoPanel;
	public dfControl _grayBackground;

	public dfControl ItemBasicPaopaoPic;
	public dfControl ItemBasicPaopaoDesOneLabel;
	public dfControl ItemBasicPaopaoDesTwoLabel;
	public dfButton CloseBtn;

	/// <summary>
	/// Nulls each field after destroying it, so a second close finds nothing left to destroy.
	/// </summary>
	public void OnClose(dfControl control, dfMouseEventArgs mouseEvent)
	{
		if (_itemBaseInfoPanel)
		{
			GameObject.Destroy(_itemBaseInfoPanel.gameObject);
			_itemBaseInfoPanel = null;
		}

		if (_grayBackground)
		{
			GameObject.Destroy(_grayBackground.gameObject);
			_grayBackground = null;
		}
	}

	void OnDestroy()
	{
		// Works only after InitControl has assigned CloseBtn, which ShowItemBase does.
		CloseBtn.Click -= OnClose;
	}

	public void InitControl()
	{
		// The paths are relative to this panel, and Find returns null for a missing child, so a
		// renamed child fails here.
		ItemBasicPaopaoPic = this.gameObject.transform.Find("ItemInfoItemMainPanel/ItemBasicPaopaoPic").gameObject.GetComponent<dfControl>();
		ItemBasicPaopaoDesOneLabel = this.gameObject.transform.Find("ItemInfoItemMainPanel/ItemBasicPaopaoDesOneLabel").gameObject.GetComponent<dfControl>();
		ItemBasicPaopaoDesTwoLabel = this.gameObject.transform.Find("ItemInfoItemMainPanel/Sprite/ItemBasicPaopaoDesTwoLabel").gameObject.GetComponent<dfControl>();
		CloseBtn = this.gameObject.transform.Find("ItemBasicPaoPaoCloseBtn").gameObject.GetComponent<dfButton>();

		CloseBtn.Click += OnClose;
	}

	void ShowItemBase(int objectType,int typeId)
	{
		// Create attaches this component fresh, so the control fields are empty until InitControl
		// runs.
		InitControl();
		CommonUtil.SetIcon(ItemBasicPaopaoPic as dfSprite, objectType, typeId, false);

        string objName = CommonUtil.GetObjectName(objectType, typeId);
		(ItemBasicPaopaoDesOneLabel as dfLabel).Text = objName;
		(ItemBasicPaopaoDesOneLabel as dfLabel).SetQualityColor(ItemProperty.GetItemConfig(typeId).quality);

		string description = StrDict.GetObjectDesc(objectType, typeId);
		(ItemBasicPaopaoDesTwoLabel as dfLabel).Text = description;
	}

	public static void Create(int objectType,int typeId)
	{
        ItemConfig itemConfig = ItemProperty.GetItemConfig(typeId);

        // The use-type check runs before the main-type checks, so a CHANGEQUIP item never reaches
        // them. Any other main type opens nothing.
        if (itemConfig.canUse == (int)eCanUserType.CHANGEQUIP)
        {
            int retTypeId = CommonUtil.GetDrawItemTypeID(typeId);
            EquipMainUIHandler.Create(null, retTypeId, EquipMainUIHandler.eOpenType.other);
        }
        else if (itemConfig.mainType ==(int)eItemMainType.ITEM)
		{
			dfControl itemBaseInfoPanel = CommonUtil.GetDfControl("UIPanel/ItemInfo/ItemInfoItemBasicPaopaoPanel");
			ItemBaseUIHandle itemBaseUIHandle = itemBaseInfoPanel.gameObject.AddComponent<ItemBaseUIHandle>();
			itemBaseUIHandle._grayBackground = CommonUtil.GetDfControl("UIPanel/GreyBackGound");
			itemBaseUIHandle._itemBaseInfoPanel = itemBaseInfoPanel;
			itemBaseUIHandle.ShowItemBase(objectType,typeId);
        }
        else if (itemConfig.mainType == (int)eItemMainType.GENERAL)
		{
			EquipMainUIHandler.Create(null, typeId, EquipMainUIHandler.eOpenType.other);
        }
        else if (itemConfig.mainType == (int)eItemMainType.TREASURE)
        {
            CommonUtil.InitItemInfoUIHandle(1, 0, typeId);
        }
	}
}
