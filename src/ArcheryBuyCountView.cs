/*
 * Shows the price of the next extra play purchase and sends the purchase request. Init takes the
 * shared ArcheryModel, fills the labels through RefreshView and wires both buttons. A buy click
 * sends the purchase ordinal to ArcheryNet. Its success callback charges the cached price locally,
 * refreshes this view and then the parent ArcheryView. RefreshView must run before any purchase
 * succeeds, because the callback charges m_CurrentData, which only RefreshView sets.
 */
using UnityEngine;

/// <summary>
/// 比武购买次数界面
/// </summary>
public class ArcheryBuyCountView : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 次数预示的Label
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RemainDesc")]
    public FUILabel UI_RemainDesc;

    /// <summary>
    /// 取消按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/CancelBtn")]
    public FUIButton UI_CancelBtn;

    /// <summary>
    /// 购买按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/BuyBtn")]
    public FUIButton UI_BuyBtn;

    /// <summary>
    /// 需要消耗的金额
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Cost/Cost")]
    public FUILabel UI_Cost;

    /// <summary>
    /// 预消耗的Icon
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Cost/CostIcon")]
    public FUITexture UI_CostIcon;

    #endregion

    #region 私有变量

    /// <summary>
    /// 比武Model
    /// </summary>
    private ArcheryModel model;

    /// <summary>
    /// 当前要消费的数据
    /// </summary>
    private ArcheryBuyCountCost m_CurrentData;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        model = ArcheryModel.Inst;
        RefreshView();

        UI_CancelBtn.OnClickCallback = delegate(GameObject go) { Close(); };
        UI_BuyBtn.OnClickCallback = delegate(GameObject go)
                                    {
                                        // Ordinal of the purchase being made: the count already
                                        // bought (max minus remaining) plus one. For example, max
                                        // 5 and remaining 3 means 2 were bought, so this is
                                        // purchase 3.
                                        int n = model.m_MaxBuyCount - model.m_RemainBuyCount + 1;
                                        GameNetBase.getNet<ArcheryNet>().BuyPlayCount(
                                            n, 
                                            delegate()
                                            {
                                                // Charges the price that the last RefreshView
                                                // cached, before RefreshView picks the next tier.
                                                // Refreshing first would charge the next purchase's
                                                // price instead. The price is truncated to int.
                                                UserInfoModel.inst.UseMoneyByType(m_CurrentData.priceType, (int)m_CurrentData.price);
                                                RefreshView();

                                                // RootView must be an ArcheryView, or the as-cast
                                                // gives null and the next call throws.
                                                ArcheryView rootView = RootView as ArcheryView;
                                                rootView.RefreshView();
                                            });
                                    };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshView()
    {
        // The cost table is indexed by the count already bought, clamped to the last entry so
        // later purchases keep the last price. For example, 6 entries with 8 bought gives n = 5.
        // m_CostList needs at least one entry.
        int n = model.m_MaxBuyCount - model.m_RemainBuyCount;
        if (n >= model.m_CostList.Count)
        {
            n = model.m_CostList.Count - 1;
        }
        m_CurrentData = model.m_CostList[n];
        UI_RemainDesc.setText(Lang.get("Archery_BuyView_RemainDesc", model.m_RemainBuyCount));
        // Only money and rmb load an icon; any other price type leaves the icon as it was.
        switch (m_CurrentData.priceType)
        {
            case Def.GoodsResType.money:
                UI_CostIcon.load("ItemIcon/3");
                break;
            case Def.GoodsResType.rmb:
                UI_CostIcon.load("ItemIcon/4");
                break;
        }
        // Shows the amount with an x prefix, e.g. a price of 50 shows "x50".
        UI_Cost.setText(string.Format("x{0}", m_CurrentData.price));
    }

    #endregion
}
