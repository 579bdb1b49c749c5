/*
 * Modal picker for upgrade materials. Create stacks a grey background and the picker panel on a
 * root control, keeps a weak static reference as Instance, and Init shows the selected count and
 * added exp. Rows are created lazily from the item list, with a first batch on open and more
 * whenever the scroll panel reaches its end. Close and Confirm both call Clear, which tells the
 * info handle the selection is done and destroys both panel and background.
 */
using System;
using System.Collections.Generic;
using CommonExtensions;
using UnityEngine;

public class HorseAndBookSelectUIHandle : MonoBehaviour
{
	enum eCtlTags
	{
		Close,
		Confirm,
	}

	Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
	dfScrollPanel _scpSelect;
	List<ItemProperty> _itemList;
	dfLabel _lblSelectedCount;
	dfLabel _lblAddExp;
	/// <summary>
	/// Rows built on open and per scroll-end event: with 10 items, 6 appear at first, 4 more on the
	/// first scroll end, and none after that.
	/// </summary>
	const int _StartAddItemCount = 6;
	const int _DynamicAddItemCount = 4;
	const int _MaxSelectedCount = 6;

	void Awake() {
		var tagToCtl = new Dictionary<eCtlTags, string>
		{
			{ eCtlTags.Close, "TFCloseBtn" },
			{ eCtlTags.Confirm, "TFQueDingBtn"},
		};
		var thisGo = gameObject;
		foreach (var item in tagToCtl) {
			var ctl = thisGo.FindCtl(item.Value);
			ctl.Click += CtlClickHandler;
			var tag = item.Key;
			// The tag lets the shared click handler tell the buttons apart.
			ctl.Tag = tag;
			_clickCtls.Add(tag, ctl);
		}

		_scpSelect = thisGo.FindCtl("TFBasicMiddlePanel") as dfScrollPanel;
		_lblSelectedCount = thisGo.FindCtl("TFNumberLabel") as dfLabel;
		_lblAddExp = thisGo.FindCtl("TFCurrentExpValue") as dfLabel;
	}

	GameObject _bkgGo;

	void Init(GameObject bkgGo, List<ItemProperty> itemList, int selectedCount, int addExp) {
		_bkgGo = bkgGo;
		_itemList = itemList;
		RefreshSelectedCount(selectedCount, addExp);
		InitScrollPanel();
	}

	void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent) {
		var tag = (eCtlTags)ctl.Tag;
		Print.P("CtlClickHandler", tag);
		switch (tag) {
			case eCtlTags.Close:
			case eCtlTags.Confirm:
				Clear();
				break;
		}
	}

	void OnDestroy() {
		// Clears the static reference so Instance no longer points at this panel.
		_wrInstance = null;
		foreach (var ctl in _clickCtls.Values) {
			ctl.Click -= CtlClickHandler;
		}
	}
	
	public void Clear() {
		HorseAndBookInfoUIHandle.Instance.AfterSelect();
		GameObjectExtensions.Destroy(this.gameObject, false);
		GameObjectExtensions.Destroy(_bkgGo, false);
	}

	public void RefreshSelectedCount(int selectedCount, int addExp) {
		_lblSelectedCount.SetText(string.Format("{0}/{1}", selectedCount, _MaxSelectedCount));
		_lblAddExp.SetText(addExp);
	}

	void InitOneItem(ItemProperty ip) {
		HorseAndBookScrollItemUIHandle.Create(_scpSelect, ip);
	}

	void AddOneItem() {
		// 如果上部分装备已经全部显示，就不再添加
		int curItemCount = _scpSelect.GetItemCount();
		if (curItemCount >= _itemList.Count) {
			return;
		}
		// 从装备栏表中得到要添加的的数据
		var ip = _itemList[curItemCount];
		if (ip == null) {
			Print.E("item data is null in AddOneItem");
			return;
		}

		InitOneItem(ip);
	}

	void DynamicAddScrollItem(dfControl ctl) {
		for (int i = 0; i < _DynamicAddItemCount; ++i) {
			AddOneItem();
		}
	}

	void InitScrollPanel() {
		for (int i = 0; i < _StartAddItemCount; ++i) {
			AddOneItem();
		}
		_scpSelect.RegisterScrollEndHandler(DynamicAddScrollItem);
		_scpSelect.SetScrollPosition(0, 0);
	}

	static System.WeakReference _wrInstance;

	public static HorseAndBookSelectUIHandle Instance {
		get { return _wrInstance.ToOrigin<HorseAndBookSelectUIHandle>(); }
	}

	public static void Create(GameObject rootGo, List<ItemProperty> itemList, int selectedCount, int addExp) {
		var root = rootGo.GetdfControl();
		var bkg = root.AddPrefabConcentric("UIPanel/GreyBackGound");
		var go = root.AddPrefabConcentric("UIPanel/PackagePrefab/TalismanFangRuPanel");
		var ui = go.AddComponent<HorseAndBookSelectUIHandle>();
		_wrInstance = new WeakReference(ui);
		ui.Init(bkg.gameObject, itemList, selectedCount, addExp);
	}
}
