/*
 * Shows the end-of-round screen for the space-time battle in one of two modes, picked on every
 * OnShow from SpaceTimeBattleModel.Inst.CurrentType. In the finals-over mode it draws up to three
 * winners' role models through a camera into a temporary render texture and labels them with name
 * and server. In any other mode it fills a recycling scroll view from PromotionList, shows the
 * dates of the next stage from process config, and shows a join button only to a promoted local
 * player. Awake must run before OnShow, because ShowWinner indexes the transforms cached there. A
 * global type-change event closes this child view so the parent can choose another, and OnDestroy
 * removes that listener and releases the render texture.
 */
using System;
using UnityEngine;
namespace SpaceTimeBattle
{
    public class SpaceTBMatchOverView : BaseViewWidgets
    {
        /// <summary>
        /// Filled in Awake from the first three children of "Content/WinnerRoot/models"; slot i is
        /// the stand position for winner i.
        /// </summary>
        private Transform[] modelsTrans = new Transform[3];
        /// <summary>
        /// Filled in Awake from the first three children of Roles; slot i pairs with modelsTrans[i]
        /// and must hold Name, ServerName and EffectRoot children.
        /// </summary>
        private Transform[] rolesTrans = new Transform[3];
        [ViewComponentBind(ParentPath = "Content/")]
        public UnityEngine.GameObject UI_RiseRoot;
        [ViewComponentBind(ParentPath = "Content/")]
        public UnityEngine.GameObject UI_WinnerRoot;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/")]
        public FUIScrollView UI_ScrollView;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/")]
        public UnityEngine.GameObject UI_RoleItem;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/")]
        public FUILabel UI_Tips1;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/")]
        public FUILabel UI_Tips2;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/")]
        public UnityEngine.GameObject UI_JoinContent;
        [ViewComponentBind(ParentPath = "Content/RiseRoot/JoinContent/")]
        public FUIButton UI_JoinBtn;
        [ViewComponentBind(ParentPath = "Content/WinnerRoot/Roles/")]
        public FUIButton UI_0;
        [ViewComponentBind(ParentPath = "Content/WinnerRoot/Roles/")]
        public FUIButton UI_1;
        [ViewComponentBind(ParentPath = "Content/WinnerRoot/Roles/")]
        public FUIButton UI_2;
        [ViewComponentBind(ParentPath = "Content/WinnerRoot/")]
        public Camera UI_RoleCamera;
        [ViewComponentBind(ParentPath = "Content/WinnerRoot/")]
        public FUITexture UI_RoleTex;
        /// <summary>
        /// Set from the singleton at the start of each OnShow, so every later callback reads the
        /// same model.
        /// </summary>
        SpaceTimeBattleModel model;
        protected override void Awake()
        {
            base.Awake();
            // GetChild(i) for i = 0..2 needs at least three children under each root, or Awake
            // throws.
            Transform modelRoot = transform.Find("Content/WinnerRoot/models");
            Transform roleRoot = transform.Find("Content/WinnerRoot/Roles");
            for (int i = 0; i < 3; i++)
                modelsTrans[i] = modelRoot.GetChild(i);
            for (int i = 0; i < 3; i++)
                rolesTrans[i] = roleRoot.GetChild(i);
        }
        protected override void OnShow()
        {
            base.OnShow();
            AddListener();
            model = SpaceTimeBattleModel.Inst;
            if (model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
            {
                UI_WinnerRoot.SetActive(true);
                UI_RiseRoot.SetActive(false);
                UI_JoinContent.SetActive(false);
                // The camera renders the winner models into a screen-sized temporary texture with
                // an 8-bit depth buffer, which UI_RoleTex then shows; point filtering turns off
                // interpolation between texels, and OnDestroy returns the texture with
                // ReleaseTemporary.
                UI_RoleCamera.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 8);
                UI_RoleCamera.targetTexture.filterMode = FilterMode.Point;
                UI_RoleTex.mainTexture = UI_RoleCamera.targetTexture;
                ShowWinner();
            }
            else
            {
                UI_WinnerRoot.SetActive(false);
                UI_RiseRoot.SetActive(true);
                int count = model.PromotionList.Count;
                // The scroll view raises Init to build a row and UpdateItem to refill a recycled
                // row; reLoad(count) drives both, passing the row index and the row GameObject in
                // args.
                UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, OnInitAward);
                UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateAward);
                UI_ScrollView.reLoad(count);
                // Visible only when ShowJoinBtn finds the local player in PromotionList and the
                // stage is not Knockout.
                UI_JoinContent.SetActive(ShowJoinBtn());
                ShowMatchLabel();
            }
        }
        void AddListener()
        {
            GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
            UI_JoinBtn.OnClickCallback = JoinNewMatch;
            UI_0.OnClickCallback = ShowWinderTeam;
            UI_1.OnClickCallback = ShowWinderTeam;
            UI_2.OnClickCallback = ShowWinderTeam;
        }
        #region ShowMatchThing
        /// <summary>
        /// The start date is model.EndTime and the end date is EndTime plus the stage length from
        /// config key "1" for PreliminaryOver, or key "2" for every other type; for example,
        /// begintime 100 and endtime 400 give limitTime 300, so the end date is EndTime + 300 in
        /// the units STime.ConvertLongDateTime reads. Only month and day are printed.
        /// </summary>
        void ShowMatchLabel()
        {
            string tip;
            long limitTime;
            if (model.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
            {
                tip = "GuildDefinitely_knockout";
                SpaceTBProcessCfg cfg = Config.get<SpaceTBProcessCfg>("1");
                limitTime = cfg.endtime - cfg.begintime;
            }
            else
            {
                tip = "GuildDefinitely_final";
                SpaceTBProcessCfg cfg = Config.get<SpaceTBProcessCfg>("2");
                limitTime = cfg.endtime - cfg.begintime;
            }
            System.DateTime startTime = STime.ConvertLongDateTime(model.EndTime);
            System.DateTime endTime = STime.ConvertLongDateTime(model.EndTime + limitTime);
            UI_Tips1.text = Lang.get("SpaceTimeBattle_OverTips1", Lang.get(tip), startTime.Month, startTime.Day);
            UI_Tips2.text = Lang.get("SpaceTimeBattle_OverTips2", Lang.get(tip), startTime.Month, startTime.Day, endTime.Month, endTime.Day);
        }
        bool ShowJoinBtn()
        {
            // In Knockout the button stays hidden even for promoted players.
            if (model.CurrentType == eSpaceTimeBattleType.Knockout)
                return false;
            int count = model.PromotionList.Count;
            for (int i = 0; i < count; i++)
            {
                // Linear scan matching strId against the local Uid; an empty list returns false.
                if (model.PromotionList[i].strId == UserInfoModel.inst.Uid)
                    return true;
            }
            return false;
        }
        #region ShowRiseData
		/// <summary>
		/// args[0] is the row index and args[1] the recycled row; an index outside PromotionList
		/// leaves the row as it was.
		/// </summary>
		void OnUpdateAward(System.Object[] args)
        {
            if (args == null)
                return;
            int index = (int)args[0];
			if (index >= model.PromotionList.Count || index < 0)
				return;
			GameObject go = (GameObject)args[1];
			SetItem (go.transform, model.PromotionList [index]);
        }
		void OnInitAward(System.Object[] args)
        {
			if (args == null)
				return;
			int index = (int)args[0];
			if (index >= model.PromotionList.Count)
            {
                return;
            }
			// Each new row is cloned from the UI_RoleItem template and stored in nodeList[index],
			// so later UpdateItem calls can reuse it.
			GameObject go = NGUITools.AddChild(UI_ScrollView.gameObject, UI_RoleItem);
			SetItem (go.transform, model.PromotionList [index]);
			UI_ScrollView.nodeList [index] = go;
			UI_ScrollView.GetComponent<UIScrollView> ().ResetPosition ();


        }
		void SetItem(Transform trans, MatchPlayerData matchPlayerData)
		{
			// The clone is activated before its labels are filled.
			trans.gameObject.SetActive(true);
			// The level label shows playerEx, and the head icon loads through SetSkinIconTex from
			// playerHead.
			trans.Find("playerLevel").GetComponent<FUILabel>().setText(matchPlayerData.playerEx.ToString());
			trans.Find("playerName").GetComponent<FUILabel>().setText(matchPlayerData.playerName.ToString());

			trans.Find("ServerName").GetComponent<FUILabel>().setText(matchPlayerData.serverName.ToString());
			FUITexture icon = trans.Find("playerIcon").GetComponent<FUITexture>();
			GameUtils.SetSkinIconTex(matchPlayerData.playerHead, false, icon);
		}
		#endregion
        #region 进入新赛程
        void JoinNewMatch(GameObject  arg0)
        {
            // Opens the role-selection widget as a child of this view's transform.
            RootView.GetWidgets<SpaceTBSelelctRoleView>(RootView.ViewInfo.DicGet("SpaceTBSelelctRoleView"), transform);
        }
        #endregion
        #endregion
        #region 冠军服装效果展示
        void ShowWinner()
        {
            // Slots below the winner count get a model and labels; the rest have their labels
            // emptied. For example, with two winners slot 2 shows blank Name and ServerName.
            int count = model.SpceTBWinerList.Count;
            for (int i = 0; i < 3; i++)
            {
                if (i < count) {
                    LoadRoleModel(model.SpceTBWinerList[i].Playerdata.playerHead, false, modelsTrans[i], rolesTrans[i]);
					ShowRoleUI(rolesTrans[i],model.SpceTBWinerList[i].Playerdata);
                }
				else HideRoleUI(rolesTrans[i]);
            }
        }
		void LoadRoleModel(string style, bool isOtherPalyer, Transform standPos, Transform uiRole)
		{
            // Clearing the stand position and the EffectRoot first keeps a repeated ShowWinner
            // from stacking models.
            Utils.clearChild(standPos);
            Transform effectRoot = uiRole.Find("EffectRoot");
			Utils.clearChild(effectRoot);
            // ShowWinner always passes false for isOtherPalyer, so the third argument is true; the
            // callback zeroes the loaded model's local position so it sits exactly on standPos.
            GameUtils.SetSkinRoleModel(style, standPos, !isOtherPalyer, delegate(ShowRoleEx rex) {
                rex.LoadedAssets.transform.localPosition  = Vector3.zero;
            });
		}
		void ShowRoleUI(Transform roleUI, MatchPlayerData playerData)
		{
			roleUI.Find("Name").GetComponent<FUILabel>().setText(playerData.playerName);
			roleUI.Find("ServerName").GetComponent<FUILabel>().setText(playerData.serverName);
		}
		void HideRoleUI(Transform roleUI)
		{
			roleUI.Find("Name").GetComponent<FUILabel>().setText(string.Empty);
			roleUI.Find("ServerName").GetComponent<FUILabel>().setText(string.Empty);
		}
        #endregion
        void ShowWinderTeam(GameObject arg0)
        {
            int index = 0;
            // The button's GameObject name must parse as an integer and is used as the index into
            // SpceTBWinerList; a name that does not parse is ignored.
            if (!int.TryParse(arg0.name, out index))
                return;
            if (index >= model.SpceTBWinerList.Count)
            {
                return;
            }
            // Clicking one's own winner slot shows a tip built with MaxTeamCount instead of
            // opening the challenge widget.
            if (model.SpceTBWinerList[index].Playerdata.strId == UserInfoModel.inst.Uid)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_Competition16", model.MaxTeamCount));
                return;
            }
            // The challenge widget gets the slot index and that winner's full entry.
            ChallengeMaster widget = GetWidgets < ChallengeMaster>(ViewInfo.DicGet("ChallengeMaster"), transform);
            widget.Index = index;
            widget.SetData(model.SpceTBWinerList[index]);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the listener added in AddListener, so the event does not call into a
            // destroyed view.
            GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
			UnityEngine.RenderTexture.ReleaseTemporary(UI_RoleCamera.targetTexture);
        }
        void ChangMatchType(System.Object[] args)
        {
            // Assumes RootView is a SpaceTimeBattleView; it closes its current child and
            // AutoChildView picks the view for the new stage type.
            SpaceTimeBattleView view = RootView as SpaceTimeBattleView;
			view.CurChildView.Close ();
			view.AutoChildView();
        }
    }
}
