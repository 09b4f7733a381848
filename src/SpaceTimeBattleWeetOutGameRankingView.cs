using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// One ranking row, with every value kept as a string.
/// </summary>
public class SpaceTimeBattleWeetOutGameRankingModel : BaseModel
{
	public string m_id, m_HeadPortrait, m_name, m_grade, m_integral, m_server, m_Score;
}

public class SpaceTimeBattleRanking : BaseModel
{

	/// <summary>
	/// The player's own rank, integral and score, read by the ranking view after an eliminate-list
	/// response.
	/// </summary>
	public string m_Ranking, m_MyIntergral, m_MyScore;

	private static SpaceTimeBattleRanking _inst;

	/// <summary>
	/// Lazily created single instance, made on first access.
	/// </summary>
	public static SpaceTimeBattleRanking inst {
		get {
			if (_inst == null)
				_inst = new SpaceTimeBattleRanking ();
			return _inst;
		}

	}
}

/// <summary>
/// Ranking screen with two tabs sharing one scroll view. Awake requests the WeetOut list; the
/// response fills a cache, copies it into RankingModel, writes the player's own rank lines,
/// registers the scroll handlers and reloads. Clicking WeetOut rebuilds the list from the cache
/// without a request, while clicking Final clears the list and fetches the Finle rows each time.
/// RankingModel is always the list the scroll callbacks index into.
/// </summary>
public class SpaceTimeBattleWeetOutGameRankingView : BaseViewWidgets
{
	public List<SpaceTimeBattleWeetOutGameRankingModel>	RankingModel = new List<SpaceTimeBattleWeetOutGameRankingModel> ();
	
	/// <summary>
	/// Cache of eliminate rows, filled by the WeetOut response in GetMessage.
	/// </summary>
	public List<SpaceTimeBattleWeetOutGameRankingModel> WeetOutRankingModel = new List<SpaceTimeBattleWeetOutGameRankingModel> ();
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_Close;
	
	/// <summary>
	/// Not bound by attribute; Awake looks it up at "Content/sv".
	/// </summary>
	FUIScrollView UI_sv;
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public GameObject UI_Item;
	
	[ViewComponentBindAttribute (ParentPath = "Content/")]
	public  FUIButton UI_WeetOutBtn;
	
	[ViewComponentBindAttribute (ParentPath = "Content/")]
	public  FUIButton UI_FinalBtn;
	
	[ViewComponentBindAttribute(ParentPath = "Content/Title")]
	public FUILabel UI_title;
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUILabel UI_myRanking;
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUILabel UI_myScore;
	
	/// <summary>
	/// Own rank, score and integral text, kept so the WeetOut tab can be restored without a
	/// request.
	/// </summary>
	string mRanking, mScore, mjifeng;
	protected override void Awake ()
	{
		base.Awake ();
		GetMessage (RankingType.WeetOut);
		UI_sv = find<FUIScrollView> (transform, "Content/sv");
		UI_sv.lineCount = 6;
		UI_sv.nodeHeight = 137;
		UI_sv.nodeWidth = 0;
	}
	
