using UnityEngine;

/// <summary>An event's rules: a title and a text, with a close button.</summary>
public static class ActivityRuleUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/ActivityRulePanel";

    public static void Create(GameObject root, string titleKey, string contentKey)
    {
        GameObject view = root.GetdfControl().AddPrefabConcentric(ViewPath).gameObject;
        view.FindCtl("Title").SetText(titleKey);
        view.FindCtl("Content").SetText(contentKey);
        view.FindCtl("CloseBtn").Click += (ctl, args) => view.Destroy();
    }
}
