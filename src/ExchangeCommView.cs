/*
 * A popup that lets the player pick how many times to repeat one exchange, sends that request and
 * shows the awards. Awake finds the child widgets, and InitBuyView must run after it: InitBuyView
 * stores the exchange data, fills the cost and reward grids, sets the cap and wires the count
 * buttons. The chosen count lives in sellCountValue. InitView pushes it to the label and the cost
 * counts, SetSliderShow pushes it to the slider, and slider drags come back through
 * OnSliderChange. After a successful reply, the costs are deducted locally and the awards are
 * shown. When the award view closes, the activity data is refreshed, UpdateExchangeCommView is
 * dispatched and UpdateView recomputes the cap, or closes the popup if nothing is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExchangeCommView : BaseViewWidgets
{
    /// <summary>
    /// The count to exchange. The buttons, the slider handler and InitView keep it between 1 and
    /// MAX_BUYCOUNT.
    /// </summary>
    private int sellCountValue = 1;

    private Transform mTrans;

	private UILabel sellCountResult;
	private FUIButton subButton;
	private FUIButton addButton;
	private FUIButton maxButton;
	private FUIButton minButton;
	private UISlider mSlider;
    private GameObject mask;
    private GameObject itemTmp;
    private GameObject consumeitemTmp;

    private UIGrid exchangeGrid;
    private UIGrid consumeGrid;
    private FUIButton exchangeBtn;

	/// <summary>
	/// Upper bound for the count. The initial 99 is replaced in InitBuyView and UpdateView by the
	/// exchangeable count capped at 50: for example, 73 becomes 50 and 12 stays 12.
	/// </summary>
	private int MAX_BUYCOUNT = 99;

    private ActivityExChangeData exChangeData;
    private ActivityData activity;
    /// <summary>
    /// Used only on the super exchange path, where it is passed to the count and consume helpers
    /// and replaced from activity.obj after each exchange. It is null when InitBuyView gets no
    /// lottery data.
    /// </summary>
    private LotteryActivityData myLotteryActivityData;

    /// <summary>
    /// Chosen in InitBuyView. It decides whether ClickExchangeBtn calls Exchange or SuperExchange;
    /// any other value sends nothing.
    /// </summary>
    private ExchangeType exChangeType;

    private ItemData itemData;

    /// <summary>
    /// Looks up every widget by its path under this object. A missing path makes the
    /// Find(...).gameObject or GetComponent calls throw, so renaming prefab children requires
    /// matching changes here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;

        sellCountResult = Utils.FindObj<UILabel>(mTrans, "Bg/SellCountBg/SellCount");
        addButton = Utils.FindObj<FUIButton>(mTrans, "Bg/SellCountBg/BtnAdd");
        subButton = Utils.FindObj<FUIButton>(mTrans, "Bg/SellCountBg/BtnSub");
        maxButton = Utils.FindObj<FUIButton>(mTrans, "Bg/SellCountBg/BtnMax");
        minButton = Utils.FindObj<FUIButton>(mTrans, "Bg/SellCountBg/BtnMin");
        mSlider = Utils.FindObj<UISlider>(mTrans, "Bg/SellCountBg/Slider");
        mask = mTrans.Find("Mask").gameObject;
        itemTmp = mTrans.Find("Bg/itemTmp").gameObject;
        consumeitemTmp = mTrans.Find("Bg/consumeitemTmp").gameObject;

        exchangeGrid = mTrans.Find("Bg/exchangeItemPanel/grid").GetComponent<UIGrid>();
        consumeGrid = mTrans.Find("Bg/consumeItemPanel/grid").GetComponent<UIGrid>();
        exchangeBtn = mTrans.Find("Bg/exchangeBtn").GetComponent<FUIButton>();
        // Wired once here rather than in InitBuyView, so the handler reads whatever exchange data
        // InitBuyView stored last.
        exchangeBtn.OnClickCallback = ClickExchangeBtn;

    }

    /// <summary>
    /// Sends the chosen count to the server. The reply is handled only when Cmd is "r_ok" and "msg"
    /// is an ErlArray; each element of that array is itself an ErlArray that becomes one AwardData.
    /// </summary>
    void ClickExchangeBtn(GameObject obj)
    {
        if(exChangeType == ExchangeType.normal)
        {
            GameNetBase.getNet<ExchangeNet>().Exchange(activity.id, exChangeData.id, sellCountValue, msg =>
                {
                    if(msg.Cmd.Equals("r_ok"))
                    {
                        if(msg.getValue("msg") is ErlArray)
                        {
                            ErlArray items = (ErlArray) msg.getValue("msg");
                            List<AwardData> Awards = new List<AwardData>();

                            for (int i = 0; i < items.Value.Length;i++ )
                            {
                                ErlArray item = (ErlArray) items.Value[i];
                                Awards.Add(new AwardData(item));
                            }

                            // Deducts the costs locally, scaled by the count, so the displayed
                            // resources drop at once.
                            ConsumeItem(exChangeData.need, sellCountValue);
                           
                            var mGetAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform);
                            // On this path AutoAddAwards is switched off and the awards are passed
                            // to ItemUtils.AddAwards here before being shown.
                            mGetAwardView.AutoAddAwards = false;
                            ItemUtils.AddAwards(Awards, null);
                            mGetAwardView.ShowAwards(Awards, () =>
                                {
                                    // Runs only after the award view's callback. ExchangeView's
                                    // UpdateExchangeCommView handler reads the first argument as
                                    // the ActivityExChangeData to redraw its rows.
                                    activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString(), sellCountValue);
                                    GlobalEvent.dispatch(eEventName.UpdateExchangeCommView, exChangeData, activity);
                                    UpdateView();
                                });
                        }
                    }
                });
        }
        else if(exChangeType == ExchangeType.super)
        {
            GameNetBase.getNet<ExchangeNet>().SuperExchange(activity.id, exChangeData.id, sellCountValue, msg =>
                {
                    if(msg.Cmd.Equals("r_ok"))
                    {
                        if(msg.getValue("msg") is ErlArray)
                        {
                            ErlArray items = (ErlArray) msg.getValue("msg");
                            List<AwardData> Awards = new List<AwardData>();

                            for (int i = 0; i < items.Value.Length;i++ )
                            {
                                ErlArray item = (ErlArray) items.Value[i];
                                AwardData award = new AwardData(item);
                                
                                Awards.Add(award);
                            }

                            // Costs on this path go through ActivityModel with the activity id and
                            // the lottery data.
                            ActivityModel.inst.ConsumeItem(exChangeData.need, activity.id, myLotteryActivityData);

                            var mGetAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform);
                            mGetAwardView.ShowAwards(Awards, () =>
                                {
                                    activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString(), sellCountValue);
                                    // The refreshed activity's obj is cast to LotteryActivityData.
                                    // Each active_securities award then adds its activity_ticket
                                    // to MyTicket before the lottery data is dispatched in place
                                    // of the activity.
                                    myLotteryActivityData = (LotteryActivityData)activity.obj;
                                    for (int i = 0; i < Awards.Count;i++)
                                    {
                                        if(Awards[i].mAwardType == AwardType.active_securities)
                                        {
                                            myLotteryActivityData.MyTicket += Awards[i].activity_ticket;
                                        }
                                    }

                                    GlobalEvent.dispatch(eEventName.UpdateExchangeCommView, exChangeData, myLotteryActivityData);
                                    UpdateView();
                                });
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Multiplies each cost by count before removing it. For example, a 200 gold cost at count 3
    /// removes 600. Award types other than the four listed are skipped.
    /// </summary>
    void ConsumeItem(AwardData[] consumes, int count)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            AwardData c = consumes[i];

            switch (c.mAwardType)
            {
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, c.m_gold * count);
                    break;
                case AwardType.rmb:
					UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, c.m_money * count);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(c.mItemData.sid, c.mItemData.count * count);
                    break;
                case AwardType.stone:
                    BagModel.inst.RemoveItem(c.m_stoneInfo.sid, c.m_stoneInfo.count * count);
                    break;
            }
        }
    }

    /// <summary>
    /// Subscribes the slider change handler, and makes a tap on the mask close the popup.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        EventDelegate.Add(mSlider.onChange, new EventDelegate.Callback(OnSliderChange));

        UIEventListener.Get(mask).onClick = delegate(GameObject _go)
        {
            OnClose();
        };

       
    }


    /// <summary>
    /// Shows the count as "count/max", for example "3/50", then copies it to the cost items.
    /// </summary>
    void InitView()
    {
        if (sellCountValue == 0)
            sellCountValue = 1;//最少为1
        
        sellCountResult.text = sellCountValue + "/" + MAX_BUYCOUNT;

        UpdateCount();
    }

    /// <summary>
    /// Called after each exchange. A remaining count of zero or less closes the popup; otherwise
    /// the cap is recomputed and the count goes back to 1.
    /// </summary>
    void UpdateView()
    {
        int canExChangeNum = ActivityModel.inst.GetExchangeCanExchangeCount(exChangeData, myLotteryActivityData);
        if(canExChangeNum <= 0)
        {
            Close();
            return;
        }
        MAX_BUYCOUNT = canExChangeNum >= 50 ? 50 : canExChangeNum;

        sellCountValue = 1;
        InitView();
        SetSliderShow();
    }

    /// <summary>
    /// Every child of the cost grid must have a "count" UILabel, which is set to "x" plus the
    /// chosen count.
    /// </summary>
    void UpdateCount()
    {
        for (int i = 0; i < consumeGrid.transform.childCount; i++)
        {
            consumeGrid.GetChild(i).Find("count").GetComponent<UILabel>().text = "x" + sellCountValue;
        }
    }

    /// <summary>
    /// Cost items are cloned from consumeitemTmp at scale 0.7 with their numbers shown; rewards are
    /// cloned from itemTmp at scale 0.8 with a name label. ExchangeView opens this only when
    /// canExNum is at least 2.
    /// </summary>
    public void InitBuyView(ActivityExChangeData data, ActivityData actData, int canExNum, ExchangeType type = ExchangeType.normal, LotteryActivityData lotteryData = null, CallBack call = null)
    {
        myLotteryActivityData = lotteryData;

        exChangeType = type;
        activity = actData;
        exChangeData = data;
        MAX_BUYCOUNT = canExNum >= 50 ? 50 : canExNum;
        sellCountValue = 1;
        for (int i = 0; i < exChangeData.need.Length; i++)
        {
            GameObject item = Utils.addChild(consumeitemTmp, consumeGrid.transform);
            item.SetActive(true);
            InitstanceObj(exChangeData.need[i], item.transform.Find("Item"), 0.7f, true);
        }

        for (int i = 0; i < exChangeData.exChange.Length; i++)
        {
            GameObject item = Utils.addChild(itemTmp, exchangeGrid.transform);
            item.SetActive(true);
            item.transform.Find("Name").GetComponent<UILabel>().text = GameUtils.GetItemAndResourceName( exChangeData.exChange[i]);
            InitstanceObj(exChangeData.exChange[i], item.transform.Find("Item"), 0.8f);
        }

        InitView();

        SetSliderShow();

        // Corrects the slider thumb after the layout settles (see WiatTime).
        StartCoroutine(WiatTime());


        // Each count button sets the count and then resyncs the label and the slider. Sub stops at
        // 1 and add stops at MAX_BUYCOUNT.
        maxButton.OnClickCallback = delegate(GameObject Go)
        {
            sellCountValue = MAX_BUYCOUNT;
            InitView();
            SetSliderShow();
        };

        minButton.OnClickCallback = delegate(GameObject Go)
        {
            sellCountValue = 1;
            InitView();
            SetSliderShow();
        };

        subButton.OnClickCallback = delegate(GameObject Go)
        {
            if (sellCountValue <= 1)
            {
                sellCountValue = 1;
            }
            else
            {
                sellCountValue--;
            }
            InitView();
            SetSliderShow();
        };

        addButton.OnClickCallback = delegate(GameObject Go)
        {
            if (sellCountValue < MAX_BUYCOUNT)
            {
                sellCountValue++;
            }
            else
            {
                sellCountValue = MAX_BUYCOUNT;
            }
            InitView();
            SetSliderShow();
        };
    }

    private IEnumerator WiatTime()
    {
        yield return null;//强制帖一下UI，以保证槽的大小为最终大小
        yield return null;

        // After the two-frame wait, the thumb is moved to x = 20 if it sits further left, then its
        // object is switched off and on again.
        mSlider.ForceUpdate();
        if (mSlider.thumb.transform.localPosition.x < 20)
        {
            mSlider.thumb.transform.localPosition = new Vector3(20, 0, 0);
        }
        mSlider.thumb.gameObject.SetActive(false);
        mSlider.thumb.gameObject.SetActive(true);
    }

    void SetSliderShow()
    {
        // Uses float division: count 1 of 50 gives 0.02, and count 50 gives 1.
        mSlider.value = sellCountValue / (float)MAX_BUYCOUNT;
        mSlider.ForceUpdate();
    }

    void OnSliderChange()
    {
        // Truncates toward zero. For example, with a cap of 50 and a slider value of 0.37, 18.5
        // becomes 18; a value near 0 gives 0, which is raised to 1 and the slider moved back to
        // 1/MAX.
        float value = (MAX_BUYCOUNT * mSlider.value);
        sellCountValue = (int)value;
        if (sellCountValue == 0)
        {
            sellCountValue = 1;
            SetSliderShow();
        }
        InitView();
    }

    /// <summary>
    /// Creates a CommonItem from the "item" template under parent and loads the award into it as
    /// clickable, with tips, at the given scale, and with its number shown only when showNum is
    /// set.
    /// </summary>
    void InitstanceObj(AwardData award, Transform parent, float size, bool showNum = false)
    {
        var handle = GetWidgets<CommonItem>(ViewInfo.TransfDic["item"], parent);

        ItemUtils.LoadAwardItem(handle, award, new GeneralCommonInfo() { C_IsClick = true, C_Size = size, C_ShowTips = true, C_ShowNum = showNum });
    }
}
