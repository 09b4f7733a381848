/// <summary>
/// 三界论剑界面随机六个或选择三个时用到的英雄数据
/// </summary>
public class TWHeroData
{
	public string sid;
	public int lv;
	public int star;
	public int stage;
	public bool isRandom;
	public RoleConfig baseConfig;
	public bool isSelect;

	public TWHeroData (string sid, int lv, int star, int stage, bool random = false)
	{
		this.sid = sid;
		this.lv = lv;
		this.star = star;
		this.stage = stage;
		// The role config is resolved once, at construction, from the same sid.
		baseConfig = GameConfig.get<RoleConfig> (sid);
		isRandom = random;
		// Every new hero starts unselected.
		isSelect = false;
	}
}