	protected override void Start ()
	{
		base.Start ();
		UI_title.text = Lang.get ("SpaceTimeBattle_TitleWeetOut");
		UI_WeetOutBtn.OnClickCallback = Classify;
		UI_FinalBtn.OnClickCallback = Classify;
		UI_Close.OnClickCallback = (go) => Close ();
		// Removed again in OnDestroy.
		GlobalEvent.add (eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
	}

	
	/// <summary>
	/// Clones UI_Item, attaches SpaceTBWeetOutItem filled with the row at args[0], and stores it in
	/// nodeList.
	/// </summary>
	public void DynamicInitItem (params object [] args)
	{
		if (args == null)
			return;
		int index = (int)args [0];
		if (index > RankingModel.Count)
			return;
		var item = UI_sv.gameObject.AddChild (UI_Item);
		item.SetActive (true);
		var showmess = item.AddComponent <SpaceTBWeetOutItem> ();
		showmess.Inst (RankingModel [index]);
		UI_sv.nodeList [index] = item;
		UI_sv.GetComponent <UIScrollView> ().ResetPosition ();
	}
	
	/// <summary>
	/// Adds a new SpaceTBWeetOutItem to the reused node on each call and fills it with the row at
	/// args[0].
	/// </summary>
	public void DynamicUpdateItem (params object [] args)
	{
		if (args == null)
			return;
			
		int index = (int)args [0];
		GameObject item = (GameObject)args [1];
		var showmess = item.AddComponent <SpaceTBWeetOutItem> ();
		showmess.Inst (RankingModel [index]);
	}
	
	/// <summary>
	/// Tab choice depends on the GameObject names "WeetOutBtn" and "FinalBtn". Depth 3 against 1
	/// puts the selected tab on top. The Final tab's title and sprites are set only when its
	/// response arrives.
	/// </summary>
	public void Classify (GameObject go)
	{
		if (go.transform.name == "WeetOutBtn") {
			UI_title.text = Lang.get ("SpaceTimeBattle_TitleWeetOut");
			UI_WeetOutBtn.normalSprite = "tab_red";
			UI_FinalBtn.normalSprite = "tab_blue"; 
			UI_WeetOutBtn.GetComponent <UISprite> ().depth = 3;
			UI_FinalBtn.GetComponent <UISprite> ().depth = 1;
			RankingModel.Clear ();
			UI_sv.cleanAll ();
			// mRanking may hold the not-on-rank text set in GetMessage.
			UI_myRanking.text = Lang.get ("SpaceTimeBattle_MyRanking", mRanking);
			UI_myScore.text = Lang.get ("SpaceTimeBattle_WOutRMyScore", mjifeng, mScore);
			for (int i = 0; i < WeetOutRankingModel.Count; i++) {

				RankingModel.Add (WeetOutRankingModel [i]);
			}

			UI_sv.reLoad (RankingModel.Count);
			
		}
		if (go.transform.name == "FinalBtn") {
			UI_FinalBtn.GetComponent <UISprite> ().depth = 3;
			UI_WeetOutBtn.GetComponent <UISprite> ().depth = 1;
			RankingModel.Clear ();
			UI_sv.cleanAll ();
			GetMessage (RankingType.Finle);
		}
		
	}
	/// <summary>
	/// The WeetOut branch registers the scroll handlers; the Finle branch's reLoad depends on them
	/// being present. A rank that parses to 0 or below shows the no-rank line and caches the
	/// not-on-rank text for tab switches.
	/// </summary>
	public void GetMessage (RankingType type)
	{
		if (type == RankingType.WeetOut) {
			GameNetBase.getNet<WeetOutGameRankingNet> ().mGetMess (RankingType.WeetOut, (go) => {
				for (int i = 0; i < go.Count; i++) {
					WeetOutRankingModel.Add (go [i]);
					RankingModel.Add (WeetOutRankingModel [i]);
				}
				
				mRanking = SpaceTimeBattleRanking.inst.m_Ranking;
				mScore = SpaceTimeBattleRanking.inst.m_MyScore;
				mjifeng = SpaceTimeBattleRanking.inst.m_MyIntergral;
				UI_myScore.text = Lang.get ("SpaceTimeBattle_WOutRMyScore", SpaceTimeBattleRanking.inst.m_MyIntergral, SpaceTimeBattleRanking.inst.m_MyScore);
				UI_myRanking.text = Lang.get ("SpaceTimeBattle_MyRanking", SpaceTimeBattleRanking.inst.m_Ranking);
				if (SpaceTimeBattleRanking.inst.m_Ranking.ToInt () <= 0) {
					UI_myRanking.text = Lang.get ("SpaceTimeBattle_MyNoRanking");
					mRanking = Lang.get ("Question_notOnRank");
				}
				UI_sv.AddEvent (eFUIScrollViewEvent.Init, DynamicInitItem);
				UI_sv.AddEvent (eFUIScrollViewEvent.UpdateItem, DynamicUpdateItem);
				UI_sv.reLoad (RankingModel.Count);
			});
			
		} else if (type == RankingType.Finle) {
			GameNetBase.getNet<WeetOutGameRankingNet> ().mGetMess (RankingType.Finle, (go) => {
				
				for (int i = 0; i < go.Count; i++) {
					RankingModel.Add (go [i]);
				}
				UI_title.text = Lang.get ("SpaceTimeBattle_TitleFinle");
				UI_WeetOutBtn.normalSprite = "tab_blue";
				UI_FinalBtn.normalSprite = "tab_red";
				UI_myRanking.text = Lang.get ("SpaceTimeBattle_FinalTitle");
				// The final tab has no personal score line.
				UI_myScore.text = null;
				UI_sv.reLoad (RankingModel.Count);
				
				
			});
			
			
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
	}
	
	/// <summary>
	/// Closes the view when the match type changes.
	/// </summary>
	private void ChangMatchType (object [] args)
	{
		Close ();
		
	}
}
