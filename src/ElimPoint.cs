/// <summary>
/// A grid position given by x and y, with an integer type tag.
/// </summary>
public class ElimPoint
{
    public int x;
    public int y;
    public int type;
}
