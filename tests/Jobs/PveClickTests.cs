using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Taps on the 3D scenes of the challenge hub's modes, hit-tested by the engine stand-in's raycast: the boss challenge's bosses.</summary>
public class PveClickTests
{
	/// <summary>A tap at <paramref name="target"/> as <paramref name="camera"/> sees it, pressed and let go on <paramref name="on"/> (or on the screen).</summary>
	static void TapAt(Camera camera, Transform target, GameObject on = null)
	{
		Input.mousePosition = camera.WorldToScreenPoint(target.position);
		if (on != null) { UICamera.Click(on); return; }
		Engine.KeyDown = KeyCode.Mouse0;
		Engine.Frame();
		Engine.KeyUp = KeyCode.Mouse0;
		Engine.Frame();
	}

	/// <summary>The boss challenge, its seven stand places set apart in front of its role camera, the bosses' models given hit boxes; returns today's boss's hit box.</summary>
	static Transform OpenBosses(out BossFightMainView view)
	{
		EquipmentTests.MainCity();
		TestGame.Click("FirstChargeView", "Close"); // the login's pop-ups come one after another: a window over the bosses hides them
		TestGame.Click("NoticeView", "Back");
		TestGame.Click("SignInView", "Close");
		var art = ((GameObject)Resources.Load("UI/BossFightMainView")).transform;
		art.GetComponent<ViewInfo>().ViewType = eViewType.FullView; // the screen itself, its title bar and the ticker's line are no windows, as their prefabs say
		art.Find("UserTitle").GetComponent<ViewInfo>().ViewType = eViewType.EventView;
		((GameObject)Resources.Load("UI/RollingTipsView")).transform.Find("Qpanel/Content/RollingTipsLabel").GetComponent<ViewInfo>().ViewType = eViewType.EventView;
		art.Find("BossInfo/DiffItem/DiffInfo/Diff/Num1"); // a difficulty's number marks
		art.Find("BossInfo/DiffItem/DiffInfo/Diff/Num2");
		for (int i = 1; i <= 7; i++) art.Find("Boss3DView/StandPosRoot/Boss" + i).localPosition = new Vector3(i * 2 - 8, 0, 5);
		PveTests.OpenTrial(0);
		string today = BossFightModel.inst.GetTodayBossLevelId().ToString();
		Transform boss = null;
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("BossFightMainView") && (boss = BaseView.showViewDic["BossFightMainView"].transform
			.Find("Boss3DView/StandPosRoot").GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == today)) != null && boss.gameObject.activeInHierarchy, 1800));
		var shown = view = (BossFightMainView)BaseView.showViewDic["BossFightMainView"];
		Assert.True(TestGame.RunUntil(() => shown.GetComponentsInChildren<ShowRoleEx>().Count(m => m.transform.childCount > 0) == 7, 300));
		foreach (ShowRoleEx model in view.GetComponentsInChildren<ShowRoleEx>()) model.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
		return boss.GetChild(0);
	}

	[Fact]
	public void A_tap_on_todays_boss_shows_its_difficulties_and_one_above_the_players_level_is_refused()
	{
		var boss = OpenBosses(out var view);
		TapAt(view.transform.Find("Boss3DView/RoleCamera").GetComponent<Camera>(), boss, view.transform.Find("RoleTex").gameObject);
		Assert.True(TestGame.RunUntil(() => view.GetComponentsInChildren<BossFightDiffItem>().Length == 2, 300));
		string[] names = { "Arlen", "Brisa", "Corvin", "Dalia", "Eldric", "Arlen", "Brisa" }; // BossFightConfig's bosses by day
		Assert.Equal(names[int.Parse(boss.parent.name) - 1], view.GetComponentsInChildren<BossFightBossInfo>().Single().GetComponentsInChildren<UILabel>().First(l => l.name == "BossName").text);
		var tex = view.GetComponentsInChildren<BossFightDiffItem>().First(d => d.name == "0").transform.Find("Tex").gameObject; // difficulty 1 wants level 10
		Assert.True(TestGame.RunUntil(() => UIEventListener.Get(tex).onClick != null));
		UICamera.Click(tex);
		Assert.True(ActivityTests.Tip("This difficulty opens at level 10."));
		Assert.Empty(ActivityTests.Sent("/sgame/challenge_boss/fight"));
		TestGame.Stop();
	}
}
