/*
 * Buff row whose PropChangeStr builds display text from percentProp, each entry read as a key at
 * index 0 and a value at index 1.
 */
using Lorbebex;

public class HadesInvasionBossBuffConfig : GameConfigData
{
	public string id;

	public string name;

	public string icon;

	public string desc;

	public string[][] percentProp;

	public string PropChangeStr
	{
		get
		{
			string text = Lang.get("HadesInvasion_buff_prop");
			// Starts from the Lang.get prefix, then appends each entry's Lang.get key and raw
			// value, comma-separated: entries [a,5],[b,3] give prefix+La+"5"+","+Lb+"3". An empty
			// array returns only the prefix; a null array or an entry shorter than two throws.
			for (int i = 0; i < this.percentProp.Length; i++)
			{
				if (i > 0)
				{
					text += ",";
				}
				text = text + Lang.get(this.percentProp[i][0]) + this.percentProp[i][1];
			}
			return text;
		}
	}
}
