

/// <summary>
/// State of one day of a seven-day login: its config plus enabled and claimed flags, both starting
/// false.
/// </summary>
public class SevenDayLoginData
{

    public bool enable = false;
    public bool isGet = false;
    public SevenDayLoginConfig baseData;

    public SevenDayLoginData(SevenDayLoginConfig cfg)
    {
        this.baseData = cfg;
    }

}
