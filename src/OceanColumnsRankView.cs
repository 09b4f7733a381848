/*
 * Shows the activity leaderboard from OceanColumnsModel.PointRankData with the player's own rank
 * and best time below it. Awake caches the widgets. Start wires the close button and scroll
 * callbacks, fills the labels and loads one row per rank entry. The scroll view calls OnInitRank
 * for new rows and OnUpdateRank for reused ones; both fill the row through InitOneObj, which adds
 * a medal for the top three.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanColumnsRankView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIScrollView mScroll;
	private FUILabel mMyTimeLabel;
	private FUILabel mMyTime;
	private FUILabel mMyRankLabel;
	private FUILabel mMyRank;
	private FUIButton mCloseBtn;

	private OceanColumnsModel mModel = OceanColumnsModel.inst;
	private List<OceanColumnsRankData> mData = new List<OceanColumnsRankData>();
	private GameObject mRankItem;

	protected override void Awake()
	{
		base.Awake();
		mContent = transform.Find("Content");
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
		mMyTimeLabel = mContent.Find("tips/myTime").GetComponent<FUILabel>();
		mMyTime = mContent.Find("tips/myTime/time").GetComponent<FUILabel>();
		mMyRankLabel = mContent.Find("tips/myRank").GetComponent<FUILabel>();
		mMyRank = mContent.Find("tips/myRank/rank").GetComponent<FUILabel>();
		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mRankItem = mContent.Find("rankItem").gameObject;
	}

	protected override void Start()
	{
		base.Start();
		mCloseBtn.OnClickCallback = OnCloseClick;
		mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitRank);
		mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateRank);
		InitLabel();
		mData = mModel.PointRankData;
		mScroll.reLoad(mData.Count);
	}

	//! 初始化label
	void InitLabel()
	{
		mTittle.setText(Lang.get("Ocean_tips12"));
		mMyTimeLabel.setText(Lang.get("Ocean_myTime1"));
		mMyRankLabel.setText(Lang.get("rank_MyRank"));
		// A rank of 0 is shown as not ranked, while the best time is formatted even when it is 0.
		if (mModel.MyRank == 0)
			mMyRank.setText(Lang.get("Question_notOnRank"));
		else
			mMyRank.setText(mModel.MyRank.ToString());
		mMyTime.setText(Utils.SecondFormat(mModel.MyBestTime, Lang.get("Ocean_tips6")));
	}

	//! 初始化列表
	void OnInitRank(params object[] args)
	{
		// args[0] is the row index; the created row is stored in nodeList so the scroll can reuse
		// it.
		int index = (int)args[0];
		if (index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}
		GameObject val = InitOneObj(mData[index], null);
		mScroll.nodeList[index] = val;
	}

	//! 刷新列表
	void OnUpdateRank(params object[] args)
	{
		int index = (int)args[0];
		if (index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}
		// Reused rows arrive in args[1] and are refilled in place.
		GameObject item = args[1] as GameObject;
		OceanColumnsRankData data = mData[index];
		InitOneObj(data, item);
	}

	//! 初始化单个object
	GameObject InitOneObj(OceanColumnsRankData data, GameObject obj)
	{
		//! 初始对象
		if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mRankItem);
		obj.SetActive(true);
		Transform tran = obj.transform;

		//! 排名
		FUILabel rank = tran.Find("rank").GetComponent<FUILabel>();
		// The rank number is always shown; the medal next to it appears only for ranks 1 to 3.
		rank.setText(data.rank.ToString());
		UISprite medal = tran.Find("medal").GetComponent<UISprite>();
		SetMedal(medal, data.rank);
		//! icon
		tran.Find("icon").GetComponent<FUITexture>().load(data.icon);
		//! lv
		tran.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
		//! name
		tran.Find("name").GetComponent<FUILabel>().setText(data.name);
		//! 用时
		tran.Find("useTime").GetComponent<FUILabel>().setText(Lang.get("Ocean_myTime2"));
		// The row time is formatted with the "m:s" pattern passed to SecondFormat.
		tran.Find("useTime/time").GetComponent<FUILabel>().setText(Utils.SecondFormat(data.time, "m:s"));
		//! 连击
		tran.Find("combo").GetComponent<FUILabel>().setText(Lang.get("Ocean_comboTimes2"));
		tran.Find("combo/time").GetComponent<FUILabel>().setText(data.combo.ToString());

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
		// Same aspect-keeping resize as in the award view, but to a height of 75; a native 120x80
		// gives 112.5, truncated to a width of 112.
		medal.MakePixelPerfect();
		//! 等比缩放
		int scaleHeight = 75;
		float scaleWidth = (float)(medal.width / 1f / medal.height * scaleHeight);
		medal.height = scaleHeight;
		medal.width = (int)scaleWidth;
	}

	//! 关闭
	void OnCloseClick(GameObject go)
	{
		Close();
	}
}
