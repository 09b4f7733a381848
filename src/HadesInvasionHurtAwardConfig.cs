/*
 * Award row whose Hurt property parses the hurt string into a long once and keeps it in _hurt.
 */
using Lorbebex;

public class HadesInvasionHurtAwardConfig : GameConfigData
{
	private long _hurt = -1L;

	public long Hurt
	{
		get
		{
			// -1 means not yet parsed, so a parsed negative value is parsed again on every read;
			// long.Parse throws on null or non-numeric text.
			if (this._hurt < 0L)
			{
				this._hurt = long.Parse(this.hurt);
			}
			return this._hurt;
		}
	}

	public string id;

	public string hurt;

	public string[][] awards;
}
