using UnityEngine;

/// <summary>The famous generals' visit screen, under <paramref name="parent"/> or (null) on the UI root; a daily task's "go" opens it.</summary>
public static class MingjiangUIHandle
{
    public const string ViewPath = "UIPanel/MeiriUI/MingjiangPanel";

    public static void CreateMingjiang(GameObject parent)
    {
        if (parent == null)
        {
            CommonUtil.GetDfControl(ViewPath);
        }
        else
        {
            parent.GetdfControl().AddPrefabConcentric(ViewPath);
        }
    }
}
