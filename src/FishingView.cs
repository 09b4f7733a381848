/*
 * 海钓
 */
using System.Collections.Generic;
using UnityEngine;
public partial class FishingView : BaseView
{
    #region 变量定义
    public Transform UI_userTittle;
    private CommonUserTittle UserTittle;
    private double mEndTime = 0f;
    private float mDownCountTime = 0f;
    /// <summary>
    /// The seconds from the cast until the bite window opens. It comes from the server in
    /// BeginGameEvent.
    /// </summary>
    private float mWaitTime = 0f;
    //上钩时间
    private float mUpFishTime = 0f;
    //不点击担待时间
    private float mOverTime = 0f;
    private int mDownCount = 0;
    //统一定时器 1S
    private float t = 1f;
    /// <summary>
    /// The start time returned by the server for the current cast. getFishingTime subtracts it from
    /// the current Unix time.
    /// </summary>
    private long fishTime = 0;
    //是否可以钓鱼
    private bool isFish = false;

    private Transform mTrans;
    /// <summary>
    /// Two handles are created. handle2 is finished in the background texture's load callback and
    /// handle at the end of Awake, and Finish is registered as the combiner's completion call.
    /// </summary>
    private AsyncCombiner mCombiner;
    private FishingModel mModel;
    private FishingConfig mConfig;
    /// <summary>
    /// The seconds elapsed since the current cast began. Update compares it against the timing
    /// fields to pick the phase.
    /// </summary>
    private float mTimeCount;
    //钓鱼次数
    private FUILabel mRemainCount;
    //按钮组
    private FUIButton mHelpBtn;  
    private FUIButton mExitBtn;  
    private FUIButton mRankBtn;  
    private FUIButton mAwardBtn;
    private FUIButton mBeginBtn;
    //钓鱼背景
    private Transform mBeffect;
    //离开按钮
    private FUIButton mLeaveBtn;
    private GameObject mRedPoint;

    private FUIButton plus;
    //时间菜单
    private FUILabel time;
    private GameObject mFFaildPanel;
    private GameObject mFSuccessPanal;
    private FUILabel mGetFishState;
    private FUITexture mGetFishHead;
    private FUILabel mGetFishWeight;
    private FUILabel mGetFishType;
    private FUILabel mGetFishDesc;
    private FUILabel mGetFishDesc1;
    private FUIButton mfaildExitBtn;
    private FUIButton msuccessExitBtn;

    private Transform mFishingEffect0;
    private Transform mFishingEffect1;
    private Transform mFishingEffect2;



    private List<FishingConfig> fishCfg;
    private List<FishingConfig> fishCfg1;
    private List<FishingConfig> fishCfg2;

    /// <summary>
    /// Filled by MatchCfgData with one entry per grouped config, so the same group list can appear
    /// several times.
    /// </summary>
    public List<List<FishingConfig>> fishCfgs;

    private GameObject target;

    /// <summary>
    /// The current cast phase. Each branch in Update checks it so that its setup runs once per
    /// phase, not every frame.
    /// </summary>
    UpdateType type;

    GameObject texiao;

    GameObject mask;

    private float fishingTime;
    #endregion


    #region 组件获取
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform content = mTrans.Find("Content");
        UI_userTittle = find<Transform>("Content/root");
        this.mask = find("Content/Mask");
        this.texiao = find("Content/fishingsuccessPanel/texiao");
        mRankBtn = find<FUIButton>(content, "rankBtn");
        mAwardBtn = find<FUIButton>(content, "awardBtn");
        mLeaveBtn = find<FUIButton>(content, "leaveBtn");
        mBeginBtn = find<FUIButton>(content, "beginBtn");
        mBeffect = find<Transform>(content, "Beffect");
       
        mRemainCount = find<FUILabel>(content, "remaincount/Label");
        plus  = find<FUIButton>(content, "remaincount/plus");
        time = find<FUILabel>(content, "time/Label");
        mHelpBtn = find<FUIButton>(content, "helpBtn");
        mExitBtn = find<FUIButton>(content, "exitBtn");

        Transform panle = content.Find("PlayPanel");
        target = find("Content/PlayPanel/showRole/diaoyu");
        //鱼上钩 钓鱼失败
        panle = content.Find("fishingfialdPanel");
        mFFaildPanel = panle.gameObject;
        mGetFishDesc = find<FUILabel>(panle, "desc");
        mGetFishDesc1 = find<FUILabel>(panle, "desc1");
        mfaildExitBtn = find<FUIButton>(panle, "Mask");
       
