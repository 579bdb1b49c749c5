using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The game's common UI as the fight-side scripts use it.</summary>
public interface ICommonProxy
{
	GameObject CreateView(string path);

	void DestroyView();

	/// <summary>Puts the shared top bar frame (the player's gold and silver; style 2 adds the soul) on a view's root.</summary>
	void CreateMainFrameUI(GameObject root, int style);

	void DisplayHint(string text, int r, int g, int b);

	/// <summary>The action of the next message box's OK.</summary>
	void SetClickOK(Action clickOK);

	void ShowMessageBox(string msgKey, string titleKey, string okKey, string cancelKey, int btnType, int costType, int cost, string extraKey, int extraValue);

	void ShowChargeTip();

	void WaitStart(int secs, string tipKey);

	void WaitStop(bool immediate);

	string Strcat(string format, string arg);

	void DisplayPrize(GameObject parent, List<PrizeTable> prizeList, string title);

	string GetObjectName(int objectType, int typeId);

	void SetIcon(dfSprite sprite, int objectType, int typeId, bool isBig);
}
