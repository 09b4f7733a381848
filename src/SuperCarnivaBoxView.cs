/*
 * Purchase dialog for a SuperCarnival day package. InitView must supply the day data and optional
 * callback before show. OnShow fills the cost, title and award items. Open compares RMB with the
 * package cost and, if short, offers recharge. Otherwise it requests the exchange and applies the
 * result locally.
 */
using UnityEngine;

public class SuperCarnivaBoxView : BaseViewWidgets
{
	private FUIButton cancel;
	private FUIButton open;
	private UIScrollView scroll;
	private UITable table;
	private UILabel cost;
	private UILabel mTitle;
	private Transform mAwardItem;
	
	private SCDayData mData;
	private CallBack mGetCallBack;

	protected override void Awake()
	{
		base.Awake();
		mTitle = Utils.FindObj<UILabel>(transform, "title");
		cancel = Utils.FindObj<FUIButton>(transform, "cancel");
		open = Utils.FindObj<FUIButton>(transform, "open");
		scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
		table = Utils.FindObj<UITable>(transform, "Scroll/Table");
		cost = Utils.FindObj<UILabel>(transform, "cost/val");
		mAwardItem = ViewInfo.TransfDic["item"];
	}

	protected override void Start()
	{
		base.Start();
		cancel.OnClickCallback = (arg0) => this.Close();
		open.OnClickCallback = (arg0) =>
		{
			if (mData != null)
			{
				// The cost is the third field of the first consume entry, the same string OnShow
				// displays.
				int costRmb = Utils.StrToInt(mData.package.baseData.consume[0][2]);
				if (UserInfoModel.inst.RMB < costRmb)
				{
					GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() { btns = Lang.get("cancelOrSure"), content = Lang.get("activityNoRmb"), callback = ((int type, object[] args) =>
						{
							if (type == 1)
							{
								// Recharge opens only if that function is unlocked; otherwise a
								// tip explains it.
								if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
									GlobalEvent.dispatch( eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero );
								else
								    ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
							}
						}) });
				}
				else
				{
					GameNetBase.getNet<ActivitySevenDayNet>().GetExchange(mData.package.id, (list) =>
					{
						// On reply: bump MaxSorce, set package state to 2, deduct RMB locally,
						// close, show the awards, then run the caller's callback.
						SuperCarnivalModel.inst.MaxSorce++;
						mData.package.state = 2;
						UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, costRmb);
						Close();
						var view = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GetAwardView"], this.transform.parent);
						view.ShowAwards(list);
						if (mGetCallBack != null)
							mGetCallBack.Invoke();
					});
				}
			}
		};
	}

	public void InitView( SCDayData data, CallBack call)
	{
		mData = data;
		mGetCallBack = call;
	}

	protected override void OnShow()
	{
		base.OnShow();
		if (mData != null)
		{
			cost.text = mData.package.baseData.consume[0][2];
			InitAward(mData.package.baseData.awards);
			mTitle.text = mData.packageData.name;
		}
	}

	/// <summary>
	/// Asks the table to reposition after each add and again when each item finishes loading, so
	/// late loads still lay out.
	/// </summary>
	private void InitAward(string[][] award)
	{
		for (int i = 0; i < award.Length; i++)
		{
			var item = GetWidgets<CommonItem>(mAwardItem, table.transform);
			ItemUtils.LoadAwardItem(item, award[i], new GeneralCommonInfo() { C_IsClick = true, C_ShowTips = true }, (go, info) => 
			{
				table.repositionNow = true;
			});
			table.repositionNow = true;
		}
	}
}
