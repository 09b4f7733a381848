/*
 * Activity row with level, key name, name, icon, type and open days.
 */
using System.Xml.Serialization;

public class SociatyActivityConfig : GameConfigData
{
	public string id;
    public int lv;
    public string keyName;
    public string name;
    public string icon;
    public int type;
    public string[] openDays;
}
