/*
 * Drives a time-limited lottery screen. Awake finds its widgets by fixed child paths, and Start
 * wires the buttons, global events and scroll callbacks before InitData fills the hero panel,
 * reward lists, rank lists, draw buttons and point-award bar from TimeLimitLotteryModel.inst. A
 * draw click checks the player's RMB and sends a request through TimeLimitLotteryNet. The reply
 * callback sets the draw type, plays the root view's animation, updates local currency or
 * free-draw counts and redraws points. The point ranking is refetched by OnGetRank, from a
 * SetTimeout timer set in OnEnable and removed in OnDisable, and from the update button's
 * countdown coroutine. Update polls the model every frame to show the end time, switch to the
 * activity-over state or ask the root view to close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TimeLimitRaffleView : BaseViewWidgets
{    
    private Transform mTransform;
    /// <summary>
    /// Replaced in InitData by the model's RankAwardsList; the rank-award scroll handlers index
    /// into it, so its Count must match the count passed to reLoad.
    /// </summary>
    private List<TimeLimitRankAwards> mRankAwardsList = new List<TimeLimitRankAwards>();
    /// <summary>
    /// Replaced in InitData by the model's RankInfos; OnGetRank reloads the point-rank scroll with
    /// this field's Count.
    /// </summary>
    private List<TimeLimitRankInfo> mPointRankInfo = new List<TimeLimitRankInfo>();

    private FUILabel mMyPoint;
    private FUILabel mMyRank;
    private FUILabel mCountDown;
    private FUILabel mActivityOver;
    private Transform mCommonItem;

    private FUILabel mHeroName;
    private FUILabel mHeroNameDesc;
    private FUILabel mHeroTips;
    private UIGrid mHeroSkillGrid;
    /// <summary>
    /// Four textures found in Awake at herosIcon/hero1 through hero4; InitOneHero sizes index 0 to
    /// a fixed height and the others to half their natural size.
    /// </summary>
    private FUITexture[] mHerosIcon;
    private FUILabel mHeroQualitedDesc;
    private FUILabel mHeroQualited;

    private FUIScrollView mRankAwardScroll;
    private GameObject mRankAwardItem;

    private FUIScrollView mPointRankScroll;
    private GameObject mPointRankItem;

    private FUIButton mUpdateRank;
    private FUILabel mUpdateTimeLabel;
    /// <summary>
    /// Gates the UpdateRank countdown: it is false while a countdown runs, so another press starts
    /// a coroutine that exits at once. The end of the countdown and OnEnable set it back to true.
    /// </summary>
    private bool isPress = false;

    private UIGrid mAwardGrid;

    // 1次抽奖按钮
    private GameObject mOneLtteryObj;
    private FUILabel mOneCost;
    private FUIButton mOneLotteryBtn;
    private FUILabel mOneCd;// 显示免费抽奖倒计时
    private FUILabel mOneFreeCount;
    private FUILabel mOneGetPoint;

    // 10次抽奖按钮
    private GameObject mTenLtteryObj;
    private FUILabel mTenCost;
    private FUIButton mTenLotteryBtn;
    private FUILabel mTenCd;
    private FUILabel mTenTips;
    private FUILabel mTenGetPoint; 

    // 积分进度条
    private FUIProgress mProgress;
    /// <summary>
    /// Template cloned under mPointAwardItemRoot, one child per point award; later refreshes reuse
    /// those children by index.
    /// </summary>
    private Transform mPointAwardItem;
    private Transform mPointAwardItemRoot;

    /// <summary>
    /// Holds TimeLimitLotteryModel.inst as read in Awake; the rest of the class also reads inst
    /// directly.
    /// </summary>
    private TimeLimitLotteryModel mModel;

    protected override void Awake()
    {
        base.Awake();
        // Every lookup below uses a fixed child path. If a prefab child is renamed, Find returns
        // null and the GetComponent call on it throws.
        mTransform = transform;
        mMyPoint = mTransform.Find("timeBottom/curPoint").GetComponent<FUILabel>();
        mCountDown = mTransform.Find("top/countDown").GetComponent<FUILabel>();
        mActivityOver = mTransform.Find("activityOver").GetComponent<FUILabel>();
        mMyRank = mTransform.Find("timeBottom/curRank").GetComponent<FUILabel>();

        mHeroName = mTransform.Find("heroInfo/heroName").GetComponent<FUILabel>();
        mHeroNameDesc = mTransform.Find("heroInfo/heroNameDesc").GetComponent<FUILabel>();
        mHeroTips = mTransform.Find("heroInfo/tips").GetComponent<FUILabel>();
        mHeroSkillGrid = mTransform.Find("heroInfo/skills/scroll/grid").GetComponent<UIGrid>();
        mHeroQualitedDesc = mTransform.Find("heroInfo/qualified").GetComponent<FUILabel>();
        mHeroQualited = mTransform.Find("heroInfo/qualified/count").GetComponent<FUILabel>();

        mHerosIcon = new FUITexture[4];
        // Children are named from 1, so index i reads hero(i+1): hero1 through hero4.
        for (int i = 0; i < 4; i++)
        {
            string pos = (i + 1).ToString();
            mHerosIcon[i] = mTransform.Find("herosIcon/hero" + pos).GetComponent<FUITexture>();
        }
       
        mRankAwardScroll = mTransform.Find("top/rankAward/scrollRoot/scroll").GetComponent<FUIScrollView>();
        mRankAwardItem = mTransform.Find("top/rankAward/item").gameObject;

        mPointRankScroll = mTransform.Find("top/pointRank/scrollRoot/scroll").GetComponent<FUIScrollView>();
        mPointRankItem = mTransform.Find("top/pointRank/item").gameObject;
        mUpdateRank = mTransform.Find("updateRank").GetComponent<FUIButton>();
        mUpdateTimeLabel = mTransform.Find("updateRank/Label").GetComponent<FUILabel>();
        mAwardGrid = mTransform.Find("heroInfo/awardPanel/awardGrid").GetComponent<UIGrid>();

        
        mOneLtteryObj = mTransform.Find("lottery/oneLottery").gameObject;
        mOneCost = mTransform.Find("lottery/oneLottery/costResouce/cost").GetComponent<FUILabel>();
        mOneLotteryBtn = mTransform.Find("lottery/oneLottery/lotteryBtn").GetComponent<FUIButton>();
        mOneCd = mTransform.Find("lottery/oneLottery/cdTime").GetComponent<FUILabel>();
        mOneFreeCount = mTransform.Find("lottery/oneLottery/freeCount").GetComponent<FUILabel>();
        mOneGetPoint = mTransform.Find("lottery/oneLottery/point").GetComponent<FUILabel>();
   
        mTenLtteryObj = mTransform.Find("lottery/tenLottery").gameObject;
        mTenCost = mTransform.Find("lottery/tenLottery/costResouce/cost").GetComponent<FUILabel>();
        mTenLotteryBtn = mTransform.Find("lottery/tenLottery/lotteryBtn").GetComponent<FUIButton>();
        mTenCd = mTransform.Find("lottery/tenLottery/cdTime").GetComponent<FUILabel>();
        mTenTips = mTransform.Find("lottery/tenLottery/freeCount").GetComponent<FUILabel>();
        mTenGetPoint = mTransform.Find("lottery/tenLottery/point").GetComponent<FUILabel>();

        mProgress = mTransform.Find("pointAward/progress").GetComponent<FUIProgress>();
        mPointAwardItem = mTransform.Find("pointAward/item");
        mPointAwardItemRoot = mTransform.Find("pointAward/itemRoot");

        mModel = TimeLimitLotteryModel.inst;
    }

	protected override void Start ()
    {
        base.Start();

        //注册抽奖按钮
        mOneLotteryBtn.OnClickCallback = OnOneLotteryClick;
        mTenLotteryBtn.OnClickCallback = OnTenLotteryClick;

        mActivityOver.text = Lang.get("ScriptLang_624");
        // Schedules UpdateCdTime with SetTimeout so the free-draw countdown label is kept current;
        // OnDestroy removes it.
        SetTimeout.add(0.5f, UpdateCdTime, false, true);

        // Recolours both cost labels whenever the player's RMB changes, so affordability shows
        // without redrawing the panel.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, OnRefreshRmb);

        // These handlers are registered before InitData calls reLoad, so the scrolls can build
        // their rows through them.
        mRankAwardScroll.AddEvent(eFUIScrollViewEvent.Init, OnRankAwardInit);
        mRankAwardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnRankAwardUpdate);
        mPointRankScroll.AddEvent(eFUIScrollViewEvent.Init, OnPointRankInit);
        mPointRankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnPointRankUpdate);

        // Other code can ask for a point-award redraw by dispatching this event, for example after
        // a chest is claimed.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeLimitRefreshPointAward, RefreshPointAward);

        InitData();

        isPress = true;
        // The coroutine is started by its method name, so renaming UpdateRank breaks this call.
        // The argument 3 gives a countdown of 3, 2, 1, 0.
        mUpdateRank.OnClickCallback = (go) =>
        {
            StartCoroutine("UpdateRank", 3);
        };
	}
    protected override void OnEnable()
    {
        base.OnEnable();
        // Redraws the progress bar from the model's current points each time the view is shown.
        SetProgress();
       
        // Resets the refresh button so a countdown cut short while the view was hidden does not
        // leave the label showing a number or isPress stuck at false.
        mUpdateTimeLabel.GetComponent<UISprite>().enabled = true;
        mUpdateTimeLabel.setText("");
        isPress = true;
        // Removing before adding keeps a single OnGetRank registration across repeated enables;
        // OnDisable removes it again.
        SetTimeout.remove(OnGetRank);
        SetTimeout.add(600, OnGetRank, false, true);
    }

    protected override void Update()
    {
        base.Update();
        if (TimeLimitLotteryModel.inst.IsInActiveTime)
            mCountDown.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(TimeLimitLotteryModel.inst.EndTimeend), "yyyy-MM-dd HH:mm");
        if (TimeLimitLotteryModel.inst.IsActivityOver)
        {
            // The activeInHierarchy checks avoid calling SetActive every frame once the activity
            // has ended.
            if (mCountDown.gameObject.activeInHierarchy)
                mCountDown.gameObject.SetActive(false);
            if (!mActivityOver.gameObject.activeInHierarchy)
                mActivityOver.gameObject.SetActive(true);
            if (mOneLtteryObj.activeInHierarchy)
                mOneLtteryObj.SetActive(false);
            if (mTenLtteryObj.activeInHierarchy)
                mTenLtteryObj.SetActive(false);
        }
        // Closing is delegated to the root view, which is cast to TimeLimitLotteryView here.
        if (TimeLimitLotteryModel.inst.IsCloseActive)
        {
            ((TimeLimitLotteryView)RootView).CloseLotteryView();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Stops the UpdateCdTime timer added in Start, so it no longer writes to this view's
        // labels.
        if (this != null)
            SetTimeout.remove(UpdateCdTime);
    }

    private void InitData()
    {
        InitLabel();

        // mCommonItem must be set before InitAward and the scroll reLoad calls below, because
        // InitOneAward clones it for every reward widget.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        mMyPoint.text = Lang.get("TimeLimit_curPoint", TimeLimitLotteryModel.inst.MyPoint.ToString());
        int rank = TimeLimitLotteryModel.inst.MyRank;
        // Only ranks 1 through 50 are shown as a number. For example, 37 gives the in-rank text
        // with "37", while 0 or 51 give the not-in-rank text.
        if (rank > 50 || rank <= 0)
        {
            mMyRank.text = Lang.get("TimeLimit_curNotInRank");
        }
        else
        {
            mMyRank.text = Lang.get("TimeLimit_curInRank", rank.ToString());
        }
        
        mRankAwardsList = TimeLimitLotteryModel.inst.RankAwardsList;
        mPointRankInfo = TimeLimitLotteryModel.inst.RankInfos;

        InitAllHero();
        InitAward();
        InitLotteryInfo();

        // reLoad receives the row count; each row is then built through OnRankAwardInit or
        // OnPointRankInit with its index.
        mRankAwardScroll.reLoad(mRankAwardsList.Count);
        mPointRankScroll.reLoad(mPointRankInfo.Count);

        // Runs last so the point-award chests and progress bar use the points already shown in
        // mMyPoint.
        InitPointAward();
    }

    private void InitLabel()
    {
        mHeroQualitedDesc.setText(Lang.get("TimeLimit_heroQualited"));
    }

    private void InitAllHero()
    {
        int cd = mHerosIcon.Length;
        int count = TimeLimitLotteryModel.inst.HerosIdList.Count;
        // Limits the loaded heroes to at most one, and the loop also stops at the four available
        // textures. An empty HerosIdList returns before the hero text and skills are filled.
        count = count > 1 ? 1 : count;

        for (int i = 0; i < count; i++)
        {
            if (i >= cd)
                break;
            InitOneHero(i);
        }

        if (count == 0)
            return;

        SetHeroPos(count);
        // The name, aptitude, tips and skills all describe the first hero in HerosIdList.
        RoleConfig con = GameConfig.get<RoleConfig>(TimeLimitLotteryModel.inst.HerosIdList[0]);
        mHeroName.text = con.name;
        if (!string.IsNullOrEmpty(con.nameDesc))
            mHeroNameDesc.setText(con.nameDesc);
        else
            mHeroNameDesc.text = "";
        mHeroQualited.setText(con.Aptitude);
        mHeroTips.text = con.descEx;

        GameObject item = RootView.ViewInfo.DicGet("CommonItem").gameObject;
        GameObject root = mHeroSkillGrid.gameObject;
        // Tries five skill configs, looked up by con.Sid combined with j from 1 to 5; any that is
        // missing is skipped, so the grid can hold fewer than five.
        for (int j = 1; j < 6; j++)
        {
            // skillCon is declared inside the loop body, so each press callback below sees its own
            // iteration's skill.
            SkillConfig skillCon = GameConfig.get<SkillConfig>(con.Sid + j);

            if (skillCon == null)
            {
                continue;
            }
            CommonItem mItem = GetWidgets<CommonItem>(item.transform, root.transform, null);
            // The awaken flag is set only when BagModel returns role data for this hero and
            // HeroRoleModel allows awakening to be shown.
            RoleData role = BagModel.inst.GetRoleDataBySid(con.Sid);
            mItem.InitCommonItem(CommonItemType.SKILL,
                                new CommonSkillInfo()
                                {
                                    S_SkillCfg = skillCon,
                                    C_IsClick = true,
                                    C_Size = 0.75f,
                                    S_ShowLabel = false,
                                    C_Scroll = true,
                                    C_ShowTips = false,
                                    S_Aawken = role != null && HeroRoleModel.inst.RoleCanShowAwakenOrNot(role.Sid)
                                }, (go) =>
                                {
                                    FUIButton btn = go.GetComponentInChildren<FUIButton>();
                                    // The button's name carries the skill id; the press callback
                                    // reads it back from _go.name to look up the skill.
                                    btn.name = skillCon.id; 
                                    btn.onPressCallBack = (_go, _flag) =>
                                    {
                                        SkillConfig _con = Config.get<SkillConfig>(_go.name);
                                        if (_con == null)
                                        {
                                            Log.error("error: 没有这个技能");
                                            return;
                                        }
                                        // A true flag shows the skill tips for the pressed button,
                                        // and a false flag hides them.
                                        if (_flag)
                                        {
                                            // The handbook's tip reads the hero's talents from the handbook's hero.
                                            HandBookModel.s_instance.m_currentClickedHero = con;
                                            ToolTipsManager.Instance.ShowSkillTips(_go, _con, 1);
                                        }
                                        else
                                            ToolTipsManager.Instance.HideSkillTips();
                                    };
                                });
        }
        // Lays out the skill widgets once all of them have been added.
        mHeroSkillGrid.Reposition();
    }

    private void InitOneHero(int index)
    {
        // A missing role config leaves this icon unloaded.
        RoleConfig con = GameConfig.get<RoleConfig>(TimeLimitLotteryModel.inst.HerosIdList[index]);
        if (con == null)
            return;

        FUITexture tex = mHerosIcon[index];
        float rate = 1;
        int height=0;
        // The main hero (index 0) is scaled to a fixed height of 670; any other index is drawn at
        // half its natural size.
        if (index == 0)
        {
            height = 670;
            rate = 1;
        }
        else
        {
            rate = 0.5f;
        }

        // Runs after the texture loads and keeps the aspect ratio. For example, a 500×1000 image
        // at index 0 becomes 335×670, and the same image at another index becomes 250×500.
        CallBack callBack = () =>
         {
            // 拉伸图片
            tex.MakePixelPerfect();
            float _height = 0;
            int width = tex.width;
            float scaleWidth = 0;
            if (height != 0)
            {
                _height = tex.height;
                scaleWidth = width*1f/_height*height;
            }
            else
            {
                _height = tex.height * rate;
                height = (int)_height;
                scaleWidth = width *1f/ tex.height * _height;
            }
            tex.height = height;
            tex.width = (int)scaleWidth;
        };

        tex.load(con.iconShow, callBack);
    }

    private void SetHeroPos(int count)
    {
        // For two or three heroes, icons 1 and 2 move to fixed x positions and keep their y; any
        // other count leaves every icon where the prefab placed it.
        if (count == 2)
        {
            Vector3 tempPos = mHerosIcon[1].transform.localPosition;
            mHerosIcon[1].transform.localPosition = new Vector3(-249.1f, tempPos.y, 0);
        }
        else if (count == 3)
        {
            Vector3 tempPos = mHerosIcon[1].transform.localPosition;
            mHerosIcon[1].transform.localPosition = new Vector3(-249.1f, tempPos.y, 0);
            tempPos = mHerosIcon[2].transform.localPosition;
            mHerosIcon[2].transform.localPosition = new Vector3(-459.9f, tempPos.y, 0);
        }
    }

    // The awards the hero info panel says a draw can give.
    private void InitAward()
    {
        // Clearing first keeps a second call from stacking a duplicate set of reward widgets.
        Utils.clearChild(mAwardGrid.transform);
        for (int i = 0; i < mModel.GetAwardList.Count; i++)
            InitOneAward(mModel.GetAwardList[i], mAwardGrid.transform, true, false, false, 0.55f);
        mAwardGrid.Reposition();
    }

    /// <summary>
    /// Clones mCommonItem under root and sets it up for one reward. Currency types become RESOURCE
    /// widgets with the matching amount field, prop and stone become ITEM widgets with their count,
    /// and hero becomes a ROLE widget showing its star count.
    /// </summary>
    private void InitOneAward(AwardData awardData, Transform root, bool isClick, bool isScroll, bool isNum, float size)
    {
        Transform item = mCommonItem;
        AwardData data = awardData;

        CommonItem mItem = GetWidgets<CommonItem>(item, root, null);
        Def.GoodsResType res = Def.GoodsResType.None;
        switch (data.mAwardType)
        {
            case AwardType.role_exp:
                res = Def.GoodsResType.exp;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.mRoleInfo.exp)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.role_money:
                res = Def.GoodsResType.money;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_gold)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.rmb:
                res = Def.GoodsResType.rmb;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_money)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.guard_money:
                res = Def.GoodsResType.coinAthena;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_guard_money)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.arena_money:
                res = Def.GoodsResType.coinArena;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_arena_money)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.arena_some_money:
                res = Def.GoodsResType.CoinArenaMore;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_arenaMore_money)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.army_money:
                res = Def.GoodsResType.coinSociaty;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_armyMoney)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.nebula:
                res = Def.GoodsResType.starSoul;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.mRoleInfo.starSoul)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.securities:
                res = Def.GoodsResType.Ticket;
                mItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(res, data.m_ticket)
                { C_IsClick = isClick, C_Scroll = isScroll, C_Size = size, C_ShowNum = isNum }
                );
                break;
            case AwardType.prop:
                mItem.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(data.mItemData.baseData, data.mItemData.count)
                    {
                        C_IsClick = isClick,
                        C_Scroll = isScroll,
                        C_Size = size,
                        C_ShowNum = isNum
                    });
                break;
            case AwardType.stone:
                mItem.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(data.m_stoneInfo.baseData, data.m_stoneInfo.count)
                    {
                        C_IsClick = isClick,
                        C_Scroll = isScroll,
                        C_Size = size,
                        C_ShowNum = isNum
                    });
                break;
            case AwardType.hero:
                mItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(data.m_heroModelInfo.baseData)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum,
                    R_showStar = true,
                    R_StarNum = data.m_heroModelInfo.star
                });
                break;
            // For these award types and for any other value, the widget has already been cloned
            // under root but InitCommonItem is not called on it.
            case AwardType.role_vipexp:
                break;
            case AwardType.hero_exp:
                break;
            case AwardType.cash_rmb:
                break;
            case AwardType.give_rmb:
                break;
            case AwardType.integral:
                break;
            case AwardType.guard_star:
                break;
            case AwardType.honor_medal:
                break;
            case AwardType.single_cross_money:
                break;
            case AwardType.force_card:
                break;
            default:
                break;
        }
    }

    private void InitLotteryInfo()
    {
        // A positive FreeLotteryCd means the free single draw is still cooling down, so the label
        // shows the RMB cost and the time remaining; otherwise the draw is labelled free.
        if (TimeLimitLotteryModel.inst.FreeLotteryCd > 0)
        {
            SetTextColor(mOneCost, TimeLimitLotteryModel.inst.LotteryOneCost, UserInfoModel.inst.RMB);
            mOneCd.gameObject.SetActive(true);
            mOneCd.text = "(" + Utils.SecondFormatTohhmmss(TimeLimitLotteryModel.inst.FreeLotteryCd, "h:m:s") + Lang.get("ScriptLang_535");
        }
        else
        {
            mOneCost.text = Lang.get("ScriptLang_536");
            mOneCd.gameObject.SetActive(false);
        }
        int count = TimeLimitLotteryModel.inst.LeftFreeLotteryTimes;
        mOneFreeCount.text = "";
        mOneGetPoint.text = Lang.get("TimeLimit_getPointPerTime", TimeLimitLotteryModel.inst.LotteryOneGetPoint.ToString());

        SetTextColor(mTenCost, TimeLimitLotteryModel.inst.LotteryTenCost, UserInfoModel.inst.RMB);
        mTenTips.text = Lang.get("TimeLimit_tenLotteryTips1");
        // The ten-draw point hint is ten times the single-draw points, so 20 points per draw shows
        // 200.
        mTenGetPoint.text = Lang.get("TimeLimit_getPointPerTime", (TimeLimitLotteryModel.inst.LotteryOneGetPoint * 10).ToString());
    }

    /// <summary>
    /// Uses NGUI colour tags: the first tag when money covers the cost, the other tag when it does
    /// not. For example, a cost of 300 with 250 RMB gives "[9B1212]x300[-]".
    /// </summary>
    private void SetTextColor(FUILabel tex, long needMoney, long money)
    {
        if (money >= needMoney)
            tex.text = "[ffffff]x" + needMoney + "[-]";
        else
            tex.text = "[9B1212]x" + needMoney + "[-]";
    }

    /// <summary>
    /// args[0] is the row index. An out-of-range index logs an error and leaves that nodeList slot
    /// unset; otherwise a new row is created and stored so the scroll can reuse it.
    /// </summary>
    private void OnRankAwardInit(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankAwardsList.Count)
        {
            Log.error("item error");
            return;
        }
        GameObject item = InitRankAwardItem(mRankAwardsList[index], null);
        mRankAwardScroll.nodeList[index] = item;
    }

    /// <summary>
    /// args[1] is an existing row GameObject, which is refilled with the data at args[0] instead of
    /// being cloned again.
    /// </summary>
    private void OnRankAwardUpdate(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankAwardsList.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankAwards data = mRankAwardsList[index];
        GameObject item = (GameObject)args[1];
        
        InitRankAwardItem(data, item.transform);
    }

    private GameObject InitRankAwardItem(TimeLimitRankAwards data, Transform tran)
    {
        if (tran == null)
            tran = NGUITools.AddChild(mRankAwardScroll.gameObject, mRankAwardItem).transform;
        tran.gameObject.SetActive(true);
        Transform root = tran.Find("awardRoot");
        UIGrid grid = root.GetComponent<UIGrid>();
        // The reward widgets are rebuilt on every fill, because a reused row still holds the
        // previous tier's widgets.
        Utils.clearChild(root);
        for (int i = 0; i < data.mAwardsList.Count; i++)
            InitOneAward(data.mAwardsList[i], root, true, true, true, 0.55f);
        grid.Reposition();

        UISprite medal = tran.Find("medal").GetComponent<UISprite>();
        FUILabel rank = tran.Find("rank").GetComponent<FUILabel>();
        // Both the medal and the label are hidden first because a reused row may have either one
        // on; SetRank then turns exactly one back on.
        medal.gameObject.SetActive(false);
        rank.gameObject.SetActive(false);
        SetRank(medal, rank, data.mMinRank, data.mMaxRank);

        return tran.gameObject;
    }

    /// <summary>
    /// Ranks 1, 2 and 3 get the gold, silver and bronze medal sprites, chosen by min alone. Other
    /// ranks show a label: min 11 and max 11 give "11", and min 4 and max 10 give "4~10".
    /// </summary>
    private void SetRank(UISprite medal, FUILabel rank, int min, int max)
    {
        if (min == 1)
        {
            medal.spriteName = "medal_gold";
            medal.gameObject.SetActive(true);
        }
        else if (min == 2)
        {
            medal.spriteName = "medal_silver";
            medal.gameObject.SetActive(true);
        }
        else if (min == 3)
        {
            medal.spriteName = "medal_bronze";
            medal.gameObject.SetActive(true);
        }
        else
        {
            if (min == max)
                rank.setText(max.ToString());
            else
                rank.setText(min + "~" + max);

            rank.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same index check and row caching as OnRankAwardInit, for the point ranking.
    /// </summary>
    private void OnPointRankInit(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mPointRankInfo.Count)
        {
            Log.error("item error");
            return;
        }
        GameObject item = InitPointRankItem(mPointRankInfo[index], null);
        mPointRankScroll.nodeList[index] = item;
    }

    /// <summary>
    /// Refills a recycled point-rank row given in args[1].
    /// </summary>
    private void OnPointRankUpdate(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mPointRankInfo.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankInfo data = mPointRankInfo[index];
        GameObject item = (GameObject)args[1];

        InitPointRankItem(data, item.transform);
    }

    private GameObject InitPointRankItem(TimeLimitRankInfo data, Transform tran)
    {
        if (tran == null)
            tran = NGUITools.AddChild(mPointRankScroll.gameObject, mPointRankItem).transform;

        tran.gameObject.SetActive(true);
        tran.Find("name").GetComponent<FUILabel>().setText(data.mName);
        tran.Find("countDesc").GetComponent<FUILabel>().setText(Lang.get("TimeLimit_point"));
        tran.Find("count").GetComponent<FUILabel>().setText(data.mPoint.ToString());

        UISprite medal = tran.Find("medal").GetComponent<UISprite>();
        FUILabel rank = tran.Find("rank").GetComponent<FUILabel>();
        medal.gameObject.SetActive(false);
        rank.gameObject.SetActive(false);
        // The player's rank is passed as both min and max, so ranks from 4 up show a single
        // number.
        SetRank(medal, rank, data.mRank, data.mRank);

        return tran.gameObject;
    }

    private void RefreshPanel()
    {

    }

    /// <summary>
    /// Handler for UserRmbChange; the event arguments are not used.
    /// </summary>
    private void OnRefreshRmb(params object[] args)
    {
        SetTextColor(mOneCost, TimeLimitLotteryModel.inst.LotteryOneCost, UserInfoModel.inst.RMB);
        SetTextColor(mTenCost, TimeLimitLotteryModel.inst.LotteryTenCost, UserInfoModel.inst.RMB);
    }

    /// <summary>
    /// Runs after a successful draw: updates the point label from the model, then redraws the
    /// chests and progress bar for the new total.
    /// </summary>
    private void RefreshLotteryInfo()
    {
        mMyPoint.text = Lang.get("TimeSpecial_curPointLabel") + TimeLimitLotteryModel.inst.MyPoint;
        RefreshPointAward();
    }

    // 单次抽奖
    private void OnOneLotteryClick(GameObject go)
    {
        if (TimeLimitLotteryModel.inst.FreeLotteryCd > 0)
        {
            if (TimeLimitLotteryModel.inst.LotteryOneCost <= UserInfoModel.inst.RMB)
            {
                // Runs only when the server replies. The local RMB deduction happens here, after
                // the request, not when the button is clicked.
                CallBack callBack = () =>
                {
                    TimeLimitLotteryModel.inst.SetCurLotteryType(TimeLimitLotteryType.one);
                    ((TimeLimitLotteryView)RootView).PlayLotteryAnim(TimeLimitLotteryType.one);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, TimeLimitLotteryModel.inst.LotteryOneCost);
                    RefreshLotteryInfo();
                };
                GameNetBase.getNet<TimeLimitLotteryNet>().LotteryToServer(TimeLimitLotteryModel.inst.ActivityUID, 1, callBack);
            }
            else
            {
                OnRmbNotEnough();
            }
        }
        else
        {
            CallBack callBack = () =>
            {
                TimeLimitLotteryModel.inst.SetCurLotteryType(TimeLimitLotteryType.one);
                ((TimeLimitLotteryView)RootView).PlayLotteryAnim(TimeLimitLotteryType.one);
                // A free draw moves one use from the remaining free count to the used count
                // instead of spending RMB.
                TimeLimitLotteryModel.inst.FreeLotteryTimes += 1;
                TimeLimitLotteryModel.inst.LeftFreeLotteryTimes -= 1;
                RefreshLotteryInfo();
                int times = TimeLimitLotteryModel.inst.LeftFreeLotteryTimes;
            };
            GameNetBase.getNet<TimeLimitLotteryNet>().LotteryToServer(TimeLimitLotteryModel.inst.ActivityUID, 1, callBack);
        }
    }

    // 10次抽奖
    private void OnTenLotteryClick(GameObject go)
    {
        // The ten-draw has no free path: it always needs LotteryTenCost RMB and sends a count of
        // 10.
        if (TimeLimitLotteryModel.inst.LotteryTenCost <= UserInfoModel.inst.RMB)
        {
            CallBack callBack = () =>
            {
                TimeLimitLotteryModel.inst.SetCurLotteryType(TimeLimitLotteryType.ten);
                ((TimeLimitLotteryView)RootView).PlayLotteryAnim(TimeLimitLotteryType.ten);
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, TimeLimitLotteryModel.inst.LotteryTenCost);
                RefreshLotteryInfo();
            };
            GameNetBase.getNet<TimeLimitLotteryNet>().LotteryToServer(TimeLimitLotteryModel.inst.ActivityUID, 10, callBack);
        }
        else
        {
            OnRmbNotEnough();
        }
    }

    /// <summary>
    /// Shows a message box for insufficient RMB, with the cancel and recharge buttons taken from
    /// the cancelOrRecharge text.
    /// </summary>
    private void OnRmbNotEnough()
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("ScriptLang_537"),
            btns = Lang.get("cancelOrRecharge"),
            callback = (int type, object[] args1) =>
            {
                // Button type 1 opens the recharge screen before closing the box; any other button
                // only closes it.
                if (type == 1)
                {
                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxClose);
                }
            }
        });
    }

    /// <summary>
    /// Builds or refreshes one chest per point-award entry, then redraws the progress bar to match.
    /// </summary>
    private void InitPointAward()
    {
        List<TimeLimitPointAwardInfo> pointAwards = TimeLimitLotteryModel.inst.PointAwardList;
        int awardListCount = pointAwards.Count;
        int myPoint = TimeLimitLotteryModel.inst.MyPoint;
        int curIndex = -1;
        for (int i = 0; i < awardListCount; i++)
        {
            TimeLimitPointAwardInfo info = pointAwards[i];

            InitPointAwardItem(info, i, awardListCount, myPoint);
        }

        SetProgress();
    }

    /// <summary>
    /// Each of the N award thresholds takes 1/N of the bar. curIndex ends as the last index whose
    /// threshold myPoint reaches. For example, with thresholds 100, 200 and 400 and 250 points,
    /// curIndex is 1, giving 2/3 + (50/200)/3 = 0.75, or 75. An empty list leaves the bar
    /// untouched.
    /// </summary>
    private void SetProgress()
    {
        List<TimeLimitPointAwardInfo> pointAwards = TimeLimitLotteryModel.inst.PointAwardList;
        int awardListCount = pointAwards.Count;
        int myPoint = TimeLimitLotteryModel.inst.MyPoint;
        int curIndex = -1;
        for (int i = 0; i < awardListCount; i++)
        {
            TimeLimitPointAwardInfo info = pointAwards[i];
            if (myPoint >= info.mPoint)
                curIndex = i;
        }

        //进度
        if (awardListCount != 0)
        {
            // Reaching the last threshold fills the bar completely.
            if (curIndex == awardListCount - 1)
            {
                mProgress.SetValue(100);
            }
            else
            {
                float lastPoint = 0;
                // Below the first threshold, lastPoint stays 0. For example, 50 points against a
                // first threshold of 100 gives (50/100)/3 ≈ 16.7 with three thresholds.
                if (curIndex != -1)
                    lastPoint = pointAwards[curIndex].mPoint;
                // curIndex + 1 is always a valid index here, because curIndex is at most count − 2
                // in this branch.
                float nextPoint = pointAwards[curIndex + 1].mPoint;
                float progressPercent = (curIndex + 1f) / awardListCount +
                    (myPoint - lastPoint) /  1f / (nextPoint - lastPoint) / awardListCount;
                // Clamping keeps points outside the expected threshold order from pushing the
                // value below 0 or above 100.
                progressPercent = Mathf.Clamp(progressPercent, 0f, 1);

                mProgress.SetMaxValue(100);
                mProgress.SetValue(progressPercent * 100);
            }
        }
    }

    private void InitPointAwardItem(TimeLimitPointAwardInfo data, int index, int allcount, int myPoint)
    {
        Transform item = null;
        // Existing children are reused by index once the root holds enough of them. On the first
        // build the root has fewer, so each call clones a new chest.
        if (mPointAwardItemRoot.childCount >= allcount)
        {
            item = mPointAwardItemRoot.GetChild(index);
        }
        else
        {
            item = NGUITools.AddChild(mPointAwardItemRoot.gameObject, mPointAwardItem.gameObject).transform;
            // Integer division places chest i at (i+1)/N of 852, the same fraction at which
            // SetProgress marks that threshold as reached. For example, N = 4 gives 213, 426, 639
            // and 852, while N = 5 truncates the step to 170.
            float distance = 852 / allcount;
            item.localPosition = new Vector3(distance * (index + 1), 0, 0);
        }
        // The glow and red dot show only for a chest whose points are reached and whose id is not
        // yet in HasGetAwardsDic.
        if (data.mPoint > myPoint || mModel.HasGetAwardsDic.ContainsKey(data.id))
        {
            item.Find("effect").gameObject.SetActive(false);
            item.Find("redPoint").gameObject.SetActive(false);
        }
        else
        {
            item.Find("effect").gameObject.SetActive(true);
            item.Find("redPoint").gameObject.SetActive(true);
        }

        // A claimed chest shows the open-box sprite; an unclaimed one shows the closed box.
        if (mModel.HasGetAwardsDic.ContainsKey(data.id))
            item.Find("box").GetComponent<UISprite>().spriteName = "box_open_1";
        else
            item.Find("box").GetComponent<UISprite>().spriteName = "box_1";

        item.gameObject.SetActive(true);
        item.Find("point").GetComponent<FUILabel>().text = data.mPoint.ToString();
        FUIButton btn =item.GetComponent<FUIButton>();
        // The callback captures this entry's data, so each chest opens TimeLimitPointAwardView for
        // its own award.
        btn.OnClickCallback = (go) =>
         {
             TimeLimitPointAwardView view = RootView.GetWidgets<TimeLimitPointAwardView>(RootView.ViewInfo.DicGet("TimeLimitPointAwardView"), mTransform, null);
             view.SetData(data);
         };
    }

    /// <summary>
    /// Refetches the point ranking at once, then shows a countdown from time down to 0 at one
    /// second per step while the button sprite is hidden. A time of 3 keeps the button locked for
    /// about four seconds.
    /// </summary>
    public IEnumerator UpdateRank(int time)
    {
        if (time > 0 && isPress)
        {
            isPress = false;
            mUpdateTimeLabel.GetComponent<UISprite>().enabled = false;
            OnGetRank();
            for (int i = time; i >= 0; i--)
            {
                mUpdateTimeLabel.setText(i.ToString());
                yield return new WaitForSeconds(1);
            }
            mUpdateTimeLabel.GetComponent<UISprite>().enabled = true;
            mUpdateTimeLabel.setText("");
            isPress = true;
        }
    }
    /// <summary>
    /// Handler for TimeLimitRefreshPointAward; the event arguments are not used.
    /// </summary>
    private void RefreshPointAward(params object[] args)
    {
        InitPointAward();
    }

    /// <summary>
    /// Public entry that lets other code refetch the point ranking.
    /// </summary>
    public void RefreshRank()
    {
        OnGetRank();
    }

    private void OnGetRank()
    {
        // Asks the server for rank data for this activity; the view is updated only in the reply
        // callback.
        GameNetBase.getNet<TimeLimitLotteryNet>().GetRankInfo(TimeLimitLotteryModel.inst.ActivityUID, () =>
        {
            SetMyRank();
            // The scroll is cleared before reLoad, so rows from the previous fetch are not kept.
            mPointRankScroll.cleanAll();
            mPointRankScroll.reLoad(mPointRankInfo.Count);
        });
    }

    /// <summary>
    /// Uses the same 1–50 rule as InitData to choose between the in-rank and not-in-rank text.
    /// </summary>
    private void SetMyRank()
    {
        int rank = TimeLimitLotteryModel.inst.MyRank;
        if (rank > 50 || rank <= 0)
        {
            mMyRank.text = Lang.get("TimeLimit_curNotInRank");
        }
        else
        {
            mMyRank.text = Lang.get("TimeLimit_curInRank", rank.ToString());
        }
    }
    /// <summary>
    /// Timer callback that keeps the single-draw cost label and free-draw countdown current. The
    /// countdown label is shown while FreeLotteryCd is positive and hidden once it reaches zero.
    /// </summary>
    private void UpdateCdTime()
    {
        if (TimeLimitLotteryModel.inst.FreeLotteryCd > 0)
        {
            if (!mOneCd.gameObject.activeInHierarchy)
            {
                mOneCd.gameObject.SetActive(true);
            }
            SetTextColor(mOneCost, TimeLimitLotteryModel.inst.LotteryOneCost, UserInfoModel.inst.RMB);
            mOneCd.text = "(" + Utils.SecondFormatTohhmmss(TimeLimitLotteryModel.inst.FreeLotteryCd, "h:m:s") + Lang.get("ScriptLang_535");
        }
        else
        {
            if (mOneCd.gameObject.activeInHierarchy)
            {
                mOneCd.gameObject.SetActive(false);
            }
            mOneCost.text = Lang.get("TimeSpecial_freeLabel");
        }
    }

    /// <summary>
    /// Lets other code start a draw through the same checks and server calls as the buttons; the
    /// handlers ignore their GameObject argument, so null is passed.
    /// </summary>
    public void Lottery(TimeLimitLotteryType _type)
    { 
        if(_type == TimeLimitLotteryType.one)
        {
            OnOneLotteryClick(null);
        }
        else
        {
            OnTenLotteryClick(null);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The rank timer is removed on disable and added again in OnEnable when the screen is
        // shown again.
        if (this)
            SetTimeout.remove(OnGetRank);
    }
}
