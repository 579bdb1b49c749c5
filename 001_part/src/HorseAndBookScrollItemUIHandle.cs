/*
 * One selectable row in the upgrade-material list: Create adds the slot prefab to a scroll panel
 * and fills it with an item's icon, name, level and total exp. Clicking the row toggles that
 * item's selection in HorseAndBookInfoUIHandle.Instance, which is also asked for the starting
 * checkbox state.
 */
using CommonExtensions;
using UnityEngine;

public class HorseAndBookScrollItemUIHandle : MonoBehaviour
{
	private dfSprite _sprIcon;
	private dfLabel _lblName;
	private dfLabel _lblLevel;
	private dfLabel _lblExp;
	private dfCheckbox _cbxSelect;
	private dfControl _mainCtl;
	private dfControl _pnlClick;

	private ItemProperty _ip;

	void Awake() {
		var thisGo = gameObject;

		_mainCtl = thisGo.GetdfControl();
		// 点击按钮
		_pnlClick = thisGo.FindCtl("ClickPanel");
		_pnlClick.Click += CtlClickHandler;

		_sprIcon = thisGo.FindCtl("TFTalismanSlotPic") as dfSprite;
		_lblName = thisGo.FindCtl("TFTalismanSlotDesOne") as dfLabel;

		_lblLevel = thisGo.FindCtl("TFTalismanSlotDesTwo/Value") as dfLabel;
		_lblExp = thisGo.FindCtl("TFTalismanSlotDesThreePanel/TFTalismanSlotDesThree") as dfLabel;
		_cbxSelect = thisGo.FindCtl("TFCheckbox") as dfCheckbox;
	}

	void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent) {
		bool isChecked = _cbxSelect.GetChecked();
		if (isChecked) {
			HorseAndBookInfoUIHandle.Instance.UnSelecteUpgradeItem(_ip.ID);
			_cbxSelect.SetChecked(false);
		}
		else {
			// Selecting can be refused, so the checkbox is ticked only when SelecteUpgradeItem
			// returns true.
			if (HorseAndBookInfoUIHandle.Instance.SelecteUpgradeItem(_ip.ID)) {
				_cbxSelect.SetChecked(true);
			}
		}
	}

	void OnDestroy() {
		_pnlClick.Click -= CtlClickHandler;
	}

	void Init(ItemProperty ip) {
		_ip = ip;
		CommonUtil.SetIcon(_sprIcon, 5, ip.typeID);
		_lblName.SetText(CommonUtil.GetObjectName(5, ip.typeID));
		_lblLevel.SetText(ip.Level);
		_lblExp.SetText(HorseAndBookInfoUIHandle.GetTotalExp(ip));
		// The checkbox starts from the info handle's selection, so a row created after scrolling
		// shows an item that is already chosen as ticked.
		_cbxSelect.SetChecked(HorseAndBookInfoUIHandle.Instance.CheckUpgradeItemSelected(ip.ID));
	}

	public static void Create(dfScrollPanel fatherScp, ItemProperty ip) {
		var go = fatherScp.AddPrefab("UIPanel/PackagePrefab/TFTalismanSlot");
		var item = go.AddComponent<HorseAndBookScrollItemUIHandle>();
		item.Init(ip);
	}
}
