/// <summary>
/// Holds three item sprite name strings, which default to the gray background, border and frame.
/// </summary>
public class ItemSpriteInfo
{
    public string bg = "gray_bg";
    public string stage = "gray_border";
    public string frame = "gray_frame";
}
