

/// <summary>
/// Holds one rolling notice: its time used for sorting, its text and its type.
/// </summary>
public class RollingTipData
{
    public long time;
    public string tipstr;
    public int type;
    public RollingTipData(long _time, string _tipstr,int _type)
    {
        this.time = _time;
        this.tipstr = _tipstr;
        this.type = _type;
    }
}
