
/// <summary>
/// Activity record with max, got and bought counts, a state and an award array.
/// </summary>
public class OnceReChargeData:IActivity
{
    public int id;
    public int maxNum;
    public int getNum;
    public int buyNum;
    public int state;
    public AwardData[] awardArr;
}
