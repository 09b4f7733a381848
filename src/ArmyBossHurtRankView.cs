/*
 * Shows the boss damage ranking in a recycled scroll list. RefresView fills the widgets through
 * InitData, then stores the parent info view. InitData takes the rank rows from the boss info,
 * finds the current user's position, shows their own damage, wires the close button and hands the
 * row count to the scroll view. The scroll view then calls back per visible slot:
 * InitFUIScrollView creates a row and UpdateFUIScrollView refills a reused one. Both go through
 * LoginInfo and SetRankIcon. Closing clears the parent's refresh lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ArmyBossHurtRankView : BaseViewWidgets
{
	[ViewComponentBind(ParentPath = "Content/")]
	public FUIButton UI_Close;
	[ViewComponentBind(ParentPath = "Content/")]
	public FUILabel UI_RankLab;
	[ViewComponentBind(AbsolutePath = "Content/MyHurt")]
	public FUILabel UI_MyHurt;
	[ViewComponentBind(ParentPath = "Content/")]
	public FUIScrollView UI_Sv;
	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_Item;


	/// <summary>
	/// Rank rows shared by InitData and the scroll callbacks. List order is used as rank order, so
	/// index 0 gets the gold medal.
	/// </summary>
	private List<RankData> data;
	/// <summary>
	/// Assigned by RefresView after InitData runs. The close callback reads this field only when
	/// clicked, so it still sees the later assignment.
	/// </summary>
	private ArmySummonBossInfoView rootView;
    protected override void Awake()
	{
		base.Awake();
	}

    protected override void Start()
	{
		base.Start();
	}

    #region  FUIScrollView初始化刷新
    /// <summary>
    /// Runs for a slot that has no node yet. It clones UI_Item under the scroll view, records the
    /// clone in nodeList at args[0] and fills it from data.
    /// </summary>
    void InitFUIScrollView(params object[] args)
	{
		int index = (int)args[0];
		GameObject go = GameUtils.AddChild(UI_Item, UI_Sv.transform);
		go.SetActive(true);
		UI_Sv.nodeList[index] = go;
		LoginInfo(go.transform, data[index], index);
	}

    /// <summary>
    /// Runs when the scroll view reuses the node in args[1] for index args[0], so only the row's
    /// contents are rewritten.
    /// </summary>
    void UpdateFUIScrollView(params object[] args)
	{
		int index = (int)args[0];
		var go = (GameObject)args[1];
		LoginInfo(go.transform, data[index], index);
	}
    #endregion
    void LoginInfo(Transform trans, RankData data, int index)
	{
		var rankIcon = trans.Find("RankIcon").gameObject;
		var rank = trans.Find("rank").gameObject;
		SetRankIcon(rankIcon, rank, index);
		trans.Find("Name").GetComponent<FUILabel>().text = data.userName;
		trans.Find("Num").GetComponent<FUILabel>().setText(Lang.get("Army_Boss_SumHurt"));
		trans.Find("Hurt").GetComponent<FUILabel>().setText(data.hurt.ToString());
		var head = trans.Find("Head");
		CommonUserHead userHead = null;
		// Rows are recycled, so a head widget already under Head is reused. A new one is created
		// only when Head is empty, which keeps heads from stacking on every rebind.
		if (head.childCount > 0)
		{
			userHead = head.GetComponentInChildren<CommonUserHead>();
		}
		else
		{
			userHead = GetWidgets<CommonUserHead>(ViewInfo.DicGet("Head"), head);
		}
		userHead.ShowUserHead(new UserInfo(data.userIcon)
		{
			C_lv = data.userLv,
			C_IsClick = true,
			C_Scroll = true,
			C_icon = GameUtils.GetUserIcon(data.userIcon.ToString())
		});
	}

	/// <summary>
	/// Indexes 0 to 2 show a medal sprite with its digit and hide the plain label. From index 3 on,
	/// the label shows index + 1, so index 7 shows "8".
	/// </summary>
	private void SetRankIcon(GameObject go, GameObject lab, int index)
	{
		if (index >= 3)
		{
			go.SetActive(false);
			lab.SetActive(true);
			lab.GetComponent<FUILabel>().text = (index + 1).ToString();
		}
		else
		{
			lab.SetActive(false);
			go.SetActive(true);
			switch (index)
			{
				case 0:
					go.GetComponent<UISprite>().spriteName = "medal_gold";
					go.transform.Find("lab").GetComponent<FUILabel>().text = "1";
					break;
				case 1:
					go.GetComponent<UISprite>().spriteName = "medal_silver";
					go.transform.Find("lab").GetComponent<FUILabel>().text = "2";
					break;
				case 2:
					go.GetComponent<UISprite>().spriteName = "medal_bronze";
					go.transform.Find("lab").GetComponent<FUILabel>().text = "3";
					break;
				default:
					go.SetActive(false);
					break;
			}
		}
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		UI_Sv.RemoveEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
		UI_Sv.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
	}

	public void InitData(ArmySummonBossInfo bossInfo)
	{
		data = bossInfo.currentHurtInfo.m_RankData;
		// Fallback text for a user who is not in the list. The bracketed hex codes are NGUI colour
		// tags, each closed by [-].
		UI_RankLab.text = "[5f330d]" + Lang.get("rank_MyRank") + "[-][a2642e]" + Lang.get("ArmyTrial_LevelTrial_Tips22") + "[-]";
		// The first row whose userId matches the current user gives the rank as i + 1. For
		// example, i = 4 shows rank 5.
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].userId == UserInfoModel.inst.Uid)
			{
				UI_RankLab.text = "[5f330d]" + Lang.get("ArmyTrial_LevelTrial_Tips21") + " [-][a2642e]" + (i + 1) + "[-]";
				break;
			}
		}
		UI_MyHurt.setText(Lang.get("HadesInvasion_rank_hit", Utils.UnitChange((long)bossInfo.currentHurtInfo.m_MyHurt, 7)));
		UI_Close.OnClickCallback = (go) =>
		{
			// Clearing the parent's lock lets its periodic server refresh run again.
			rootView.isLockRefresh = false;
			Close();
		};
		UI_Sv.reLoad(data.Count);
		UI_Sv.AddEvent(eFUIScrollViewEvent.Init, InitFUIScrollView);
		UI_Sv.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFUIScrollView);
	}

	public void RefresView(ArmySummonBossInfo bossInfo, ArmySummonBossInfoView rootView)
	{
		InitData(bossInfo);
		this.rootView = rootView;
	}

}
