/*
 * Runs the main snowman event screen. Awake finds the widgets and hides the panel behind an
 * AsyncCombiner with two handles: one for the background texture load and one for its effect load.
 * Once both are finished, the combiner calls Finish. Start wires the global events, starts those
 * loads and draws the progress bar, the snowman parts, red points, countdown and rolling tips from
 * SnowmanModel. After a donation, and on a five-minute poll, the data-driven parts are redrawn.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SnowmanView : BaseView
{
    FUILabel mTimeLeb;
    FUILabel mRollLab;
    FUILabel mCountLab;
    UIProgressBar mProgress;
    Transform mPointPre;
    Transform mSnowmanRoot;
    Transform mProPointRoot;
    GameObject mItemRedPoint;
    GameObject mAwardRedPoint;
    GameObject mRollRoot;
    UIPanel mRollPanel;

    SnowmanModel mModel;
    /// <summary>
    /// The stage that contains allCount, set by InitData. SetProgressBar, SetSnowmanShow and the
    /// slider math read its index and bounds, so InitData must run before them.
    /// </summary>
    SnowmanProData mData;

    protected override void Awake ()
    {
        base.Awake ();

        mModel = SnowmanModel.inst;

        // Must come before Start, because it creates the handles that the background and effect
        // load callbacks finish.
        InitAsync ();
        InitUiWidgets ();
    }

    protected override void Start ()
    {
        base.Start ();
        InitSyncUiEvent ();
        GlobalEvent.add (eEventName.SnowmanDevoteSuccess, onDevoteSuccess);
        GlobalEvent.add (eEventName.SnowmanTipsMessage, onRollTipsMessage);
        GlobalEvent.add (eEventName.SnowmanChildUpdateParent, onShowAwardMessage);
        UIEventListener.Get (transform.Find ("Container/OverPnael/bg").gameObject).onClick = OnClickClose;
        FUITexture bg = find<FUITexture> (transform, "Container/bg");
        // The callback checks this because the view may be destroyed before the texture arrives.
        bg.load("BgTexture/bg_snowman", delegate() {
            if (this)
            {
                AsyncHandleTryFinish(mBgHandle);}},true);
        Transform effect = bg.transform.Find ("effect");
        // An effect that already has children counts as loaded at once; otherwise its handle waits
        // for the LoadEnd event.
        if (effect.childCount == 0) {
            InspectorPlayUIEffect p = effect.GetComponent<InspectorPlayUIEffect> ();
            p.AddEvent (InspectorPlayUIEffect.eEventName.LoadEnd, (args) => AsyncHandleTryFinish(mEffectHandle), true);
        }else
        {
            AsyncHandleTryFinish(mEffectHandle);
        }
        ChangeItemRedPoint ();
        mTimeLeb.text = Lang.get ("Event_end_time") + STime.TimeFormatConversion (mModel.overTime, null);
        InitRes ();
        InitView ();
        FiveMinutesUpdate ();
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy ();

        GlobalEvent.remove (eEventName.SnowmanDevoteSuccess, onDevoteSuccess);
        GlobalEvent.remove (eEventName.SnowmanTipsMessage, onRollTipsMessage);
        GlobalEvent.remove (eEventName.SnowmanChildUpdateParent, onShowAwardMessage);
    }

    #region InitView
    AsyncCombiner mCombiner;

    AsyncCombiner.AsyncHandle mBgHandle;

    AsyncCombiner.AsyncHandle mEffectHandle;

    /// <summary>
    /// Marks the view as finishing manually and makes the panel invisible. The combiner calls
    /// Finish only after both handles are finished.
    /// </summary>
    void InitAsync ()
    {
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
        mBgHandle = mCombiner.CreateAsyncHandle ();
        mEffectHandle = mCombiner.CreateAsyncHandle ();
        mCombiner.AddCompletionCall (Finish);
    }

    /// <summary>
    /// Makes the panel visible when the base AsyncCombiner completes, or right away if there is
    /// none.
    /// </summary>
    void InitSyncUiEvent ()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                panel.AlphaVisible = true;
            });
        }
        else
        {
            panel.AlphaVisible = true;
        }
    }

    void AsyncHandleTryFinish (AsyncCombiner.AsyncHandle handle)
    {
		if (handle != null) {
			handle.Finish ();
			handle = null;
		}
	}

    /// <summary>
    /// InitData runs first because the later steps read mData.
    /// </summary>
    void InitView ()
    {
        InitData ();
        CheckRollTips ();
        SetProgressBar ();
        SetSnowmanShow ();
        SetItemRedPoint ();
        SetAwardRedPoint ();
        SetProgressValue ();
        SetActivityCloseTime ();
    }

    #endregion InitView

    void InitData ()
    {
        mData = mModel.GetProgress (mModel.allCount);
    }

    void InitRes ()
    {
        Transform parent = transform.Find ("Container/res");
        CommonUserTittle widget = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("res"),parent);
    }

    void InitUiWidgets ()
    {
        Transform container = transform.Find ("Container");
        mSnowmanRoot = container.Find ("Snowman");
        mPointPre = container.Find ("Prefab/point");
        mProPointRoot = container.Find ("Progress/fore");
        mItemRedPoint = container.Find ("Btn/giveBtn/point").gameObject;
        mAwardRedPoint = container.Find ("Btn/awardBtn/point").gameObject;
        mRollRoot = container.Find ("Roll").gameObject;
        mTimeLeb = find<FUILabel> (container, "timeLab");
        mRollLab = find<FUILabel> (container, "Roll/Panel/Label");
        mCountLab = find<FUILabel> (container, "devote/Label");
        mProgress = find<UIProgressBar> (container, "Progress");
        mRollPanel = find<UIPanel> (mRollRoot, "Panel");

        mRollRoot.gameObject.SetActive (false);

        find<FUIButton> (container, "Btn/helpBtn").OnClickCallback = OnClickHelp;
        find<FUIButton> (container, "Btn/exitBtn").OnClickCallback = OnClickClose;
        find<FUIButton> (container, "Btn/rankBtn").OnClickCallback = OnClickRank;
        find<FUIButton> (container, "Btn/awardBtn").OnClickCallback = OnClickAward;
        find<FUIButton> (container, "Btn/giveBtn").OnClickCallback = OnClickDevote;
    }

    /// <summary>
    /// Uses the last stage once allCount has reached its max. Otherwise it uses the stage whose
    /// index is one below mData's, so for mData.index 3 it uses stage 2. Only children of
    /// mSnowmanRoot named in that stage's open list are shown, and if no such stage exists every
    /// child is hidden.
    /// </summary>
    void SetSnowmanShow ()
    {
        List<string> show = new List<string> ();
        SnowmanProData data = mModel.GetLastProgress();
        if (mModel.allCount < data.baseConfig.max)
            data = mModel.GetProgressWithIndex(mData.index - 1);
        if (data != null)
            show.AddRange (data.baseConfig.open);
        GameObject go;
        for (int i = 0; i < mSnowmanRoot.childCount; i++) {
            go = mSnowmanRoot.GetChild (i).gameObject;
            go.SetActive (show.Contains (go.name));
        }
    }

    /// <summary>
    /// The bar value is the share of completed blocks plus progress inside the current stage.
    /// Points sit at the right end of equal slices; with 4 points and a width of 400, x is -100, 0,
    /// 100 and 200.
    /// </summary>
    void SetProgressBar ()
    {
        List<SnowmanProData> list = mModel.GetProgressBy ();
        float before = GetBeginProSliderValue (list [list.Count - 1]);
        float test = GetTestProSliderValue ();
        mProgress.value = Mathf.Clamp01 (before + test);
        Utils.clearChild (mProPointRoot);
        SmanPointItem item;
        float length = mProPointRoot.GetComponent<UISprite> ().width;
        for (int i = 0; i < list.Count; i++) {
            item = GetWidgets<SmanPointItem> (mPointPre, mProPointRoot);
            item.transform.localPosition = new Vector3 (-length / 2f + (i + 1) / (float)list.Count * length, 0f, 0f);
            item.UpdatePoint (list [i]);
        }
    }

    /// <summary>
    /// The stage's position inside its block of four sets the base. For example, index 6 gives
    /// (6-1)%4 = 1, which is 0.25. Reaching the last listed stage's max fills the bar.
    /// </summary>
    float GetBeginProSliderValue (SnowmanProData last)
    {
        int ind = (mData.index - 1) % SnowmanModel.MAX_PROGRESS_COUNT;
        float result = 0f;
        if (SnowmanModel.inst.allCount >= last.baseConfig.max)
            result = 1f;
        else
            result = (ind > SnowmanModel.MAX_PROGRESS_COUNT ? ind - SnowmanModel.MAX_PROGRESS_COUNT : ind) * 1f / SnowmanModel.MAX_PROGRESS_COUNT;
        return result;
    }

    /// <summary>
    /// The current stage's fill is scaled to one quarter. Example: min 10, max 30 and allCount 20
    /// give 0.5/4 = 0.125.
    /// </summary>
    float GetTestProSliderValue ()
    {
        float ProSliderValue = (SnowmanModel.inst.allCount - mData.baseConfig.min) / (float)(mData.baseConfig.max - mData.baseConfig.min) * 1f / SnowmanModel.MAX_PROGRESS_COUNT;
        return ProSliderValue;
    }

    void SetProgressValue ()
    {
        mCountLab.text = mModel.playerCount.ToString ();
    }

    /// <summary>
    /// While time remains, a MissYarnRestTime component counts down with this method passed as the
    /// callback to CheckRest. At zero it removes the component, shows the ended text and the over
    /// panel.
    /// </summary>
    void SetActivityCloseTime ()
    {
        float time = mModel.GetCloseTime ();
        MissYarnRestTime m = mTimeLeb.GetComponent<MissYarnRestTime> ();
        if (time > 0) {
            if (m == null)
                m = mTimeLeb.gameObject.AddComponent<MissYarnRestTime> ();
            m.CheckRest (time, t => {
            }, SetActivityCloseTime, 1);
        } else {
            if (m)
                GameObject.Destroy (m);
            mTimeLeb.text = Lang.get ("ArmyBoss_activityEnd");
            transform.Find ("Container/OverPnael").gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Zero-pads to two digits, so 5 becomes "05".
    /// </summary>
    string Str (long val)
    {
        return string.Format ("{0:D2}", val);
    }

    #region red point

    public void SetItemRedPoint ()
    {
        mItemRedPoint.SetActive (mModel.CheckItemRedPoint ());
    }

    void CloseItemRedPoint ()
    {
        if (this)
            mItemRedPoint.SetActive (false);
    }

    /// <summary>
    /// Removes any pending hide first so only one is scheduled, then hides the item red point when
    /// the event's remaining time runs out.
    /// </summary>
    void ChangeItemRedPoint ()
    {
        if (SetTimeout.contains(CloseItemRedPoint))
            SetTimeout.remove (CloseItemRedPoint);
        float surplus = mModel.GetCloseTime ();
        if (surplus > 0f) {
            float time = surplus - SnowmanModel.LIMIT_TIME;
            SetTimeout.add (time, CloseItemRedPoint, true, true);
        }
    }

    public void SetAwardRedPoint ()
    {
        mAwardRedPoint.SetActive (mModel.CanGetIntegralAward ());
    }

    #endregion red point

    #region roll tips

    // 防止动画结束时滚动条还在播放.
    bool mTips = false;

    /// <summary>
    /// The label starts at the panel's right edge and moves linearly for 4 seconds until its width
    /// has passed the left edge, plus 10 more. With a view 400 wide and a label 600 wide, it ends
    /// at -200-200-10 = -410. After 4.5 seconds the next tip plays; an empty queue hides the roll.
    /// </summary>
    void onRollTipsMessage (params object[] args)
    {
        if (mTips)
            return;
        Vector3 pos = mRollLab.transform.localPosition;
        pos.x = mRollPanel.GetViewSize ().x / 2f;
        mRollLab.transform.localPosition = pos;
        if (mModel.GetRollCount () > 0) {
            mTips = true;
            mRollRoot.SetActive (true);
            mRollLab.text = mModel.GetNewRoll ();
            if (mRollLab.width <= mRollPanel.GetViewSize ().x) {
                pos.x = -mRollPanel.GetViewSize ().x / 2f;
            } else {
                pos.x = -mRollPanel.GetViewSize ().x / 2f - (mRollLab.width - mRollPanel.GetViewSize ().x);
            }
            pos.x -= 10f;
            float time = 4;
            // Any earlier tween is removed so two moves don't fight over the label.
            iTween t = mRollLab.GetComponent<iTween>();
            if (t)
                Destroy(t);
            iTween.MoveTo (mRollLab.gameObject, iTween.Hash("position", pos, "time", time, "easetype", iTween.EaseType.linear));
            DelayRun (time + 0.5f, () => {
                mTips = false;
                onRollTipsMessage ();
            });
        } else {
            mRollRoot.SetActive (false);
        }
    }

    void CheckRollTips ()
    {
        onRollTipsMessage ();
    }

    #endregion roll tips

    #region btn

    void OnClickHelp (GameObject go)
    {
        var ruleWidget = GetWidgets<CommonRuleWidget> (ViewInfo.DicGet ("help"), transform);
		ruleWidget.SetData(Config.getConfig<SnowmanRuleConfig>());
    }

    /// <summary>
    /// The rank is fetched first so the widget opens with fresh rankUsers.
    /// </summary>
    void OnClickRank (GameObject go)
    {
        GameNetBase.getNet<SnowmanNet> ().GetRank(delegate() {
            GetWidgets<SmanRankWidget> (ViewInfo.TransfDic ["user"], transform);});
    }

	void OnClickAward(GameObject go)
	{
		GameNetBase.getNet<SnowmanNet> ().GetRank (delegate(){
			GetWidgets<SmanAwardWidget>(ViewInfo.TransfDic["get"], transform);});
	}

    void OnClickClose (GameObject go)
    {
        SyncUiEvent e = new SyncUiEvent();
        CloseAndDispatchFullView (e);
        e.TryFinish ();
    }

    /// <summary>
    /// The donation widget opens only while the event has time left; otherwise a small tip says it
    /// is over.
    /// </summary>
    void OnClickDevote (GameObject go)
    {
        if (mModel.GetCloseTime () > 0f) {
            SmanDevoteWidget w = GetWidgets<SmanDevoteWidget> (ViewInfo.TransfDic ["dev"], transform);
            w.InitView ();
        } else {
            GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("snowman_dev_timeOver"), Vector3.zero);
        }
    }

    public void OpenProgressWidget ()
    {
        GetWidgets<SmanProgressWidget> (ViewInfo.TransfDic ["pro"], transform);
    }

    #endregion btn

    #region events

    /// <summary>
    /// Redraws everything InitView draws except the rolling tips and the countdown, starting with
    /// InitData because the redraws depend on it.
    /// </summary>
    void onDevoteSuccess (params object[] args)
    {
        InitData ();
        SetProgressBar ();
        SetSnowmanShow ();
        SetItemRedPoint ();
        SetAwardRedPoint ();
        SetProgressValue ();
    }

    /// <summary>
    /// Shows awards only when the first argument is a List&lt;AwardData&gt;; other payloads are
    /// ignored.
    /// </summary>
    void onShowAwardMessage (params object[] args)
    {
        if (args.Length != 0) {
            if (args [0] is List<AwardData>) {
                CommonGetAwardView w = GetWidgets<CommonGetAwardView> (ViewInfo.TransfDic ["award"], transform);
                w.ShowAwards (args[0] as List<AwardData>);
            }
        }
    }

    #endregion events

    #region 5 minutes

    /// <summary>
    /// Every 300 seconds it fetches the progress count, redraws as after a donation, then schedules
    /// itself again.
    /// </summary>
    void FiveMinutesUpdate ()
    {
        DelayRun (5 * 60, () => {
            GameNetBase.getNet<SnowmanNet> ().GetProgressCount (() => {
                onDevoteSuccess ();
                FiveMinutesUpdate ();
            });
        });
    }

    /// <summary>
    /// Redraws only the progress bar and its points.
    /// </summary>
    public void UpdatePointMessage ()
    {
        SetProgressBar ();
    }

    #endregion 5 minutes
}
