using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>The config recruit_preview: the dynasty (epochStatus) of each hero type a recruit can draw.</summary>
public static class JRecruitPreview
{
    /// <summary>The heroes of <paramref name="cortegeList"/> by their dynasty, in the list's order.</summary>
    public static Dictionary<epochStatus, List<RecruitPreviewInfo>> MakePreviewData(List<int> cortegeList)
    {
        JObject config = JSONConfigManager.GetConfigData("recruit_preview");
        Dictionary<epochStatus, List<RecruitPreviewInfo>> data = new Dictionary<epochStatus, List<RecruitPreviewInfo>>();
        foreach (int typeId in cortegeList)
        {
            epochStatus epoch = (epochStatus)config[typeId.ToString()]["epoch"].ToInt();
            if (!data.ContainsKey(epoch))
            {
                data[epoch] = new List<RecruitPreviewInfo>();
            }
            data[epoch].Add(new RecruitPreviewInfo { typeID = typeId });
        }
        return data;
    }
}
