/// <summary>A tier of the growth fund (config chengzhang_jijin): the player level that unlocks it.</summary>
public class JiJinConfig
{
    public int level;
}
