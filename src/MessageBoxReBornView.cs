/*
 * Shows a modal rebirth message box with a title, body text, an extra tip label, up to three
 * buttons and a grid of reward icons, all read from the MessageBoxInfo passed as the first show
 * argument. Awake caches the widgets and the panel's starting depth and sets the close hook. Start
 * wires the buttons to one click handler and fills the view through OnUpdateData, which sets
 * depth, text, positions and button layout and then rebuilds the reward grid in ShowAwardsItem. A
 * click turns the pressed button into an index into the button label list and passes it to the
 * info's callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBoxReBornView : BaseView
{
	private UILabel UI_Title;

	private UILabel UI_Content;

	private FUIButton[] UI_Btns;

	private UIGrid UI_Grid;

	private UIScrollView UI_Sv;

	private UILabel UI_BornType;

	/// <summary>
	/// Panel depth used when maxDepth is off; starts as the prefab's depth and is overwritten for
	/// good by any positive Info.DefaultDepth.
	/// </summary>
	private int defaultDepth = 0;

	public MessageBoxInfo Info;

	private GameObject m_mask;

	/// <summary>
	/// Template handed to GetWidgets for each reward cell's icon.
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
		// The mask starts shown and is hidden by the first button click.
		m_mask.SetActive(value: true);
		// onClickBtn parses the digit out of the names Btn0 to Btn2 found here, so the names must
		// keep that form.
		UI_Btns = new FUIButton[3];
		for (int i = 0; i < 3; i++)
		{
			UI_Btns[i] = base.transform.Find("Content/Btn" + i).GetComponent<FUIButton>();
		}
		UI_Title = base.transform.Find("Content/TitleLabel").GetComponent<UILabel>();
		UI_Content = base.transform.Find("Content/Content").GetComponent<UILabel>();
		UI_BornType = base.transform.Find("Content/ReBornType").GetComponent<UILabel>();
		UI_Sv = Utils.FindObj<UIScrollView>(base.transform, "Content/Scroll View");
		UI_Grid = Utils.FindObj<UIGrid>(base.transform, "Content/Scroll View/Grid");
		mCommonItemTemp = base.ViewInfo.TransfDic["Item"];
		mItemTemp = base.transform.Find("Content/ItemTemp");
		defaultDepth = base.GetComponent<UIPanel>().depth;
		// The close hook is set to call Close directly.
		CloseCallBack = delegate
		{
			Close();
		};
	}

	protected override void Start()
	{
		base.Start();
		UI_Btns[0].OnClickCallback = onClickBtn;
		UI_Btns[1].OnClickCallback = onClickBtn;
		UI_Btns[2].OnClickCallback = onClickBtn;
		// Awake has run by now, so UI_Title is set and OnUpdateData does not stop early.
		OnUpdateData();
		GuideDoSomething();
	}

	private void GuideDoSomething()
	{
		if (GuideModel.inst != null)
		{
			// Reports to the guide with the same MsgBoxIconView key as the icon message box.
			GuideModel.inst.OnModulesLoadComplete(GuideEnum.MsgBoxIconView, -1);
		}
	}

	private void onClickBtn(GameObject go)
	{
		m_mask.SetActive(value: false);
		MessageBoxInfo messageBoxInfo = (MessageBoxInfo)base.ShowArgs[0];
		// Example: with btns "A|B" only Btn1 and Btn2 show; clicking Btn2 parses 2, Btn0 is
		// inactive so the index becomes 1, the position of "B" in the label list.
		int btnIndex = int.Parse(go.name.Replace("Btn", ""));
		if (!UI_Btns[0].gameObject.activeSelf)
		{
			btnIndex--;
		}
		// A callbackRt that returns false keeps the box open and skips callback, though the mask
		// is already hidden.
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
		// Info is stored before the null check, so a call before Awake records the info but
		// updates no widgets.
		Info = (MessageBoxInfo)base.ShowArgs[0];
		if (UI_Title == null)
		{
			return;
		}
		// maxDepth wins; otherwise a positive DefaultDepth replaces defaultDepth, and later calls
		// without one keep that value rather than the prefab's depth.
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
		// Colors are only switched to white, never back, so the change persists across later
		// updates.
		if (Info.tittleIsChangeColor)
		{
			UI_Title.color = Color.white;
		}
		UI_Title.text = Info.title;
		// The position array is read at indices 0 to 2 and used only when the title is non-empty.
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
		// An empty or null tip leaves the label's earlier text in place.
		if (!string.IsNullOrEmpty(Info.tip))
		{
			UI_BornType.text = Info.tip;
		}
		// A null btns hides every button; an empty string gives one empty label on Btn0; four or
		// more labels hide all three and set no text.
		string[] btnNames = ((Info.btns == null) ? new string[0] : Info.btns.Split('|'));
		UI_Btns[0].gameObject.SetActive(btnNames != null && (btnNames.Length == 1 || btnNames.Length == 3));
		UI_Btns[1].gameObject.SetActive(btnNames != null && (btnNames.Length == 2 || btnNames.Length == 3));
		UI_Btns[2].gameObject.SetActive(btnNames != null && (btnNames.Length == 2 || btnNames.Length == 3));
		// Tags are only assigned here, never cleared when tag is empty.
		if (!string.IsNullOrEmpty(Info.tag))
		{
			UI_Btns[0].gameObject.tag = Info.tag;
			UI_Btns[1].gameObject.tag = Info.tag;
			UI_Btns[2].gameObject.tag = Info.tag;
		}
		// Z is set on every call, so an earlier zPos does not carry over.
		if (Info.zPos != 0)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, Info.zPos);
		}
		else
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 0f);
		}
		// Two labels go to Btn1 and Btn2 in order, matching the index shift in onClickBtn.
		if (btnNames.Length == 1)
		{
			UI_Btns[0].UI_Label.text = btnNames[0];
		}
		else if (btnNames.Length == 2)
		{
			UI_Btns[1].UI_Label.text = btnNames[0];
			UI_Btns[2].UI_Label.text = btnNames[1];
		}
		else if (btnNames.Length == 3)
		{
			UI_Btns[0].UI_Label.text = btnNames[0];
			UI_Btns[1].UI_Label.text = btnNames[1];
			UI_Btns[2].UI_Label.text = btnNames[2];
		}
		ShowAwardsItem();
	}

	private void ShowAwardsItem()
	{
		// Clearing first stops repeated updates from stacking cells; NeedItems that is null or not
		// a List<AwardData> leaves the grid empty.
		Utils.clearChild(UI_Grid.transform);
		if (!(Info.NeedItems is List<AwardData>))
		{
			return;
		}
		List<AwardData> needItems = (List<AwardData>)Info.NeedItems;
		for (int i = 0; i < needItems.Count; i++)
		{
			GameObject cell = NGUITools.AddChild(UI_Grid.gameObject, mItemTemp.gameObject);
			// The clone is activated explicitly so it shows whatever the template's own active
			// state.
			cell.SetActive(value: true);
			Transform iconTrans = cell.transform.Find("Icon");
			UILabel numLabel = Utils.FindObj<UILabel>(cell.transform, "Num");
			AwardData awardData = needItems[i];
			Def.GoodsResType resType = Def.GoodsResType.None;
			CommonItem commonItem = GetWidgets<CommonItem>(mCommonItemTemp, iconTrans);
			// Stays 0 for hero rewards and the listed unhandled types, so those cells read "X0";
			// the unhandled types also leave the icon uninitialized.
			int count = 0;
			switch (awardData.mAwardType)
			{
			case AwardType.role_exp:
				resType = Def.GoodsResType.exp;
				// Rebirth cells pass false where the icon box passes true, leave out C_IsClick and
				// scale icons to 0.6.
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.mRoleInfo.exp.ToInt();
				break;
			case AwardType.role_money:
				resType = Def.GoodsResType.money;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_gold;
				break;
			case AwardType.rmb:
				resType = Def.GoodsResType.rmb;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_money;
				break;
			case AwardType.guard_money:
				resType = Def.GoodsResType.coinAthena;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_guard_money;
				break;
			case AwardType.arena_money:
				resType = Def.GoodsResType.coinArena;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_arena_money;
				break;
			case AwardType.army_money:
				resType = Def.GoodsResType.coinSociaty;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_armyMoney;
				break;
			case AwardType.nebula:
				resType = Def.GoodsResType.starSoul;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.mRoleInfo.starSoul;
				break;
			case AwardType.securities:
				resType = Def.GoodsResType.Ticket;
				commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 0, false, 1)
				{
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_ticket;
				break;
			case AwardType.prop:
				// Item, stone and hero icons also turn off C_ShowBack; item and stone amounts come
				// from the stack count.
				commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.mItemData.baseData, 0, false)
				{
					C_Scroll = true,
					C_ShowBack = false,
					C_Size = 0.6f
				});
				count = awardData.mItemData.count;
				break;
			case AwardType.stone:
				commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.m_stoneInfo.baseData, 0, false)
				{
					C_ShowBack = false,
					C_Scroll = true,
					C_Size = 0.6f
				});
				count = awardData.m_stoneInfo.count;
				break;
			case AwardType.hero:
				commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(awardData.m_heroModelInfo.baseData)
				{
					C_Scroll = true,
					C_ShowBack = false,
					C_Size = 0.6f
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
			numLabel.text = "X" + count;
		}
		// Unlike the icon message box, the scroll view position is not reset after the relayout.
		UI_Grid.repositionNow = true;
	}
}
