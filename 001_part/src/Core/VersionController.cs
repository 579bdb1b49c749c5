/// <summary>The build's environment and platform number, from Resources/Config/version_setting.json.</summary>
public class VersionController
{
    private static VersionController _instance;

    /// <summary>
    /// These defaults, "Release" and platform 0, stay in effect when no version_setting table is
    /// found.
    /// </summary>
    public string EnvType = "Release";
    public int PlatformNO;

    public static VersionController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionController();
                // The table is read only on the first access; later accesses reuse the cached
                // instance.
                var setting = JSONConfigManager.GetConfigData("version_setting");
                if (setting != null)
                {
                    _instance.EnvType = setting["env_type"].ToString();
                    _instance.PlatformNO = setting["platform_no"].ToInt();
                }
            }
            return _instance;
        }
    }
}
