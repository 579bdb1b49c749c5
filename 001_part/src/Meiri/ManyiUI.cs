/// <summary>The barbarian invasion screen; a daily task's "go" opens it.</summary>
public static class ManyiUI
{
    public const string ViewPath = "UIPanel/MeiriUI/ManyiPanel";

    public static void Create()
    {
        CommonUtil.GetDfControl(ViewPath);
    }
}
