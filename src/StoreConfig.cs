
/// <summary>
/// Store row with display text and icons, time and spend string arrays, a duration, buy costs and
/// icon offsets.
/// </summary>
public class StoreConfig : GameConfigData
{
    public string id;
    public string title;
    public string[] speak;
    public string icon;
    public string storeIcon;
    public string[] time;
    public string[] spend;
    public int DurationTime;
    public int[] buySpend;
    public int[] iconOffset;
}
