/// <summary>
/// One goods of a shop as a screen shows it: the goods table's type id, its place in the shop's
/// list (order), whether it is sold out, and from the goods table what it gives (object type,
/// type id, count) and what it costs (price in priceType: 1 silver, 2 gold, 3 spirit, else
/// exploit). limit is the level it needs, limitDes the text for it.
/// </summary>
public class ShopGoods
{
    public int typeID;
    public int order;
    public bool soldOut;
    public string shopType;
    public int limit;
    public string limitDes;
    public int objectType;
    public int attachType;
    public int attachCount;
    public int price;
    public int priceType;
}
