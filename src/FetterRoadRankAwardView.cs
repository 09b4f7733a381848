/*
 * A popup with four toggles that switch one recycled scroll list between two rank lists and two
 * reward tables for the current main level. Awake splits the rank-reward config for that level by
 * type. InitData must then supply the rank data, hook the scroll view's row events and select
 * toggle "0". curChooseBtn holds the selected toggle's name, and InitItem and UpdateItem read it
 * to choose their list. When the bottom countdown ends, the rank data is fetched again and the
 * current tab is redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FetterRoadRankAwardView : BaseViewWidgets
{
	[ViewComponentBind(ParentPath = "Content/")]
	public FUIButton UI_Close;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUIScrollView UI_Sv;

	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_AwardItem;

	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_RankItem;

	[ViewComponentBind(ParentPath = "Content/Title/")]
	public FUILabel UI_TitleLab;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUILabel UI_TopL;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUILabel UI_TopR;

	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_BottomLab;

	[ViewComponentBind(ParentPath = "Content/")]
	public FUILabel UI_BottomLab1;

	[ViewComponentBind(ParentPath = "Content/RightBtn/")]
	public UIToggle UI_0;

	[ViewComponentBind(ParentPath = "Content/RightBtn/")]
	public UIToggle UI_1;

	[ViewComponentBind(ParentPath = "Content/RightBtn/")]
	public UIToggle UI_2;

	[ViewComponentBind(ParentPath = "Content/RightBtn/")]
	public UIToggle UI_3;

	/// <summary>
	/// Type 1 entries whose panel equals the current main level id; tab "2" shows them.
	/// </summary>
	private List<FetterRoadRankAwardCfg> B_AwardCfg;

	/// <summary>
	/// Type 2 entries for the same level; tab "3" shows them.
	/// </summary>
	private List<FetterRoadRankAwardCfg> Q_AwardCfg;

	/// <summary>
	/// Tab "0" shows these rows. The list may be replaced by CloseShow after a refresh.
	/// </summary>
	private List<RankData> B_RankData;

	private List<RankData> Q_RankData;

	/// <summary>
	/// Indexes 0 and 1 fill the top labels on tabs "0" and "2"; indexes 2 and 3 fill them on tabs
	/// "1" and "3".
	/// </summary>
	private float[] otherData;

	/// <summary>
	/// Name of the selected toggle. CloseShow empties it so ChangeRightBtn redraws the same tab.
	/// </summary>
	private string curChooseBtn;

	/// <summary>
	/// Added to the bottom label on first use, then reused for later countdowns.
	/// </summary>
	private MissYarnRestTime mOver;

	protected override void Awake()
	{
		base.Awake();
		// Entries whose type is neither 1 nor 2 are dropped.
		string mainLevelId = FetterRoadModel.Inst.AllMainLevelCfg[FetterRoadModel.Inst.CurMainLevelIndex].id;
		Dictionary<string, ConfigData> config = Config.getConfig<FetterRoadRankAwardCfg>();
		this.B_AwardCfg = new List<FetterRoadRankAwardCfg>();
		this.Q_AwardCfg = new List<FetterRoadRankAwardCfg>();
		foreach (FetterRoadRankAwardCfg awardCfg in config.Values)
		{
			if (mainLevelId == awardCfg.panel)
			{
				if (awardCfg.type == 1)
				{
					this.B_AwardCfg.Add(awardCfg);
				}
				else if (awardCfg.type == 2)
				{
					this.Q_AwardCfg.Add(awardCfg);
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		this.UI_Close.OnClickCallback = delegate(GameObject go)
		{
			this.Close();
		};
		// Each toggle passes its own name. ChangeRightBtn returns early when the name equals the
		// current tab, so a repeated call does not reload the list.
		EventDelegate.Add(this.UI_0.onChange, delegate
		{
			this.ChangeRightBtn(this.UI_0.name);
		});
		EventDelegate.Add(this.UI_1.onChange, delegate
		{
			this.ChangeRightBtn(this.UI_1.name);
		});
		EventDelegate.Add(this.UI_2.onChange, delegate
		{
			this.ChangeRightBtn(this.UI_2.name);
		});
		EventDelegate.Add(this.UI_3.onChange, delegate
		{
			this.ChangeRightBtn(this.UI_3.name);
		});
	}

	/// <summary>
	/// The scroll view calls this to refill a recycled row. args[0] is the index and args[1] the
	/// row. Any name other than "0", "1" or "2" falls through to the type 2 reward list.
	/// </summary>
	private void UpdateItem(params object[] args)
	{
		int index = (int)args[0];
		GameObject row = (GameObject)args[1];
		if (this.curChooseBtn.Equals("0") || this.curChooseBtn.Equals("1"))
		{
			if (this.curChooseBtn.Equals("0"))
			{
				this.SetRankInfo(row.transform, this.B_RankData[index], index);
			}
			else
			{
				this.SetRankInfo(row.transform, this.Q_RankData[index], index);
			}
		}
		else if (this.curChooseBtn.Equals("2"))
		{
			this.SetAwardInfo(row.transform, this.B_AwardCfg[index]);
		}
		else
		{
			this.SetAwardInfo(row.transform, this.Q_AwardCfg[index]);
		}
	}

	/// <summary>
	/// Builds a new row from the rank or reward template and stores it in nodeList at its index so
	/// the scroll view can reuse it later.
	/// </summary>
	private void InitItem(params object[] args)
	{
		int index = (int)args[0];
		if (this.curChooseBtn.Equals("0") || this.curChooseBtn.Equals("1"))
		{
			GameObject row = GameUtils.AddChild(this.UI_RankItem, this.UI_Sv.transform);
			row.SetActive(true);
			this.UI_Sv.nodeList[index] = row;
			if (this.curChooseBtn.Equals("0"))
			{
				this.SetRankInfo(row.transform, this.B_RankData[index], index);
			}
			else
			{
				this.SetRankInfo(row.transform, this.Q_RankData[index], index);
			}
		}
		else
		{
			GameObject row = GameUtils.AddChild(this.UI_AwardItem, this.UI_Sv.transform);
			row.SetActive(true);
			this.UI_Sv.nodeList[index] = row;
			if (this.curChooseBtn.Equals("2"))
			{
				this.SetAwardInfo(row.transform, this.B_AwardCfg[index]);
			}
			else
			{
				this.SetAwardInfo(row.transform, this.Q_AwardCfg[index]);
			}
		}
	}

	private void ChangeRightBtn(string name)
	{
		if (this.curChooseBtn == name)
		{
			return;
		}
		// Old rows are cleared and the list is moved back to y 112 before the new tab loads.
		this.UI_Sv.cleanAll();
		this.UI_Sv.transform.localPosition = new Vector3(0f, 112f, 0f);
		// Set before reLoad because the row callbacks choose their list by this name.
		this.curChooseBtn = name;
		switch (name)
		{
		case "0":
			// Rank tabs hide UI_BottomLab and show the countdown label; reward tabs do the
			// reverse.
			this.UI_BottomLab.SetActive(false);
			this.UI_BottomLab1.gameObject.SetActive(true);
			this.UI_TitleLab.setText(Lang.get("FetterRoad_Tips32", new object[0]), new string[0]);
			// For example, otherData[0] = 15 gives Tips38 formatted with 15. A value of 0 or below
			// gives Tips39 with no number.
			if (this.otherData[0] > 0f)
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips38", new object[]
				{
					this.otherData[0]
				}), new string[0]);
			}
			else
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips39", new object[0]), new string[0]);
			}
			if (this.otherData[1] > 0f)
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips36", new object[]
				{
					this.otherData[1]
				}), new string[0]);
			}
			else
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips37", new object[0]), new string[0]);
			}
			this.UI_Sv.reLoad(this.B_RankData.Count);
			return;
		case "1":
			this.UI_BottomLab.SetActive(false);
			this.UI_BottomLab1.gameObject.SetActive(true);
			this.UI_TitleLab.setText(Lang.get("FetterRoad_Tips30", new object[0]), new string[0]);
			if (this.otherData[2] > 0f)
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips38", new object[]
				{
					this.otherData[2]
				}), new string[0]);
			}
			else
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips39", new object[0]), new string[0]);
			}
			if (this.otherData[3] > 0f)
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips36", new object[]
				{
					this.otherData[3]
				}), new string[0]);
			}
			else
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips37", new object[0]), new string[0]);
			}
			this.UI_Sv.reLoad(this.Q_RankData.Count);
			return;
		case "2":
			this.UI_BottomLab.SetActive(true);
			this.UI_BottomLab1.gameObject.SetActive(false);
			this.UI_TitleLab.setText(Lang.get("FetterRoad_Tips33", new object[0]), new string[0]);
			if (this.otherData[0] > 0f)
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips38", new object[]
				{
					this.otherData[0]
				}), new string[0]);
			}
			else
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips39", new object[0]), new string[0]);
			}
			if (this.otherData[1] > 0f)
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips36", new object[]
				{
					this.otherData[1]
				}), new string[0]);
			}
			else
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips37", new object[0]), new string[0]);
			}
			this.UI_Sv.reLoad(this.B_AwardCfg.Count);
			return;
		case "3":
			this.UI_BottomLab.SetActive(true);
			this.UI_BottomLab1.gameObject.SetActive(false);
			this.UI_TitleLab.setText(Lang.get("FetterRoad_Tips31", new object[0]), new string[0]);
			if (this.otherData[2] > 0f)
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips38", new object[]
				{
					this.otherData[2]
				}), new string[0]);
			}
			else
			{
				this.UI_TopR.setText(Lang.get("FetterRoad_Tips39", new object[0]), new string[0]);
			}
			if (this.otherData[3] > 0f)
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips36", new object[]
				{
					this.otherData[3]
				}), new string[0]);
			}
			else
			{
				this.UI_TopL.setText(Lang.get("FetterRoad_Tips37", new object[0]), new string[0]);
			}
			this.UI_Sv.reLoad(this.Q_AwardCfg.Count);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Fills one reward row: a rank label (with a medal for ranks 1 to 3), the reward icons, and an
	/// optional title badge.
	/// </summary>
	private void SetAwardInfo(Transform trans, FetterRoadRankAwardCfg cfg)
	{
		GameObject rankLab = trans.Find("Rank").gameObject;
		GameObject rankIcon = trans.Find("RankIcon").gameObject;
		// Rank 5 hides the icon and puts the label at x -305. Ranks 1 to 3 show the gold, silver
		// or bronze medal with the label at -250. A rank of 0 or below also shows the icon but
		// leaves its sprite unchanged.
		if (cfg.rank > 3)
		{
			rankIcon.SetActive(false);
			rankLab.GetComponent<FUILabel>().text = cfg.rankdes;
			rankLab.transform.localPosition = new Vector3(-305f, 0f, 0f);
		}
		else
		{
			rankLab.transform.localPosition = new Vector3(-250f, 0f, 0f);
			rankLab.GetComponent<FUILabel>().text = cfg.rankdes;
			rankIcon.SetActive(true);
			int rank = cfg.rank;
			if (rank != 1)
			{
				if (rank != 2)
				{
					if (rank == 3)
					{
						rankIcon.GetComponent<UISprite>().spriteName = "medal_bronze";
					}
				}
				else
				{
					rankIcon.GetComponent<UISprite>().spriteName = "medal_silver";
				}
			}
			else
			{
				rankIcon.GetComponent<UISprite>().spriteName = "medal_gold";
			}
		}
		Transform awardGrid = trans.Find("AwardSv");
		// Rows are recycled, so the previous row's reward icons must be removed before new ones
		// are added.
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
			}, delegate(GameObject args, CommonInfo info)
			{
			});
		}
		awardGrid.GetComponent<UIGrid>().repositionNow = true;
		GameObject titleBg = trans.Find("titleBg").gameObject;
		// Re-enabled first because a recycled row may have been hidden by an earlier "0" or
		// unknown title.
		trans.Find("Lab").gameObject.SetActive(true);
		// A title of "0", or an id with no TitleConfig, hides both the label and the badge.
		if (cfg.title.Equals("0"))
		{
			trans.Find("Lab").gameObject.SetActive(false);
			titleBg.SetActive(false);
			return;
		}
		TitleConfig titleConfig = GameConfig.get<TitleConfig>(cfg.title);
		if (titleConfig == null)
		{
			trans.Find("Lab").gameObject.SetActive(false);
			titleBg.SetActive(false);
			return;
		}
		titleBg.SetActive(true);
		FUITexture titleBgTex = titleBg.GetComponent<FUITexture>();
		titleBgTex.Set_LoadedAutoPixel = true;
		// The badge background loads "Achievement/" plus the title colour; the inner sprite uses
		// the colour plus "1".
		titleBgTex.load("Achievement/" + titleConfig.color, null, true);
		trans.Find("titleBg/bg").GetComponent<UISprite>().spriteName = titleConfig.color + "1";
		FUITexture titleIcon = trans.Find("titleBg/icon").GetComponent<FUITexture>();
		titleIcon.load(titleConfig.icon, null, true);
		FUILabel titleLab = trans.Find("titleBg/title").GetComponent<FUILabel>();
		titleLab.setText(titleConfig.name, new string[0]);
		GameUtils.SetTitleName(titleConfig.color, titleLab);
		// Holding the badge shows the title tooltip; releasing it hides the tooltip.
		titleBgTex.GetComponent<FUIButton>().onPressCallBack = delegate(GameObject o, bool b)
		{
			if (b)
			{
				ToolTipsManager.Instance.ShowTitleTips(titleBgTex.gameObject, titleConfig);
			}
			else
			{
				ToolTipsManager.Instance.HidTitleTips();
			}
		};
	}

	/// <summary>
	/// The rank shown comes from the row index, not from data.
	/// </summary>
	private void SetRankInfo(Transform trans, RankData data, int index)
	{
		GameObject iconGo = trans.Find("RankIcon").gameObject;
		GameObject lab = trans.Find("rank").gameObject;
		this.SetRankIcon(iconGo, lab, index);
		trans.Find("Name").GetComponent<FUILabel>().setText(data.userName, new string[0]);
		trans.Find("Time").GetComponent<FUILabel>().setText(Lang.get("FetterRoad_Tips40", new object[]
		{
			data.hurt
		}), new string[0]);
		// Tab "0" places name and time lower and blanks the server label. Tab "1" moves them up
		// and shows data.ServerName.
		if (this.curChooseBtn == this.UI_0.name)
		{
			trans.Find("Name").localPosition = new Vector3(20f, 16f, 0f);
			trans.Find("Time").localPosition = new Vector3(20f, -26f, 0f);
			trans.Find("Server").GetComponent<FUILabel>().setText(string.Empty, new string[0]);
		}
		else if (this.curChooseBtn == this.UI_1.name)
		{
			trans.Find("Name").localPosition = new Vector3(20f, 36f, 0f);
			trans.Find("Time").localPosition = new Vector3(20f, 0f, 0f);
			trans.Find("Server").GetComponent<FUILabel>().setText(data.ServerName, new string[0]);
		}
		// Old head widgets are cleared first because rows are reused.
		Transform headRoot = trans.Find("Head");
		GameUtils.TransfClearChilds(headRoot);
		CommonUserHead head = base.GetWidgets<CommonUserHead>(this.ViewInfo.DicGet("Head"), headRoot, null);
		head.ShowUserHead(new UserInfo(data.userIcon)
		{
			C_lv = data.userLv,
			C_IsClick = true,
			C_Scroll = true,
			C_icon = GameUtils.GetUserIcon(data.userIcon.ToString())
		}, null, null);
	}

	/// <summary>
	/// index is zero-based: 0, 1 and 2 get the gold, silver and bronze medals labelled "1" to "3".
	/// Index 7 hides the icon and shows "8" at x -270.
	/// </summary>
	private void SetRankIcon(GameObject go, GameObject lab, int index)
	{
		if (index < 3)
		{
			lab.transform.localPosition = new Vector3(-220f, 0f, 0f);
			go.SetActive(true);
			if (index != 0)
			{
				if (index != 1)
				{
					if (index == 2)
					{
						go.GetComponent<UISprite>().spriteName = "medal_bronze";
						lab.GetComponent<FUILabel>().text = "3";
						return;
					}
				}
				else
				{
					go.GetComponent<UISprite>().spriteName = "medal_silver";
					lab.GetComponent<FUILabel>().text = "2";
					return;
				}
			}
			else
			{
				go.GetComponent<UISprite>().spriteName = "medal_gold";
				lab.GetComponent<FUILabel>().text = "1";
			}
		}
		else
		{
			go.SetActive(false);
			lab.GetComponent<FUILabel>().text = (index + 1).ToString();
			lab.transform.localPosition = new Vector3(-270f, 0f, 0f);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unhooks the two row handlers that InitData added.
		this.UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, new GameEventHandler(this.InitItem));
		this.UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(this.UpdateItem));
	}

	/// <summary>
	/// While the event runs, counts down to endTime. Once past it, the remaining time is measured
	/// against endTime plus the "time" system value, and no countdown is started once that has passed too.
	/// </summary>
	private void SetSurplusTime()
	{
		// For example, endTime 1000, now 1200 and a "time" value of 600 give 1000 + 600 - 1200 =
		// 400 seconds left in the second phase.
		double restTime = (double)FetterRoadModel.Inst.endTime - STime.getNowUnixTime();
		if (restTime <= 0.0)
		{
			restTime = (double)FetterRoadModel.Inst.endTime + GameConfig.get<FetterRoadSystemCfg>("time").content.ToFloat() - STime.getNowUnixTime();
		}
		if (restTime > 0.0)
		{
			if (this.mOver == null)
			{
				this.mOver = this.UI_BottomLab1.gameObject.AddComponent<MissYarnRestTime>();
			}
			// CheckRest takes the remaining seconds, SurplusTimeCallBack to update the label, and
			// CloseShow to run at the end.
			this.mOver.CheckRest(restTime, new CallBack<long>(this.SurplusTimeCallBack), new CallBack(this.CloseShow), 1);
		}
	}

	/// <summary>
	/// Fetches the ranks again and re-runs SetSurplusTime, which can start the second countdown. It
	/// then empties curChooseBtn so ChangeRightBtn does not return early and the same tab is
	/// redrawn with the new data.
	/// </summary>
	private void CloseShow()
	{
		GameNetBase.getNet<FetterRoadNet>().GetRank(delegate(float[] data1, List<RankData> data2, List<RankData> data3)
		{
			this.otherData = data1;
			this.B_RankData = data2;
			this.Q_RankData = data3;
			this.SetSurplusTime();
			string chosenBtn = this.curChooseBtn;
			this.curChooseBtn = string.Empty;
			this.ChangeRightBtn(chosenBtn);
		});
	}

	/// <summary>
	/// For example, time 90061 gives days 90061/3600/24 = 1, hours 25 % 24 = 1 and minutes 1501 %
	/// 60 = 1, so "01", "01", "01". Seconds are dropped.
	/// </summary>
	private void SurplusTimeCallBack(long time)
	{
		this.UI_BottomLab1.text = Lang.get("FetterRoad_Tips51", new object[]
		{
			this.GetFormat(time / 3600L / 24L),
			this.GetFormat(time / 3600L % 24L),
			this.GetFormat(time / 60L % 60L)
		});
	}

	/// <summary>
	/// Pads to at least two digits: 5 becomes "05", and 123 stays "123".
	/// </summary>
	private string GetFormat(long v)
	{
		return string.Format("{0:D2}", v);
	}

	/// <summary>
	/// Entry point after the view opens. The row handlers are hooked before tab "0" is selected so
	/// its reload can build rows.
	/// </summary>
	public void InitData(float[] data1, List<RankData> data2, List<RankData> data3)
	{
		this.otherData = data1;
		this.B_RankData = data2;
		this.Q_RankData = data3;
		this.UI_Sv.AddEvent(eFUIScrollViewEvent.Init, new GameEventHandler(this.InitItem), false, false);
		this.UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(this.UpdateItem), false, false);
		this.ChangeRightBtn(this.UI_0.name);
		this.SetSurplusTime();
	}
}
