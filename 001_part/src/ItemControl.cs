/*
 * Holds the panel, label, control and sprite references for one shop item slot, with no behavior.
 */
using UnityEngine;

public class ItemControl
{
    public dfPanel Item;
    public dfPanel SoldAll;
    public dfPanel Disable;
    public dfLabel Count;
    public dfLabel Name;
    public dfLabel Price;
    public dfLabel Limit;
    public dfControl ExchangeBtn;
    public dfSprite PriceSprite;
    public dfSprite Icon;
    public dfSprite Debris;
}
