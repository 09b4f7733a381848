/*
 * Drives the guild contest main screen, picking which panels and buttons to show from the shared
 * GuildDefinitelyModel's limit state and round state, and letting the player page through match
 * results. Start wires the buttons, listens for the refresh event and calls InitData, which
 * renders at once from the model's current data and then loads the background. Two combiners gate
 * visibility: the base AsyncCombiner makes the panel visible, and the local mCombiner calls Finish
 * after the background texture has loaded. Refreshes, team submission and spectating each fetch
 * from GuildDefinitelyNet and then either re-render with SetShow or switch to the fight view
 * through global events.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDefinitelyView : BaseView
{
    #region ui
    private Transform mContent;

    private FUITexture mBg;
    private GameObject mTipsRoot;
    private FUILabel mTips;

    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;
    private FUIButton mFightBtn;
    private FUILabel mFightLabel;

    private UIGrid mBtnGrid;
    private FUIButton mRankBtn;
    private FUILabel mRankLabel;
    private FUIButton mScheduleBtn;
    private FUILabel mScheduleLabel;
    private FUIButton mAwardBtn;
    private FUILabel mAwardLabel;
    private FUIButton mServerBtn;
    private FUILabel mServerLabel;

    //报名时间tips

    private GameObject mFightTimeTipsRoot;
    private FUILabel mFightTimeTips;

    //战胜结果
    private GuildDefinitelyModel mModel;
    /// <summary>
    /// Container for the match result list; it is only active in the ok limit state.
    /// </summary>
    private GameObject mMatchResultRoot;
    private FUILabel mMatchTittle;
    private UIGrid mMatchGrid;
    /// <summary>
    /// Template row that SetMatchResultShow clones once for each army; the clones are parented
    /// under mMatchGrid.
    /// </summary>
    private GameObject mMatchItem;

    //切换界面器
    private Transform mResultBtnRoot;
    private FUIButton mResultLeftBtn;
    private FUIButton mResultRightBtn;
    #endregion

    /// <summary>
    /// Local combiner whose only handle is created in InitData for the background load; when that
    /// handle finishes, Finish is called.
    /// </summary>
    private AsyncCombiner mCombiner;

    /// <summary>
    /// Hides the panel through AlphaVisible so nothing is seen before Start's visibility callback
    /// runs, and calls SetManuallyFinish so that Finish is left to mCombiner.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetManuallyFinish();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel)
            panel.AlphaVisible = false;
        mContent = transform.Find("Content");
        mBg = mContent.Find("bg").GetComponent<FUITexture>();
        mTipsRoot = mContent.Find("tipsBg").gameObject;
        mTips = mTipsRoot.transform.Find("scroll/tips").GetComponent<FUILabel>();

        mHelpBtn = mContent.Find("btns/helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("btns/closeBtn").GetComponent<FUIButton>();
        mFightBtn = mContent.Find("btns/fightBtn").GetComponent<FUIButton>();

        mBtnGrid = mContent.Find("leftBtns/grid").GetComponent<UIGrid>();
        mRankBtn = mContent.Find("leftBtns/grid/rankBtn").GetComponent<FUIButton>();
        mScheduleBtn = mContent.Find("leftBtns/grid/scheduleBtn").GetComponent<FUIButton>();
        mAwardBtn = mContent.Find("leftBtns/grid/awardBtn").GetComponent<FUIButton>();
        mServerBtn = mContent.Find("leftBtns/grid/serverBtn").GetComponent<FUIButton>();

        mFightLabel = mFightBtn.transform.Find("Label").GetComponent<FUILabel>();
        mRankLabel = mRankBtn.transform.Find("Label").GetComponent<FUILabel>();
        mScheduleLabel = mScheduleBtn.transform.Find("Label").GetComponent<FUILabel>();
        mAwardLabel = mAwardBtn.transform.Find("Label").GetComponent<FUILabel>();
        mServerLabel = mServerBtn.transform.Find("Label").GetComponent<FUILabel>();

        mFightTimeTipsRoot = mContent.Find("fightTimeTips").gameObject;
        mFightTimeTips = mContent.Find("fightTimeTips/tips").GetComponent<FUILabel>();

        mMatchResultRoot = mContent.Find("matchResultShow").gameObject;
        mMatchGrid = mMatchResultRoot.transform.Find("root").GetComponent<UIGrid>();
        mMatchTittle = mMatchResultRoot.transform.Find("tittle").GetComponent<FUILabel>();
        mMatchItem = mMatchResultRoot.transform.Find("result_1").gameObject;

        mResultBtnRoot = mMatchResultRoot.transform.Find("btns");
        mResultLeftBtn = this.find<FUIButton>(mResultBtnRoot, "leftBtn");
        mResultRightBtn = this.find<FUIButton>(mResultBtnRoot, "rightBtn");

        // Shared singleton that holds state, battle ids and team data; every render and click
        // reads it and some write currentBattleSid back into it.
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // mCombiner must exist before InitData runs at the end of Start, because InitData creates
        // the background handle from it.
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(Finish);
        // The base class's AsyncCombiner is separate from mCombiner; when it exists the panel
        // turns visible once it completes, otherwise it turns visible at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() => {
                UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        mHelpBtn.OnClickCallback = OnHelpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mFightBtn.OnClickCallback = OnFightClick;
        mRankBtn.OnClickCallback = OnRankClick;
        mScheduleBtn.OnClickCallback = OnScheduleClick;
        mAwardBtn.OnClickCallback = OnAwardClick;
        mServerBtn.OnClickCallback = OnServerClick;

        mResultLeftBtn.OnClickCallback = OnClickLeft;
        mResultRightBtn.OnClickCallback = OnClickRight;

        // Re-fetches and re-renders whenever GuildDefinitelyRefresh is dispatched.
        this.AddEventListenerTarget(GlobalEvent.inst, eEventName.GuildDefinitelyRefresh, OnRefresh);
        InitData();
    }

    /// <summary>
    /// Fetches the state first; ok also fetches main info before SetShow, limit re-renders from the
    /// data already in the model, and any other limit state closes the view.
    /// </summary>
    private void OnRefresh(params object[] args)
    {
        
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetStateInfo(() => {

            if (mModel.StateData.limitState == GDLimitState.ok)
            {
                GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(() => {
                    SetShow();
                });

            }
            else if (mModel.StateData.limitState == GDLimitState.limit)
            {
                SetShow();
            }
            else
            {
                OnCloseClick(mCloseBtn.gameObject);
            }
            Log.l("刷新数据");
        });
    }

    /// <summary>
    /// SetShow runs synchronously with the model's current data, so the model must already be
    /// filled before this view starts.
    /// </summary>
    private void InitData()
    {
        InitLabel();
        SetShow();

        AsyncCombiner.AsyncHandle bgHandle = mCombiner.CreateAsyncHandle();
        mBg.load("BgTexture/bg_guildDefinitely", ()=>{
            bgHandle.Finish();
        });
    }

    private void InitLabel()
    {
        mFightLabel.setText(Lang.get("GuildFight_Apply_Btn2"));
    }

    private void OnHelpClick(GameObject go)
    {
        // Opens the shared rule widget inside mContent, filled from the sign-up rule config.
        var view = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mContent);
        view.SetData(Config.getConfig<GDSignUpRuleConfig>());
    }

    /// <summary>
    /// One SyncUiEvent is shared by both dispatches, and TryFinish is called only after both
    /// listeners have received it.
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        GameNetBase.getNet<GuildDefinitelyNet>().CloseConnect();
        var e = new SyncUiEvent();
        GlobalEvent.dispatch(eEventName.MainUIShow, e);
        GlobalEvent.dispatch(eEventName.GuildDefinitelyViewClose, e);
        e.TryFinish();
    }

    //旁观状态下，战斗按钮改成 观战按钮
    private void OnFightClick(GameObject go)
    {
        // Spectators skip team selection and watch the first battle id, so BattleSids must not be
        // empty here.
        if (mModel.IsAudience(mModel.battlefrontSid))
        {
            mModel.currentBattleSid = mModel.BattleSids[0];
            GameNetBase.getNet<GuildDefinitelyNet>().GetLookInfo(() => {
            var e = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.GuildDefinitelyViewClose, e);
            GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewShow, e);
            e.TryFinish();
            });
        }
        else
        {
            // Deferred action handed to the choose-team widget: it serializes the team, submits
            // it, sets the current battle to the player's own front and reloads main info before
            // switching to the fight view.
            CallBack call = () => {
                string str = GetMyTeam();
                GameNetBase.getNet<GuildDefinitelyNet>().SetLineUpTeam(str, () => {
                    mModel.currentBattleSid = mModel.battlefrontSid;
                    GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(() => {
                        var e = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.GuildDefinitelyViewClose, e);
                        GlobalEvent.dispatch(eEventName.GuildDefinitelyFightViewShow, e);
                        e.TryFinish();
                    });

                });
            };
            // Locks the UI while the widget loads; the lock is released inside the load callback.
            LockUI(this + " -> DoEmbattle", true, "ChooseRole", 1f);
            GetWidgets<GuildDefinitelyChooseRole>("Common/ChooseTeam/CommonChooseTeam", (GuildDefinitelyChooseRole view) =>
            {
                view.InitView(call);
                view.Load(null, Def.eChooseTeam.TeamOne);
                LockUI(this + " -> GetWidgets<GuildDefinitelyChooseRole>", false, "ChooseRole", 0f);
            }, mContent);
        }
    }
    private void OnRankClick(GameObject go)
    {
        // Fetches the last ranking before opening the view that shows it.
        GameNetBase.getNet<GuildDefinitelyNet>().OnGetLaskRank(() => {
            GetWidgets<GuildDefinitelyLastRankView>("GuildDefinitelyView/GuildDefinitelyLastRankView", null, mContent);
        });
        
    }
    private void OnScheduleClick(GameObject go)
    {
        GetWidgets<GuildDefinitelyScheduleView>("GuildDefinitelyView/GuildDefinitelyScheduleView", null, mContent);
    }
    private void OnAwardClick(GameObject go)
    {
        GetWidgets<GuildDefinitelyRankView>("GuildDefinitelyView/GuildDefinitelyRankView", null, mContent);
    }
    private void OnServerClick(GameObject go)
    {
        GetWidgets<GuildDefinitelyServerView>("GuildDefinitelyView/GuildDefinitelyServerView", null, mContent);
    }

    /// <summary>
    /// Joins heroes within a team with commas and ends each team with a semicolon; for example
    /// [["a","b"],["c"]] gives "a,b;c;". An empty team adds nothing, and an empty array gives "".
    /// </summary>
    private string GetMyTeam()
    {
        int count=mModel.MyHeros.Length;
        string team="";
        for (int i = 0; i < count; i++)
        {
            List<string> strs = mModel.MyHeros[i];
            for (int j = 0; j < strs.Count;j++)
            {
                if (j!=strs.Count-1)
                    team += strs[j] + ",";
                else
                    team += strs[j] + ";";
            }
        }
        return team;
    }
    
    /// <summary>
    /// Limit state shows the tips, the bottom time and the rank button only. In ok state the Match
    /// rounds show the bottom time with no fight button, and the Fight rounds hide the time and
    /// show the fight button. Any other limit state changes no panel and only re-lays out the
    /// grids.
    /// </summary>
    private void SetShow()
    {
        if (mModel.StateData.limitState == GDLimitState.limit)
        {
            //如果 提示时间没到或者积分不足时，顶部显示提示文字
            SetDescShow(true);
            //隐藏战报
            SetMatchResultShow(false, null);
            //显示底部时间
            SetFightTimeShow(true);
            //设置按钮的显示隐藏
            mScheduleBtn.gameObject.SetActive(false);
            mRankBtn.gameObject.SetActive(true);
            mFightBtn.gameObject.SetActive(false);
        }
        else if (mModel.StateData.limitState == GDLimitState.ok)
        {
            // Sets currentBattleSid before any branch below reads armies by it.
            SetResultShowBattle();
            if (mModel.StateData.state == GDState.oneMatch)//显示战报，底下tips标签显示下一场的信息，
            {
                SetDescShow(false);
                SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
                SetFightTimeShow(true);
                mScheduleBtn.gameObject.SetActive(true);
                mRankBtn.gameObject.SetActive(true);
                mFightBtn.gameObject.SetActive(false);
            }
            else if (mModel.StateData.state == GDState.oneFight)
            {
                SetDescShow(false);
                SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
                SetFightTimeShow(false);
                mScheduleBtn.gameObject.SetActive(true);
                mRankBtn.gameObject.SetActive(true);
                mFightBtn.gameObject.SetActive(true);
            }
            else if (mModel.StateData.state == GDState.twoMatch)//显示战报，底下tips标签显示下一场的信息，
            {
                SetDescShow(false);
                SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
                SetFightTimeShow(true);
                mScheduleBtn.gameObject.SetActive(true);
                mRankBtn.gameObject.SetActive(true);
                mFightBtn.gameObject.SetActive(false);
            }
            else if (mModel.StateData.state == GDState.twoFight)
            {
                SetDescShow(false);
                SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
                SetFightTimeShow(false);
                mScheduleBtn.gameObject.SetActive(true);
                mRankBtn.gameObject.SetActive(true);
                mFightBtn.gameObject.SetActive(true);
            }
        }
        // Lays out the left button grid again after its buttons were shown or hidden.
        mBtnGrid.Reposition();
        // Runs in every limit state, including limit, where the result list itself is hidden.
        SetResultBtnRootShow();
    }

    #region show the team data
    //显示战报
    private void SetMatchResultShow(bool isShow,List<GDArmyData> list)
    {
        // When isShow is true, list must not be null; the rows are rebuilt from scratch on each
        // call.
        mMatchResultRoot.SetActive(isShow);
        if (!isShow) return;
        //清除子物体，重新实例化。
        Utils.clearChild(mMatchGrid.transform);
        //获取数量
        int count = list.Count;
        // The title follows the round, first or second; other states leave the previous title in
        // place.
        if (mModel.StateData.state == GDState.oneMatch || mModel.StateData.state == GDState.oneFight)
            mMatchTittle.setText(Lang.get("GuildDefinitely_matchResult1"));
        else if (mModel.StateData.state == GDState.twoMatch || mModel.StateData.state == GDState.twoFight)
            mMatchTittle.setText(Lang.get("GuildDefinitely_matchResult2"));
        
        for (int i = 0; i < count;i++)
        {
            GDArmyData data = list[i];
            // Each clone is activated explicitly, so the template's own active state does not
            // carry over.
            GameObject go = NGUITools.AddChild(mMatchGrid.gameObject, mMatchItem);
            go.SetActive(true);
            //队伍类型
            Transform root = go.transform;
            FUILabel lab = root.GetComponent<FUILabel>();
            // The row's root label shows the lineup type name, tinted in that type's colour.
            lab.text = GetLineupTypeName(data.lineupType);
            lab.color= GetLineupColor(data.lineupType);
            // A badge icon is loaded only when one is set; otherwise the icon child is hidden, so
            // a recycled template state never shows a stale badge.
            if (!string.IsNullOrEmpty(data.icon))
            {
                FUITexture texture = root.Find("icon").GetComponent<FUITexture>();
                texture.load("SociatySystem/BadgeIcon/" + data.icon);
                texture.gameObject.SetActive(true);
            }
            else
            {
                root.Find("icon").gameObject.SetActive(false);
            }
            root.Find("name").GetComponent<FUILabel>().setText(data.name);
            root.Find("server").GetComponent<FUILabel>().setText(data.server);
        }
        mMatchGrid.Reposition();
    }

    //获取队伍类型名字
    private string GetLineupTypeName(GFLineupType t)
    {
        // Lineup types not listed here give an empty name.
        switch (t)
        {
            case GFLineupType.hadesWarrior:
                return Lang.get("GuildFight_Apply_Hint8");
            case GFLineupType.oceanWarrior:
                return Lang.get("GuildFight_Apply_Hint9");
            case GFLineupType.saintWarrior:
                return Lang.get("GuildFight_Apply_Hint10");
            default:
                return string.Empty;
        }
    }

    //获取队伍类型颜色
    private Color GetLineupColor(GFLineupType t)
    {
        // Lineup types not listed here fall back to white.
        switch (t)
        {
            case GFLineupType.hadesWarrior:
                return Utils.StrToColor("255,43,43,255");
            case GFLineupType.oceanWarrior:
                return Utils.StrToColor("51,185,41,255");
            case GFLineupType.saintWarrior:
                return Utils.StrToColor("38,179,214,255");
            default:
                return Color.white;
        }
    }

    #endregion
    
    //描述的文字设置，时间的设置
    #region set the text data
    private void SetDescShow(bool isshow)
    {
        // Reads config "1"; if it is missing, the tips root is still shown but its text is left
        // unchanged.
        if(!isshow)
        {
            mTipsRoot.SetActive(false);
        }
        else
        {
            mTipsRoot.SetActive(true);
            GuildDefinitelyConfig config=GameConfig.get<GuildDefinitelyConfig>("1");
            if (config == null) return;
            
            //全局配置有时候取不到默认的报名时间，没办法只好这样用了
            long time = 0;
            // The time source depends on the round: in ok state, states whose hash code is above
            // oneMatch's use GetTheMatchTime, while limit state and oneMatch use
            // TimeToNextMatchResult.
            if (mModel.StateData.limitState == GDLimitState.ok && mModel.StateData.state.GetHashCode() > GDState.oneMatch.GetHashCode())
                time = mModel.GetTheMatchTime();
            else
                time = mModel.TimeToNextMatchResult();
            System.DateTime dt = Utils.UnixTimeToDateTime(time);
            string m = dt.Minute.ToString();
            // Pads minutes to two digits, so 5 becomes "05"; hour, day and month stay unpadded.
            if(dt.Minute<10) m="0"+m;
            string time1 = Lang.get("GuildDefinitely_timeformat2", dt.Year.ToString(), dt.Month.ToString(), dt.Day.ToString(), dt.Hour.ToString(), m);
            // config.desc is a format string whose first placeholder receives the formatted time.
            string str = string.Format(config.desc, time1);

            mTips.setText(str);
        }
    }

    private void SetFightTimeShow(bool isshow)
    {
        mFightTimeTipsRoot.SetActive(isshow);
        if (!isshow)return ;
        
        // endTime is converted up front but is only used in the ok branch; limit overwrites it
        // with the next result time.
        System.DateTime dt=Utils.UnixTimeToDateTime(mModel.StateData.endTime);
        if (mModel.StateData.limitState == GDLimitState.limit)
        {
            dt=Utils.UnixTimeToDateTime(mModel.TimeToNextMatchResult());
            string m = dt.Minute.ToString();
            if (dt.Minute < 10) m = "0" + m;
            mFightTimeTips.setText(Lang.get("GuildDefinitely_timeformat", dt.Year.ToString(), dt.Month.ToString(), dt.Day.ToString(), dt.Hour.ToString(), m));

        }
        else if (mModel.StateData.limitState == GDLimitState.ok)
        {
            string m=dt.Minute.ToString();
            if(dt.Minute<10) m="0"+m;
            mFightTimeTips.setText(Lang.get("GuildDefinitely_timeformat1",dt.Year.ToString(),dt.Month.ToString(),dt.Day.ToString(),dt.Hour.ToString(),m));
        }
        
    }
    #endregion

    #region 切换战报
    /// <summary>
    /// Index into BattleSids of the battle on display; SetResultBtns resyncs it from
    /// currentBattleSid.
    /// </summary>
    private int mShowIndex = 0;
    /// <summary>
    /// Does nothing at the first entry; otherwise steps back one battle and redraws the list and
    /// arrows.
    /// </summary>
    private void OnClickLeft(GameObject go)
    {
        if (mShowIndex > 0)
        {
            mShowIndex--;
            mModel.currentBattleSid = mModel.BattleSids[mShowIndex];
            SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
            SetResultBtns();
        }
    }

    private void OnClickRight(GameObject go)
    {
        // Does nothing at the last entry; the bound is BattleSids.Count - 1.
        if (mShowIndex < mModel.BattleSids.Count - 1)
        {
            mShowIndex++;
            mModel.currentBattleSid = mModel.BattleSids[mShowIndex];
            SetMatchResultShow(true, mModel.GetArmysByBattleSid(mModel.currentBattleSid));
            SetResultBtns();
        }
    }

    /// <summary>
    /// With no front of its own, the player sees the first battle, so BattleSids must not be empty.
    /// </summary>
    private void SetResultShowBattle()
    {
        if (string.IsNullOrEmpty(mModel.battlefrontSid))
        {
            mModel.currentBattleSid = mModel.BattleSids[0];
        }
        else
        {
            mModel.currentBattleSid = mModel.battlefrontSid;
        }
    }
    private void SetResultBtnRootShow()
    {
        // The paging arrows appear only when MatchResultList holds more than 3 entries; with
        // fewer, the arrow root is hidden and mShowIndex is not resynced.
        if (mModel.MatchResultList.Count > 3)
        {
            mResultBtnRoot.gameObject.SetActive(true);
            SetResultBtns();
        }
        else
            mResultBtnRoot.gameObject.SetActive(false);
    }

    private void SetResultBtns()
    {
        // IndexOf returns -1 when currentBattleSid is not listed, and the <= 0 test treats that
        // like the first entry. With 3 ids, index 1 shows both arrows and index 2 hides the right
        // one.
        mShowIndex=mModel.BattleSids.IndexOf(mModel.currentBattleSid);
        if (mShowIndex <= 0)
        {
            mResultLeftBtn.gameObject.SetActive(false);
            mResultRightBtn.gameObject.SetActive(true);
        }
        else if (mShowIndex < mModel.BattleSids.Count - 1)
        {
            mResultLeftBtn.gameObject.SetActive(true);
            mResultRightBtn.gameObject.SetActive(true);
        }
        else
        {
            mResultLeftBtn.gameObject.SetActive(true);
            mResultRightBtn.gameObject.SetActive(false);
        }
    }
    #endregion
}
