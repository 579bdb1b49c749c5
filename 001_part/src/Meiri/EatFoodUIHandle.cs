/// <summary>The feast screen, where the player eats for stamina; a daily task's "go" opens it.</summary>
public static class EatFoodUIHandle
{
    public const string ViewPath = "UIPanel/MeiriUI/EatFoodPanel";

    public static void Create()
    {
        CommonUtil.GetDfControl(ViewPath);
    }
}
