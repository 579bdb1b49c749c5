/*
 * Shows a yes/no dialog before items are resolved at the altar or talismans are upgraded, but only
 * when the chosen items include some of quality 1. Each public Create builds a string of bracketed
 * names from those items and returns false, showing nothing, if no item qualifies. Otherwise the
 * private Create adds the confirm_panel prefab under rootGo, attaches this component, stores it in
 * a static weak reference and calls Init to fill the text. Awake runs when the component is added
 * and wires the two buttons. Both buttons destroy the dialog, and Confirm then sends the request
 * to ResolveAltarUIHandle or HorseAndBookInfoUIHandle, depending on the entry type that Init
 * stored.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 回炉重造最终确认UI 
/// </summary>
public class ResolveConfirmUIHandle : MonoBehaviour
{
    /// <summary>
    /// Set by Init and read only when Confirm is clicked, to choose which handler gets the request.
    /// </summary>
    private eEnterType _enterType = eEnterType.Resolve;

    private enum eCtlTags
    {
        Cancel, Confirm
    }

    private enum eEnterType
    {
        Resolve, Talisman
    }

    /// <summary>
    /// Kept so OnDestroy can remove the Click handler from every button that Awake wired.
    /// </summary>
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    void Awake()
    {
        Dictionary<eCtlTags, string> ctlPathDict = new Dictionary<eCtlTags, string>()
        {
            { eCtlTags.Cancel, "Sliced Sprite/cancel_Button" },
            { eCtlTags.Confirm, "Sliced Sprite/confirm_Button" }
        };

        GameObject rootGo = this.gameObject;
        foreach (var item in ctlPathDict)
        {
            eCtlTags tag = item.Key;
            dfControl ctl = rootGo.FindCtl(item.Value);
            // Storing the enum in Tag lets the one shared handler tell the buttons apart.
            ctl.Tag = tag;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(tag, ctl);
        }
    }

    /// <summary>
    /// Maps each entry type to a StrDict key. The looked-up format gets the item names as {0} and
    /// the type name as {1}.
    /// </summary>
    private Dictionary<eEnterType, string> tipFormats = new Dictionary<eEnterType, string>()
    {
        { eEnterType.Resolve, "lianhun_resolve_confirm" },
        { eEnterType.Talisman, "talisman_upgrade_confirm" },
    };

    /// <summary>
    /// A Resolve dialog keeps the title from its prefab. Other types replace it, and title goes to
    /// SetText as given, with no StrDict lookup.
    /// </summary>
    private void Init(string itemNames, string typeName, eEnterType enterType = eEnterType.Resolve, string title = null)
    {
        _enterType = enterType;
        if (enterType != eEnterType.Resolve)
        {
            dfLabel titleLbl = this.gameObject.FindCtl("Sliced Sprite/title") as dfLabel;
            titleLbl.SetText(title);
        }

        dfRichTextLabel lbl = this.gameObject.FindCtl("Sliced Sprite/Rich Text Label") as dfRichTextLabel;
        // Indexing throws for an entry type that is not in tipFormats; both current values have an
        // entry.
        string format = StrDict.GetStr(tipFormats[enterType]);
        string text = string.Format(format, itemNames, typeName);
        lbl.SetText(text);
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        eCtlTags tag = (eCtlTags)ctl.Tag;
        CommonExtensions.Print.P(new object[] { "CtlClickHandler", tag });

        switch (tag)
        {
            case eCtlTags.Cancel:
                Clear();
                break;
            case eCtlTags.Confirm:
                // The dialog is dismissed first; _enterType is still read from this instance to
                // send the request.
                Clear();
                //发送回炉重造消息
                switch (_enterType)
                {
                    case eEnterType.Resolve:
                        ResolveAltarUIHandle.Instance.SendMsg();
                        break;
                    case eEnterType.Talisman:
                        HorseAndBookInfoUIHandle.Instance.SendMsg(false);
                        break;
                }
                break;
            default:
                break;
        }
    }

    private void OnDestroy()
    {
        // Drops the static reference to this dialog along with its button handlers.
        _wrInstance = null;
        foreach (var item in _clickCtls.Values)
        {
            item.Click -= CtlClickHandler;
        }
    }

    public void Clear()
    {
        this.gameObject.Destroy();
    }

    private static WeakReference _wrInstance = null;

    public static ResolveConfirmUIHandle Instance
    {
        get
        {
            // Resolves the weak reference set in the private Create through ToOrigin.
            return _wrInstance.ToOrigin<ResolveConfirmUIHandle>();
        }
    }

    /// <summary>
    /// If rootGo carries a dfGUIManager, the prefab is loaded and added through that manager;
    /// otherwise it is added concentric to rootGo's own control.
    /// </summary>
    private static void Create(GameObject rootGo, string itemNames, string typeName, eEnterType enterType = eEnterType.Resolve, string title = null, float posX = 0, float posY = 0)
    {
        dfControl guiCtl;
        dfGUIManager manager = rootGo.GetComponent<dfGUIManager>();
        if (manager)
        {
            GameObject confirmPrefab = ResourceManager.Instance.LoadResource("UIPanel/LianhunUI/confirm_panel") as GameObject;
            guiCtl = manager.AddPrefab(confirmPrefab);
        }
        else
        {
            guiCtl = rootGo.GetdfControl().AddPrefabConcentric("UIPanel/LianhunUI/confirm_panel");
        }
        // Instance must be set before the next line, which reaches the new component through it.
        _wrInstance = new WeakReference(guiCtl.AddComponent<ResolveConfirmUIHandle>());
        ResolveConfirmUIHandle.Instance.Init(itemNames, typeName, enterType, title);
    }

    /// <summary>
    /// Rejects a null list and the None and revert altar types. For the hero altar each entry is
    /// read as a CortegeProperty; for the others each entry is read as an ItemProperty. Example:
    /// quality 1 items named A and B give "[A] [B] ", with a trailing space.
    /// </summary>
    public static bool Create(GameObject rootGo, IList itemList, eAltarType altarType)
    {
        if (itemList == null || altarType == eAltarType.None || altarType == eAltarType.revert)
        {
            return false;
        }
        StringBuilder itemNamesBuilder = new StringBuilder();
        string typeName = null;
        if (altarType == eAltarType.hero)
        {
            typeName = StrDict.GetStr("cortege");
            foreach (var item in itemList)
            {
                CortegeProperty cp = item as CortegeProperty;
                if (cp.Config.quality == 1)
                {
                    itemNamesBuilder.AppendFormat("[{0}] ", CommonUtil.GetObjectName(4, cp.typeID));
                }
            }
        }
        else
        {
            typeName = string.Format("{0}/{1}/{2}", StrDict.GetStr("equipment"), StrDict.GetStr("talisman"), StrDict.GetStr("drawing"));
            foreach (var item in itemList)
            {
                ItemProperty ip = item as ItemProperty;
                if (ip.Config.quality == 1)
                {
                    itemNamesBuilder.AppendFormat("[{0}] ", CommonUtil.GetObjectName(5, ip.typeID));
                }
            }
        }

        // No quality 1 item means no confirmation is needed, and false tells the caller no dialog
        // was shown.
        if (itemNamesBuilder.Length == 0)
        {
            return false;
        }

        ResolveConfirmUIHandle.Create(rootGo, itemNamesBuilder.ToString(), typeName);
        return true;
    }

    /// <summary>
    /// Lists only talismans with topLevel above 1 and quality 1, then opens the dialog in Talisman
    /// mode with its own title.
    /// </summary>
    public static bool CreateFromTalisman(GameObject rootGo, List<ItemProperty> itemList)
    {
        if (itemList == null)
        {
            return false;
        }

        StringBuilder itemNamesBuilder = new StringBuilder();
        string typeName = StrDict.GetStr("talisman");
        foreach (var ip in itemList)
        {
            if (ip.Config.topLevel > 1 && ip.Config.quality == 1)
            {
                itemNamesBuilder.AppendFormat("[{0}] ", CommonUtil.GetObjectName(5, ip.typeID));
            }
        }

        if (itemNamesBuilder.Length == 0)
        {
            return false;
        }

        ResolveConfirmUIHandle.Create(rootGo, itemNamesBuilder.ToString(), typeName, eEnterType.Talisman, "talisman_upgrade_tip");
        return true;
    }
}
