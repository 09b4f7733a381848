/*
 * Shows a detail panel for one city in a guild fight: its title, point output, active buff, owning
 * army and server, and a scrolling list of guarding players, plus one action button that either
 * attacks or guards. SetData must run first: it pulls the city from GuildDefinitelyModel, after
 * which InitLabel, InitPlayerInfo and SetAttackBtnState fill the widgets. Update then refreshes
 * the button state and buff countdown about once a second. mIsAttack, set in InitPlayerInfo,
 * routes both the button label and the click between TeamAttack and GuardTeam. A GDCityOccupy
 * event closes the panel when another guild takes the shown city.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;
public class GDCityDetailView : BaseViewWidgets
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
    private FUILabel mServer;
    private FUILabel mServerName;
    private FUITexture mCityBg;
    private FUITexture mCityIcon;
    private GameObject mPlayerItem;
    private FUIScrollView mScroll;
    private FUIButton mAttackBtn;
    private FUILabel mAttackLabel;
    private FUIButton mCloseBtn;
    private FUIButton mHelpBtn;
    private FUILabel mTips;
    private FUILabel mCostTips;
    private UISprite mCostSpr;

    private GameObject mBuffTipsObj;
    private FUILabel mBuffTipsName;
    private FUILabel mBuffTipsHoldTime;
    private FUILabel mBuffTipsLeftTime;
    private FUILabel mBuffTipsDesc;

    private GuildDefinitelyModel mModel;
    GDCityData mData;
    private List<GfCityPlayerInfo> mPlayerData;
    private bool mIsAttack;
    private float mTime;
    GuildDefinitelyConfig mGFConfig;
    /// <summary>
    /// Set to true once the button is disabled because the current time of day falls inside the
    /// config's startTime–endTime window. TeamAttack and GuardTeam refuse to act while it is true,
    /// and SetAttackBtnState clears it on any refresh outside that window.
    /// </summary>
    private bool mIsNotInFight = false;

    /// <summary>
    /// Child paths are fixed relative to the "Content" node, so renaming or moving a node in the
    /// prefab makes the matching Find return null and the GetComponent call fail.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.mContent = base.transform.Find("Content");
        this.mTittle = this.mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        this.mPointDes = this.mContent.Find("tittle/pointDes").GetComponent<FUILabel>();
        this.mPointRate = this.mContent.Find("tittle/pointDes/pointRate").GetComponent<FUILabel>();
        this.mGuardTittle = this.mContent.Find("guardTeam").GetComponent<FUILabel>();
        this.mGuardDers = this.mContent.Find("tittle/guardDes").GetComponent<FUILabel>();
        this.mGuardCount = this.mContent.Find("tittle/guardDes/count").GetComponent<FUILabel>();
        this.mArmyNameDes = this.mContent.Find("tittle/army").GetComponent<FUILabel>();
        this.mArmyName = this.mContent.Find("tittle/army/name").GetComponent<FUILabel>();
        this.mStateDes = this.mContent.Find("tittle/stateDes").GetComponent<FUILabel>();
        this.mState = this.mContent.Find("tittle/stateDes/state").GetComponent<FUILabel>();
        this.mBuffIcon = this.mContent.Find("tittle/stateDes/icon").GetComponent<FUITexture>();
        this.mServer = this.mContent.Find("tittle/server").GetComponent<FUILabel>();
        this.mServerName = this.mContent.Find("tittle/server/name").GetComponent<FUILabel>();
        this.mBuffBtn = this.mBuffIcon.GetComponent<FUIButton>();

        this.mCityBg = mContent.Find("cityBg").GetComponent<FUITexture>();
        this.mCityIcon = mContent.Find("cityBg/icon").GetComponent<FUITexture>();

        this.mPlayerItem = this.mContent.Find("item").gameObject;
        this.mScroll = this.mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        this.mAttackBtn = this.mContent.Find("attackBtn").GetComponent<FUIButton>();
        this.mAttackLabel = this.mContent.Find("attackBtn/Label").GetComponent<FUILabel>();
        this.mCloseBtn = this.mContent.Find("closeBtn").GetComponent<FUIButton>();
        this.mHelpBtn = this.mContent.Find("helpBtn").GetComponent<FUIButton>();
        this.mTips = this.mContent.Find("tips").GetComponent<FUILabel>();

        this.mBuffTipsObj = this.mContent.Find("buffTips").gameObject;
        this.mBuffTipsName = this.mContent.Find("buffTips/buffName").GetComponent<FUILabel>();
        this.mBuffTipsHoldTime = this.mContent.Find("buffTips/holdTime").GetComponent<FUILabel>();
        this.mBuffTipsLeftTime = this.mContent.Find("buffTips/leftTime").GetComponent<FUILabel>();
        this.mBuffTipsDesc = this.mContent.Find("buffTips/tips").GetComponent<FUILabel>();

        this.mCostTips = this.mContent.Find("costTips").GetComponent<FUILabel>();
        this.mCostSpr = this.mCostTips.transform.Find("spr").GetComponent<UISprite>();

        this.mModel = GuildDefinitelyModel.inst;

        // A single config row keyed "1" supplies the daily window used by SetAttackBtnState.
        this.mGFConfig = GameConfig.get<GuildDefinitelyConfig>("1");
    }

    protected override void Start()
    {
        base.Start();
        this.mAttackBtn.OnClickCallback = this.OnAttackClick;
        this.mHelpBtn.OnClickCallback = OnHelpClick;
        this.mCloseBtn.OnClickCallback = this.OnCloseClick;
        // The buff icon reports press and release, so the tips popup is shown only while the icon
        // is held down.
        this.mBuffBtn.onPressCallBack = OnBuffPress;

        // The scroll view calls back by item index: Init builds a new node and UpdateItem refills
        // a node it hands back.
        this.mScroll.AddEvent(eFUIScrollViewEvent.Init, this.OnInitItem);
        this.mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, this.OnUpdateItem);

        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.GDCityOccupy, OnCityOccupy);
    }

    /// <summary>
    /// Refresh is throttled rather than run every frame: mTime collects frame time and, at 0.9 s or
    /// more, is reset to zero, dropping the remainder, before the button and buff countdown are
    /// redrawn.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        this.mTime += Time.deltaTime;
        if (this.mTime >= 0.9f)
        {
            this.mTime = 0;
            SetAttackBtnState();
            SetBuffLeftTime();
        }
    }

    /// <summary>
    /// Unknown city ids are ignored silently, so the view keeps whatever city it showed before. The
    /// player list is the model's own list, not a copy.
    /// </summary>
    public void SetData(string cityId)
    {
        if (!mModel.AllCityDataDic.ContainsKey(cityId)) return;
        this.mData = mModel.AllCityDataDic[cityId];
        this.mPlayerData = this.mData.playerList;
        this.InitData();
    }

    private void InitData()
    {
        this.InitLabel();
        this.InitPlayerInfo();
        this.SetAttackBtnState();
    }

    /// <summary>
    /// Only static captions and images are set here; the values beside them come from
    /// InitPlayerInfo and SetPoint.
    /// </summary>
    private void InitLabel()
    {
        this.mPointDes.setText(Lang.get("GuildFight_cityDetailPoint"));
        this.mGuardDers.setText(Lang.get("GuildFight_cityDetailGuard"));
        this.mArmyNameDes.setText(Lang.get("GuildFight_cityDetailBelong"));
        this.mStateDes.setText(Lang.get("GuildFight_cityDetailState"));
        this.mGuardTittle.setText(Lang.get("GuildFight_cityDetailPlayerName"));
        this.mServer.setText(Lang.get("GuildDefinitely_serverName"));

        mCityBg.load("GuildFightView/detailBg");
        // The icon is first sized to its native pixels, then scaled to a fixed height of 193 with
        // its aspect ratio kept. For example, a 100×50 image becomes 386×193, since 193 × 100 / 50
        // = 386. The null check covers the widget being gone by the time the load finishes.
        mCityIcon.load(mData.baseConfig.detailIcon, delegate () 
        {
            if (mCityIcon != null)
            {
                mCityIcon.MakePixelPerfect();
                float limitH = 193;
                float w = limitH * mCityIcon.width / mCityIcon.height;
                mCityIcon.width = (int)w;
                mCityIcon.height = (int)limitH;
            }
        });

    }

    /// <summary>
    /// With no army name, the owner label reuses the same text as the empty-buff state. The server
    /// row shows only when the city has an army id and the model returns a non-empty server name
    /// for it.
    /// </summary>
    private void InitPlayerInfo()
    {
        if (string.IsNullOrEmpty(this.mData.armyName)) this.mArmyName.setText(Lang.get("GuildFight_cityDetailTips1"));
        else this.mArmyName.setText(this.mData.armyName);
        if(string.IsNullOrEmpty(this.mData.armyId))
        {
            this.mServer.gameObject.SetActive(false);
        }
        else
        {
            string server = this.mModel.GetArmyServer(mData.armyId);
            if (string.IsNullOrEmpty(server)) this.mServer.gameObject.SetActive(false);
            else
            {
                this.mServer.gameObject.SetActive(true);
                this.mServerName.setText(server); 
            }
        }

        this.mTittle.setText(mData.baseConfig.name);
        this.mGuardCount.setText(Lang.get("GuildFight_cityDetailGuardCount", this.mPlayerData.Count.ToString()));
        // A city owned by the player's own guild turns the button into a guard action, with a
        // different label for the player's birth city. Any other owner, including none, makes it
        // an attack action.
        if (mData.armyId == SociatySystemModel.s_instance.m_sociatyID)
        {
            if (mData.cityId == mModel.GetMyBirthCityId()) this.mAttackLabel.setText(Lang.get("GuildFight_tips31"));
            else this.mAttackLabel.setText(Lang.get("GuildFight_cityDetailGuardLabel"));
            this.mIsAttack = false;
        }
        else
        {
            this.mAttackLabel.setText(Lang.get("GuildFight_cityDetailAttack"));
            this.mIsAttack = true;
        }
        this.SetPoint();
        // The old rows are cleared before reLoad, so the scroll view calls OnInitItem once for
        // each current guard entry.
        this.mScroll.cleanAll();
        this.mScroll.reLoad(this.mPlayerData.Count);
    }

    /// <summary>
    /// Works out the point rate text and buff icon. Only the first entry of buffs is read. If the
    /// strongholds config is missing, nothing is changed, not even the icon's visibility.
    /// </summary>
    void SetPoint()
    {
        GDStrongholdsConfig sConfig = GameConfig.get<GDStrongholdsConfig>(mData.cityId);
        if (sConfig == null) return;
        this.mBuffIcon.gameObject.SetActive(false);
        if (this.mData.buffs.Count == 0)
        {
            // The rate is produceCount per produceTime divided by 60, so a produceTime of 1800 is
            // shown as 30.
            this.mPointRate.setText(Lang.get("GuildFight_pointRateTip", sConfig.produceCount, sConfig.produceTime / 60));
            this.mState.setText(Lang.get("GuildFight_cityDetailTips1"));
        }
        else
        {
            GFBuffInfo buffInfo = this.mData.buffs[0];
            // An expired buff is treated as no buff and is removed from the shared city data, so
            // later ticks in SetBuffLeftTime see an empty list and hide the icon.
            if (buffInfo.endTime <= STime.getNowUnixTime())
            {
                this.mPointRate.setText(Lang.get("GuildFight_pointRateTip", sConfig.produceCount, sConfig.produceTime / 60));
                this.mState.setText(Lang.get("GuildFight_cityDetailTips1"));
                this.mData.buffs.Clear();
                return;
            }
            string id = buffInfo.id;
            GDBuffConfig bConfig = GameConfig.get<GDBuffConfig>(id);
            if (bConfig == null) return;
            // addType 0 multiplies the produce count: a count of 10 with addValue 2 shows 20. Any
            // other addType leaves the rate as configured but still shows the buff icon.
            if (bConfig.addType == 0)
            {
                this.mPointRate.setText(Lang.get("GuildFight_pointRateTip", sConfig.produceCount * bConfig.addValue, sConfig.produceTime / 60));
            }
            else
            {
                this.mPointRate.setText(Lang.get("GuildFight_pointRateTip", sConfig.produceCount, sConfig.produceTime / 60));
            }

            this.mBuffIcon.gameObject.SetActive(true);
            this.mBuffIcon.load(bConfig.icon);
        }
    }

    #region item
    /// <summary>
    /// The new node is written into nodeList at the given index, which is how the scroll view keeps
    /// track of it for later UpdateItem calls.
    /// </summary>
    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= this.mPlayerData.Count)
        {
            Log.error("item错误");
            return;
        }
        GfCityPlayerInfo pInfo = mPlayerData[index];
        GameObject obj = this.InitOneItem(pInfo, null);
        this.mScroll.nodeList[index] = obj;
    }

    /// <summary>
    /// The node from args[1] is refilled in place. InitOneItem creates a fresh child only when that
    /// node is null, and such a child is not stored in nodeList here.
    /// </summary>
    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= this.mPlayerData.Count)
        {
            Log.error("item错误");
            return;
        }
        GfCityPlayerInfo pInfo = mPlayerData[index];
        GameObject node = args[1] as GameObject;
        GameObject obj = this.InitOneItem(pInfo, node);
    }

    /// <summary>
    /// The click callback is reassigned on every fill, so a reused node always opens the details of
    /// the player it currently shows, not the one it was built for.
    /// </summary>
    private GameObject InitOneItem(GfCityPlayerInfo data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(this.mScroll.gameObject, this.mPlayerItem);
        obj.SetActive(true);
        Transform tr = obj.transform;

        FUITexture headIcon = tr.Find("iconBg/icon").GetComponent<FUITexture>();
        FUILabel nameLabel = tr.Find("name").GetComponent<FUILabel>();
        FUILabel lvLabel = tr.Find("lvBg/lv").GetComponent<FUILabel>();
        FUILabel fightLabel = tr.Find("fight").GetComponent<FUILabel>();

        headIcon.load(data.iconId);
        nameLabel.setText(data.name);
        lvLabel.setText(data.lv.ToString());
        fightLabel.setText(Lang.get("GuildFight_cityDetailPlayerFight") + data.fight.ToString());

        FUIButton btn = obj.GetComponent<FUIButton>();
        btn.OnClickCallback = (GameObject go) =>
        {
            // An entry with an empty uid opens the player view at once, using the entry stored on
            // the model. An entry with a uid first asks the server for rival info and opens the
            // view only when that request calls back.
            if (string.IsNullOrEmpty(data.uid))
            {
                GuildDefinitelyModel.inst.CityPlayerInfo = data;
                this.RootView.GetWidgets<GDCityPlayerlView>("GuildFightCommon/GuildFightCityPlayerlView", _view =>
                {
                    _view.SetData(this.mData.cityId, data.uid);
                }, this.RootView.transform);
            }
            else
            {
                GameNetBase.getNet<GuildDefinitelyNet>().OnGetRivalInfo(mData.cityId, data.uid, data.teamId, () =>
                {
                    this.RootView.GetWidgets<GDCityPlayerlView>("GuildFightCommon/GuildFightCityPlayerlView", _view =>
                    {
                        _view.SetData(this.mData.cityId, data.uid);
                    }, this.RootView.transform);
                });
            }
        };

        return obj;
    }

    #endregion

    /// <summary>
    /// The branch follows mIsAttack as set by InitPlayerInfo, not the button label.
    /// </summary>
    private void OnAttackClick(GameObject go)
    {
        if (this.mIsAttack)
        {
            this.TeamAttack();
        }
        else
        {
            this.GuardTeam();
        }
    }

    private void OnHelpClick(GameObject go)
    {
        CommonRuleWidget widget = RootView.GetWidgets<CommonRuleWidget>(this.RootView.ViewInfo.DicGet("CommonRuleWidget"), this.RootView.transform);
        widget.SetData(Config.getConfig<GDRuleCityConfig>());
         
    }

    /// <summary>
    /// On release, the popup is hidden. On press, it is filled from the first buff: the name, the
    /// configured hold time in endTime divided by 60, and the time left from the buff's endTime to
    /// now, formatted as h:m:s.
    /// </summary>
    private void OnBuffPress(GameObject go, bool b)
    {
        if (!b)
        {
            this.mBuffTipsObj.SetActive(false);
            return;
        }

        if (mData.buffs.Count == 0) return;
        GFBuffInfo buffInfo = this.mData.buffs[0];
        string id = buffInfo.id;
        GDBuffConfig bConfig = GameConfig.get<GDBuffConfig>(id);
        this.mBuffTipsName.setText(Lang.get("GuildFight_cityBuffTip1") + bConfig.name);
        this.mBuffTipsHoldTime.setText(Lang.get("GuildFight_cityBuffTip2", bConfig.endTime / 60));
        double leftD = (buffInfo.endTime - STime.getNowUnixTime());
        string leftT = Utils.SecondFormatTohhmmss(leftD, "h:m:s");
        this.mBuffTipsLeftTime.setText(Lang.get("GuildFight_cityBuffTip3") + leftT);
        this.mBuffTipsDesc.setText(Lang.get("GuildFight_cityBuffTip4"));
        this.mBuffTipsObj.SetActive(true);
    }

    /// <summary>
    /// Runs about once a second from Update. With no buffs, the icon is hidden and the state text
    /// reset, but only while the icon is still active, so the label is not rewritten every tick.
    /// With a buff, the state shows the countdown in brackets, and the open tips popup is kept in
    /// step.
    /// </summary>
    private void SetBuffLeftTime()
    {
        if (this.mData.buffs.Count == 0)
        {
            if (this.mBuffIcon.gameObject.activeInHierarchy)
            {
                this.mBuffIcon.gameObject.SetActive(false);
                this.mState.setText(Lang.get("GuildFight_cityDetailTips1"));
            }
        }
        else
        {
            GFBuffInfo buffInfo = this.mData.buffs[0];
            double leftD = (buffInfo.endTime - STime.getNowUnixTime());
            string leftT = Utils.SecondFormatTohhmmss(leftD, "h:m:s");
            if (this.mBuffTipsObj.activeInHierarchy) this.mBuffTipsLeftTime.setText(Lang.get("GuildFight_cityBuffTip3") + leftT);
            this.mState.setText("(" + leftT + ")");
        }
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// 发起攻占
    /// </summary>
    private void TeamAttack()
    {
        // The checks run in order: the fight-window lock, the attack cooldown, neighbour status,
        // then the remaining attack count. Only the last two show a tip; the first two return
        // silently because the button already shows why.
        long now = STime.getNowUnixTime();
        if (mIsNotInFight) return;
        if (mData.attackCd > now) return;
        if (mData.armyId != SociatySystemModel.s_instance.m_sociatyID)
        {
            // Cities whose config type is 1 can be attacked without being next to one of the
            // player's cities.
            if (!mModel.CheckCityIsNeighbour(mData.cityId) && mData.baseConfig.type != 1)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip3"));
                return;
            }
        }
        if (mModel.GetAttackCount() <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips33"));
            return;
        }

        // The team picker gets this view as its owner, with true marking an attack.
        this.GetWidgets<GDSelectTeamView>("GuildFightCommon/GuildFightSelectTeamView", (GDSelectTeamView view) =>
        {
            view.SetData(true, mData.cityId, this);
        }, this.RootView.transform);
    }

    /// <summary>
    /// 把守
    /// </summary>
    private void GuardTeam()
    {
        long now = STime.getNowUnixTime();
        if (mIsNotInFight) return;
        // A city whose config type is not 1 refuses a second guard from a team already stationed
        // there, while a type 1 city can be guarded again. Guarding the player's birth city uses
        // up no guard count, so a count of zero blocks guarding only elsewhere.
        if (mData.guardCd > now) return;

        //盟主城市可重复把守
        if (mData.baseConfig.type != 1 && mModel.CheckMyTeamIsInCity(mData.cityId))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_hadGuardTip1"));
            return;
        }

        if (mData.cityId != mModel.GetMyBirthCityId() && mModel.GetGuardCount() <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips34"));
            return;
        }

        this.GetWidgets<GDSelectTeamView>("GuildFightCommon/GuildFightSelectTeamView", (GDSelectTeamView view) => 
        { 
            view.SetData(false, mData.cityId, this);
        }, this.RootView.transform);
    }

    /// <summary>
    /// Called on setup and about once a second. It hides the button for audience players. Otherwise
    /// it greys the button and sets the tips text based on the daily window, then the cooldown, and
    /// shows the cost line only when the action is available.
    /// </summary>
    public void SetAttackBtnState()
    {
        if (mModel.IsAudience())
        {
            mAttackBtn.gameObject.SetActive(false);
        }
        else
        {
            mAttackBtn.gameObject.SetActive(true);
            long now = STime.getNowUnixTime();
            // todaySecond is compared with the config's startTime and endTime, which are read as
            // seconds into the day. Inside [startTime, endTime) the button is locked, and the
            // early return skips the reset at the bottom so the flag stays set.
            long todaySecond = STime.getNowDateTotalSeconds();
            if (this.mIsAttack)
            {
                mCostTips.gameObject.SetActive(false);
                if (mGFConfig.startTime <= todaySecond && mGFConfig.endTime > todaySecond)
                {
                    if (!mIsNotInFight)
                    {
                        mIsNotInFight = true;
                        this.mTips.setText(Lang.get("GuildFight_cityDetailNotFight"));
                        SetBtnGrey(this.mAttackBtn, true);
                    }
                    return;
                }

                // attackCd is an absolute unix time, so a cooldown ending 90 s from now shows 90
                // seconds in h:m:s form until it passes.
                if (mData.attackCd > now)
                {
                    double leftTime = mData.attackCd - now;
                    string leftTimeStr = Utils.SecondFormatTohhmmss(leftTime, "h:m:s");
                    this.mTips.setText(Lang.get("GuildFight_teamGuardTip1", leftTimeStr));
                    SetBtnGrey(this.mAttackBtn, true);
                }
                else
                {
                    mCostTips.gameObject.SetActive(true);
                    int count = mModel.MyTeamDataList.Count;
                    int attackTeam = 0; 
                    for (int i = 0; i < count; i++)
                    {
                        attackTeam += mModel.MyTeamDataList[i].maxFightCount - mModel.MyTeamDataList[i].hasFightCount;
                    }

                    mCostSpr.spriteName = "attack";
                    // The cost line reads as a cost of 1 against the model's remaining attack
                    // count. The sprite is switched because the same widget is reused for the
                    // guard cost.
                    this.mCostTips.setText(Lang.get("GuildFight_tips32", "1", mModel.GetAttackCount().ToString()));
                    this.mTips.setText("");
                    SetBtnGrey(this.mAttackBtn, false);
                }

            }
            else
            {
                mCostTips.gameObject.SetActive(false);
                if (mGFConfig.startTime <= todaySecond && mGFConfig.endTime > todaySecond)
                {
                    if (!mIsNotInFight)
                    {
                        mIsNotInFight = true;
                        this.mTips.setText(Lang.get("GuildFight_cityDetailNotFight"));
                        SetBtnGrey(this.mAttackBtn, true);
                    }
                    return;
                }

                if (mData.guardCd > now)
                {
                    double leftTime = mData.guardCd - now;
                    string leftTimeStr = Utils.SecondFormatTohhmmss(leftTime, "h:m:s");
                    this.mTips.setText(Lang.get("GuildFight_teamGuardTip2", leftTimeStr));
                    SetBtnGrey(this.mAttackBtn, true);
                }
                else
                {
                    mTips.setText("");
                    SetBtnGrey(this.mAttackBtn, false);
                    // Guarding the player's birth city costs nothing, so the cost line stays
                    // hidden there.
                    if (mData.cityId != mModel.GetMyBirthCityId())
                    {
                        mCostTips.gameObject.SetActive(true);
                        mCostSpr.spriteName = "relife";
                        this.mCostTips.setText(Lang.get("GuildFight_tips32", "1", mModel.GetGuardCount().ToString()));
                    }
                }
            }
            // Reached only outside the locked window, so the next time the window is entered the
            // lock text and grey button are applied again.
            mIsNotInFight = false;
        }
    }

    /// <summary>
    /// Acts only when the requested state differs from btn.enabled, so the once-a-second calls
    /// leave an unchanged button alone. Greying sets the button colours and its sprite to black and
    /// disables clicks; ungreying restores white.
    /// </summary>
    private void SetBtnGrey(FUIButton btn, bool isgrey)
    {
        if (isgrey && btn.enabled)
        {
            btn.defaultColor = Color.black;
            btn.disabledColor = Color.black;
            btn.GetComponent<UISprite>().color = Color.black;
            btn.enabled = false;
        }
        else if (!isgrey && !btn.enabled)
        {
            btn.defaultColor = Color.white;
            btn.disabledColor = Color.white;
            btn.GetComponent<UISprite>().color = Color.white;
            btn.enabled = true;
        }
    }

    /// <summary>
    /// Expects args[0] to be the city id and args[1] the new owner's guild name. The panel closes,
    /// with a tip, only when the shown city is taken by a guild whose name differs from the
    /// player's.
    /// </summary>
    void OnCityOccupy(params object[] args)
    {
        if (args == null || args.Length == 0) return;
        string cityId = args[0] as string;
        string armyname = args[1] as string;
        if (cityId == mData.cityId && SociatySystemModel.s_instance.m_sociatyName != armyname)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_cityIsOccupy"));
            Close();
        }
    }
}
