/// <summary>A game server the player logs in to.</summary>
public class ServerInfo
{
    public int ID;
    public string Name;
}
