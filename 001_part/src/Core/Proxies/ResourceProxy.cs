/// <summary>Hands the fight side's resource loads on to ResourceManager.</summary>
public class ResourceProxy : IResourceProxy
{
    public UnityEngine.Object LoadResource(string path)
    {
        return ResourceManager.Instance.LoadResource(path);
    }
}
