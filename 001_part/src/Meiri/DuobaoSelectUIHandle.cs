/// <summary>The treasure raid's choice screen, opened under <paramref name="root"/>; a daily task's "go" opens it.</summary>
public static class DuobaoSelectUIHandle
{
    public const string ViewPath = "UIPanel/MeiriUI/DuobaoSelectPanel";

    public static void Create(dfControl root)
    {
        root.AddPrefabConcentric(ViewPath);
    }
}
