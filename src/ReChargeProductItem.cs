/*
 * Shows one recharge product cell and starts an SDK purchase when it is tapped. Awake finds the
 * child widgets by path, LoadGoodsData fills the corner mark and texts from a Json_Goods, and
 * Start wires the buy and explanation buttons. For type 1 goods the bonus comes from
 * MonthCardConfig. For other goods, bonus diamonds from the first-charge, single-tier multi-charge
 * and give-cash activities are summed, and the earliest activity end time is tracked. A click
 * disables clicks on the whole ReChargeView for one second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 充值界面Item
/// </summary>
public class ReChargeProductItem : BaseViewWidgets
{
    private Transform mTransform;

    private FUILabel mNameLabel;
    private FUITexture mIcon;
    private FUILabel mPriceLabel;
    private FUIButton mMoreBtn;
    private GameObject mCornerMarkGO;
    private FUIButton mChargeBtn;
    private FUILabel giveLabel;
    private FUILabel giveVal;
    private FUILabel m_tittleLabel;

    private Json_Goods mJsonGoods;
    private CurrencyExchangeRateConfig rateConfig;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mNameLabel = mTransform.Find("NameLabel").GetComponent<FUILabel>();
        mIcon = mTransform.Find("Icon").GetComponent<FUITexture>();
        mPriceLabel = mTransform.Find("PriceLabel").GetComponent<FUILabel>();
        mMoreBtn = mPriceLabel.transform.Find("more").GetComponent<FUIButton>();
        mCornerMarkGO = mTransform.Find("CornerMark").gameObject;
        mChargeBtn = gameObject.GetComponent<FUIButton>();
        giveLabel = mTransform.Find("giveValRoot/Label").GetComponent<FUILabel>();
        giveVal = mTransform.Find("giveValRoot/giveVal").GetComponent<FUILabel>();
        m_tittleLabel= mTransform.Find("tittleLabel").GetComponent<FUILabel>();
    }

    public void LoadGoodsData(Json_Goods item)
    {
        mJsonGoods = item;
        LoadGoodCornerMark();
        LoadGoodContent();
    }

    private void LoadGoodCornerMark()
    {

        // The corner mark shows only for goods that are not type 1 and have groomType 1.
        if (mJsonGoods.type.Equals(1))
        {
            mCornerMarkGO.SetActive(false);
        }
        else
        {
            mCornerMarkGO.SetActive(true);
            if (!(mJsonGoods.groomType == 1))
            {
                mCornerMarkGO.SetActive(false);
            }
        }
    }

	private void LoadGoodContent()
    {		
        giveVal.setText("");
        // An amount of "???" gets no price text, the more button, the rate as its name and a
        // different background.
        if (mJsonGoods.amount.Equals("???"))
        {
            mPriceLabel.text = "";
            mMoreBtn.gameObject.SetActive(true);
            mNameLabel.text = mJsonGoods.rate;
            transform.Find("bg").GetComponent<UISprite>().spriteName = "itemBg2";
        }
        else
        {
            mPriceLabel.text = mJsonGoods.amount;
            mMoreBtn.gameObject.SetActive(false);
            mNameLabel.text = mJsonGoods.rate + " " + Lang.get("goodsResTypeName4");
        }

        // MakePixelPerfect runs only after the texture has loaded, so the widget takes the
        // texture's own size.
        mIcon.load("CoinIcon/" + mJsonGoods.desc2, () => 
        {
            mIcon.MakePixelPerfect();
        });

        if (mJsonGoods.type.Equals(1))
        {
            giveLabel.text = Lang.get("OtherResActivityView_tips4");
            MonthCardConfig monthCardConfig = GameConfig.get<MonthCardConfig>(mJsonGoods.id);
            if (monthCardConfig!=null)
            {
                m_tittleLabel.text = monthCardConfig.name;
                // The bonus text is award[0][2] of the month card config; the title and bonus keep
                // their previous text if no config matches the id.
                giveVal.text = monthCardConfig.award[0][2];
            }
            
            
        }
        else
        {
			// 赠送的钻石总量
			int giveTotal = 0;
			ActivityData vd = null;
			long end_time = 0;

			giveLabel.setText(string.Empty);


			// 首次充值
			if (ActivityModel.inst.ContainActiveByType(eActiveType.active_first_cash_double.ToString()))
			{
				vd = ActivityModel.inst.OnGetActivityDataByType(eActiveType.active_first_cash_double.ToString());
				// vd.obj holds a bool string; false means the first-charge double still applies,
				// which adds the full rate to the bonus.
				if (!bool.Parse(vd.obj.ToString()))
				{
					if (mJsonGoods.amount.Equals("???"))
						giveLabel.setText(string.Empty);
					else
						giveLabel.text = Lang.get("ReChargeView_tips5");
					// An operationTime of 0 or less leaves end_time unchanged for this activity.
					if (vd.operationTime > 0)
					{                      					
						end_time = vd.startTime + vd.operationTime;
					}
					giveTotal += mJsonGoods.rate.ToInt();					
				}
			}
			/// 单档多倍玩法：
			if (ActivityModel.inst.ContainActiveByType(eActiveType.active_one_cash_double.ToString()))
			{
				vd = ActivityModel.inst.OnGetActivityDataByType(eActiveType.active_one_cash_double.ToString());
				List<string> alist = vd.obj as List<string>; 
				// The bonus applies only to goods whose id is not in the activity list; the label
				// is set only if the first-charge branch left it empty.
				if (!alist.Contains(mJsonGoods.id))
				{
					if (string.IsNullOrEmpty(giveLabel.text) && !mJsonGoods.amount.Equals("???"))					
						giveLabel.text = Lang.get("ReChargeView_tips5");
					giveTotal += mJsonGoods.rate.ToInt();					

					var ac_end_time = vd.startTime + vd.operationTime;
					if (vd.operationTime > 0)
					{
						// Keeps the earliest end: with end_time 5000 and a new end of 4000, 4000
						// wins, and a non-positive end_time is always replaced.
						if (end_time <= 0 || ac_end_time < end_time)
						{
							end_time = ac_end_time;
						}
					}					
				}
			}

            if (ActivityModel.inst.ContainActiveByType("active_give_cash"))
            {
                vd = ActivityModel.inst.OnGetActivityDataByType("active_give_cash");
                List<ActiveGiveCashData> templist = vd.obj as List<ActiveGiveCashData>;
                // Only the first entry whose id matches counts, adding its everyCount to the
                // total.
                for (int i = 0; i < templist.Count; i++)
                {
                    if (templist[i].id.Equals(mJsonGoods.id))
                    {
                        if (string.IsNullOrEmpty(giveLabel.text))
                        {
                            // The give text shows only while currentGiveCount is below
                            // allGiveCount, but everyCount is still added once the allowance is
                            // used up.
                            if (templist[i].currentGiveCount < templist[i].allGiveCount)
                            {
                                giveLabel.text = Lang.get("ScriptLang_427");
                            }
                            else
                            {
                                giveLabel.text = "";
                            }
                            
                        }


						var ac_end_time = vd.startTime + vd.operationTime;
						if (vd.operationTime > 0)
						{
							if (end_time <= 0 || ac_end_time < end_time)
							{
								end_time = ac_end_time;
							}
						}

                        giveTotal += templist[i].everyCount;
                        break;
                    }
                }
            }
            
			// For a rate of 60 with both doubling activities applying, giveTotal is 120. The value
			// shows only when it is nonzero, and its text is set only when a give label is
			// present.
			if (giveTotal.Equals(0))
			{
				giveVal.gameObject.SetActive(false);
			}
			else 
			{   
				giveVal.gameObject.SetActive(true);
				if (!string.IsNullOrEmpty(giveLabel.text))
				{
					giveVal.text = giveTotal.ToString();
				}
			}

        }
		
    }

    protected override void Start()
    {
        base.Start();
		mChargeBtn.OnClickCallback = OnCallReCharge;
        mMoreBtn.OnClickCallback = delegate(GameObject go) 
        {
            ReChargeView view = BaseView.getView<ReChargeView>();
            if (view != null)
            {
                view.OnClickReChargeItemExplain(null);
            }        
        };
    }

    void OnCallReCharge(GameObject go)
    {
        // The view-wide clickEnable flag blocks taps on every product until DelayRun restores it
        // one second later.
        if (!Facade.getModuleView<ReChargeController, ReChargeView>().clickEnable)
            return;

        Log.l("充值界面点击了某个Item");
        Facade.getModuleView<ReChargeController, ReChargeView>().clickEnable = false;
        // 设置购买标识为真
        ReChargeModel.Inst.IsRechargeIng = true;
        SDKHandler.inst.SendMsg("buy", mJsonGoods.id);
        DelayRun(1.0f, () =>
        {
            Facade.getModuleView<ReChargeController, ReChargeView>().clickEnable = true;
        });
    }

    protected override void OnDestroy()
    {
		mChargeBtn.OnClickCallback = null;
        base.OnDestroy();
    }    
}
