/*
 * Shows a confirmation dialog that spends an artifact's awaken or break cost, then performs that
 * upgrade. The caller passes the artifact, the handle type and a completion callback through
 * UpdateData before Start runs, because Start reads them to pick the cost rows and the texts. The
 * confirm button checks that cost against the player's gold, RMB and bag before it sends the
 * network request. On success the reply handler advances the artifact's counter and writes it back
 * into ArtifactModel. It then broadcasts ArtifactDataChange, deducts the same cost locally, calls
 * the callback and closes.
 */
using UnityEngine;
using System.Collections.Generic;


public class ArtifactSureWidget : BaseViewWidgets
{
	protected override void Awake()
	{
		base.Awake();
		this.MTrans = base.transform;
		this.goldCost = Utils.FindObj<Transform>(this.MTrans, "Content/goldCost");
		this.ItemTemp = Utils.FindObj<Transform>(this.MTrans, "Content/ItemTemple");
		this.SureBtn = Utils.FindObj<FUIButton>(this.MTrans, "Content/Btn");
		this.closeBtn = Utils.FindObj<FUIButton>(this.MTrans, "Content/close");
		this.goldCostLabel = Utils.FindObj<FUILabel>(goldCost, "value");
		this.TitleName = Utils.FindObj<FUILabel>(MTrans, "Content/Title/Name");
		this.grid = Utils.FindObj<UIGrid>(MTrans, "Content/scroll/grid");
		this.commonTemp = this.ViewInfo.DicGet("CommonItem");
		this.DescLabel = Utils.FindObj<FUILabel>(MTrans, "Content/Desc");
	}

	protected override void Start()
	{
		base.Start();
		// Closing here charges nothing and never invokes the completion callback.
		this.closeBtn.OnClickCallback = new CallBack<GameObject>(delegate(GameObject arg0)
		{
			this.Close();
		});
		this.SureBtn.OnClickCallback = new CallBack<GameObject>(this.SureHandle);
		// The cost is indexed by how many times the step was already done. With awakenTimes at 2,
		// awakeCostIds[2] prices the third awakening. The count must stay below the id array's
		// length, or the index throws. Every type other than awake takes the break cost and texts.
		if (this.curType == ArtifactModel.ArtifactHandleType.awake)
		{
			this.cost = GameConfig.get<ArtifactCostConfig>(this.curArtifactData.baseData.awakeCostIds[this.curArtifactData.awakenTimes]);
			this.DescLabel.setText(Lang.get("Artifact_SureAwake"), new string[0]);
			this.TitleName.setText(Lang.get("Artifact_Awaken"), new string[0]);
		}
		else
		{
			this.cost = GameConfig.get<ArtifactCostConfig>(this.curArtifactData.baseData.breakCostIds[this.curArtifactData.breakTimes]);
			this.DescLabel.setText(Lang.get("Artifact_SureBreak"), new string[0]);
			this.TitleName.setText(Lang.get("Artifact_Break"), new string[0]);
		}
		// The chosen cost is kept in a field because SureHandle, CheckCostCanHandle and
		// RemoveItemsAndRes read it again later.
		this.SetCostInfo(this.cost.costArr);
	}

	/// <summary>
	/// Only stores its arguments and redraws nothing, so it must run before Start for the dialog to
	/// show this artifact's cost.
	/// </summary>
	public void UpdateData(ArtifactData data, ArtifactModel.ArtifactHandleType type, CallBack<ArtifactModel.ArtifactHandleType, ArtifactData> call)
	{
		this.curArtifactData = data;
		this.curType = type;
		this.callBack = call;
	}

