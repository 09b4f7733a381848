/// <summary>
/// Carries the text and flags that GoodsTipsView.GoodsTipsInit copies into a goods tip. The
/// five-argument constructor leaves price null and pType at the enum's default value, which is
/// harmless when isShowPrice is false because the view reads those two fields only when that flag
/// is true.
/// </summary>
public class GoodsTipsData
{
    public string icon;
    public string count;
    public string name;
    public bool isShowPrice;
    public string price;
    public ePriceType pType;
    public string desc;

    public GoodsTipsData(string icon, string count, string name, bool isShowPrice, string price, ePriceType pType, string desc)
    {
        this.icon = icon;
        this.count = count;
        this.name = name;
        this.isShowPrice = isShowPrice;
        this.price = price;
        this.pType = pType;
        this.desc = desc;
    }

    public GoodsTipsData(string icon, string count, string name, bool isShowPrice, string desc)
    {
        this.icon = icon;
        this.count = count;
        this.name = name;
        this.isShowPrice = isShowPrice;
        this.desc = desc;
    }
}
