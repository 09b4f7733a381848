/*
 * Draws one city tile on the guild-fight map from a GfCityData: its icon, owner flag, garrison
 * count, name, the player's own teams placed there and the current bonus icon. SetData stores the
 * data and an AsyncCombiner handle that is finished when the tile icon loads, then redraws
 * everything. A bonus expiry timer redraws the bonus once its end time passes. Clicking the tile
 * fetches the city info, opens GuildFightCityDetailView for it and redraws the tile.
 */
using UnityEngine;

public class GuildFightCityItemView:BaseViewWidgets
{
	private Transform mTrans;
	private FUITexture mIcon;
	private FUITexture mFlag;
	private FUITexture mBuffIcon;
	private FUILabel mResCount;
	private GameObject mTeamCountRoot;
	private FUILabel mTeamCount;
	private FUILabel mArmyName;
	private GameObject mRoleItem;
	private UIGrid mRoleGrid;
	private FUIButton mSelfBtn;

	private GuildFightModel mModel;
	private GfCityData mData;
	private string mMyArmyId;
	/// <summary>
	/// May be null; it is finished only from the icon load callback in InitData.
	/// </summary>
	private AsyncCombiner.AsyncHandle mHandle;
	// End time of the bonus whose expiry timer is scheduled; long.MinValue until one is.
	private long mBuffEndTime = long.MinValue;

	protected override void Awake ()
	{
		base.Awake ();

		mTrans = transform;
		mIcon = gameObject.GetComponent<FUITexture>();
		mFlag = mTrans.Find ("flag").GetComponent<FUITexture> ();

		mBuffIcon = mTrans.Find ("bufficon").GetComponent<FUITexture> ();
		mResCount = mTrans.Find ("bufficon/count").GetComponent<FUILabel> ();
		mTeamCountRoot = mTrans.Find ("teamCount").gameObject;
		mTeamCount = mTrans.Find ("teamCount/count").GetComponent<FUILabel> ();
		mArmyName = mTrans.Find ("name").GetComponent<FUILabel> ();
		mRoleItem = mTrans.Find ("role").gameObject;
		mRoleGrid = mTrans.Find ("grid").GetComponent<UIGrid> ();
		mSelfBtn = gameObject.GetComponent<FUIButton> ();
		mModel = GuildFightModel.inst;

		mMyArmyId = SociatySystemModel.s_instance.m_sociatyID;
	}

	protected override void Start ()
	{
		base.Start ();
		mSelfBtn.OnClickCallback = OnSelfClick;
	}

	public void SetData(GfCityData data, AsyncCombiner.AsyncHandle handle)
	{
		mData = data;
		mHandle = handle;
		InitData ();
	}

	private void InitData()
	{
		// The icon loads only while the tile has no texture, so the handle is finished from this
		// callback only on that first load.
		if(mIcon.mainTexture == null)
		{
			mIcon.load (mData.baseConfig.icon, () => {
				if (mHandle != null)
					mHandle.Finish ();
			}, true);
		}
		if (string.IsNullOrEmpty (mData.armyId)) 
			mFlag.gameObject.SetActive (false);
		else {
			mFlag.gameObject.SetActive(true);
			mFlag.load (mModel.GetArmyFlag (mData.armyId), null, true);
		}
		// The garrison count shows for cities whose config type is not 1; for type 1 it shows only
		// when the player's own guild owns the city.
		if (mData.baseConfig.type != 1 || (mData.baseConfig.type == 1 && mData.armyId == mMyArmyId)) {
			mTeamCountRoot.SetActive(true);
			mTeamCount.setText (mData.garrisonCount.ToString());
		} else
			mTeamCountRoot.SetActive (false);
		if (mData.baseConfig.type == 1) {
			if (string.IsNullOrEmpty (mData.armyName)) {
				mArmyName.setText (Lang.get ("GuildFight_noArmyFight"));
			} else
				mArmyName.setText (mData.armyName);
		} else
			mArmyName.setText (mData.baseConfig.name);
		SetMyTeam ();
		SetBuff ();
	}

