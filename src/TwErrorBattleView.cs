/*
 * Shows the result and rewards of the battle stored in ThreeWorldModel.inst.ErrorBattle. Init
 * caches that data; ShowView then fills the result text and the reward grid, and makes Get open an
 * award popup that closes this view when it finishes. OnDestroy clears the model field.
 */
using UnityEngine;

public class TwErrorBattleView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mResult;
    UIGrid mAward;
    FUIButton mGet;
    Transform mItemPre;
    Transform mGetAwardPre;
    TwWeekData mNoClearAwardData;

    public override void Init()
    {
        base.Init();
        mContent = transform.Find("Content");
        mResult = find<FUILabel>(mContent, "Result/Val");
        mAward = find<UIGrid>(mContent, "Award/Scroll/Grid");
        mGet = find<FUIButton>(mContent, "Get");
        mItemPre = ViewInfo.TransfDic["Item"];
        mGetAwardPre = ViewInfo.TransfDic["Award"];
        // The data is read once here; ShowView dereferences it without a check, so ErrorBattle
        // must be set before Init.
        mNoClearAwardData = ThreeWorldModel.inst.ErrorBattle;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ThreeWorldModel.inst.ErrorBattle = null;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void ShowView()
    {
        mResult.setText(mNoClearAwardData.Result ? Lang.get("galaxyRTPVP_error_battle_win") : Lang.get("galaxyRTPVP_error_battle_fail"));
        LoadAward();

        mGet.OnClickCallback = g =>
        {
            CommonGetAwardView commonGetAwardView = GetWidgets<CommonGetAwardView>(mGetAwardPre, transform);
            commonGetAwardView.ShowAwards(mNoClearAwardData.Awards, () => 
            {
                Close();
            });
        };
    }

    void LoadAward()
    {
        Utils.clearChild(mAward.transform);

        for (int i = 0; i < mNoClearAwardData.Awards.Count; i++)
        {
            CommonItem commonItem = GetWidgets<CommonItem>(mItemPre, mAward.transform);
            commonItem.transform.localScale = Vector3.one * 0.9f;
            ItemUtils.LoadAwardItem(commonItem, mNoClearAwardData.Awards[i], new GeneralCommonInfo() { C_Scroll = true, C_IsClick = true }, null);
        }
        // repositionNow asks the grid to lay itself out on its next update, instead of calling
        // Reposition immediately.
        mAward.repositionNow = true;
    }
}
