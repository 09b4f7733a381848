/*
 * Drives a special-lottery panel with a front face and a back face. Awake finds child widgets by
 * path, Start fills them, wires the button clicks and subscribes to currency changes, and
 * OnDestroy unsubscribes. The front button flips to the back face, which lists today's featured
 * heroes and the week hero with press-and-hold tooltips; its lottery button marks type "3" and
 * dispatches a server-request event. Cost labels turn red whenever the single-draw cost exceeds
 * the player's RMB and are rebuilt on each currency change. A separate toggle path animates
 * infoPanel and asks two sibling LotteryItemView components to close.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;
using BattleSystem;


public class LotterySpceialItemView : MonoBehaviour {
	bool isShow = false;
	public Transform mTransform;
	private GameObject mStarItemPrefabs;                    // 普通英雄（星界）
	private GameObject mWeekStarItemGO;                     // 周英雄
	public GameObject infoPanel;
	private GameObject btn;
	private UISprite btnSprite;
	public FUIButton lotteryBtn;
	
	public FUILabel speedLabel;
	public FUITexture heroIcon;

	private GameObject mTipsGO;

	public UIGrid mTodayStarGrid;
	
	private GameObject pointGameObject;
	private GameObject desGameObject;

	private GameObject mItemElse_01;
	private GameObject mItemElse_02;


	#region 新的参数
	GameObject m_frontObj;
	GameObject m_backObj;
	FUILabel m_frontCost;
	FUIButton m_frontBtn;
	FUILabel m_backCost;
	FUIButton m_backBtn;
	FUIButton m_lotteryBtn;
	FUILabel m_tips;
	FUITexture m_tipsExpItem;
	FUILabel m_dayHot;
	UIGrid m_dayHotGrid;
	GameObject m_heroItem;
	FUILabel m_weekHot;
	GameObject m_weekHotRoot;
	FUILabel m_backTips;
	#endregion
	
	/// <summary>
	/// Paths must match the prefab hierarchy; Transform.Find returns null for a missing path, and
	/// the chained GetComponent then throws.
	/// </summary>
	void Awake(){
		mTransform = transform;
		m_dayHot = mTransform.Find("backContent/dayHot/tittle").GetComponent<FUILabel>();
		m_dayHotGrid = mTransform.Find("backContent/dayHot/grid").GetComponent<UIGrid>();
		m_heroItem = mTransform.Find("backContent/dayHot/item").gameObject;
		m_weekHot = mTransform.Find("backContent/weekHot/tittle").GetComponent<FUILabel>();
		m_weekHotRoot = mTransform.Find("backContent/weekHot/itemRoot").gameObject;
		
		m_frontObj = mTransform.Find("frontContent").gameObject;
		m_backObj = mTransform.Find("backContent").gameObject;
		m_frontCost = mTransform.Find("frontContent/info/Cost/Label").GetComponent<FUILabel>();
		m_frontBtn = mTransform.Find("frontContent/btn").GetComponent<FUIButton>();
		m_backCost = mTransform.Find("backContent/oneInfo/needMoney/Label").GetComponent<FUILabel>();
		m_backBtn = mTransform.Find("backContent/returnBtn").GetComponent<FUIButton>();
		m_lotteryBtn = mTransform.Find("backContent/oneInfo/onebtn").GetComponent<FUIButton>();
		m_tips = mTransform.Find("tips").GetComponent<FUILabel>();
		m_tipsExpItem = mTransform.Find("tips/expItem").GetComponent<FUITexture>();
		m_backTips = mTransform.Find("backContent/tips").GetComponent<FUILabel>(); 
	}
	
	void Start () {
		initData();
		m_frontBtn.OnClickCallback = OnFrontBtnClick;
		m_backBtn.OnClickCallback = OnBackBtnClick;
		m_lotteryBtn.OnClickCallback = lotteryClickHandler;
		// Paired with the removal in OnDestroy so the event never calls back into a destroyed
		// view.
		GlobalEvent.add(eEventName.UserRmbChange, OnRefeshMoney);

		m_backTips.text = Lang.get("ScriptLang_364");
	}

	void OnDestroy(){
		GlobalEvent.remove(eEventName.UserRmbChange, OnRefeshMoney);
	}

	void initData(){
		SetCostMoney();
		// Key "3" is the same lottery type that lotteryClickHandler sets; when no such config
		// exists, item "3503" and a generic tip are shown instead.
		LotteryExpItemConfig lotteryItemConfig = GameConfig.get<LotteryExpItemConfig>("3");
		if(lotteryItemConfig == null){
			ItemConfig item = GameConfig.get<ItemConfig>("3503");
			m_tipsExpItem.load(item.icon);
			m_tips.text = Lang.get("tips_buySpItem");
		}else{ 
			ItemConfig temp = GameConfig.get<ItemConfig>(lotteryItemConfig.itemId);
			m_tipsExpItem.load(temp.icon);
			m_tips.text = lotteryItemConfig.tips;	
		}

		m_dayHot.text = Lang.get("ScriptLang_365");
		m_weekHot.text = Lang.get("ScriptLang_366");
		List<LotterySpeicalStarData> startData = LotteryModel.Inst.todaySpecialStarList;
		if(startData != null){
			for(int i=0; i<startData.Count; i++){
				// Clones the hidden-or-shown template under the grid, so the clone is activated
				// explicitly.
				GameObject item = NGUITools.AddChild(m_dayHotGrid.gameObject,m_heroItem);
				item.SetActive(true);
				FUITexture heroIcon = item.transform.Find("icon").GetComponent<FUITexture>();
				heroIcon.load(startData[i].roleConfig.iconSquare);
				string str = startData[i].roleConfig.Sid;
				// Declared inside the loop body, so each closure captures its own hero rather than
				// the last one.
				RoleConfig rolecon = startData[i].roleConfig;
				FUIButton btn = heroIcon.GetComponent<FUIButton>();
				
				// Pressing shows the hero tooltip at the pressed object; releasing hides it.
				btn.onPressCallBack = delegate(GameObject go, bool b) {
					if (b)ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, go, rolecon.Sid); 
					else ToolTipsManager.Instance.HideItemTips();
				};
			}
		}
		// Asks UIGrid to lay out the newly added children on its next update.
		m_dayHotGrid.repositionNow = true;
		
		LotterySpeicalStarData weekstar = LotteryModel.Inst.weekStarData;
		if(weekstar != null){
			GameObject item = NGUITools.AddChild(m_weekHotRoot,m_heroItem);
			item.SetActive(true);
			FUITexture heroIcon = item.transform.Find("icon").GetComponent<FUITexture>();
			heroIcon.load(weekstar.roleConfig.iconSquare);
			FUIButton btn = heroIcon.GetComponent<FUIButton>();
			btn.onPressCallBack = delegate(GameObject go, bool b) {
				if (b)ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.role, go, weekstar.roleConfig.Sid); 
				else ToolTipsManager.Instance.HideItemTips();
			};
		}
	}

	/// <summary>
	/// The params signature matches the GlobalEvent callback shape; the arguments are ignored and
	/// costs are simply recomputed.
	/// </summary>
	void OnRefeshMoney(params object[] args){
		SetCostMoney();
	}

	void SetCostMoney(){
		string cost = LotteryModel.vipLotteryConfig.onceCost.ToString();
		// Example: onceCost 300 with RMB 200 gives "[ff0000]300[-]", NGUI colour markup for red;
		// with RMB 300 the cost is affordable and shown plain.
		if(LotteryModel.vipLotteryConfig.onceCost > UserInfoModel.inst.RMB){
			m_frontCost.text = "[ff0000]" + cost + "[-]";
			m_backCost.text = "[ff0000]" + cost + "[-]";	
		}else{
			m_frontCost.text = cost;
			m_backCost.text = cost;	
		}
	}

	void btnClickHandler(GameObject go){
		// Below the required VIP level only a small tip is shown and the toggle state is left
		// unchanged.
		if(UserInfoModel.inst.vip < LotteryModel.vipLotteryConfig.openVipLevel){
			string msg = Lang.get("ScriptLang_367") + LotteryModel.vipLotteryConfig.openVipLevel.ToString() + Lang.get("ScriptLang_368");
			GlobalEvent.dispatch(eEventName.SmallTipsShow, msg, Vector3.zero);
			return;
		}
		isShow = !isShow;
		// Opening moves the panel to y 60 at full scale; closing moves it to y -80 at scale 0,
		// both over 0.5 s.
		int val = isShow ? 60 : -80;
		Vector3 tagetValue = isShow ? new Vector3(1, 1, 1) : new Vector3(0, 0, 0);
		iTween.MoveTo(infoPanel, iTween.Hash("y", val,"time",0.5f));
		iTween.ScaleTo(infoPanel, iTween.Hash("scale", tagetValue,"time",0.5f));	
		btnSprite.spriteName = isShow ? "teshu_1" : "teshu" ;
		btnSprite.MakePixelPerfect();
		pointGameObject.gameObject.SetActive(!isShow);
		desGameObject.gameObject.SetActive(!isShow);

		// Only opening closes the siblings, so closing never cascades.
		if(isShow) CloseOther();
	}

	void OnFrontBtnClick(GameObject go) {
		m_frontObj.SetActive(false);
		m_backObj.SetActive(true);
	}

	void OnBackBtnClick(GameObject go) {
		m_backObj.SetActive(false);
		m_frontObj.SetActive(true);
	}

	void lotteryClickHandler(GameObject go) {
		// Set before dispatching so whatever handles the request can read the current type.
		LotteryModel.Inst.CurLotteryType = "3";
		GlobalEvent.dispatch(eEventName.LotterySendToServer, LotteryType.special, LotteryCountType.spcial, LotteryCostType.stoneSpeical);

	}
	
	public void CloseOther()
	{
		LotteryItemView view1 = this.mItemElse_01.GetComponent<LotteryItemView>();
		LotteryItemView view2 = this.mItemElse_02.GetComponent<LotteryItemView>();
		if(view1 != null) view1.CloseSelfItem();
		if(view2 != null) view2.CloseSelfItem();
	}

	public void CloseSelfItem()
	{
		// Toggles only when open, so calling it on a closed item does nothing.
		if(isShow)btnClickHandler(this.gameObject);
	}
	
	private void ClearTodayStarItem()
	{
		// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
		// and indexing by i reaches every child.
		for(int i=0; i<this.mTodayStarGrid.gameObject.transform.childCount; i++)
		{
			GameObject trans = this.mTodayStarGrid.gameObject.transform.GetChild(i).gameObject;
			GameObject.Destroy(trans);
		}
	}
}
