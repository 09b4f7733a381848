/*
 * KlotskiView builds the activity's main screen from the shared KlotskiModel.inst state. Awake
 * caches child components by fixed paths and hides the panel. Start wires the buttons and loads
 * textures. A local AsyncCombiner collects one handle per load (background, rule tips, and the
 * role model when every level is passed), and its completion calls Finish. InitData refreshes the
 * start button, the record panel and the all-pass display, and runs again on each
 * ActivityMainRefresh event. Update checks the close time every frame. Child widgets (fight, rank,
 * level awards) open under Root, and SetRecordShow hides or restores the record, start and tips
 * while they are shown.
 */
using UnityEngine;

public class KlotskiView : BaseView
{
    #region 组件变量申明
    private FUILabel mCountDown;
    private FUITexture mBg;
    private UISprite mRecordRoot;
    private FUILabel mPassStateDesc;
    private FUILabel mPassState;
    private FUILabel mCurLevelDesc;
    private FUILabel mCurLevel;
    private FUILabel mAllStepsDesc;
    private FUILabel mAllSteps;
    private FUILabel mStartLabel;
    private FUIButton mStartBtn;
    private FUIButton rankAwardBtn;
    private FUIButton helpBtn;
    private FUIButton cloesBtn;
    private FUIButton awardBtn;
    private UISprite mAwardSpr;
    private Transform rootTF;
    private GameObject mPreTipsRoot;
    private FUITexture mPreTipsTexture;
    private FUIButton mPresTipsMask;
    private Transform m_rootmoy;
    private Camera mRenderCamera;
    private RenderTexture mRenderTexture;
    private FUITexture mRolesTexture;
    private Transform mAthenaModleRoot;
    private GameObject mAllPassRoot;
    private FUILabel mAllPassTips;
    #endregion

    private string mCountDownStr;
    private long testTime;
    private KlotskiModel mModel;

