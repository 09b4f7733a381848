using UnityEngine;
using System.Timers;
using System;

public class ActLotteryCardsView : BaseView
{
    private FUIButton btnLottery_one;
    private FUIButton btnLottery_ten;
    private FUIButton btnLottery_close;
    private FUILabel btnOne_label_free;
    private FUILabel btnOne_label_cost;
    private UISprite btnOne_icon;
    private FUILabel btnTen_label_free;
    private FUILabel btnTen_label_cost;
    private UISprite btnTen_icon;
    public Transform userTittle;
    public Transform backGround;
    public FUITexture bgTex;          //快捷加载动态背景图
    public FUILabel time;              //活动时间

    public bool isInFreeState;      //是否在免费状态

    private AsyncCombiner mCombiner;
    private GameObject mCardsEffectRoot;
    private GameObject mCardsEffectRootNon;
    public ActLotteryCardsModel model;
    private Camera mainCamera;
    private ActLotteryCardsRewardView rewardView;

    private bool mIsSkipShow = false;
    private GameObject mPnlSkillShow;
    private Animator m_AniLotteryShow;
    FUILabel mSkipTips;

    protected override void Awake()
    {
        base.Awake();
        InitNodesGet();
    }

    protected override void Start()
    {
        base.Start();
        model = ActLotteryCardsModel.inst;
        InitNodesResigin();
    }

    private void InitNodesGet()
    {
        mCardsEffectRootNon = find<Transform>(transform, "Content/cardEffectRootNon").gameObject;
        mCardsEffectRoot = find<Transform>(transform, "Content/cardEffectRoot").gameObject;
        btnLottery_one = find<FUIButton>(mCardsEffectRootNon, "btnOne");
        btnLottery_ten = find<FUIButton>(mCardsEffectRootNon, "btnTen");
        btnLottery_close = find<FUIButton>(mCardsEffectRootNon, "btnBack");
        btnOne_label_free = find<FUILabel>(btnLottery_one.transform, "costFree");
        btnOne_label_cost = find<FUILabel>(btnLottery_one.transform, "costSome/num");
        btnOne_icon = find<UISprite>(btnLottery_one.transform, "costSome");
        btnTen_label_free = find<FUILabel>(btnLottery_ten.transform, "costFree");
        btnTen_label_cost = find<FUILabel>(btnLottery_ten.transform, "costSome/num");
        btnTen_icon = find<UISprite>(btnLottery_ten.transform, "costSome");
        userTittle = find<Transform>(mCardsEffectRootNon, "usertittle");
        backGround = find<Transform>(transform, "background");
        bgTex = find<FUITexture>(transform, "background");
        mPnlSkillShow = transform.Find("Content/SkipPanel").gameObject;
        mSkipTips = transform.Find("Content/SkipPanel/tips").GetComponent<FUILabel>();

        //活动时间
        time = find<FUILabel>(mCardsEffectRootNon, "time");

    }

