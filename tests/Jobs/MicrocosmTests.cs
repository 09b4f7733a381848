using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Area 3, heroes: the microcosm of the hero screen, its nebula's stars and its realms.</summary>
public class MicrocosmTests
{
	/// <summary>Arlen's star screen (NebulaConfig 1: stars 11 for 100 stardust, 12 for 1000), opened from its nebula on the microcosm tab;
	/// the nebula prefab's slot and the star screen's points are stand-in art.</summary>
	static StarLifeView OpenNebula(string stardust)
	{
		string replies = HeroTests.Player("", "\"101\",5,1500"), file = Path.Combine(replies, "sgame/role/get_user.txt");
		File.WriteAllText(file, File.ReadAllText(file).Replace(" 0,0,0,0,0,0,    % 9-14", " 0," + stardust + ",0,0,0,0,  % 9-14"));
		HeroTests.OpenHero("Arlen", replies);
		((GameObject)Resources.Load("UI/Microcosm/Nebulas/101")).transform.Find("nebulas/0");
		var stars = ((GameObject)Resources.Load("UI/Microcosm/StarLifes/1")).transform;
		stars.Find("Content/hss/0"); stars.Find("Content/hss/1");
		TestGame.RunUntil(() => false, 30); // the tabs answer 0.4 s after the screen opens
		TestGame.Click("HeroRoleView", "BtnUniverse");
		var view = HeroTests.Widget<MicrocosmView>();
		FUIButton slot = null;
		Assert.True(TestGame.RunUntil(() => (slot = view.GetComponentsInChildren<FUIButton>(true).FirstOrDefault(b => b.name == "1" && b.OnClickCallback != null)) != null, 120));
		UICamera.Click(slot.gameObject);
		return HeroTests.Widget<StarLifeView>();
	}

	static void Illume(StarLifeView stars)
	{
		var illume = stars.transform.Find("Content/Info/illume").GetComponent<FUIButton>();
		Assert.True(TestGame.RunUntil(() => illume.OnClickCallback != null && illume.gameObject.activeInHierarchy, 120));
		UICamera.Click(illume.gameObject);
	}

	[Fact]
	public void Lighting_a_star_spends_its_stardust_and_sends_it_when_the_screen_closes()
	{
		var stars = OpenNebula("350");
		Illume(stars);
		Assert.Equal(250, UserInfoModel.inst.StarSoul);
		Assert.True(MicrocosmModel.inst.RoleMicDic["101"].NebulaDatas[0].StarLifeDatas[0].Illume);
		UICamera.Click(stars.transform.Find("Content/Info/close").gameObject);
		Assert.True(TestGame.RunUntil(() => HeroTests.Sent("/sgame/universe/activate_nebula_effect") != null, 60));
		Assert.Equal("/sgame/universe/activate_nebula_effect {herosid: \"101\", nebulasid: 1, effectsids: \"11\"}", HeroTests.Sent("/sgame/universe/activate_nebula_effect"));
		TestGame.Stop();
	}

	[Fact]
	public void A_star_dearer_than_the_stardust_stays_dark()
	{
		var stars = OpenNebula("50");
		Illume(stars);
		Assert.Contains("Not enough stardust.", HeroTests.Tip());
		Assert.Equal(50, UserInfoModel.inst.StarSoul);
		Assert.False(MicrocosmModel.inst.RoleMicDic["101"].NebulaDatas[0].StarLifeDatas[0].Illume);
		Assert.Null(HeroTests.Sent("/sgame/universe/activate_nebula_effect"));
		TestGame.Stop();
	}
}
