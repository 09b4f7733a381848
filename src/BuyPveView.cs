/*
 * Runs the stamina purchase popup, paid in rmb. Awake finds the labels and reads the optional
 * "active_more_times" double activity. Start consumes an optional success callback from ShowArgs
 * and fills the labels through UpdateNowBuyMsg, which also starts a one-second countdown refresh.
 * A purchase checks money and BuyPveModel's counters and guards double taps with mClick. On
 * success it updates the user's stamina, the counters and the double-tier count, then redraws the
 * labels.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuyPveView : BaseView
{
    private FUIButton mCloseBtn;
    private FUILabel mCloseBtnHint;
    private FUIButton mBuyBtn;
    private FUILabel mBuyBtnHint;
    private FUILabel mNeedRmb;
    private FUILabel mUnitHint;
    private FUILabel mUnitTime;
    private FUILabel mAllCdHint;
    private FUILabel mAllCdTime;
    private FUILabel mNextCdHint;
    private FUILabel mNextCdTime;
    private FUILabel mPurchasedHint;
    private FUILabel mPurchasedNum;
    private FUILabel mBuyVitalityNum;
    private FUILabel mSurplusBuyVitaNum;

    private Transform mTrans;
    private Transform mNeedRoot;
    private int mNeedMoney;
    /// <summary>
    /// True while a purchase request is in flight. It is cleared by the reply or one second after
    /// sending, whichever comes first.
    /// </summary>
    private bool mClick;
    private int mLastAllPveTime = -1;
    /// <summary>
    /// Taken from ShowArgs[0]. It runs once after the first successful purchase and is also handed
    /// on to the recharge view when money runs short.
    /// </summary>
    private CallBack onBuySuccessCallBack = null;

    private GameObject activityObj;
	
    private ActivityData actData = null;
	//翻倍数据
    private DoubleActivityData m_dad = null;
	//玩家角色
	private FUITexture roleTex;
	//描述
	private FUILabel des;
	//双倍剩余值
	private FUILabel value;

    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;
        Transform contentTrans = mTrans.Find("Content");
        mNeedRoot = contentTrans.Find("BuyRoot");
        mBuyBtn = Utils.FindObj<FUIButton>(contentTrans, "buyBtn");
        mBuyBtnHint = mBuyBtn.transform.GetChild(0).GetComponent<FUILabel>();
        mCloseBtn = Utils.FindObj<FUIButton>(contentTrans, "closeBtn");
        mCloseBtnHint = mCloseBtn.transform.GetChild(0).GetComponent<FUILabel>();
        mNeedRmb = Utils.FindObj<FUILabel>(mNeedRoot, "num");
        mBuyVitalityNum = Utils.FindObj<FUILabel>(mNeedRoot, "hint");
        mSurplusBuyVitaNum = Utils.FindObj<FUILabel>(contentTrans, "numHint");
        mUnitHint = Utils.FindObj<FUILabel>(contentTrans, "unitTime");
        mUnitTime = Utils.FindObj<FUILabel>(mUnitHint.transform, "Label");
        mAllCdHint = Utils.FindObj<FUILabel>(contentTrans, "allTime");
        mAllCdTime = Utils.FindObj<FUILabel>(mAllCdHint.transform, "Label");
        mNextCdHint = Utils.FindObj<FUILabel>(contentTrans, "nextTime");
        mNextCdTime = Utils.FindObj<FUILabel>(mNextCdHint.transform, "Label");
        mPurchasedHint = Utils.FindObj<FUILabel>(contentTrans, "purchased");
        mPurchasedNum = Utils.FindObj<FUILabel>(mPurchasedHint.transform, "Label");
		
		activityObj = transform.Find("Content/activity").gameObject;
		roleTex = transform.Find("Content/activity/roleTex").GetComponent<FUITexture>();
		roleTex.load("Common/athena");
		des = transform.Find("Content/activity/desc/Label").GetComponent<FUILabel>();
		value = transform.Find("Content/activity/desc/value").GetComponent<FUILabel>();
		
        //获取购买体力双倍活动
        actData = ActivityModel.inst.OnGetActivityDataByType("active_more_times");
        if (actData != null)
            m_dad = actData.obj as DoubleActivityData;
		
		// The activity panel is visible only when the double activity exists. m_dad stays null
		// otherwise, and GetDoubleCount returns 0 as a result.
		activityObj.SetActive(actData != null);
		
        CloseCallBack = CloseClickEvent;

        // Paired with the EliminateRevertPointEffect dispatch in OnDestroy.
        GlobalEvent.dispatch(eEventName.EliminateHidePointEffect);
    }

    protected override void Start()
    {
		base.Start();
        mBuyBtn.OnClickCallback = BuyVitalityEvent;
        mCloseBtn.OnClickCallback = CloseClickEvent;
        if(ShowArgs != null && ShowArgs.Length > 0)
        {
            // ShowArgs is set to null after it is read, so the callback is taken only once.
            onBuySuccessCallBack = ShowArgs[0] as CallBack;
            ShowArgs = null;
        }
        InitWidgets();
		
    }

    void InitWidgets()
    {
        mClick = false;

        InitHintMessage();
        UpdateNowBuyMsg();
    }

    void InitHintMessage()
    {
        mBuyBtnHint.text = Lang.get("sure");
        mCloseBtnHint.text = Lang.get("GoddessBoxView_cancel");

        mUnitHint.text = Lang.get("buy_vitality_unitTime");
        mAllCdHint.text = Lang.get("buy_vitality_allCdTime");
        mNextCdHint.text = Lang.get("buy_vitality_nextCdTime");
        mPurchasedHint.text = Lang.get("buy_vitality_buyNum");
    }

    void UpdateNowBuyMsg()
    {
        PurchasedNum();
        NowGiveVitality();
        UpdateNeedRmb();
        SurplusBuyNum();
        ByAlignCenter(mNeedRoot);
        UpdateUnitCdTime();
        
        // Calls UpdateTime by name right away and then once every second, refreshing both stamina
        // countdowns.
        InvokeRepeating("UpdateTime", 0, 1);

        if(m_dad != null && m_dad.buyPveDoubles.Count > 0)
        {
            // Clamped at zero so the label never shows a negative count once the bonus buys used
            // pass the number of double tiers; with 3 tiers and 5 used it shows 0.
            int leftBuyCount = m_dad.buyPveDoubles.Count - m_dad.pveCount <= 0 ? 0 : m_dad.buyPveDoubles.Count - m_dad.pveCount;
            int doubleCount = GetDoubleCount();

            des.text = Lang.get("leftBuyPveDoubleCount",leftBuyCount);
            value.text = Lang.get("getBuyPveDouble",doubleCount);
        }                        
    }

    void UpdateTime()
    {
        int nextCdTime = UserInfoModel.inst.OnNextPEVTime();
        int allCdTime = UserInfoModel.inst.OnAllPEVTime();
        mNextCdTime.setText(Utils.SecondFormat(nextCdTime, "h:m:s"));
        mAllCdTime.setText(Utils.SecondFormat(allCdTime, "h:m:s"));
		
        mLastAllPveTime = allCdTime;
    }

    void PurchasedNum()
    {
        mPurchasedNum.text = Lang.get("buy_vitality_numHint", BuyPveModel.inst.buyNum, BuyPveModel.inst.totalNum);
    }

    void NowGiveVitality()
    {
        // The amount 120 shown here is the same base amount used in the award tip after a
        // purchase.
        mBuyVitalityNum.text = Lang.get("buy_vitality_buyVitalityNum", 120);
    }

    void UpdateNeedRmb()
    {
        int buyNum = BuyPveModel.inst.buyNum;
        // Clamps the config index to the last row. With 10 rows and buyNum 12 the cost comes from
        // row "9", so purchases beyond the table keep the last price.
        if (GameConfig.getCount<BuyPveConfig>() <= BuyPveModel.inst.buyNum)
        {
            buyNum = GameConfig.getCount<BuyPveConfig>() - 1;
        }
        mNeedMoney = GameConfig.get<BuyPveConfig>(buyNum.ToString()).cost;
        mNeedRmb.text = Lang.get("buy_vitality_needCost", mNeedMoney);
    }

    void SurplusBuyNum()
    {
        // The remaining purchases are totalNum minus buyNum. BuyVitalityEvent refuses a purchase
        // once buyNum reaches totalNum.
        int surplusBuyVitaNum = BuyPveModel.inst.totalNum - BuyPveModel.inst.buyNum;
        mSurplusBuyVitaNum.text = Lang.get("buy_vitality_surplusBuyNum", surplusBuyVitaNum);
    }

    void UpdateUnitCdTime()
    {
        mUnitTime.text = Lang.get("buy_vitality_hint2");
    }

    /// <summary>
    /// Lays the children out left to right in child order so the row is centered on the parent's
    /// origin, taking each localPosition as a widget's center. For example, widths 40, 60 and 100
    /// give a sum of 200 and x positions of -80, -30 and 50.
    /// </summary>
    void ByAlignCenter(Transform parentTran,bool mandatoryCenterDisplay = false)
    {
        int i = 0; 
        float sumWidth = 0;
        UIWidget[] widgets = new UIWidget[parentTran.childCount];
        for(int j = 0; j < parentTran.childCount; j++)
        {
            widgets[j] = parentTran.GetChild(j).GetComponent<UIWidget>();
        }
        if(mandatoryCenterDisplay)
        {
            Vector3 parentPos = parentTran.localPosition;
            if(parentPos.x != 0)
            {
                parentPos.x = 0;
                parentTran.localPosition = parentPos;
            }
        }
        while (i < widgets.Length)
        {
            sumWidth += widgets[i].width;
            i++;
        }
        for(int j = 0; j < widgets.Length; j++)
        {
            Vector3 boyTemp = widgets[j].transform.localPosition;
            boyTemp.x = - sumWidth / 2 + GetBeforeWidth(widgets, j);
            widgets[j].transform.localPosition = boyTemp;
        }
    }

    /// <summary>
    /// Returns the widths of all earlier children plus half of the child at index. For index 1 with
    /// widths 40 and 60 that is 40 + 30 = 70.
    /// </summary>
    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        float width = 0;
        for(int i = 0; i < arr.Length; i++)
        {
            if(i == index)
            {
                width += arr[i].width / 2;
                break;
            }
            else if(i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return width;
    }

    void CloseClickEvent(GameObject go)
    {
        Close();
    }

	public int GetDoubleCount()
	{
		if (m_dad == null)
			return 0;
		
		
		int doubleCount = 0;
        // The tier key is one past the number of doubled purchases used. With pveCount 0 the key
        // is 1, and a missing key means no bonus, returning 0.
        int curDoubleIndex = m_dad.pveCount + 1;
		//显示购买值
		doubleCount = m_dad.buyPveDoubles.ContainsKey(curDoubleIndex) ? m_dad.buyPveDoubles[curDoubleIndex] : 0;
					
		return doubleCount;
	}
	
    /// <summary>
    /// Clears the double-tap guard after t seconds even if no reply has arrived.
    /// </summary>
    IEnumerator WaitSometime(float t)
    {
        yield return new WaitForSeconds(t);
        mClick = false;
    }

    void BuyVitalityEvent(GameObject go)
    {
        if (mClick)
            return;

        // With too little rmb a two-button box is shown. Button 0 only closes the box, and button
        // 1 goes to recharge if that function is unlocked.
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) < mNeedMoney)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow,
                new MessageBoxInfo
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("storeNotEnoughRMB3"),
                    callback = (type, args) =>
                    {
                        if (type == 0)
                        {
                            return;
                        }
                        else if (type == 1)
                        {
                            if ( FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge ))
                            {
                                // Hides an active GoldPointingView and switches its type before
                                // recharge opens over it.
                                if (Facade.getModuleView<GoldPointingController, GoldPointingView>() != null
                               && Facade.getModuleView<GoldPointingController, GoldPointingView>().gameObject.activeSelf)
                                {
                                    GoldPointingModel.s_instance.GPType = eGPType.GP;
                                    Facade.getModuleView<GoldPointingController, GoldPointingView>().gameObject.SetActive(false);
                                }

                                // Reopens this purchase popup when the recharge view closes,
                                // because this one is closed just below.
                                GlobalEvent.add(eEventName.ReChargeClose, (arg) =>
                                {
                                    GlobalEvent.dispatch(eEventName.BuyPveShow);
                                }, true);

                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, new object[] { onBuySuccessCallBack });

                                Close();
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                        }
                    }
                }
            );
        }
        else
        {
            

            // A purchase is refused with a tip once buyNum has reached totalNum, and no request is
            // sent.
            if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
                return;
            }
            mClick = true;
            GameNetBase.getNet<BuyPveNet>().BuyPve(
                ( (ErlKVMessage msg) => {
				if (msg.Cmd.Equals("r_ok"))
				{
				    mClick = false;
					// Read before pveCount is increased below, so the bonus is taken from the tier
					// that applied to this purchase.
					int doubleCount = GetDoubleCount();
                
					ErlType erlType = msg.getValue("msg");
                    if (erlType is ErlArray)
                    {
                        //购买体力次数加
                        BuyPveModel.inst.buyNum++;
                        ErlArray ea = erlType as ErlArray;
                        // The reply array holds the new stamina total at index 1 and the next
                        // regeneration time at index 2, and the user model is set from both.
                        int vitality = Utils.StrToInt(ea.Value[1].getValueString());
                        long nextVitalityTime = Utils.StrToLong(ea.Value[2].getValueString());
                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, vitality);
                        UserInfoModel.inst.SetInitPveTime(nextVitalityTime, vitality);

                        GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
                        //购买体力飘字

                        if (doubleCount > 0)
                        {
                            // Moves on to the next double tier, so the next purchase reads key
                            // pveCount+1 again.
                            m_dad.pveCount++;
                            GlobalEvent.dispatch(eEventName.AwardTipsShow, doubleCount, Def.GoodsResType.pvePoint, new object[] { 120 * doubleCount }, Lang.get("buy_vitality_hint1"));
                        }
                        else
                            GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.pvePoint, new object[] { 120 }, Lang.get("buy_vitality_hint1"));

                        //购买体力花费扣除
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mNeedMoney);
                        // Runs the caller's success callback only once; it is cleared after the
                        // call.
                        if( onBuySuccessCallBack != null)
                        {
                            Log.l("callback is null");
                            onBuySuccessCallBack.Invoke();
                            onBuySuccessCallBack = null;
                        }
                        UpdateNowBuyMsg();
                    }
                    else if (erlType is ErlString)
                    {
                        string errType = erlType.getValueString();
                        if (errType.Equals("buy_pve_max_error"))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumePower", BuyPveModel.inst.maxValue));
                        }
                        else
                            Log.error(errType);
                    }
				        
				}
				else {
					GlobalEvent.dispatch(eEventName.SmallTipsShow, "sever error!=======>>  " + msg.toJsonString());
				}
			} 
			) );
			// Starts the one-second fallback that re-enables the button, even if the reply is slow
			// or never comes.
			StartCoroutine(WaitSometime(1f));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        GlobalEvent.dispatch(eEventName.EliminateRevertPointEffect);
    }
}
