/// <summary>The stage (tollgate) screen; a daily task's "go" opens it.</summary>
public static class TollgateUIHandle
{
    public const string ViewPath = "UIPanel/MeiriUI/TollgatePanel";

    public static void Create()
    {
        CommonUtil.GetDfControl(ViewPath);
    }
}
