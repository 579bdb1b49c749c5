/// <summary>
/// One prize: objectType tells what attachType is the type id of (eObjectType: 4 hero, 5 item,
/// 10 hero debris, 11 gold, 12 silver, 17 item debris), attachCount how many.
/// </summary>
public class PrizeTable
{
    public int objectType;
    public int attachType;
    public int attachCount;

    public PrizeTable()
    {
    }

    public PrizeTable(int objectType, int attachType, int attachCount, int attachLevel)
    {
        this.objectType = objectType;
        this.attachType = attachType;
        this.attachCount = attachCount;
    }
}
