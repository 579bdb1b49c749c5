namespace DataInterface
{
    /// <summary>What one level adds to a treasure's property: the delta property's value in the item config.</summary>
    public static class JItemDeltaValue
    {
        public static float GetDeltaValue(int typeId, int deltaProperty)
        {
            return ItemProperty.getConfigValueByIndex(ItemProperty.GetItemConfig(typeId), deltaProperty);
        }
    }
}
