/*
 * Builds and runs the Lapa activity screen. Awake binds the child widgets. Start wires the
 * buttons, fills the static content from configs and the shared LapaActivityModel, embeds a
 * LapaLotteryView, and starts a once-per-second end-time check and a scrolling tips banner. The
 * view's Finish is held back until the background texture has loaded, through its own
 * AsyncCombiner. The embedded lottery view calls RefreshPoint and RefreshBox after a spin, and
 * each call redraws the points and reward boxes from the model. Once the end time passes, a dialog
 * grants any pending lottery awards and closes the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class LapaActivityView : BaseView
{
    private Transform mContent;
    private FUITexture mBg;
    private Transform mUserTittleRoot,mChildRoot;
    private FUITexture mTittle;
    private FUIButton mHelpBtn, mCloseBtn;
    private FUILabel mCountDown;
    private FUIProgress mAwardProgress;
    private GameObject mBoxRoot, mBoxItem;
    private FUILabel mTips1, mTips2;
    private UIGrid mPointInfoGrid;
    private GameObject mPointInfoItem;
    private FUIButton mAwardBtn;
    private FUILabel mAwardTips;
    private GameObject mRollRoot;
    private FUILabel mRollDesc;
    private FUIButton mLogBtn;
    private FUILabel mMyPoint;//我的拉霸积分

    private LapaLotteryView mLapaLotteryView;//拉霸

    private LapaActivityModel mModel;

    /// <summary>
    /// Completes when the background texture handle finishes, and its completion calls Finish,
    /// since Awake switched this view to manual finishing.
    /// </summary>
    private AsyncCombiner mCombiner;

    //结束标志
    private bool mIsTimeOver = false;

    protected override void Awake()
    {
        base.Awake();
        // Finishing is manual here: Finish is called only from CombinerFinish, after the
        // background has loaded.
        SetManuallyFinish();
        //拿到Panel组件关闭显示 防止播放特效的时候 出现白点
        var panel = gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;

        // Every lookup below assumes this prefab layout; a missing path yields a null Transform
        // and the chained GetComponent throws.
        mContent = transform.Find("Content");
        mBg = mContent.Find("bg").GetComponent<FUITexture>();
        mUserTittleRoot = mContent.Find("userTittleRoot");
        mChildRoot = mContent.Find("childRoot");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUITexture>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mCountDown = mContent.Find("countDown").GetComponent<FUILabel>();
        mAwardProgress = mContent.Find("pointReward/progress").GetComponent<FUIProgress>();
        mBoxRoot = mContent.Find("pointReward/boxRoot").gameObject;
        mBoxItem = mContent.Find("pointReward/boxItem").gameObject;
        mTips1 = mContent.Find("pointInfo/tips1").GetComponent<FUILabel>();
        mTips2 = mContent.Find("pointInfo/tips2").GetComponent<FUILabel>();
        mPointInfoGrid = mContent.Find("pointInfo/grid").GetComponent<UIGrid>();
        mPointInfoItem = mContent.Find("pointInfo/item").gameObject;
        mAwardBtn = mContent.Find("pointInfo/awardBtn").GetComponent<FUIButton>();
        mAwardTips = mContent.Find("pointInfo/awardBtn/tips").GetComponent<FUILabel>();
        mRollRoot = mContent.Find("rollPanel").gameObject;
        mRollDesc = mContent.Find("rollPanel/roll").GetComponent<FUILabel>();
        mLogBtn = mContent.Find("LogBtn").GetComponent<FUIButton>();
        mMyPoint = mContent.Find("pointInfo/myPoint").GetComponent<FUILabel>();

        // Shared singleton model; the embedded LapaLotteryView reads and writes the same instance.
        mModel = LapaActivityModel.Inst;
    }

    protected override void Start()
    {
        base.Start();

        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(CombinerFinish);
        // The panel is made visible again only once the base view's AsyncCombiner completes, or at
        // once when there is none, undoing the hiding done in Awake.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                var p = gameObject.GetComponent<UIPanel>();
                p.AlphaVisible = true;
            });
        }
        else {
            var p = gameObject.GetComponent<UIPanel>();
            p.AlphaVisible = true;
        }
        mHelpBtn.OnClickCallback = OnHelpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mAwardBtn.OnClickCallback = OnAwadTipClick;
        mLogBtn.OnClickCallback = OnLogClick;

        // InitStatic must run after mCombiner exists, because it creates the background handle on
        // it.
        InitStatic();
 
        // Unity calls SetCountDown immediately and then every second.
        InvokeRepeating("SetCountDown", 0, 1);

        // Schedules the tips banner; OnDestroy removes this timeout again.
        SetTimeout.add(13, PlayRollingAnim, false, true);

        // New tips arrive through this event and are merged into the banner list by OnRollingAdd.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.LapaRollingAdd, OnRollingAdd);
    }

    /// <summary>
    /// Called after awards are shown: redraws the reward boxes and the embedded reel's item count.
    /// </summary>
    public void RefreshBox() 
    {
        InitPointReward();
        if (mLapaLotteryView != null)
            mLapaLotteryView.SetItemCount();
    }

    public void RefreshItemCount()
    {
        if (mLapaLotteryView != null)
            mLapaLotteryView.SetItemCount();
    }

    /// <summary>
    /// Called by LapaLotteryView when the reels stop, so the score text and box states follow the
    /// model's new points.
    /// </summary>
    public void RefreshPoint()
    {
        mMyPoint.setText(Lang.get("KikiPrank_myPoints", mModel.Point));
        InitPointReward();
    }

    private void InitData()
    {
    }

    private void InitStatic()
    {
        // The handle is created before loading starts, so the combiner cannot complete early; it
        // is finished one DelayRun after the texture loads.
        AsyncCombiner.AsyncHandle bgHandle = mCombiner.CreateAsyncHandle();

        mLapaLotteryView = GetWidgets<LapaLotteryView>(ViewInfo.DicGet("LapaLotteryView"), mContent);

        // Activity settings come from the config entry keyed "1".
        var c = GameConfig.get<LapaActivityConfig>("1");

        mBg.load(c.bg, () =>
        {
            DelayRun(() =>
            {
                bgHandle.Finish();
            });
        });

        mMyPoint.setText(Lang.get("KikiPrank_myPoints", mModel.Point));

        GetWidgets<CommonUserTittle>(ViewInfo.DicGet("CommonUserTittle"), mUserTittleRoot);
        mTittle.load("LapaActivityView/tittle");
        mTips1.setText(Lang.get("Lapa_pointTips1"));
        mTips2.setText(Lang.get("Lapa_pointTips2"));
        mAwardTips.setText(Lang.get("Lapa_awardName"));

        var prop = Config.getConfig<LapaPropConfig>();
        // One legend row per prop config entry, using the entry id as the sprite name and its
        // point value as the label.
        foreach (LapaPropConfig p in prop.Values)
        {
            GameObject item = NGUITools.AddChild(mPointInfoGrid.gameObject, mPointInfoItem);
            item.SetActive(true);
            item.GetComponent<UISprite>().spriteName = p.id;
            item.transform.Find("point").GetComponent<FUILabel>().setText(":" + p.point + Lang.get("tips_min"));
        }
        mPointInfoGrid.Reposition();

        InitPointReward();
        
    }

    private void InitPointReward()
    {

        // Nothing is drawn until the model has point award data; the last entry is taken as the
        // top threshold.
        if (mModel.PointAward == null)
            return;
        int len = mModel.PointAward.Length;
        // Progress is a percentage of the last threshold: 150 points with a top threshold of 300
        // gives 50.
        mAwardProgress.SetValue(mModel.Point * 1.0f / mModel.PointAward[len - 1].point * 100);
        float totalWidth = mModel.PointAward[len - 1].point;
        int childCount = mBoxRoot.transform.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform parent = null;
            // Existing box children are reused by index; a new one is cloned from mBoxItem only
            // when the root has too few.
            if (i < childCount)
                parent = mBoxRoot.transform.GetChild(i);
            if (parent == null)
                parent = NGUITools.AddChild(mBoxRoot, mBoxItem).transform;

            parent.gameObject.SetActive(true);
            // Boxes sit along a 914-unit bar in proportion to their threshold: a 100-point box
            // with a 400-point top threshold goes to x 228.5.
            parent.localPosition = new Vector3(mModel.PointAward[i].point / totalWidth * 914, 0f, 0f);
            var redPoint = parent.Find("redPoint").gameObject;
            redPoint.SetActive(false);
            var effect = parent.Find("effect").gameObject;
            effect.SetActive(false);
            var btn = parent.GetComponent<FUIButton>();
            // Claimed boxes use the opened sprite; unclaimed ones show the red point and effect
            // only when the current points reach their threshold.
            if (mModel.HadGetAward.ContainsKey(mModel.PointAward[i].id))
            {//已领取
                parent.GetComponent<UISprite>().spriteName = "bag_red_get";
                btn.normalSprite = "bag_red_get";
            }
            else
            {
                parent.GetComponent<UISprite>().spriteName = "bag_red";
                btn.normalSprite = "bag_red";
                if (mModel.Point >= mModel.PointAward[i].point)
                {//可领取
                    redPoint.SetActive(true);
                    effect.SetActive(true);
                }
            }

            parent.Find("point").GetComponent<FUILabel>().setText(mModel.PointAward[i].point.ToString());

            var awardData = mModel.PointAward[i];
            // Copied to locals so each click closure keeps its own box data and index.
            int index = i;
            btn.OnClickCallback = (GameObject go) => { OnAwardBoxClick(awardData, index); };

            
        }

    }

    private void SetCountDown()
    {
        // Remaining time as EndTime minus the current Unix time from STime.
        long time = mModel.EndTime - STime.getNowUnixTime();
        // After the time-over dialog has been raised, later ticks do nothing, so it appears only
        // once.
        if (mIsTimeOver)
            return;
        if (time <= 0)
        {
            mIsTimeOver = true;
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Lapa_timeOver"),
                btns = Lang.get("KikiPrank_back"),
                callback = (int t, object[] g) =>
                {
                    // Pending lottery awards are granted and the list cleared before the view
                    // closes.
                    ItemUtils.AddAwards(LapaActivityModel.Inst.LotteryAward);
                    LapaActivityModel.Inst.LotteryAward.Clear();
                    CloseAndDispatchFullView();
                }
            });
        }
        else
            mCountDown.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(mModel.EndTime), "yyyy-MM-dd HH:mm"));
    }

    private void OnHelpClick(GameObject go)
    {
        var widget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mChildRoot);
        widget.SetData(Config.getConfig<LapaRuleConfig>());
    }

    private void OnCloseClick(GameObject go)
    {
        CloseAndDispatchFullView();
    }

    private void OnAwadTipClick(GameObject go)
    {
        var awardView = GetWidgets<LapaAwardView>(ViewInfo.DicGet("LapaAwardView"), mChildRoot);
    }

    private void OnAwardBoxClick(LapaPointAwardData data, int index)
    {
        var view = GetWidgets<LapaPointAwardView>(ViewInfo.DicGet("LapaPointAwardView"), mChildRoot);
        view.SetData(index, data);
    }

    private void OnLogClick(GameObject go) 
    {
        // The log widget is opened only in the request's callback and is filled from
        // mModel.LogInfo.
        GameNetBase.getNet<LapaActivityNet>().LotteryLog(mModel.ActivityData.id, () => {
            GetWidgets<LotteryLogWidget>("YearGift/PacketmessageView", (LotteryLogWidget widget) =>
            {
                widget.InitView(mModel.LogInfo, null);
            }, transform, false);
        });
    }

    /// <summary>
    /// Completion callback of mCombiner; releases the manually finished view.
    /// </summary>
    private void CombinerFinish()
    {
        Finish();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the scheduled banner callback so it no longer targets this destroyed view.
        SetTimeout.remove(PlayRollingAnim);
    }

    private void PlayRollingAnim() 
    {
        // The banner is hidden while there are no tips.
        if (LapaActivityModel.Inst.RollingTips.Count == 0) 
        {
            mRollRoot.SetActive(false);
        }
        else
        {
            int index = LapaActivityModel.Inst.NextRollIndex;
            string content = "";
            // NextRollIndex walks the list. Past the end it wraps: with 3 tips and index 3, tip 0
            // is shown and the next index becomes 1.
            if (index < LapaActivityModel.Inst.RollingTips.Count)
            {
                content = LapaActivityModel.Inst.RollingTips[index];
                LapaActivityModel.Inst.NextRollIndex++;
            }
            else {
                LapaActivityModel.Inst.NextRollIndex = 1;
                content = LapaActivityModel.Inst.RollingTips[0];
            }

            mRollRoot.SetActive(true);
            UIPanel p = mRollRoot.GetComponent<UIPanel>();
            mRollDesc.setText(content);
            // The target x is half of the clip width minus the label width, clamped to at most 0.
            // A clip of 800 with a 1200-wide label gives -200; a 500-wide label gives 150, clamped
            // to 0.
            float end = (p.baseClipRegion.z - mRollDesc.width) / 2;
            end = end > 0 ? 0 : end;
            // Each pass restarts from the right at x 753.45 and moves linearly to the target over
            // 8 seconds.
            mRollDesc.transform.localPosition = new Vector3(753.45f, 0, 0);
            iTween.MoveTo(mRollDesc.gameObject, iTween.Hash("position", new Vector3(end, 0, 0), "islocal", true, "time", 8, "easetype", iTween.EaseType.linear));
        }

    }

    private void OnRollingAdd(params object[] args)
    {
        // The merge waits 6 seconds, and the list keeps only the newest 20 tips: with 25 tips, the
        // first 5 are dropped.
        DelayRun(6, () => {
            mModel.RollingTips.AddRange(mModel.RollingTempTips);
            int tLen = mModel.RollingTips.Count;
            if (tLen > 20)
                mModel.RollingTips.RemoveRange(0,tLen-20);

            // Pointing at the last entry makes the next banner pass show the newest tip.
            LapaActivityModel.Inst.NextRollIndex = LapaActivityModel.Inst.RollingTips.Count-1;
        });
        
    }
}
