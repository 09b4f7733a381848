/// <summary>
/// Config row for a timed gift icon; StartTime and EndTime truncate the stored double times toward
/// zero to long.
/// </summary>
public class GiftPakageIconConfig:GameConfigData
{	
	
	public string id;
	
	public double startTime;
    public long StartTime
    {
        get { return (long)startTime; }
    }
    public double endTime;
    public long EndTime
    {
        get { return (long)endTime; }
    }
	
	public string icon;
	
	public string nameResource;
}
