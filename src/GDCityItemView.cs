/*
 * Displays one city on a guild fight map: its icon, the owner's flag and server, a garrison count,
 * the player's own teams there, the first active buff and a support control. Awake finds child
 * widgets by path and subscribes to global events. SetData stores a GDCityData and calls InitData,
 * which fills each part in turn. Cities whose config type is 1 are handled apart: they show the
 * owning army's name, show the garrison count only to that army, and offer support. Support state
 * refreshes on GDUpdateSupportState and GDAddWatching, and the button is hidden on GDFightIsOver.
 */
using System;
using UnityEngine;

public class GDCityItemView : BaseViewWidgets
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
    private FUILabel mServer;
    private FUIButton mSelfBtn;
    private GuildDefinitelyModel mModel;
    private GDCityData mData;
    private string mMyArmyId;
    /// <summary>
    /// Guards against adding the GDAddWatching listener again when SetData is called more than
    /// once.
    /// </summary>
    private bool mIsAddSupportEvent = false;
    /// <summary>
    /// Becomes true after the first buff expiry timer is scheduled, so SetBuff schedules at most
    /// one timer.
    /// </summary>
    private bool mIsInitBuff = false;
    private Transform mSupportRoot;
    private FUIButton mSupportBtn;
    private FUILabel mSupportCountLab;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mIcon = gameObject.GetComponent<FUITexture>();
        mFlag = mTrans.Find("flag").GetComponent<FUITexture>();
        mBuffIcon = mTrans.Find("bufficon").GetComponent<FUITexture>();
        mResCount = mTrans.Find("bufficon/count").GetComponent<FUILabel>();
        mTeamCountRoot = mTrans.Find("teamCount").gameObject;
        mTeamCount = mTrans.Find("teamCount/count").GetComponent<FUILabel>();
        mArmyName = mTrans.Find("name").GetComponent<FUILabel>();
        mRoleItem = mTrans.Find("role").gameObject;
        mRoleGrid = mTrans.Find("grid").GetComponent<UIGrid>();
        mServer = mTrans.Find("server").GetComponent<FUILabel>();
        mSelfBtn = gameObject.GetComponent<FUIButton>();
        mModel = GuildDefinitelyModel.inst;

        // Read once here. InitData compares against this copy, while SetMyTeam reads m_sociatyID
        // again on each call.
        mMyArmyId = SociatySystemModel.s_instance.m_sociatyID;

        mSupportRoot = mTrans.Find("Support");
        // The Support child is optional; without it the support button and label stay null. Start
        // and SetSupportMessage touch them only when this root exists.
        if (mSupportRoot != null)
        {
            mSupportBtn = this.find<FUIButton>(mSupportRoot, "Btn");
            mSupportCountLab = this.find<FUILabel>(mSupportRoot, "Label");
        }
        // Removed again in OnDestroy.
        GlobalEvent.add(eEventName.GDUpdateSupportState, onSetSupportMessage);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GDFightIsOver, OnFightGameOver);
    }

    protected override void Start()
    {
        base.Start();
        // Assigned in Start, after Awake has located both buttons.
        mSelfBtn.OnClickCallback = OnSelfClick;
        if (mSupportRoot != null)
            mSupportBtn.OnClickCallback = OnClickSupport;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.GDUpdateSupportState, onSetSupportMessage);
    }

    public void SetData(GDCityData data)
    {
        mData = data;
        InitData();
        // Only the first SetData call for a type-1 city adds the listener; later calls skip it
        // through mIsAddSupportEvent.
        if (mData.baseConfig.type == 1 && mIsAddSupportEvent == false)
        {
            mIsAddSupportEvent = true;
            AddEventListenerTarget(GlobalEvent.inst, eEventName.GDAddWatching, OnAddWatching);
        }

    }

    private void InitData()
    {
        // The icon loads only while no texture is set, so calling InitData again, as OnSelfClick
        // does, does not reload it.
        if (null == mIcon.mainTexture)
        {
            mIcon.load(mData.baseConfig.icon);
        }
        if (string.IsNullOrEmpty(mData.armyId))
            mFlag.gameObject.SetActive(false);
        else
        {
            mFlag.gameObject.SetActive(true);
            mFlag.load(mModel.GetArmyFlag(mData.armyId));
        }
        // && binds tighter than ||, so this reads (type 1 and owned by my army) or any other type.
        // A type-1 city held by another army hides the count; a type-2 city always shows it.
        if (mData.baseConfig.type == 1 && mData.armyId == mMyArmyId || mData.baseConfig.type != 1)
        {
            mTeamCountRoot.SetActive(true);
            mTeamCount.setText(mData.garrisonCount.ToString());
        }
        else
            mTeamCountRoot.SetActive(false);
        if (mData.baseConfig.type == 1)
        {
            // An empty army name shows the localized no-army text and clears the server label.
            if (string.IsNullOrEmpty(mData.armyName))
            {
                mArmyName.setText(Lang.get("GuildFight_noArmyFight"));
                mServer.setText("");
            }
            else
            {
                mArmyName.setText(mData.armyName);
                string server = mModel.GetArmyServer(mData.armyId);
                mServer.setText(server);
            }
        }
        else
            mArmyName.setText(mData.baseConfig.name);
        SetMyTeam();
        SetBuff();
        SetSupportMessage();
    }

    private void SetMyTeam()
    {
        // Old rows are cleared first so repeated calls do not stack duplicates; if my army does
        // not own the city, the grid stays empty.
        Utils.clearChild(mRoleGrid.transform);
        if (!string.IsNullOrEmpty(mData.armyId) && mData.armyId.Equals(SociatySystemModel.s_instance.m_sociatyID))
        {
            int curTime = mModel.MyTeamDataList.Count;
            for (int i = 0; i < curTime; i++)
            {
                GfMyTeamData data = mModel.MyTeamDataList[i];
                // A team is listed if it is stationed in this city, or if all its members are dead
                // and this city is the player's birth city. Example: a wiped-out team in city B,
                // birth city A, is listed under A in black.
                if (data.cityId == mData.cityId || (data.cityId != mData.cityId) && mModel.MyTeamDataList[i].isAllDie && mData.cityId == mModel.GetMyBirthCityId())
                {
                    Transform go = NGUITools.AddChild(mRoleGrid.gameObject, mRoleItem).transform;
                    go.gameObject.SetActive(true);

                    FUITexture heroeIcon = go.Find("icon").GetComponent<FUITexture>();
                    // Only the first hero's head is shown; a team with no heroes keeps the
                    // template's icon.
                    if (data.heros.Count > 0)
                    {
                        RoleConfig rConfig = GameConfig.get<RoleConfig>(data.heros[0]);
                        if (rConfig != null)
                            heroeIcon.load(RoleSkinModel.inst.GetRoleHeadPath(rConfig));
                    }
                    if (data.isAllDie)
                    {
                        // Both the icon and the row's frame sprite are tinted black for an
                        // all-dead team.
                        heroeIcon.color = Color.black;
                        go.GetComponent<UISprite>().color = Color.black;
                    }
                }
            }
            mRoleGrid.Reposition();
        }
    }

    private void SetBuff()
    {
        if (mData.buffs.Count > 0)
        {
            GFBuffInfo info = mData.buffs[0];
            // An expired first buff is dropped and the rest are checked again, so the icon shows
            // the first active buff or is hidden when none remain.
            if (info.endTime <= STime.getNowUnixTime())
            {
                mData.buffs.RemoveAt(0);
                SetBuff();
                return;
            }
            string buffID = info.id;
            GDBuffConfig buffConfig = GameConfig.get<GDBuffConfig>(buffID);
            // An unknown buff id returns at once and leaves the icon's current visibility
            // unchanged.
            if (buffConfig == null)
                return;
            mBuffIcon.gameObject.SetActive(true);
            mBuffIcon.load(buffConfig.icon);

            if (mIsInitBuff == false)
            {
                // The delay is the time left on the first active buff. Example: endTime 1000, now
                // 940, so SetBuff runs again after 60 in the units of getNowUnixTime.
                long curTime = STime.getNowUnixTime();
                // SetBuff drops the expired buffs only, so later active buffs stay.
                if (info.endTime > curTime)
                    DelayRun((info.endTime - curTime), SetBuff);
                // After this no further timer is set; later expiries are applied only when SetBuff
                // runs again, for example through InitData.
                mIsInitBuff = true;
            }
        }
        else
        {
            mBuffIcon.gameObject.SetActive(false);
        }
    }

    private void OnSelfClick(GameObject go)
    {
        // Runs once the city info request returns: it opens the detail view for this city and then
        // redraws this item.
        CallBack CB = () =>
        {
            RootView.GetWidgets<GDCityDetailView>("GuildFightCommon/GuildFightCityDetailView", (GDCityDetailView view) =>
            {
                view.SetData(mData.cityId);
                InitData();
            }, RootView.transform, false);
        };
        // The selected city is stored in the model before the request is sent.
        mModel.CurSelectCity = mData.cityId;
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetCityInfo(mData.cityId, CB);
    }

    private void SetSupportMessage()
    {
        if (mSupportRoot != null)
        {

            // The support panel appears only for type-1 cities that have an owning army.
            if (mData.baseConfig.type == 1 && !string.IsNullOrEmpty(mData.armyName))
            {
                mSupportRoot.gameObject.SetActive(true);
                SetSupportCount();
            }
            else
            {
                mSupportRoot.gameObject.SetActive(false);
            }
            // The button is set apart from the panel: it is hidden once FightEndTime has passed;
            // otherwise the model decides through CanSupportBy for the current battle.
            if (mModel.FightEndTime < STime.getNowUnixTime())
                mSupportBtn.gameObject.SetActive(false);
            else
                mSupportBtn.gameObject.SetActive(mModel.CanSupportBy(mModel.currentBattleSid));
        }
    }

    private void SetSupportCount()
    {
        mSupportCountLab.text = mModel.GetGuildSupportCountBy(mData.armyId).ToString();
    }

    /// <summary>
    /// True while a support request is pending; it blocks repeat clicks until the response arrives
    /// or CloseSupportBtnTime clears it.
    /// </summary>
    private bool mCanSupport = false;
    private void OnClickSupport(GameObject go)
    {
        if (mCanSupport == true)
            return;
        if (mData.baseConfig.type == 1 && !string.IsNullOrEmpty(mData.armyName) && mModel.CanSupportBy(mModel.currentBattleSid))
        {
            mCanSupport = true;
            // If no response comes, this timeout clears the pending flag; on success the callback
            // clears the flag and removes the timeout.
            SetTimeout.add(2, CloseSupportBtnTime);
            GameNetBase.getNet<GuildDefinitelyNet>().ForGuilds(mData.armyId, () =>
            {
                mCanSupport = false;
                if (SetTimeout.contains(CloseSupportBtnTime))
                    SetTimeout.remove(CloseSupportBtnTime);
                // On success, one support use is taken from the current battle, the give-awards
                // are shown, the count is redrawn, and GDUpdateSupportState makes every listening
                // city item refresh its support state.
                mModel.UseSupportCountBy(mModel.currentBattleSid, 1);
                CommonGetAwardView commAwardView = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["CommonGetAwardView"], RootView.transform);
                commAwardView.ShowAwards(mModel.GuildBaseConfig.giveAwards, null);
                SetSupportCount();
                GlobalEvent.dispatch(eEventName.GDUpdateSupportState);
            });
        }
    }

    private void CloseSupportBtnTime()
    {
        // The Unity object test skips the write once this component has been destroyed.
        if (this)
            mCanSupport = false;
    }

    private void onSetSupportMessage(params object[] args)
    {
        SetSupportMessage();
    }
    private void OnAddWatching(params object[] args)
    {
        SetSupportMessage();
    }
    private void OnFightGameOver(params object[] args)
    {
        // Only the button is hidden; the support count stays visible.
        if (mSupportBtn != null)
            mSupportBtn.gameObject.SetActive(false);
    }
}
