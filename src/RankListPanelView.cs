/*
 * Shows a ranking panel with three tabs: loot, revenge and reward buttons, mapped to types 0, 1
 * and 2. Start wires the scroll view events and the tab callbacks, selects the loot tab, and
 * requests Rank.shatch data. That request's callback writes the next-open time and shows type 0. A
 * tab click highlights its button, then fetches that type once through GetRankInfo or re-renders
 * it from the model through Refresh. Refresh sorts the model's list by count and reloads the
 * scroll view, which calls OnInitItem or OnUpdateItem for each index to create or reuse RankItem
 * rows. Rows read the shared m_type when they are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RankListPanelView : BaseView {

	/// <summary>
	/// Data for one row: the player shown and the count used to order the list.
	/// </summary>
	public class RankListPanelInfo
	{
		public SharasojyuModel.PlayerInfo m_playerInfo = new SharasojyuModel.PlayerInfo ();
		public int m_Count = 0;
	}

	public FUIButton m_ReturnButton = null;
	public FUIButton m_questionButton = null;
	public FUIButton m_lootButton = null;
	public FUIButton m_revengeButton = null;
	public FUIButton m_rewardButton = null;
	public FUILabel m_content = null;
	public FUIScrollView mScroll = null;
	public List<FUIButton> m_functionButtonList = new List<FUIButton> ();
	public GameObject m_rankItemPrefab = null;
	public GameObject m_mask = null;

	private int m_type = 0;
	/// <summary>
	/// isGetInfo marks a type as already shown, while mRankDataGet marks that its network fetch
	/// through GetRankInfo completed. The initial Start request sets only isGetInfo[0].
	/// </summary>
	private bool[] isGetInfo;

	private Transform m_Transform = null;
	private int m_itemCount = 0;
	private float m_initPosX = 0f;

	private GameObject m_lastSelect = null;

	private List<RankListPanelInfo> mData = new List<RankListPanelInfo>();
	private List<RankListPanelInfo> mRankLootData = new List<RankListPanelInfo>();
	private List<RankListPanelInfo> mRankRevengeData = new List<RankListPanelInfo> ();
	private List<RankListPanelInfo> mRankReleaseData = new List<RankListPanelInfo> ();

	private bool[] mRankDataGet = new bool[3];


	private void Awake()
	{
		base.Awake ();
		this.m_Transform = this.transform;

		this.m_ReturnButton			= this.m_Transform.Find ("ReturnButton").GetComponent<FUIButton> ();
		this.m_questionButton		= this.m_Transform.Find ("questionButton").GetComponent<FUIButton> ();
		this.m_lootButton			= this.m_Transform.Find ("area/lootButton").GetComponent<FUIButton>();
		this.m_revengeButton		= this.m_Transform.Find ("area/revengeButton").GetComponent<FUIButton>();
		this.m_rewardButton		= this.m_Transform.Find ("area/rewardButton").GetComponent<FUIButton>();
		this.m_content				= this.m_Transform.Find ("area/content").GetComponent <FUILabel>();
		this.mScroll				= this.m_Transform.Find ("area/scrollRoot/scrollPanel").GetComponent<FUIScrollView>();
		this.m_rankItemPrefab		= this.m_Transform.Find ("rankItemPrefab").gameObject;
		// The template is hidden so that only its clones appear in the list.
		this.m_rankItemPrefab.SetActive (false);
		this.m_mask					= this.m_Transform.Find ("Mask").gameObject;;
	}

	private void Start()
	{
		// Registered in Start, after Awake has resolved mScroll, so reLoad can raise these events
		// into this view.
		mScroll.AddEvent (eFUIScrollViewEvent.Init, OnInitItem);
		mScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

		isGetInfo = new bool[3];
		this.m_ReturnButton.OnClickCallback = delegate (GameObject _go) {
			GlobalEvent.dispatch(eEventName.Sharasojyu_RankListPanelClose);
		};

		this.m_lootButton.OnClickCallback = delegate (GameObject _go) {
			SetBtnState (_go);
			m_type = 0;
			// The first click on a tab fetches its data; later clicks re-sort and redisplay what
			// the model already holds.
			if(!isGetInfo[m_type])
				GetRankInfo(m_type);
			else
				Refresh();
		};
		this.m_revengeButton.OnClickCallback = delegate(GameObject _go) {
			SetBtnState (_go);
			m_type = 1;
			if(!isGetInfo[m_type])
				GetRankInfo(m_type);
			else
				Refresh();
		};
		this.m_rewardButton.OnClickCallback =  delegate(GameObject _go) {
			SetBtnState (_go);
			m_type = 2;
			if(!isGetInfo[m_type])
				GetRankInfo(m_type);
			else
				Refresh();
		};

		// The tabs are appended in type order, loot, revenge, reward, matching m_type 0, 1 and 2.
		m_functionButtonList.Add(m_lootButton);
		m_functionButtonList.Add(m_revengeButton);
		m_functionButtonList.Add(m_rewardButton);

		CallBack CB = delegate {
			// The time is STime.GetTime2DayHourTimes(1, 18000) plus 604800. It is converted
			// through Utils.UnixTimeToDateTime and appended to the "ScriptLang_440" text.
			long nextOpenTime = STime.GetTime2DayHourTimes(1, 18000L) + 604800L;
			DateTime dt = Utils.UnixTimeToDateTime(nextOpenTime);

			m_content.setText(Lang.get("ScriptLang_440")+dt.ToString("yyyy-MM-dd hh:mm:ss"));
			m_type = 0;
			isGetInfo[m_type] = true;
			Refresh ();
		};
		// The loot button's original x is captured before SetBtnState moves it to 469, so a
		// deselected tab always returns to this x.
		m_initPosX = m_lootButton.transform.localPosition.x;
		SetBtnState (m_lootButton.gameObject);
		GameNetBase.getNet<RankNet>().GetRankData (Rank.shatch, CB);
	}

	void OnEnable()
	{
		tweenShow ();
	}

	void Refresh()
	{
		List<RankListPanelInfo> rankList = null;
		// OrderByDescending is a stable sort, so tied counts keep the model's order. ToList makes
		// a new list, so the model's list is not reordered.
		if (m_type == 0)
			rankList = SharasojyuModel.s_instance.m_rankLootList.OrderByDescending (o => o.m_Count).ToList ();
		else if (1 == m_type)
			rankList = SharasojyuModel.s_instance.m_rankRevengeList.OrderByDescending (o => o.m_Count).ToList ();
		else if(2 == m_type)
			rankList = SharasojyuModel.s_instance.m_rankReleaseList.OrderByDescending (o => o.m_Count).ToList ();
		mData = rankList;
		m_itemCount = rankList.Count;

		// The old nodes are cleared, then reLoad with the count raises Init or UpdateItem for each
		// index.
		mScroll.cleanAll ();
		mScroll.reLoad (mData.Count);
	}

	public void OnClose()
	{
		// The main panel is asked to show first; this panel is only deactivated after the close
		// tween finishes.
		GlobalEvent.dispatch (eEventName.Sharasojyu_mainPanelShow);

		CallBack callback = delegate ()
		{
			gameObject.SetActive (false);
		};
		tweenClose (callback);
	}

	private void GetRankInfo(int type)
	{
		// The callback captures the requested type, but Refresh draws the current m_type. A late
		// reply after a tab switch marks its own type as loaded and redraws whichever tab is
		// selected.
		CallBack CB = delegate {
			isGetInfo [type] = true;
			mRankDataGet [type] = true;
			Refresh ();
		};
		// Each branch requests only if that type has not been fetched yet.
		if (type == 0 && !mRankDataGet [type])
			GameNetBase.getNet<RankNet> ().GetRankData (Rank.shatch, CB);
		else if (type == 1 && !mRankDataGet [type])
			GameNetBase.getNet<RankNet> ().GetRankData (Rank.revenge, CB);
		else if(type == 2 && !mRankDataGet [type])
			GameNetBase.getNet<RankNet> ().GetRankData (Rank.reward, CB);
	}

	private void SetBtnState(GameObject obj)
	{
		// Re-clicking the selected tab returns here and leaves the visuals unchanged.
		if (obj == null) return;
		if (obj == m_lastSelect) return;

			Vector3 pos = obj.transform.localPosition;
			// The selected tab moves to x 469, shows its selected label and turns red. The
			// previous tab goes back to m_initPosX, its normal label and the blue sprite.
			obj.transform.localPosition = new Vector3 (469f, pos.y, pos.z); 
			obj.transform.Find ("LabelNormal").gameObject.SetActive (false);
			obj.transform.Find ("LabelSelect").gameObject.SetActive (true);
			obj.GetComponent<UISprite> ().spriteName = "tab_red";
			obj.GetComponent<FUIButton>().normalSprite = "tab_red";

			if (m_lastSelect != null) {
				Vector3 oldPos = m_lastSelect.transform.localPosition;
				m_lastSelect.transform.localPosition = new Vector3 (m_initPosX, oldPos.y, oldPos.z);
				m_lastSelect.transform.Find ("LabelNormal").gameObject.SetActive (true);
				m_lastSelect.transform.Find ("LabelSelect").gameObject.SetActive (false);
				m_lastSelect.GetComponent<UISprite> ().spriteName = "tab_blue";
				m_lastSelect.GetComponent<FUIButton> ().normalSprite = "tab_blue";
			}

			m_lastSelect = obj;
	}

	void OnInitItem(params object[] args)
	{
		int index = (int)args [0];
		// Indices past the data log an error and produce no row.
		if (index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}
		RankListPanelInfo data = mData[index];
		GameObject obj = InitItem(data, mScroll.transform, null, index);
		// The new node is stored at its index so the scroll view can pass it back later to
		// OnUpdateItem for reuse.
		mScroll.nodeList[index] = obj;
	}

	void OnUpdateItem(params object[] args)
	{
		int index = (int)args [0];

		if (index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}

		RankListPanelInfo data = mData[index];
		// args[1] is the existing node that the scroll view recycles for this index.
		GameObject obj = (GameObject)args [1];
		InitItem(data, mScroll.transform, obj, index);
	}

	private GameObject InitItem(RankListPanelInfo data, Transform root, GameObject obj, int index)
	{
		RankItem ret = null;
		// New nodes are cloned from the inactive template and activated before AddComponent. Unity
		// runs Awake at once on an active object, so the row's widget lookups exist before
		// OnRefresh.
		if (null == obj)
		{
			obj = NGUITools.AddChild(root.gameObject, m_rankItemPrefab);
			obj.SetActive(true);
			ret = obj.AddComponent<RankItem>();
		}
		else
		{
			obj.SetActive(true);
			ret = obj.GetComponent<RankItem>();
		}
		// The row receives m_type as it is at draw time.
		ret.OnRefresh(data,m_type, index);
		return obj;
	}
}
