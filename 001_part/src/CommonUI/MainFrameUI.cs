using UnityEngine;

/// <summary>
/// The shared top bar frame of the full-screen views: the player's gold and silver, and with
/// style 2 also the soul; it follows the player's data.
/// </summary>
public class MainFrameUI : MonoBehaviour
{
    public const string ViewPath = "UIPanel/CommonPanel/MainFrameUI";
    private const int StyleWithSoul = 2;
    private const int PropSoul = 27;

    private int _style;

    public static void Create(GameObject root, int style)
    {
        root.GetdfControl().AddPrefab(ViewPath).AddComponent<MainFrameUI>()._style = style;
    }

    void Update()
    {
        gameObject.FindCtl("GoldLabel").SetText(GameData.roleProperty.GoldCoin);
        gameObject.FindCtl("SilverLabel").SetText(GameData.roleProperty.SilverCoin);
        dfControl soul = gameObject.FindCtl("SoulLabel");
        soul.SetText(GameData.GetRoleProperty(PropSoul));
        soul.SetVisible(_style == StyleWithSoul);
    }
}
