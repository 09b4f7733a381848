/*
 * Shows the rank reward tables for three stages of the space-time battle, switched by three tab
 * buttons. Awake loads the three reward config tables into lists, then Start wires events and
 * selects the preliminary tab. Selecting a tab sets the title, tip text and awardType, then
 * reloads the scroll view. The scroll view's Init and UpdateItem callbacks read the list chosen by
 * awardType and build each row's medal, rank label and a grid of CommonItem reward widgets. A
 * stage type-change event closes the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace SpaceTimeBattle
{
	public	class SpaceTBRankRaward : BaseViewWidgets
	{
		FUIScrollView commonScrollview;
		FUIButton closeBtn;
		
		FUILabel tittle;
		/// <summary>
		/// Chooses which list GetAwardCount, the scroll callbacks and SetMedal read; a value other
		/// than Preliminary, Finals or Knockout gives a count of 0.
		/// </summary>
		eSpaceTimeBattleType awardType ;
		Transform mcommonItem;
		GameObject rankAwardItem;
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_PreliminariesBtn;
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_finalBtn;
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_kfBtn;
        [ViewComponentBind(ParentPath = "Content/CenterAward/")]
        public FUILabel UI_tip2;
        /// <summary>
        /// The tab currently drawn as selected; null until the first Select.
        /// </summary>
        GameObject lastClickBtn;
        protected override void Awake()
        {
            base.Awake();
            Transform content = transform.Find("Content");
			commonScrollview = content.Find("CenterAward/AwardScroll").GetComponent<FUIScrollView>();
			closeBtn = content.Find("closeBtn").GetComponent<FUIButton>();
			tittle = content.Find("tittleBg/tittle").GetComponent<FUILabel>();
			rankAwardItem = content.Find("rankAwardItem").gameObject;
			// Template transform from which each reward widget in a row's grid is created.
			mcommonItem = ViewInfo.DicGet("CommonItem");
            // The lists must be filled here, before Start's Select triggers the first reload.
            SetAwardList();
        }
        protected override void Start()
        {
            base.Start();
            AddListener();
            // AddListener runs first so the Init events raised by the reload in Select reach
            // OnInitAward.
            Select(UI_PreliminariesBtn.gameObject);
        }
		void AddListener()
		{
			commonScrollview.AddEvent(eFUIScrollViewEvent.Init, OnInitAward);
			commonScrollview.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAward);
			closeBtn.OnClickCallback = CloseView;
			GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
            UI_PreliminariesBtn.OnClickCallback = Select;
            UI_finalBtn.OnClickCallback = Select;
            UI_kfBtn.OnClickCallback = Select;
		}
        void Select(GameObject go)
        {
            // Picking the tab that is already selected returns without reloading; otherwise the
            // previous tab goes back to blue.
            if (lastClickBtn != null)
            {
                if (lastClickBtn == go)
                    return;
                SetBtn(lastClickBtn, false);
            }
            SetBtn(go, true);
            lastClickBtn = go;
            // Tabs are told apart by GameObject name; a name matching none keeps the old texts and
            // awardType but still reloads.
            if (go.name == "PreliminariesBtn")
            {
                tittle.text =Lang.get( "SpaceTimeBattle_PreliminaryTitle");
                UI_tip2.text = Lang.get("SpaceTimeBattle_PreliminaryTip");
                awardType = eSpaceTimeBattleType.Preliminary;
            }
            else if (go.name == "finalBtn")
            {
                tittle.text = Lang.get("SpaceTimeBattle_FinalTitles");
                UI_tip2.text = Lang.get("SpaceTimeBattle_FinalTip");
                awardType = eSpaceTimeBattleType.Finals;
            }
            else if (go.name == "kfBtn")
            {
                tittle.text = Lang.get("SpaceTimeBattle_KFTitle");
                UI_tip2.text = Lang.get("SpaceTimeBattle_KnockoutTip");
                awardType = eSpaceTimeBattleType.Knockout;
            }
            SetRawardData();
        }

        /// <summary>
        /// The selected tab uses the red sprite at depth 3 so it draws above the blue tabs at depth
        /// 1.
        /// </summary>
        void SetBtn(GameObject go, bool red)
        {
           FUIButton  btn =  go.GetComponent<FUIButton>();
            if (red)
            {
                btn.normalSprite = "tab_red";
                btn.GetComponent<UISprite>().depth = 3;
            }
            else
            { 
                btn.normalSprite = "tab_blue";
                btn.GetComponent<UISprite>().depth = 1;
            }
        }
		void CloseView(GameObject arg0)
		{
			Close();
		}

        /// <summary>
        /// Same mapping from awardType to list as the switch in SetRawardData, used for bounds
        /// checks.
        /// </summary>
        int GetAwardCount()
        {
            if (awardType == eSpaceTimeBattleType.Preliminary)
                return preliminaryAwardList.Count;
            if (awardType == eSpaceTimeBattleType.Finals)
                return finalAwardList.Count;
            if (awardType == eSpaceTimeBattleType.Knockout)
                return KnockoutAwardList.Count;
            return 0;
        }
		
		void OnUpdateAward(System.Object[] args)
		{
			if(args == null)
				return;
			int index = (int)args[0];
			// Indices outside the current list leave the recycled row unchanged.
			if(index >= GetAwardCount() || index < 0)
				return;
			GameObject go = (GameObject)args[1];
            // Each config type keeps its rewards in a differently named field: awards, finalawards
            // or knockawards.
            if (awardType == eSpaceTimeBattleType.Preliminary)
            {
                SetAwardItem(go, preliminaryAwardList[index].id, preliminaryAwardList[index].awards);
            }
            else if (awardType == eSpaceTimeBattleType.Finals)
            {
                SetAwardItem(go, finalAwardList[index].id, finalAwardList[index].finalawards);
            }
            else if(awardType == eSpaceTimeBattleType.Knockout)
            {
                SetAwardItem(go, KnockoutAwardList[index].id, KnockoutAwardList[index].knockawards);
            }
		}
		void OnInitAward(System.Object[] args)
		{
			if(args == null)
				return;
			int index = (int)args[0];
			if(index >= GetAwardCount())
			{
				return;
			}
			// New rows are cloned from rankAwardItem under the scroll view.
			GameObject go = NGUITools.AddChild(commonScrollview.gameObject, rankAwardItem);
            if (awardType == eSpaceTimeBattleType.Preliminary)
            {
                SetAwardItem(go, preliminaryAwardList[index].id, preliminaryAwardList[index].awards);
            }
            else if (awardType == eSpaceTimeBattleType.Finals)
            {
                SetAwardItem(go, finalAwardList[index].id, finalAwardList[index].finalawards);
            }
            else if (awardType == eSpaceTimeBattleType.Knockout)
            {
                SetAwardItem(go, KnockoutAwardList[index].id, KnockoutAwardList[index].knockawards);
            }
            // Storing the row in nodeList lets later UpdateItem events reuse it for other indices.
            commonScrollview.nodeList[index] = go;
			commonScrollview.GetComponent<UIScrollView>().ResetPosition();
		}
        List<SpaceTimeBattleRankCfg> preliminaryAwardList = new List<SpaceTimeBattleRankCfg>(); 
        List<SpaceTBFinalAwardCfg> finalAwardList = new List<SpaceTBFinalAwardCfg>();
        List<SpaceTBEliminationCfg> KnockoutAwardList = new List<SpaceTBEliminationCfg>(); 
        public void SetRawardData()
		{
			// cleanAll removes the previous tab's rows, so reLoad rebuilds every row for the new
			// count.
			commonScrollview.cleanAll ();
            int count=0;
            switch (awardType)
            {
                case eSpaceTimeBattleType.Preliminary:
                  count = preliminaryAwardList.Count;
                    break;
                case eSpaceTimeBattleType.Knockout :
                    count = KnockoutAwardList.Count;
                    break;
                case eSpaceTimeBattleType.Finals :
                    count = finalAwardList.Count;
                    break;

            }
			commonScrollview.reLoad(count);
		}
        
        /// <summary>
        /// Copies each table's values in the dictionary's enumeration order, which sets the row
        /// order on screen.
        /// </summary>
        void SetAwardList()
        {
            Dictionary<string, ConfigData> preliminaryAwardCfg = Config.getConfig<SpaceTimeBattleRankCfg>();
            preliminaryAwardList.Clear();//预选赛
            foreach (ConfigData config in preliminaryAwardCfg.Values)
            {
                SpaceTimeBattleRankCfg cfg = config as SpaceTimeBattleRankCfg;
                preliminaryAwardList.Add(cfg);
            }
            Dictionary<string, ConfigData> finalAwardCfg = Config.getConfig<SpaceTBFinalAwardCfg>();
            finalAwardList.Clear();//总决赛
            foreach (ConfigData config in finalAwardCfg.Values)
            {
                SpaceTBFinalAwardCfg cfg = config as SpaceTBFinalAwardCfg;
                finalAwardList.Add(cfg);
            }
            Dictionary<string, ConfigData> knockoutAwardCfg = Config.getConfig<SpaceTBEliminationCfg>();
            foreach (ConfigData config in knockoutAwardCfg.Values)
            {
                SpaceTBEliminationCfg cfg = config as SpaceTBEliminationCfg;
                KnockoutAwardList.Add(cfg);
            }
        }

        /// <summary>
        /// ranknum is the config id, used both as the medal key and as the rank text.
        /// </summary>
        void SetAwardItem(GameObject go, string ranknum, int[][] awards)
        { 
            UISprite medal = go.transform.Find("medal").GetComponent<UISprite>();
            SetMedal(medal, ranknum);
            go.transform.Find("rank").GetComponent<FUILabel>().setText(ranknum);
            UIGrid grid = go.transform.Find("Scroll/grid").GetComponent<UIGrid>();
			go.SetActive (true);
            InitCommonItem(grid, awards);
	    }

        void SetMedal(UISprite medal, string rank)
        {

            // Knockout rows never show a medal. Otherwise ids "1", "2" and "3" get gold, silver
            // and bronze, and any other id, for example "4", hides the medal.
            if (awardType == eSpaceTimeBattleType.Knockout)
            {
                medal.gameObject.SetActive(false);
                return;
            }
            medal.gameObject.SetActive(true);
            if (rank == "1")
            {
                medal.spriteName = "medal_gold";
            }
            else if (rank == "2")
            {
                medal.spriteName = "medal_silver";
            }
            else if (rank == "3")
            {
                medal.spriteName = "medal_bronze";
            }
            else
                medal.gameObject.SetActive(false);
        }
		void InitCommonItem(UIGrid grid, int[][] _award)
		{
			// Old reward widgets are cleared first because recycled rows keep the grid from their
			// previous index.
			Utils.clearChild (grid.transform);
            int len = _award.Length;
			for (int i = 0; i < len; i++)
			{
				CommonItem item  = GetWidgets<CommonItem> (mcommonItem, grid.transform);
				// Each award entry is one int array handed to LoadAwardItem; the widget allows
				// clicks, scrolling and tips.
				ItemUtils.LoadAwardItem(item, _award[i],new GeneralCommonInfo(){
					C_IsClick = true,
					C_Scroll = true,
					C_ShowTips = true
				},(GameObject go,CommonInfo info)=>{
                    if (i == len - 1)
                        grid.repositionNow = true;
			    });
                
            }
            // Assumes the grid's parent holds a UIScrollView and snaps it back to its start for
            // the newly filled row.
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }
        void ChangMatchType(System.Object[] args)
        {
            // The view closes on a stage change instead of refreshing, so reopening it reloads the
            // tables.
            Close();
        }	
	}

}
