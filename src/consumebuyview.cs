/*
 * Lists an activity's discounted purchase entries, each with a progress count, old and new cost, a
 * state-driven button and a row of award icons. Load must run before the view is shown, because
 * OnShow reads the stored activity to fill the header and build the rows. Nested AsyncCombiner
 * handles are meant to call ActivityView's Finish once every row's award icons have loaded. A
 * purchase goes through ConsumeBuyNet, shows the award popup and then rebuilds the rows from
 * refreshed data; the ConsumeBuyRefresh global event also rebuilds them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ConsumeBuyView : BaseViewWidgets
{
	private FUILabel desc;
	private FUILabel time;

	private UIScrollView scroll;
	private UITable table;

	private FUITexture bg;
	private FUITexture title;
	private FUITexture titleBg;
	private FUITexture heroIcon;

	private GameObject mItem;
	private Transform mAwardItem;
	/// <summary>
	/// Set by Load, by the refresh event or after a purchase; OnShow and RefreshItem read it
	/// without a null check.
	/// </summary>
	private ActivityData activity;

	private GmRoleMessage mGmRoleMessage;
	public override void Init ()
	{
		base.Init ();

		mItem = transform.Find ("item").gameObject;
		mItem.SetActive (false);

		// Template for award icons, taken from the root view's transform dictionary and cloned
		// once per award by InitstanceObj.
		mAwardItem = this.RootView.ViewInfo.TransfDic ["Item"];

		title = Utils.FindObj<FUITexture> (transform, "Title");
		titleBg = Utils.FindObj<FUITexture> (transform, "Title/bg");
		heroIcon = Utils.FindObj<FUITexture> (transform, "Container/heroIcon");
		desc = Utils.FindObj<FUILabel> (transform, "desc/Label");
		time = Utils.FindObj<FUILabel> (transform, "time");
		scroll = Utils.FindObj<UIScrollView> (transform, "Scroll");
		table = Utils.FindObj<UITable> (transform, "Scroll/Table");
		bg = Utils.FindObj<FUITexture> (transform, "bg");

		bg.load ("BgTexture/tex_0", null, true);

		title.load ("Activity/title/consumebuy", new CallBack (() => {
			// Unity's overloaded equality makes this true once the component is destroyed, so a
			// late texture callback does nothing after the view closes.
			if(null == this)
			{
				return;
			}

			title.MakePixelPerfect ();

		}), true);

		titleBg.load ("Activity/guang", new CallBack (() => {
			if(null == this)
			{
				return;
			}

			titleBg.MakePixelPerfect ();

		}), true);


		mGmRoleMessage = transform.Find ("heroMessage").gameObject.AddComponent<GmRoleMessage> ();
		mGmRoleMessage.InitNeed();
	}

	protected override void Start ()
	{
		base.Start ();

		// Registered in Start and removed in OnDestroy, so the handler stays registered for the
		// component's whole lifetime.
		GlobalEvent.add (eEventName.ConsumeBuyRefresh, RefreshFromSeverHandler, false);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.ConsumeBuyRefresh, RefreshFromSeverHandler);
	}

	void RefreshFromSeverHandler (params object[] args)
	{
		// An empty event is ignored; otherwise the first argument must be an ActivityData or the
		// cast throws.
		if(args.Length == 0)
		{
			return;
		}
		activity = (ActivityData)args [0];
		RefreshItem ();
	}

	public void Load (ActivityData act)
	{
		activity = act;
		mGmRoleMessage.GmRoleMessageShow (act);
	}

	protected override void OnShow ()
	{
		base.OnShow ();
		desc.setText (activity.desc);

		heroIcon.load (activity.GetRoleIcon (), new CallBack (() => {
			if(null == this)
			{
				return;
			}
			activity.MakeHroIconPerfect(heroIcon);
		}), true);

		time.setText (ActivityModel.inst.getActivityEndTimeStr(activity));
		// When obj is null, no rows are built.
		if(activity.obj != null)
		{
			BetterList<ConsumeBuyData> list = (BetterList<ConsumeBuyData>)activity.obj;
			list = OrderList (list);
			InitItemTable (list);
		}
		
	}

	void InitItemTable (BetterList<ConsumeBuyData> list)
	{
		// Each row gets one handle from this combiner; its completion call runs ActivityView's
		// Finish.
		AsyncCombiner async = new AsyncCombiner ();
		async.AddCompletionCall (() => {
			BaseView.getView<ActivityView>().Finish();
		});
		for(int i = 0; i < list.size; i++)
		{
			GameObject itemGo = NGUITools.AddChild (table.gameObject, mItem);
			itemGo.SetActive (true);
			itemGo.name = list[i].id.ToString ();

			LoadBuyItem(itemGo.transform, list[i]);
			InitAwardTable(list[i], itemGo.transform, async.CreateAsyncHandle());
		}

		table.repositionNow = true;
		// Called after the loop, once every row's handle has been created.
		async.RefreshAsyncHandles ();
	}

	void LoadBuyItem (Transform itemTrans, ConsumeBuyData consumeBuy)
	{
		// With rechargeNum 5 and nowPlan 2, the count reads the prefix text, "5 " and the type
		// name, and the progress label reads "2/5".
		itemTrans.Find ("count").GetComponent<FUILabel> ().setText (Lang.get ("ScriptLang_98") + consumeBuy.rechargeNum + " " + Lang.get ("goodsResTypeName4"));
		itemTrans.Find ("buy/jindu").GetComponent<FUILabel> ().setText (consumeBuy.nowPlan + "/" + consumeBuy.rechargeNum);
		SetCost (itemTrans.Find ("oldCost"), consumeBuy.oldCost);
		SetCost (itemTrans.Find ("nowCost"), consumeBuy.nowCost);

		GameObject buyGo = itemTrans.Find ("buy").gameObject;
		GameObject overGo = itemTrans.Find ("over").gameObject;

		FUIButton btn = buyGo.GetComponent<FUIButton> ();
		FUILabel lab = itemTrans.Find ("buy/Label").GetComponent<FUILabel> ();

		// State 1 or 2 shows the button, state 3 shows the finished marker, and any other state
		// hides both.
		buyGo.SetActive (consumeBuy.state == 1 || consumeBuy.state == 2);
		overGo.SetActive (consumeBuy.state == 3);

		if (consumeBuy.state == 1) {
			lab.setText(Lang.get("go"));
			btn.OnClickCallback = (go) => {
				ActivityModel.inst.JumpFun(consumeBuy.jump);
			};
		} else if (consumeBuy.state == 2) {
			// Only the label depends on affordability; the click still goes to Buy, which repeats
			// the check and opens recharge when funds are short.
			if(!ActivityModel.inst.CheckBuy(consumeBuy.nowCost, false))
			{
				lab.setText(Lang.get("recharge"));
			}
			else
			{
				lab.setText(Lang.get("activityBuy"));
			}
			btn.OnClickCallback = (go) => {
				Buy(consumeBuy);
			};
		}
	}

	void Buy (ConsumeBuyData consumeBuy)
	{
		if(consumeBuy.state == 3)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_99"));
			return;
		}

		if(!ActivityModel.inst.CheckBuy(consumeBuy.nowCost, false))
		{
			ReChargeController.DispatchRecharge (eEventName.ReChargeShow);
			return;
		}

		GameNetBase.getNet<ConsumeBuyNet> ().Buy (activity.id, consumeBuy.id, (msg) => {
			// Only an "r_ok" reply whose "msg" value is an ErlArray is handled; each element of
			// that array is itself an ErlArray converted to one AwardData.
			if(msg.Cmd.Equals("r_ok"))
			{
				if(msg.getValue("msg") is ErlArray)
				{

					// Spending is recorded locally before the destroyed-view check, so it is
					// recorded even if the view has already closed.
					ActivityModel.inst.BuyConsume(consumeBuy.nowCost);

					ErlArray goods = (ErlArray)msg.getValue("msg");
					List<AwardData> awards = new List<AwardData>();
					for (int i = 0; i < goods.Value.Length; i++) {
						ErlArray array = (ErlArray)goods.Value[i];
						awards.Add (new AwardData (array));
					}
					if(null == this)
					{
						return;
					}
					CommonGetAwardView award = GetWidgets<CommonGetAwardView>(this.ParentView.ViewInfo.TransfDic["GetAwardView"], this.transform);
					award.ShowAwards(awards, () => {
						// Runs when the award popup closes; the refreshed activity replaces the
						// stored one before the rows are rebuilt.
						activity = ActivityModel.inst.RefreshData(activity.id, consumeBuy.id.ToString());
						RefreshItem ();
					});
				}
			}
			else
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ServerError"));
			}
		});
	}

	void RefreshItem ()
	{
		// Old rows are removed and the scroll reset to its start before the list is rebuilt.
		Utils.clearChild (table.transform);
		scroll.ResetPosition ();
		BetterList<ConsumeBuyData> list = (BetterList<ConsumeBuyData>)activity.obj;
		list = OrderList (list);
		InitItemTable (list);
	}

	/// <summary>
	/// Puts state 2 entries first in their original order, then the rest sorted ascending by state;
	/// OrderBy is stable. States [1,3,2,1,2] become [2,2,1,1,3].
	/// </summary>
	BetterList<ConsumeBuyData> OrderList(BetterList<ConsumeBuyData> list)
	{
		BetterList<ConsumeBuyData> lsts = new BetterList<ConsumeBuyData>();
		List<ConsumeBuyData> temp = new List<ConsumeBuyData> ();
		for (int i = 0; i < list.size; i++) {
			if(list[i].state == 2)
			{
				lsts.Add(list[i]);
			}
			else
			{
				temp.Add(list[i]);
			}
		}

		temp = temp.OrderBy (o => o.state).ToList ();
		for (int i = 0; i < temp.Count; i++) {
			lsts.Add(temp[i]);
		}

		return lsts;
	}

	void SetCost(Transform cost, AwardData awardData)
	{
		// rmb shows m_money and role_money shows m_gold; any other award type leaves the cost
		// transform unchanged.
		switch (awardData.mAwardType) {
		case AwardType.rmb:
			cost.GetComponent<UISprite> ().spriteName = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.rmb);
			cost.GetComponentInChildren<UILabel>().text = awardData.m_money.ToString();
			break;
		case AwardType.role_money:
			cost.GetComponent<UISprite> ().spriteName = GameUtils.GetIconNameByGoodsResType (Def.GoodsResType.money);
			cost.GetComponentInChildren<UILabel>().text = awardData.m_gold.ToString();
			break;
		default:
			break;
		}
	}

	void InitAwardTable (ConsumeBuyData consumeBuy, Transform itemGo, AsyncCombiner.AsyncHandle handle)
	{
		AsyncCombiner async = new AsyncCombiner ();
		// When every award icon in this row has loaded, this inner combiner finishes the row's
		// handle in the outer combiner.
		async.AddCompletionCall (handle.Finish);

		// This local table is the row's award grid and hides the field of the same name.
		UITable table = itemGo.Find ("src").GetComponent<UITable> ();
		for (int i = 0; i < consumeBuy.awardArr.Length; i++) {
			InitstanceObj(consumeBuy.awardArr[i], table, async.CreateAsyncHandle());
		}

		table.repositionNow = true;
		async.RefreshAsyncHandles ();
	}

	void InitstanceObj (AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
	{
		CommonItem commItem = GetWidgets<CommonItem>(mAwardItem, table.transform);
		// The load callback repositions the grid and finishes this award's handle.
		ItemUtils.LoadAwardItem (commItem, award, new GeneralCommonInfo(){
			C_IsClick = true,
			C_Size = 0.9f,
			C_ShowTips = true,
		}, (go,info) => {
			table.repositionNow = true;
			handle.Finish();
		});
	}
}
