/*
 * Fills the end-of-round archery result panel and handles its two buttons. Init shows remaining
 * plays, current score and highest score as read from ArcheryModel at that moment. InitView stores
 * the battle view and manager and picks the ending text for a time-out or for running out of
 * arrows. Both buttons rely on InitView having been called first.
 */
using UnityEngine;

/// <summary>
/// 射箭结算界面
/// </summary>
public class ArcheryStatisticView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/BackBtn")]
    public FUIButton UI_BackBtn;

    [ViewComponentBind(AbsolutePath = "Content/AgainBtn")]
    public FUIButton UI_AgainBtn;

    [ViewComponentBind(AbsolutePath = "Content/SurplusCount")]
    public FUILabel UI_SurplusCount;

    [ViewComponentBind(AbsolutePath = "Content/CurScore")]
    public FUILabel UI_CurScore;

    [ViewComponentBind(AbsolutePath = "Content/HighestScore")]
    public FUILabel UI_HighestScore;

    [ViewComponentBind(AbsolutePath = "Content/Desc")]
    public FUILabel UI_OverDesc;

    /// <summary>
    /// Battle view and manager passed in through InitView; the Back and Again handlers act on them.
    /// </summary>
    ArcheryBattleView rootView;

    ArcheryModel model;
    ArcheryManager manager;

    public void InitView(ArcheryBattleView rootView, ArcheryManager manager,bool isTimeOver)
    {
        this.rootView = rootView;
        this.manager = manager;

        // True means time ran out; false selects the text for running out of arrows.
        if (isTimeOver)
        {
            UI_OverDesc.setText(Lang.get("Archery_StatisticView_TimeOverDesc"));
        }
        else
        {
            UI_OverDesc.setText(Lang.get("Archery_StatisticView_ArrowOverDesc"));
        }
    }

    #region 父类实现方法

    public override void Init()
    {
        base.Init();
        model = ArcheryModel.Inst;

        UI_SurplusCount.setText(Lang.get("Archery_StatisticView_RemainGameCount", model.m_SurplusTimes.ToString()));
        UI_CurScore.setText(Lang.get("Archery_StatisticView_CurrentScoreDesc", model.m_CurScore.ToString()));
        UI_HighestScore.setText(Lang.get("Archery_StatisticView_HighestDesc", model.m_HighestScore.ToString()));

        // Back closes this panel and then the battle view.
        UI_BackBtn.OnClickCallback =delegate(GameObject go) {
            Close();
            rootView.Close();
        };
        UI_AgainBtn.OnClickCallback = OnClickAgain;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion
    /// <summary>
    /// Again asks the server to start a battle; the local reset happens only in the success
    /// callback.
    /// </summary>
    void OnClickAgain(GameObject gameObj)
    {
        int explainFlag = model.m_ExplainFlag ? 1 : 0;
        GameNetBase.getNet<ArcheryNet>().BattleStart(0, () =>
        {
            // Score, hit count and start time are reset before the manager is rebuilt, so the new
            // round starts from zero at the current Unix time.
            model.m_CurScore = 0;
            model.m_CurCount = 0;
            model.m_StartTime = STime.getNowUnixTime();

            Close();
            // The manager is reset, then re-initialised with the battle view's root and both
            // config objects that the view holds. The battle view itself is reset last.
            manager.Reset();

            manager.Init(rootView.UI_ArcheryRoot, rootView.m_ConfigData, rootView.m_SpecialCfgData);

            rootView.Reset();
        });
    }

}
