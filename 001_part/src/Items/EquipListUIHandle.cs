/// <summary>The list of the player's treasures (talismans and jewellery) with their levels, refreshed after an upgrade.</summary>
public class EquipListUIHandle : ItemListUIHandleBase
{
    public const string ViewPath = "UIPanel/PackagePrefab/EquipListPanel";

    private dfScrollPanel _list;

    public static void Create()
    {
        dfControl view = CommonUtil.GetDfControl(ViewPath);
        // Records this screen as the open item list; the base OnDestroy clears itemList only while
        // it still points here.
        itemList = view.AddComponent<EquipListUIHandle>();
    }

    void Awake()
    {
        _list = gameObject.FindCtl("ListPanel") as dfScrollPanel;
        gameObject.FindCtl("CloseBtn").Click += (ctl, args) => gameObject.Destroy();
        RefreshTalismanList();
    }

    public void RefreshTalismanList()
    {
        // Removing the old rows first lets each refresh rebuild the list instead of adding
        // duplicates.
        _list.RemoveAllControl();
        foreach (ItemProperty ip in GameData.itemList.Values)
        {
            if (ip.Config.mainType == (int)eItemMainType.TREASURE)
            {
                // A null handler hides each row's choose button, so this list is only for viewing.
                AddRow(_list, (int)ItemType.eTypeEquip, ip.typeID, ip.Level, null);
            }
        }
    }
}
