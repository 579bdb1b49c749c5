/// <summary>A row showing the item ItemInfo.</summary>
public class EquipInfoSlot : InfoSlotBase
{
    public ItemProperty ItemInfo;

    public void ShowInfo(bool showLevel)
    {
        Show((int)ItemType.eTypeEquip, ItemInfo.typeID, ItemInfo.Level, showLevel);
    }
}
