/*
 * Drives the space-time battle screen. It shows the player's own name and model, a round label,
 * and an opponent panel whose content depends on the model's match state. A one-second timer
 * counts down to the next match time. When that time runs out, it either asks the network for
 * match data and replays the first recorded match, or refetches battle info and redraws. Refresh
 * runs on show and again whenever the match-type event fires, so it has to work on repeated calls.
 */
using System;
using UnityEngine;
using BattleSystem;

namespace SpaceTimeBattle
{
    public class SpaceTBCNewView : BaseViewWidgets
    {
        [ViewComponentBind(ParentPath = "Content/")]
        public FUILabel UI_RoundsLab;

        [ViewComponentBind(ParentPath = "Content/")]
        public GameObject UI_TimeContainer;
        [ViewComponentBind(ParentPath = "Content/TimeContainer/")]
        public FUILabel UI_TimeNotice;
        [ViewComponentBind(ParentPath = "Content/TimeContainer/")]
        public FUILabel UI_label1;
               
        [ViewComponentBind(AbsolutePath = "Content/ModelRoot/models/My")]
        public Transform MyModelPos;
        [ViewComponentBind(AbsolutePath = "Content/ModelRoot/models/Target")]
        public Transform TargetModelPos;           

        [ViewComponentBind(AbsolutePath = "Content/ModelRoot/Roles/MySelf")]
        public Transform MyRoleUI;
        [ViewComponentBind(AbsolutePath = "Content/ModelRoot/Roles/Target")]
        public Transform TargetRoleUI;
                
        [ViewComponentBind(ParentPath = "Content/ModelRoot/")]
        public Camera UI_RoleCamera;
        [ViewComponentBind(ParentPath = "Content/ModelRoot/")]
        public FUITexture UI_RoleTex;
        [ViewComponentBind(ParentPath = "Content/ModelRoot/Roles/")]
        public GameObject UI_NotOpen;                

        /// <summary>
        /// Becomes true once a model loaded with isOtherPalyer set finishes loading. In this view
        /// that is only the player's own model, and after that ShowMyself does nothing on later
        /// calls.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Cached singleton taken in OnShow; Refresh, UpdateTime and LookVideo all read match state
        /// from it, so OnShow must run before any of them.
        /// </summary>
        private SpaceTimeBattleModel model;



        protected override void OnShow()
        {
            base.OnShow();
            model = SpaceTimeBattleModel.Inst;

            AddListener();
            // The camera draws into a temporary screen-sized texture with an 8-bit depth buffer,
            // which is shown through UI_RoleTex. OnDestroy hands the same texture back with
            // ReleaseTemporary.
            UI_RoleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8);
            UI_RoleCamera.targetTexture.filterMode = FilterMode.Point;

            UI_RoleTex.mainTexture = UI_RoleCamera.targetTexture;

            ShowMyself();
            Refresh();
            
            // The IsInvoking guard stops a second OnShow from stacking another repeating timer.
            // The first tick runs at once, then once every second.
            if (!IsInvoking("UpdateTime"))
                InvokeRepeating("UpdateTime", 0f, 1f);          
        }

        void AddListener()
        {
            // The same handler is removed in OnDestroy, so the global event does not keep calling
            // a destroyed view.
            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RenderTexture.ReleaseTemporary(UI_RoleCamera.targetTexture);          
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
        }

        void ChangMatchType(params object[] args)
        {
            Refresh();
        }

        public void Refresh()
        {
            // The round number picks a localized word key; for example, round 3 looks up "num_3"
            // and puts the result into the rounds text.
            string roundDesc = Lang.get("num_" + model.CurrentRound);
            UI_RoundsLab.text = Lang.get("SpaceTimeBattle_Rounds", roundDesc);            

            UI_TimeContainer.SetActive(true);
            // There are four branches. InTheGame shows the opponent's name and model. Prepare
            // hides the opponent and shows the not-open marker. TurnEmpty shows the panel with a
            // placeholder name and a blank server. Any other state hides the opponent, the marker
            // and the countdown.
            if (model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.InTheGame)
            {
                UI_NotOpen.SetActive(false);
                TargetRoleUI.gameObject.SetActive(true);
                ShowRoleUI(TargetRoleUI, model.CurrentTarget.playerData);
                LoadRoleModel(model.CurrentTarget.playerData.playerHead, false, TargetModelPos, TargetRoleUI);
                UI_label1.text = Lang.get("GuildFight_Apply_Hint7");
            }
            else if (model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare)
            {
                TargetRoleUI.gameObject.SetActive(false);
                UI_NotOpen.SetActive(true);
                UI_label1.text = Lang.get("GuildFight_Apply_Hint3");
            }
            else if (model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.TurnEmpty)
            {
                TargetRoleUI.gameObject.SetActive(true);
                UI_NotOpen.SetActive(true);
                TargetRoleUI.Find("Name").GetComponent<FUILabel>().text = Lang.get("SpaceTimeBattle_Competition15");
                TargetRoleUI.Find("ServerName").GetComponent<FUILabel>().text = string.Empty;
            }
            else
            {
                TargetRoleUI.gameObject.SetActive(false);
                UI_NotOpen.SetActive(false);
                UI_TimeContainer.SetActive(false);
            }
        }

