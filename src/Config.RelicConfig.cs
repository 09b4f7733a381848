/// <summary>
/// Seven relic row types. Most only hold data. The help row answers keyed text lookups. The point
/// row's static Get turns an id into a row: it returns the exact row when the key exists, otherwise
/// the row with the largest numeric id below the request.
/// </summary>
public class RelicCfg : GameConfigData
{
    public string id;
    public string str;
    public int num;
}

public class RelicExploreCfg : GameConfigData
{
    public string id;
    public int type;
    public string str;
    public string tex;
    public string title;
    public string[] btns;
    public string[] args;
}

public class RelicHelpCfg : GameConfigData
{
	public string id;
	public string desc;

	/// <summary>
	/// Only the "desc" key resolves; any other key returns null.
	/// </summary>
	public override string Get(string key)
	{
		switch (key)
		{
		case "desc":
			return this.desc;
		default:
			return null;
		}
	}
}

public class RelicNpcCfg : GameConfigData
{	public string id;
	public string style;
	public int fightValue;
	public int lv;
	public int attackCount;
	public int attackWinCount;
	public int guardCount;
	public int guardWinCount;
	public string[][] roles;
}

public class RelicPlayModeCfg : GameConfigData
{
	public string id;
	public string name;
	public string desc;
	public string info;
	public string winDesc;
	public int maxNum;
	public int[][] roleType;
}

public class RelicPointCfg : GameConfigData
{
    public string id;
    public string roomId;
    public string[][] workAwards;
    public string tex;

    public static RelicPointCfg Get(string id)
    {
        var cfgdatas = Config.getConfig<RelicPointCfg>();
        // An exact key match returns the stored row without any numeric parsing.
        if (cfgdatas.ContainsKey(id))
        {
            return (RelicPointCfg)cfgdatas[id];
        }
        else
        {
            // Fallback scan. ret tracks the last row whose numeric id is below n, and the first
            // row at or above n ends the scan. This relies on Values enumerating in ascending id
            // order. Example: rows 10, 20, 30 in that order and id "25" return row 20. Id "5"
            // returns null, because the first row already stops the scan.
            RelicPointCfg ret = null;
            int n = id.ToInt();
            foreach (var value in cfgdatas.Values)
            {
                RelicPointCfg info = (RelicPointCfg)value;
                if (info.id.ToInt() < n)
                {
                    ret = info;
                }
                else
                {
                    return ret;
                }
            }
            // Reached only when every row is below the requested id; the last row is returned.
            return ret;
        }
    }
}

public class RelicRoomsCfg : GameConfigData
{
    public string id;
    public string roomName;
    public string roomNum;
    public string tex;
    public bool isOnlyTeam;
}
