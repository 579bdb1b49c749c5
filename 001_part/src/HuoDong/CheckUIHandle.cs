using UnityEngine;

/// <summary>The daily sign-in page.</summary>
public static class CheckUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/CheckPanel";

    /// <summary>Shows the page under <paramref name="parent"/>; <paramref name="type"/> 1 is the page of the events screen.</summary>
    public static void Create(GameObject parent, int type)
    {
        parent.GetdfControl().AddPrefab(ViewPath);
    }
}
