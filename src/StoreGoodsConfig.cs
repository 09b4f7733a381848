/// <summary>
/// Goods row holding a target id, and a price, price type, count and discount as ints.
/// </summary>
public class StoreGoodsConfig : GameConfigData
{
    public string id;
    public string tId;
    public int price;
    public int priceType;
    public int count;
    public int discount;
}
