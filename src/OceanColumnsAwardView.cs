/*
 * Shows the combo-reward and rank-reward lists of the ocean columns activity as two tabs in one
 * window, reading every figure from the shared OceanColumnsModel. Awake caches the widget tree.
 * Start wires the buttons and scroll callbacks, then InitData fills the labels and opens the combo
 * tab. Each scroll view builds its rows the first time its tab is shown, calling the OnInit and
 * OnUpdate handlers for each row index. Claiming a combo reward goes through the network layer,
 * records the claim in the model, refreshes both red points and rebuilds the combo list so claimed
 * rows move to the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanColumnsAwardView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIButton mClickAwardBtn;
	private GameObject mClickAwardRedPoint;   //连击奖励红点
	private FUILabel mClickAwardNormal;
	private FUILabel mClickAwardSelect;
	private FUIButton mRankAwardBtn;
	private FUILabel mRankAwardNormal;
	private FUILabel mRankAwardSelect;
	private GameObject mClickAwardItem;
	private GameObject mRankAwardItem;
	private FUIScrollView mClickScroll;
	private FUIScrollView mRankScroll;
	private GameObject mClickAwardTipsRoot;
	private GameObject mRankAwardTipsRoot;
	private FUILabel mClickAwardTips;
	private FUILabel mComboLabel;
	private FUILabel mCombo;
	private FUILabel mMyRankLabel;
	private FUILabel mMyRank;
	private FUILabel mMyTimeLabel;
	private FUILabel mMyTime;
	private FUIButton mCloseBtn;

	private OceanColumnsModel mModel;
	private List<OceanColumnsClickAwardData> mClickData = new List<OceanColumnsClickAwardData>();   //连击奖励数据
	private List<OceanColumnsRankAwardData> mRankData = new List<OceanColumnsRankAwardData>();    //排名奖励数据
	private Transform mCommonItem;  //物品模型
	/// <summary>
	/// Tab and panel currently shown; ChangeBtnState reads and replaces both to switch tabs, and a
	/// null tab means nothing is selected yet.
	/// </summary>
	private Transform mLastSelectTab;   //上一个选择的标签
	private GameObject mLaseShowPanel;  //上一个显示的面板

	protected override void Awake()
	{
		base.Awake();
		mContent = transform.Find("Content");
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();

		mClickAwardBtn = mContent.Find("tab/clickAward").GetComponent<FUIButton>();
		mClickAwardRedPoint = mContent.Find("tab/clickAward/redPoint").gameObject;
		mClickAwardNormal = mClickAwardBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();
		mClickAwardSelect = mClickAwardBtn.transform.Find("selectBg/label").GetComponent<FUILabel>();
		mRankAwardBtn = mContent.Find("tab/rankAward").GetComponent<FUIButton>();
		mRankAwardNormal = mRankAwardBtn.transform.Find("normalBg/label").GetComponent<FUILabel>();
		mRankAwardSelect = mRankAwardBtn.transform.Find("selectBg/label").GetComponent<FUILabel>();
		mClickAwardItem = mContent.Find("itemRoot/clickAwardItem").gameObject;
		mRankAwardItem = mContent.Find("itemRoot/rankAwardItem").gameObject;
		mClickScroll = mContent.Find("scrollRoot/clickRoot/scroll").GetComponent<FUIScrollView>();
		mRankScroll = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
		mClickAwardTipsRoot = mContent.Find("tips/clickAwardTip").gameObject;
		mRankAwardTipsRoot = mContent.Find("tips/rankAwardTip").gameObject;
		mClickAwardTips = mClickAwardTipsRoot.transform.Find("tips").GetComponent<FUILabel>();
		mComboLabel = mClickAwardTipsRoot.transform.Find("combo").GetComponent<FUILabel>();
		mCombo = mClickAwardTipsRoot.transform.Find("combo/times").GetComponent<FUILabel>();
		mMyRankLabel = mRankAwardTipsRoot.transform.Find("myRank").GetComponent<FUILabel>();
		mMyRank = mRankAwardTipsRoot.transform.Find("myRank/rank").GetComponent<FUILabel>();
		mMyTimeLabel = mRankAwardTipsRoot.transform.Find("myTime").GetComponent<FUILabel>();
		mMyTime = mRankAwardTipsRoot.transform.Find("myTime/time").GetComponent<FUILabel>();

		// Both lists start hidden; ChangeBtnState turns on only the panel of the chosen tab.
		mClickScroll.gameObject.SetActive(false);
		mRankScroll.gameObject.SetActive(false);

		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

		mModel = OceanColumnsModel.inst;
	}

	protected override void Start()
	{
		base.Start();
		mCloseBtn.OnClickCallback = OnCloseClick;
		mClickAwardBtn.OnClickCallback = OnClickAwardClick;
		mRankAwardBtn.OnClickCallback = OnRankAwardClick;
		mClickScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitClickAward);
		mClickScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateClickAward);
		mRankScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitRankAward);
		mRankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateRankAward);
		mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
		// The model lists are taken here; ClickAwardSort later replaces mClickData with a new
		// sorted list, so the order of the model's own list is left untouched.
		mClickData = mModel.ClickAwardData;
		mRankData = mModel.RankAwardData;
		InitData();
	}

	//! 初始化数据
	private void InitData()
	{
		InitLabel();
		// Opening the combo tab first also triggers the first sort and load of its list.
		OnClickAwardClick(mClickAwardBtn.gameObject);
	}

	//! 初始化lebal
	private void InitLabel()
	{
		mTittle.setText(Lang.get("Ocean_comboAward"));
		mClickAwardNormal.setText(Lang.get("Ocean_comboAward"));
		mClickAwardSelect.setText(Lang.get("Ocean_comboAward"));
		mRankAwardNormal.setText(Lang.get("galaxtRealRankAwardTittle"));
		mRankAwardSelect.setText(Lang.get("galaxtRealRankAwardTittle"));
		mClickAwardTips.setText(Lang.get("Ocean_comboAwardTips"));
		mComboLabel.setText(Lang.get("Ocean_comboAwardTips2"));
		mMyRankLabel.setText(Lang.get("Ocean_rankAwardTips2"));
		mMyTimeLabel.setText(Lang.get("Ocean_myTime1"));
		mCombo.setText(mModel.MyClickTimes.ToString());
		// A rank of 0 is treated as not ranked and shows a text instead of a number.
		if (mModel.MyRank == 0)
			mMyRank.setText(Lang.get("Question_notOnRank"));
		else
		mMyRank.setText(mModel.MyRank.ToString());
		// A best time of 0 is treated as no result yet, so a text is shown instead of a formatted
		// time.
		if (mModel.MyBestTime == 0)
			mMyTime.setText(Lang.get("Ocean_tips1"));
		else
		mMyTime.setText(Utils.SecondFormat(mModel.MyBestTime, Lang.get("Ocean_tips6")));
		SetAwardRedPoint();
	}

	//! 点击连击奖励
	private void OnClickAwardClick(GameObject go)
	{
		// ChangeBtnState returns false when this tab is already selected, so a repeat click does
		// nothing.
		if (!ChangeBtnState(go.transform, mClickScroll.gameObject))
			return;
		mTittle.setText(Lang.get("Ocean_comboAward"));
		// The list is built only while the scroll has no children, that is on the first visit;
		// later tab switches keep the existing rows.
		if (mClickScroll.transform.childCount == 0)
		{
			ClickAwardSort();
			mClickScroll.reLoad(mClickData.Count);
		}
		mClickAwardTipsRoot.SetActive(true);
		mRankAwardTipsRoot.SetActive(false);
	}

	//! 点击排名奖励
	private void OnRankAwardClick(GameObject go)
	{
		if (!ChangeBtnState(go.transform, mRankScroll.gameObject))
			return;
		mTittle.setText(Lang.get("galaxtRealRankAwardTittle"));
		if (mRankScroll.transform.childCount == 0)
		{
			mRankScroll.reLoad(mRankData.Count);
		}
		mClickAwardTipsRoot.SetActive(false);
		mRankAwardTipsRoot.SetActive(true);
	}

	//! 关闭窗口
	private void OnCloseClick(GameObject go)
	{
		Close();
	}

	//! 初始化连击奖励
	private void OnInitClickAward(params object[] args)
	{
		// args[0] is the row index from the scroll view; the new row object is stored in nodeList
		// at that index so the scroll can reuse it later.
		int index = (int)args[0];
		if (index >= mClickData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject val = InitClickItem(mClickData[index], null);
		mClickScroll.nodeList[index] = val;
	}

	//! 刷新连击奖励
	private void OnUpdateClickAward(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mClickData.Count)
		{
			Log.error("item错误");
			return;
		}
		// On update the scroll passes its existing row object in args[1], which InitClickItem
		// refills instead of creating a new one.
		GameObject item = args[1] as GameObject;
		OceanColumnsClickAwardData data = mClickData[index];
		InitClickItem(data, item);
	}

	//! 初始连击item
	private GameObject InitClickItem(OceanColumnsClickAwardData data, GameObject obj)
	{
		//! 初始对象
		if (obj == null) obj = NGUITools.AddChild(mClickScroll.gameObject, mClickAwardItem);
		// With a null obj a new row has just been cloned from mClickAwardItem under the scroll;
		// both new and reused rows are switched on here.
		obj.SetActive(true);
		Transform tran = obj.transform;

		//! 次数
		tran.Find("pointBg/point").GetComponent<FUILabel>().setText(data.times.ToString());
		//! 奖励
		UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();
		InitAward(data.awards, grid);
		//! 按钮状态
		tran.Find("getBtn/label").GetComponent<FUILabel>().setText(Lang.get("Question_getAward"));
		tran.Find("notGet").GetComponent<FUILabel>().setText(Lang.get("Ocean_tips4"));
		FUIButton getBtn = tran.Find("getBtn").GetComponent<FUIButton>();
		// The handler captures this row's data, so the claim request sends its times value; a
		// reused row gets its handler replaced on each refill.
		getBtn.OnClickCallback = (o) =>
			{
				// On a successful claim the callback shows the awards held in OneClickAwardData,
				// records the id as claimed if it is not there yet, updates this view's and the
				// parent view's red points, then clears, re-sorts and reloads the list so the row
				// changes state and position.
				GameNetBase.getNet<OceanColumnsNet>().OnGetAward(mModel.ActivityData.id, data.times, () =>
					{
						CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), mContent);
						getAwardView.ShowAwards(mModel.OneClickAwardData);
						if (!mModel.HadGetClickAward.ContainsKey(data.id))
							mModel.HadGetClickAward.Add(data.id, 1);
						SetAwardRedPoint();
						(RootView as OceanColumnsView).SetAwardRedPoint();
						mClickScroll.cleanAll();
						ClickAwardSort();
						mClickScroll.reLoad(mClickData.Count);
					});
			};
        // Row state is 1 for claimed, 2 for claimable and 3 for not yet reached; with MyClickTimes
        // 50, an unclaimed entry of 20 times gets 2 and one of 100 gets 3.
        if (mModel.HadGetClickAward.ContainsKey(data.id))
			SetClickItemGetState(tran, 1);
		else if (data.times <= mModel.MyClickTimes)
			SetClickItemGetState(tran, 2);
		else
			SetClickItemGetState(tran, 3);
		return obj;
	}

	//! 设置连击item当前状态
	private void SetClickItemGetState(Transform tran, int type)
	{
		// All three state widgets are hidden first so exactly one shows for types 1 to 3; any
		// other type leaves all of them hidden.
		GameObject btn = tran.Find("getBtn").gameObject;
		GameObject notGet = tran.Find("notGet").gameObject;
		GameObject hasGet = tran.Find("hasGet").gameObject;
		btn.SetActive(false);
		notGet.SetActive(false);
		hasGet.SetActive(false);

		if (type == 1)
			hasGet.SetActive(true);
		else if (type == 2)
			btn.SetActive(true);
		else if (type == 3)
			notGet.SetActive(true);
	}

	//! 初始化排名奖励
	private void OnInitRankAward(params object[] args)
	{
		// Same index check and node storage as the combo list, but against mRankData.
		int index = (int)args[0];
		if (index >= mRankData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject val = InitRankItem(mRankData[index], null);
		mRankScroll.nodeList[index] = val;
	}

	//! 刷新排名奖励
	private void OnUpdateRankAward(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mRankData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject item = args[1] as GameObject;
		OceanColumnsRankAwardData data = mRankData[index];
		InitRankItem(data, item);
	}

	//! 初始排名item
	private GameObject InitRankItem(OceanColumnsRankAwardData data, GameObject obj)
	{
		//! 初始对象
		if (obj == null) obj = NGUITools.AddChild(mRankScroll.gameObject, mRankAwardItem);
		obj.SetActive(true);
		Transform tran = obj.transform;

		//! 排名
		UISprite medal = tran.Find("medal").GetComponent<UISprite>();
		// The medal depends only on the top of the rank band; a band of 1 to 1 gets gold, a band
		// of 4 to 10 gets no medal.
		SetMedal(medal, data.minRank);
		FUILabel rank = tran.Find("rank").GetComponent<FUILabel>();
		SetRank(rank, data.minRank, data.maxRank);
		//! 奖励
		UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();
		InitAward(data.awards, grid);
		return obj;
	}

	//! 设置勋章
	private void SetMedal(UISprite medal, int rank)
	{
		medal.gameObject.SetActive(true);
		if (rank == 1)
		{
			medal.spriteName = "medal_gold";
			SetMedalSprite(medal);
		}
		else if (rank == 2)
		{
			medal.spriteName = "medal_silver";
			SetMedalSprite(medal);
		}
		else if (rank == 3)
		{
			medal.spriteName = "medal_bronze";
			SetMedalSprite(medal);
		}
		else
			medal.gameObject.SetActive(false);
	}

	//! 根据勋章图片调整大小
	private void SetMedalSprite(UISprite medal)
	{
		// MakePixelPerfect sets the sprite to its native size, then it is scaled to a height of 90
		// with the same aspect ratio; a native 120x80 gives a width of 120/80*90 = 135, and the
		// int cast truncates any fraction.
		medal.MakePixelPerfect();
		//! 等比缩放
		int scaleHeight = 90;
		float scaleWidth = (float)(medal.width / 1f / medal.height * scaleHeight);
		medal.height = scaleHeight;
		medal.width = (int)scaleWidth;
	}

	//! 设置排名
	private void SetRank(FUILabel rankLabel, int minrank, int maxrank)
	{
		// A one-rank band shows a large single number, a range shows "min~max" in a smaller font;
		// 4 and 10 give "4~10" at size 30.
		if (minrank == maxrank)
		{
			rankLabel.setText(minrank.ToString());
			rankLabel.fontSize = 72;
		}
		else
		{
			rankLabel.setText(minrank + "~" + maxrank);
			rankLabel.fontSize = 30;
		}
	}

	//! 改变按钮状态
	private bool ChangeBtnState(Transform go, GameObject panel)
	{
		// Clicking the current tab again returns false so callers skip retitling and reloading.
		if (mLastSelectTab != null && mLastSelectTab == go)
			return false;
		// The new tab's background and panel are switched on, the previous pair is switched off,
		// then the new pair is stored as the last selected.
		panel.SetActive(true);
		go.Find("normalBg").gameObject.SetActive(false);
		go.Find("selectBg").gameObject.SetActive(true);
		if (mLastSelectTab != null)
		{
			mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
			mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
		}
		if (mLaseShowPanel != null)
			mLaseShowPanel.SetActive(false);
		mLastSelectTab = go;
		mLaseShowPanel = panel;
		return true;
	}

	//! 初始化奖励
	private void InitAward(List<AwardData> data, UIGrid grid)
	{
		// Old award items are removed first because rows are reused; each award gets a CommonItem,
		// and the grid is repositioned in each load callback so the layout follows items as they
		// finish loading.
		Utils.clearChild(grid.transform);
		for (int i = 0; i < data.Count; ++i)
		{
			CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
			ItemUtils.LoadAwardItem(item, data[i], new GeneralCommonInfo()
             {
                 C_IsClick = true,
                 C_Scroll = true,
             }, (go, info) =>
				{
					grid.Reposition();
				});
		}
	}

	//! 设置奖励红点
	private void SetAwardRedPoint()
	{
		// The red point is on when the model finds an unclaimed combo reward whose times count has
		// been reached.
		bool ret = mModel.IsHasAwardGet();
		mClickAwardRedPoint.SetActive(ret);
	}

	//! 排序连击奖励
	private void ClickAwardSort()
	{
		// Rows are split into reached but unclaimed, not yet reached, and claimed, each part
		// sorted by id, then joined in that order; with MyClickTimes 50 and ids 1 (10 times,
		// claimed), 2 (20) and 3 (100) the order is 2, 3, 1.
		long times = mModel.MyClickTimes;
		List<OceanColumnsClickAwardData> nocanGetData = new List<OceanColumnsClickAwardData>();
		List<OceanColumnsClickAwardData> canGetData = new List<OceanColumnsClickAwardData>();
		List<OceanColumnsClickAwardData> hasGetData = new List<OceanColumnsClickAwardData>();
		for (int i = 0; i < mClickData.Count; ++i)
		{
			if (mModel.HadGetClickAward.ContainsKey(mClickData[i].id))
				hasGetData.Add(mClickData[i]);
			else if (mClickData[i].times <= times)
				nocanGetData.Add(mClickData[i]);
			else
				canGetData.Add(mClickData[i]);
		}
		// Ids are compared as integers, so "10" follows "9" instead of the string order.
		nocanGetData.Sort((x, y) => x.id.ToInt().CompareTo(y.id.ToInt()));
		canGetData.Sort((x, y) => x.id.ToInt().CompareTo(y.id.ToInt()));
		hasGetData.Sort((x, y) => x.id.ToInt().CompareTo(y.id.ToInt()));
		nocanGetData.AddRange(canGetData);
		nocanGetData.AddRange(hasGetData);
		mClickData = nocanGetData;
	}
}
