using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's common UI helpers: hints, prize popups, object icons, names and qualities from the
/// config tables, red dots, item info, and small string helpers.
/// Object types (PrizeTable.objectType): 4 hero, 5 item, 10 hero debris, 11 gold, 12 silver,
/// 17 item debris. A debris' type id is that of the hero or item it makes.
/// </summary>
public static class CommonUtil
{
    public const string HintPath = "UIPanel/CommonPanel/HintPanel";
    public const float HintSecs = 2f;

    private const int TypeCortege = (int)ItemType.eTypeCortege;
    private const int TypeItem = (int)ItemType.eTypeEquip;
    private const int TypeCortegeDebris = (int)ObjectType.ROLE_DEBRIS;
    private const int TypeItemDebris = (int)ObjectType.EQUIPMENT_DEBRIS;
    private const int TypeGold = (int)eAwardType.GOLD;
    private const int TypeSilver = (int)eAwardType.SILVER;
    /// <summary>A treasure's talent (names only), by effect id.</summary>
    private const int TypeTalent = 100;

    /// <summary>Shows <paramref name="text"/> (a text key or a ready text) in a hint that goes away after HintSecs.</summary>
    public static void DisplayHint(string text)
    {
        DisplayHint(text, new Color32(255, 255, 255, 255));
    }

    /// <summary>Like DisplayHint, with the text in <paramref name="color"/>.</summary>
    public static void DisplayHint(string text, Color32 color)
    {
        dfControl hint = GetDfControl(HintPath);
        if (hint == null)
        {
            return;
        }
        dfControl label = hint.Find("HintLabel");
        label.SetText(text);
        label.Color = color;
        Object.Destroy(hint.gameObject, HintSecs);
    }

    /// <summary>The prize popup: the small one for up to three prizes, the large one for more.</summary>
    public static void DisplayPrize(GameObject parent, List<PrizeTable> prizeList, string title = null)
    {
        if (prizeList == null || prizeList.Count == 0)
        {
            return;
        }
        if (prizeList.Count < 4)
        {
            PriceLessThanFour.Create(parent, prizeList, title ?? string.Empty);
        }
        else
        {
            PriceMoreThanFour.Create(parent, prizeList, title ?? string.Empty);
        }
    }

    /// <summary>The prize popup for the server's prize list: {"1": {object_type, attach_type, attach_count[, attach_level]}, ...}.</summary>
    public static void DisplayPrizeWithWebData(GameObject parent, Dictionary<string, object> prizeList, string title)
    {
        List<PrizeTable> prizes = new List<PrizeTable>();
        if (prizeList != null)
        {
            foreach (KeyValuePair<string, object> kv in prizeList.OrderBy(kv => kv.Key.ToInt()))
            {
                Dictionary<string, object> prize = kv.Value.ToMsg();
                int level = prize.ContainsKey("attach_level") ? prize["attach_level"].ToInt() : 0;
                prizes.Add(new PrizeTable(prize["object_type"].ToInt(), prize["attach_type"].ToInt(), prize["attach_count"].ToInt(), level));
            }
        }
        DisplayPrize(parent, prizes, title);
    }

    /// <summary>
    /// Shows the icon of the object on the sprite. There is one icon size, so
    /// <paramref name="isBig"/> changes nothing (every caller asks for the small one).
    /// </summary>
    public static void SetIcon(dfSprite sprite, int objectType, int typeId, bool isBig = false)
    {
        if (sprite == null)
        {
            return;
        }
        string icon = null;
        switch (objectType)
        {
            case TypeCortege:
            case TypeCortegeDebris:
                CortegeConfig cortege = CortegeProperty.GetCortegeConfig(typeId);
                icon = cortege == null ? null : cortege.icon;
                break;
            case TypeItem:
            case TypeItemDebris:
                ItemConfig item = ItemProperty.GetItemConfig(typeId);
                icon = item == null ? null : item.icon;
                break;
            case TypeGold:
                icon = "gold2";
                break;
            case TypeSilver:
                icon = "silver2";
                break;
            default:
                Debug.LogError("CommonUtil.SetIcon: no icon for object type " + objectType);
                break;
        }
        if (icon != null)
        {
            sprite.SpriteName = icon;
        }
    }