    /// <summary>
    /// Set to 1 just before the rank tips widget opens; nothing in this class resets it, so it
    /// keeps that value for the rest of the view's life.
    /// </summary>
    public int rankOrAward = 0;
    /// <summary>
    /// Gathers the load handles created in Start; once all of them finish, CombinerFinish calls
    /// Finish.
    /// </summary>
    private AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();
        // Finish is called only from CombinerFinish, after the loads tracked by mCombiner
        // complete.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until Start restores AlphaVisible, either at once or when the
        // base combiner completes.
        if (panel)
            panel.AlphaVisible = false;
        // Every lookup below uses a fixed child path; if a node is renamed or moved, Find returns
        // null and GetComponent throws.
        Transform content = transform.Find("Content");
        mBg = content.Find("bg").GetComponent<FUITexture>();
        mRecordRoot = content.Find("record").GetComponent<UISprite>();
        mPassStateDesc = content.Find("record/passState").GetComponent<FUILabel>();
        mPassState = content.Find("record/passState/state").GetComponent<FUILabel>();
        mCurLevelDesc = content.Find("record/curLevel").GetComponent<FUILabel>();
        mCurLevel = content.Find("record/curLevel/level").GetComponent<FUILabel>();
        mAllStepsDesc = content.Find("record/allSteps").GetComponent<FUILabel>();
        mAllSteps = content.Find("record/allSteps/steps").GetComponent<FUILabel>();
        mCountDown = content.Find("leftTimeRoot/LastTime").GetComponent<FUILabel>();
        mStartBtn = content.Find("playbtn").GetComponent<FUIButton>();
        mStartLabel = mStartBtn.transform.Find("Label").GetComponent<FUILabel>();
        rankAwardBtn = content.Find("Rankaward").GetComponent<FUIButton>();
        helpBtn = content.Find("helpBtn").GetComponent<FUIButton>();
        cloesBtn = content.Find("CloesBtn").GetComponent<FUIButton>();
        awardBtn = content.Find("awardBtn").GetComponent<FUIButton>();
        mAwardSpr = awardBtn.GetComponent<UISprite>();
        rootTF = transform.Find("Root");
        m_rootmoy = transform.Find("Content/leftTimeRoot/root");
        mPreTipsRoot = content.Find("preTips").gameObject;
        mPresTipsMask = mPreTipsRoot.transform.Find("mask").GetComponent<FUIButton>();
        mPreTipsTexture = mPreTipsRoot.transform.Find("ruleTips").GetComponent<FUITexture>();
        mRenderCamera = content.Find("allPass/camera").GetComponent<Camera>();
        mRolesTexture = content.Find("allPass/texture").GetComponent<FUITexture>();
        mAthenaModleRoot = content.Find("allPass/roleModel");
        mAllPassRoot = content.Find("allPass").gameObject;
        mAllPassTips = mAllPassRoot.transform.Find("tipsBg/tips").GetComponent<FUILabel>();
        mModel = KlotskiModel.inst;
        // A refresh reruns InitData without a handle, so a role model spawned on refresh never
        // touches the combiner.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityMainRefresh, OnActivityRefresh, false, false);

    }

    protected override void Start()
    {
        base.Start();
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(CombinerFinish);
        // This is the base view's combiner, separate from mCombiner; it only controls when the
        // panel becomes visible.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        mStartBtn.OnClickCallback = Onplay;
        rankAwardBtn.OnClickCallback = OnRankAward;
        helpBtn.OnClickCallback = OnHelpClick;
        cloesBtn.OnClickCallback = OnClosesClick;
        awardBtn.OnClickCallback = OnawardBtn;
        mPresTipsMask.OnClickCallback = OnPreMaskClick;
        mCountDownStr = Lang.get("Klotski_countDown");
        AsyncCombiner.AsyncHandle bgHandle = mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle2 = mCombiner.CreateAsyncHandle();
        AsyncCombiner.AsyncHandle bgHandle3 = null;
        // The third handle exists only when InitAthena will spawn the role model that finishes it.
        // An unmatched handle would never finish, and Finish would never be called.
        if (mModel.IsAllPass)
            bgHandle3 = mCombiner.CreateAsyncHandle();
        InitData(bgHandle3);
        mBg.load("BgTexture/bg_maze", () =>
        {
            bgHandle.Finish();
        }, true);
        mPreTipsTexture.load("KlotskiView/ruleTips", () =>
        {
            bgHandle2.Finish();
            // Runs after the rule texture has loaded, so the entry tween scales an image that is
            // already filled in.
            SetPrePicShow();
        }, true);
    }

    protected override void Update()
    {
        base.Update();
        // Runs every frame: it rewrites the end-time label and closes the view once the close time
        // passes.
        CountDown();
    }

    private void CombinerFinish()
    {
        Finish();
    }
     
    public void InitData(AsyncCombiner.AsyncHandle bgHandle3 = null)
    {
        SetStartBtnState();
        SetRecordShow(true);
        InitAthena(bgHandle3);
        CommonUserTittle comUser = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("CommonUserTittle"), m_rootmoy);
    }

    private void InitRecord()
    {
        mPassStateDesc.setText(Lang.get("Klotski_assState"));
        mCurLevelDesc.setText(Lang.get("Klotski_curLevel"));
        if (mModel.IsAllPass)
        {
            mCurLevelDesc.gameObject.SetActive(false);
            mPassState.setText(Lang.get("Klotski_passAll"));
            // When all levels are passed, the level line is hidden, the steps line moves into its
            // place, and the record background shrinks from 101 to 69.
            mAllStepsDesc.transform.localPosition = mCurLevelDesc.transform.localPosition;
            mRecordRoot.height = 69;
            mAwardSpr.spriteName = "box_open_1";
            awardBtn.normalSprite = "box_open_1";
        }
        else
        {
            mCurLevelDesc.gameObject.SetActive(true);
            mPassState.setText(Lang.get("Klotski_notPassAll"));
            // CurLevel is zero-based: a CurLevel of 0 displays level 1, passed through
            // NumConvertChinese.
            mCurLevel.setText(Lang.get("Klotski_levelCount",GameUtils.NumConvertChinese(mModel.CurLevel + 1)));
            // Restores the steps line's own slot below the level line, undoing the move made in
            // the all-pass branch.
            mAllStepsDesc.transform.localPosition = new Vector3(-142, -82, 0);
            mRecordRoot.height = 101;
            mAwardSpr.spriteName = "box_1";
            awardBtn.normalSprite = "box_1";
        }
        mAllStepsDesc.setText(Lang.get("Klotski_curSteps"));
        mAllSteps.setText(mModel.CurAllSteps.ToString());
    }

    private void InitRender(AsyncCombiner.AsyncHandle bgHandle3 = null)
    {
        // The texture, camera binding and role model are set up only once. Later InitData calls
        // from refresh events neither reallocate nor respawn them, and OnDestroy releases the
        // texture.
        if (mRenderTexture == null)
        {
            // The temporary texture is sized to the current screen and uses point filtering; the
            // camera renders the role model into it, and mRolesTexture displays it.
            mRenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
            mRenderTexture.filterMode = FilterMode.Point;
            mRenderCamera.enabled = true;
            mRenderCamera.targetTexture = mRenderTexture;
            mRolesTexture.mainTexture = mRenderTexture;
            RoleConfig roleConfig = GameConfig.get<RoleConfig>("1011");
            if (roleConfig != null)
            {
                ShowRoleEx.Create(roleConfig, mAthenaModleRoot, (r) =>
                {
                    // bgHandle3 is null when this runs from a refresh or from a non-all-pass
                    // start, so nothing is finished then.
                    if (bgHandle3 != null)
                        bgHandle3.Finish();

                });
            }
        }
    }

    private void InitAthena(AsyncCombiner.AsyncHandle bgHandle3 = null)
    {
        if (mModel.IsAllPass)
        {
            mAllPassRoot.SetActive(true);
            InitRender(bgHandle3);
            mAllPassTips.setText(Lang.get("Klotski_allPassTips"));
        }
        else
            mAllPassRoot.SetActive(false);

    }

    private void OnClosesClick(GameObject arg0)
    {
        CloseAndDispatchFullView();
    }

    private void OnHelpClick(GameObject arg0)
    {
        // Opens the shared rule widget under this view and fills it from KlotskiRuleConfig.
        CommonRuleWidget commonRule =GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
        commonRule.SetData(Config.getConfig<KlotskiRuleConfig>());
    }

    private void OnRankAward(GameObject arg0)
    {
        rankOrAward = 1;
        // Rank tips open under Root rather than Content.
        GetWidgets<RankTipsView>("KlotskiView/RankTipsView",null, rootTF,false);
    }

    private void Onplay(GameObject arg0)
    {
        long nowTime = STime.getNowDateTotalSeconds();
        // Starting is refused while the value returned by getNowDateTotalSeconds is above 85800.
        // The tip is shown, and the record and start button stay visible.
        if (nowTime > 85800)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Klotski_tenMinTips"));
            return;
        }
        // The record, start button and tips are hidden while the fight view is open, and the UI is
        // locked under a key built from this view's name.
        SetRecordShow(false);
        BaseView.LockUI( this +" -> Onplay",true);
        GetWidgets<KlotskiFightView>("KlotskiView/KlotskiFightView", null, rootTF, false);
    }

    private void OnawardBtn(GameObject arg0)
    {
       
        GetWidgets<KlotskiLevelawrad>("KlotskiView/KlotskiLevelawrad", null, rootTF, false);
    }

    private void OnPreMaskClick(GameObject go)
    {
        
        // Hides the mask and sets the rule image back to normal scale, ending the 1.25× enlarged
        // preview started by SetPrePicShow.
        mPresTipsMask.gameObject.SetActive(false);
        mPreTipsTexture.transform.localScale = Vector3.one;
    }

    //关卡倒计时
    private void CountDown()
    {
        // The view closes when CloseTime passes, but the label shows EndTime formatted as
        // yyyy-MM-dd HH:mm; the two timestamps are separate model fields.
        long leftTime = mModel.CloseTime - STime.getNowUnixTime();

        if (leftTime > 0)
            mCountDown.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(mModel.EndTime), "yyyy-MM-dd HH:mm"));
        else
        {
            CloseAndDispatchFullView();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips7"));
        }

    }

    //时实刷新
    private void OnActivityRefresh(params object[] args)
    {
        InitData();
    }

    //设置预规则图片状态
    private void SetPrePicShow()
    {
        // This happens only on the first entry into the activity. The rule image grows from zero
        // to 1.25× in 0.5 s and stays enlarged until the mask is clicked; the tween component is
        // removed after 1.3 s.
        if (mModel.IsFirstInActive)
        {
            mPresTipsMask.gameObject.SetActive(true);
            TweenScale ts = mPreTipsTexture.gameObject.AddComponent<TweenScale>();
            ts.from = Vector3.zero;
            ts.to = Vector3.one * 1.25f;
            ts.duration = 0.5f;
            ts.style = UITweener.Style.Once;
            ts.PlayForward();
            DelayRun(1.3f, () =>
            {
                if (ts != null)
                    GameObject.Destroy(ts);
            });
        }
    }

    //设置开始按钮的状态
    private void SetStartBtnState()
    {
        if (mModel.IsAllPass)
        {
            mStartBtn.gameObject.SetActive(false);
            mPreTipsRoot.gameObject.SetActive(false);
        }
        else
        {
            mPreTipsRoot.gameObject.SetActive(true);
            mStartBtn.gameObject.SetActive(true);
            // Any recorded steps mean a level is in progress, so the button shows the continue art
            // and label; with zero steps it shows the start art.
            if (mModel.CurAllSteps > 0)
            {
                mStartBtn.GetComponent<FUITexture>().load("KlotskiView/continue", null, true);
                mStartLabel.setText(Lang.get("Klotski_continueGame"));
            }
            else
            {
                mStartBtn.GetComponent<FUITexture>().load("BigButton/btn_yuan_up", null, true);
                mStartLabel.setText(Lang.get("Klotski_startGame"));
            }
        }

    }

    //设置标题的显示和隐藏
    public void SetRecordShow(bool isshow)
    {
        // Showing the record also refreshes its texts. The start button and tips return only when
        // not every level is passed, matching SetStartBtnState.
        if (isshow)
        {
            mRecordRoot.gameObject.SetActive(true);
            InitRecord();
            if (!mModel.IsAllPass)
            {
                mPreTipsRoot.gameObject.SetActive(true);
               mStartBtn.gameObject.SetActive(true);
             
            }
        }
        else
        {
            mPreTipsRoot.gameObject.SetActive(false);
            mStartBtn.gameObject.SetActive(false);
            mRecordRoot.gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        if (null != mRenderTexture)
        {
            // Returns the temporary texture taken in InitRender; it is null if the all-pass
            // display was never built.
            RenderTexture.ReleaseTemporary(mRenderTexture);
        }
        base.OnDestroy();
    }

}
