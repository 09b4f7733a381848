

/// <summary>
/// Month card state: its config, remaining time, and bought and claimed flags; SetStage marks it
/// claimed.
/// </summary>
public class MonthCardData
{

    public MonthCardConfig baseData;
    public long time;//剩余时间
    public bool isGet = false;
    public bool isBuy = false; //是否已购买
    public MonthCardData(MonthCardConfig cfg)
    {
        this.baseData = cfg;
    }

    public void SetStage()
    {
        this.isGet = true;
    }

}
