/*
 * Result screen for a battle that was not settled. On show it prints a win or fail line from
 * NoClearAwardData.Result and fills the grid with one item per award. The Get button's handler is
 * assigned only in ShowView: it opens the shared award popup, and when that popup finishes this
 * view closes and then the caller's callback runs. NoClearAwardData must be set before OnShow,
 * because both OnShow and LoadAward read it.
 */
using UnityEngine;

/// <summary>
/// 银河竞赛异常结算界面
/// </summary>
public class GalaxyRTPVPErrorBattleView : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPErrorBattleView";

    private Transform mContent;
    private FUILabel mResult;
    private UIGrid mAward;
    private FUIButton mGet;
    //资源
    private Transform mItemPre;
    private Transform mGetAwardPre;

    public GalaxyRTPVPNoClearAwardData NoClearAwardData;

	public override void Init()
	{
        base.Init();
        mContent = transform.Find("Content");
        mResult = find<FUILabel>(mContent, "Result/Val");
        mAward = find<UIGrid>(mContent, "Award/Scroll/Grid");
        mGet = find<FUIButton>(mContent, "Get");
        mItemPre = ViewInfo.TransfDic["Item"];
        mGetAwardPre = ViewInfo.TransfDic["Award"];
	}

    protected override void OnShow()
    {
        base.OnShow();
        mResult.setText(NoClearAwardData.Result ? Lang.get("galaxyRTPVP_error_battle_win") : Lang.get("galaxyRTPVP_error_battle_fail"));
        LoadAward();
    }

    public void ShowView(CallBack closeCall)
    {
        mGet.OnClickCallback = delegate(GameObject g)
        {
            CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(mGetAwardPre, transform);
            getAwardView.ShowAwards(NoClearAwardData.Awards, () =>
            {
                // Close runs before closeCall; in the main view that callback clears the model's
                // pending award and may go on to start matching.
                Close();
                closeCall();
            });
        };
    }

    private void LoadAward()
    {
        for (int i = 0; i < NoClearAwardData.Awards.Count; i++)
        {
            CommonItem it = GetWidgets<CommonItem>(mItemPre, mAward.transform);
            // Each award item is drawn at 90% size.
            it.transform.localScale = Vector3.one * 0.9f;
            ItemUtils.LoadAwardItem(it, NoClearAwardData.Awards[i], new GeneralCommonInfo
            {
                C_Scroll = true,
                C_IsClick = true
            });
        }
        // Repositioning is requested once, after every item has been added, so the grid lays out
        // all children in a single pass.
        mAward.repositionNow = true;
    }
}
