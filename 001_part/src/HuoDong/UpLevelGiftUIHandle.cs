/// <summary>The level gifts page of the events screen: a blank view, its content is not part of this code.</summary>
public static class UpLevelGiftUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/UpLevelGiftPanel";

    public static void Create(dfControl content)
    {
        content.AddPrefab(ViewPath);
    }
}
