/*
 * Shows match listings for one event in three tabs, each with its own scroll view. Clicking a tab
 * goes through ChangeBtnState, which swaps the highlight and records the shown scroll view in
 * mLaseShowPanel. It then calls RefreshMatchData2 with a round and a state of 4 or 5. The callback
 * clears that scroll view and reloads it with the count of model.DayMatchDataList; its Init and
 * UpdateItem events route each row through SetMatchItem and SetPlayerItem2. currentRound and
 * currentState hold the latest request, and the replay and lineup lookups reuse them. Rows also
 * offer a replay, fetched by GetLogArray and then GetVideoNet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

namespace SpaceTimeBattle
{
    //战场详情界面
    public class SpaceTBFiled : BaseViewWidgets
    {
        /// <summary>
        /// Template that SetRounds clones when the round strip needs more items than UI_TopGrid
        /// already holds.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_DataItem; //每天的item

        /// <summary>
        /// Template that InitField clones for each new row of the shown scroll view.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_MatchItem; //对阵项预设

        /// <summary>
        /// ===========================================
        /// 战场整体选项卡按钮
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Toggle/")]
        public FUIButton UI_MyBattleField; //二级界面战场按钮组件

        [ViewComponentBind(ParentPath = "Content/Toggle/")]
        public FUIButton UI_KFBattleField; //跨服战场按钮组件

        [ViewComponentBind(ParentPath = "Content/Toggle/")]
        public FUIButton UI_FBattleField; //战区战场按钮组件

        /// <summary>
        /// 每个选项卡里的容器滑动界面
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/PanelRoot/")]
        public FUIScrollView UI_MyBattleFieldS; //二级界面战场组件

        [ViewComponentBind(ParentPath = "Content/PanelRoot/")]
        public FUIScrollView UI_KFBattleFieldS; //跨服战场组件

        [ViewComponentBind(ParentPath = "Content/PanelRoot/")]
        public FUIScrollView UI_FBattleFieldS; //战区战场组件



        /// <summary>
        /// ============================
        /// 关闭按钮
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/")]
        public FUIButton UI_CloseBtn; //关闭按钮

        /// <summary>
        /// ===============================
        /// 轮次选择容器
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/TopScroll")]
        public Transform UI_TopGrid; //轮次类型选择顶部二级标签grid

        /// <summary>
        /// In the personal tab its panel alpha is set to 0 to hide the round strip, and the other
        /// two tabs set it back to 1.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/")]
        public UIScrollView UI_TopScroll; //轮次类型选择顶部二级标签scrollView


        /// <summary>
        /// ===========================================
        /// 个人战场
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/")]
        public GameObject UI_MyFiledBtns; //个人战场轮次选择入口

        /// <summary>
        /// Click leads to ShowMyKKBattlefield, which loads state 4 with round 0.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/MyFiledBtns/")]
        public FUIButton UI_MyKKBtn; //跨服战场入口

        /// <summary>
        /// Click leads to ShowMyFBattlefield, which loads state 5 with round 0.
        /// </summary>
        [ViewComponentBind(ParentPath = "Content/Top/MyFiledBtns/")]
        public FUIButton UI_MyFBtn; //战区战场入口
        
        /// <summary>
        /// Number of round items SetRounds shows for the UI_KFBattleField tab.
        /// </summary>
        private int kfRoundNum = 7; //跨服竞技轮次
        /// <summary>
        /// Number of round items SetRounds shows for the UI_FBattleField tab.
        /// </summary>
        private int fRoundNum = 15; //战区竞技轮次

        /// <summary>
        /// Tab button now highlighted; ChangeBtnState compares against it by reference to ignore a
        /// second click on the same tab.
        /// </summary>
        private Transform mLastSelectTab = null; //上一次选择项的Transform
        /// <summary>
        /// Scroll view now visible; InitField parents new rows under it and ClickRound reloads it,
        /// so it must be set before any list reload.
        /// </summary>
        private GameObject mLaseShowPanel = null; //上次显示的滚动界面

        private SpaceTimeBattleModel model;

        /// <summary>
        /// Only round item drawn as selected; RoundItemChange resets it before highlighting the
        /// next one.
        /// </summary>
        Transform lastRoundItem = null; //上次轮次选择项的Transform
        /// <summary>
        /// Round sent with log requests: 0 after entering the personal tab, 1 after entering the
        /// other tabs, and the clicked round after ClickRound's data arrive.
        /// </summary>
        private int currentRound = 0; //当前轮次
        /// <summary>
        /// Either 4 or 5, set in each load callback; sent to RefreshMatchData2 and GetLogArray, and
        /// SetPlayerItem2 applies its promotion and elimination wording only when it is 4.
        /// </summary>
        private int currentState = 0; //当前类型

        /// <summary>
        /// Picks the first tab when shown: if the model reports MissSignUp or IsOut, the
        /// UI_KFBattleField tab opens, otherwise the personal tab does.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            model = SpaceTimeBattleModel.Inst;
            AddListener();
            if (model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp || model.IsOut)
            {
                // ChangeBtnState only hides the previously shown panel, so on first show the other
                // two scroll views are hidden here by hand.
                ShowKFBattlefield(UI_KFBattleField.gameObject);
                UI_MyBattleFieldS.gameObject.SetActive(false);
                UI_FBattleFieldS.gameObject.SetActive(false);
                // isOut is assigned after the first tab opens, so it only affects later clicks on
                // the UI_MyBattleField tab.
                isOut = true;
            }
            else 
            {
                ShowMyBattlefield(UI_MyBattleField.gameObject);
                UI_KFBattleFieldS.gameObject.SetActive(false);
                UI_FBattleFieldS.gameObject.SetActive(false);
                isOut = false; 
            }

        }


        /// <summary>
        /// Wires buttons, scroll view events and the global event. All three scroll views share
        /// InitField and UpdateField, which read whatever panel mLaseShowPanel names. OnDestroy
        /// removes the global listener.
        /// </summary>
        private void AddListener()
        {
            UI_MyBattleField.OnClickCallback = ShowMyBattlefield;
            UI_KFBattleField.OnClickCallback = ShowKFBattlefield;
            UI_FBattleField.OnClickCallback = ShowFBattlefield;

            UI_MyKKBtn.OnClickCallback = ShowMyKKBattlefield;
            UI_MyFBtn.OnClickCallback = ShowMyFBattlefield;
            UI_CloseBtn.OnClickCallback=CloseUI;

            UI_MyBattleFieldS.AddEvent(eFUIScrollViewEvent.Init, InitField, false, false);
            UI_MyBattleFieldS.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateField, false, false);

            UI_KFBattleFieldS.AddEvent(eFUIScrollViewEvent.Init, InitField, false, false);
            UI_KFBattleFieldS.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateField, false, false);

            UI_FBattleFieldS.AddEvent(eFUIScrollViewEvent.Init, InitField, false, false);
            UI_FBattleFieldS.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateField, false, false);

            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType, false);
        }

        /// <summary>
        /// Builds a row the first time the scroll view asks for slot args[0]. Indices past the
        /// loaded list are ignored. The clone is stored in nodeList so the scroll view can later
        /// pass it back to UpdateField for reuse.
        /// </summary>
        void InitField(params object[] args)
        {
            if (args == null) return;
            int index = (int)args[0];
            if (index >= model.DayMatchDataList.Count) return;
            FUIScrollView fuiScroll = mLaseShowPanel.GetComponent<FUIScrollView>();
            GameObject go = NGUITools.AddChild(mLaseShowPanel, UI_MatchItem);
            go.SetActive(true);
            SetMatchItem(go.transform, model.DayMatchDataList[index]);
            fuiScroll.nodeList[index] = go;
            // After each added row the scroll position is reset and the x offset pinned to 27,
            // keeping y, so the list stays aligned while rows are added.
            fuiScroll.GetComponent<UIScrollView>().ResetPosition();
            fuiScroll.transform.localPosition = new Vector3(27, fuiScroll.transform.localPosition.y, 0);
        }
        /// <summary>
        /// Rebinds a recycled row: args[1] is the existing node and args[0] the data index.
        /// Out-of-range indices leave the node untouched.
        /// </summary>
        void UpdateField(params object[] args)
        {
            if (args == null) return;
            int index = (int)args[0];
            if (index >= model.DayMatchDataList.Count || index < 0) return;
            GameObject go = (GameObject)args[1];
            SetMatchItem(go.transform, model.DayMatchDataList[index]);
        }

        /// <summary>
        /// Fills the round strip with roundNum items named "1" to roundNum, so ClickRound can read
        /// the round back from the name. Existing children are reused and only the shortfall is
        /// cloned. For example, with 7 children and 15 rounds, children 0 to 6 are relabelled and 8
        /// new items named "8" to "15" are added. Going back to 7 rounds shows children 0 to 6 and
        /// hides 7 to 14. In both cases item "1" is highlighted, matching the round 1 the tabs
        /// request.
        /// </summary>
        void SetRounds(bool isKF)
        {
            int roundNum = 0;
            int gridChild=UI_TopGrid.childCount;
            if (isKF)
            {
                roundNum = kfRoundNum;
            }
            else 
            {
                roundNum = fRoundNum;
            }
 
            if (roundNum >= gridChild)
            {
                for (int i = 0; i < roundNum; i++)
                {
                    if (i < gridChild)
                    {
                        Transform go = UI_TopGrid.GetChild(i);
                        go.gameObject.name = (i + 1).ToString();
                        go.gameObject.SetActive(true);
                        go.GetComponent<FUIButton>().OnClickCallback = ClickRound;
                        // Both the normal and selected backgrounds carry a label, so both get the
                        // same text.
                        go.transform.Find("normalBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
                        go.transform.Find("selectBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
						if (i == 0) 
						{
							RoundItemChange(go);
						}
                    }
                    else
                    {
                        //需要给巅峰赛战场的列表重新添加选项
                        GameObject obj = NGUITools.AddChild(UI_TopGrid.gameObject, UI_DataItem);
                        obj.gameObject.SetActive(true);
                        obj.gameObject.name = (i + 1).ToString();
                        obj.GetComponent<FUIButton>().OnClickCallback = ClickRound;
                        obj.transform.Find("normalBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
                        obj.transform.Find("selectBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
						if (i == 0) 
						{
							RoundItemChange(obj.transform);
						}
                    }
                }
            }
            else
            {
                for (int i = 0; i < gridChild; i++)
                {
                    Transform go = UI_TopGrid.GetChild(i);
                    if (i < roundNum)
                    {
                        if (i == 0) 
						{
							RoundItemChange(go);
						}
                        go.gameObject.name = (i + 1).ToString();
                        go.gameObject.SetActive(true);
                        go.GetComponent<FUIButton>().OnClickCallback = ClickRound;
                        go.transform.Find("normalBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
                        go.transform.Find("selectBg/label").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Rounds", Lang.get("num_" + (i + 1)));
                    }
                    else
                    {
                        go.gameObject.SetActive(false);
                    }
                }
            }
            // The grid is laid out again after items are shown or hidden, and the scroll view is
            // reset so the strip starts from its first item.
            UI_TopGrid.GetComponent<UIGrid>().Reposition();
            UI_TopScroll.ResetPosition();
        }

		/// <summary>
		/// Keeps a single selected round item by flipping the previous item back to normalBg before
		/// marking the new one with selectBg.
		/// </summary>
		void RoundItemChange(Transform roundTrans)
		{
			if (lastRoundItem != null) 
			{
				lastRoundItem.Find("selectBg").gameObject.SetActive(false);
				lastRoundItem.Find("normalBg").gameObject.SetActive(true);
			}
			lastRoundItem = roundTrans;
			roundTrans.Find("selectBg").gameObject.SetActive(true);
			roundTrans.Find("normalBg").gameObject.SetActive(false);
		}

		/// <summary>
		/// Round item click. Names that do not parse as an int are ignored. The scroll view is
		/// captured at click time, so the reload goes to the panel that was shown then.
		/// currentRound only changes once the server data arrive.
		/// </summary>
		void ClickRound(GameObject go)
		{
            int round = 0;
            if (int.TryParse (go.name, out round)) 
			{
				RoundItemChange (go.transform);
                FUIScrollView scroll = mLaseShowPanel.GetComponent<FUIScrollView>();
                GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData2(round, currentState, () =>
                {
                    currentRound = round;
                    scroll.cleanAll();
                    model.CountFight = false;
                    scroll.reLoad(model.DayMatchDataList.Count);
                });
			}


		}

        private bool isOut = false; //是否淘汰了
        private bool isMyFiled = false; //是否在处于个人战场

        #region 各按钮点击事件

        /// <summary>
        /// While isOut is set, the personal tab shows a tip instead of switching. Otherwise the
        /// round strip is hidden and the sub-buttons shown.
        /// </summary>
        void ShowMyBattlefield(GameObject go)
        {
            if (isOut)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_BattleFiled6"));
            }
            else
            {
                if (!ChangeBtnState(go.transform, UI_MyBattleFieldS.gameObject))
                    return;
                currentRound = 0;
                isMyFiled = true;
                UI_TopScroll.panel.alpha = 0;
                UI_MyFiledBtns.gameObject.SetActive(true);
                // A null argument skips ShowMyKKBattlefield's already-selected check, so entering
                // the tab always loads state 4 and highlights UI_MyKKBtn.
                ShowMyKKBattlefield(null);
            }
        }
        void ShowMyKKBattlefield(GameObject go)
        {
            // A click on the sub-button that already shows selectBg makes no request.
            if (go != null && go.transform.Find("selectBg").gameObject.activeSelf) return;

            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData2(0, 4, () =>
            {
                currentState = 4;
                UI_MyKKBtn.transform.Find("normalBg").gameObject.SetActive(false);
                UI_MyKKBtn.transform.Find("selectBg").gameObject.SetActive(true);

                UI_MyFBtn.transform.Find("normalBg").gameObject.SetActive(true);
                UI_MyFBtn.transform.Find("selectBg").gameObject.SetActive(false);

                // The state 4 thresholds come from the config entries "FailTime4" and "WinTime4".
                // SetPlayerItem2 compares fail and net win counts against them.
                model.OutLine = GameConfig.get<SpaceTimeBattleSysCfg>("FailTime" + 4).num;
                model.PromotionLine = GameConfig.get<SpaceTimeBattleSysCfg>("WinTime" + 4).num;

                UI_MyBattleFieldS.cleanAll();
                model.CountFight = false;
                UI_MyBattleFieldS.reLoad(model.DayMatchDataList.Count);
            });
        }
        /// <summary>
        /// go is dereferenced without a null check, so this handler expects the clicked button. The
        /// state 5 path leaves OutLine and PromotionLine as they were, because SetPlayerItem2 only
        /// reads them when currentState is 4.
        /// </summary>
        void ShowMyFBattlefield(GameObject go)
        {
            if (go.transform.Find("selectBg").gameObject.activeSelf) return;
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData2(0, 5, () =>
            {
                currentState = 5;
                go.transform.Find("normalBg").gameObject.SetActive(false);
                go.transform.Find("selectBg").gameObject.SetActive(true);

                UI_MyKKBtn.transform.Find("normalBg").gameObject.SetActive(true);
                UI_MyKKBtn.transform.Find("selectBg").gameObject.SetActive(false);

                UI_MyBattleFieldS.cleanAll();
                model.CountFight = false;
                UI_MyBattleFieldS.reLoad(model.DayMatchDataList.Count);

            });
        }
        /// <summary>
        /// Loads round 1 of state 4, sets the same thresholds as the personal state 4 load, shows
        /// the round strip and builds kfRoundNum round items.
        /// </summary>
        void ShowKFBattlefield(GameObject go)
        {
            if(!ChangeBtnState(go.transform, UI_KFBattleFieldS.gameObject))
                return;
            isMyFiled = false;
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData2(1, 4, () =>
            {
                currentRound = 1;
                currentState = 4;
                model.OutLine = GameConfig.get<SpaceTimeBattleSysCfg>("FailTime" + 4).num;
                model.PromotionLine = GameConfig.get<SpaceTimeBattleSysCfg>("WinTime" + 4).num;

                UI_TopScroll.panel.alpha = 1;
                UI_MyFiledBtns.SetActive(false);
                SetRounds(true);
                UI_KFBattleFieldS.cleanAll();
                model.CountFight = false;
                UI_KFBattleFieldS.reLoad(model.DayMatchDataList.Count);
            });
        }

        /// <summary>
        /// Same flow as ShowKFBattlefield but with state 5 and fRoundNum round items, and without
        /// setting thresholds.
        /// </summary>
        void ShowFBattlefield(GameObject go)
        {
            //跨服和战区
            if (!ChangeBtnState(go.transform, UI_FBattleFieldS.gameObject))
                return;
            isMyFiled = false;
            GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData2(1, 5, () =>
            {
                currentRound = 1;
                currentState = 5;
                UI_TopScroll.panel.alpha = 1;
                UI_MyFiledBtns.SetActive(false);
                SetRounds(false);

                UI_FBattleFieldS.cleanAll();
                model.CountFight = false;
                UI_FBattleFieldS.reLoad(model.DayMatchDataList.Count);

            });
        }

        #endregion

        /// <summary>
        /// Returns false when the tab is already selected, so callers skip their request. Otherwise
        /// the new panel is shown, the previous tab and panel are reverted, and both are recorded
        /// for later calls.
        /// </summary>
        private bool ChangeBtnState(Transform go,GameObject panel)
        {
            if (mLastSelectTab != null && mLastSelectTab==go)
                return false;
            panel.SetActive(true);
            go.Find("normalBg").gameObject.SetActive(false);
            go.Find("selectBg").gameObject.SetActive(true);
            if (mLastSelectTab != null)
            {
                mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
                mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
            }
            if(mLaseShowPanel!=null)
                mLaseShowPanel.SetActive(false);
            mLastSelectTab = go;
            mLaseShowPanel = panel;
            return true;
        }

        private void CloseUI(GameObject obj)
        {
            Close();
        }

        #region 播放录像的相关设置

        /// <summary>
        /// Fetches the replay for VideoId. A "msg" value of type ErlString is shown as a tip and
        /// ends the flow. Otherwise the response is wrapped in a BattleLogInfo of type
        /// SpaceTimeBattle2 and handed to the BattleBackShow event.
        /// </summary>
        void GetVideoNet(SingleMatchData singleMatchData)
        {
            GameNetBase.getNet<SpaceTimeBattleNet>().GetVideo(singleMatchData.VideoId, (msg) =>
            {
                object er = msg.getValue("msg");
                if (er is ErlString)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)er).getValueString());
                    return;
                }
                model.CurrentEnemy = singleMatchData.AttackData;
                BattleLogInfo backUiInfo = new BattleLogInfo
                {
                    logId = singleMatchData.VideoId.ToString(),
                    type = Def.eSceneType.SpaceTimeBattle2,
                    logMsg = msg,
                };
                SyncUiEvent uiEvent = new SyncUiEvent(backUiInfo);

                #region 开启存储点设置
                var view = Facade.getModuleView<SpaceTimeBattleController, SpaceTimeBattleView>();
                if (view!=null)
                {
                    // The history handler is set only when the module view exists.
                    RootView.SetHistoryHandler<SpaceTBViewHistoryHandler>();
                }
                // Registered before the event is dispatched and TryFinish is called, so
                // SpaceTimeBattleClose is dispatched when the combiner completes.
                uiEvent.Combiner.AddCompletionCall(() => 
                {
                    GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose);
                });
                #endregion

                GlobalEvent.dispatch(eEventName.BattleBackShow, uiEvent);
                uiEvent.TryFinish();
            });
        }
        #endregion

        /// <summary>
        /// Binds one row: the left side is AttackData and the right side DefensiveData. If a side
        /// is missing, the attack side counts as the winner exactly when it is present, and the
        /// score labels are blanked. Otherwise the attack side wins only on a strictly higher
        /// score, so a 3 to 3 tie marks the right side as winner.
        /// </summary>
        void SetMatchItem(Transform go, SingleMatchData singleMatchData)
        {
            bool victory = false;
            Transform playerLeft = go.Find("PlayerItemL");
            Transform playerRight = go.Find("PlayerItemR");
            FUILabel goLabelA = go.Find("LabelState").GetComponent<FUILabel>();
            FUILabel bLabelB = goLabelA.transform.Find("Label").GetComponent<FUILabel>();
            FUILabel goLabelC = go.Find("LabelCountdown").GetComponent<FUILabel>();
            FUIButton videoBtn = go.Find("Video").GetComponent<FUIButton>();
            if (singleMatchData.AttackData == null || singleMatchData.DefensiveData == null)
            {
                if (singleMatchData.AttackData == null) victory = false;
                else victory = true;
                goLabelA.text = string.Empty;
                bLabelB.text = string.Empty;
                goLabelC.text = string.Empty;
            }
            else
            {
                victory = singleMatchData.AttackData.score > singleMatchData.DefensiveData.score;
                goLabelA.text = singleMatchData.AttackData.score.ToString();
                bLabelB.text = singleMatchData.DefensiveData.score.ToString();
                if (victory)
                {
                    // The winner's score gets the gold gradient and the loser's the red one, with
                    // both swapped when victory is false.
                    goLabelA.gradientTop = new Color(1, 240 / 255f, 203 / 255f);
                    goLabelA.gradientBottom = new Color(1, 168 / 255f, 0);
                    bLabelB.gradientTop = new Color(1, 150 / 255f, 150 / 255f);
                    bLabelB.gradientBottom = new Color(200 / 255f, 5 / 255f, 0);
                }
                else
                {
                    bLabelB.gradientTop = new Color(1, 240 / 255f, 203 / 255f);
                    bLabelB.gradientBottom = new Color(1, 168 / 255f, 0);
                    goLabelA.gradientTop = new Color(1, 150 / 255f, 150 / 255f);
                    goLabelA.gradientBottom = new Color(200 / 255f, 5 / 255f, 0);
                }
                goLabelA.fontSize = 48;
                bLabelB.fontSize = 48;
                goLabelC.text = string.Empty;
            }
            // The button is always shown. The handler checks its preconditions on click: both
            // sides present, a nonzero VideoId, and a FightVersion equal to the local battle
            // version.
            videoBtn.gameObject.SetActive(true);
            // Assigned rather than added, so a recycled row drops the previous row's handler and
            // its captured match data.
            videoBtn.OnClickCallback = (GameObject obj) =>
            {
                int roundNum = 0;
                if (singleMatchData.AttackData == null || singleMatchData.DefensiveData == null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_BattleFiled4"));
                    return;
                }
                if (singleMatchData.VideoId == 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition8"));
                    return;
                }
                if (!BattleSystemConfig.GetBattleVersion().Equals(singleMatchData.FightVersion))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                    return;
                }
                // Camp passed to BattleBackModel: 1 when the left side won, inverted when the
                // model's IsChangeDirection is set.
                roundNum = victory ? 1 : 0;
                if (isMyFiled)
                    currentRound = Convert.ToInt32(singleMatchData.MatchTime);
                // Requests logs for both ids joined by a comma. Each result whose Uid equals the
                // attack strId refreshes the attack side's teams, and any other result refreshes
                // the defensive side. The team lists are cleared and refilled, and GuardTeams is
                // replaced by a new dictionary.
                GameNetBase.getNet<SpaceTimeBattleNet>().GetLogArray(singleMatchData.AttackData.strId + "," + singleMatchData.DefensiveData.strId, currentRound, currentState, (arr) =>
                {
                    for (int i = 0; i < arr.Count; i++)
                    {
                        if (singleMatchData.AttackData.strId == arr[i].Uid)
                        {
                            singleMatchData.AttackData.AttackTeams.Clear();
                            singleMatchData.AttackData.AttackTeams.AddRange(arr[i].AttackTeams);
                            singleMatchData.AttackData.GuardTeams = new Dictionary<int, HeroData>(arr[i].GuardTeams);
                        }
                        else
                        {
                            singleMatchData.DefensiveData.AttackTeams.Clear();
                            singleMatchData.DefensiveData.AttackTeams.AddRange(arr[i].AttackTeams);
                            singleMatchData.DefensiveData.GuardTeams = new Dictionary<int, HeroData>(arr[i].GuardTeams);
                        }
                    }

                    TeamFightLoadingModel.inst.CurrentBattleInfo = model.GetRecordRole(singleMatchData);
                    TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.SpaceTimeBattleF;

                    if (SpaceTimeBattleModel.Inst.IsChangeDirection)
                        roundNum = 1 - roundNum;
                    // The attack score is stored before GetVideoNet starts, after the battle info
                    // for the loading screen is built.
                    model.WinNum = singleMatchData.AttackData.score;
                    BattleBackModel.inst.GameOverCamp = roundNum;
                    GetVideoNet(singleMatchData);
                });

            };

            SetPlayerItem2(playerLeft, singleMatchData.AttackData, victory, singleMatchData.MatchTime);
            SetPlayerItem2(playerRight, singleMatchData.DefensiveData, !victory, singleMatchData.MatchTime);
        }
        /// <summary>
        /// Fills one player card. The winner's status text depends on netWins, which is FightNum
        /// minus FailNum. For example, FightNum 5 and FailNum 0 with PromotionLine 5 gives netWins
        /// 5, which in state 4 picks Competition13. In state 4, when the match is over,
        /// currentRound is 7 (the same value as kfRoundNum) and FailNum is 1, the text is also
        /// Competition13. Other winners get Summit_DanMinWin with netWins.
        /// </summary>
        void SetPlayerItem2(Transform go, PlayerData data, bool victory, long matchTime)
        {
            FUILabel goLabelA = go.Find("ServerLab").GetComponent<FUILabel>();
            FUILabel goLabelV = go.Find("PlayerName").GetComponent<FUILabel>();
            FUILabel goLabelS = go.Find("VorF/LabelVF").GetComponent<FUILabel>();
            UISprite goSpriteV = go.Find("VorF").GetComponent<UISprite>();
            FUITexture goAvar = go.Find("Head").GetComponent<FUITexture>();
            FUILabel goLabelL = go.Find("Head/Level").GetComponent<FUILabel>();
            GameObject goNotOpen = go.Find("NotOpen").gameObject;
            if (data != null)
            {
                goLabelA.text = data.serverName;
                goLabelV.text = data.playerName;
                goSpriteV.gameObject.SetActive(true);
                goNotOpen.SetActive(false);
                goAvar.gameObject.SetActive(true);
                GameUtils.SetIcon(RoleSkinModel.inst.GetStyleWithSkinSid(data.playerHead), goAvar);
                goLabelL.text = data.playerEx.ToString();
                if (victory)
                {
                    int netWins = data.FightNum - data.FailNum;
                    if (netWins == 1)
                        goLabelS.text = Lang.get("galaxyRTPVP_error_battle_win");
                    else if (currentState == 4 && data.FailNum == 0 && netWins >= model.PromotionLine)
                        goLabelS.text = Lang.get("SpaceTimeBattle_Competition13");
                    else if (currentState == 4 && model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver && currentRound == 7 && data.FailNum == 1)
                        goLabelS.text = Lang.get("SpaceTimeBattle_Competition13");
                    else
                        goLabelS.text = Lang.get("Summit_DanMinWin", netWins);
                }
                else
                {
                    // For the loser, FailNum of 0 or 1 gives the plain fail text. In state 4,
                    // reaching OutLine gives Competition7. Otherwise Competition6 shows the count,
                    // so FailNum 2 with OutLine 3 shows 2.
                    int failCount = data.FailNum;
                    if (failCount <= 1)
                        goLabelS.text = Lang.get("galaxyRTPVP_error_battle_fail");
                    else if (currentState == 4 && failCount >= model.OutLine)
                    {
                        goLabelS.text = Lang.get("SpaceTimeBattle_Competition7");
                    }
                    else
                        goLabelS.text = Lang.get("SpaceTimeBattle_Competition6", data.FailNum);
                }
                goLabelS.effectColor = victory ? new Color(123 / 255f, 8 / 255f, 10 / 255f) : new Color(33 / 255f, 33 / 255f, 33 / 255f, 255 / 255f);
                goSpriteV.spriteName = victory ? "victory" : "fail";
                // Clicking the head fetches this player's lineup for the current round and state,
                // copies the first result into data, and opens ChallengeMaster with the status
                // text and victory flag. An empty result opens nothing.
                go.Find("Head").GetComponent<FUIButton>().OnClickCallback = (GameObject obj) =>
                {
                    if (isMyFiled)
                        currentRound = Convert.ToInt32(matchTime);
                    GameNetBase.getNet<SpaceTimeBattleNet>().GetLogArray(data.strId, currentRound, currentState, (arr) =>
                    {
                        if (arr.Count > 0)
                        {
                            data.AttackTeams.Clear();
                            data.AttackTeams.AddRange(arr[0].AttackTeams);
                            data.GuardTeams = new Dictionary<int, HeroData>(arr[0].GuardTeams);
                            var challengeMaster =   GetWidgets<ChallengeMaster>(RootView.ViewInfo.DicGet("ChallengeMaster"), transform);
                            challengeMaster.SetData(data, goLabelS.text, victory);
                        }
                    });
                };
            }
            else
            {
                // A missing player shows placeholder texts and the NotOpen marker, with the result
                // sprite and head hidden.
                goLabelA.text = Lang.get("Army_boss_notMatch");
                goLabelV.text = Lang.get("SpaceTimeBattle_BattleFiled3");
                goSpriteV.gameObject.SetActive(false);
                goAvar.gameObject.SetActive(false);
                goNotOpen.SetActive(true);
            }

        }

        /// <summary>
        /// Removes the SpaceTimeBattleTypeChage listener added by AddListener.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }

        /// <summary>
        /// Any SpaceTimeBattleTypeChage event closes the view, whatever its arguments.
        /// </summary>
        void ChangMatchType(params object[] args)
        {
            Close();
        }
    }
}
