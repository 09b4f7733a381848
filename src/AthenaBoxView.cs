/*
 * Shows a popup of the Athena boxes earned on cleared bounts, one row per bount, plus bulk-open
 * buttons for 1, 2 and 5 boxes at a time. OnShow and ReLoad take the same path: GetBoxDatas picks
 * bounts below the current one (or up to it once guarding is over) that still hold boxes, InitBox
 * rebuilds the rows, and LoadAllOpen sets up the bulk buttons. A bulk open asks for an RMB
 * confirmation, sends the request, and on success deducts money, lowers each box's count and shows
 * the awards with ReLoad as their callback, which rebuilds everything. A row's own button hands
 * that bount to GoddessBoxView and closes this popup.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using Lorbebex;
using static Def;
using System.Linq;

public class AthenaBoxView : BaseViewWidgets {

	private Transform mTrans;
	private FUITexture mAthenaIcon;
	private UIGrid mGrid;
	private GameObject mItem;
	private FUIButton mCloseBtn;
	private FUILabel mNoBoxTip;
	private Transform mAllOpen;
	private Transform mOpenOne;
	private Transform mOpenTwo;
	private Transform mOpenFive;
	private Transform mAwardView;

	public override void Init(){
		base.Init();
		mTrans = transform;
		mAllOpen = mTrans.Find("Content/AllOpen");
		mAthenaIcon = mTrans.Find("Content/athenaIcon").GetComponent<FUITexture>();
		mGrid = mTrans.Find("Content/scroll/grid").GetComponent<UIGrid>();
		mItem = mTrans.Find("Content/item").gameObject;
		mCloseBtn = mTrans.Find("Content/closeBtn").GetComponent<FUIButton>();
		mNoBoxTip = mTrans.Find("Content/tips").GetComponent<FUILabel>();
		mAthenaIcon.load("Common/athena");
		mOpenOne = mAllOpen.Find("one");
		mOpenTwo = mAllOpen.Find("two");
		mOpenFive = mAllOpen.Find("five");
		// Template transform that OpenBoxs passes to GetWidgets to build the award popup.
		mAwardView = RootView.ViewInfo.TransfDic["GetAward"];
	}

	protected override void Start()
	{
		base.Start ();
		// Opening the popup marks boxes as seen, and the guard view, if it exists, rechecks its
		// red point.
		GuardAthenaModel.inst.HasOpenBox = true;
		var view = BaseView.getView<GuardAthenaView>();
		if(view != null)
			view.CheckAthenaBoxRedPoint();
		mCloseBtn.OnClickCallback = (go) => Close();
	}

	protected override void OnShow()
	{
		base.OnShow ();
		var boxData = GetBoxDatas ();

		InitBox (boxData);
		LoadAllOpen (boxData);
		
	}

	private void ReLoad(){
		var boxData = GetBoxDatas ();
		
		InitBox (boxData);
		LoadAllOpen (boxData);
	}

	/// <summary>
	/// Example: CurrentBount 3 with GuardOver false keeps bounts 1 and 2; with GuardOver true
	/// curBound becomes 4, so bount 3 is also kept. Bounts whose box is null or has Num 0 are
	/// always skipped.
	/// </summary>
	private List<GuardAthenBountData> GetBoxDatas()
	{ 
		List<GuardAthenBountData> boxData = new List<GuardAthenBountData>();
		var curBound = GuardAthenaModel.inst.CurrentBount ;
		if (GuardAthenaModel.inst.GuardOver) {
			curBound += 1;
		}
		var allData = GuardAthenaModel.inst.GetAllBoundData();
		foreach (var item in allData.Values)
		{
			if(curBound > item.Bount)
			{
				if(item.AthenaBox !=null && item.AthenaBox.Num > 0){
					boxData.Add(item);
				}
			}
		}
		return boxData;
	}


	private void InitBox(List<GuardAthenBountData> boxData)
	{
		Utils.clearChild (mGrid.transform);
		mNoBoxTip.text = boxData.Count > 0? "" :Lang.get("guardAthena_noBoxTip");
		// Sorts by remaining count, highest first, then by bount ascending. For example, (bount 2,
		// Num 3), (bount 1, Num 3) and (bount 4, Num 5) are listed as 4, 1, 2.
		boxData = boxData.OrderByDescending(o=>o.AthenaBox.Num).ThenBy(o=>o.Bount).ToList();
		for (int i = 0; i < boxData.Count; i++) {
			InitItem (boxData[i]);
		}
		mGrid.repositionNow = true;
	}

	private void LoadAllOpen(List<GuardAthenBountData> boxData)
	{
		// The empty case must return here, because GetCanOpenMaxNum calls Min on the counts, and
		// that throws on an empty list.
		if(boxData.Count <= 0)
		{
			mAllOpen.gameObject.SetActive(false);
			return;
		}
		// This start value is always overwritten by the out parameter.
		var canOpenNum = 1;
		// boxs is captured by the click lambdas below, so a click opens the list computed at this
		// refresh.
		var boxs = GetCanOpenMaxNum (boxData, out canOpenNum);
		int[] arr = {1,2,5};
		for (int i = 0; i < arr.Length; i++) {
			FUIButton openBtn = null;
			UISprite btnSprite = null;
			Transform cost = null;
			int totalCost = 0;
			switch (arr[i]) {
			case 1:
				find<FUILabel>(mOpenOne,"Open/Label").setText(Lang.get("GoddessBoxView_allOpen",arr[i].ToString ()));
				openBtn = find<FUIButton>(mOpenOne,"Open");
				btnSprite = find<UISprite>(mOpenOne,"Open");
				cost = mOpenOne.Find("Cost");
				totalCost = GetTotalCost(boxs,1);
				find<FUILabel>(cost,"num").setText(totalCost.ToString ());
				// A tier is enabled only when every selected box allows that many opens and the
				// player can pay. For example, counts [3, 6] give canOpenNum 2, so tiers 1 and 2
				// can be enabled and tier 5 is disabled with its cost hidden.
				if(canOpenNum >= arr[i] && UserInfoModel.inst.RMB >= totalCost ){
					openBtn.SetBttonDisableState(UIButtonColor.State.Normal,false);
					btnSprite.color = DefColor.WHITE;
					cost.gameObject.SetActive(true);
					openBtn.OnClickCallback = (arg0) =>OpenBoxs(boxs,1);
				}else{
					openBtn.SetBttonDisableState(UIButtonColor.State.Disabled,false);
					btnSprite.color = DefColor.DISABLE_BTN;
					cost.gameObject.SetActive(false);
					openBtn.OnClickCallback = null;
				}
				break;
			case 2:
				find<FUILabel>(mOpenTwo,"Open/Label").setText(Lang.get("GoddessBoxView_allOpen",arr[i].ToString ()));
				openBtn = find<FUIButton>(mOpenTwo,"Open");
				btnSprite = find<UISprite>(mOpenTwo,"Open");
				cost = mOpenTwo.Find("Cost");
				totalCost = GetTotalCost(boxs,2);
				find<FUILabel>(cost,"num").setText(totalCost.ToString ());
				if(canOpenNum >= arr[i] && UserInfoModel.inst.RMB >= totalCost){
					openBtn.SetBttonDisableState(UIButtonColor.State.Normal,false);
					btnSprite.color = DefColor.WHITE;
					cost.gameObject.SetActive(true);
					openBtn.OnClickCallback = (arg0) =>OpenBoxs(boxs,2);
				}else{
					openBtn.SetBttonDisableState(UIButtonColor.State.Disabled,false);
					btnSprite.color = DefColor.DISABLE_BTN;
					cost.gameObject.SetActive(false);
					openBtn.OnClickCallback = null;
				}
				break;
			case 5:
				find<FUILabel>(mOpenFive,"Open/Label").setText(Lang.get("GoddessBoxView_allOpen",arr[i].ToString ()));
				openBtn = find<FUIButton>(mOpenFive,"Open");
				btnSprite = find<UISprite>(mOpenFive,"Open");
				cost = mOpenFive.Find("Cost");
				totalCost = GetTotalCost(boxs,5);
				find<FUILabel>(cost,"num").setText(totalCost.ToString ());
				if(canOpenNum >= arr[i] && UserInfoModel.inst.RMB >= totalCost){
					openBtn.SetBttonDisableState(UIButtonColor.State.Normal,false);
					btnSprite.color = DefColor.WHITE;
					cost.gameObject.SetActive(true);
					openBtn.OnClickCallback = (arg0) =>OpenBoxs(boxs,5);
				}else{
					openBtn.SetBttonDisableState(UIButtonColor.State.Disabled,false);
					btnSprite.color = DefColor.DISABLE_BTN;
					cost.gameObject.SetActive(false);
					openBtn.OnClickCallback = null;
				}
				break;
			}
		}
	}

	private  void  OpenBoxs(List<AthenaBoxInfo> boxs,int num){
		// Runs only after the player confirms the RMB prompt at the end of this method.
		CallBack f = delegate {
			GameNetBase.getNet<GuardAthenaNet>().OpenBoxs(num,(ErlKVMessage msg)=>
			{
				if(msg.Cmd.Equals("r_ok"))
				{
					ErlType erltype = msg.getValue("msg");
					if (erltype is ErlArray)
					{
						// The cost is computed before ConsumeNum. GetTotalCost drops boxes with
						// Num below num, so computing it after consuming could charge less.
						UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, GetTotalCost(boxs, num));
						for (int i = 0; i < boxs.Count; i++)
						{
							boxs[i].ConsumeNum(num);
						}
						ErlArray arry = erltype as ErlArray;
						List<AwardData> mList = new List<AwardData> ();
						for (int i = 0; i < arry.Value.Length; i++) {
							mList.Add (new AwardData (arry.Value [i] as ErlArray));
						}
						var awardView = GetWidgets<CommonGetAwardView>(mAwardView, transform);
						awardView.ShowAwards(mList, ReLoad);	

					}else
					{
						// A reply that is not an array is read as an error string and logged.
						// Nothing is deducted in that case.
						Log.error(((ErlString)erltype).getValueString());
					}
				}
			});
		};
		GameUtils.RmbConsumeDoubleTips(GetTotalCost(boxs, num), f);
	}

	/// <summary>
	/// Sums the box's TotalCost for num opens over each box that still has at least num left. Boxes
	/// with fewer are left out.
	/// </summary>
	private int GetTotalCost(List<AthenaBoxInfo> boxs,int num)
	{
		var total = 0;
		for (int i = 0; i < boxs.Count; i++) {
			if(boxs[i].Num >= num){
				total += boxs[i].TotalCost(num);
			}
		}
		return total;
	}

	/// <summary>
	/// Chooses the largest tier every box can afford from the smallest count: 5 or more gives 5, 2
	/// to 4 gives 2, and 1 gives 1. It returns only the boxes holding at least that many, which
	/// from GetBoxDatas is all of them.
	/// </summary>
	private List<AthenaBoxInfo> GetCanOpenMaxNum(List<GuardAthenBountData> boxData,out int canOpenNum)
	{
		canOpenNum = 1;
		int[] arr = new int[boxData.Count];
		for (int i = 0; i < boxData.Count; i++) {
			arr[i] = boxData[i].AthenaBox.Num;
		}
		var min = arr.Min();
		if (min >= 5) {
			canOpenNum = 5;
		} else if(min > 1 && min < 5) {
			canOpenNum = 2;
		}
		List<AthenaBoxInfo> athenaBox = new List<AthenaBoxInfo>();
		for (int i = 0; i < boxData.Count; i++) {
			if(boxData[i].AthenaBox.Num >= canOpenNum)
			athenaBox.Add(boxData[i].AthenaBox);
		}
		return athenaBox;
	}

	private void InitItem(GuardAthenBountData info)
	{
		// Clones the hidden item template under the grid, then activates the copy.
		GameObject go = NGUITools.AddChild (mGrid.gameObject, mItem);
		go.SetActive (true);
		// Shows the remaining count against the maximum, for example "3/10".
		go.transform.Find("time").GetComponent<FUILabel>().text = info.AthenaBox.Num + "/" + info.AthenaBox.MaxNum;
		FUIButton btn = go.transform.Find("openBtn").GetComponent<FUIButton>();
		go.transform.Find("openBtn/Label").GetComponent<FUILabel>().text = Lang.get("guardAthena_openBoxLabel");
		btn.OnClickCallback = (go_) => {
			var goddessBoxView = RootView.GetWidgets<GoddessBoxView>(RootView.ViewInfo.DicGet("GoddessBox"),RootView.transform);
			goddessBoxView.OpenBox(info);
			Close();
		};
	}
}
