/*
 * Shows a chapter's star-reward tiers and lets the player claim the ones earned. OnShow reads the
 * chapter by chapterId, fills the title and star count, then asks ChapterNet for claimed rewards;
 * InitAwardsView marks those tiers and builds one row per tier. The left and right buttons swap
 * the shown chapter through ReLoadAward, which runs the same request and row-building path. The
 * panel stays transparent until icons load: InitAwardsView's per-item combiner finishes a handle
 * on the shared mCombiner, whose completion call sets alpha back to 1. Start and OnShow use the
 * transforms found in Init.
 */
using System; 
using System.Collections.Generic; 
using UnityEngine;
using BattleSystem;
using Lorbebex;

public class ChapterAwardsView : BaseViewWidgets
{

    /// <summary>
    /// 子节点
    /// </summary>
    Transform title;
    Transform closeBtn;
    Transform haveStar;
    UIPanel gearsPanel;
    UITable gears;
    public string chapterId;
    GameObject awardItem;
    Transform Item;
    ChapterData chapter;
    FUIButton LBtn, RBtn;
    Transform GetAward;
    UIPanel m_panel;
    /// <summary>
    /// Shared between Awake, ReLoadAward and InitAwardsView. ReLoadAward replaces it, so the
    /// completion call after a chapter switch reveals gearsPanel rather than m_panel.
    /// </summary>
    AsyncCombiner mCombiner;

    protected override void Awake()
    {
        base.Awake();
        m_panel = gameObject.GetComponent<UIPanel>();
        // The whole view starts hidden; mCombiner's completion call restores alpha after the first
        // set of award icons finishes loading.
        m_panel.AlphaVisible = false;
        mCombiner = new AsyncCombiner();
        mCombiner.AddCompletionCall(delegate
        {
            DelayRun(delegate
            {
                m_panel.alpha = 1;
            });
        });
    }

	public override void Init(){
		base.Init();
		title = transform.Find("Content/title");
		closeBtn = transform.Find ("Content/close");
		haveStar = transform.Find("Content/haveStar/val");
		gearsPanel = transform.Find ("Content/gears").GetComponent<UIPanel>();
		gears = transform.Find ("Content/gears/Table").GetComponent<UITable>();
		LBtn = transform.Find("Content/L").GetComponent<FUIButton>();
		RBtn = transform.Find("Content/R").GetComponent<FUIButton>();
		// These templates come from RootView's transform dictionary, so a missing key throws
		// KeyNotFoundException.
		awardItem = RootView.ViewInfo.TransfDic ["AwardItem"].gameObject;
		Item = RootView.ViewInfo.TransfDic ["Item"];
		GetAward = RootView.ViewInfo.TransfDic ["GetAward"];
	}

	protected override void Start(){
		base.Start ();
		closeBtn.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject arg0) {
			this.Close();
			GlobalEvent.dispatch( eEventName.ChapterAwardsViewClose );
		};

