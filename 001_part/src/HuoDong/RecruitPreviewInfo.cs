/// <summary>One hero the recruit preview shows: its type id.</summary>
public class RecruitPreviewInfo
{
    public int typeID;
}
