/// <summary>
/// Three qualification-up row types: hero rows holding jagged level id groups, rule rows answering
/// keyed text lookups, and level rows with condition types, values, icon and neighbouring ids.
/// </summary>
public class QualificationsUpHeroConfig : GameConfigData
{
	public string id;
	public string[][] levelId;
}
public class QualificationsUpRuleConfig : GameConfigData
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
public class QualificationsUpLevelConfig : GameConfigData
{
	public string id;
	public string name;
	public string levelId;
	public QualificationConditionType[] condition;
	public int[][] conditionValue;
	public string icon;
	public string nextId;
	public string lastId;
}
