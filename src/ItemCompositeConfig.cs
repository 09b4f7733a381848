/// <summary>
/// Composite row holding parts and partsCount arrays plus a gold amount.
/// </summary>
public class ItemCompositeConfig : GameConfigData
{
    public string id;
    public string[] parts;
    public int[] partsCount;
    public int gold;
}
