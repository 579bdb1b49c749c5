/// <summary>Sub types of items (ItemConfig.subType, and the slot kind ItemConfig.equipIndex): the two talisman kinds.</summary>
public enum ItemSubType
{
    Laozi = 5,
    Taikong = 6,
}
