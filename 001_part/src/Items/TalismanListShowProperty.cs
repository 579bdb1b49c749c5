using System.Collections.Generic;

namespace DataInterface
{
    /// <summary>
    /// The properties a treasure shows (config talisman_list_show_property, by type id): keys 1, 3
    /// and 5 hold property ids (0 none), keys 2, 4 and 6 whether the one before shows as a percent (1).
    /// </summary>
    public class TalismanListShowProperty
    {
        private static TalismanListShowProperty _instance;

        public static TalismanListShowProperty Instance
        {
            get { return _instance ?? (_instance = new TalismanListShowProperty()); }
        }

        /// <summary>The row of the type as a Dictionary&lt;int, object&gt;.</summary>
        public object GetData(int typeId)
        {
            return JSONConfigManager.GetConfigRow("talisman_list_show_property", typeId).ToObject<Dictionary<int, object>>();
        }
    }
}
