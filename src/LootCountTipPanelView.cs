/*
 * Drives a purchase prompt with four mutually exclusive sub-panels, where the type passed to
 * OnRefresh is the panel's index in m_panelArray. Type 0 buys an extra loot attempt, 1 offers
 * recharge when loot purchases are used up, 2 buys a target refresh, and 3 offers recharge when
 * refresh purchases are used up. OnRefresh shows one panel, fills its labels and rebinds both
 * buttons. A purchase first compares the price with UserInfoModel.inst.RMB. It then dispatches a
 * buy event carrying a callback that updates the SharasojyuModel counts, spends the currency,
 * refreshes the parent SharasojyuView titles and closes the panel through its tween.
 */
using UnityEngine;
public class LootCountTipPanelView : BaseView
{
    public FUIButton m_leftButton;                  //取消
    public FUIButton m_rightButton;                 //确定

    public FUILabel m_leftButtonLabel;              //文本：取消
    public FUILabel m_rightButtonLabel;             //文本：确定

    public FUILabel m_lootEnoughContent;            //CONTENT：
    public FUILabel m_lootEnoughtCostCount;         //JIAGE
    public FUILabel costTitle;
    public FUILabel m_refreshContent;               //CONTENT：
    public FUILabel m_refreshContent2;              //次数用完可重置
    public FUILabel m_refreshCostCount;             //floor价格     

    public FUILabel m_lootEnoughContent2;            //CONTENT：

    public UISprite m_lootEnoughCostIcon;
    public UISprite m_refreshCostIcon;

    public GameObject m_enough;                     //掠夺次数足够按钮
    public GameObject m_notEnough;                  //掠夺次数不够按钮
    public GameObject m_buyRefreshCount;            //购买刷新
    public GameObject m_buyRefreshCountNotEnough;   //购买刷新用完

    public GameObject m_mask;

    private int m_type;                             //类型

    private SharasojyuView m_SharasojyuView;

    /// <summary>
    /// Filled in Awake in the order enough, notEnough, buyRefreshCount, buyRefreshCountNotEnough;
    /// this order is what maps a type value to its panel.
    /// </summary>
    private GameObject[] m_panelArray = new GameObject[4];

    private Transform m_Transform;

    void Awake()
      {
        base.Awake();
        m_Transform = transform;

        m_leftButton = m_Transform.Find("leftButton").GetComponent<FUIButton>();
        m_rightButton = m_Transform.Find("rightButton").GetComponent<FUIButton>(); 

        m_leftButtonLabel = m_Transform.Find("leftButton/leftButtonLabel").GetComponent< FUILabel>();
        m_rightButtonLabel = m_Transform.Find("rightButton/rightButtonLabel").GetComponent<FUILabel>();

        m_lootEnoughContent = m_Transform.Find("enough/lootEnoughContent").GetComponent< FUILabel>();
        m_lootEnoughContent2 = m_Transform.Find("enough/lootEnoughContent2").GetComponent< FUILabel>();
        m_lootEnoughtCostCount = m_Transform.Find("enough/cost/lootEnoughtCostCount").GetComponent<FUILabel>();
        costTitle = m_Transform.Find("enough/cost/costTittle").GetComponent<FUILabel>();
        
        m_refreshContent = m_Transform.Find("buyRefreshCount/refreshContent").GetComponent<FUILabel>();
        m_refreshContent2 = m_Transform.Find("buyRefreshCount/Content2").GetComponent< FUILabel>();
        m_refreshCostCount = m_Transform.Find("buyRefreshCount/cost/refreshCostCount").GetComponent<FUILabel>();
        m_lootEnoughCostIcon = m_Transform.Find("enough/cost/lootEnoughCostIcon").GetComponent<UISprite>();
        m_refreshCostIcon = m_Transform.Find("buyRefreshCount/cost/refreshCostIcon").GetComponent<UISprite>();

        m_enough = m_Transform.Find("enough").gameObject;
        m_panelArray[0] = m_enough;
        m_notEnough = m_Transform.Find("notEnough").gameObject;
        m_panelArray[1] = m_notEnough;
        m_buyRefreshCount = m_Transform.Find("buyRefreshCount").gameObject;
        m_panelArray[2] = m_buyRefreshCount;
        m_buyRefreshCountNotEnough = m_Transform.Find("buyRefreshCountNotEnough").gameObject;
        m_panelArray[3] = m_buyRefreshCountNotEnough;
        m_mask = m_Transform.Find("Mask").gameObject;

        // The parent view is fetched once. The purchase callbacks use it to refresh its own title
        // and its loot point panel's title.
        m_SharasojyuView = Facade.getModuleView<SharasojyuController, SharasojyuView>();
    }

