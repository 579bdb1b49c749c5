/// <summary>The growth fund page of the events screen.</summary>
public static class ChengZhangJiJinUI
{
    public const string ViewPath = "UIPanel/HuoDong/ChengZhangJiJinPanel";

    /// <summary>Shows the page in <paramref name="content"/>; <paramref name="root"/> is the screen's parent, for popups.</summary>
    public static void Create(dfControl content, dfControl root)
    {
        content.AddPrefab(ViewPath);
    }
}
