
/// <summary>
/// Loading-screen row of hero, picture and tip arrays; ChangeId replaces id with the given sid.
/// </summary>
public class LoadingShowConfig : GameConfigData, IVariableCfg
{
    public string id;
    public string[] giveHeroArr;//赠送的英雄
    public string[] showHeroArr; //展示的英雄
    public string[] picArr;//背景图
    public string tipsIcon;//提示背景
    public string[] tipsArr;//提示

	public void ChangeId(string sid)
	{
		id = sid;
	}
}
