/*
 * Sets up the stamina purchase module. The over-limit popup offers to open recharge or close, and
 * it dispatches EliminateRevertPointEffect when it is destroyed. The purchase controller binds
 * BuyPveView to its show and close events and owns BuyPveModel, which holds the purchase counters
 * the view reads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 已购体力达上限弹窗
/// </summary>
public class BuyPveOverController:BaseController
{
    /// <summary>
    /// Binds BuyPveOverView to the show and close events given here, so dispatching BuyPveOverShow
    /// opens it.
    /// </summary>
    public BuyPveOverController()
        :base(typeof(BuyPveOverView), eEventName.BuyPveOverShow, eEventName.BuyPveOverClose)
    {
    }
}

public class BuyPveOverView : BaseView
{
    public GameObject m_mask;   //遮罩层
    FUIButton vipBtn;       //前往购买（充值）
    FUIButton okBtn;        //确定

    protected override void Awake()
    {
        base.Awake();
        m_mask = transform.Find("Mask").gameObject;
        vipBtn = transform.Find("Content/vip").GetComponent<FUIButton>();
        okBtn = transform.Find("Content/ok").GetComponent<FUIButton>();
    }
    protected override void Start()
    {
        base.Start();
        vipBtn.OnClickCallback = (arg0) => ShowVip();
        okBtn.OnClickCallback = (arg0) => Close();
    }
    void ShowVip()
    {
        // Recharge opens only when that function is unlocked. Otherwise a tip is shown and the
        // popup stays open.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
        Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }
}
/// <summary>
/// 体力购买
/// </summary>
public class BuyPveController:BaseController
{
    public BuyPveController()
        :base(typeof(BuyPveView), eEventName.BuyPveShow, eEventName.BuyPveClose)
    {
        SetModel<BuyPveModel>();
    }

    /// <summary>
    /// Copies both counters from the server reply. An empty reply leaves the old values, and a
    /// reply missing either key throws KeyNotFoundException.
    /// </summary>
    void InitTimes(params object[] args)
    {
        GameNetBase.getNet<BuyPveNet>().GetBuyPve(delegate(Dictionary<string, int> msg)
        {
            if (msg.Count > 0)
            {
                BuyPveModel.inst.totalNum = msg["totalNum"];
                BuyPveModel.inst.buyNum = msg["buyNum"];
            }
        });
    }
}
public class BuyPveModel : BaseModel
{
    //协议ID
    public const int BUY_PVE = 120;

    /// <summary>
    /// Resolves the model instance registered for BuyPveController on each access, so it depends on
    /// that controller's SetModel call.
    /// </summary>
    public static BuyPveModel inst
    {
        get { return Facade.getModuleModel<BuyPveController, BuyPveModel>(); }
    }
    //已购总次数
    public int totalNum = 0;
    //剩余购买次数
    public int buyNum = 0;
    //购买次数最大值
    public int maxValue = 5000;
}