        //鱼上钩 钓鱼成功
        panle = content.Find("fishingsuccessPanel");
        mFSuccessPanal = panle.gameObject;
        mGetFishState = find<FUILabel>(panle, "fishback/state");
        mGetFishHead = find<FUITexture>(panle, "fishback/head");
        mGetFishWeight = find<FUILabel>(panle, "fishback/jieguo/desc");
        mGetFishType = find<FUILabel>(panle, "fishback/jieguo/type");
        msuccessExitBtn = find<FUIButton>(panle, "Mask");

        mRedPoint =  mAwardBtn.transform.Find("point").gameObject;

        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        AsyncCombiner.AsyncHandle handle = mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle handle2 = mCombiner.CreateAsyncHandle();

        find<FUITexture>(content, "bg").load("BgTexture/bg_fishing", () =>
        {
            // The Unity object bool check is false once the view has been destroyed, so a late
            // load callback does not finish the handle.
            if (this) handle2.Finish();
        }, true);



        mFishingEffect0 = find<Transform>(content, "effect0/diaoyu_0");
        mFishingEffect1 = find<Transform>(content, "effect1/diaoyu_1");
        mFishingEffect2 = find<Transform>(content, "effect2/diaoyu_2");

        mModel = FishingModel.inst;
        // Every cast uses the timing values from config row "1"; only the wait time comes from the
        // server.
        mConfig = GameConfig.get<FishingConfig>("1");
        mEndTime = (mModel.endTime - STime.getNowDateTime()).TotalSeconds;

