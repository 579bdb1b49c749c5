using System.Collections.Generic;
using UnityEngine;

/// <summary>The heroes a recruit can draw, by dynasty: a heading per dynasty, then its heroes.</summary>
public static class RecruitPreviewUIHandle
{
    public const string ViewPath = "UIPanel/HuoDong/RecruitPreviewPanel";
    public const string EpochRowPath = "UIPanel/HuoDong/RecruitPreviewEpoch";

    /// <summary>Opens the preview under <paramref name="root"/>; <paramref name="type"/> is the recruit it is for (2: the faction recruit), the view is the same.</summary>
    public static void Create(GameObject root, Dictionary<epochStatus, List<RecruitPreviewInfo>> previewData, int type)
    {
        GameObject view = root.GetdfControl().AddPrefabConcentric(ViewPath).gameObject;
        dfScrollPanel list = view.FindCtl("List") as dfScrollPanel;
        foreach (KeyValuePair<epochStatus, List<RecruitPreviewInfo>> epoch in previewData)
        {
            list.AddPrefab(EpochRowPath).SetText("epoch_" + epoch.Key);
            foreach (RecruitPreviewInfo info in epoch.Value)
            {
                RecruitShowUIHandle.AddHero(list, info.typeID);
            }
        }
        view.FindCtl("CloseBtn").Click += (ctl, args) => view.Destroy();
    }
}
