/// <summary>The army review screen; <paramref name="isFirst"/> does not change it. A daily task's "go" opens it.</summary>
public static class Shachangdianbing
{
    public const string ViewPath = "UIPanel/MeiriUI/ShachangdianbingPanel";

    public static void CreateShachangdianbing(bool isFirst)
    {
        CommonUtil.GetDfControl(ViewPath);
    }
}
