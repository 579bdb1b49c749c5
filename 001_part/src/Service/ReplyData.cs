/// <summary>One reply to a support question: its id, the points the player gave it, and its text.</summary>
public class ReplyData
{
    public int id;
    public int userPoint;
    public string content;

    public ReplyData(int id, int userPoint, string content)
    {
        this.id = id;
        this.userPoint = userPoint;
        this.content = content;
    }
}
