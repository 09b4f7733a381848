/*
 * Shows the end-of-fight result screen for the ocean columns mode. SetData picks the win or fail
 * branch. The win branch fills in the time, combo and award items and grants the awards at once.
 * The fail branch first shows an opaque mask with a timeout banner, then after three seconds dims
 * the mask and reveals the fail panel. Both next buttons share OnNextClick, which leaves the
 * battle scene and routes back to the main UI or the ocean view according to mModel.IsInOpen.
 * Awake must have resolved the child nodes before SetData is called.
 */
using UnityEngine;

/// <summary>
/// date: 2017/2/15
/// desc:结算界面
/// </summary>

public class OceanColumnsOverView : BaseViewWidgets
{
    //胜利界面
    Transform mWinRoot;
    Transform mWinEffect;
    UIGrid mWinAwardGrid;
    FUIButton mWinNextBtn;
    FUILabel mWinTime;
    FUILabel mWinCombo;

    //失败界面
    Transform mFailRoot;
    Transform mFailEffect;
    FUILabel mFailTips;
    FUILabel mFailCombo;
    FUIButton mFailNextBtn;

    //时间到界面
    GameObject mTimeOver;
    UISprite mMask;

    /// <summary>
    /// Shared singleton model. It supplies fight time, click count, awards and the IsInOpen flag
    /// read by every branch.
    /// </summary>
    private OceanColumnsModel mModel;
    protected override void Awake()
    {
        base.Awake();
        mWinRoot = transform.Find("Content/winPanel");
        mWinEffect = mWinRoot.Find("effect");
        mWinAwardGrid = mWinRoot.Find("awardPanel/grid").GetComponent<UIGrid>();
        mWinNextBtn = mWinRoot.Find("nextBtn").GetComponent<FUIButton>();
        mWinTime = mWinRoot.Find("time").GetComponent<FUILabel>();
        mWinCombo = mWinRoot.Find("combo").GetComponent<FUILabel>();

        mFailRoot = transform.Find("Content/failPanel");
        mFailEffect = mFailRoot.Find("effect");
        mFailTips = mFailRoot.Find("tips").GetComponent<FUILabel>();
        mFailCombo = mFailRoot.Find("combo").GetComponent<FUILabel>();
        mFailNextBtn = mFailRoot.Find("nextBtn").GetComponent<FUIButton>();


        mTimeOver = transform.Find("Content/timeOver").gameObject;
        mMask = transform.Find("Mask").GetComponent<UISprite>();
        mModel = OceanColumnsModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mWinNextBtn.OnClickCallback = OnNextClick;
        mFailNextBtn.OnClickCallback = OnNextClick;

    }


    /// <summary>
    /// Only turns panels on and never hides the other one, so it is meant to be called once per
    /// result.
    /// </summary>
    public void SetData(bool isWin)
    {
        if (isWin)
            InitWin();
        else
            InitFail();
    }

    //生成胜利界面
    private void InitWin()
    {
        // Template transform looked up by key in the parent view's registry and cloned for every
        // award entry.
        Transform tmpTrans = RootView.ViewInfo.DicGet("CommonItem");
        mWinRoot.gameObject.SetActive(true);
        //屏幕特效
        Loader.getUIEffect("RoleUpStage/Victory", mWinEffect,
            delegate (DynamicGameObject obj) {
                // A failed load passes null, so the depth change is skipped. Otherwise the victory
                // effect's panel is raised to depth 800 so it draws above lower-depth panels.
                if (obj != null)
                    obj.transform.Find("Victory(Clone)/GameObject").GetComponent<UIPanel>().depth = 800; });

        //通关时间
        int time = Mathf.CeilToInt( mModel.CurUseFightTime);
        // Rounds up and keeps the value within 1..FightTime. For example, 0.2s becomes 1, and
        // 61.3s becomes 62, then 60 when FightTime is 60.
        time = Mathf.Clamp(time, 1, mModel.FightTime);
        mWinTime.setText(Utils.SecondFormat(time, Lang.get("Ocean_userTime")));

        //Combo数
        mWinCombo.setText(Lang.get("Ocean_comboTimes1", mModel.ClickTimes.ToString()));
         //通关奖励
        for (int i = 0; i < mModel.FightAward.Count; i++)
        {
            // One CommonItem is created per award under the grid. Reposition runs in each item's
            // load callback, so the grid re-lays out as each item finishes loading.
            CommonItem item = GetWidgets<CommonItem>(tmpTrans, mWinAwardGrid.transform);

            ItemUtils.LoadAwardItem(item, mModel.FightAward[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true },
                delegate (GameObject go, CommonInfo info) { mWinAwardGrid.Reposition(); });
        }

        //发放胜利奖励
        ItemUtils.AddAwards(mModel.FightAward);
    }

    //生成失败界面
    private void InitFail()
    {
        //灰色遮罩
        mMask.alpha = 1;
        //超时显示
        mTimeOver.SetActive(true);
        //三秒后 超时动画隐藏，mask变灰 失败界面显示

        DelayRun(3, () =>
        {
            // The mask goes from 1 to 127/255 after the three-second timeout banner, dimming the
            // screen behind the failure panel.
            mMask.alpha = 127f / 255f;
            mTimeOver.SetActive(false);
            mFailRoot.gameObject.SetActive(true);
            //失败界面特效
            Loader.getUIEffect("GameOver_Defeat/GameOver_Defeat", mFailEffect,
               (go) => {
                   go.transform.Find("GameOver_Defeat(Clone)").gameObject.SetActive(true);
                   Log.l("loadUIEffect->:GameOver_Defeat");
               });

            //失败提示
            mFailCombo.setText(Lang.get("Ocean_comboTimes1", mModel.ClickTimes.ToString()));
            mFailTips.setText(Lang.get("Ocean_failTips"));
   
        });

}

    /// <summary>
    /// Clears the battle log and exits the scene before any UI events are dispatched. A single
    /// SyncUiEvent is passed to both dispatches, and TryFinish is called only after both listeners
    /// have received it.
    /// </summary>
    private void OnNextClick(GameObject go)
    {
        BattleSceneManager.inst.ClearBattleLogInfo();
        BattleSceneManager.inst.ExitScene(false);

        //是否从开服里来    
        if (!mModel.IsInOpen)
        {
            //回到主界面
            SyncUiEvent evt = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.MainUIShow, evt);
            GlobalEvent.dispatch(eEventName.OceanColumnsFightViewClose, evt);

            //自动退出
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Ocean_tips7"));
            evt.TryFinish();
        }
        else
        {
            SyncUiEvent evt = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.OceanColumnsViewShow, evt);
            GlobalEvent.dispatch(eEventName.OceanColumnsFightViewClose, evt);
            evt.TryFinish();
        }
        

    }
}
