/// <summary>The VIP screen, opened from the charge screen.</summary>
public static class VIPUI
{
    public const string ViewPath = "UIPanel/VIPUI/VIPPanel";

    /// <summary>Opens the view under <paramref name="RootPanel"/>, or under the UI root when it is null.</summary>
    public static void Create(dfControl RootPanel)
    {
        if (RootPanel == null)
        {
            CommonUtil.GetDfControl(ViewPath);
        }
        else
        {
            RootPanel.AddPrefab(ViewPath);
        }
    }
}
