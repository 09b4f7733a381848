/*
 * Shows one explore event for a relic point. InitData works out which team slot holds PointData,
 * loads the event config by id, and fills in the title, text, texture and button labels. The
 * config's type decides what the first button does. Types 1 and 3 open the role chooser and send
 * the chosen roles through ExecuteExplore. Type 2 requests its awards while InitData runs and
 * shows them on click. Any other button cancels the explore for that team slot. PointData must be
 * set before InitData, which reads its Id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RelicExploreView : BaseViewWidgets
{
    public UISprite UI_Title;
    public FUIButton[] UI_Btns;
    public UIGrid UI_AwardRoot;
    public FUILabel UI_ExploreLabel;
    public FUITexture UI_Tex;
    /// <summary>
    /// Must be assigned by the caller before InitData. Its Id picks the team slot, and its
    /// CaptureUserLv sets the opponent level when a fight starts.
    /// </summary>
    public RelicPointData PointData;
    public RelicExploreCfg DB;
    /// <summary>
    /// 0 when team slot 0 holds this point, otherwise 1. It is passed to every RelicNet call.
    /// </summary>
    private int mTeamIndex;
    /// <summary>
    /// Filled only by the type 2 reply in InitData. ShowAwards and the first-button click read it.
    /// </summary>
    private List<AwardData> mAwards;

    protected override void Awake ()
    {
        base.Awake ();
        UI_Btns = new[] {
            find<FUIButton> ("Btns/0"),
            find<FUIButton> ("Btns/1")
        };
        UI_AwardRoot = find<UIGrid> ("AwardRoot");
        UI_ExploreLabel = find<FUILabel> ("ExploreLabel");
        UI_Title = find<UISprite> ("Title");
        UI_Tex = find<FUITexture> ("Texture");
    }

    protected override void OnShow ()
    {
        base.OnShow ();
        for (int i = 0; i < UI_Btns.Length; i++)
            UI_Btns [i].OnClickCallback = OnClickBtn;
    }

    protected override void OnDestroy ()
    {
        DispatchEvent (eEventName.ViewDestroy);
        base.OnDestroy ();
    }

    private void OnClickBtn (GameObject go)
    {
        // The first config entry is compared with the clicked object's name; the buttons are named
        // "0" and "1" by their paths. Every other click counts as cancel.
        if (DB.btns [0] == go.name) {
            if (DB.type == 1 || DB.type == 3)
                GoFight ();
            if (DB.type == 2) {
                // ShowAwards has already passed mAwards to ItemUtils.AddAwards, so AutoAddAwards
                // is turned off here.
                CommonGetAwardView view = GetWidgets<CommonGetAwardView> (RootView.ViewInfo.TransfDic ["GetAwards"], transform.parent);
                view.AutoAddAwards = false;
                view.ShowAwards (mAwards);
                // Closing the award view refreshes the parent point panel with its stored Data.
                view.CloseCallBack = () => ((RelicPointInfoView)ParentView).InitData (null);
            }
            Close ();
        } else {
            // Close is handed in as the callback, so this view stays open until the cancel reply
            // arrives.
            RelicNet.Inst.CancelExplore (mTeamIndex, Close);
        }
    }

    private void SelectRoleAward ()
    {
        ChooseRoleWigets temp = GetWidgets<ChooseRoleWigets> (ViewInfo.TransfDic ["ChooseRoleView"], transform.parent);
        temp.InitData (Def.SrcType.Relic, onChooseRoleWidgetsInitComplete, Def.eSceneType.Relic);
    }

    private void GoFight ()
    {
        ChooseRoleWigets temp = GetWidgets<ChooseRoleWigets> (ViewInfo.TransfDic ["ChooseRoleView"], transform.parent);
        temp.lockClickCallback = (role) => GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("ClimbTower_ChooseRoleTips"));

        // args[1] is a LevelConditionConfig key. When no config matches, the chooser opens with no
        // role restriction.
        LevelConditionConfig cfg = Config.get<LevelConditionConfig> (DB.args [1]);
        if (DB.type == 3 || DB.type == 1)
            temp.SetBackEnable ();

        if (cfg == null) {
            temp.InitData (Def.SrcType.Relic, onChooseRoleWidgetsInitComplete, Def.eSceneType.Relic);
        } else {
            // aliveSids come first, then needSids. For example, 2 alive and 1 need give 3 entries,
            // with the need entry at index 2.
            string[] sids = new string[cfg.aliveSids.Length + cfg.needSids.Length];
            Array.Copy (cfg.aliveSids, 0, sids, 0, cfg.aliveSids.Length);
            Array.Copy (cfg.needSids, 0, sids, cfg.aliveSids.Length, cfg.needSids.Length);
            temp.LevelConditionDB = cfg;
            temp.InitNecessaryData (Def.SrcType.Relic, sids, cfg.maxNum, onChooseRoleWidgetsInitComplete);
        }
    }

    private void onChooseRoleWidgetsInitComplete (Transform transf)
    {
        ChooseRoleWigets widgets = transf.GetComponent<ChooseRoleWigets> ();
        transf.Find ("Content/back").GetComponent<FUIButton> ().OnClickCallbackSimple = () => widgets.CloseWiget (false);
        if (DB.type == 3)
            find<FUILabel> (transf, "Content/tittle/ArtifactDesc").text = DB.args [1];
        FUIButton Fight = find<FUIButton> (transf, "Content/attack");
        Fight.UI_Label.text = DB.args [0];
        Fight.OnClickCallback = (go) => {
            // At least one role must be picked; otherwise a tip is shown and nothing is sent.
            if (widgets.GetChooseRole ().Count <= 0) {
                GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("HeroRoleView_PleaseChooseHeros"));
                return;
            }
            string[] roles = new string[widgets.GetChooseRole ().Count];
            // The keys of the chosen roles are joined with commas, so keys "a" and "b" are sent as
            // "a,b".
            widgets.GetChooseRole ().Keys.CopyTo (roles, 0);

            RelicNet.Inst.ExecuteExplore (mTeamIndex, DB.id, string.Join (",", roles), (v) => {
                // The reply is either an award list, which is shown at once, or an object[]
                // describing a battle: [0] is the result, [1] is the scene-loading argument and
                // [2] is the game-over data.
                if (v is List<AwardData>) {
                    CommonGetAwardView view = transf.GetComponent<BaseView> ().GetWidgets<CommonGetAwardView> (RootView.ViewInfo.TransfDic ["GetAwards"], transf.parent);
                    view.ShowAwards (v as List<AwardData>);
                    view.CloseCallBack = () => ((RelicPointInfoView)ParentView).InitData (null);
                    widgets.CloseWiget (false);
                } else {
                    ArenaModel.Inst.currentFightOppoentName = GameUtils.GetRandomRoleName ();
                    // The integer Random.Range(-2, 2) yields -2 to 1. For example, level 30 with
                    // offset -2 gives 28; if the player's MaxLevel is 25, the result is capped at
                    // 25.
                    ArenaModel.Inst.m_currentFightOpponetLevel = Mathf.Min (UserInfoModel.inst.MaxLevel, PointData.CaptureUserLv + UnityEngine.Random.Range (-2, 2));
                    object[] arg = v as object[];
                    GameOverModel.inst.m_overData = new GameOverData (arg [2]) {
                        Result = (int)arg [0]
                    };
                    GlobalEvent.dispatch (eEventName.SceneLoading, null, arg [1]);
                }
            });
        };
    }


    /// <summary>
    /// Adds the awards to the player's items, then builds one CommonItem per award under the grid
    /// and repositions it.
    /// </summary>
    private void ShowAwards ()
    {
        ItemUtils.AddAwards (mAwards);
        for (int i = 0; i < mAwards.Count; i++) {
            CommonItem item = GetWidgets<CommonItem> (ViewInfo.DicGet ("Item"), UI_AwardRoot.transform);
            ItemUtils.LoadAwardItem (item, mAwards [i], new GeneralCommonInfo {
                C_IsClick = true,
                C_Scroll = true
            });
        }
        UI_AwardRoot.repositionNow = true;

    }

    #region API

    public void InitData (string id)
    {
        mTeamIndex = RelicModel.Inst.TeamData [0].Id == PointData.Id ? 0 : 1;
        DB = GameConfig.get<RelicExploreCfg> (id);
        UI_Title.spriteName = "eventType_" + DB.title;
        UI_Title.MakePixelPerfect ();
        UI_ExploreLabel.text = DB.str;
        UI_Tex.load (DB.tex);
        // Button i shows btns[i+1]. With a btns length of 2, only button 0 is visible and shows
        // btns[1]; with a length of 3, both buttons show.
        for (int i = 0; i < UI_Btns.Length; i++) {
            if (i < DB.btns.Length - 1)
                UI_Btns [i].UI_Label.text = DB.btns [i + 1];
            else
                UI_Btns [i].gameObject.SetActive (false);
        }
        // Repositioning the grid closes the gap left by a hidden button.
        UI_Btns [0].transform.parent.GetComponent<UIGrid> ().repositionNow = true;
        if (DB.type == 2) {
            //特殊情况请求奖励
            RelicNet.Inst.ExecuteExplore (mTeamIndex, DB.id, " ", (v) => {
                // The type 2 reply is cast straight to an award list; the explore is sent with a
                // single space as its role string.
                mAwards = (List<AwardData>)v;
                ShowAwards ();
            });
        }
    }

    #endregion
}