		LRBtnControll ();
	}

	/// <summary>
	/// Adds ping-pong tweens that nudge the left button 20 units left and the right button 20 units
	/// right over 0.8 seconds. Both start disabled until ResetLRBtnTween turns them on, then each
	/// button's visibility and click handler is set from the current chapter.
	/// </summary>
	private void LRBtnControll(){
		TweenPosition tpl = TweenPosition.Begin(LBtn.gameObject,0.8f,new Vector3(LBtn.transform.localPosition.x-20,LBtn.transform.localPosition.y,0));
		TweenPosition tpr = TweenPosition.Begin(RBtn.gameObject,0.8f,new Vector3(RBtn.transform.localPosition.x+20,RBtn.transform.localPosition.y,0));
		
		tpl.style = UITweener.Style.PingPong;
		tpr.style = UITweener.Style.PingPong;
		
		tpl.enabled = false;
		tpr.enabled = false;

		// With no current chapter, neither button gets a click handler.
		if(LevelModel.inst.CurrentChapterData!=null){
			if(LevelModel.inst.GetUsableFrontChapter(LevelModel.inst.CurrentChapterData.Id)!=null){
				LBtn.gameObject.SetActive(true);
			}else{
				LBtn.gameObject.SetActive(false);
			}
			
			string conMsg = string.Empty;
			// A null chapter with a non-empty conMsg keeps the right button visible but greyed,
			// and only the left tween runs.
			if(LevelModel.inst.GetUsableNextChapter(LevelModel.inst.CurrentChapterData.NextCId, out conMsg)!=null){
				RBtn.gameObject.SetActive(true);
			}else if(!string.IsNullOrEmpty(conMsg)){
				RBtn.gameObject.SetActive(true);
				ResetLRBtnTween(true,false);
				ChangeBtnColor(RBtn,true);
			}else{
				RBtn.gameObject.SetActive(false);
			}

			//lbtn
			LBtn.OnClickCallback = delegate(GameObject go) {
				ChapterData fd =  LevelModel.inst.GetUsableFrontChapter(chapter.Id);
				ChangeBtnColor(RBtn,false);
				if(fd==null){						
					LBtn.gameObject.SetActive(false);
					RBtn.gameObject.SetActive(true);
				}else{						
					// Both buttons stay hidden for the 1-second delay while the previous chapter's
					// rows reload.
					go.gameObject.SetActive(false);
					RBtn.gameObject.SetActive(false);
					fd.TotalStar = LevelModel.inst.GetChapterGainTotalStar(fd.Id);
					ReLoadAward(fd);
					// By now ReLoadAward has replaced chapter with fd, so this checks whether an
					// earlier chapter exists before fd.
					this.DelayRun(1f,()=>{
						RBtn.gameObject.SetActive(true);
						
						if(LevelModel.inst.CurrentChapterData!=null && LevelModel.inst.GetUsableFrontChapter(chapter.Id)==null)
						{
							LBtn.gameObject.SetActive(false);
							ResetLRBtnTween(false,true);
						}
						else
						{
							LBtn.gameObject.SetActive(true);
							ResetLRBtnTween(true,true);
						}
					});
				}

			};//l end
			
			RBtn.OnClickCallback = delegate(GameObject go) {
				// conMsg is the local captured from LRBtnControll and shared by both handlers, so
				// it is cleared before each query.
				conMsg = string.Empty;
				ChapterData d = LevelModel.inst.GetUsableNextChapter(chapter.NextCId,out conMsg);
				if(d==null && string.IsNullOrEmpty(conMsg)){						
					RBtn.gameObject.SetActive(false);
				}else if(!string.IsNullOrEmpty(conMsg)){
					RBtn.gameObject.SetActive(true);
					ChangeBtnColor(RBtn,true);
					GlobalEvent.dispatch( eEventName.SmallTipsShow,conMsg);
				}else{
					LBtn.gameObject.SetActive(false);
					RBtn.gameObject.SetActive(false);
					d.TotalStar = LevelModel.inst.GetChapterGainTotalStar(d.Id);
					ReLoadAward(d);
					this.DelayRun(1f,()=>{
						LBtn.gameObject.SetActive(true);

						conMsg = string.Empty;
						// Re-queries from the newly shown chapter to decide whether the right
						// button is hidden, greyed, or active again.
						ChapterData nChapterData = LevelModel.inst.GetUsableNextChapter(chapter.NextCId,out conMsg);
						if(nChapterData==null && string.IsNullOrEmpty(conMsg)){
							RBtn.gameObject.SetActive(false);
						}else if(!string.IsNullOrEmpty(conMsg)){
							RBtn.gameObject.SetActive(true);
							ResetLRBtnTween(true,false);
							ChangeBtnColor(RBtn,true);
						}else{
							RBtn.gameObject.SetActive(true);
							ChangeBtnColor(RBtn,false);
							ResetLRBtnTween(true,true);
						}
						
					});
				}
			};//r end
		}
	
	}

	/// <summary>
	/// Enabling a tween also restarts it from its start position. A disabled tween is left wherever
	/// it stopped.
	/// </summary>
	private void ResetLRBtnTween(bool l, bool r){
		LBtn.GetComponent<TweenPosition>().enabled = l;if(l){LBtn.GetComponent<TweenPosition>().ResetToBeginning();}
		RBtn.GetComponent<TweenPosition>().enabled = r;if(r){RBtn.GetComponent<TweenPosition>().ResetToBeginning();}
	}


	/// <summary>
	/// Greying sets the Disabled state and tints the sprite DISABLE_BTN. Otherwise it restores
	/// Normal and WHITE.
	/// </summary>
	private void ChangeBtnColor(FUIButton btn,bool isGrey){
		if(isGrey){
			btn.SetBttonDisableState(UIButtonColor.State.Disabled);
			UISprite m_sp = btn.GetComponent<UISprite>();
			m_sp.color = DefColor.DISABLE_BTN;
		}else{
            btn.SetBttonDisableState(UIButtonColor.State.Normal);
			UISprite m_sp = btn.GetComponent<UISprite>();	
			m_sp.color = DefColor.WHITE;
		}
	}

	/// <summary>
	/// chapterId must be set before the view is shown, because the chapter found from it is used
	/// without a null check.
	/// </summary>
	protected override void  OnShow()
	{
		base.OnShow ();
		chapter = LevelModel.inst.GetChapterById(chapterId);
		string cName = "";
		// The name may hold a literal backslash-n sequence (two characters); the title keeps the
		// part before it, otherwise only the first 4 characters, or the whole name if shorter.
		if(chapter.Name.Contains("\\n"))
			cName = chapter.Name.Substring(0,chapter.Name.IndexOf("\\n"));
		else
			cName = chapter.Name.Substring(0,Math.Min(4,chapter.Name.Length));
		title.GetComponent<UILabel> ().text = cName;

		for (int i=0;i< chapter.Name.Length;i++)
		{
			char c = chapter.Name[i];
			Log.l(c);

		}
		haveStar.GetComponent<UILabel> ().text = chapter.TotalStar.ToString ();
		// InitAwardsView receives the list of already-claimed rewards and builds the rows.
		GameNetBase.getNet<ChapterNet>().GetStarAward(InitAwardsView);

	}
	/// <summary>
	/// Switches the view to another chapter. The panel is hidden, a fresh mCombiner is set up to
	/// reveal gearsPanel, old rows are cleared, and claimed rewards are fetched again.
	/// </summary>
	private void ReLoadAward(ChapterData chapterData){
		gearsPanel.AlphaVisible = false;
		mCombiner = new AsyncCombiner();
		mCombiner.AddCompletionCall(delegate
		                            {
			DelayRun(delegate
			         {
				gearsPanel.alpha = 1;
			});
		});
		Utils.clearChild (gears.transform);
		this.chapterId = chapterData.Id;
		this.chapter = chapterData;
		// The chapter is re-read from ChapterDatas by Id, replacing the object passed in.
		chapter =  LevelModel.inst.ChapterDatas[chapterId];
		string cName = "";
		if(chapter.Name.Contains("\\n"))
			cName = chapter.Name.Substring(0,chapter.Name.IndexOf("\\n"));
		else
			cName = chapter.Name.Substring(0,Math.Min(4,chapter.Name.Length));

		title.GetComponent<UILabel> ().text = cName;
		haveStar.GetComponent<UILabel> ().text = chapter.TotalStar.ToString ();
		GameNetBase.getNet<ChapterNet>().GetStarAward(InitAwardsView);
	

	}
	/// <summary>
	/// Marks claimed tiers on the model data, then creates one row per tier of the shown chapter.
	/// Each row gets icons, a threshold label and a claimed, claimable or not-yet state.
	/// </summary>
	private void InitAwardsView(List<ChapterStarAwardsData> awardsDatas){

		AsyncCombiner combiner = new AsyncCombiner();
		combiner.AddCompletionCall(delegate {
			mCombiner.CreateAsyncHandle().Finish();
		});

		if(awardsDatas!=null&&awardsDatas.Count>0){
			for(int i=0;i<awardsDatas.Count;i++)//awardsDatas 已领取的奖励
			{
				// Each claimed entry names its own chapter. For entry {ChapterId X, Gear "2"}, the
				// tier of chapter X with Gear "2" gets IsGet true. Flags are only ever set here,
				// never cleared.
				List<ChapterStarAwardsData> cAwards = LevelModel.inst.ChapterDatas[awardsDatas[i].ChapterId].Awards;
				for (int j=0;j<cAwards.Count;j++)
				{
					if(cAwards[j].Gear.Equals(awardsDatas[i].Gear))//当前目标星数章节对应要领取的奖励，得到Gear
					{
						cAwards[j].IsGet = true;
					}
				}
			}
		}
		//初始化
		Utils.clearChild (gears.transform);
		for (int k=0;k<chapter.Awards.Count;k++)
		{
			Transform awardItemTF = AddChild(gears,awardItem).transform;
			awardItemTF.name = k.ToString();
			Transform labelVal = awardItemTF.Find("tip/val");
			FUIButton getBtn = awardItemTF.Find("get").GetComponent<FUIButton>();
			Transform getted = awardItemTF.Find("getted");
			Transform noGetted = awardItemTF.Find("noGet");
			labelVal.GetComponent<UILabel>().text = chapter.Awards[k].StarNum;

			UITable itemTable = awardItemTF.Find("awards/Table").GetComponent<UITable>();
			for (int l=0;l<chapter.Awards[k].Items.Length;l++)
			{
				// One handle per award icon, finished from the icon's load-complete callback, so
				// the combiner completes after every icon in every row has loaded.
				AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
				CommonItem ci =  GetWidgets<CommonItem>(Item,itemTable.transform);
                ItemUtils.LoadAwardItem(ci, chapter.Awards[k].Items[l], new GeneralCommonInfo() {
                    C_IsClick = true,                   
                    C_Size = 0.8f,
                    C_Scroll = true,
                    C_CompleteCall = () =>
                    {
                        handle.Finish();
                    }
                }, (GameObject go,CommonInfo info) => 
                {
                    itemTable.repositionNow = true;
                });
			}
			if(chapter.Awards[k].IsGet)
			{
				getBtn.gameObject.SetActive(false);
				getted.gameObject.SetActive(true);
			}
			else 
			if(chapter.TotalStar >= int.Parse(chapter.Awards[k].StarNum))
			{
				string gearNum = chapter.Awards[k].Gear;
				getBtn.gameObject.SetActive(true);
                // Copies k and chapterId into locals so the handler keeps this row's index and
                // chapter. Both would otherwise change with the loop or a later ReLoadAward.
                int index = k;
                string awardChapterId = chapterId;
				getBtn.OnClickCallbackEnabledBtn = delegate(GameObject arg0) {
					GameNetBase.getNet<ChapterNet>().GetGainStarAward(awardChapterId,gearNum,delegate(List<AwardData> param) {
						// An empty award list leaves the row unclaimed and the button visible.
						if(param.Count>0)
						{
							Audio.PlaySound("EffectUI/common_get_goods");
							// Records the claim in LevelModel so later rebuilds show this tier as
							// claimed.
							LevelModel.inst.GetChapterAward(awardChapterId,index);
							getBtn.gameObject.SetActive(false);
							getted.gameObject.SetActive(true);
							CommonGetAwardView giftview = GetWidgets<CommonGetAwardView>(GetAward, RootView.transform.Find("levelLoad"));
							giftview.ShowAwards(param);
						}

					});
				};
			}else{
				getBtn.gameObject.SetActive(false);
                noGetted.gameObject.SetActive(true);
			}
		}
		gears.repositionNow = true;
		GuideDoSomething ();
		// Called only after both loops have created every item handle.
		combiner.RefreshAsyncHandles ();

	}

	/// <summary>
	/// 引导打开某界面时需要触发的代码
	/// </summary>
	void GuideDoSomething()
	{
		GuideModel.inst.OnModulesLoadComplete (GuideEnum.ChapterAward, -1);
	}

	/// <summary>
	/// The clone is forced active whatever the template's own active state is.
	/// </summary>
	private GameObject AddChild(UITable t, GameObject child) {
		GameObject go = NGUITools.AddChild(t.gameObject, child);
		go.SetActive (true);
		return go;
	}

}