    void OnEnable()
    {
        // Plays the show tween each time the panel is activated.
        tweenShow();
    }

    public void OnClose()
    {
        // Deactivates the GameObject only after the close tween finishes, so the next
        // SetActive(true) replays the show tween in OnEnable.
        CallBack callback = () =>
        {
            base.gameObject.SetActive(false);
        };
        tweenClose(callback);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="_type"></param>
    public void OnRefresh(int _type)
    {
        // All four panels are hidden before the chosen one is shown. A type outside 0 to 3 throws
        // after everything has already been hidden.
        for (int i = 0; i < m_panelArray.Length; i++)
        {
            m_panelArray[i].SetActive(false);
        }
        m_panelArray[_type].SetActive(true);
        if (_type == 0)
        {
            // bn is the number of loot purchases already made, and it indexes the price list of
            // BuyCountConfig "2". For example, a maximum of 5 with 3 remaining gives bn 2 and
            // therefore the third price. A negative difference is clamped to 0.
            int bn = SharasojyuModel.s_instance.MaxBuyLootCount - SharasojyuModel.s_instance.m_remainLootBuyCount;
            if (bn < 0)
                bn = 0;
            int pirce = GameConfig.get<BuyCountConfig>(2.ToString()).cost[bn];             //价格
            m_refreshCostCount.setText("X" + pirce);

            // Cancel here closes through the tween directly, while the other types dispatch
            // Sharasojyu_LootCountTipPanelClose instead.
            m_leftButton.OnClickCallback = (_go) => OnClose();
            m_rightButton.OnClickCallback = (_go) =>
            {
                // The price is checked against the RMB balance held in UserInfoModel before any
                // buy event is dispatched. If the balance is short, a cancel/recharge message box
                // opens instead.
                if (UserInfoModel.inst.RMB - pirce < 0)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("storeNotEnoughRMB3"),
                        callback = (type, arg) =>
                        {
                            // Choice 1 of the message box leads to recharge, but only when the
                            // recharge feature is open; otherwise a small tip is shown and the
                            // panel stays.
                            if (type == 1)
                            {
                                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    return ;
                                }
                                OnClose();
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    });
                }
                else
                {
                    // With no loot purchases left, the button switches the panel to type 1 in
                    // place. Assigning _type also changes the value captured by this call's other
                    // closures.
                    if (SharasojyuModel.s_instance.m_remainLootBuyCount == 0)
                    {
                        _type = 1;
                        OnRefresh(_type);
                        return;
                    }
                    // Runs when the buy event invokes it. It grants one loot attempt and consumes
                    // one purchase before OnRefresh(_type), so the price is recomputed from the
                    // new counts. The parent titles are then refreshed and the panel closes.
                    var callback = new CallBack(() =>
                    {
                        SharasojyuModel.s_instance.m_remainLootCount++;
                        SharasojyuModel.s_instance.m_remainLootBuyCount--;
                        GlobalEvent.dispatch(eEventName.Sharasojyu_AddLootCount);
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, pirce);
                        OnRefresh(_type);
                        m_SharasojyuView.OnRefreshTittle();
                        m_SharasojyuView.m_LootPointPanelView.OnRefreshTittle();
                        OnClose();
                    });
                    GlobalEvent.dispatch(eEventName.Sharasojyu_BuyLootCount, callback);
                }
            };

            m_leftButtonLabel.setText(Lang.get("cancelSpace"));
            m_rightButtonLabel.setText(Lang.get("sureSpace"));

            m_lootEnoughContent.setText(Lang.get("Sharasojyu_BuySnatchTime"));
            m_lootEnoughContent2.setText(Lang.get("tips_leftBuyCount", SharasojyuModel.s_instance.m_remainLootBuyCount.ToString()));
            m_lootEnoughtCostCount.setText("X" + pirce);
            costTitle.setText(Lang.get("cost"));

