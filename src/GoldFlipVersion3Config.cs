/// <summary>
/// Config row pairing an integer id with a float array.
/// </summary>
public class GoldFlipVersion3Config : ConfigData
{
    public int id;
    public float[] version3;
}
