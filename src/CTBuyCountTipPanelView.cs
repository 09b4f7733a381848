/*
 * Shows a confirmation panel for buying extra trial attempts, in one of two modes chosen from the
 * model's remaining purchase count. OnEnable plays the show tween and picks a mode. Mode 0 pays
 * premium currency for one attempt and applies while purchases remain. Mode 1 reports that the
 * limit is reached and offers recharge. OnRefresh then rebinds both buttons and all texts for that
 * mode. A purchase goes through a network call whose callback updates the model's counts and the
 * player's currency, redraws this panel, and refreshes the trial view's attempt label and sweep
 * button.
 */
using UnityEngine;

public class CTBuyCountTipPanelView : BaseView
{
    //左键
    public FUIButton m_leftButton;
    //右键
    public FUIButton m_rightButton;
    public FUILabel m_leftButtonLabel;
    public FUILabel m_rightButtonLabel;
    public FUILabel m_Content;
    public FUILabel m_Content2;
    public FUILabel m_CostCount;
    public UISprite m_CostIcon;
    public GameObject m_cost;

    public GameObject m_mask;
    //0,花钱;1,充值
    private int m_type = 0;
	private ClothTrialView m_ClothTrialView;
    private Transform m_Transform;
    protected override void Awake()
    {
        base.Awake();
        m_Transform = this.transform;

        // Children are looked up by fixed paths under this object, so renaming or moving any of
        // these nodes in the prefab makes Find return null and the following GetComponent call
        // throw.
        this.m_leftButton = this.m_Transform.Find("leftButton").GetComponent<FUIButton>();
        this.m_rightButton = this.m_Transform.Find("rightButton").GetComponent<FUIButton>();
        this.m_leftButtonLabel = this.m_Transform.Find("leftButton/leftButtonLabel").GetComponent<FUILabel>();
        this.m_rightButtonLabel = this.m_Transform.Find("rightButton/rightButtonLabel").GetComponent<FUILabel>();
        this.m_Content = this.m_Transform.Find("buyCount/Content").GetComponent<FUILabel>();
        this.m_Content2 = this.m_Transform.Find("buyCount/Content2").GetComponent<FUILabel>();
        this.m_CostCount = this.m_Transform.Find("buyCount/cost/CostCount").GetComponent<FUILabel>();
        this.m_CostIcon = this.m_Transform.Find("buyCount/cost/CostIcon").GetComponent<UISprite>();
        this.m_cost = this.m_Transform.Find("buyCount/cost").gameObject;
        this.m_mask = this.m_Transform.Find("Mask").gameObject;
		 m_ClothTrialView =  Facade.getModuleView<ClothTrialController,ClothTrialView>();
       
    }

    protected override void OnEnable()
    {
        tweenShow(null);
        // Mode 1 is chosen only when exactly zero purchases remain; any other value shows the paid
        // layout.
        m_type = (ClothTrialModel.s_instance.m_remainTrialBuyCount == 0) ? 1 : 0;
        OnRefresh(m_type);
    }

    public void OnClose()
    {
        CallBack back = delegate()
        {
            this.gameObject.SetActive(false);
        };
        tweenClose(back);
    }

    public void OnRefresh(int _type)
    {
        if (_type == 0)
        {
            // The price index is the number of purchases already made, total allowed minus
            // remaining. For example, with 5 allowed and 3 left, the price string at index 2 is
            // used. The config's price list must therefore have at least as many entries as the
            // allowed purchase count.
            int _price = Utils.StrToInt(GameConfig.get<ClothTrialConfig>("35500")
                .Price[ClothTrialModel.s_instance.m_allTrialBuyCount - ClothTrialModel.s_instance.m_remainTrialBuyCount]);

            this.m_cost.SetActive(true);
            // Callbacks are reassigned on every refresh, replacing the previous mode's handlers,
            // so each click runs only the current mode's logic.
            m_leftButton.OnClickCallback = (GameObject _go) =>
            {
                GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelClose);
            };
            // The checks run in order: too little premium currency opens the recharge prompt, then
            // no purchases left switches this panel to mode 1, and only after both is the purchase
            // request sent. _price was captured when this handler was built, at the last refresh.
            m_rightButton.OnClickCallback = (GameObject _go) =>
            {
                if (UserInfoModel.inst.RMB < _price)
                {
                    ShowRechargeView();
                    return;
                }
                if (ClothTrialModel.s_instance.m_remainTrialBuyCount == 0)
                {
                    m_type = 1;
                    OnRefresh(m_type);
                    return;
                }
                // Runs the purchase bookkeeping: it adds one attempt, uses up one purchase and
                // deducts the captured price. It then redraws this panel with the new price and
                // count, and updates the trial view's label and, when the view and its chooser
                // exist, the sweep button.
                CallBack fun = delegate()
                {
                    ClothTrialModel.s_instance.m_remainTrialCount += 1;
                    ClothTrialModel.s_instance.m_remainTrialBuyCount -= 1;
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, _price);
                    OnRefresh(_type);
					ClothTrialView view = getView<ClothTrialView>();
					
					if(view !=null)
					{
						view.OnRefreshTittle();
						
						if(view.m_ClothTrialDiffcultChoose!=null)
							view.m_ClothTrialDiffcultChoose.RefreshSweepBtn();
					}
                };
                GameNetBase.getNet<ClothTrialNet>().OnBuyTimes(fun);
                // The close event is dispatched immediately after handing fun to the request.
                GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelClose);
            };
            m_leftButtonLabel.setText(Lang.get("cancelSpace"));
            m_rightButtonLabel.setText(Lang.get("sureSpace"));
            m_Content.setText(Lang.get("Cloth_BuyTrialTime"));
            m_Content2.setText(Lang.get("tips_leftBuyCount", new string[] { ClothTrialModel.s_instance.m_remainTrialBuyCount.ToString() }));
            // The cost is shown as "X" followed by the price, e.g. "X50".
            m_CostCount.setText("X" + _price);
            m_CostIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
        }
        else if (1 == _type)//本日购买已达上限，是否提升VIP
        {
            // The limit layout hides the cost row and blanks the second content line. Recharge
            // opens only when that feature is unlocked; otherwise a small tip is shown.
            this.m_cost.SetActive(false);
            m_rightButton.OnClickCallback = delegate (GameObject _go)
            {
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                    return;
                }
                GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelClose);
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
            };
            m_leftButton.OnClickCallback = (GameObject _go) =>
            {
                GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelClose);
            };
            m_Content.setText(Lang.get("Cloth_BuyTrialTimeMax"));
            m_Content2.setText("");
            m_leftButtonLabel.setText( Lang.get("cancelSpace"));
            m_rightButtonLabel.setText( Lang.get("checkPrivilege"));
        }
    }
    /// <summary>
    /// Prompts the player to recharge when they lack premium currency. Choosing the button reported
    /// as type 1 closes the trial screen, shows the main UI and opens recharge, provided recharge
    /// is unlocked. Any other choice does nothing here.
    /// </summary>
    private void ShowRechargeView()
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrRecharge"),
            content = Lang.get("storeNotEnoughRMB3"),
            callback = delegate(int type, object[] arg)
            {
                if (type == 1)
                {
                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        return;
                    }
                    GlobalEvent.dispatch(eEventName.ClothTrialClose);
                    GlobalEvent.dispatch(eEventName.MainUIShow);
                    
                    ReChargeController.DispatchRecharge( eEventName.ReChargeShow);
                }
            }
        });
    }
}
