/*
 * Builds and refreshes the daily sign-in panel from the shared SignInModel.Inst data. Awake caches
 * the child nodes, hides the item template and the reward popup, and makes the panel transparent.
 * Start reveals the panel, registers global events, builds the user title and calls RefreshView.
 * RefreshView fills the user info, rebuilds the month items and then the accumulative items, which
 * in turn call Finish once all of them report loaded. It then updates the sign-in labels and the
 * month hero. ShowSignInReward opens the reward popup, the SignInCloseReward event hides it, and
 * OnDestroy destroys the built items and resets the model's RepairSignInIndex.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 签到 和 补签界面。
/// </summary>
public class SignInView : BaseView {
    /// <summary>
    /// Cached transform that every Find lookup in Awake starts from; the paths are fixed, so a
    /// renamed node makes Find return null and the GetComponent call throw.
    /// </summary>
    private Transform                       mTransform;                                 //自浅透视图
    private FUIButton                       mCloseBtn;                                  //关闭按钮
    private FUILabel                        mTitleLabel;                                //顶部月份提示
    private FUILabel                        mSignedFlagLabel;                           //顶部已签标志
    /// <summary>
    /// Template cloned for both the month and the accumulative items; it is deactivated in Awake
    /// and each clone is activated on its own.
    /// </summary>
    private GameObject                      mSignInItemPrefabs;                         //签到item预设
    private Transform                       mTotalRewardPanel;                          //累计奖励面板
    private GameObject                      mMonthItemContainer;                        //月份item容器
    private GameObject                      mTotalSignRewardContainer;                  //累积签到奖励容器
    private FUILabel                        mTotalCountLabel;                           //累计签到天数显示

    /// <summary>
    /// Rebuilt on every InitMonthRewardItem; stays null until the first build, which is why
    /// RefreshRepairDays returns early while it is null.
    /// </summary>
    private List<SignInItemView>            mMonthItemList;                             //月份签到item列表
    /// <summary>
    /// Filled by InitTotalRewardItem and emptied by ClearTotalRewardItemList, which destroys each
    /// item's GameObject.
    /// </summary>
    private List<SignInItemView>            mTotalSignRewardList;                       //累积签到reward列表
    private CommonUserTittle                m_userTittle;                               // 玩家基础信息
    private GameObject                      m_tittleParent;                             // 玩家基础信息挂载节点

    /// <summary>
    /// Script added in Awake to the SignInRewardContent node; it stays inactive until
    /// ShowSignInReward and is hidden again by OnCloseReward.
    /// </summary>
    SignInRewardView                        mRewardView;                                // 签到、补签奖励界面

    private FUITexture                      m_heroIcon;                                 // 英雄图标
    private UILabel                         m_heroName;                                 // 英雄名
    private UILabel                         m_heroConstellation;                        // 英雄星座
    private UIGrid                          m_starGrid;                                 // 英雄星级管理 UIGrid
    private GameObject                      m_starItem;                                 // 英雄星级
    /// <summary>
    /// Passed into each month item's SetBaseConfigData.
    /// </summary>
    private UIPanel                         m_monthPanel;
    private UILabel                         m_userName;                                 // 玩家名
    private UILabel                         m_userLv;                                   // 玩家等级
    private UISprite                        m_userExpPro;                               // 玩家经验条
    /// <summary>
    /// Switched between Normal and Disable from SignInModel.Inst.canGetTotalReward in Start,
    /// ShowSignInReward and RefreshTotalRewardItemList.
    /// </summary>
    private FUIButton                       mTotalRewardBtn;                            //累计签到领取按钮

    /// <summary>
    /// 初始化相关数据
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mTransform = this.transform;
        mCloseBtn = mTransform.Find("Content/WindowBackground/Close").GetComponent<FUIButton>();
        mTitleLabel = mTransform.Find("Content/Title/MonthLabel").GetComponent<FUILabel>();
        mSignedFlagLabel = mTransform.Find("Content/Title/Label").GetComponent<FUILabel>();
        mSignInItemPrefabs = mTransform.Find("Content/SignInItem").gameObject;
        mSignInItemPrefabs.SetActive(false);
        mMonthItemContainer = mTransform.Find("Content/MonthRewardPanel/Container").gameObject;
        mTotalRewardPanel = mTransform.Find("Content/TotalRewardPanel");
        mTotalSignRewardContainer = mTransform.Find("Content/TotalRewardPanel/Container").gameObject;
        mTotalCountLabel = mTransform.Find("Content/TotalSignReward/CountLabel").GetComponent<FUILabel>();
        m_tittleParent = mTransform.Find("Content/UserTittle").gameObject;
        GameObject _rewardParent = mTransform.Find("Content/SignInRewardContent").gameObject;
        m_heroIcon = mTransform.Find("Content/MonthRewardHero/heroTextureRoot/heroTexture").GetComponent<FUITexture>();
        m_heroName = mTransform.Find("Content/MonthRewardHero/heroName").GetComponent<UILabel>();
        m_heroConstellation = mTransform.Find("Content/MonthRewardHero/heroName/constellation").GetComponent<UILabel>();
        m_starGrid = mTransform.Find("Content/MonthRewardHero/starGrid").GetComponent<UIGrid>();
        m_starItem = mTransform.Find("Content/MonthRewardHero/star").gameObject;
        m_userName = mTransform.Find("Content/UserTittle/userName").GetComponent<UILabel>();
        m_userLv = mTransform.Find("Content/UserTittle/userName/lvBg/lv").GetComponent<UILabel>();
        m_userExpPro = mTransform.Find("Content/UserTittle/userName/lvBg/progress").GetComponent<UISprite>();
        // The node is deactivated before SignInRewardView is added, so the popup starts hidden
        // until ShowSignInReward activates it.
        _rewardParent.SetActive(false);
        mRewardView = GameUtils.AddScript<SignInRewardView>(_rewardParent);
        m_monthPanel = mTransform.Find("Content/MonthRewardPanel").GetComponent<UIPanel>();
        mTotalRewardBtn = Utils.FindObj<FUIButton>(mTransform, "Content/TotalRewardBtn");
        // Pairs with the Finish() call that InitTotalRewardItem makes once every accumulative item
        // has reported loaded.
        SetManuallyFinish();
        UIPanel panel1 = gameObject.GetComponent<UIPanel>();
        // Hidden here and made visible again in Start, either at once or after the async loads
        // complete.
        panel1.AlphaVisible = false;
    }

    /// <summary>
    /// 显示
    /// </summary>
    protected override void Start() {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // With an AsyncCombiner the reveal waits for its completion call, which also turns on
        // every "Effect" child in both containers; without one the panel shows at once and the
        // effects stay as they are.
        if (AsyncCombiner != null) {
            AsyncCombiner.AddCompletionCall(
            delegate {
                UIPanel panel1 = gameObject.GetComponent<UIPanel>();
                panel1.AlphaVisible = true;
                for (int i = 0; i < mTotalSignRewardContainer.transform.childCount; i++) {
                    // Each child must have an "Effect" node; for a child without one, Find returns
                    // null and the SetActive call throws.
                    mTotalSignRewardContainer.transform.GetChild(i).Find("Effect").gameObject.SetActive(true);
                }
                for (int i = 0; i < mMonthItemContainer.transform.childCount; i++) {
                    mMonthItemContainer.transform.GetChild(i).Find("Effect").gameObject.SetActive(true);
                }
            });
        } else {
            panel.AlphaVisible = true;
        }
        base.Start();
        // 注册事件
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoVipLevelChange, RefreshView);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RefreshDataAndView, RefreshView);
        // After a sign-in call returns, the glow on the accumulative items is recomputed.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CallSignInBack, RefreshAmassAwardEff);
        mTotalRewardBtn.OnClickCallback = OnTotalRewardBtn;

        // The title widget is cloned from the ViewInfo entry "UserTittle" under m_tittleParent and
        // then gets a CommonUserTittle script.
        GameObject titleObj = NGUITools.AddChild(m_tittleParent, ViewInfo.DicGet("UserTittle").gameObject);
        m_userTittle = titleObj.AddComponent<CommonUserTittle>();
        mCloseBtn.OnClickCallback = OnCloseView;
        // Builds the content before the claim button state is set below.
        RefreshView(null);
        if (SignInModel.Inst.canGetTotalReward) {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Normal, "");
        } else {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Disable, "");
            // Only the disabled branch changes the label's effect colour.
            find<FUILabel>((mTotalRewardBtn).gameObject, "Label").effectColor = new Color(0.17f, 0.17f, 0.17f);
        }
        // Fired by the daily rollover event; OnDayUpdate refetches the data and rebuilds the view.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, OnDayUpdate);
        // Registered directly on GlobalEvent, unlike the listeners above, and removed explicitly
        // in OnDestroy.
        GlobalEvent.add(eEventName.SignInCloseReward, OnCloseReward);
    }

    /// <summary>
    /// 日期更新时刷新界面
    /// </summary>
    /// <param name="args"></param>
    private void OnDayUpdate(params object[] args) {
        Log.l("签到每天刷新了");
        // The model cache is cleared first, and RefreshView runs only inside the server callback,
        // so the rebuild reads the fetched data rather than the cleared state.
        SignInModel.Inst.Clear();
        GameNetBase.getNet<SignInNet>().GetSignInInfo(new CallBack(delegate {
            RefreshView(null);
        }));
    }

    /// <summary>
    /// 点击累计签到领取按钮
    /// </summary>
    /// <param name="_go"></param>
    private void OnTotalRewardBtn(GameObject _go) {
        // The claim request is dispatched only when the model says the total reward is claimable;
        // otherwise only a tip is shown.
        if (SignInModel.Inst.canGetTotalReward) {
            GlobalEvent.dispatch(eEventName.SignInCallServer, SignInItemAreaType.totalItemArea);
        } else {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
        }
    }

    /// <summary>
    /// 关闭签到
    /// </summary>
    /// <param name="args"></param>
    private void OnCloseReward(object[] args) {
        mRewardView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示签到&补签奖励界面
    /// </summary>
    /// <param name="data"></param>
    /// <param name="rewardType"></param>
    public void ShowSignInReward(List<SignRewardItemConfigData> data, SignInRewardType rewardType) {
        // Recomputes the claim button from the current model before the popup opens.
        if (SignInModel.Inst.canGetTotalReward) {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Normal, "");
        } else {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Disable, "");
            find<FUILabel>((mTotalRewardBtn).gameObject, "Label").effectColor = new Color(0.17f, 0.17f, 0.17f);
        }
        mRewardView.gameObject.SetActive(true);
        mRewardView.SetRewardData(data, rewardType);
        // Updates the month item states and the header labels after a sign-in or a repair sign-in.
        RefreshRepairDays();
    }

    /// <summary>
    /// 刷新签到状态
    /// </summary>
    private void RefreshRepairDays() {
        // Does nothing when the month items have not been built yet.
        if (mMonthItemList == null)
            return;
        for (int i = 0; i < mMonthItemList.Count; i++)
            mMonthItemList[i].CheckState();
        SignInModel _signInModel = SignInModel.Inst;
        // Chooses between the two header texts by todayIsSignIned.
        mSignedFlagLabel.text = (_signInModel.todayIsSignIned ? Lang.get("ScriptLang_460") : Lang.get("ScriptLang_461"));
        // Shows progress as total/target; for example, 5 signed days with a target of 7 gives
        // "5/7".
        mTotalCountLabel.text = _signInModel.mSignInTotalDays + "/" + _signInModel.totalRewardDays;
    }

    /// <summary>
    /// 刷新设置累计奖励签到的item列表
    /// </summary>
    public void RefreshTotalRewardItemList() {
        // Old items are destroyed at once and the new ones are built 0.2 seconds later through
        // DelayRun.
        ClearTotalRewardItemList();
        DelayRun(0.2f, InitTotalRewardItem);
        if (SignInModel.Inst.canGetTotalReward) {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Normal, "");
        } else {
            FunOpenManager.GetInstance().SetBtn((mTotalRewardBtn).gameObject, eFunOpenButtonState.Disable, "");
            find<FUILabel>((mTotalRewardBtn).gameObject, "Label").effectColor = new Color(0.17f, 0.17f, 0.17f);
        }

    }

    /// <summary>
    /// 刷新累计签到领取按钮特效
    /// </summary>
    /// <param name="args"></param>
    private void RefreshAmassAwardEff(params object[] args) {
        // The glow is on once the signed days reach the target; for example, 7 >= 7 gives true and
        // 6 >= 7 gives false. Role rewards also get true as the second flag.
        bool _islight = (SignInModel.Inst.mSignInTotalDays >= SignInModel.Inst.totalRewardDays)? true : false;
        for (int i = 0; i < mTotalSignRewardContainer.transform.childCount; i++) {
            Transform _tran = mTotalSignRewardContainer.transform.GetChild(i);
            // Assumes every child of the container has a SignInItemView.
            SignInItemView _itemView = GameUtils.GetScript<SignInItemView>(mTotalSignRewardContainer.transform.GetChild(i));
            if (_itemView.baseConfigData.goodsResType == Def.GoodsResType.role) {
                _itemView.SetEffectState(_islight, true);
            } else
                _itemView.SetEffectState(_islight, false);
        }
    }

    /// <summary>
    /// 生成设置累计奖励的item
    /// </summary>
    private void InitTotalRewardItem() {
        // Finish runs only after every handle created in the loop below has completed.
        AsyncCombiner _combiner = new AsyncCombiner();
        _combiner.AddCompletionCall(delegate() {
            Finish();
        });
        Utils.clearChild(mTotalSignRewardContainer.transform);
        UIGrid _uiGrid = mTotalSignRewardContainer.GetComponent<UIGrid>();
        List<SignRewardItemConfigData> _totalData = SignInModel.Inst.totalRewardList;
        SignInModel _model = SignInModel.Inst;
        mTotalCountLabel.text = _model.mSignInTotalDays + "/" + _model.totalRewardDays;
        bool _islight = (_model.mSignInTotalDays >= _model.totalRewardDays)? true : false;
        mTotalSignRewardList = new List<SignInItemView>();
        // Scrolling is switched off when there are 3 or fewer entries; with 4 or more it is left
        // as it was, not re-enabled here.
        if (!(_totalData.Count > 3)) {
            mTotalRewardPanel.GetComponent<UIScrollView>().enabled = false;
        }
        for (int i = 0; i < _totalData.Count; i++) {
            GameObject _go = NGUITools.AddChild(mTotalSignRewardContainer, mSignInItemPrefabs);
            SignInItemView _itemView = GameUtils.GetScript<SignInItemView>(_go.transform);
            _itemView.gameObject.SetActive(true);
            if (_totalData[i].goodsResType == Def.GoodsResType.role) {
                _itemView.SetEffectState(_islight, true);
            } else
                _itemView.SetEffectState(_islight, false);
            _itemView.itemAreaType = SignInItemAreaType.totalItemArea;

            // Each item gets its own completion handle from the combiner, which is what delays
            // Finish until all of them have loaded.
            _itemView.SetBaseConfigData(_totalData[i], _combiner.CreateAsyncHandle());
            mTotalSignRewardList.Add(_itemView);
        }
        // Repositioned now and again after DelayRun; the `if (this)` check skips the second pass
        // if the view was destroyed in between.
        _uiGrid.Reposition();
        DelayRun(delegate {
            if (this) {
                _uiGrid.Reposition();
            }
        });
    }

    /// <summary>
    /// 生成月签到item&初始化累计奖励item
    /// </summary>
    private void InitMonthRewardItem() {
        // Chains the two builds: the accumulative items are built only after every month item has
        // reported loaded.
        AsyncCombiner _combiner = new AsyncCombiner();
        _combiner.AddCompletionCall(delegate () {
            InitTotalRewardItem();
        });
        Utils.clearChild(mMonthItemContainer.transform);
        mMonthItemList = new List<SignInItemView>();
        List<SignRewardItemConfigData> _monthData = SignInModel.Inst.monthRewardList;
        for (int i = 0; i < _monthData.Count; i++) {
            GameObject _go = NGUITools.AddChild(mMonthItemContainer, mSignInItemPrefabs);
            SignInItemView _itemView = GameUtils.AddScript<SignInItemView>(_go);
            // Placed at zero first; the delayed grid Reposition below lays the items out.
            _go.transform.localPosition = Vector3.zero;
            _go.SetActive(true);
            _itemView.itemAreaType = SignInItemAreaType.monthItemArea;
            // Month items also receive the month panel, unlike the accumulative items.
            _itemView.SetBaseConfigData(_monthData[i], _combiner.CreateAsyncHandle(), m_monthPanel);
            mMonthItemList.Add(_itemView);
        }
        DelayRun(delegate {
            if (this) {
                mMonthItemContainer.GetComponent<UIGrid>().Reposition();
            }
        });
        mTitleLabel.text = Lang.get("ScriptLang_462");
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void OnCloseView(GameObject go) {
        CloseAndDispatchFullView();
    }

    /// <summary>
    /// 清除签到累计奖励列表
    /// </summary>
    private void ClearTotalRewardItemList() {
        if (mTotalSignRewardList != null) {
            for (int i = 0; i < mTotalSignRewardList.Count; i++) {
                // Each entry is destroyed and nulled, then the list is cleared.
                Destroy(mTotalSignRewardList[i].gameObject);
                mTotalSignRewardList[i] = null;
            }
            mTotalSignRewardList.Clear();
        }
        // Runs even when the list is null, so the grid is repositioned in both cases.
        mTotalSignRewardContainer.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    protected override void OnDestroy() {
        GlobalEvent.remove(eEventName.SignInCloseReward, OnCloseReward);
        mCloseBtn.OnClickCallback = null;
        int i = 0;
        if (mMonthItemList != null) {
            for (i = 0; i < mMonthItemList.Count; i++) {
                Destroy(mMonthItemList[i].gameObject);
                mMonthItemList[i] = null;
            }
            mMonthItemList.Clear();
            mMonthItemList = null;
        }
        ClearTotalRewardItemList();
        mTotalSignRewardList = null;
        // Resets the model's repair index to -1 when the view goes away.
        SignInModel.Inst.RepairSignInIndex = -1;
        base.OnDestroy();
    }

    /// <summary>
    /// 更新当天签到奖励显示
    /// </summary>
    private void InitMonthHero(int curMonth) {
        // Config lookup keyed by the month number as a string; for example, month 3 reads key "3".
        SignInMonthHeroConfig _monthCon = GameConfig.get<SignInMonthHeroConfig>(curMonth.ToString());
        // A missing month or role config returns early and leaves the previous hero display
        // unchanged.
        if (_monthCon == null)
            return;
        string _heroId = _monthCon.heroId;
        RoleConfig rolecon = GameConfig.get<RoleConfig>(_heroId);
        if (rolecon == null)
            return;
        // Sizing is applied in the load callback because the texture's size is known only after
        // loading.
        m_heroIcon.load(rolecon.iconShow, delegate {
            m_heroIcon.MakePixelPerfect();
            rolecon.OnMakeTransformPerfect(m_heroIcon, true);
        });
        m_heroName.text = rolecon.name;
        m_heroConstellation.text = rolecon.xzName;
        Utils.clearChild(m_starGrid.transform);
        // Creates one star per config star; for example, star 5 gives five star clones.
        for (int i = 0; i < _monthCon.star; i++) {
            NGUITools.AddChild(m_starGrid.gameObject, m_starItem);
        }
        m_starGrid.repositionNow = true;
    }

    /// <summary>
    /// 初始化玩家数据
    /// </summary>
    private void InitUserInfo() {
        m_userLv.text = UserInfoModel.inst.Lv.ToString();
        m_userName.text = UserInfoModel.inst.Nickname;
        // The bar is full when Lv equals maxExp.
        if(UserInfoModel.inst.Lv == UserInfoModel.inst.maxExp) {
            m_userExpPro.fillAmount = 1.0f;
        } else if(UserInfoModel.inst.Lv == 1) {
            // At level 1 the fill is Exp over GetExpByLv(1); for example, 30 / 100 gives 0.3.
            m_userExpPro.fillAmount = UserInfoModel.inst.Exp / (float)UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv);
        } else {
            // Fill is the progress within the current level; for example, with GetExpByLv(4)=1000,
            // GetExpByLv(3)=600 and Exp=700, the fill is (700-600)/(1000-600) = 0.25.
            float curLvExp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv) - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
            float curLvAddExp = UserInfoModel.inst.Exp - UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv - 1);
            m_userExpPro.fillAmount = curLvAddExp / curLvExp;
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="_args"></param>
    private void RefreshView(params object[] _args) {
        // InitMonthRewardItem runs before RefreshRepairDays so the state check sees the new month
        // list.
        InitUserInfo();
        InitMonthRewardItem();
        RefreshRepairDays();
        InitMonthHero(SignInModel.Inst.currentMonth);
    }
}