            m_lootEnoughCostIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
        }
        else if (1 == _type)
        {
            // Type 1 only offers recharge. If recharge is open, the right button closes the prompt
            // by event and then opens the recharge page with argument 1.
            m_rightButton.OnClickCallback = (_go) =>
            {
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                    return;
                }
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelClose);
                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
            };
            m_leftButton.OnClickCallback = (_go) =>
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelClose);
            };

            m_leftButtonLabel.setText(Lang.get("cancel"));
            m_rightButtonLabel.setText(Lang.get("checkPrivilege"));
        }
        else if (2 == _type)
        {
            // With no refresh purchases left, the call is redirected to type 3, so panel 2 is only
            // shown while a refresh can still be bought.
            if (SharasojyuModel.s_instance.m_remainRefreshLootObjectBuyCount == 0)
            {
                OnRefresh(3);
                return;
            }
            // Uses the same purchased-count index as type 0, but against BuyCountConfig "1" and
            // clamped to the last price. For example, with three prices and 5 purchases made, temp
            // becomes 2 and the last price repeats.
            int temp = SharasojyuModel.s_instance.MaxBuyRefreshLootObjectCount - SharasojyuModel.s_instance.m_remainRefreshLootObjectBuyCount;
            if (temp < 0)
                temp = 0;
            int[] list = GameConfig.get<BuyCountConfig>(1.ToString()).cost;
            temp = temp > list.Length - 1 ? list.Length - 1 : temp;
            int pirce = list[temp];             //价格

            m_leftButton.OnClickCallback = (_go) =>
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelClose);
            };
            m_rightButton.OnClickCallback = (_go) =>
            {
                if (UserInfoModel.inst.RMB - pirce < 0)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrRecharge"),
                        content = Lang.get("storeNotEnoughRMB3"),
                        callback = (type, arg) =>
                        {
                            if (type == 1)
                            {
                                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    return;
                                }
                                OnClose();
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    });
                }
                else
                {
                    if (SharasojyuModel.s_instance.m_remainRefreshLootObjectBuyCount == 0)
                    {
                        _type = 3;
                        OnRefresh(_type);
                        return;
                    }
                    // Mirrors the loot callback for refresh counts, except that no
                    // Sharasojyu_AddLootCount event is dispatched.
                    var callback = new CallBack(() =>
                    {
                        SharasojyuModel.s_instance.m_remainRefreshLootObjectCount++;
                        SharasojyuModel.s_instance.m_remainRefreshLootObjectBuyCount--;
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, pirce);
                        OnRefresh(_type);
                        m_SharasojyuView.OnRefreshTittle();
                        m_SharasojyuView.m_LootPointPanelView.OnRefreshTittle();
                        OnClose();
                    });
                    GlobalEvent.dispatch(eEventName.Sharasojyu_BuyRefreshLootCount, callback);
                }
            };

            m_leftButtonLabel.setText(Lang.get("cancelSpace"));
            m_rightButtonLabel.setText(Lang.get("sureSpace"));

            m_refreshContent.setText(Lang.get("Sharasojyu_BuyRefreshTime"));
            m_refreshContent2.setText(Lang.get("tips_leftBuyCount", SharasojyuModel.s_instance.m_remainRefreshLootObjectBuyCount.ToString()));
            m_refreshCostCount.setText("X" + pirce);
            m_refreshCostIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
        }
        else if (3 == _type)
        {
            // Type 3 needs no price, only the recharge and close buttons.
            UpdateRefreshTimeRunOut();
        }
    }

    /// <summary>
    /// 次数用完时
    /// </summary>
    private void UpdateRefreshTimeRunOut()
    {
        // Binds the same recharge and close actions and button labels as type 1, for the state
        // where refresh purchases are used up.
        m_rightButton.OnClickCallback = (_go) =>
        {
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                return;
            }
            GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelClose);
            ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
        };
        m_leftButton.OnClickCallback = (_go) =>
        {
            GlobalEvent.dispatch(eEventName.Sharasojyu_LootCountTipPanelClose);
        };

        m_leftButtonLabel.setText(Lang.get("cancel"));
        m_rightButtonLabel.setText(Lang.get("checkPrivilege"));
    }
}
