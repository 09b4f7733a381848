/*
 * Confirm popup for activating a role skin. UpdateView stores the config, lists each cost item and
 * sets up the activate button according to whether all costs are met. A successful server reply
 * deducts the costs locally, marks the skin as owned and current, broadcasts the change and closes
 * the popup.
 */
using UnityEngine;

public class RoleSkinActiveWidget : BaseViewWidgets
{
    private FUILabel mDescLeb;
    private FUIButton mActiveBtn;

    private Transform mItemPre;
    private UITable mTable;
    private UIScrollView mScrollRect;

    private RoleSkinConfig mData;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = this.transform;
        mDescLeb = find<FUILabel>(trans, "Label");
        mScrollRect = find<UIScrollView>(trans, "Panel");
        mTable = find<UITable>(mScrollRect.transform, "Table");
        // The item prefab comes from the view's registered transforms, not from this widget's
        // children.
        mItemPre = ViewInfo.TransfDic["item"];
        find<FUIButton>(trans, "exitBtn").OnClickCallback = (GameObject go) => Close();
        mActiveBtn = find<FUIButton>(trans, "commitBtn");
    }

    public void UpdateView(RoleSkinConfig config)
    {
        mData = config;
        mDescLeb.text = Lang.get("roleSkin_active", mData.name);

        SetCost();
        SetActiveBtnState();
    }

    /// <summary>
    /// 设置消耗
    /// </summary>
    private void SetCost()
    {
        GeneralCommonInfo info = new GeneralCommonInfo();
        info.C_IsClick = true;
        info.C_Scroll = true;
        info.C_ShowTips = true;
        // Old cost items are cleared first, so repeated UpdateView calls don't stack rows.
        Utils.clearChild(mTable.transform);
        for (int i = 0; i < mData.cost.Length; i++)
        {
            CommonItem mItemCommon = GetWidgets<CommonItem>(mItemPre, mTable.transform);
            // isOk is the negation of CheckCost, so the count turns red for each entry that
            // CheckCost reports as not met.
            bool isOk = !RoleSkinModel.inst.CheckCost(mData.cost[i]);
            // 设置消耗
            ItemUtils.LoadAwardItem(mItemCommon, mData.cost[i], info, (GameObject obj, CommonInfo msg) =>
            {
                if (isOk) obj.transform.Find("icon/num").GetComponent<FUILabel>().color = Color.red;
            });
        }
        mTable.Reposition();
        // Fewer than four items are centred in the scroll view, and four or more start from the
        // left. ResetPosition applies the new pivot.
        mScrollRect.contentPivot = mData.cost.Length < 4 ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;
        mScrollRect.ResetPosition();
    }

    /// <summary>
    /// 扣除消耗
    /// </summary>
    private void UseCost()
    {
        ///消耗
        for (int i = 0; i < mData.cost.Length; i++)
        {
            ItemUtils.ConsumeAward(ItemUtils.Convert(mData.cost[i]));
        }
    }

    /// <summary>
    /// 设置激活按钮状态
    /// </summary>
    private void SetActiveBtnState()
    {
        bool canActive = RoleSkinModel.inst.CheckCosts(mData.cost);
        if (canActive)
        {
            // With all costs met, a click activates the skin. Otherwise the button still answers
            // clicks, but only with a shortage tip.
            FunOpenManager.GetInstance().SetButtonState(mActiveBtn, false, true, OnClickActive);
        }
        else
        {
            FunOpenManager.GetInstance().SetButtonState(mActiveBtn, true, true, (GameObject go) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"), Vector3.zero);
            });
        }
    }

    /// <summary>
    /// 激活
    /// </summary>
    /// <param name="go"></param>
    private void OnClickActive(GameObject go)
    {
        Log.l("jihuo");
        // Costs are deducted and state is changed only in the success callback, after the server
        // accepts the request.
        GameNetBase.getNet<RoleSkinNet>().ActiveSkin(mData.roleSid, mData.id, () =>
        {
            UseCost();
            RoleSkinModel model = RoleSkinModel.inst;
            model.Current.AddToSkin(mData.id);
            model.Current.currentSkinSid = mData.id;
            // RoleChangeSkinMessage lets each RoleSkinMessageWidget refresh its in-use mark.
            GlobalEvent.dispatch(eEventName.RoleChangeSkinMessage, mData.roleSid);
            BagModel.inst.GetRoleDataBySid(mData.roleSid).OnUpdateProp(Def.ePropType.All);
            this.DispatchEvent(eEventName.Success);
            this.Close();
        });
    }
}
