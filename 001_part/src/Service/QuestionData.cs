using System.Collections.Generic;

/// <summary>One question the player asked in a support ticket, with the replies to it.</summary>
public class QuestionData
{
    public string ask;
    public List<ReplyData> ReplyList;

    public QuestionData(string ask, List<ReplyData> replyList)
    {
        this.ask = ask;
        ReplyList = replyList;
    }
}
