/*
 * Builds the post-battle result panel. ShowView reads the finished level's scene type from
 * BattleSceneManager and, for each type, switches the victory and defeat effects on or off. It
 * also fills rank, score or reward widgets and gathers hero sids for the model row. LogShowRole
 * draws those heroes through a model camera into a temporary RenderTexture that a UI texture
 * displays, calling LoadHeroModel once per hero and shifting each slot by an offset chosen from
 * the hero count. Awake must run first to cache the child nodes the rest reads. Btns routes the
 * report, next and video buttons to GameOverView and the data button to a global event, and
 * OnDestroy releases the render target.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;
using System.Linq;
using Lorbebex;

/// <summary>
/// Awake caches the child references once, and every later ShowView call reuses them.
/// </summary>
public class GameLogView : BaseViewWidgets
{
    private GameObject L_winEffect;
    private GameObject L_failEffect;
    private Transform L_models;
    private Camera L_modelCamera;
    private FUITexture L_modelTex;
    private UITable L_btns;
    private Transform L_roles;

    private FUIButton mVidioBtn;

    /// <summary>
    /// Horizontal shift added to each model and texture slot, indexed by hero count minus one: one
    /// hero shifts 313, two shift 236, and five shift 0. With five entries, the layout covers one
    /// to five heroes.
    /// </summary>
    private float[] mPosOffset = { 313f, 236f, 164f, 95f, 0f };
    /// <summary>
    /// Indexed the same way as mPosOffset, but used only for SpaceTimeBattle levels, where the
    /// slots also get fixed heights.
    /// </summary>
    private float[] spacemPoffset = { 180f, 140f, 100f, 60f, 10 };

    Transform mGalaxyPanel;
    Transform mChiefsCome;
    GameObject mTeamServerWarPanel;
    FUILabel mTeamServerWarScore;
    GameObject integralObj;
    FUILabel integralLab;
    //奖励
    private Transform itemPrefab;

    GameOverData L_gameOver;
    /// <summary>
    /// Set by ShowView and read later by OnEffectLoadEnd, LogShowRole and LoadHeroModel, so
    /// ShowView must run before those methods.
    /// </summary>
    LevelConfig L_levelDb;

    protected override void Awake()
    {
        base.Awake();
        // Paths are relative to this view's root. A missing node makes the later .gameObject or
        // GetComponent calls throw, so this prefab layout is a precondition.
        mGalaxyPanel = transform.Find("LogPanel/Galaxy");
        mChiefsCome = transform.Find("LogPanel/ChiefsCome");
        L_winEffect = transform.Find("LogPanel/win").gameObject;
        L_failEffect = transform.Find("LogPanel/fail").gameObject;
        L_roles = transform.Find("LogPanel/roles");
        L_models = transform.Find("LogPanel/roles/models");
        L_modelCamera = transform.FindObj<Camera>("LogPanel/roles/modelCamera");
        L_modelTex = transform.FindObj<FUITexture>("LogPanel/roles/Texture");
        L_btns = transform.FindObj<UITable>("LogPanel/btns");
        mTeamServerWarPanel = transform.Find("LogPanel/TeamServerWar").gameObject;
        mTeamServerWarScore = transform.Find("LogPanel/TeamServerWar/Score").GetComponent<FUILabel>();
        //积分
        integralObj = transform.Find("LogPanel/ArenaPoint").gameObject;
        integralLab = integralObj.transform.Find("scoreBg/score").GetComponent<FUILabel>();
        // Template cloned for each item reward in ShowChiefscomAward.
        itemPrefab = ViewInfo.DicGet("CommonItem");
        // Both result effects start hidden, and ShowView turns on the one that fits the outcome.
        L_winEffect.SetActive(false);
        L_failEffect.SetActive(false);
    }
    protected override void OnDestroy()
    {
        // The camera's target is the temporary texture that LogShowRole took from Unity's pool. It
        // goes back to the pool before the base teardown runs.
        RenderTexture.ReleaseTemporary(L_modelCamera.targetTexture);
        base.OnDestroy();
    }
    public void ShowView(GameOverData gameOver)
    {
        L_gameOver = gameOver;
        L_levelDb = BattleSceneManager.inst.LevelDB;
        // The boss, trial, summon-boss and finals types always show the victory effect, whatever
        // the outcome. Every other type picks the effect from GameOverCamp.
        if (L_levelDb.type == Def.eSceneType.ARMYBOSS)
        {
            L_winEffect.SetActive (true);
			L_roles.gameObject.SetActive(true);
			L_failEffect.SetActive(false);
			var win = find<InspectorPlayUIEffect>(L_winEffect, "winEffect");
            // An effect with no children has not finished loading, so the title swap waits for its
            // LoadEnd event. Otherwise the swap runs at once.
            if (win.transform.childCount == 0)
                win.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd);
            else
                OnEffectLoadEnd(win);
        }
		else if (L_levelDb.type == Def.eSceneType.ArmyTrialLevel || L_levelDb.type == Def.eSceneType.ArmySummonBoss)
        {
            L_winEffect.SetActive(true);
            L_roles.gameObject.SetActive(true);
            L_failEffect.SetActive(false);
            var win = find<InspectorPlayUIEffect>(L_winEffect, "winEffect");
            if (win.transform.childCount == 0)
                win.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd);
            else
                OnEffectLoadEnd(win);
        }
        else if (L_levelDb.type == Def.eSceneType.HonourWar_Finals)
        {
            L_winEffect.SetActive(true);
            // Unlike the two branches above, the finals hide the hero row.
            L_roles.gameObject.SetActive(false);
            L_failEffect.SetActive(false);
            var win = find<InspectorPlayUIEffect>(L_winEffect, "winEffect");
            if (win.transform.childCount == 0)
                win.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd);
            else
                OnEffectLoadEnd(win);
        }
        else
        {
            // Camp 1 shows the win effect and camp 0 the fail effect. Any other value leaves both
            // hidden.
            L_winEffect.SetActive(BattleBackModel.inst.GameOverCamp == 1);
            L_failEffect.SetActive(BattleBackModel.inst.GameOverCamp == 0);
        }
        // This second switch on the scene type is independent of the first one. For Galaxy levels,
        // the rank panel takes the place of the hero row.
        if (L_levelDb.type == Def.eSceneType.Galaxy)
        {
            L_roles.gameObject.SetActive(false);
            mGalaxyPanel.gameObject.SetActive(true);
            Transform Rank = mGalaxyPanel.Find("Rank");
            Transform RankNoUp = mGalaxyPanel.Find("RankNoUp");
            Transform Help = mGalaxyPanel.Find("Help");
            if (BattleBackModel.inst.GameOverCamp == 1)
            {
                Help.gameObject.SetActive(false);
                // Equal ranks show a single number. Otherwise the old and new ranks appear side by
                // side.
                if (TeamFightLoadingModel.inst.OldRank == TeamFightLoadingModel.inst.NowRank)
                {
                    RankNoUp.gameObject.SetActive(true);
                    Rank.gameObject.SetActive(false);
                    FUILabel RankLable = find<FUILabel>(RankNoUp, "Rank");
                    RankLable.setText(TeamFightLoadingModel.inst.NowRank.ToString());
                }
                else
                {
                    RankNoUp.gameObject.SetActive(false);
                    Rank.gameObject.SetActive(true);
                    FUILabel OldRank = find<FUILabel>(Rank, "Old");
                    FUILabel NowRank = find<FUILabel>(Rank, "Now");
                    // An old rank of 10000 or more shows the localized noAddRank text instead. For
                    // example, old 10000 and now 57 show that text next to 57.
                    if (TeamFightLoadingModel.inst.OldRank >= 10000)
                        OldRank.setText(Lang.get("noAddRank"));
                    else
                        OldRank.setText(TeamFightLoadingModel.inst.OldRank.ToString());
                    NowRank.setText(TeamFightLoadingModel.inst.NowRank.ToString());
                }
            }
            else
            {
                Rank.gameObject.SetActive(false);
                RankNoUp.gameObject.SetActive(false);
                Help.gameObject.SetActive(true);
                FUIButton icon = find<FUIButton>(Help, "icon");
                // A loss shows a help icon that forwards clicks to GameOverView when that view
                // exists. Assigning the callback replaces any earlier handler.
                icon.OnClickCallback = (e) =>
                    {
                        if (BaseView.getView<GameOverView>())
                            BaseView.getView<GameOverView>().HelpClick();
                    };
            }
        }
        else
        {
            // IsShowRole decides whether the shared model-row load at the end runs. HeroPic
            // collects sid strings, which LogShowRole later sorts numerically.
            bool IsShowRole = true;
            List<string> HeroPic = new List<string>();
            if (L_levelDb.type == Def.eSceneType.GuardAthena)
            {
                // MyRoles[0][0] is the first group of the player's side. Sids equal to "1000001"
                // are left out.
                for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++)
                {
                    if (!BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid.Equals("1000001"))
                    {
                        HeroPic.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
                    }
                }
            }
            else if (L_levelDb.type == Def.eSceneType.ServerWar)
            {
                // ServerWar levels show no heroes.
                IsShowRole = false;
                L_roles.gameObject.SetActive(false);
            }else if(L_levelDb.type == Def.eSceneType.SpaceTimeBattle2)
            {
                L_roles.gameObject.SetActive(false);
                mTeamServerWarPanel.SetActive(true);
                int camp = BattleBackModel.inst.GameOverCamp;
                L_winEffect.SetActive(camp == 1);
                L_failEffect.SetActive(camp == 0);
                int winNum = SpaceTimeBattleModel.Inst.WinNum;
                // The score is wins against the rest of three rounds: a WinNum of 2 shows as 2:1
                // in the galaxyOverWinNum text.
                mTeamServerWarScore.setText(Lang.get("galaxyOverWinNum", winNum + ":" + (3 - winNum)));
            }
            else if (L_levelDb.type == Def.eSceneType.SpaceTimeBattle)
            {
                //判断胜负
                if (BattleBackModel.inst.GameOverCamp == 1)
                {
                    // Only a win shows the arena-point badge, filled from the WinScore entry of
                    // SpaceTimeBattleSysCfg.
                    L_winEffect.SetActive(true);
                    integralObj.SetActive(true);
                    integralLab.text = GameConfig.get<SpaceTimeBattleSysCfg>("WinScore").num.ToString();
                }
                else
                {
                    L_failEffect.SetActive(true);
                }
                L_roles.gameObject.SetActive(true);
                // When IsAttacker is false, the enemy side's first group is listed. Otherwise the
                // player's own group is listed.
                if (!BattleBackModel.inst.IsAttacker)
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.EnemyRoles[0][0].Length; i++)
                    {
                        HeroPic.Add(BattleSceneManager.inst.Scene.EnemyRoles[0][0][i].Sid);
                    }
                }
                else
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++)
                    {
                        HeroPic.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
                    }
                }
                // SpaceTimeBattle loads its models here; IsShowRole is cleared so the shared
                // LogShowRole call below does not load them and shift the row a second time.
                LogShowRole(HeroPic, L_models);
                IsShowRole = false;
            }
            else if (L_levelDb.type == Def.eSceneType.CrystalBattle)
            {
                mChiefsCome.gameObject.SetActive(true);
                // Rewards are added to the bag and displayed only when m_IsReprtFight is false.
                if (!CrystalBattleModel.Inst.m_IsReprtFight)
                {
                    //添加奖励到背包
                    CrystalBattleModel.Inst.AddFightAwardsToBag();
                    ShowChiefscomAward(CrystalBattleModel.Inst.FightAwards);
                }
                L_roles.gameObject.SetActive(false);
                // With IsBoos set, the hurt value is shown and victory is forced, as for the boss
                // types above. Otherwise the hurt text is cleared and the effect follows the camp.
                if (CrystalBattleModel.Inst.IsBoos)
                {
                    mChiefsCome.Find("hurt").GetComponent<FUILabel>().text = Lang.get("ArmyBoss_HurtText", CrystalBattleModel.Inst.FightBossHurtVal);

                    L_winEffect.SetActive(true);
                    L_failEffect.SetActive(false);
                    var win = find<InspectorPlayUIEffect>(L_winEffect, "winEffect");
                    if (win.transform.childCount == 0)
                        win.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd);
                    else
                        OnEffectLoadEnd(win);
                }
                else
                {
                    mChiefsCome.Find("hurt").GetComponent<FUILabel>().text = string.Empty;
                    if (BattleBackModel.inst.GameOverCamp == 1)
                        L_winEffect.SetActive(true);
                    else
                      L_failEffect.SetActive(true);
                }
                if (!BattleBackModel.inst.IsAttacker)
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.EnemyRoles[0][0].Length; i++)
                    {
                        HeroPic.Add(BattleSceneManager.inst.Scene.EnemyRoles[0][0][i].Sid);
                    }
                }
                else
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++)
                    {
                        HeroPic.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
                    }
                }
            }
            else if (L_levelDb.type == Def.eSceneType.TeamServerWarGroup || L_levelDb.type == Def.eSceneType.TeamServerWarFinal)
            {
                L_roles.gameObject.SetActive(false);
                mTeamServerWarPanel.SetActive(true);
                // The outcome comes from the result data rather than BattleBackModel.
                // IsChangeDirection flips it, so a Result of 1 becomes 0 and shows defeat.
                int camp = gameOver.Result;
                if (TeamServerWarModel.Inst.IsChangeDirection)
                    camp = 1 - camp;
                L_winEffect.SetActive(camp == 1);
                L_failEffect.SetActive(camp == 0);
                // gameOver.WinNum is used only when no scene exists. With a scene, wins are
                // recounted as the GameOverCamps entries equal to 1: {1,0,1} gives 2 and shows
                // 2:1.
                int winNum = gameOver.WinNum;
                if (BattleSceneManager.inst.Scene != null)
                {
                    // The scene script must be a GalaxySceneScript here, because the direct cast
                    // throws for any other type.
                    var script = (GalaxySceneScript)BattleSceneManager.inst.Scene.SceneScript;
                    winNum = 0;
                    for (int i = 0; i < script.GameOverCamps.Length; i++)
                    {
                        if (script.GameOverCamps[i] == 1)
                            winNum++;
                    }
                }
                mTeamServerWarScore.setText(Lang.get("galaxyOverWinNum", winNum + ":" + (3 - winNum)));
            }
            else
            {
                // Every remaining scene type lists the player's first group.
                for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++)
                {
                    HeroPic.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
                }
            }
            // Branches that leave HeroPic empty still reach LogShowRole when IsShowRole is true.
            // With zero heroes, every slot is hidden and no offset is read.
            if (IsShowRole
                && BattleSceneManager.inst.LevelDB.type != Def.eSceneType.TeamServerWarFinal
                && BattleSceneManager.inst.LevelDB.type != Def.eSceneType.TeamServerWarFinal)
            {
                LogShowRole(HeroPic, L_models);
            }
        }
        // Buttons are rewired on every call, and each assignment replaces the previous handler.
        Btns();

        // This check runs after all branches, so the defeat animation starts for whichever branch
        // left the fail effect on, using the same wait-for-load rule as the victory effect.
        if (L_failEffect.activeSelf)
        {
            var fail = find<InspectorPlayUIEffect>(L_failEffect, "failEffect/GameOver_Defeat");
            if (fail.transform.childCount == 0)
                fail.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnFailEffectLoadEnd);
            else
                OnFailEffectLoadEnd(fail);
        }
    }

    private void OnFailEffectLoadEnd(params object[] args)
    {
        // The first argument is taken as the effect. Its first child, the loaded defeat object, is
        // switched on.
        InspectorPlayUIEffect mInspectorPlayUIEffect = args[0] as InspectorPlayUIEffect;
        mInspectorPlayUIEffect.transform.GetChild(0).gameObject.SetActive(true);
    }

    private void OnEffectLoadEnd(params object[] args)
    {
        InspectorPlayUIEffect effect = args[0] as InspectorPlayUIEffect;
        // Reads the title texture inside the loaded victory clone. Boss, trial, summon-boss and
        // crystal scenes get the battleEnd title, and all other scenes get the win title.
        FUITexture texture = effect.transform.Find("Victory(Clone)/GameObject/wenzi").GetComponent<FUITexture>();
        if (null != texture)
        {
            string path = "CommonTittle/win";
            if (L_levelDb.type == Def.eSceneType.ARMYBOSS 
                || L_levelDb.type == Def.eSceneType.ArmyTrialLevel
                || L_levelDb.type == Def.eSceneType.ArmySummonBoss
                || L_levelDb.type == Def.eSceneType.CrystalBattle)
            {
                path = "CommonTittle/battleEnd";
            }
            texture.load(path);
        }
    }

    //GameOver或结算界面显示角色
    void LogShowRole(List<string> roles, Transform roleModels)
    {
        //Temporary RenderTexture
        RenderTexture RT = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        // A screen-sized target with a 24-bit depth buffer and point filtering. The model camera
        // draws into it and the UI texture shows it, so both must reference the same texture.
        RT.filterMode = FilterMode.Point;
        L_modelCamera.targetTexture = RT;
        L_modelTex.mainTexture = RT;

        // Index into the offset arrays. With three heroes it is 2, giving a shift of 164, or 100
        // in SpaceTimeBattle.
        int roleNumLess3 = roles.Count - 1;
        // Sids are sorted as integers, so "20" comes before "100". A non-numeric sid makes
        // int.Parse throw.
        roles = roles.OrderBy(o => int.Parse(o)).ToList();
        // Each model slot is emptied, then renamed to its sid so that LoadHeroModel can find it by
        // name. Slots beyond the hero count are hidden.
        for (int i = 0; i < roleModels.childCount; i++)
        {
            var obj = roleModels.GetChild(i);
            Utils.clearChild(obj);
            if (i < roles.Count)
            {
                obj.name = roles[i];
            }
            else
            {
                obj.gameObject.SetActive(false);
            }
        }
        // Texture slot i pairs with model slot i, and models load from this loop. Heroes beyond
        // the number of texture slots therefore get no model.
        var Textures = roleModels.parent.Find("Texture");
        for (int i = 0; i < Textures.childCount; i++)
        {
            var tex = Textures.GetChild(i);
            if (i < roles.Count)
            {
                LoadHeroModel(roles[i], roleNumLess3, roleModels);
                tex.name = roles[i];
                if (L_levelDb.type == Def.eSceneType.SpaceTimeBattle)
                {
                    // In SpaceTimeBattle, texture slots are placed at a height of -299. Other
                    // scenes keep each slot's height.
                    tex.localPosition = new Vector3(tex.localPosition.x + spacemPoffset[roleNumLess3], -299, tex.localPosition.y);
                }
                else
                {
                    tex.localPosition = new Vector3(tex.localPosition.x + mPosOffset[roleNumLess3], tex.localPosition.y, tex.localPosition.y);
                }
                tex.gameObject.SetActive(true);
            }
            else
            {
                tex.gameObject.SetActive(false);
            }
        }
    }

    //GameOver或结算界面显示角色模型
    void LoadHeroModel(string sid, int roleCount, Transform RoleModels)
    {
        // Finds the slot that LogShowRole renamed, builds the model from the sid's RoleConfig
        // under that slot, and centres the model at the slot origin once it is created.
        Transform ModelPanel = RoleModels.Find(sid);
        ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), ModelPanel, (ShowRoleEx showRole) =>
        {
            showRole.transform.localPosition = Vector3.zero;
        });
        // Model slots get the same horizontal shift as their texture slot, at a fixed height of
        // -60 in SpaceTimeBattle.
        if (L_levelDb.type == Def.eSceneType.SpaceTimeBattle)
        {
            ModelPanel.localPosition = new Vector3(ModelPanel.localPosition.x + spacemPoffset[roleCount], -60, ModelPanel.localPosition.y);
        }
        else
        {
            ModelPanel.localPosition = new Vector3(ModelPanel.localPosition.x + mPosOffset[roleCount], ModelPanel.localPosition.y, ModelPanel.localPosition.y);
        }
    }

    void Btns()
    {
        var report = L_btns.transform.FindObj<FUIButton>("report");
        var data = L_btns.transform.FindObj<FUIButton>("data");
        var video = L_btns.transform.FindObj<FUIButton>("video");
        var next = L_btns.transform.FindObj<FUIButton>("next");

        // The report button is passed to the BugReport function-open check with no callback.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.BugReport, report.gameObject, null);

        data.OnClickCallback = OnFightData;
        video.OnClickCallback = OnVideo;
        next.OnClickCallback = OnNext;
        report.OnClickCallback = OnReportClick;
    }

    void OnReportClick(GameObject go)
    {
        if (BaseView.getView<GameOverView>())
            BaseView.getView<GameOverView>().ReportClick();
    }

    void OnNext(GameObject go)
    {
        // OnNext clears IsLogBattle and OnVideo sets it, each before handing off to GameOverView.
        BattleBackModel.inst.IsLogBattle = false;
        if (BaseView.getView<GameOverView>())
            BaseView.getView<GameOverView>().NextClick();
    }

    void OnFightData(GameObject go)
    {
        // The data button only raises the FightDataView global event.
        GlobalEvent.dispatch(eEventName.FightDataView);
    }

    void OnVideo(GameObject go)
    {
        BattleBackModel.inst.IsLogBattle = true;
        BaseView.getView<GameOverView>().VideoClick();
    }

    void ShowChiefscomAward(List<AwardData> Awards)
    {
        // resGrid is shown even when every reward is an item. Its background resBg appears only
        // once a non-item reward is added.
        UITable itemGrid = mChiefsCome.Find("awards/Table").GetComponent<UITable>();
        UIGrid resGrid = mChiefsCome.Find("resGrid").GetComponent<UIGrid>();
        resGrid.gameObject.SetActive(true);
        GameObject resPre = mChiefsCome.Find("resItem").gameObject;
        for (int i = 0; i < Awards.Count; i++)
        {
            long count = Awards[i].mCount;
            Def.GoodsResType type = Awards[i].mGoodsType;
            // Items are built into the item table. Every other goods type gets a copy of the
            // resItem template under resGrid with its icon and a "+count" label.
            if (Def.GoodsResType.item == type)
            {
                ItemData itemData = Awards[i].mItemData;
                var item = GetWidgets<CommonItem>(itemPrefab, itemGrid.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count)
                {
                    C_IsClick = true,
                    C_Scroll = true
                }, (go, info) =>
                {
                    // Each item's callback asks the table to reposition itself.
                    itemGrid.repositionNow = true;
                });
            }
            else
            {
                mChiefsCome.Find("resBg").gameObject.SetActive(true);
                GameObject resBg = NGUITools.AddChild(resGrid.gameObject, resPre);
                resBg.SetActive(true);
                resBg.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(type));
                resBg.transform.Find("count").GetComponent<FUILabel>().setText("+" + count);
            }
        }
        // The resource grid is laid out once, after all entries are added. The item table relies
        // on its per-item callbacks instead.
        resGrid.Reposition();
    }
}