    private void InitNodesResigin()
    {
        btnLottery_one.OnClickCallback = OnLotteryOne;
        btnLottery_ten.OnClickCallback = OnLotteryTen;
        btnLottery_close.OnClickCallback = OnBtnClose;

        mSkipTips.text = Lang.get("Lottery_SkipTip");
        mainCamera = UICamera.mainCamera;
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], userTittle);
        InitBtns();
        InitMyEffection();
        InitBgAndTimes();


    }
    //初始化图片资源和 活动时间
    private void InitBgAndTimes()
    {
        //初始化活动背景
        string url = "ActLotteryCards/" + model.strBackground;
        bgTex.load(url);

        //初始化活动时间
        time.text = GetTime(model.timeStart) + "-" + GetTime(model.timeEnd);
    }

    private void InitBtns()
    {
        SetLabelOnBtn(BtnType.btnOne, model.costOne);
        SetLabelOnBtn(BtnType.btnTen, model.costTen);
    }

    private void InitMyEffection()
    {
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        var mAsyncCombinerHandle = mCombiner.CreateAsyncHandle();
        InitTheEffection("zhaohuan_chouka/Zhaohuan_xianshika", "Zhaohuan_jinka", true, Vector3.zero, mCardsEffectRoot, mAsyncCombinerHandle.Finish);
    }
    private string GetTime(long time)
    {
        DateTime stime = Utils.UnixTimeToDateTime(time);

        string strTime = Lang.get("actLotteryCardsTime", stime.Year.ToString(), stime.Month.ToString(), stime.Day.ToString(), stime.Hour.ToString(), stime.Minute.ToString(), stime.Second.ToString());
        return strTime;
    }
    //再次召唤
    public void LotteryAgin()
    {
        // Repeats whichever draw type was done last, which curType records.
        if (model.curType == BtnType.btnOne) OnLotteryOne(null);
        else OnLotteryTen(null);
    }

    public void OnLotteryOne(GameObject arg)
    {
        model.curType = BtnType.btnOne;

        //过段时间要重新计算
        isInFreeState = model.freeTimesCD - STime.getNowUnixTime() < 0;

        if (model.freeTimeLeft <= 0 || !isInFreeState)
        {
            if (UserInfoModel.inst.RMB >= model.costOne)
            {
                // Premium currency is deducted locally only after the server confirms the draw, so
                // a failed request costs nothing.
                CallBack callback = () =>
                {
                    PlayAnimation(BtnType.btnOne);
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, model.costOne);
                };
                GameNetBase.getNet<ActLotteryCardsNet>().OnLottery(model.ActivityUID, 1, callback);
            }
            else
            {
                OnRmbNotEnough();
            }
        }
        else
        {
            CallBack callback = () =>
            {
                // The free count drops only on server success, and the button is then redrawn so
                // it shows the cost once free draws run out.
                model.freeTimeLeft--;
                SetLabelOnBtn(BtnType.btnOne, model.costOne);
                PlayAnimation(BtnType.btnOne);
            };

            GameNetBase.getNet<ActLotteryCardsNet>().OnLottery(model.ActivityUID, 1, callback);
        }
    }

    public void OnLotteryTen(GameObject arg)
    {
        model.curType = BtnType.btnTen;

        if (UserInfoModel.inst.RMB >= model.costTen)
        {
            CallBack callback = () =>
            {
                PlayAnimation(BtnType.btnTen);
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, model.costTen);
            };
            GameNetBase.getNet<ActLotteryCardsNet>().OnLottery(model.ActivityUID, 10, callback);
        }
        else
        {
            OnRmbNotEnough();
        }
    }

    private void OnRmbNotEnough()
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("ScriptLang_537"),
            btns = Lang.get("cancelOrRecharge"),
            callback = (int type, object[] args1) =>
            {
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

    public void PlayAnimation(BtnType type)
    {
        IsShowAnim(true);

        //先关闭这个窗口
        if (null != rewardView) rewardView.Close();

        //召唤声音
        float soundDelay = 0.3f;
        DelayRun(soundDelay, () =>
        {
            Audio.PlaySound("EffectUI/common_summon_light");
        });

        // The reward panel opens 4.875 s later, after the draw animation, unless a tap skips it
        // first.
        float showDelay = 4.875f;
        SetSkipShow(true);
        DelayRun(showDelay, () =>
         {
             SetSkipShow(false);
             //这个camera放在这里就不会有闪屏的问题
             mainCamera.enabled = true;
             rewardView = GetWidgets<ActLotteryCardsRewardView>(ViewInfo.DicGet("LotteryRewardContent"), transform);
             rewardView.ShowReward(type);
         });
    }

    public void IsShowAnim(bool isSHow)
    {
        mCardsEffectRoot.gameObject.SetActive(isSHow);
        mCardsEffectRootNon.gameObject.SetActive(!isSHow);
        SetAnim(isSHow);
        mainCamera.enabled = !isSHow;
        backGround.transform.gameObject.SetActive(!isSHow);
    }
    public void SetAnim(bool show)
    {
        // Turning the effect root off before turning it on makes the effect restart from the
        // beginning on every draw.
        if (show) mCardsEffectRoot.gameObject.SetActive(false);
        mCardsEffectRoot.gameObject.SetActive(show);
    }

    public void SetLabelOnBtn(BtnType btnType, int cost = 0)
    {
        bool isShowFreeText = true;
        if (btnType == BtnType.btnOne)
        {
            //过段时间要重新计算
            isInFreeState = model.freeTimesCD - STime.getNowUnixTime() < 0;

            if (model.freeTimeLeft <= 0 || !isInFreeState)
            {
                isShowFreeText = false;
                btnOne_label_cost.text = "X" + cost;
            }
            btnOne_label_free.gameObject.SetActive(isShowFreeText);
            btnOne_icon.gameObject.SetActive(!isShowFreeText);
        }
        else
        {
            btnTen_label_cost.text = "X" + cost;
            btnTen_label_free.gameObject.SetActive(false);
            btnTen_icon.gameObject.SetActive(true);
        }
    }

    public void OnBtnClose(GameObject arg)
    {
        GlobalEvent.dispatch(eEventName.ActLotteryCardsClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    public void InitTheEffection(string path, string name, bool active, Vector3 vec, GameObject parent, CallBack call)
    {
        Loader.getUIEffect(path, parent.transform, (DynamicGameObject effect) =>
        {
            effect.name = name;
            effect.gameObject.SetActive(active);
            // The effect loads into a hidden parent, so nothing shows until IsShowAnim activates
            // it.
            parent.SetActive(false);
            effect.transform.localPosition = vec;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
            // Tells the async combiner that this load is done.
            call();
        });
    }

    public override void Close()
    {
        base.Close();
    }
    public void OnBtnDetails(GameObject arg)
    {

    }



    private void SetSkipShow(bool bSkip)
    {
        mIsSkipShow = bSkip;
        mPnlSkillShow.SetActive(bSkip);
    }


    private void SkipLotteryAnim()
    {
        m_AniLotteryShow = mCardsEffectRoot.transform.Find("Zhaohuan_jinka").GetComponentInChildren<Animator>();
        // If the effect has not loaded yet there is no animator, so a tap does nothing and the
        // timed reveal goes ahead as usual.
        if (m_AniLotteryShow == null)
            return;
        // Jumps the animator to normalized time 1 so the effect shows its final frame.
        m_AniLotteryShow.Play("Zhaohuan_xianshika", 0, 1.0f);

        SetSkipShow(false);
        mainCamera.enabled = true;
        rewardView = GetWidgets<ActLotteryCardsRewardView>(ViewInfo.DicGet("LotteryRewardContent"), transform);
        rewardView.ShowReward(model.curType);
    }

    protected override void Update()
    {
        base.Update();

        if (mIsSkipShow)
        {
            // Any press held while the skip panel is up skips the show; SkipLotteryAnim clears
            // mIsSkipShow so it fires only once.
            if (Input.GetMouseButton(0))
            {
                Log.l("Pase the lottery show...");
                // Stops pending DelayRun callbacks; if they ran they would open a second reward
                // panel.
                StopAllCoroutines();
                // This flag stays set on the model, and the reward panel uses it to decide whether
                // owned heroes get an animation.
                model.IsSkipLotteryShow = true;
                SkipLotteryAnim();
            }
        }
    }
}
