/// <summary>The player's family screen, opened under <paramref name="root"/>; a daily task's "go" opens it.</summary>
public static class FamilySwitch
{
    public const string ViewPath = "UIPanel/MeiriUI/FamilySwitchPanel";

    public static void Open(dfControl root)
    {
        root.AddPrefabConcentric(ViewPath);
    }
}
