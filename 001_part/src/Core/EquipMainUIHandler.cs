using System.Linq;
using UnityEngine;

/// <summary>
/// The equipment screen: an equipment's icon, name, description and base properties. Leaving a
/// view releases it (DestroyInstance).
/// </summary>
public class EquipMainUIHandler : MonoBehaviour
{
    public const string ViewPath = "UIPanel/EquipUI/EquipMainPanel";

    /// <summary>Where the screen is opened from.</summary>
    public enum eOpenType
    {
        other,
    }

    private static EquipMainUIHandler _instance;

    /// <summary>Opens the screen of the equipment <paramref name="typeId"/> on the parent, or on the UI root when it is null.</summary>
    public static void Create(GameObject parent, int typeId, eOpenType openType)
    {
        DestroyInstance();
        dfControl view = parent == null ? CommonUtil.GetDfControl(ViewPath) : parent.GetdfControl().AddPrefabConcentric(ViewPath);
        view.AddComponent<EquipMainUIHandler>().Show(typeId);
    }

    void Awake()
    {
        _instance = this;
    }

    private void Show(int typeId)
    {
        ItemConfig config = ItemProperty.GetItemConfig(typeId);
        GameObject go = gameObject;
        (go.FindCtl("Icon") as dfSprite).SetIcon(ItemType.eTypeEquip, typeId);
        dfLabel name = go.FindCtl("Name") as dfLabel;
        name.SetText(config.name);
        name.SetQualityColor(config.quality);
        go.FindCtl("Desc").SetText(StrDict.GetObjectDesc(ItemType.eTypeEquip, typeId));
        go.FindCtl("Property").SetText(string.Join("\n", config.propertyList.Select(kv => StrDict.GetPropertyName((int)ItemType.eTypeEquip, kv.Key) + " " + kv.Value)));
        go.FindCtl("CloseBtn").Click += (ctl, args) => DestroyInstance();
    }

    public static void DestroyInstance()
    {
        if (_instance != null) Destroy(_instance.gameObject);
        _instance = null;
    }
}
