/*
 * Builds a panel that lists the player's cross-server war teams. Each team from
 * ServerWarModel.GetMyTeams becomes a clone of the item template in the scroll grid, filled with
 * its heroes, an optional guard hero, and its revive and attack counters. Awake caches child
 * references and the model singleton, and Start wires the buttons and builds the list once. A
 * revive button appears only when the team's AllHeroIsDead check is true. Its request goes through
 * ServerWarNet.FuhuoTeam, and after any reply the team's HP-change event is dispatched and the
 * panel closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerWarMyTeamWidget : BaseViewWidgets
{
	private Transform mContent;
	private FUIButton mCLoseBtn;
	private FUIButton mHelpBtn;

	private UIScrollView mScroll;
	private UIGrid mGrid;
	/// <summary>
	/// These three objects are templates: each use clones them with NGUITools.AddChild and
	/// activates the clone.
	/// </summary>
	private GameObject mItem;
	private GameObject mRoleItem;
	private GameObject mGuardHero;
	
	private ServerWarModel mModel;
	private string mCityid;	
	
	protected override void Awake()
	{
		base.Awake();
	
		mContent = transform.Find("Content");
		mCLoseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
		
		mScroll = mContent.Find("scroll").GetComponent<UIScrollView>();
		mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
		mItem = mContent.Find("item").gameObject;
		mRoleItem = mContent.Find("roleItem").gameObject;
		mGuardHero = mContent.Find("guard").gameObject;
		
		mHelpBtn.gameObject.SetActive(false);
		mModel = ServerWarModel.inst;
	}

	protected override void Start()
	{
		base.Start();
		mCLoseBtn.OnClickCallback = OnCloseClick;
		mHelpBtn.OnClickCallback = OnHelpClick;
		InitData();
	}

	/// <summary>
	/// Adds one row per team in the order GetMyTeams returns, then lays the grid out once after
	/// every row exists.
	/// </summary>
	void InitData()
	{
		List<ServerWarTeamData> teamList = mModel.GetMyTeams();

		for (int i = 0; i < teamList.Count; i++)
		{
			ServerWarTeamData team = teamList[i];
			InitTeam(team);
		}

		mGrid.Reposition();
	}

	void InitTeam(ServerWarTeamData data)
	{
		GameObject obj = NGUITools.AddChild(mGrid.gameObject, mItem);
		obj.SetActive(true);

		Transform tran = obj.transform;
		UISprite teamBgSpri = tran.Find("teamBg").GetComponent<UISprite>();
		// Team index 0 gets the red banner and every other index gets the green one.
		if(data.index == 0) teamBgSpri.spriteName = "bottom_red";
		else teamBgSpri.spriteName = "bottom_green";
		
		UISprite bgSpri = find<UISprite>(tran,"bg");
		// The AllHeroIsDead result is what SetSpritGary receives for the row background.
		bool havaAlive = data.AllHeroIsDead();
		GameUtils.SetSpritGary(bgSpri,havaAlive);
		
		UILabel teamLab = tran.Find("teamBg/team").GetComponent<FUILabel>();
		// The language key is built from the one-based team number, so index 0 reads
		// "GuildFight_teamName1".
		teamLab.text = Lang.get("GuildFight_teamName" + (data.index + 1));
		
		UIGrid grid = tran.Find("ScrollView/grid").GetComponent<UIGrid>();
		InitHeros(data, grid.gameObject);

		// teamId is one-based and GuardHeros is zero-based, so team "2" reads GuardHeros[1].
		int guardIndex = data.teamId.ToInt() - 1;
		// An empty entry or "0" means the team has no guard hero, and nothing is added.
		if(!string.IsNullOrEmpty(mModel.GuardHeros[guardIndex]) && 
			!mModel.GuardHeros[guardIndex].Equals("0"))
		{
			GameObject guardHeroObj = NGUITools.AddChild(grid.gameObject, this.mGuardHero);
			guardHeroObj.SetActive(true);
		
			// If the role config is missing, the guard clone stays in the grid without an icon.
			RoleConfig config = GameConfig.get<RoleConfig>(mModel.GuardHeros[guardIndex]);
			if(config != null)
			{
				guardHeroObj.transform.Find("icon").GetComponent<FUITexture>().load(config.icon);
			}
		}
			
		// Repositioning after both the heroes and the guard places the guard hero after them.
		grid.Reposition();

		FUILabel reliftTime = tran.Find("relifeTime").GetComponent<FUILabel>();
		FUILabel attackTime = tran.Find("attackTime").GetComponent<FUILabel>();
		
		reliftTime.setText(Lang.get("serverWar_tips_09", data.hasRelifeCount, data.maxRelifeCount));
		attackTime.setText(Lang.get("GuildFight_attackName", data.hasFightCount, data.maxFightCount));

		FUIButton attackBtn = tran.Find("attackBtn").GetComponent<FUIButton>();
		FUILabel attackBtnLab = tran.Find("attackBtn/Label").GetComponent<FUILabel>();
		if(data.AllHeroIsDead())
		{
			attackBtn.gameObject.SetActive(true);
			attackBtnLab.setText(Lang.get("GuildFight_Apply_Btn4"));
			attackBtn.OnClickCallback = delegate(GameObject go)
			{
				OnClickTeam(data);
			};
		}
		else
		{
			attackBtn.gameObject.SetActive(false);
			
		}
	}

	void InitHeros(ServerWarTeamData gdata, GameObject parent)
	{
		// Null hero entries and ids without a RoleConfig are skipped, so the grid can hold fewer
		// icons than heroDatas.
		for (int i = 0; i < gdata.heroDatas.Count; i++)
		{
			ServerWarHeroData data = gdata.heroDatas[i];
			if(data == null) continue;
			
			RoleConfig role = GameConfig.get<RoleConfig>(data.id);
			if(role == null) continue;
			
			GameObject obj = NGUITools.AddChild(parent, this.mRoleItem);
			obj.SetActive(true);

			Transform tran = obj.transform;
			tran.localScale = new Vector3(0.8f,0.8f,0.8f);
			UISprite sprite = tran.Find("zw").GetComponent<UISprite>();
			sprite.spriteName = GameUtils.GetRolePosSpriteName(role);
			
			Transform heroTran = tran.Find("hero");
			FUITexture soldierIcon = heroTran.GetComponent<FUITexture>();
			soldierIcon.load(RoleSkinModel.inst.GetRoleHeadPath(role));
			GameObject starObj = heroTran.Find("starPrefab").gameObject;

			UIGrid starGrid = heroTran.Find("starBack/starGrid").GetComponent<UIGrid>();
			Utils.clearChild(starGrid.transform);			
			// Old stars are cleared first, then one star is cloned per star level; for example,
			// star 4 gives four stars at 0.55 scale.
			for (int s = 0; s < data.star; s++)
			{
				GameObject star = NGUITools.AddChild(starGrid.gameObject, starObj);
				star.SetActive(true);
				star.transform.localPosition = Vector3.zero;
				star.transform.localScale = Vector3.one * 0.55f;
			}			
			
			// This only flags the star grid, so NGUI lays it out on its next update instead of
			// immediately.
			starGrid.repositionNow = true;
			
			UILabel soldierLev = heroTran.Find("lv").GetComponent<UILabel>();
			UISprite stageIcon = heroTran.Find("stage").GetComponent<UISprite>();

			soldierLev.text = data.lv.ToString();
			stageIcon.spriteName = GameUtils.GetRoleStage2SpriteName(data.stage);
			GameUtils.SetPieceStageShow(heroTran.Find("StagePlus"), GameUtils.GetStagePlusByQuality(data.stage, false), GameUtils.GetStagePlusByQuality(data.stage, true));
			
			UISprite att = tran.Find("attack").GetComponent<UISprite>();
			att.spriteName = role.Corner;
			// Each hero is greyed by its own HeroIsDead check, so a team can show a mix of grey
			// and coloured icons.
			GameUtils.SetAllImageGrey(obj.transform,gdata.HeroIsDead(role.Sid));
		}
	}

	void OnClickTeam(ServerWarTeamData data)
	{
		// With no revive uses left, only a tip is shown and no request is sent.
		if(!(data.hasRelifeCount > 0))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
			return;
		}

		// Only "ok" and "cross_honor_fight_array_alive" update the team data; any other reply
		// shows no tip.
		GameNetBase.getNet<ServerWarNet>().FuhuoTeam(data.teamId, (string str) =>
		{
			if(str.Equals("ok"))
			{
				data.FuhuoTeam(true);
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("GuildFight_relifeSuccess"));
			}
			else if(str.Equals("cross_honor_fight_array_alive")) // 队伍还有存活的未死亡
			{
				data.FuhuoTeam(false);
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("serverWar_tips_37"));
			}

			// For every reply the HP-change event is sent and the panel closes.
			GlobalEvent.dispatch(eEventName.ServerWarMyTeamHpChange,data.teamId);
			Close();
		});
	}
	
	void OnCloseClick(GameObject go)
	{
		Close();
	}

	void OnHelpClick(GameObject go)
	{
		// Opens the rule popup from the root view's "help" prefab, filled with GFRuleTeamConfig.
		CommonRuleWidget ruleWidget = GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("help"),RootView.transform);
		ruleWidget.SetData(Config.getConfig<GFRuleTeamConfig>());
	}
}
