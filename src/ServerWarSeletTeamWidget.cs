/*
 * Lets the player choose which team acts on a city, either attacking it or guarding it. The caller
 * passes the city to ServerWarSeletTeamWidget.UpdateView. That method picks attack mode when the
 * city is not the player's, sets the title, optionally reorders the teams, and adds one
 * SwSelectTeamItem row per team. Each row's button does one of three things: it revives a fully
 * dead team, it attacks an enemy city, or it moves the team into an own city. Every server request
 * goes through ServerWarNet, and the results are spread through GlobalEvent. If an occupation
 * event arrives for the city on show, the panel closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerWarSeletTeamWidget : BaseViewWidgets
{
	private Transform mContent;
	private FUIButton mCLoseBtn;
	private FUIButton mHelpBtn;

	private UIScrollView mScroll;
	private UIGrid mGrid;
	private Transform mItem;
	private GameObject mRoleItem;
	private FUILabel mTittle;

	private ServerWarModel mModel;
	
	private ServerWarCityData mCity;
	
	/// <summary>
	/// True when the city is not the player's; it decides the title and whether the team order is
	/// changed.
	/// </summary>
	private bool mIsAttack;
	
	protected override void Awake()
	{
		base.Awake();
	
		mContent = transform.Find("Content");
		mCLoseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
		
		mScroll = mContent.Find("scroll").GetComponent<UIScrollView>();
		mGrid = mContent.Find("scroll/grid").GetComponent<UIGrid>();
		mItem = mContent.Find("item");
		mRoleItem = mContent.Find("roleItem").gameObject;
		mTittle = mContent.Find("tittle").GetComponent<FUILabel>();
		
		mModel = ServerWarModel.inst;
	}

	protected override void Start()
	{
		base.Start();
		mCLoseBtn.OnClickCallback = OnCloseClick;
		mHelpBtn.OnClickCallback = OnHelpClick;
		// Lets the panel close itself when the city it shows is occupied elsewhere.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.ServerWarCityOccupy, onCityOccupy);
	}

	/// <summary>
	/// Stores the city, derives attack or guard mode, then fills the title and the team rows, in
	/// that order.
	/// </summary>
	public void UpdateView(ServerWarCityData city)
	{
		mCity = city;
		mIsAttack = !mModel.CheckIsMyCity(mCity);
		InitTitle();
		InitTeamMessage();
	}

	void InitTitle()
	{
		if(mIsAttack)
		{
			mTittle.text = Lang.get("GuildFight_selectAttackTeam");
		}
		else
		{
			mTittle.setText(Lang.get("GuildFight_selectGuardTeam"));
		}
	}

	void InitTeamMessage()
	{
		List<ServerWarTeamData> teamList = mModel.GetMyTeams();

		// Reordering happens only in attack mode with at least one team; guard mode keeps the
		// GetMyTeams order.
		if(teamList.Count > 0 && mIsAttack)
		{
			if(mCity.IsBoss)
			{
				ServerWarBossCityConfig config = GameConfig.get<ServerWarBossCityConfig>(mCity.id);
				// teamList[1] is read only when there are at least two teams.
				// If team two can reach the boss, the order is reversed to put it first.
				if(teamList.Count > 1 && mModel.CheckIsCanAttackBoss(config.neighbor,teamList[1].teamId)) teamList.Reverse();
			}
			else
			{
				// If the first team cannot attack this city, the list is reversed; with teams [A,
				// B] where A cannot reach, B is listed first. With one team, Reverse leaves the
				// list unchanged.
				if(!mModel.CheckMyTeamAttackBy(teamList[0],mCity))
				{
					teamList.Reverse();
				}
			}
		}
		
		for(int i = 0;i < teamList.Count;i++)
		{
			SwSelectTeamItem item = GetWidgets<SwSelectTeamItem>(mItem, mGrid.transform);
			// HeroPre must be set before UpdateView, because the row clones it for every hero.
			item.HeroPre = mRoleItem;
			item.UpdateView(teamList[i],mCity);
		}

		mGrid.Reposition();
	}
	
	void OnCloseClick(GameObject go)
	{
		Close();
	}

	void OnHelpClick(GameObject go)
	{
		CommonRuleWidget ruleWidget = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("help"),RootView.transform);
		ruleWidget.SetData(Config.getConfig<SeverWarTeamRuleConfig>());
	}

	/// <summary>
	/// The first argument is the occupied city's id; an empty or null args array is ignored, and
	/// other cities leave the panel open.
	/// </summary>
	void onCityOccupy(params object[] args)
	{
		if(args == null || args.Length == 0) return;
		string cityId = (string)args[0];
		if(cityId == mCity.id)
		{
			Close();
		}
	}
}

/// <summary>
/// One team row: it shows the team's counters and heroes and sets up its action button for the
/// given city.
/// </summary>
public class SwSelectTeamItem : BaseViewWidgets
{
	private UISprite mBgSpr;
	private UISprite mTeamSpr;
	private UISprite mCostItemSpr;
	private FUILabel mCostLab;
	private FUILabel mTeamLab;
	private FUILabel mAttackLab;
	private FUILabel mRebirthLab;
	private FUIButton mBtn;
	private UIGrid mGrid;
	
	private ServerWarModel mModel;
	private ServerWarCityData mCityData;
	private ServerWarTeamData mTeamData;
	
	/// <summary>
	/// Template for the hero icons; it must be assigned before UpdateView is called.
	/// </summary>
	public GameObject HeroPre;
	
	protected override void Awake()
	{
		base.Awake();
		var t = transform;
		mBgSpr = find<UISprite>(t, "bg");
		mTeamSpr = find<UISprite>(t, "teamBg");
		mCostItemSpr = find<UISprite>(t, "tips/icon");
		mCostLab = find<FUILabel>(t, "tips");
		mAttackLab = find<FUILabel>(t, "attackTime");
		mRebirthLab = find<FUILabel>(t, "relifeTime");
		mTeamLab = find<FUILabel>(mTeamSpr.transform,"team");
		mBtn = find<FUIButton>(t, "attackBtn");
		mGrid = find<UIGrid>(t, "grid");
		
		mModel = ServerWarModel.inst;
	}

	/// <summary>
	/// Caches the team and city, fills the counter labels, then builds the background, heroes and
	/// button for this pair.
	/// </summary>
	public void UpdateView(ServerWarTeamData team, ServerWarCityData city)
	{
		mCityData = city;
		mTeamData = team;
		
		mRebirthLab.text = Lang.get("serverWar_tips_09", mTeamData.hasRelifeCount, mTeamData.maxRelifeCount);
		mAttackLab.text = Lang.get("GuildFight_attackName", mTeamData.hasFightCount, mTeamData.maxFightCount);
		mTeamLab.text = Lang.get("GuildFight_teamName" + (mTeamData.index + 1));
		
		ShowTeamBackGround(mTeamData.index);
		ShowTeamHeroMessage();
		ShowButtonMessage();
	}

	void ShowTeamBackGround(int index)
	{
		if(index == 0) mTeamSpr.spriteName = "bottom_red";
		else mTeamSpr.spriteName = "bottom_green";
	}

	/// <summary>
	/// A single AllHeroIsDead result greys the row background and every hero icon alike, unlike the
	/// per-hero check in the team panel.
	/// </summary>
	void ShowTeamHeroMessage()
	{
		bool allDead = mTeamData.AllHeroIsDead();
		GameUtils.SetSpritGary(mBgSpr,allDead);
		
		for (int i = 0; i < mTeamData.heroDatas.Count; i++)
		{
			ServerWarHeroData data = mTeamData.heroDatas[i];
			// Null entries and ids without a RoleConfig add no icon.
			if(data == null) continue;
			
			RoleConfig role = GameConfig.get<RoleConfig>(data.id);
			if(role == null) continue;
			
			GameObject obj = NGUITools.AddChild(mGrid.gameObject, HeroPre);
			obj.SetActive(true);

			Transform tran = obj.transform;
			tran.localScale = new Vector3(0.8f,0.8f,0.8f);
			UISprite sprite = tran.Find("zw").GetComponent<UISprite>();
			sprite.spriteName = GameUtils.GetRolePosSpriteName(role);
			
			Transform heroTran = tran.Find("hero");
			FUITexture soldierIcon = heroTran.GetComponent<FUITexture>();
			soldierIcon.load(RoleSkinModel.inst.GetRoleHeadPath(role));
			GameUtils.SetAllImageGrey(tran,allDead);
			
			GameObject starObj = heroTran.Find("starPrefab").gameObject;

			UIGrid starGrid = heroTran.Find("starBack/starGrid").GetComponent<UIGrid>();
			// Star clones are rebuilt from zero, one per star level, and the grid is laid out
			// immediately.
			Utils.clearChild(starGrid.transform);
						
			for (int s = 0; s < data.star; s++)
			{
				GameObject star = NGUITools.AddChild(starGrid.gameObject, starObj);
				star.SetActive(true);
				star.transform.localPosition = Vector3.zero;
				star.transform.localScale = Vector3.one * 0.55f;
			}			
			starGrid.Reposition();
			
			UILabel soldierLev = heroTran.Find("lv").GetComponent<UILabel>();
			UISprite stageIcon = heroTran.Find("stage").GetComponent<UISprite>();
			soldierLev.text = data.lv.ToString();
			stageIcon.spriteName = GameUtils.GetRoleStage2SpriteName(data.stage);
			GameUtils.SetPieceStageShow(heroTran.Find("StagePlus"), GameUtils.GetStagePlusByQuality(data.stage, false), GameUtils.GetStagePlusByQuality(data.stage, true));
			
			UISprite att = tran.Find("attack").GetComponent<UISprite>();
			att.spriteName = role.Corner;
		}

		mGrid.Reposition();
	}

	/// <summary>
	/// Three cases: an all-dead team gets revive (cost 1, relife icon); an enemy city gets attack
	/// (cost 1, attack icon); an own city gets guard with the cost hidden, and the label changes if
	/// it is the main city.
	/// </summary>
	void ShowButtonMessage()
	{
		if(mTeamData.AllHeroIsDead())
		{
			mCostLab.gameObject.SetActive(true);
			mCostLab.text = Lang.get("GuildFight_needPropLabel" , 1);
			mCostItemSpr.spriteName = "relife";
			mBtn.SetBtnText(Lang.get("GuildFight_Apply_Btn4"));
			mBtn.OnClickCallback = OnClickRebirthTeam;
		}
		else
		{
			if(!mModel.CheckIsMyCity(mCityData))
			{
				mCostLab.gameObject.SetActive(true);
				mCostLab.text = Lang.get("GuildFight_needPropLabel" , 1);
				mCostItemSpr.spriteName = "attack";
				mBtn.SetBtnText(Lang.get("GuildFight_teamAttackLabel"));
				mBtn.OnClickCallback = OnClickAttack;
			}
			else
			{	
				mCostLab.gameObject.SetActive(false);
				
				if(mModel.IsMainCity(mCityData)) mBtn.SetBtnText(Lang.get("GuildFight_tips31"));
				else mBtn.SetBtnText(Lang.get("GuildFight_teamGuardLabel"));
				
				mCostItemSpr.spriteName = "relife";
				mBtn.OnClickCallback = OnClickGuard;
			}
		}
	}
	
	/// <summary>
	/// Same revive flow as the team panel; when a parent view exists it is closed after any reply.
	/// </summary>
	void OnClickRebirthTeam(GameObject go)
	{
		if(!(mTeamData.hasRelifeCount > 0))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips2"));
			return;
		}

		GameNetBase.getNet<ServerWarNet>().FuhuoTeam(mTeamData.teamId, (string str) =>
		{
			if(str.Equals("ok"))
			{
				mTeamData.FuhuoTeam(true);
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("GuildFight_relifeSuccess"));
			}
			else if(str.Equals("cross_honor_fight_array_alive")) // 队伍还有存活的未死亡
			{
				mTeamData.FuhuoTeam(false);
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("serverWar_tips_37"));
			}

			GlobalEvent.dispatch(eEventName.ServerWarMyTeamHpChange,mTeamData.teamId);
			if(ParentView) ParentView.Close();
		});
	}
	
	/// <summary>
	/// Reachability is checked first. Boss cities use the boss config's neighbor list with this
	/// team's id, while other cities use CheckMyTeamAttackBy; both failures show the same tip.
	/// </summary>
	void OnClickAttack(GameObject go)
	{
		if(mCityData.IsBoss)
		{
			ServerWarBossCityConfig config = GameConfig.get<ServerWarBossCityConfig>(mCityData.id);
			if(!mModel.CheckIsCanAttackBoss(config.neighbor,mTeamData.teamId))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_48") , Vector3.zero);
				return;
			}
		}
		else
		{
			if(!mModel.CheckMyTeamAttackBy(mTeamData,mCityData))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_48"));
				return;
			}
		}
		
		// For city type "0", the first entry of users becomes the opponent, so users must hold at
		// least one entry here.
		if(mCityData.type.Equals("0")) //NPC战斗
		{
			TeamFightUser user = new TeamFightUser();
			user.IsNpc = true;
			user.Name = mCityData.users[0].nameStr;
			user.Icon = mCityData.users[0].iconStr;
			user.Lv = mCityData.users[0].level;
			mModel.Opponent = user;
		}

		// These model fields are set before the request; IsInFight is cleared again at the end of
		// the reply handler, whatever the reply.
		mModel.IsInFight = true;
		mModel.isBossFight = mCityData.IsBoss;
		mModel.FightMyHerosList = mTeamData.heroDatas;
		GameNetBase.getNet<ServerWarNet>().OnFight(mCityData.id, mTeamData.teamId, (erlType) => 
		{
			// A string reply is a status. "occupy" and "city_friendly_fire" each show their own
			// tip, close the parent and send the team-change and occupy events. "mainCity" only
			// shows a tip, and other strings do nothing.
			if(erlType is ErlString)
			{
				string picCode = erlType.getValueString();
				if(picCode.Equals("occupy")) 
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips1"));
					if(ParentView) ParentView.Close();
					GlobalEvent.dispatch(eEventName.ServerWarCityTeamChange);
					GlobalEvent.dispatch(eEventName.ServerWarCityOccupy ,mCityData.id , mModel.hordeTypeInt.ToString() ,"occupy");
				}
				else if(picCode.Equals("mainCity"))
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips30"));
				}
				else if(picCode.Equals("city_friendly_fire"))
				{
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_52"));
					if(ParentView) ParentView.Close();
					GlobalEvent.dispatch(eEventName.ServerWarCityTeamChange);
					GlobalEvent.dispatch(eEventName.ServerWarCityOccupy ,mCityData.id , mModel.hordeTypeInt.ToString() ,"occupy");
				}
			}
			else if(erlType is ErlArray)
			{
 				// An array reply carries fight data: a callback that sends ServerWarClose is
 				// registered first, then scene loading starts with that level config and the
 				// array.
 				SceneLoadingModel.inst.OnSetLoadingCallBack(()=>
 				{
 					GlobalEvent.dispatch(eEventName.ServerWarClose);
 				});
 				SceneLoadingController.dispatch(eEventName.SceneLoading,GameConfig.get<LevelConfig>("940717"),erlType as ErlArray); 
			}
			
			mModel.IsInFight = false;
		});
	}
	
	void OnClickGuard(GameObject go)
	{
		// A team already stationed in this city cannot move there again.
		if(mCityData.id.Equals(mTeamData.cityId))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_34"));
			return;
		}

		// A non-empty message from CheckMyCanGuard blocks the move and is shown as the tip.
		string msg = mModel.CheckMyCanGuard(mCityData);

		if(!string.IsNullOrEmpty(msg))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, msg);
			return;
		}

		// Passed to the network call as its completion callback, this updates local data. The
		// team's user entry is taken from its old city and added to the target, then the team's
		// cityId changes. The old city must be looked up before that change.
		CallBack call = () =>
		{
			ServerWarCityData old = mModel.GetCity(mTeamData.cityId);
			ServerWarUser remove = old.RemoveMyTeam(mTeamData.teamId);
			mCityData.AddToUser(remove);
			mTeamData.cityId = mCityData.id;

			GlobalEvent.dispatch(eEventName.ServerWarMyTeamHpChange , mTeamData.teamId);
			// cityId has already been reassigned, so this event carries the target city's id.
			GlobalEvent.dispatch(eEventName.ServerWarUpdateAllCityTeamMsg , mTeamData.cityId);
			GlobalEvent.dispatch(eEventName.ServerWarCityTeamChange ,mCityData.id , true,mTeamData.teamId);
			if(ParentView) ParentView.Close();
		};
		
		// The player's own main city uses MoveToMainCity with the team's current city id; every
		// other case uses MoveTo with the target city id.
		if(mModel.IsMainCity(mCityData) && mModel.CheckIsMyCity(mCityData))
		{
			GameNetBase.getNet<ServerWarNet>().MoveToMainCity(mTeamData.cityId ,mTeamData.teamId ,call);
		}
		else
		{
			GameNetBase.getNet<ServerWarNet>().MoveTo(mCityData.id , mTeamData.teamId , call);
		}
	}
}
