/// <summary>The level gifts page of the events screen: tiers of player level (config uplevel_gift).</summary>
public static class UpLevelGiftUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/UpLevelGiftPanel";

    public static void Create(dfControl content)
    {
        content.AddPrefab(ViewPath);
    }
}
