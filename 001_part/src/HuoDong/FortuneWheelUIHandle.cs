/// <summary>The lucky wheel page of the events screen.</summary>
public static class FortuneWheelUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/FortuneWheelPanel";

    public static void create(dfControl content)
    {
        content.AddPrefab(ViewPath);
    }
}
