/*
 * Drives the pop-up detail panel for one guild-fight city. SetData looks the city up in
 * GuildFightModel.inst.AllCityDataDic and fills the labels, city art, yield rate, bonus icon and a
 * scrolling list of the players stationed there. The single action button either attacks or
 * guards: attack when the city's owner is not the player's own guild, guard when it is. After its
 * checks pass, the button opens the team selection view. Update refreshes the button state and the
 * bonus countdown about every 0.9 seconds. A city-occupied event refetches the city and redraws
 * the owner, the player list and the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildFightCityDetailView:BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUILabel mGuardTittle;
	private FUILabel mPointDes;
	private FUILabel mPointRate;
	private FUILabel mGuardDers;
	private FUILabel mGuardCount;
	private FUILabel mArmyNameDes;
	private FUILabel mArmyName;
	private FUILabel mStateDes;
	private FUILabel mState;
	private FUITexture mBuffIcon;
	private FUIButton mBuffBtn;
	private FUITexture mCityBg;
	private FUITexture mCityIcon;
	private GameObject mPlayerItem;
	private FUIScrollView mScroll;
	private FUIButton mAttackBtn;
	private FUILabel mAttackLabel;
	private FUIButton mCloseBtn;
	private FUIButton mHelpBtn;
	private FUILabel mTips;
	private GameObject mBuffTipsObj;
	private FUILabel mBuffTipsName;
	private FUILabel mBuffTipsHoldTime;
	private FUILabel mBuffTipsLeftTime;
	private FUILabel mBuffTipsDesc;

	/// <summary>
	/// mData and mPlayerData are set only by SetData, and Update and the handlers read them without
	/// null checks, so SetData must run before they do.
	/// </summary>
	private GuildFightModel mModel;
	private GfCityData mData;
	private List<GfCityPlayerInfo> mPlayerData;
	/// <summary>
	/// mIsAttack is set in InitPlayerInfo and picks the button mode (true attack, false guard).
	/// mIsNotInFight is true while the configured daily window is active and blocks both actions.
	/// </summary>
	private bool mIsAttack = false;
	private bool mIsNotInFight = false;
	/// <summary>
	/// Seconds gathered since the last periodic refresh in Update.
	/// </summary>
	private float mTime = 0;

	/// <summary>
	/// Read once with key "1"; its startTime and endTime are compared against
	/// STime.getNowDateTotalSeconds() in SetAttackBtnState.
	/// </summary>
	private GuildFightConfig mGFConfig;

	protected override void Awake ()
	{
		base.Awake ();

		// Every lookup below is relative to Content. If a node path does not match the prefab,
		// Find returns null and the following GetComponent throws.
		mContent = transform.Find ("Content");
		mTittle = mContent.Find ("tittleBg/tittle").GetComponent<FUILabel> ();
		mPointDes = mContent.Find ("tittle/pointDes").GetComponent<FUILabel> ();
		mPointRate = mContent.Find ("tittle/pointDes/pointRate").GetComponent<FUILabel> ();
		mGuardTittle = mContent.Find ("guardTeam").GetComponent<FUILabel> ();
		mGuardDers = mContent.Find ("tittle/guardDes").GetComponent<FUILabel> ();
		mGuardCount = mContent.Find ("tittle/guardDes/count").GetComponent<FUILabel> ();
		mArmyNameDes = mContent.Find ("tittle/army").GetComponent<FUILabel> ();
		mArmyName = mContent.Find ("tittle/army/name").GetComponent<FUILabel> ();
		mStateDes = mContent.Find ("tittle/stateDes").GetComponent<FUILabel> ();
		mState = mContent.Find ("tittle/stateDes/state").GetComponent<FUILabel> ();
		mBuffIcon = mContent.Find ("tittle/stateDes/icon").GetComponent<FUITexture> ();
		// The bonus icon doubles as a press button; pressing and releasing it shows and hides the
		// tip panel in OnBuffPress.
		mBuffBtn = mBuffIcon.GetComponent<FUIButton> ();
		mCityBg = mContent.Find ("cityBg").GetComponent<FUITexture> ();
		mCityIcon = mContent.Find ("cityBg/icon").GetComponent<FUITexture> ();
		// Template row that is cloned for each listed player; InitOneItem switches each clone on.
		mPlayerItem = mContent.Find ("item").gameObject;
		mScroll = mContent.Find ("scrollRoot/scroll").GetComponent<FUIScrollView> ();
		mAttackBtn = mContent.Find ("attackBtn").GetComponent<FUIButton> ();
		mAttackLabel = mContent.Find ("attackBtn/Label").GetComponent<FUILabel> ();
		mCloseBtn = mContent.Find ("closeBtn").GetComponent<FUIButton> ();
		mHelpBtn = mContent.Find ("helpBtn").GetComponent<FUIButton> ();
		mTips = mContent.Find ("tips").GetComponent<FUILabel> ();
		mBuffTipsObj = mContent.Find ("buffTips").gameObject;
		mBuffTipsName = mContent.Find ("buffTips/buffName").GetComponent<FUILabel> ();
		mBuffTipsHoldTime = mContent.Find ("buffTips/holdTime").GetComponent<FUILabel> ();
		mBuffTipsLeftTime = mContent.Find ("buffTips/leftTime").GetComponent<FUILabel> ();
		mBuffTipsDesc = mContent.Find ("buffTips/tips").GetComponent<FUILabel> ();

		mModel = GuildFightModel.inst;
		mGFConfig = GameConfig.get<GuildFightConfig>("1");
	}

	protected override void Start ()
	{
		base.Start ();

		mAttackBtn.OnClickCallback = OnAttackClick;
		mHelpBtn.OnClickCallback = OnHelpClick;
		mCloseBtn.OnClickCallback = OnCloseClick;
		mBuffBtn.onPressCallBack = OnBuffPress;

		// The scroll view asks for rows by index: Init creates a new row and UpdateItem refills a
		// recycled one.
		mScroll.AddEvent (eFUIScrollViewEvent.Init, OnInitItem);
		mScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
		// The event payload is the city id followed by the new owner's army name.
		AddEventListenerTarget(GlobalEvent.inst,eEventName.GuildFightCityOccupy,OnCityOccupy);
	}

	protected override void Update ()
	{
		base.Update ();
		// Adds up frame time so the button and countdown refresh about once per 0.9 seconds
		// instead of every frame; resetting to 0 drops the overshoot.
		mTime += Time.deltaTime;
		if(mTime>=0.9f)
		{
			mTime = 0;
			SetAttackBtnState();
			SetBuffLeftTime();
		}
	}

	public void SetData(string cityId)
	{
		// Unknown city ids are ignored, so the previous data and display stay as they were.
		if(!mModel.AllCityDataDic.ContainsKey(cityId))
			return;

		mData = mModel.AllCityDataDic[cityId];
		mPlayerData = mData.playerList;
		InitData ();
	}

	private void InitData()
	{
		// Unity overloads == so that a destroyed component compares equal to null; this stops work
		// on a view that has already been destroyed.
		if (this == null)
			return;
		InitLabel ();
		InitPlayerInfo ();
		SetAttackBtnState();
	}

	private void InitLabel()
	{
		mPointDes.setText (Lang.get ("GuildFight_cityDetailPoint"));
		mGuardDers.setText (Lang.get ("GuildFight_cityDetailGuard"));
		mArmyNameDes.setText (Lang.get ("GuildFight_cityDetailBelong"));
		mStateDes.setText (Lang.get ("GuildFight_cityDetailState"));
		mGuardTittle.setText (Lang.get ("GuildFight_cityDetailPlayerName"));

		mCityBg.load ("GuildFightView/detailBg", null, true);

		// After loading, the icon is rescaled to a fixed height of 193 with its aspect kept: a
		// native 200x100 texture becomes 386x193.
		mCityIcon.load (mData.baseConfig.detailIcon, () => {
			if (mCityIcon != null) {
				mCityIcon.MakePixelPerfect ();
				float high = 193;
				float width = (high * mCityIcon.width) / mCityIcon.height;
				mCityIcon.width = (int)width;
				mCityIcon.height = (int)high;
			}
		}, true);
	}

	private void InitPlayerInfo()
	{
		// An empty army name means the city has no owner, so the placeholder text is shown
		// instead.
		if (string.IsNullOrEmpty (mData.armyName))
			mArmyName.setText (Lang.get ("GuildFight_cityDetailTips1"));
		else
			mArmyName.setText (mData.armyName);
		mTittle.setText (mData.baseConfig.name);

		mGuardCount.setText (Lang.get ("GuildFight_cityDetailGuardCount",mPlayerData.Count.ToString()));

		// If the owner is the player's guild, the button switches to guard mode; any other owner,
		// including none, makes it an attack button.
		if (mData.armyId == SociatySystemModel.s_instance.m_sociatyID) {
			mAttackLabel.setText (Lang.get ("GuildFight_cityDetailGuardLabel"));
			mIsAttack =  false;
		} else {
			mAttackLabel.setText (Lang.get ("GuildFight_cityDetailAttack"));
			mIsAttack =  true;
		}

		SetPoint ();
		// Rows are cleared and then rebuilt from the current player count.
		mScroll.cleanAll ();
		mScroll.reLoad (mPlayerData.Count);
	}

	/// <summary>
	/// Fills the yield line and the bonus icon from the city's StrongholdsConfig and the first
	/// entry of mData.buffs. The rate passes produceCount and produceTime/60, so produceCount 10
	/// with produceTime 300 reads as 10 per 5. An expired first bonus clears the whole list and
	/// restores the plain rate. If the bonus config is missing, the method returns with the icon
	/// hidden and both labels unchanged.
	/// </summary>
	private void SetPoint()
	{
		StrongholdsConfig sc = GameConfig.get<StrongholdsConfig> (mData.cityId);
		if (sc == null)
			return;
		// The icon is hidden first so that every early return leaves no stale bonus icon.
		mBuffIcon.gameObject.SetActive (false);
		if(mData.buffs.Count == 0)
		{
			mPointRate.setText (Lang.get ("GuildFight_pointRateTip",sc.produceCount.ToString(),(sc.produceTime / 60).ToString()));
			mState.setText (Lang.get ("GuildFight_cityDetailTips1"));
		}
		else
		{
			GFBuffInfo gfbuff = mData.buffs[0];
			if(gfbuff.endTime <= STime.getNowUnixTime())
			{
				mPointRate.setText (Lang.get ("GuildFight_pointRateTip",sc.produceCount.ToString(),(sc.produceTime / 60).ToString()));
				mState.setText (Lang.get ("GuildFight_cityDetailTips1"));
				mData.buffs.Clear();
				return;
			}

			string id = gfbuff.id;
			GFBuffConfig cfg = GameConfig.get<GFBuffConfig> (id);
			if (cfg == null)
				return;
			// addType 0 multiplies the yield: produceCount 10 with addValue 2 shows 20. Any other
			// type leaves the rate unchanged and only shows the icon.
			if(cfg.addType == 0)
			{
				mPointRate.setText (Lang.get ("GuildFight_pointRateTip",(sc.produceCount * cfg.addValue).ToString(),(sc.produceTime / 60).ToString()));
			}
			else
			{
				mPointRate.setText (Lang.get ("GuildFight_pointRateTip",sc.produceCount.ToString(),(sc.produceTime / 60).ToString()));
			}
			// While a bonus is active this method leaves mState alone; SetBuffLeftTime writes the
			// countdown into it on the next refresh.
			mBuffIcon.gameObject.SetActive(true);
			mBuffIcon.load (cfg.icon, null, true);
		}

	}

	/// <summary>
	/// Creates the row for a new index and stores it in the scroll's nodeList. An index past the
	/// player list is logged and skipped.
	/// </summary>
	private void OnInitItem(params object[] args)
	{
		int index = (int)args[0];
		if(index >= mPlayerData.Count)
		{
			Log.error("item错误");
			return;
		}
		GfCityPlayerInfo data = mPlayerData[index];
		GameObject go = InitOneItem(data,null);
		mScroll.nodeList[index] = go;
	}

	private void OnUpdateItem(params object[] args)
	{
		int index = (int)args[0];
		if(index >= mPlayerData.Count)
		{
			Log.error("item错误");
			return;
		}
		GfCityPlayerInfo data = mPlayerData[index];
		// The recycled row arrives as args[1] and is refilled in place.
		GameObject go = args[1] as GameObject;
		InitOneItem(data,go);
	}

	/// <summary>
	/// Builds or refills one player row; when obj is null, a fresh copy of the template is added
	/// under the scroll. The click handler is replaced on every call, so a recycled row always
	/// opens the player it currently shows.
	/// </summary>
	private GameObject InitOneItem(GfCityPlayerInfo data,GameObject obj)
	{
		if (obj == null)
			obj = NGUITools.AddChild (mScroll.gameObject, mPlayerItem);
		obj.SetActive (true);

		Transform transform = obj.transform;
		transform.Find ("iconBg/icon").GetComponent<FUITexture> ().load (data.iconId, null, true);
		transform.Find ("name").GetComponent<FUILabel> ().setText (data.name);
		transform.Find ("lvBg/lv").GetComponent<FUILabel> ().setText (data.lv.ToString());
		transform.Find ("fight").GetComponent<FUILabel> ().setText (Lang.get("GuildFight_cityDetailPlayerFight")+data.fight.ToString());
		FUIButton button = transform.GetComponent<FUIButton> ();
		button.OnClickCallback = (go) => {
			// An empty uid needs no server call: the entry itself is stored in the model and the
			// player view opens at once.
			if(string.IsNullOrEmpty(data.uid))
			{
				//显示机器人的阵容
				GuildFightModel.inst.CityPlayerInfo = data;
				GuildFightCityPlayerlView view = RootView.GetWidgets<GuildFightCityPlayerlView>(RootView.ViewInfo.DicGet("GuildFightCityPlayerlView"),RootView.transform);
				view.SetData(mData.cityId,data.uid);
			}
			else
			{
				//另外玩家
				GameNetBase.getNet<GuildFightNet>().OnGetRivalInfo(mData.cityId,data.uid,data.teamId,
				                                                    ()=>{
					GuildFightCityPlayerlView view = RootView.GetWidgets<GuildFightCityPlayerlView>(RootView.ViewInfo.DicGet("GuildFightCityPlayerlView"),RootView.transform);
					view.SetData(mData.cityId,data.uid);
				});
			}
		};
		return obj;
	}

	private void OnAttackClick(GameObject go)
	{
		//队伍攻城or守城
		if(mIsAttack)
		{
			TeamAttack();
		}
		else
		{
			GuardTeam();
		}
	}

	private void OnHelpClick(GameObject go)
	{
		CommonRuleWidget widgets = RootView.GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), RootView.transform);
		widgets.SetData(Lang.get("GuildFight_ruleTittle2"), GameConfig.getConfig<GFRuleCityConfig>());
	}

	/// <summary>
	/// Shows the bonus tip while the icon is held and hides it on release. The hold time is the
	/// config's endTime divided by 60. The left time is the bonus end minus now, formatted as
	/// h:m:s.
	/// </summary>
	private void OnBuffPress(GameObject go,bool b)
	{
		if(!b)
		{
			mBuffTipsObj.SetActive(false);
		}
		else
		{
			// With no bonus there is nothing to show, and the panel stays hidden.
			if(mData.buffs.Count == 0)
				return;
			GFBuffInfo gfbuff = mData.buffs[0];
			string id = gfbuff.id;
			GFBuffConfig cfg = GameConfig.get<GFBuffConfig> (id);
			mBuffTipsName.setText (Lang.get ("GuildFight_cityBuffTip1")+cfg.name);
			mBuffTipsHoldTime.setText (Lang.get ("GuildFight_cityBuffTip2",(cfg.endTime/60).ToString()));
			string str = Utils.SecondFormatTohhmmss (gfbuff.endTime - STime.getNowUnixTime(), "h:m:s");
			mBuffTipsLeftTime.setText (Lang.get ("GuildFight_cityBuffTip3")+str);
			mBuffTipsDesc.setText (Lang.get ("GuildFight_cityBuffTip4"));
			mBuffTipsObj.SetActive(true);
		}
	}

	private void SetBuffLeftTime()
	{
		// A bonus removed elsewhere (the city tile's expiry timer) is dropped through SetPoint,
		// which restores the plain yield and state and hides the icon; this runs only on the
		// transition from visible to hidden, not on every tick.
		if(mData.buffs.Count == 0)
		{
			if(mBuffIcon.gameObject.activeInHierarchy)
				SetPoint ();
		}
		else
		{
			GFBuffInfo gfbuff = mData.buffs[0];
			if(gfbuff.endTime <= STime.getNowUnixTime())
			{
				SetPoint ();
				return;
			}
			string str = Utils.SecondFormatTohhmmss (gfbuff.endTime - STime.getNowUnixTime(), "h:m:s");
			if(mBuffTipsObj.activeInHierarchy)
				mBuffTipsLeftTime.setText (Lang.get ("GuildFight_cityBuffTip3")+str);
			// Shows the remaining time in brackets in the state line; once endTime passes the
			// bonus is dropped through SetPoint instead.
			mState.setText ("("+str+")");
		}
	}

	private void OnCloseClick(GameObject go)
	{
		this.Close ();
	}

	/// <summary>
	/// 队伍出征
	/// </summary>
	private void TeamAttack()
	{
		// Checks run in order: the active daily window, the attack cooldown, then
		// CheckCityIsNeighbour for a city owned by another guild. Only when all of them pass does
		// the team selection open in attack mode. The cooldown return is silent because the tip
		// line already shows the time left.
		long nowTime = STime.getNowUnixTime();
		if (mIsNotInFight)
			return;

		if(mData.attackCd > nowTime)
		{
			return;
		}

		if(mData.armyId != SociatySystemModel.s_instance.m_sociatyID)
		{
			if(!mModel.CheckCityIsNeighbour(mData.cityId))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("GuildFight_hadGuardTip3"));
				return;
			}
		}

		GuildFightSelectTeamView view = RootView.GetWidgets<GuildFightSelectTeamView>(RootView.ViewInfo.DicGet("GuildFightSelectTeamView"),RootView.transform);
		view.SetData(true, mData.cityId, this);
	}

	/// <summary>
	/// 队伍进场守城
	/// </summary>
	private void GuardTeam()
	{
		// Gated like TeamAttack, but with the guard cooldown. For cities whose config type is not
		// 1, a team already placed there gets a tip instead of the selection view.
		long nowTime = STime.getNowUnixTime();
		if (mIsNotInFight)
			return;

		if(mData.guardCd > nowTime)
		{
			return;
		}

		if(mData.baseConfig.type != 1 && mModel.CheckMyTeamIsInCity(mData.cityId))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("GuildFight_hadGuardTip1"));
		}
		else
		{
			GuildFightSelectTeamView view = RootView.GetWidgets<GuildFightSelectTeamView>(RootView.ViewInfo.DicGet("GuildFightSelectTeamView"),RootView.transform);
			view.SetData(false, mData.cityId, this);
		}
	}

	/// <summary>
	/// Sets the tip text and grey state of the action button from the daily window and the cooldown
	/// of the current mode. Outside the window, the remaining cooldown is shown: attackCd 1000 at
	/// now 940 shows 60 seconds left as h:m:s. A finished cooldown clears the tip and re-enables
	/// the button.
	/// </summary>
	public void SetAttackBtnState()
	{
		long nowTime = STime.getNowUnixTime ();
		long time = STime.getNowDateTotalSeconds ();
		if (mIsAttack) {
			if (mGFConfig.startTime <= time && mGFConfig.endTime > time) {
				// The flag makes this block run only on entry into the window, so the label is not
				// rewritten on every tick and mIsNotInFight stays true through the early return.
				if (!mIsNotInFight) {
					mIsNotInFight = true;
					mTips.setText (Lang.get ("GuildFight_cityDetailNotFight"));
					SetBtnGrey(mAttackBtn,true);
				}
				return;
			} else {
				
				if (mData.attackCd > nowTime) {
					double cd = (mData.attackCd - nowTime);
					string timestr = Utils.SecondFormatTohhmmss (cd, "h:m:s");
					mTips.setText (Lang.get ("GuildFight_teamGuardTip1",timestr));
					SetBtnGrey(mAttackBtn,true);
				} else {
					mTips.setText ("");
					SetBtnGrey(mAttackBtn,false);
				}
			}
		} else {
			if (mGFConfig.startTime <= time && mGFConfig.endTime > time) {
				if (!mIsNotInFight) {
					mIsNotInFight = true;
					mTips.setText (Lang.get ("GuildFight_cityDetailNotFight"));
					SetBtnGrey(mAttackBtn,true);
				}
				return;
			} else {
				if (mData.guardCd > nowTime) {
					double cd = (mData.guardCd - nowTime);
					string timestr = Utils.SecondFormatTohhmmss (cd, "h:m:s");
					mTips.setText (Lang.get ("GuildFight_teamGuardTip2",timestr));
					SetBtnGrey(mAttackBtn,true);
				} else {
					mTips.setText ("");
					SetBtnGrey(mAttackBtn,false);
				}
			}
		}
		// This is reached only outside the window, so the next entry into it shows the tip again.
		mIsNotInFight = false;
	}


	/// <summary>
	/// Treats btn.enabled as the current state and changes colours only on a real switch, so the
	/// repeated calls from Update cost little. Grey means a black tint plus a disabled button.
	/// </summary>
	private void SetBtnGrey(FUIButton btn,bool isgrey)
	{
		if (isgrey && btn.enabled) {
			btn.defaultColor = Color.black;
			btn.disabledColor = Color.black;
			btn.GetComponent<UISprite>().color = Color.black;
			btn.enabled = false;
		}else if(!isgrey && !btn.enabled){
			btn.defaultColor = Color.white;
			btn.disabledColor = Color.white;
			btn.GetComponent<UISprite>().color = Color.white;
			btn.enabled = true;
		}
	}

	/// <summary>
	/// For this view's city, the city info is refetched before the owner, the list and the button
	/// are redrawn. The tip appears when the new owner's name differs from the player's guild name.
	/// </summary>
	private void OnCityOccupy(params object[] args)
	{
		if (args == null || args.Length == 0)
			return;
		string cityId = args [0] as string;
		string armyName = args [1] as string;
		if(cityId == mData.cityId)
		{
			GameNetBase.getNet<GuildFightNet>().OnGetCityInfo(mData.cityId,()=>{
				InitPlayerInfo();
				SetAttackBtnState();
			});
		}
		if(cityId == mData.cityId && SociatySystemModel.s_instance.m_sociatyName != armyName)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("GuildFight_cityIsOccupy"));
		}
	}
}
