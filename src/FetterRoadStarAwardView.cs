/*
 * A popup listing star-count reward tiers from config in a recycled scroll list, with claimed
 * tiers moved to the end. Start shows the player's star count, collects and sorts the tiers, hooks
 * the row events and loads the list. Each row's button is hidden once the tier is claimed,
 * disabled with a tip while stars are short, or else claims the tier over the network. After the
 * reward popup closes, the tier is recorded in the model, the level view is told through
 * SetAwardRedEnable, and the list is sorted and reloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FetterRoadStarAwardView : BaseViewWidgets
{
	[ViewComponentBind(ParentPath = "Content/")]
	public FUIButton UI_Close;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUILabel UI_CurStars;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUIScrollView UI_Sv;

	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_Item;

	/// <summary>
	/// Config dictionary order, except that SortCfg moves claimed tiers to the end.
	/// </summary>
	private List<FetterRoadStarAwardCfg> starAwardList;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		this.UI_Close.OnClickCallback = delegate(GameObject go)
		{
			this.Close();
		};
		this.UI_CurStars.setText(Lang.get("FetterRoad_Tips35", new object[]
		{
			FetterRoadModel.Inst.GettedStarNum
		}), new string[0]);
		Dictionary<string, ConfigData> config = Config.getConfig<FetterRoadStarAwardCfg>();
		this.starAwardList = new List<FetterRoadStarAwardCfg>();
		foreach (FetterRoadStarAwardCfg awardCfg in config.Values)
		{
			this.starAwardList.Add(awardCfg);
		}
		this.SortCfg();
		this.UI_Sv.AddEvent(eFUIScrollViewEvent.Init, new GameEventHandler(this.InitItem), false, false);
		this.UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(this.UpdateItem), false, false);
		this.UI_Sv.reLoad(this.starAwardList.Count);
	}

	private void InitItem(params object[] args)
	{
		int index = (int)args[0];
		GameObject row = GameUtils.AddChild(this.UI_Item, this.UI_Sv.transform);
		row.SetActive(true);
		this.UI_Sv.nodeList[index] = row;
		this.SetAwardInfo(row.transform, this.starAwardList[index]);
	}

	private void UpdateItem(params object[] args)
	{
		int index = (int)args[0];
		GameObject row = (GameObject)args[1];
		this.SetAwardInfo(row.transform, this.starAwardList[index]);
	}

	/// <summary>
	/// Rows are recycled, so both the award icons and the Getted and Btn states are reset before
	/// the row is filled.
	/// </summary>
	private void SetAwardInfo(Transform trans, FetterRoadStarAwardCfg cfg)
	{
		trans.Find("Score").GetComponent<FUILabel>().setText(cfg.num.ToString(), new string[0]);
		Transform awardGrid = trans.Find("AwardSv");
		GameUtils.TransfClearChilds(awardGrid);
		for (int i = 0; i < cfg.awards.Length; i++)
		{
			CommonItem item = base.GetWidgets<CommonItem>(this.ViewInfo.DicGet("CommonItem"), awardGrid, null);
			AwardData awardData = Utils.FormatCfgAward(cfg.awards[i]);
			ItemUtils.LoadAwardItem(item, awardData, new GeneralCommonInfo
			{
				C_IsClick = true,
				C_Scroll = true,
				C_Size = 0.8f,
				C_ShowNum = true
			}, delegate(GameObject go, CommonInfo info)
			{
			});
		}
		awardGrid.GetComponent<UIGrid>().repositionNow = true;
		trans.Find("Getted").gameObject.SetActive(false);
		trans.Find("Btn").gameObject.SetActive(true);
		// Claimed tiers are recorded as num converted to a string.
		if (FetterRoadModel.Inst.GettedStarAward.Contains(cfg.num.ToString()))
		{
			trans.Find("Getted").gameObject.SetActive(true);
			trans.Find("Btn").gameObject.SetActive(false);
		}
		else if (FetterRoadModel.Inst.GettedStarNum < cfg.num)
		{
			trans.Find("Btn").GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Disabled, false);
			trans.Find("Btn").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject args)
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
				{
					Lang.get("FetterRoad_Tips34", new object[0])
				});
			};
		}
		else
		{
			trans.Find("Btn").GetComponent<FUIButton>().SetButtonState(UIButtonColor.State.Normal, false);
			trans.Find("Btn").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject args)
			{
				GameNetBase.getNet<FetterRoadNet>().GetAward(cfg.num, delegate(List<AwardData> awards)
				{
					CommonGetAwardView awardView = base.GetWidgets<CommonGetAwardView>(this.ViewInfo.TransfDic["AwardsShow"], base.transform, null);
					awardView.ShowAwards(awards, delegate
					{
						// Runs only after the reward popup closes. The tier is recorded before
						// SortCfg so it moves to the end of the list.
						this.UI_Sv.cleanAll();
						this.UI_Sv.transform.localPosition = new Vector3(0f, 80f, 0f);
						FetterRoadModel.Inst.GettedStarAward.Add(cfg.num.ToString());
						FetterRoadLevelView fetterRoadLevelView = (FetterRoadLevelView)BaseView.getView<FetterRoadView>().GetShowedWidgets(typeof(FetterRoadLevelView).Name, false);
						if (fetterRoadLevelView != null)
						{
							fetterRoadLevelView.SetAwardRedEnable();
						}
						this.SortCfg();
						this.UI_Sv.reLoad(this.starAwardList.Count);
					});
				});
			};
		}
	}

	/// <summary>
	/// For example, tiers [10, 20, 30] with 20 claimed become [10, 30, 20]. Each group keeps its
	/// relative order.
	/// </summary>
	private void SortCfg()
	{
		List<FetterRoadStarAwardCfg> claimedList = new List<FetterRoadStarAwardCfg>();
		for (int i = 0; i < this.starAwardList.Count; i++)
		{
			if (FetterRoadModel.Inst.GettedStarAward.Contains(this.starAwardList[i].num.ToString()))
			{
				claimedList.Add(this.starAwardList[i]);
				// The decrement keeps i on the element that slid into the removed slot, so that
				// element is not skipped.
				this.starAwardList.RemoveAt(i--);
			}
		}
		this.starAwardList.AddRange(claimedList);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, new GameEventHandler(this.InitItem));
		this.UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(this.UpdateItem));
	}
}
