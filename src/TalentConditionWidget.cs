/*
 * Lists a tier's opening conditions as coloured lines, one per TalentTierState from NeedRoleLv up
 * to but not including SuperstratumLv. UpdateCondition stores the tier and the failed states, then
 * SetConditionShow builds the lines on first use and only rewrites their text on later calls.
 * SetText picks the colour by whether the state is in the failed list, and GetStrBy fills in the
 * localized text from the tier's base config.
 */
using System.Collections.Generic;
using UnityEngine;


public class TalentConditionWidget : BaseViewWidgets
{
    #region 相对 结点
    private Transform mTrans;
    private UITable mOffset;
    private Transform mOffsetTrans;
    private GameObject mPrefab;
    /// <summary>
    /// Labels in creation order, one per condition state; the update path looks them up by state
    /// value.
    /// </summary>
    private List<FUILabel> mLabels;
    #endregion

    private TalentTierData mData;
    private List<TalentTierState> mErrorState;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        mPrefab = mTrans.Find("descaPrefab").gameObject;
        mOffsetTrans = mTrans.Find("ScrollRect/Offset");
        mOffset = mOffsetTrans.GetComponent<UITable>();
        mLabels = new List<FUILabel>();
    }
    /// <summary>
    /// 更新界面上的文字
    /// </summary>
    public void UpdateCondition(TalentTierData data, List<TalentTierState> listState)
    {
        mData = data;
 
        mErrorState = listState;
        SetConditionShow();
    }
    /// <summary>
    /// 设置界面刷新
    /// </summary>
    private void SetConditionShow()
    {
        // Lines are built only while the table has no children; after that the same labels are
        // reused and only their text changes.
        int length = mOffsetTrans.childCount;
        if (length <= 0)
        {
            GameObject child;
            FUILabel label;
            for (TalentTierState state = TalentTierState.NeedRoleLv; state < TalentTierState.SuperstratumLv; state++)
            {
                child = NGUITools.AddChild(mOffset.gameObject,mPrefab);
                label = child.transform.GetChild(0).GetComponent<FUILabel>();
                child.SetActive(true);
                SetText(state, label);
                mLabels.Add(label);
            }
            mOffset.Reposition();
        }
        else
        {
            for (TalentTierState state = TalentTierState.NeedRoleLv; state < TalentTierState.SuperstratumLv; state++)
            {
                // The label index is the state value minus one, which matches the creation order
                // only if NeedRoleLv has value 1 and the states after it are consecutive.
                length = (int)state-1;
                SetText(state, mLabels[length]);
            }
        }
    }
    /// <summary>
    /// 给文字赋值
    /// </summary>
    private void SetText(TalentTierState state, FUILabel label)
    {
        // The text is wrapped in an NGUI [rrggbb]...[-] colour tag, with one colour for states in
        // the failed list and the other for met ones.
        if (mErrorState.Contains(state))
            label.text = string.Format("[{0}]{1}[-]", "9b1212", GetStrBy(state));
        else
            label.text = string.Format("[{0}]{1}[-]", "1f8b09", GetStrBy(state));
    }
    /// <summary>
    /// 根据类型返回语言前端言
    /// </summary>
    /// <returns>The by.</returns>
    /// <param name="sate">状态.</param>
    private string GetStrBy(TalentTierState sate)
    {
        if(sate==TalentTierState.NeedRoleLv)
        {
            return Lang.get("Talent_Hint_1",mData.baseConfig.needRoleLv.ToString());
        }
        else if (sate== TalentTierState.NeedRoleQuality)
        {
            return Lang.get("Talent_Hint_2",GameUtils.GetStageDescAddValue(mData.baseConfig.needRoleQuality, true));
        }
        else if(sate== TalentTierState.NeedRoleStar)
        {
            return Lang.get("Talent_Hint_3", mData.baseConfig.needRoleStar.ToString());
        }
        else if(sate== TalentTierState.NeedStoleLv)
        {
            return Lang.get("Talent_Hint_4",GetClothStageColor(mData.baseConfig.needStoleLv),GetClothStageStr(mData.baseConfig.needStoleLv));
        }
        else if(sate==TalentTierState.NeedMicrocosm)
        {
            // needMicrocosm must hold at least two entries: the first is shown as is, and the
            // second feeds both the stage name and the plus value.
            return Lang.get("Talent_Hint_5", mData.baseConfig.needMicrocosm[0].ToString(),GetMicrocosmHint1(mData.baseConfig.needMicrocosm[1]),GetMicrocosmHint2(mData.baseConfig.needMicrocosm[1]));
        }
        else if(sate==TalentTierState.SuperstratumLv)
        {
            // Not reached from SetConditionShow, whose loops stop before SuperstratumLv.
            return Lang.get("Talent_Hint_6");
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 布甲阶颜色
    /// </summary>
    /// <returns>The cloth stage color.</returns>
    /// <param name="stage">Stage.</param>
    private string GetClothStageColor(int stage)
    {
        return ClothModel.Inst.GetStageColorStr(stage);
    }
    /// <summary>
    /// 获取布甲阶阶数
    /// </summary>
    /// <returns>The cloth stage string.</returns>
    /// <param name="stage">Stage.</param>
    private string GetClothStageStr(int stage)
    {
        // A positive plus value is shown as, for example, "+2"; zero or a negative value gives an
        // empty suffix.
        int n = ClothModel.Inst.GetStolePieceStagePlusByQuality(stage, true);
        if (n > 0)
            return string.Format( "+{0}", n);
        else
            return string.Empty;
    }
    /// <summary>
    /// 获取元宇宙阶数
    /// </summary>
    /// <returns>The microcosm hint1.</returns>
    /// <param name="stage">Stage.</param>
    private string GetMicrocosmHint1(int stage)
    {
        return FeelItem.getStageStrName(stage);
    }
    /// <summary>
    /// 获取元宇宙阶数阶数
    /// </summary>
    /// <returns>The microcosm hint2.</returns>
    /// <param name="stage">Stage.</param>
    private string GetMicrocosmHint2(int stage)
    {
        // Uses the same suffix rule as GetClothStageStr.
        int n = FeelItem.GetFeelStageAddVal(stage);
        if (n > 0)
            return string.Format("+{0}", n);
        else
            return string.Empty;
    }
}
