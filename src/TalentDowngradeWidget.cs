/*
 * Shows and carries out the downgrade of one talent point. InitView takes the tier and point, sets
 * the downgrade count to the point's full level, and fills in the labels, cost, returned items and
 * button state. The add and less buttons move the count between 1 and the current level and redraw
 * the count-dependent parts. Confirming sends the request through TalentNet; its callback applies
 * the cost and level locally, shows the returned awards, updates the role's props, raises
 * TalentPointDowngradeSuccess and then redraws or closes.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 主要用来 天赋降级的显示
/// </summary>
public class TalentDowngradeWidget : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mItemPre;

    private FUILabel mNameLab;
    private FUILabel mNowLvLab;
    private FUILabel mChangeLvLab;
    private FUILabel mChangeCountLab;
    private FUILabel mCostRmbLab;

    private FUIButton mDowngradeBtn;

    private UIScrollView mScrollView;
    private UITable mTable;

    /// <summary>
    /// Number of levels to remove: it starts at the point's current level and stays within 1 to lv
    /// through the buttons, or is 0 when lv is 0.
    /// </summary>
    private int mCount; //降
    private TalentTierData mTierData;
    private RoleTalentModel mModel;
    private TalentPointData mPointData;
    protected override void Awake()
    {
        base.Awake();
        mModel = RoleTalentModel.inst;
        InitUiWidgets();
    }
    /// <summary>
    /// 初始化UI模块
    /// </summary>
    private void InitUiWidgets()
    {
        mTrans = transform;
        Transform Content = mTrans.Find("Content");
        //显示部分
        mNameLab = find<FUILabel>(Content, "nameLab");
        mNowLvLab = find<FUILabel>(Content, "prefab/l/Lv");
        mChangeLvLab = find<FUILabel>(Content, "prefab/r/Lv");
        mChangeCountLab = find<FUILabel>(Content, "countLab");
        mCostRmbLab = find<FUILabel>(Content, "NeedMoney/num");
        mScrollView = find<UIScrollView>(Content, "ScrollRect");
        mTable = find<UITable>(mScrollView.transform, "Offset");

        find<FUIButton>(Content, "exitBtn").OnClickCallback = OnClickClose;
        find<FUIButton>(Content, "addBtn").OnClickCallback = OnClickAddCount;
        find<FUIButton>(Content, "lessBtn").OnClickCallback = OnClickLessCount;
        mDowngradeBtn = find<FUIButton>(Content, "downgradeBtn");
        mDowngradeBtn.OnClickCallback = OnClickDowngradePointLevel;


        //字典部分
        mItemPre = BaseView.getView<RoleTalentView>().ViewInfo.DicGet("Item");
    }
    /// <summary>
    /// 初始化界面 
    /// </summary>
    /// <param name="tier"></param>
    /// <param name="point"></param>
    public void InitView(TalentTierData tier, TalentPointData point)
    {
        mTierData = tier;
        mPointData = point;

        InitDowngradeCount();
        ShowNowLevel();
        ShowPointName();
        ShowChangedLevel();
        ShowChangedCount();
        ShowNeedCostRmbCount();
        ShowDowngradeGiveItems();
        ShowDowngradeBtnState();
    }
    /// <summary>
    /// 初始化降级数量
    /// </summary>
    private void InitDowngradeCount()
    {
        // Defaults to removing every level; for example, lv 5 gives a count of 5 and a previewed
        // level of 0. A point at level 0 or below gives 0, which ShowDowngradeBtnState reflects.
        if (mPointData.lv > 0)
        {
            mCount = mPointData.lv;
        }
        else
        {
            mCount = 0;
        }
    }
    /// <summary>
    /// 显示当前节点 名字
    /// </summary>
    private void ShowPointName()
    {
        // At level 0 the name is taken from the level-1 config.
        if (mPointData.lv > 0)
            mNameLab.text = mPointData.GetPointConfig(mPointData.lv).name;
        else
            mNameLab.text = mPointData.GetPointConfig(1).name;
    }
    /// <summary>
    /// 显示当前等级
    /// </summary>
    private void ShowNowLevel()
    {
        mNowLvLab.text = Lang.get("Talent_Hint_7", mPointData.lv.ToString(), mPointData.MaxLv.ToString());
    }
    /// <summary>
    /// 显示更改后的等级
    /// </summary>
    private void ShowChangedLevel()
    {
        // The previewed level is the current level minus the count; for example, lv 5 and count 2
        // show 3 out of MaxLv.
        mChangeLvLab.text = Lang.get("Talent_Hint_7", (mPointData.lv - mCount).ToString(), mPointData.MaxLv.ToString());
    }
    /// <summary>
    /// 显示降级数
    /// </summary>
    private void ShowChangedCount()
    {
        mChangeCountLab.text = Lang.get("AdamWar_Tips_1", mCount.ToString(), mPointData.lv.ToString());
    }
    /// <summary>
    /// 显示消耗的元宝数
    /// </summary>
    private void ShowNeedCostRmbCount()
    {
        int cost = mModel.GetDowngradeRmb(mCount, mPointData);
        // Red when the cost is above the balance; an exact match shows white.
        if (cost <= UserInfoModel.inst.RMB)
            mCostRmbLab.text = string.Format("[ffffff]{0}[-]", cost);
        else
            mCostRmbLab.text = string.Format("[c14f4f]{0}[-]", cost);
        // Re-centres the cost row after the text width changes.
        ByAlignCenter(mCostRmbLab.transform.parent);
    }
    /// <summary>
    /// 降级返还物品
    /// </summary>
    private void ShowDowngradeGiveItems()
    {
        GeneralCommonInfo initInfo = new GeneralCommonInfo();
        initInfo.C_Scroll = true;
        initInfo.C_IsClick = true;
        initInfo.C_ShowNum = true;
        // Returned items are recomputed for the current count; the old item widgets are cleared
        // and rebuilt.
        List<AwardData> items = mModel.DowngradeTalentPoint(mCount,mPointData,mTierData);

        Utils.clearChild(mTable.transform);
        for (int n = 0; n < items.Count; n++)
        {
            var cItem = GetWidgets<CommonItem>(mItemPre, mTable.transform);
            ItemUtils.LoadAwardItem(cItem, items[n], initInfo, null);
        }
        mTable.Reposition();

        // Fewer than five items are centred in the scroll view; five or more start from the left.
        mScrollView.contentPivot = items.Count < 5 ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
        mScrollView.ResetPosition();
    }
    /// <summary>
    /// 调整按钮状态
    /// </summary>
    private void ShowDowngradeBtnState()
    {
        // The second argument is true exactly when there is nothing to downgrade.
        FunOpenManager.GetInstance().SetButtonState(mDowngradeBtn,
                (mCount<=0),
                true);
    }
    /// <summary>
    /// 调整居中
    /// </summary>
    private void ByAlignCenter(Transform parentTran, bool mandatoryCenterDisplay = false)
    {
        // Lays the children of parentTran side by side, centred on its origin: w is the total
        // width, and each child's x is -w/2 plus the widths before it plus half its own. With
        // widths 40 and 60, w is 100 and the children get x = -30 and 20, which places them edge
        // to edge if each widget is pivoted at its centre. Every child needs a UIWidget.
        int n = 0;
        float w = 0;
        UIWidget[] wids = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            wids[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }
        if (mandatoryCenterDisplay)
        {
            // Optionally moves the parent itself back to x = 0 first; the only caller here leaves
            // this off.
            Vector3 v = parentTran.localPosition;
            if (v.x != 0)
            {
                v.x = 0;
                parentTran.localPosition = v;
            }
        }
        while (n < wids.Length)
        {
            w += wids[n].width;
            n++;
        }
        for (int i = 0; i < wids.Length; i++)
        {
            Vector3 v = wids[i].transform.localPosition;
            v.x = -w / 2 + GetBeforeWidth(wids, i);
            wids[i].transform.localPosition = v;
        }
    }
    /// <summary>
    /// 获取长度
    /// </summary>
    /// <returns>The before width.</returns>
    /// <param name="arr">Arr.</param>
    /// <param name="index">Index.</param>
    private float GetBeforeWidth(UIWidget[] arr, int index)
    {
        // Sums the widths of the entries before index plus half the width of the entry at index;
        // width is an int, so halving truncates (45 gives 22).
        float f = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                f += arr[i].width / 2;
                break;
            }
            if (i < index)
            {
                f += arr[i].width;
            }
            else
                break;
        }
        return f;
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnClickClose(GameObject go)
    {
        Close();
    }
    /// <summary>
    /// 降级数量添加
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnClickAddCount(GameObject go)
    {
        // The count can grow up to the current level; each change redraws the count, previewed
        // level, cost and returned items, but not the button state.
        if (mCount < mPointData.lv)
        {
            mCount++;
            ShowChangedCount();
            ShowChangedLevel();
            ShowNeedCostRmbCount();
            ShowDowngradeGiveItems();
        }
    }
    /// <summary>
    /// 降级数量减少
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnClickLessCount(GameObject go)
    {
        // The count cannot drop below 1 here, so at least one level stays selected for downgrade.
        if (mCount > 1)
        {
            mCount--;
            ShowChangedCount();
            ShowChangedLevel();
            ShowNeedCostRmbCount();
            ShowDowngradeGiveItems();
        }
    }
    /// <summary>
    /// 确认降级词条
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnClickDowngradePointLevel(GameObject go)
    {
        if (mCount > 0)
        {
            // The request carries the role, point, tier layer and count; everything below runs
            // only in its completion callback.
            GameNetBase.getNet<TalentNet>().TalentDowngradeLevel(mTierData.roleSid, mPointData.sid,
                mTierData.baseConfig.layer, mCount, delegate ()
                {
                    // Awards and cost are computed before the level is lowered, with the same
                    // count and point the preview used.
                    List<AwardData> awards = mModel.DowngradeTalentPoint(mCount, mPointData, mTierData);
                    int cost = mModel.GetDowngradeRmb(mCount, mPointData);

                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                    // The level is reduced by the count and clamped at 0.
                    if (mPointData.lv > mCount)
                        mPointData.lv -=  mCount; 
                    else
                        mPointData.lv = 0;

                    // A tier that is no longer at max loses its active-skill flag.
                    if (mTierData.IsMax()==false && mTierData.isActivieSkill == true)
                    {
                        mTierData.isActivieSkill = false;                   
                    }

                    var out_ = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["a"], RootView.transform);
                    out_.ShowAwards(awards);

                    RoleTalentModel.inst.UpdateTalentProp(mModel.currentRole.Sid);
                    mModel.currentRole.OnUpdateProp(Def.ePropType.Talent);

                    // RoleTalentView listens for this event and refreshes its red points and grey
                    // states.
                    GlobalEvent.dispatch(eEventName.TalentPointDowngradeSuccess,mPointData);

                    // Redraws with the reduced level while any level remains; otherwise the widget
                    // closes.
                    if (mPointData.lv > 0)
                    {
                        InitView(mTierData, mPointData);
                    }
                    else {
                        OnClickClose(null);
                    }
                });
        }
    }
}