	private void SetMyTeam()
	{
		// The grid is rebuilt from scratch each time, so repeated InitData calls do not stack team
		// icons.
		Utils.clearChild (mRoleGrid.transform);
		int count = mModel.MyTeamDataList.Count;
		GfMyTeamData data;
		for (int i = 0; i < count; i++)
		{
			data = mModel.MyTeamDataList[i];
			// A team is drawn here if it sits in this city, or if all its heroes are dead and this
			// tile is the player's birth city.
			if(data.cityId == mData.cityId || (data.cityId != mData.cityId && mModel.MyTeamDataList[i].isAllDie && mData.cityId == mModel.GetMyBirthCityId()))
			{
				//同一城市的小队
				Transform tran = NGUITools.AddChild(mRoleGrid.gameObject, mRoleItem).transform;
				tran.gameObject.SetActive(true);
				FUITexture icon = tran.Find("icon").GetComponent<FUITexture>();
				// The first hero's role icon stands for the team; a team with no heroes keeps the
				// template icon.
				if(data.heros.Count > 0)
				{
					RoleConfig cfg = GameConfig.get<RoleConfig>(data.heros[0]);
					if(cfg != null)
						icon.load(cfg.icon, null, true);
				}
				if(data.isAllDie) {
					// 全部阵亡
					icon.color = Color.black;
					tran.GetComponent<UISprite>().color = Color.black;
				}
			}
		}
		mRoleGrid.Reposition ();
	}

	private void SetBuff()
	{
		// Expired bonuses at the front are removed one at a time through recursion until an active
		// one remains or the list is empty. End times 100, 200 and 500 at time 250 drop the first
		// two and show the third.
		if(mData.buffs.Count > 0)
		{
			GFBuffInfo gfbuff = mData.buffs[0];
			if(gfbuff.endTime <= STime.getNowUnixTime())
			{
				mData.buffs.RemoveAt(0);
				SetBuff();
				return;
			}
			
			string id = gfbuff.id;
			GFBuffConfig cfg = GameConfig.get<GFBuffConfig> (id);
			if (cfg == null)
				return;
			mBuffIcon.gameObject.SetActive(true);
			mBuffIcon.load (cfg.icon, null, true);

			// The expiry timer is scheduled once per bonus end time; a timer only clears the bonus
			// it was scheduled for.
			if(gfbuff.endTime != mBuffEndTime)
			{
				// The delay is the end time minus now, and a timer is scheduled only for a
				// positive delay. mBuffEndTime is updated either way, so the same end time is
				// never scheduled twice.
				long nowTime = STime.getNowUnixTime();
				long end = gfbuff.endTime;
				if(gfbuff.endTime > nowTime)
					DelayRun((gfbuff.endTime - nowTime),() => {
						// SetBuff drops the expired bonuses only, so later active bonuses stay.
						if(mData.buffs.Count == 0 || mData.buffs[0].endTime == end)
							SetBuff();
					});
				mBuffEndTime = end;
			}
		}
		else
		{
			mBuffIcon.gameObject.SetActive(false);
		}

	}

	private void OnSelfClick(GameObject go)
	{
		// A type 1 city owned by another guild only shows a tip; every other city opens the detail
		// view.
		if(mData.armyId != SociatySystemModel.s_instance.m_sociatyID && mData.baseConfig.type == 1)
		{
			//玩家城池
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("GuildFight_hadGuardTip2"));
		}
		else
		{
			CallBack handler = () => {
				GuildFightCityDetailView view = RootView.GetWidgets<GuildFightCityDetailView>(RootView.ViewInfo.DicGet("GuildFightCityDetailView"),RootView.transform);
				view.SetData(mData.cityId);
				InitData();
			};
			// CurSelectCity is set before the request. When the request calls back, the handler
			// opens the detail view for this city and redraws this tile.
			mModel.CurSelectCity = mData.cityId;
			GameNetBase.getNet<GuildFightNet>().OnGetCityInfo(mData.cityId,handler);
		}
	}

}
