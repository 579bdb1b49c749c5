/*
 * Each method passes its arguments straight to one static call on ViewController, MainFrameUI,
 * CommonUtil, MessageBoxUIHandle or WaitUIHandle and returns that call's result, so the class
 * holds no state of its own. The one exception to plain forwarding is SetClickOK, which assigns
 * the static MessageBoxUIHandle.ClickOK rather than calling a method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Hands the fight side's UI calls on to the game's view stack and common UI.</summary>
public class CommonProxy : ICommonProxy
{
    public GameObject CreateView(string path)
    {
        return ViewController.CreateView(path, null);
    }

    public void DestroyView()
    {
        ViewController.DestroyView();
    }

    public void CreateMainFrameUI(GameObject root, int style)
    {
        MainFrameUI.Create(root, style);
    }

    public void DisplayHint(string text, int r, int g, int b)
    {
        // Each channel is cast to byte, so values outside 0..255 wrap (256 becomes 0, 300 becomes
        // 44); alpha is fixed at 255, so the hint is always opaque.
        CommonUtil.DisplayHint(text, new Color32((byte)r, (byte)g, (byte)b, 255));
    }

    public void SetClickOK(Action clickOK)
    {
        MessageBoxUIHandle.ClickOK = clickOK;
    }

    public void ShowMessageBox(string msgKey, string titleKey, string okKey, string cancelKey, int btnType, int costType, int cost, string extraKey, int extraValue)
    {
        MessageBoxUIHandle.ShowMessageBox(msgKey, titleKey, okKey, cancelKey, btnType, costType, cost, extraKey, extraValue);
    }

    public void ShowChargeTip()
    {
        // The message and title text keys are fixed here, so callers cannot choose the charge
        // tip's wording.
        MessageBoxUIHandle.ShowChargeTip("goto_charge_tip", "less_gold_tip_title");
    }

    public void WaitStart(int secs, string tipKey)
    {
        WaitUIHandle.Start(secs, tipKey);
    }

    public void WaitStop(bool immediate)
    {
        WaitUIHandle.Stop(immediate);
    }

    public string Strcat(string format, string arg)
    {
        return CommonUtil.Strcat(format, arg);
    }

    public void DisplayPrize(GameObject parent, List<PrizeTable> prizeList, string title)
    {
        CommonUtil.DisplayPrize(parent, prizeList, title);
    }

    public string GetObjectName(int objectType, int typeId)
    {
        return CommonUtil.GetObjectName(objectType, typeId);
    }

    public void SetIcon(dfSprite sprite, int objectType, int typeId, bool isBig)
    {
        CommonUtil.SetIcon(sprite, objectType, typeId, isBig);
    }
}
