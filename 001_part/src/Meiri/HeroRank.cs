/// <summary>The hero ranking screen; a daily task's "go" opens it.</summary>
public static class HeroRank
{
    public const string ViewPath = "UIPanel/MeiriUI/HeroRankPanel";

    public static void Create()
    {
        CommonUtil.GetDfControl(ViewPath);
    }
}
