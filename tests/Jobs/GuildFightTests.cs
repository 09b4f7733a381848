using System.Linq;
using UnityEngine;
using Xunit;

public class GuildFightTests
{
	// The war map from the guild screen's war button while the war is on (get_info: {ok, the map of go_into_fight}),
	// its four city slots made as stand-in art.
	static Transform OpenMap()
	{
		GuildTests.OpenGuild(("/sgame/army_fight_port/get_info", "{ok," + PvpTests.Term(null, "sgame/army_fight_port/go_into_fight") + "}"));
		var art = (GameObject)Resources.Load("UI/GuildFightMainView");
		for (int i = 0; i < 4; i++) art.transform.Find("cityRoot/" + i);
		TestGame.Click("SociatySystemView", "GuildFight");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("GuildFightMainView") && !TestGame.Shown("SociatySystemView")
			&& City(3)?.GetComponent<FUIButton>().OnClickCallback != null, 300));
		return BaseView.showViewDic["GuildFightMainView"].transform;
	}

	static GuildFightCityItemView City(int slot) => BaseView.showViewDic["GuildFightMainView"].transform.Find("cityRoot/" + slot)
		.GetComponentsInChildren<GuildFightCityItemView>(true).FirstOrDefault();

	static string Text(Component c, string path) => c.transform.Find(path).GetComponent<UILabel>().text;

	static T Widget<T>() where T : Component => BaseView.showViewDic["GuildFightMainView"].GetComponentsInChildren<T>(true).FirstOrDefault();

	[Fact]
	public void The_war_map_shows_the_cities_and_an_attack_on_an_unheld_neighbour_takes_it()
	{
		Transform map = OpenMap();
		Assert.Equal("1200", Text(map, "tittle/left/pointDes/point"));
		Assert.Equal("1", Text(map, "tittle/left/armyRank/rank"));
		Assert.Equal(new[] { "Knights", "Ravens", "Iron Pass", "Sky Citadel" }, Enumerable.Range(0, 4).Select(i => Text(City(i), "name")));
		Assert.Equal("2", Text(City(0), "teamCount/count")); // my legion's home shows its garrison, another's hides it
		Assert.False(City(1).transform.Find("teamCount").gameObject.activeSelf);
		UICamera.Click(City(3).gameObject);
		GuildFightCityDetailView detail = null;
		Assert.True(TestGame.RunUntil(() => (detail = Widget<GuildFightCityDetailView>()) != null && Text(detail, "Content/tittleBg/tittle") == "Sky Citadel"));
		Assert.Equal(new[] { "/sgame/army_fight_port/get_city_info {cityid: 4}" }, ActivityTests.Sent("/sgame/army_fight_port/get_city_info"));
		Assert.Equal("None", Text(detail, "Content/tittle/army/name"));
		Assert.Equal("50 every 10 min", Text(detail, "Content/tittle/pointDes/pointRate"));
		EquipmentTests.PressAt("GuildFightMainView", "GuildFightCityDetailView(Clone)/Content/attackBtn");
		GuildFightSelectTeamView teams = null;
		Assert.True(TestGame.RunUntil(() => (teams = Widget<GuildFightSelectTeamView>()) != null && teams.transform.Find("Content/scroll/grid").childCount == 2));
		Transform first = teams.transform.Find("Content/scroll/grid").GetChild(0);
		Assert.Equal("Attacks 3/3", Text(first, "attackTime"));
		UICamera.Click(first.Find("attackBtn").gameObject);
		Assert.True(ActivityTests.Tip("The city is taken."));
		Assert.Equal(new[] { "/sgame/army_fight_port/fight {cityid: 4, arrayid: 1}" }, ActivityTests.Sent("/sgame/army_fight_port/fight"));
		TestGame.Stop();
	}

	[Fact]
	public void Another_legions_home_city_stays_closed()
	{
		OpenMap();
		UICamera.Click(City(1).gameObject);
		Assert.True(ActivityTests.Tip("Another legion's home city can't be entered."));
		Assert.Empty(ActivityTests.Sent("/sgame/army_fight_port/get_city_info"));
		TestGame.Stop();
	}
}