        MatchCfgData();
        // Starts on the idle fishing_0 effect.
        EffectShow(FishingPort.fishing_0);
        handle.Finish();
    }
    #endregion

    #region 组件事件绑定
    protected override void Start()
    {
        base.Start();
        mHelpBtn.OnClickCallback = HelpShowEvent;
        mExitBtn.OnClickCallback = ExitThisUiEvent;
        mRankBtn.OnClickCallback = RankShowEvent;
        mAwardBtn.OnClickCallback = GiveAwardShowEvent;
        mBeginBtn.OnClickCallback = BeginGameEvent;
        plus.OnClickCallback = plusClick;

         UserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UI_userTittle);
        UserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);


        mfaildExitBtn.OnClickCallback = (GameObject go) => 
        {
            mFFaildPanel.SetActive(false);
        };
        msuccessExitBtn.OnClickCallback = (GameObject go )=>
        {
            mFSuccessPanal.SetActive(false);
        };
        // At start the Begin button is visible and the Leave button is hidden.
        SateBtnActive(false);
        UpdateRedPoint();
    }



    void plusClick(GameObject go)
    {
        FishBuyTips tips=GetWidgets<FishBuyTips>(ViewInfo.TransfDic["buyTips"], mTrans);
        // Passes the purchase price and the purchases left, BuyCount minus haveBuyCount.
        tips.shouView(mModel.buyMoney, mModel.BuyCount - mModel.haveBuyCount);
    }

    /// <summary>
    /// Sorts every FishingConfig into a group by type 1, 2 or 3; other types are skipped. Each
    /// matching config also appends its group list to fishCfgs. For example, three type-1 fish put
    /// fishCfg into fishCfgs three times.
    /// </summary>
    public void MatchCfgData()
    {
        fishCfg = new List<FishingConfig>();
        fishCfg1 = new List<FishingConfig>();
        fishCfg2 = new List<FishingConfig>();
        fishCfgs = new List<List<FishingConfig>>();
        Dictionary<string, ConfigData> configList = GameConfig.getConfig<FishingConfig>();
        foreach ( ConfigData value in configList.Values)
        {
            
            FishingConfig fishConfig = value as FishingConfig;
            switch (fishConfig.type)
            {
                case 1:
                    fishCfg.Add(fishConfig);
                    fishCfgs.Add(fishCfg);
                    break;
                case 2:
                    fishCfg1.Add(fishConfig);
                    fishCfgs.Add(fishCfg1);
                    break;
                case 3:
                    fishCfg2.Add(fishConfig);
                    fishCfgs.Add(fishCfg2);
                    break;
            }
        }
        
    }

    #endregion
    //钓鱼动画播放
    protected override void Update()
    {
        base.Update();

        // Once a second or more has built up, t resets to 0, dropping the remainder. The countdown
        // and the remaining casts (haveBuyCount + freeCount - playtodayCount) are then redrawn.
        t += Time.deltaTime;
        if( t >= 1)
        {
            t = 0f;
            UpdateTime();
            mRemainCount.text = Lang.get("RemianFishingCount",mModel.haveBuyCount + mModel.freeCount - mModel.playtodayCount);
        }
        // Phases with wait 3, upFish 2 and over 4: 0–3 s waiting (fishing_3), 3–5 s bite
        // (fishing_2), 5–9 s late (fishing_1), and past 9 s an automatic failure. An elapsed time
        // exactly at 3 or 5 matches no branch, so the previous phase carries on for that frame.
        if (isFish)
        {
            mTimeCount += Time.deltaTime;
            if (mTimeCount > mUpFishTime + mOverTime + mWaitTime) 
            //大于等待时间 + 上钩时间 + 不操作时间
            {
                if (type == UpdateType.type1)
                {
                    return;
                }
                
                // Automatic failure: it reports failure, lowers freeCount locally, restores Begin,
                // hides the mask, returns to idle and stops the phase loop by clearing isFish.
                type = UpdateType.type1; //钓鱼失败
                //服务器请求
                GameSucceed(0);
                mModel.freeCount--;
                SateBtnActive(false);
                mask.SetActive(false);
                fishingTime = mTimeCount;
                mTimeCount = 0;
                Log.l("faild");
                EffectShow(FishingPort.fishing_0);
                type = UpdateType.type0;
                isFish = false;
            }
            else if (mTimeCount < mWaitTime && mTimeCount > 0)
            {
                if (type == UpdateType.type2)
                {
                    return;
                }

                type = UpdateType.type2;
                mBeffect.gameObject.SetActive(false);
                EffectShow(FishingPort.fishing_3);
                // Leave's handler is swapped on each phase change, so a click reports whatever the
                // phase is at that moment. Leaving while still waiting reports failure (0).
                mLeaveBtn.OnClickCallback = (GameObject go )=> 
                {
                    // fishingTime is captured before GameSucceed, which reads it through
                    // getFishingTime.
                    fishingTime = mTimeCount;
                    mTimeCount = 0;
                    GameSucceed(0);
                    mModel.freeCount--;
                    SateBtnActive(false);
                    mask.SetActive(false);
                    EffectShow(FishingPort.fishing_0);
                    type = UpdateType.type0;
                    isFish = false;
                };
	        }
		    else if(mTimeCount > mWaitTime && mTimeCount < mUpFishTime + mWaitTime) 
		    {
                if (type == UpdateType.type3)
			    {
			        return;
			    }

                type = UpdateType.type3;
                mBeffect.gameObject.SetActive(true);
                EffectShow(FishingPort.fishing_2);
                // Leaving during the bite window is the only path that reports success (1).
                mLeaveBtn.OnClickCallback = (GameObject go) =>
                {
                    fishingTime = mTimeCount;
                    mTimeCount = 0;
                    GameSucceed(1);
                    mModel.freeCount--;
                    SateBtnActive(false);
                    mask.SetActive(false);
                    EffectShow(FishingPort.fishing_0);
                    type = UpdateType.type0;
                    isFish = false;
                };
		    }
			else if(mTimeCount > mUpFishTime + mWaitTime) 
            {
                if (type == UpdateType.type4)
			       return;

                type = UpdateType.type4;
                EffectShow(FishingPort.fishing_1);
                // Leaving after the bite window but before the timeout still reports failure (0).
                mLeaveBtn.OnClickCallback = (GameObject go ) =>
                {
                    fishingTime = mTimeCount;
                    mTimeCount = 0;
                    GameSucceed(0);
                    mModel.freeCount--;
                    SateBtnActive(false);
                    mask.SetActive(false);
                    EffectShow(FishingPort.fishing_0);
                    type = UpdateType.type0;
                    isFish = false;
                };
			}


        }
    }
    private void UpdateTime()
    {
        //获取剩余时间
        long t = STime.DateTimeToStamp(mModel.endTime) - STime.getNowUnixTime();
        if (t > 0)
        {
            //格式化
            int day = (int)t / 60 / 60 / 24;
            if (day < 0)
            {
                day = 0;
            }
            int hour = (int)t / 60 / 60 % 24;
            int min = (int)t / 60 % 60;
            int sec = (int)t % 60;
            time.setText(Lang.get("Fishing_time", day, hour, min, sec));
        }
        else
        {
            // Once the end time has passed, the view shows the end text and closes.
            time.setText(Lang.get("ArmyBoss_activityEnd"));
            CloseAndDispatchFullView();
        }
    }

    /// <summary>
    /// If fishingTime falls strictly between mWaitTime and mWaitTime + 2, it is scaled by 10 and
    /// truncated. For example, with a wait of 3, a fishingTime of 3.46 returns 34. Otherwise it
    /// uses the time since fishTime modulo 60, times 10, so 75 returns 150.
    /// </summary>
    int getFishingTime()
    {
        int time = 0;
        long s = 0;
        s = STime.getNowUnixTime() - fishTime;
        time = (int)s % 60;
        if(mWaitTime<fishingTime&& fishingTime < mWaitTime + 2)
        {
            // This also overwrites fishingTime with the scaled value.
            fishingTime *= 10;
            return (int)fishingTime;
        }
        return time*10;
    }

    /// <summary>
    /// type 1 reports a catch and 0 a failure. OnFishFinish receives the server's answer.
    /// </summary>
    void GameSucceed(int type)
    {
        GameNetBase.getNet<FishingNet>().FishingFish((int)mModel.ActivityUID,OnFishFinish, type, getFishingTime());
    }

    /// <summary>
    /// Server result of a cast: type 1 shows the caught fish (its FishingConfig keyed by fish
    /// type, as in the rank list), type 0 the failed panel. The score may have changed, so the
    /// award red point is refreshed.
    /// </summary>
    void OnFishFinish(int type, FishFinishInfo info)
    {
        if (type == 1)
        {
            FishingConfig cfg = GameConfig.get<FishingConfig>(info.mFishtype.ToString());
            mFSuccessPanal.SetActive(true);
            mGetFishHead.load(cfg.icon);
            mGetFishType.text = cfg.name;
            mGetFishWeight.text = info.mFishWeight.ToString();
        }
        else if (type == 0)
        {
            mFFaildPanel.SetActive(true);
        }
        UpdateRedPoint();
    }

    private void BeginGameEvent(GameObject go)
    {
        // A cast needs at least one remaining try, counting free and bought tries minus those
        // already used today.
        if (mModel.freeCount + mModel.haveBuyCount - mModel.playtodayCount  > 0)
        {
            // The server answers with the start time and the wait length. isFish is set last so
            // that Update only starts the phases once every timing field has been filled.
            GameNetBase.getNet<FishingNet>().FishingStart((int)mModel.ActivityUID, (long time,float wait) => 
            {
                mDownCountTime = mConfig.downCount;
                mWaitTime = wait;
                mUpFishTime = mConfig.upFishTime;
                mOverTime = mConfig.overTime;
                SateBtnActive(true);
                fishTime = time;
                mask.SetActive(true);
                isFish = true;
            });
            
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RemianFishingCountNot"), Vector3.zero);
    }

    /// <summary>
    /// Leave and Begin are always shown in opposite states.
    /// </summary>
    private void SateBtnActive(bool isActive )
    {
        mLeaveBtn.gameObject.SetActive(isActive);
        mBeginBtn.gameObject.SetActive(!isActive);
    }

    public void UpdateRedPoint()
    {
        bool i = mModel.CheckAwardRedPoint();
        mRedPoint.SetActive(i);
    }

    private void HelpShowEvent(GameObject go)
    {
        mBeffect.gameObject.SetActive(false);
        //帮助按钮
        CommonRuleWidget c = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["help"], mTrans);
        // The rule widget is filled with the FishingRuleConfig data.
        c.SetData(Config.getConfig<FishingRuleConfig>());
    }

    private void ExitThisUiEvent(GameObject go)
    {
        
        SyncUiEvent s = new SyncUiEvent();
        CloseAndDispatchFullView(s);
        s.TryFinish();
       
    }

    private void RankShowEvent(GameObject go)
    {
        mBeffect.gameObject.SetActive(false);
        // Rank data is fetched from the server first, and the view opens in the callback on the
        // default total tab.
        GameNetBase.getNet<FishingNet>().FishingRank((int)mModel.ActivityUID,()=> 
        {
            FishingRankView rank = GetWidgets<FishingRankView>(ViewInfo.TransfDic["rank"], mTrans);
            rank.InitView();
        });
    }

    private void GiveAwardShowEvent(GameObject go)
    {
        mBeffect.gameObject.SetActive(false);

        // The same rank request runs before the reward widget opens.
        GameNetBase.getNet <FishingNet>().FishingRank((int)mModel.ActivityUID, () =>
        {
            BonusWidgets bonus = GetWidgets<BonusWidgets>(ViewInfo.TransfDic["get"], mTrans);
        });
       
    }
   

    /// <summary>
    /// Activates only the children of target whose tag equals the enum name, for example
    /// "fishing_2", and hides the rest.
    /// </summary>
    private void targetStart(FishingPort prot )
    {
        for (int i = 0; i < target.transform.childCount; i++)
        {
            if (target.transform.GetChild(i).tag == prot.ToString())
            {
                GameObject go = target.transform.GetChild(i).gameObject;
                go.SetActive(true);
            }
            else
            {
                GameObject go = target.transform.GetChild(i).gameObject;
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 特效管理器    
    /// </summary>
    private void EffectShow(FishingPort prot )
    {
        // Does nothing when the "diaoyu" child was not found in Awake.
        if (target != null)
        {
            targetStart(prot);
        }

    }
}
