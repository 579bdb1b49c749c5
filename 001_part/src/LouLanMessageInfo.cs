/// <summary>
/// 楼兰主城中，跑马灯使用的信息
/// </summary>
public class LouLanMessageInfo
{
    /// <summary>
    /// 提升玩家名字
    /// </summary>
    public string PlayerName = "";
    /// <summary>
    /// 击败魔王名字
    /// </summary>
    public string MonsterName = "";
    /// <summary>
    /// 击败方玩家名称
    /// </summary>
    public string KillerName = "";
    /// <summary>
    /// 影响榜单类型：0-个人榜单，1-宗门榜单
    /// </summary>
    public int TopType = 0;
    /// <summary>
    /// 变化后排名
    /// </summary>
    public int RankAfterChange = 0;
    /// <summary>
    /// 0-显示魔王被击败信息，1-显示向宗门发出请求的信息
    /// </summary>
    public bool IsKillInfo = true;
    /// <summary>
    /// 是否显示左侧图标
    /// </summary>
    public bool IsShowSpriteLeft = false;
    /// <summary>
    /// 是否显示右侧图标
    /// </summary>
    public bool IsShowSpriteRight = false;
    /// <summary>
    /// 跑马灯Prefab
    /// </summary>
    public string ItemPrefabName;
}