    /// <summary>The name of the object; "" when its type or config row is unknown.</summary>
    public static string GetObjectName(int objectType, int typeId)
    {
        switch (objectType)
        {
            case TypeCortege:
            case TypeCortegeDebris:
                CortegeConfig cortege = CortegeProperty.GetCortegeConfig(typeId);
                if (cortege == null) return string.Empty;
                return objectType == TypeCortege ? cortege.name : Strcat(StrDict.GetStr("debris_name"), cortege.name);
            case TypeItem:
            case TypeItemDebris:
                ItemConfig item = ItemProperty.GetItemConfig(typeId);
                if (item == null) return string.Empty;
                return objectType == TypeItem ? item.name : Strcat(StrDict.GetStr("debris_name"), item.name);
            case TypeGold:
                return StrDict.GetStr("gold");
            case TypeSilver:
                return StrDict.GetStr("silver");
            case TypeTalent:
                return StrDict.GetStr("object_name_" + objectType + "_" + typeId);
            default:
                Debug.LogError("CommonUtil.GetObjectName: no name for object type " + objectType);
                return string.Empty;
        }
    }

    public static string GetObjectName(ItemType objectType, int typeId)
    {
        return GetObjectName((int)objectType, typeId);
    }

    /// <summary>The quality of a hero, item or their debris (1 is the best); 0 for objects without one.</summary>
    public static int GetQuality(int objectType, int typeId)
    {
        switch (objectType)
        {
            case TypeCortege:
            case TypeCortegeDebris:
                CortegeConfig cortege = CortegeProperty.GetCortegeConfig(typeId);
                return cortege == null ? 0 : cortege.quality;
            case TypeItem:
            case TypeItemDebris:
                ItemConfig item = ItemProperty.GetItemConfig(typeId);
                return item == null ? 0 : item.quality;
            default:
                return 0;
        }
    }

    /// <summary>Colours a prize's name by the object's quality.</summary>
    public static void SetRewardNameColor(dfLabel label, int objectType, int typeId)
    {
        if (label != null)
        {
            label.SetQualityColor(GetQuality(objectType, typeId));
        }
    }

    /// <summary>A count as shown on prizes: from 100000 up in whole ten-thousands ("25W"), else as it is.</summary>
    public static string TrasformSliverCount(string count)
    {
        long n;
        if (!long.TryParse(count, out n) || n < 100000)
        {
            return count;
        }
        return Strcat(StrDict.GetStr("count_ten_thousand"), n / 10000);
    }

    /// <summary>Adds the view prefab at <paramref name="path"/> under the UI root, centred; null when there is no UI root or view.</summary>
    public static dfControl GetDfControl(string path)
    {
        dfGUIManager manager = dfGUIManager.ActiveManagers.LastOrDefault();
        if (manager == null)
        {
            Debug.LogError("CommonUtil.GetDfControl: no UI root for " + path);
            return null;
        }
        return manager.AddPrefabConcentric(path);
    }

    /// <summary>The type id of the equipment a drawing makes.</summary>
    public static int GetDrawItemTypeID(int typeId)
    {
        ItemConfig config = ItemProperty.GetItemConfig(typeId);
        return config == null ? 0 : config.drawTypeID;
    }

    /// <summary>The red dot on <paramref name="ctl"/>, created on first use, at <paramref name="offset"/> from the control's top-right corner.</summary>
    public static dfControl HotDotTip(dfControl ctl, Vector2 offset)
    {
        Transform found = ctl.transform.Find("HotDot");
        dfControl dot = found == null ? null : found.GetComponent<dfControl>();
        if (dot == null)
        {
            dfSprite sprite = ctl.AddControl<dfSprite>();
            sprite.gameObject.name = "HotDot";
            sprite.SpriteName = "hot_dot";
            sprite.Size = new Vector2(18f, 18f);
            dot = sprite;
        }
        dot.RelativePosition = new Vector3(ctl.Width + offset.x, offset.y, 0f);
        return dot;
    }

    /// <summary>The info popup of an item; other objects have none.</summary>
    public static void ShowInfo(int objectType, int typeId)
    {
        if (objectType == TypeItem)
        {
            ItemBaseUIHandle.Create(objectType, typeId);
        }
        else
        {
            Debug.Log("CommonUtil.ShowInfo: no info popup for object type " + objectType);
        }
    }

    /// <summary>
    /// The info screen of a treasure for <paramref name="enterType"/> (eEquipInfoEnterType, 1:
    /// catalogue), the player's item <paramref name="id"/> (0: none) and type id: a talisman's
    /// (horse or book), else a jewellery's.
    /// </summary>
    public static void InitItemInfoUIHandle(int enterType, long id, int typeId)
    {
        int subType = ItemProperty.GetItemConfig(typeId).subType;
        if (subType == (int)ItemSubType.Laozi || subType == (int)ItemSubType.Taikong)
        {
            HorseAndBookInfoUIHandle.Create(null, enterType, id, typeId, (int)HorseAndBookInfoUIHandle.showTypeDef.detail);
        }
        else
        {
            JewelleryInfoUIHandleNew.Create(null, enterType, id, typeId, id == 0 ? null : GameData.itemList[id]);
        }
    }

    public static string Strcat(string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>The MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.</summary>
    public static string StringToMD5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
