/// <summary>The VIP offers page of the events screen.</summary>
public static class VIPTeHuiUI
{
    public const string ViewPath = "UIPanel/HuoDong/VIPTeHuiPanel";

    /// <summary>Shows the page in <paramref name="content"/>; <paramref name="root"/> is the screen's parent, for popups.</summary>
    public static void Create(dfControl content, dfControl root)
    {
        content.AddPrefab(ViewPath);
    }
}
