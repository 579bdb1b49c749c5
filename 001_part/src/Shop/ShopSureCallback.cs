/// <summary>What a shop's confirm panel calls on Sure: the goods' order and how many to buy.</summary>
public delegate void ShopSureCallback(int order, int buyCount);
