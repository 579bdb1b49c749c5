using System.Collections.Generic;

/// <summary>
/// One mail of the local mail cache. A support ticket is kept as a mail of type "2" whose id is the
/// ticket's id and whose questionList holds its questions and replies.
/// </summary>
public class emailData
{
    public long emailId;
    public string content;
    public List<PrizeTable> attachList;
    public List<QuestionData> questionList;
    public string type;
    public long createTime;
    public int readFlag;
    public int attachFlag;
    public bool isNew;

    public emailData(long emailId, string content, List<PrizeTable> attachList, List<QuestionData> questionList,
        string type, long createTime, int readFlag, int attachFlag, bool isNew)
    {
        this.emailId = emailId;
        this.content = content;
        this.attachList = attachList;
        this.questionList = questionList;
        this.type = type;
        this.createTime = createTime;
        this.readFlag = readFlag;
        this.attachFlag = attachFlag;
        this.isNew = isNew;
    }
}