	/// <summary>
	/// Each cost row is a string triple of resource type, item sid and amount, parsed with
	/// StringKit.toInt. Money goes to the single gold label, and every other row gets its own cell
	/// cloned from ItemTemp.
	/// </summary>
	private void SetCostInfo(string[][] costs)
	{
		Utils.clearChild(this.grid.transform);
		// The gold row stays hidden unless a money row appears. If there are several money rows,
		// the last one's amount is shown, e.g. "x500" for an amount of 500.
		this.goldCost.gameObject.SetActive(false);
		for (int i = 0; i < costs.Length; i++)
		{
			Def.GoodsResType goodsResType = (Def.GoodsResType)StringKit.toInt(costs[i][0]);
			string sid = costs[i][1];
			int amount = StringKit.toInt(costs[i][2]);
			if (goodsResType == Def.GoodsResType.money)
			{
				this.goldCost.gameObject.SetActive(true);
				this.goldCostLabel.setText("x" + amount, new string[0]);
			}
			else
			{
				GameObject cell = NGUITools.AddChild(this.grid.gameObject, this.ItemTemp.gameObject);
				cell.SetActive(true);
				Transform iconTrans = cell.transform.Find("Icon");
				FUILabel numLabel = Utils.FindObj<FUILabel>(cell.transform, "Num");
				// ownedCount collects the owned amount for item and rmb rows but is never displayed. The
				// cell shows only the required amount.
				long ownedCount = 0L;
				// Types other than item and rmb still get a cell and an amount, but their
				// CommonItem is left uninitialized.
				CommonItem commonItem = base.GetWidgets<CommonItem>(this.commonTemp, iconTrans, null);
				switch (goodsResType)
				{
				case Def.GoodsResType.item:
				{
					ItemConfig config = Config.get<ItemConfig>(sid);
					commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(config, 0, "", false)
					{
						C_IsClick = true,
						C_Scroll = true,
						C_ShowTips = true,
						C_Size = 0.7f
					});
					ItemData ownedItem = BagModel.inst.GetItemBySid(sid);
					ownedCount = ((ownedItem == null) ? 0L : ownedItem.count);
					break;
				}
				case Def.GoodsResType.money:
					break;
				case Def.GoodsResType.rmb:
					commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, 0, true, 1)
					{
						C_IsClick = true,
						C_Scroll = true,
						C_ShowTips = true,
						C_Size = 0.7f
					});
					ownedCount = UserInfoModel.inst.RMB;
					break;
				}
				numLabel.setText(amount.ToString(), new string[0]);
			}
		}
		this.grid.Reposition();
	}

	/// <summary>
	/// Runs the check with tips on, so a shortfall shows one message and returns before any request
	/// is sent.
	/// </summary>
	private void SureHandle(GameObject go)
	{
		if (!this.CheckCostCanHandle(true))
		{
			return;
		}
		// Only attack sends UpQuality and advances breakTimes; every other type is sent as Awaken.
		if (this.curType == ArtifactModel.ArtifactHandleType.attack)
		{
			GameNetBase.getNet<ArtifactNet>().UpQuality(this.curArtifactData.sid, delegate
			{
				// The counter is advanced before the write-back, so the model, the event listeners
				// and the next cost lookup all see the new step count.
				this.curArtifactData.breakTimes++;
				ArtifactModel.inst.artifactStageDatas[this.curArtifactData.baseData.stageNumber].artifactDatas[this.curArtifactData.sid] = this.curArtifactData;
				ArtifactModel.inst.CurArtifactData = this.curArtifactData;
				ArtifactModel.inst.AddArtifactDataToList(this.curArtifactData);
				GlobalEvent.dispatch(eEventName.ArtifactDataChange, new object[]
				{
					this.curArtifactData
				});
				// The cost is deducted locally from the stored cost rows, not from anything in the
				// server reply.
				this.RemoveItemsAndRes(null);
				// callBack is called without a null check, so UpdateData must have been given one.
				this.callBack(this.curType, this.curArtifactData);
				this.Close();
			});
		}
		else
		{
			GameNetBase.getNet<ArtifactNet>().Awaken(this.curArtifactData.sid, delegate
			{
				// Besides the shared bookkeeping, awakening also has the model refresh artifact
				// info and the role's fighting power.
				this.curArtifactData.awakenTimes++;
				ArtifactModel.inst.artifactStageDatas[this.curArtifactData.baseData.stageNumber].artifactDatas[this.curArtifactData.sid] = this.curArtifactData;
				ArtifactModel.inst.CurArtifactData = this.curArtifactData;
				this.RemoveItemsAndRes(null);
				GlobalEvent.dispatch(eEventName.ArtifactDataChange, new object[]
				{
					this.curArtifactData
				});
				ArtifactModel.inst.AddArtifactDataToList(this.curArtifactData);
				ArtifactModel.inst.UpdataArtifactInfo();
				ArtifactModel.inst.UpdateRoleFighting();
				this.callBack(this.curType, this.curArtifactData);
				this.Close();
			});
		}
	}

	private void RemoveItemsAndRes(List<AwardData> awards = null)
	{
		int count = 0;
		if (awards != null && awards.Count > 0)
		{
			count = awards.Count;
			for (int i = 0; i < count; i++)
			{
				switch (awards[i].mAwardType)
				{
				case AwardType.role_money:
					UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, awards[i].m_gold * count);
					break;
				case AwardType.rmb:
					UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, awards[i].m_money * count);
					break;
				case AwardType.prop:
					BagModel.inst.RemoveItem(awards[i].mItemData.sid, awards[i].mItemData.count * count);
					break;
				}
			}
		}
		else
		{
			// With no award list, the stored cost rows are replayed. Money and rmb go through
			// UseMoneyByType, item rows go through BagModel.RemoveItems, and other types are
			// ignored.
			count = this.cost.costArr.Length;
			for (int j = 0; j < count; j++)
			{
				Def.GoodsResType goodsResType = (Def.GoodsResType)StringKit.toInt(this.cost.costArr[j][0]);
				string sid = this.cost.costArr[j][1];
				int amount = StringKit.toInt(this.cost.costArr[j][2]);
				if (goodsResType == Def.GoodsResType.money)
				{
					UserInfoModel.inst.UseMoneyByType(goodsResType, amount);
				}
				else if (goodsResType == Def.GoodsResType.rmb)
				{
					UserInfoModel.inst.UseMoneyByType(goodsResType, amount);
				}
				else if (goodsResType == Def.GoodsResType.item)
				{
					BagModel.inst.RemoveItems(sid, amount);
				}
			}
		}
	}

	/// <summary>
	/// Walks the cost rows in order and returns false at the first one the player can't cover, so
	/// at most one tip is shown. Rows of other types pass, and an empty cost list returns true.
	/// </summary>
	private bool CheckCostCanHandle(bool showTips = false)
	{
		int count = this.cost.costArr.Length;
		for (int i = 0; i < count; i++)
		{
			Def.GoodsResType goodsResType = (Def.GoodsResType)StringKit.toInt(this.cost.costArr[i][0]);
			string sid = this.cost.costArr[i][1];
			int amount = StringKit.toInt(this.cost.costArr[i][2]);
			if (goodsResType == Def.GoodsResType.money)
			{
				if (amount > UserInfoModel.inst.Gold)
				{
					if (showTips)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
						{
							Lang.get("artifact_consume_Gold_notEnough")
						});
					}
					return false;
				}
			}
			else if (goodsResType == Def.GoodsResType.rmb)
			{
				if (amount > UserInfoModel.inst.RMB)
				{
					if (showTips)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
						{
							Lang.get("artifact_consume_RMB_notEnough")
						});
					}
					return false;
				}
			}
			else if (goodsResType == Def.GoodsResType.item)
			{
				ItemData ownedItem = BagModel.inst.GetItemBySid(sid);
				// A missing bag entry counts as owning zero.
				if (ownedItem == null || ownedItem.count < amount)
				{
					if (showTips)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
						{
							Lang.get("artifact_consume_not_enough")
						});
					}
					return false;
				}
			}
		}
		return true;
	}

	private Transform MTrans;

	private Transform goldCost;

	private Transform ItemTemp;

	private FUIButton closeBtn;

	private FUIButton SureBtn;

	private FUILabel DescLabel;

	private FUILabel goldCostLabel;

	private FUILabel TitleName;

	private UIGrid grid;

	private ArtifactData curArtifactData;

	private Transform commonTemp;

	/// <summary>
	/// Picks both the cost source in Start and the request sent in SureHandle.
	/// </summary>
	private ArtifactModel.ArtifactHandleType curType;

	/// <summary>
	/// Set in Start and read by every later step, so it stays null until Start has run.
	/// </summary>
	private ArtifactCostConfig cost = null;

	private CallBack<ArtifactModel.ArtifactHandleType, ArtifactData> callBack;
}
