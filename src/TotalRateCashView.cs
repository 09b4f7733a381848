/*
 * Shows a recharge reward activity as a scrollable table of tiers, each with progress text, a
 * claim or recharge button, and that tier's award icons. Load must run before Start and OnShow,
 * because both read the activity and cashRate fields that Load sets. Tier data is replaced from
 * three places: the TotalCashRateRefresh event, the daily ActivityMainRefresh event, and the
 * callback after a claim. Each of these reassigns activity and cashRate and then rebuilds the
 * table through RefreshItem. Icon loading is tracked by nested AsyncCombiners whose outermost
 * completion call runs ActivityView.Finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TotalRateCashView : BaseViewWidgets
{
	/// <summary>
	/// Template row for tiers laid out with a single grid; it is cloned per tier in InitFixMessage.
	/// </summary>
	GameObject Item;
	/// <summary>
	/// Template for each award icon, taken from the root view's transform dictionary rather than
	/// from this widget's children.
	/// </summary>
	Transform mAwardItem;
	GameObject to;
	FUILabel time;
	FUILabel desc;
	FUITexture bg;
	FUITexture heroIcon;
	FUITexture title;
	FUITexture titleBg;
	UIScrollView scroll;
    UITable mTable;
    /// <summary>
    /// Template row for tiers that show both a fixed grid and a choosable grid.
    /// </summary>
    Transform mItemBigPrefab;
    ActivityData activity;
    TotalCashRate cashRate;
    GmRoleMessage mGmRoleMessage;
    ActivityRestTime mRestTime;

    public override void Init()
	{
		base.Init();
		// The key "Item" must exist in the root view's dictionary, or Init fails here.
		mAwardItem = RootView.ViewInfo.TransfDic["Item"];

        time = Utils.FindObj<FUILabel>(transform, "time");
		Item = Utils.FindObj<Transform>(transform, "item").gameObject;
		// The template stays hidden so it never joins the table layout; only clones are activated.
		Item.gameObject.SetActive(false);
		title = Utils.FindObj<FUITexture>(transform, "Title");
		titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
		heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
		bg = Utils.FindObj<FUITexture>(transform, "bg");
		desc = Utils.FindObj<FUILabel>(transform, "desc/Label");
		scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
        mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");
        bg.load("BgTexture/tex_0"); 
		// The null check guards against the widget being destroyed before the texture finishes
		// loading.
		title.load("Activity/title/totalRateCash",new CallBack(()=>{
			if(null == title) return;
			title.MakePixelPerfect();
		}));
		titleBg.load("Activity/guang",new CallBack(()=>{
			if(null == titleBg) return;
			titleBg.MakePixelPerfect();
		}));

        mItemBigPrefab = this.transform.Find("itemBigPrefab");
        // The hero message and rest-time components are added at runtime, so Init must run only
        // once per instance or duplicates are attached.
        mGmRoleMessage = this.transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
        mGmRoleMessage.InitNeed();
        mRestTime = this.transform.Find("RestTime").gameObject.AddComponent<ActivityRestTime>();
    }
    protected override void  Start()
    {
        // The listener is added before base.Start, so it is in place before any start logic in the
        // base class runs.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TotalCashRateRefresh, RefreshFromSeverHandler);
        base.Start();
        // This dereferences cashRate, so Load must already have been called; the daily refresh is
        // wired only for tiers flagged dayRefresh.
        if (cashRate.dayRefresh) {
            AddEventListenerTarget(GlobalEvent.inst, eEventName.ActivityMainRefresh, RefreshTwelveClock);
        }
    }

    void RefreshTwelveClock(params object[] args) {
      // Re-reads the activity from the model by the current id instead of using event arguments,
      // then rebuilds the table.
      activity = ActivityModel.inst.activityHash[activity.id];
      cashRate = (TotalCashRate)activity.obj;
      RefreshItem();
    }

    void RefreshFromSeverHandler(params object[] args) {
      // The event carries the updated ActivityData as its first argument. Empty events, and
      // updates for other activities, are ignored.
      if (args.Length == 0) return;
      ActivityData currActivity = (ActivityData)args[0];

      if (currActivity.id == activity.id) {
        activity = currActivity;
        cashRate = (TotalCashRate)activity.obj;
        RefreshItem();
      }
    }

    void RefreshItem() {
      // The scroll is reset and old rows are removed before the rebuild, so rows are not
      // duplicated on repeated refreshes.
      scroll.ResetPosition();
      Utils.clearChild(mTable.transform);
      List<TotalCashRateData> list = cashRate.rateList;
      list = OrderList(list);
      InitTable(list);
    }

    public void Load(ActivityData act)
	{
		this.activity = act;
		this.cashRate = (TotalCashRate)activity.obj;
        mGmRoleMessage.GmRoleMessageShow(act);
        // When the rest timer fires, the callback reloads from the model and rebuilds. The nested
        // Load call registers a fresh timer check against the new data.
        mRestTime.CheckHaveRest(act, () =>
        {
            // Unity's overloaded null test catches a view destroyed before the timer callback
            // arrives.
            if (this == null) return;
            Load(ActivityModel.inst.activityHash[this.activity.id]);
            RefreshItem();
        });
	}
	protected override void OnShow()
	{
		base.OnShow();
		desc.text = activity.desc;
        heroIcon.load(activity.GetRoleIcon(),new CallBack(()=>{
			if(null == this) return;
            activity.MakeHroIconPerfect(heroIcon);
		}));
		time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
		// cashRate is read only when the activity carries an object, because Load casts that
		// object to get cashRate.
		if (activity.obj != null)
		{
            List<TotalCashRateData> list = cashRate.rateList;
            list = OrderList(list);
			InitTable(list);
		}
	}

    List<TotalCashRateData> OrderList(List<TotalCashRateData> list)
    {
        // false sorts before true, so unclaimed tiers come first, then tiers are ordered by
        // ascending threshold. For example, thresholds 100 (claimed), 300 and 200 sort to 200,
        // 300, 100.
        List<TotalCashRateData> newList=list.OrderBy(o => o.isGet).ThenBy(o =>o.cash).ToList();
        return newList;
    }

    void InitTable(List<TotalCashRateData> list)
    {
        // The completion call is attached before any handles are created. Each row's grids add one
        // handle apiece.
        AsyncCombiner comBiner = new AsyncCombiner();
        comBiner.AddCompletionCall(() => {
            BaseView.getView<ActivityView>().Finish();
        });
		for (int i = 0; i < list.Count; i++)
		{
            TotalCashRateData cash = list[i];
            // A positive giveNum marks a tier with choosable awards. If it has both fixed and
            // choosable awards, it uses the big two-grid row. If it has only choosable awards, it
            // uses the single grid in select mode. If giveNum is positive and no choosable awards
            // are present, no row is created.
            if(cash.giveNum>0)
            {
                  if(cash.awards!=null && cash.awards.Count>0 && cash.selectAwards != null && cash.selectAwards.Count>0)
                    InitSelectMessage(cash,comBiner);
                  else if(cash.selectAwards != null && cash.selectAwards.Count>0)
                    InitFixMessage(cash,comBiner,true);
            }
            else
            {
                 InitFixMessage(cash,comBiner,false);
            }
		}
        mTable.repositionNow = true;
        // This runs after every row has created its handles, so the combiner sees the full set.
        comBiner.RefreshAsyncHandles();
    }

    void InitFixMessage(TotalCashRateData cash,AsyncCombiner combiner,bool isSelect)
    {
        GameObject itemTrans=NGUITools.AddChild(mTable.gameObject,Item);
        itemTrans.SetActive(true);
        itemTrans.name=cash.id.ToString();
         FUILabel cashLabel = find<FUILabel>(itemTrans.transform, "count");
         // times counts whole multiples of the threshold reached, and fixCash is the leftover
         // amount. For example, 750 recharged against a 300 threshold gives times 2 and fixCash
         // 150. cash.cash must be non-zero, because integer division by zero throws.
         int times = cash.currentCash / cash.cash;
         int fixCash = cash.currentCash % cash.cash;

         // The Korean edition swaps only the prefix key. The remainder is wrapped in NGUI colour
         // markup, and the third argument is the tier id multiplied by CommonRate.
         if(Main.inst.Edition == eEdition.kEditionKr){
             cashLabel.setText(Lang.get("totalCashRateCon_1",new object[]{cash.cash.ToString()})+Lang.get("totalCashRate",new object[] { times.ToString(),"[A90101]"+fixCash+"[-]",(cash.id*ActivityModel.inst.CommonRate).ToString()}));
         }else{
           cashLabel.setText(Lang.get("totalCashRateCon",new object[]{cash.cash.ToString()})+Lang.get("totalCashRate",new object[] { times.ToString(),"[A90101]"+fixCash+"[-]",(cash.id*ActivityModel.inst.CommonRate).ToString()}));
         }
        LoadGetBtn(itemTrans.transform,cash);
        // The template is expected to hold exactly one UIGrid, and its first match is moved and
        // scaled below.
        UIGrid grid=itemTrans.GetComponentInChildren<UIGrid>();
        Vector3 newPos=grid.transform.localPosition;
        FUILabel selectTitle = itemTrans.transform.Find("selectTitle").GetComponent<FUILabel>();

        // In select mode the grid drops to y -38.5 at 0.8 scale to make room for the visible
        // selectTitle. Otherwise it sits at y -28 at full scale with the title hidden.
        if(isSelect)
        {
            newPos.y=-38.5f;
            grid.transform.localPosition=newPos;
            grid.transform.localScale=Vector3.one*0.8f;

            selectTitle.text = Lang.get("select_act_hint3", cash.giveNum.ToString());
            selectTitle.gameObject.SetActive(true);
            // In select mode the single grid shows the choosable awards, not the fixed ones.
            InitItemTable(cash.selectAwards,grid,combiner.CreateAsyncHandle());
        }
        else
        {
            newPos.y=-28;
            grid.transform.localPosition=newPos;
            grid.transform.localScale=Vector3.one;

            selectTitle.gameObject.SetActive(false);
            InitItemTable(cash.awards,grid,combiner.CreateAsyncHandle());
        }
        
    }

    void InitSelectMessage(TotalCashRateData cash,AsyncCombiner combiner)
    {
        GameObject itemTrans=NGUITools.AddChild(mTable.gameObject,mItemBigPrefab.gameObject);
        Transform trans=itemTrans.transform;
        itemTrans.SetActive(true);
        itemTrans.name=cash.id.ToString();
        FUILabel cashLabel=find<FUILabel>(trans, "count");
         int times = cash.currentCash / cash.cash;
         int fixCash = cash.currentCash % cash.cash;
         if(Main.inst.Edition == eEdition.kEditionKr){
             cashLabel.setText(Lang.get("totalCashRateCon_1",new object[]{cash.cash.ToString()})+Lang.get("totalCashRate",new object[] { times.ToString(),"[A90101]"+fixCash+"[-]",(cash.id*ActivityModel.inst.CommonRate).ToString()}));
         }else{
           cashLabel.setText(Lang.get("totalCashRateCon",new object[]{cash.cash.ToString()})+Lang.get("totalCashRate",new object[] { times.ToString(),"[A90101]"+fixCash+"[-]",(cash.id*ActivityModel.inst.CommonRate).ToString()}));
         }
        LoadGetBtn(itemTrans.transform,cash);

        FUILabel fixTitle=trans.Find("fixTitle").GetComponent<FUILabel>();
        FUILabel selectTitle=trans.Find("selectTitle").GetComponent<FUILabel>();

        fixTitle.text=Lang.get("select_act_hint2");
        selectTitle.text=Lang.get("select_act_hint3",cash.giveNum.ToString());

        // The fixed and choosable grids each get their own handle from the row-level combiner.
        InitItemTable(cash.awards,trans.Find("fixGrid").GetComponent<UIGrid>(),combiner.CreateAsyncHandle());
        InitItemTable(cash.selectAwards,trans.Find("selectGrid").GetComponent<UIGrid>(),combiner.CreateAsyncHandle());
    }

    void InitItemTable(List<AwardData> awards,UIGrid table,AsyncCombiner.AsyncHandle handle)
    {
        // The inner combiner finishes the outer handle only after its own handles do. This way the
        // outer level waits on every award icon in this grid.
        AsyncCombiner comBiner = new AsyncCombiner();
        comBiner.AddCompletionCall(handle.Finish);
        for (int i = 0; i < awards.Count; i++)
        {
            InitstanceObj(awards[i], table,comBiner.CreateAsyncHandle());
        }
        // Layout is requested now and again in each icon's load callback, because icons finish
        // loading at different times.
        table.repositionNow = true;
        comBiner.RefreshAsyncHandles();
    }

    void LoadGetBtn(Transform itemTrans, TotalCashRateData cash)
    {
        GameObject hasGet = itemTrans.Find("get/getted").gameObject;
        GameObject getBtObj = itemTrans.Find("get/get").gameObject;
        // Both states are hidden first, then exactly one is shown according to isGet.
        hasGet.SetActive(false);
        getBtObj.SetActive(false);
        FUILabel jindu = find<FUILabel>(itemTrans, "get/get/jindu");
        FUIButton lingBt = getBtObj.GetComponent<FUIButton>();
        UISprite sprite = getBtObj.GetComponent<UISprite>();
        FUILabel getBtLabel = find<FUILabel>(itemTrans, "get/get/Label");

        hasGet.SetActive(cash.isGet);
        getBtObj.SetActive(!cash.isGet);
        if (!cash.isGet)
        {
            int times = cash.currentCash / cash.cash;
            // A claim is allowed when more multiples are reached than have been claimed, and the
            // claim cap is not hit. With times 2, gettedCount 1 and maxCount 3, the button claims.
            // With gettedCount 2, it becomes a recharge button that follows cash.jump.
            if (times > cash.gettedCount && cash.gettedCount < cash.maxCount)
            {
                getBtLabel.setText(Lang.get("collectGetbtn"));
                jindu.setText(Lang.get("totalCashGetted", new string[] { cash.gettedCount.ToString(), cash.maxCount.ToString() }));
                lingBt.SetBttonDisableState(UIButtonColor.State.Normal, false);

                sprite.color = DefColor.WHITE;
                // The lambda captures this tier's data, so each row's button claims its own tier.
                lingBt.OnClickCallback = (go => { Get(cash); });
            }
            else
            {
                getBtLabel.setText(Lang.get("recharge"));
                jindu.setText(Lang.get("totalCashGetted", new string[] { cash.gettedCount.ToString(), cash.maxCount.ToString() }));
                lingBt.OnClickCallback = (go => { ActivityModel.inst.JumpFun(cash.jump); });
            }
        }
    }

    void InitstanceObj(AwardData award, UIGrid table, AsyncCombiner.AsyncHandle handle)
    {
        Def.GoodsResType resType = Def.GoodsResType.None;
        // One CommonItem is created per award under the grid before its type is inspected.
        CommonItem item = GetWidgets<CommonItem>(mAwardItem,table.transform,null);
        // Each case passes the amount field that matches the award type, and every callback
        // re-lays-out the grid and finishes the handle. Award types with no case leave the created
        // item uninitialised and its handle unfinished.
        switch (award.mAwardType)
        {
			//金钞
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) => { 
                    table.repositionNow = true;handle.Finish();
                });
                break;
			//钻石
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) =>
                {
                    table.repositionNow = true; handle.Finish();
                });
                break;
			//道具
            case AwardType.prop:
                item.InitCommonItem(CommonItemType.ITEM, 
                    new CommonItemInfo(award.mItemData.baseData, award.mItemData.count,"",false) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) =>
                {
                    table.repositionNow = true; handle.Finish();
                });
                break;
			//英雄
            case AwardType.hero:
                item.InitCommonItem(CommonItemType.ROLE,
                    new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = 0.9f, R_showStar = true,R_StarNum = award.m_heroModelInfo.star, C_ShowTips = true }, (go) =>
                {
                    table.repositionNow = true; handle.Finish();
                });
                break;
			//武将经验
            case AwardType.role_exp:
                resType = Def.GoodsResType.exp;
                item.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_heroExpInfo.exp) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) =>
                {
                    table.repositionNow = true; handle.Finish();
                });
                break;
			//贡献
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(Def.GoodsResType.coinAthena, award.m_guard_money) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
                break;
			//竞技场
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(Def.GoodsResType.coinArena, award.m_arena_money) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
                break;
			//热卖币
            case AwardType.securities:
                resType = Def.GoodsResType.Ticket;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(Def.GoodsResType.Ticket, award.m_ticket) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
                break;
			//星魂
            case AwardType.nebula:
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(Def.GoodsResType.starSoul, award.mRoleInfo.starSoul) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) => {
					table.repositionNow = true; handle.Finish();
				});
                break;
			//宝石
            case AwardType.stone:
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count,"",false) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go) =>
                    {
                        table.repositionNow = true; handle.Finish();
                    });
                break;
			//多倍币
			case AwardType.arena_some_money:
				resType = Def.GoodsResType.CoinArenaMore;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(Def.GoodsResType.CoinArenaMore, award.m_arenaMore_money) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
				break;
			//VIP经验
			case AwardType.role_vipexp:
				resType = Def.GoodsResType.vipExp;
				item.InitCommonItem(CommonItemType.VIPEXP,
					new CommonResourceInfo(Def.GoodsResType.vipExp, award.m_vipExp) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
				break;

			//公会资金
			case AwardType.army_money:
				resType = Def.GoodsResType.coinSociaty;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(resType, award.m_armyMoney) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
				break;

			//荣誉勋章
			case AwardType.honor_medal:
                resType = Def.GoodsResType.GalaxyCoin;
				item.InitCommonItem(CommonItemType.RESOURCE,
					new CommonResourceInfo(resType, award.honor_medal) { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true}, (go) => {
					table.repositionNow = true; handle.Finish();
				});
                break;
        }
    }
    void Get(TotalCashRateData cash)
    {
        // After any claim, the activity is refreshed in the model using the activity id and tier
        // id, and the table is rebuilt from the returned data.
        CallBack fun=()=>{
                    activity=ActivityModel.inst.RefreshData(activity.id,cash.id.ToString());
                    cashRate = (TotalCashRate) activity.obj;
                    RefreshItem();
        };
        // Tiers with choosable awards open a selection view, but only when the root view is an
        // ActivityView. Otherwise the click does nothing.
        if(cash.giveNum > 0)
        {
            if(RootView is ActivityView)
                ((ActivityView)RootView).OpenSelectRewardView(activity.id,cash.id,cash.giveNum,cash.awards,cash.selectAwards,fun,null);
        }
        else
        {
            // Tiers without a choice are claimed directly, with a null selection. The reply is
            // then shown in an award popup that runs the refresh callback.
            GameNetBase.getNet<ActivityNet>().GetSelectReward(activity.id, cash.id, null, (array) =>
            {
                CommonGetAwardView award = GetWidgets<CommonGetAwardView>(
                ParentView.ViewInfo.TransfDic["GetAwardView"],transform);
                award.ShowAwards(GetAwardList(array),fun);
            });
        }
    }
    private List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> awardList = new List<AwardData>();
        // Each element of the reply is itself an ErlArray describing one award, and the list keeps
        // the reply's order.
        for (int i = 0; i < arr.Value.Length; i++)
        {
            awardList.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return awardList;
    }
}
