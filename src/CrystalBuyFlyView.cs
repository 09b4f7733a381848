/*
 * Dialog for buying air tickets, where each purchase grants the number set in the "Cost" config
 * row. The purchase cap comes from the player's VIP level. InitView must receive the number of
 * purchases already made; it shows the remaining count and picks the next price from a price
 * table. The Buy button calls BuyAirTicket, and on success the dialog advances to the next price,
 * adds the tickets to the model, broadcasts the change and deducts what was paid.
 */
using System;
public class CrystalBuyFlyView : BaseViewWidgets
{
    #region 控件  
    [ViewComponentBind(AbsolutePath = "Content/Close")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBind(AbsolutePath = "Content/Desc")]
    public FUILabel UI_Desc;

    [ViewComponentBind(AbsolutePath = "Content/CancelBtn")]
    public FUIButton UI_CancelBtn;

    [ViewComponentBind(AbsolutePath = "Content/BuyBtn")]
    public FUIButton UI_BuyBtn;

    [ViewComponentBind(AbsolutePath = "Content/Cost/Count")]
    public FUILabel UI_BuyCount;

    [ViewComponentBind(AbsolutePath = "Content/Cost/Cost")]
    public FUILabel UI_Cost;

    [ViewComponentBind(AbsolutePath = "Content/Cost/RemainDesc")]
    public FUILabel UI_RemainDesc;

    [ViewComponentBind(AbsolutePath = "Content/Cost/CostIcon")]
    public FUITexture UI_CostIcon;
    #endregion
    /// <summary>
    /// m_UstTimes counts purchases made, m_BuyCount is the tickets granted per purchase, and
    /// m_CurrentType and m_Price hold the cost of the next purchase as set by InitView.
    /// </summary>
    CrystalBattleSysCfg m_CurrentData;
    int m_MaxBuyCount ;
    int m_UstTimes;
    int m_BuyCount;

    Def.GoodsResType m_CurrentType;
    int m_Price;
    public override void Init()
    {
        base.Init();
        m_CurrentData = Config.get<CrystalBattleSysCfg>("Cost");
        int vipLevel = UserInfoModel.inst.vip;
        VipConfig data = Config.get<VipConfig>(vipLevel.ToString());
        m_MaxBuyCount = data.CrystalMaxBuyCount;
        UI_Desc.setText(Lang.get("Crystal_Battle_BuyFly_Desc", m_CurrentData.num, vipLevel, m_MaxBuyCount));
        UI_BuyCount.setText(string.Format("x{0}", m_CurrentData.num.ToString()));
        m_BuyCount = m_CurrentData.num;
        UI_CloseBtn.OnClickCallback = (obj) =>
        {
            Close();
        };
        UI_CancelBtn.OnClickCallback = (obj) =>
        {
            Close();
        };
        UI_BuyBtn.OnClickCallback = (obj) =>
        { 
            GameNetBase.getNet<CrystalBattleNet>().BuyAirTicket(new CallBack(() =>
            {
                // The price is copied before InitView raises the use count and recomputes m_Price,
                // so the deduction matches the purchase just made.
                Def.GoodsResType paidType = m_CurrentType;
                int paidPrice = m_Price;
                InitView(m_UstTimes + 1);
                CrystalBattleModel.Inst.airTickesBuyNum = m_UstTimes;
                CrystalBattleModel.Inst.myAirTickets += m_BuyCount;
                GlobalEvent.dispatch(eEventName.CrystalTickesChange);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_BuyFlyTips1",1));
                UserInfoModel.inst.UseMoneyByType(paidType, paidPrice);
            }));
        };
    }

    protected override void OnDestroy()
    {
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }
    /// <summary>
    /// Remaining purchases are the cap minus useTimes. The price row is strarr[useTimes], clamped
    /// to the last row: with 4 rows and useTimes 6, strarr[3] is used.
    /// </summary>
    public void InitView(int useTimes)
    {
        m_UstTimes = useTimes;
        UI_RemainDesc.setText(Lang.get("Crystal_Battle_BuyFly_RemainDesc", m_MaxBuyCount - useTimes));
        int tempNumber = useTimes;
        if (useTimes >=  (m_CurrentData.strarr.Length-1))
        {
            tempNumber = (m_CurrentData.strarr.Length - 1) ;
        }
        string[] costAward = m_CurrentData.strarr[tempNumber];
        AwardData data = ItemUtils.Convert(costAward);
        m_CurrentType = data.mGoodsType;
        m_Price = (int)data.mCount;
        // The cost text turns red when the balance or bag count is below the price; a missing item
        // counts as not enough.
        switch (data.mGoodsType)
        {
            case Def.GoodsResType.rmb:
                UI_CostIcon.load("ItemIcon/4");
                UI_Cost.color = UserInfoModel.inst.RMB < data.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                UI_Cost.setText(data.mCount.ToString());
                break;
            case Def.GoodsResType.money:
                UI_CostIcon.load("ItemIcon/3");
                UI_Cost.color = UserInfoModel.inst.Gold < data.mCount ? UnityEngine.Color.red : UnityEngine.Color.white;
                UI_Cost.setText(data.mCount.ToString());
                break;
            case Def.GoodsResType.item:
                ItemConfig itemConfig = Config.get<ItemConfig>(data.mItemData.sid);
                UI_CostIcon.load(itemConfig.icon);
                ItemData itemData = BagModel.inst.GetItemBySid(data.mItemData.sid);
                UI_Cost.setText(data.mItemData.count.ToString());
                bool isEnough = false;
                if (itemData != null)
                {
                    isEnough = data.mItemData.count <= itemData.count;
                }
                UI_Cost.color = isEnough ? UnityEngine.Color.white : UnityEngine.Color.red;
                break;
        }
    }
}
