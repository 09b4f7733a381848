/***
 *军团狩猎数据类
 */


public class GDArmyData  {
    public string uid;	
	public string name;
    public string icon;
    public int armyCount;
    public int lv;
    /// <summary>
    /// Held as a long, unlike lv, so experience totals beyond the int range fit.
    /// </summary>
    public long levelExp;
    public string server;
    public string levelId;
    public GFLineupType lineupType;
    public string battleSid;
}
