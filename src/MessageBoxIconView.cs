/*
 * Shows a modal message box with a title, body text, up to three buttons and a scrollable grid of
 * reward icons, all driven by the MessageBoxInfo passed as the first show argument. Awake caches
 * the child widgets and the panel's starting depth. Start wires all three buttons to one click
 * handler and then fills the view through OnUpdateData. OnUpdateData applies depth, text,
 * positions and button layout, then hands off to ShowAwardsItem to rebuild the reward grid. A
 * click maps the pressed button back to an index into the button label list and passes it to the
 * info's callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBoxIconView : BaseView
{
	private UILabel UI_Title;

	private UILabel UI_Content;

	private FUIButton[] UI_Btns;

	private UIGrid UI_Grid;

	private UIScrollView UI_Sv;

	/// <summary>
	/// Panel depth used when maxDepth is off; it starts as the prefab's depth read in Awake and is
	/// overwritten for good by any positive Info.DefaultDepth.
	/// </summary>
	private int defaultDepth = 0;

	public MessageBoxInfo Info;

	private GameObject m_mask;

	/// <summary>
	/// Template handed to GetWidgets once for each reward cell.
	/// </summary>
	private Transform mCommonItemTemp;

	/// <summary>
	/// Per-reward cell template, cloned under the grid once for every award.
	/// </summary>
	private Transform mItemTemp;

	protected override void Awake()
	{
		base.Awake();
		m_mask = base.transform.Find("Mask").gameObject;
		// The mask starts shown and is hidden again by the first button click.
		m_mask.SetActive(value: true);
		// Buttons are found by the names Btn0 to Btn2, and onClickBtn parses the digit back out of
		// the GameObject name, so these names must keep that form.
		UI_Btns = new FUIButton[3];
		for (int i = 0; i < 3; i++)
		{
			UI_Btns[i] = base.transform.Find("Content/Btn" + i).GetComponent<FUIButton>();
		}
		UI_Title = base.transform.Find("Content/TitleLabel").GetComponent<UILabel>();
		UI_Content = base.transform.Find("Content/Content").GetComponent<UILabel>();
		UI_Sv = Utils.FindObj<UIScrollView>(base.transform, "Content/Scroll View");
		UI_Grid = Utils.FindObj<UIGrid>(base.transform, "Content/Scroll View/Grid");
		mCommonItemTemp = base.ViewInfo.TransfDic["Item"];
		mItemTemp = base.transform.Find("Content/ItemTemp");
		defaultDepth = base.GetComponent<UIPanel>().depth;
	}

	protected override void Start()
	{
		base.Start();
		// All three buttons share one handler, which tells them apart only by GameObject name.
		UI_Btns[0].OnClickCallback = onClickBtn;
		UI_Btns[1].OnClickCallback = onClickBtn;
		UI_Btns[2].OnClickCallback = onClickBtn;
		// Runs after Awake, so UI_Title is already set and OnUpdateData does not return early
		// here.
		OnUpdateData();
		GuideDoSomething();
	}

	private void GuideDoSomething()
	{
		if (GuideModel.inst != null)
		{
			GuideModel.inst.OnModulesLoadComplete(GuideEnum.MsgBoxIconView, -1);
		}
	}

	private void onClickBtn(GameObject go)
	{
		m_mask.SetActive(value: false);
		MessageBoxInfo messageBoxInfo = (MessageBoxInfo)base.ShowArgs[0];
		// Example: with btns "A|B" only Btn1 and Btn2 are shown; clicking Btn1 parses 1, Btn0 is
		// inactive so the index drops to 0, the position of "A" in the label list. With one or
		// three labels Btn0 is active and the digit is used as is.
		int btnIndex = int.Parse(go.name.Replace("Btn", ""));
		if (!UI_Btns[0].gameObject.activeSelf)
		{
			btnIndex--;
		}
		// A callbackRt that returns false keeps the box open and skips callback; the mask has
		// already been hidden by this point.
		if (messageBoxInfo.callbackRt != null && !messageBoxInfo.callbackRt(btnIndex, messageBoxInfo.args))
		{
			return;
		}
		// callback is invoked only after Close has been called.
		Close();
		if (messageBoxInfo.callback != null)
		{
			messageBoxInfo.callback(btnIndex, messageBoxInfo.args);
		}
	}

	public void OnUpdateData()
	{
		// Info is refreshed before the null check, so a call made before Awake still records the
		// info but touches no widgets.
		Info = (MessageBoxInfo)base.ShowArgs[0];
		if (UI_Title == null)
		{
			return;
		}
		// maxDepth takes priority over DefaultDepth; otherwise a positive DefaultDepth is stored
		// in defaultDepth, so later calls without one keep that depth rather than the prefab's.
		if (Info.maxDepth)
		{
			base.GetComponent<UIPanel>().depth = 655350;
		}
		else
		{
			if (Info.DefaultDepth > 0)
			{
				defaultDepth = Info.DefaultDepth;
			}
			base.GetComponent<UIPanel>().depth = defaultDepth;
		}
		// Colors are only ever set to white here and never restored, so a white title stays white
		// on later updates with the flag off.
		if (Info.tittleIsChangeColor)
		{
			UI_Title.color = Color.white;
		}
		UI_Title.text = Info.title;
		// The position array is read at indices 0 to 2 and applied only when the title text is
		// non-empty.
		if (!string.IsNullOrEmpty(Info.title) && Info.PositionForTittle != null)
		{
			UI_Title.transform.localPosition = new Vector3(Info.PositionForTittle[0], Info.PositionForTittle[1], Info.PositionForTittle[2]);
		}
		if (Info.contentIsChangeColor)
		{
			UI_Content.color = Color.white;
		}
		UI_Content.text = Info.content;
		if (!string.IsNullOrEmpty(Info.content) && Info.PositionForContent != null)
		{
			UI_Content.transform.localPosition = new Vector3(Info.PositionForContent[0], Info.PositionForContent[1], Info.PositionForContent[2]);
		}
		// A null btns yields no labels and hides every button; an empty string splits into one
		// empty label and shows Btn0. Four or more labels hide all three buttons and set no text.
		string[] btnLabels = ((Info.btns == null) ? new string[0] : Info.btns.Split('|'));
		// Btn0 is shown for one or three labels, Btn1 and Btn2 for two or three.
		UI_Btns[0].gameObject.SetActive(btnLabels != null && (btnLabels.Length == 1 || btnLabels.Length == 3));
		UI_Btns[1].gameObject.SetActive(btnLabels != null && (btnLabels.Length == 2 || btnLabels.Length == 3));
		UI_Btns[2].gameObject.SetActive(btnLabels != null && (btnLabels.Length == 2 || btnLabels.Length == 3));
		// Tags are only assigned here, never cleared when tag is empty.
		if (!string.IsNullOrEmpty(Info.tag))
		{
			UI_Btns[0].gameObject.tag = Info.tag;
			UI_Btns[1].gameObject.tag = Info.tag;
			UI_Btns[2].gameObject.tag = Info.tag;
		}
		// Z is written on every call, so a zPos from an earlier call does not carry over.
		if (Info.zPos != 0)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, Info.zPos);
		}
		else
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 0f);
		}
		// Label order follows the visible buttons: with two labels the first goes to Btn1 and the
		// second to Btn2, matching the index correction in onClickBtn.
		if (btnLabels.Length == 1)
		{
			UI_Btns[0].UI_Label.text = btnLabels[0];
		}
		else if (btnLabels.Length == 2)
		{
			UI_Btns[1].UI_Label.text = btnLabels[0];
			UI_Btns[2].UI_Label.text = btnLabels[1];
		}
		else if (btnLabels.Length == 3)
		{
			UI_Btns[0].UI_Label.text = btnLabels[0];
			UI_Btns[1].UI_Label.text = btnLabels[1];
			UI_Btns[2].UI_Label.text = btnLabels[2];
		}
		ShowAwardsItem();
	}

	private void ShowAwardsItem()
	{
		// Old cells are removed first so repeated OnUpdateData calls don't stack rewards; a
		// NeedItems that is null or not a List<AwardData> leaves the grid empty.
		Utils.clearChild(UI_Grid.transform);
		if (!(Info.NeedItems is List<AwardData>))
		{
			return;
		}
		List<AwardData> awards = (List<AwardData>)Info.NeedItems;
		for (int i = 0; i < awards.Count; i++)
		{
			GameObject itemGo = NGUITools.AddChild(UI_Grid.gameObject, mItemTemp.gameObject);
			// The clone is activated explicitly so it shows whatever the template's own active
			// state.
			itemGo.SetActive(value: true);
			Transform parent = itemGo.transform.Find("Icon");
			UILabel numLabel = Utils.FindObj<UILabel>(itemGo.transform, "Num");
			AwardData awardData = awards[i];
			Def.GoodsResType resType = Def.GoodsResType.None;
			// The shared item numLabel is placed inside the copy's "Icon" child. The "Num" label in
			// the same copy shows the amount.
			CommonItem item = GetWidgets<CommonItem>(mCommonItemTemp, parent);
			// Stays 0 for hero rewards and for the listed unhandled types, so those cells read
			// "X0"; the unhandled types also leave the icon uninitialized.
			int amount = 0;
			switch (awardData.mAwardType)
			{
			case AwardType.role_exp:
				resType = Def.GoodsResType.exp;
				// Each resource reward builds a CommonResourceInfo from its mapped GoodsResType;
				// the cases differ only in the type and in the field the amount comes from.
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.mRoleInfo.exp.ToInt();
				break;
			case AwardType.role_money:
				resType = Def.GoodsResType.money;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_gold;
				break;
			case AwardType.rmb:
				resType = Def.GoodsResType.rmb;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_money;
				break;
			case AwardType.guard_money:
				resType = Def.GoodsResType.coinAthena;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_guard_money;
				break;
			case AwardType.arena_money:
				resType = Def.GoodsResType.coinArena;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_arena_money;
				break;
			case AwardType.army_money:
				resType = Def.GoodsResType.coinSociaty;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_armyMoney;
				break;
			case AwardType.nebula:
				resType = Def.GoodsResType.starSoul;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.mRoleInfo.starSoul;
				break;
			case AwardType.securities:
				resType = Def.GoodsResType.Ticket;
				item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, true, 1)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_ticket;
				break;
			case AwardType.prop:
				// Item and stone rewards are built from their base data and take the amount from
				// the stack count.
				item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.mItemData.baseData, 0, "", false)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.mItemData.count;
				break;
			case AwardType.stone:
				item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.m_stoneInfo.baseData, 0, "", false)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				amount = awardData.m_stoneInfo.count;
				break;
			case AwardType.hero:
				item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(awardData.m_heroModelInfo.baseData)
				{
					C_IsClick = true,
					C_Scroll = true
				});
				break;
			case AwardType.role_vipexp:
			case AwardType.hero_exp:
			case AwardType.cash_rmb:
			case AwardType.give_rmb:
			case AwardType.integral:
			case AwardType.guard_star:
			case AwardType.single_cross_money:
			case AwardType.force_card:
				break;
			}
			numLabel.text = "X" + amount;
		}
		// The grid is flagged for relayout and the scroll view is snapped back to its start so the
		// rebuilt cells line up.
		UI_Grid.repositionNow = true;
		UI_Sv.ResetPosition();
	}
}
