/// <summary>What a paid refresh's confirm panel shows: its price in gold and the refreshes bought today.</summary>
public class BuyTipsItem
{
    public int price;
    public int todayHasBuy;
}
