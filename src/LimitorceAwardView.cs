/*
 * Shows one points-threshold treasure box from the summon event: its required score, its award
 * items, and either a claim button or a received mark. GetData must supply the box and its index
 * in model.integralAwardList before Start runs, because Start renders straight from Data. The
 * arrows step Count through that list and rebuild the grid in place. A claim goes through the
 * network and updates both this box and the model's claimed set.
 */
using System;
using UnityEngine;

public class LimitorceAwardView : BaseViewWidgets
{

	[ViewComponentBind(AbsolutePath = "bg/btn")]
	public FUIButton UI_Btn;
	[ViewComponentBind(AbsolutePath = "bg/ScrollView/Grid")]
	public UIGrid UI_Grid;
	[ViewComponentBind(AbsolutePath = "bg/tittle/Label")]
	public FUILabel UI_Label;
	[ViewComponentBind(AbsolutePath = "bg/Close")]
	public FUIButton UI_Close;
	[ViewComponentBind(AbsolutePath = "bg/received")]
	public UISprite UI_Received;
	[ViewComponentBind(AbsolutePath = "bg/left")]
	public FUIButton UI_left;
	[ViewComponentBind(AbsolutePath = "bg/right")]
	public FUIButton UI_right;
	private LimitorceSummonModel.treasureBox Data;

	private LimitorceSummonView view;
	private LimitorceSummonModel model;
	/// <summary>
	/// Index of Data inside model.integralAwardList; UpDateArrows and both arrow handlers depend on
	/// it matching Data.
	/// </summary>
	private int Count = 0;
	private int maxCard;

	protected override void Start()
	{
		base.Start();
		model = LimitorceSummonModel.Inst;
		maxCard = GameConfig.get<LimitorceSettingCfg>("maxCard").num;
		ShowInfo();
		UI_right.OnClickCallback = OnRight;
		UI_left.OnClickCallback = OnLeft;
	}

	void ShowInfo()
	{
		UI_Close.OnClickCallback = (go) =>
		{
			// The root view is cast to the summon view so that ShowIntegralRaward runs before this
			// popup closes.
			view = (LimitorceSummonView)RootView;
			view.ShowIntegralRaward();
			Close();
		};
		UI_Btn.OnClickCallback = OnBtn;
		ShowAward();
		UpDateArrows();
	}

	void ShowAward()
	{
		UI_Label.setText(Lang.get("Limitorce_awardview_tips1", Data.integral));
		// With no award list only the title is set; the button, mark and grid keep their previous
		// state.
		if (Data.awards != null)
		{
			if (Data.isOpen)
			{
				UI_Received.gameObject.SetActive(true);
				UI_Btn.gameObject.SetActive(false);
			}
			else
			{
				UI_Received.gameObject.SetActive(false);
				UI_Btn.gameObject.SetActive(true);
				// The button stays visible but greyed while points fall short, e.g. 80 points
				// against a 100-point box.
				if (model.mIntegral < Data.integral)
				{
					GameUtils.SetBtnGary(UI_Btn, true, true);
				}
				else
				{
					GameUtils.SetBtnGary(UI_Btn, false);
				}
			}

			for (int i = 0; i < Data.awards.Count; i++)
			{
				var commonItem = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), UI_Grid.transform);
				if (Data.awards[i] != null)
				{
					ItemUtils.LoadAwardItem(commonItem, Data.awards[i], new GeneralCommonInfo
					{
						C_IsClick = true,
						C_Scroll = true,
						C_Size = 0.8f,
					});
				}
			}
			// After filling, the scroll view is reset, the grid repositions, and the panel springs
			// to (0, 20, 0) at strength 8.
			UI_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
			UI_Grid.repositionNow = true;
			SpringPanel.Begin(UI_Grid.transform.parent.gameObject, new UnityEngine.Vector3(0f, 20, 0f), 8);
		}
	}

	void OnBtn(UnityEngine.GameObject go)
	{
		GameNetBase.getNet<LimitorceSummonNet>().ScoreAward(Data.integral.ToString(), (awards) =>
		 {
			 var CommonGetAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("GetAwardView"), transform.parent);
			 CommonGetAwardView.ShowAwards(awards, () =>
			 {
				// Runs once the award popup's callback fires; a tip warns when the card count has
				// reached maxCard.
				GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(num =>
				{
					if (num >= maxCard)
					{
						GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
					}
				});
				GlobalEvent.dispatch(eEventName.ArmyFeastViewRefreshAward);
				UI_Received.gameObject.SetActive(true);
				UI_Btn.gameObject.SetActive(false);
				// The threshold string is recorded once in the claimed set, and isOpen is set so
				// that returning to this box with the arrows shows the received mark.
				if (!model.alreadyAwardBox.Contains(Data.integral.ToString()))
				{
					model.alreadyAwardBox.Add(Data.integral.ToString());
				}
				Data.isOpen = true;
			 });
		 });
	}

	public void GetData(LimitorceSummonModel.treasureBox data,int count)
	{
		Data = data;
		Count = count;
	}

	void OnLeft(GameObject go)
	{
		// At the first box nothing changes; e.g. Count 2 shows entry 1 and becomes 1, after the
		// old widgets are destroyed last-to-first.
		if (Count - 1 >= 0)
		{
			Data = model.integralAwardList[Count - 1];
			Count -= 1;
			for (int i = UI_Grid.transform.childCount; i > 0; i--)
			{
				UnityEngine.Object.Destroy(UI_Grid.transform.GetChild(i - 1).gameObject);
			}
			ShowAward();
		}
		UpDateArrows();
	}

	void OnRight(GameObject go)
	{
		if (Count + 1 < model.integralAwardList.Count)
		{
			Data = model.integralAwardList[Count + 1];
			Count += 1;
			for (int i = UI_Grid.transform.childCount; i > 0; i--)
			{
				UnityEngine.Object.Destroy(UI_Grid.transform.GetChild(i - 1).gameObject);
			}
			ShowAward();
		}
		UpDateArrows();
	}

	void UpDateArrows()
	{
		// With a three-entry list, index 0 hides left, 2 hides right and 1 shows both; a one-entry
		// list hides both.
		if (Count == 0)
		{
			UI_left.gameObject.SetActive(false);
			UI_right.gameObject.SetActive(Count < model.integralAwardList.Count - 1);
		}
		else if (Count == model.integralAwardList.Count - 1)
		{
			UI_left.gameObject.SetActive(true);
			UI_right.gameObject.SetActive(false);
		}
		else
		{
			UI_left.gameObject.SetActive(true);
			UI_right.gameObject.SetActive(true);
		}
	}
}