        void ShowMyself()
        {
            if (isRefresh) return;
            MyRoleUI.Find("Name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
            MyRoleUI.Find("ServerName").GetComponent<FUILabel>().setText(UserInfoModel.inst.ServerName);
            LoadRoleModel(UserInfoModel.inst.Style, true, MyModelPos, MyRoleUI);
        }

        void UpdateTime()
        {
            // The remaining seconds are formatted as hours:minutes:seconds.
            int time = STime.getRemainingTime(model.NextMatchTime);
            UI_TimeNotice.text = Utils.SecondFormat(time, "h:m:s");

            // A NextMatchTime of 0 means no match is scheduled, so no request is sent even though
            // the remaining time is not positive.
            if (model.NextMatchTime != 0 && time <= 0)
            {
                if (model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.InTheGame)
                {                    
                    // When the countdown ends during a game, the callback replays the first entry
                    // of DayMatchDataList, but only if the list is not empty.
                    GameNetBase.getNet<SpaceTimeBattleNet>().RefreshMatchData3(Convert.ToInt32(model.NextMatchTime), 
                        () => { if (model.DayMatchDataList.Count > 0) LookVideo(model.DayMatchDataList[0]); });
                }
                else
                    GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(Refresh);
            }
        }

        void LoadRoleModel(string style, bool isOtherPalyer, Transform standPos, Transform uiRole)
        {
            // Clearing the stand point and the effect root first keeps repeated loads from piling
            // models and effects on top of each other.
            Utils.clearChild(standPos);
            Transform EffectRoot = uiRole.Find("EffectRoot");
            Utils.clearChild(EffectRoot);
            ShowRoleEx reex = GameUtils.SetSkinRoleModel(style, standPos, !isOtherPalyer, (ShowRoleEx rex) =>
                    {
                        // Resets the loaded model to the stand point's origin.
                        rex.LoadedAssets.transform.localPosition = Vector3.zero;
                        if (isOtherPalyer) isRefresh = true;
                    });
        }

        void ShowRoleUI(Transform roleUI, MatchPlayerData playerData)
        {
            roleUI.Find("Name").GetComponent<FUILabel>().setText(playerData.playerName);
            roleUI.Find("ServerName").GetComponent<FUILabel>().setText(playerData.serverName);                  
        }

        void LookVideo(SingleMatchData singleMatchData)
        {
            // A VideoId of 0 means there is no recording, so a tip is shown instead.
            if (singleMatchData.VideoId == 0)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition8"));
                return;
            }

            // The recording's fight version must match the current battle version exactly, or the
            // replay is refused.
            if (!BattleSystemConfig.GetBattleVersion().Equals(singleMatchData.FightVersion))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                return;
            }

            // The winner side is 1 when the attacker scored more, and 0 otherwise, ties included.
            // IsChangeDirection flips it: attack 3 against defense 2 gives 1, and flipped it gives
            // 0.
            int pos = singleMatchData.AttackData.score > singleMatchData.DefensiveData.score ? 1 : 0;
            TeamFightLoadingModel.inst.CurrentBattleInfo = model.GetRecordRole(singleMatchData);
            TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.SpaceTimeBattleF;
            if (SpaceTimeBattleModel.Inst.IsChangeDirection) pos = 1 - pos;
            model.WinNum = singleMatchData.AttackData.score;
            BattleBackModel.inst.GameOverCamp = pos;
            GameNetBase.getNet<SpaceTimeBattleNet>().GetVideo(singleMatchData.VideoId, (ErlKVMessage msg) =>
            {
                // An ErlString under "msg" is error text from the server; it is shown as a tip and
                // the replay stops.
                var errType = msg.getValue("msg");

                if (errType is ErlString)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)errType).getValueString());
                    return;
                }

                model.CurrentEnemy = singleMatchData.AttackData;                
                SyncUiEvent syncEvent = new SyncUiEvent(
                    new BattleLogInfo { logId = singleMatchData.VideoId.ToString(), type = Def.eSceneType.SpaceTimeBattle2, logMsg = msg }
                );

                // The close event is registered as a completion call before the event is
                // dispatched and TryFinish runs, so the screen closes when the replay sequence
                // completes.
                syncEvent.Combiner.AddCompletionCall(() =>
                {
                    GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose);
                });
                GlobalEvent.dispatch(eEventName.BattleBackShow, syncEvent);
                syncEvent.TryFinish();
            }
            );
        }
    }
}
