/*
 * Shows one guild-army boss in a detail panel with its portrait, name, feature text, an HP bar
 * with a percentage and a grid of damage rewards, plus close, rank and attack buttons. A caller
 * must run InitWindow with the boss index, its HP info and a close callback. That call looks up
 * both configs by the boss id, then fills the UI and the reward grid. Attack checks the event time
 * and the remaining attempts, then opens a hero picker whose buttons are rewired here to send a
 * fight request with the chosen hero ids. While enabled, the panel listens for a boss-view refresh
 * event and closes itself when it arrives, running the stored close callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 军团伙营详情
/// </summary>
public class ArmyBossDetails : BaseViewWidgets
{
    private Transform mTran;
    private FUITexture rolePic;
    private CommonUserTittle userTitle;
    private FUIButton btnClose;
    private FUIProgress hpValue;
    private FUILabel labPercent;
    private FUILabel labFeature;
    private FUILabel labRoleName;
    private FUIButton btnRank;
    private FUIButton btnAttack;
    private FUILabel awardTitle;//伤害奖励
    private UIGrid grid;

    private ArmyBossInfoConfig bossInfoCfg;
    private RoleConfig roleConfig;
    private ArmyBossHpInfo bossHpInfo;
    private CallBack backCall;
    private int bossIndex;

    protected override void Awake()
    {
        base.Awake();
        // The widgets below are found by fixed paths under this root, so the paths are tied to the
        // prefab's hierarchy.
        mTran = transform;
        rolePic = find<FUITexture>(mTran, "Content/rolePic");
        btnClose = find<FUIButton>(mTran, "Content/btns/quit");
        btnRank = find<FUIButton>(mTran, "Content/btns/rank");
        btnAttack = find<FUIButton>(mTran, "Content/btns/next");
        hpValue = find<FUIProgress>(mTran, "Content/foot/hp/progress");
        labFeature = find<FUILabel>(mTran, "Content/foot/feature/val");
        labPercent = find<FUILabel>(mTran, "Content/foot/hp/percent");
        labRoleName = find<FUILabel>(mTran, "Content/foot/roleName");
        awardTitle = find<FUILabel>(mTran, "Content/foot/awardRoot/title");
        grid = find<UIGrid>(mTran, "Content/foot/awardRoot/sv/grid");
        //资源
        userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mTran.Find("Content/res"));
        // The three resource types here and the three positions on the next line pair up by order:
        // rmb at x -309.6, money at x -35.2 and coinSociaty at x 240.
        userTitle.OnSetLabelType(Def.GoodsResType.rmb,Def.GoodsResType.money,Def.GoodsResType.coinSociaty);
        userTitle.OnSetItemPosition(new Vector3(-309.6f, 0f, 0f), new Vector3(-35.2f, 0f, 0f), new Vector3(240f, 0f, 0f));
        // Pointing the base close path at OnDoBack means closing by that route also runs backCall,
        // not only the close button.
        CloseCallBack = OnDoBack;
    }

    protected override void Start()
    {
        base.Start();
        btnClose.OnClickCallback = OnDoBack;
        btnRank.OnClickCallback = OnClickRank;
        btnAttack.OnClickCallback = OnClickAttack;

        //Boss已击杀
        if (ArmyBossModel.inst.IsTimeEnd)
        {
            // When the event time is over, the attack button starts disabled, and its label loses
            // the gradient and is tinted gray.
            btnAttack.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            btnAttack.UI_Label.applyGradient=false;
            btnAttack.UI_Label.color = Color.gray;
        }
    }

    public void InitWindow(int _bossIndex, ArmyBossHpInfo _hpInfo, CallBack _closeCall)
    {
        backCall = _closeCall;
        // backCall and bossIndex are stored before the config checks. So even when a config is
        // missing, closing still runs the callback, and rank or fight requests still use this
        // index.
        bossIndex = _bossIndex;
        // The index selects the boss id from bossIdDic, and that same id keys both the boss config
        // and the role config below.
        string id = ArmyBossModel.inst.bossIdDic[bossIndex];
        bossHpInfo = _hpInfo;
        bossInfoCfg = GameConfig.get<ArmyBossInfoConfig>(id);
        // A missing config is logged and the method returns before InitUI and InitAward, leaving
        // the portrait, HP bar and reward grid unfilled.
        if (bossInfoCfg == null)
        {
            Log.error("ArmyBossInfoConfig没得：" + id);
            return;
        }
        roleConfig = GameConfig.get<RoleConfig>(id);
        if (roleConfig == null)
        {
            Log.error("RoleConfig没得：" + id);
            return;
        }
        InitUI();
        InitAward();
    }
    //初始化击杀奖励
    void InitAward()
    {
        // Each entry is one reward's string fields, turned into AwardData by Utils.FormatCfgAward.
        string[][] attackAwards = bossInfoCfg.attackAwards;

        GameObject temp = ViewInfo.TransfDic["Item"].gameObject;
        for (int i = 0; i < attackAwards.Length; i++)
        {
            // Each reward gets its own copy of the shared "Item" template under the grid.
            // InitstanceObj then attaches a CommonItem drawn at size 0.8 with no completion
            // handle.
            GameObject go = NGUITools.AddChild(grid.gameObject, temp);
            AwardData award = Utils.FormatCfgAward(attackAwards[i]);
            InitstanceObj(go, award, 0.8f);
        }
        // The grid is repositioned through DelayRun rather than right after the children are
        // added.
        DelayRun(() =>grid.Reposition());
    }

    void InitUI()
    {
        rolePic.Set_LoadedAutoPixel = true;
        rolePic.load(roleConfig.iconShow);
        // The maximum is set before the current value, so the bar's fill is measured against this
        // boss's HP.
        hpValue.SetMaxValue(bossHpInfo.maxHp);
        hpValue.SetValue(bossHpInfo.currentHp);
        hpValue.transform.Find("value").GetComponent<FUILabel>().setText(GameUtils.GetFormatLong(bossHpInfo.currentHp) + "/" + GameUtils.GetFormatLong(bossHpInfo.maxHp));
        labFeature.setText(bossInfoCfg.feature);
        labRoleName.setText(roleConfig.name);
        // Multiplying by 1d makes the division floating point. For example, 2500 of 10000 HP gives
        // 0.25, shown as "25.00%".
        labPercent.setText((bossHpInfo.currentHp * 1d / bossHpInfo.maxHp).ToString("0.00%"));
        //Boss未击杀 + 当前挑战不是该Boss  按钮置灰
        if (!IsAllKill() && !(bossIndex > ArmyBossModel.inst.KillCount))
        {
            // The first FUILabel found under the button is the one that is grayed and loses its
            // gradient.
            FUILabel fLabel = btnAttack.transform.GetComponentInChildren<FUILabel>();
            btnAttack.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            fLabel.applyGradient = false;
            fLabel.color=Color.gray;
        }
        else
            btnAttack.SetBttonDisableState(UIButtonColor.State.Normal, false);

        awardTitle.setText(Lang.get("ArmyBoss_attackAward"));
    }

    bool IsAllKill()
    {
        // KillCount is compared with the number of bosses in bossIdDic: 3 kills with 3 bosses, or
        // more, counts as all killed.
        if (ArmyBossModel.inst.KillCount < ArmyBossModel.inst.bossIdDic.Count)
            return false;
        return true;
    }

    #region 公共组件展示
    //头像、item、装备、英雄 展示 
    void InitstanceObj(GameObject temp, AwardData award,float size,AsyncCombiner.AsyncHandle handle=null)
    {
        // resType is set only in the resource branches and is passed on to CommonResourceInfo; the
        // prop and hero branches leave it at None.
        Def.GoodsResType resType = Def.GoodsResType.None;
        // A CommonItem is added to the given object, and mAwardType chooses how it is set up.
        // Resource types read the amount field that matches the type, props use item data and
        // count, and heroes use base data and star count. An unmatched type leaves the component
        // added but not initialized.
        CommonItem comItem = temp.AddComponent<CommonItem>();
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold, true, 1)
                   {
                       C_IsClick = true,
                       C_Size=size,
                       C_Scroll=true
                   }, (GameObject go) =>
                   {if (handle!=null) handle.Finish();});
                break;
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money, true, 1)
                {
                    C_IsClick = true,
                    C_Size=size,
                    C_Scroll=true
                }, (GameObject go) =>
                {if (handle!=null) handle.Finish();});
                break;
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_guard_money, true, 1)
                {
                    C_IsClick = true,
                    C_Size=size,
                    C_Scroll = true
                }, (GameObject go) =>
                {if (handle!=null) handle.Finish();});
                break;
            case AwardType.arena_some_money://竞技场海格力斯
                resType = Def.GoodsResType.CoinArenaMore;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arenaMore_money, true, 1)
                {
                    C_IsClick = true,
                    C_Size=size,
                    C_Scroll=true
                }, (GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arena_money, true, 1)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll=true
                }, (GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.nebula:
                resType = Def.GoodsResType.starSoul;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.starSoul, true, 1)
                {
                    C_IsClick = true,
                    C_Size=size,
                    C_Scroll=true
                }, (GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.securities:
                resType = Def.GoodsResType.Ticket;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_ticket, true, 1)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll=true
                }, (GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.role_exp:
                resType = Def.GoodsResType.exp;
                // Experience is stored as a string on mRoleInfo and is parsed with Utils.StrToInt
                // before display.
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, 
                    Utils.StrToInt(award.mRoleInfo.exp), true, 1)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.prop:
                comItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll=true
                },(GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            case AwardType.hero:
                comItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData)
                {
                    C_IsClick = true,
                    C_Size=size,
                    C_Scroll=true,
                    R_showStar=award.m_heroModelInfo.star > 0,
                    R_StarNum=award.m_heroModelInfo.star
                }, (GameObject go) =>
                 {if (handle != null) handle.Finish(); });
                break;
            case AwardType.army_money:
                resType = Def.GoodsResType.coinSociaty;
                comItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_armyMoney, true, 1)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                },(GameObject go) =>
                {if (handle != null) handle.Finish(); });
                break;
            default:
                break;
        }
    }
    #endregion
    #region Event
    void OnDoBack(GameObject obj)
    {
        // The panel closes first, then the stored callback runs if one was given.
        Close();
        if (backCall != null)
            backCall();
    }
    //排行榜
    void OnClickRank(GameObject obj)
    {
        // A boss still at full HP opens the rank widget at once with a null list and no server
        // request.
        if (bossHpInfo.currentHp == bossHpInfo.maxHp)
        {
            ArmyBossRank armyBossRank = GetWidgets<ArmyBossRank>((RootView.ViewInfo).TransfDic["ArmyBossRank"], transform);
            armyBossRank.Init(ArmyBossRank.Rank.UnitBossRank, null,roleConfig.name);
        }
        else
        {
            // Otherwise the unit rank for this bossIndex is requested, and the rank widget is
            // built under this panel only when the result arrives.
            Facade.getModule<ArmyBossController>().GetUnitBossRank(bossIndex, new CallBack<MyList<RankData>>((MyList<RankData> result) =>
            {
                ArmyBossRank armyBossRank = GetWidgets<ArmyBossRank>((RootView.ViewInfo).TransfDic["ArmyBossRank"], transform);
                armyBossRank.Init(ArmyBossRank.Rank.UnitBossRank, result, roleConfig.name);
            }));
        }
    }
    //挑战
    void OnClickAttack(GameObject obj)
    {
        // The event time is checked first, then the remaining attempts; either one shows a tip and
        // stops before the hero picker opens.
        if (ArmyBossModel.inst.IsTimeEnd)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_TimeEnd"));
            return;
        }
        if (ArmyBossModel.inst.remainCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_155"), Vector3.zero);
            return;
        }
        ChooseRoleWigets chooseRole = RootView.GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], mTran);
        // The init callback gets the picker's transform, and its own back and attack buttons are
        // rewired here for the boss fight.
        chooseRole.InitData(Def.SrcType.ARMYBOSS, (trans) =>
        {
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = go =>
             {
                 chooseRole.CloseWiget(true);
             };
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = go =>
            {
                // The time is checked again at this click because it can run out while the picker
                // is open.
                if (ArmyBossModel.inst.IsTimeEnd)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_TimeEnd"));
                    return;
                }
                // With no hero chosen, only a tip is shown.
                if (chooseRole.GetChooseRole().Count > 0)
                {
                    // When CheckChooseOver fails, a confirm box asks first. Only a result of type
                    // 1 sends the same fight request, and any other result does nothing.
                    if (chooseRole.CheckChooseOver())
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (KeyValuePair<string, RoleData> r in chooseRole.GetChooseRole())
                        {
                            sb.Append(r.Value.baseData.Sid + ",");
                        }
                        // The trailing comma is cut off: heroes with Sid 101 and 205 give
                        // "101,205," and then "101,205". The count check above keeps the builder
                        // from being empty here.
                        string roleIds = sb.ToString().Substring(0, sb.Length - 1);
                        Facade.getModule<ArmyBossController>().Fight(bossIndex, roleIds);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                        {
                            btns = Lang.get("cancelOrSureSpace"),
                            content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                            title = "",
                            callback = (int type, object[] args) =>
                            {
                                if (type == 1)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    foreach (KeyValuePair<string, RoleData> r in chooseRole.GetChooseRole())
                                    {
                                        sb.Append(r.Value.baseData.Sid + ",");
                                    }
                                    string roleIds = sb.ToString().Substring(0, sb.Length - 1);
                                    Facade.getModule<ArmyBossController>().Fight(bossIndex, roleIds);
                                }
                            }
                        });
                    }
                }
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"), Vector3.zero);
            };
        }, Def.eSceneType.ARMYBOSS);
        // Clicking a locked hero shows a tip that includes maxBattleCount.
        chooseRole.lockClickCallback = (RoleData r) => {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_Boss_BattleCountTips", ArmyBossModel.inst.maxBattleCount.ToString()));
        };
    }
    
    //有Boss死亡后，刷新
    void OnBossKillRefresh(params object[] args)
    {
        // Any ArmyBossViewRefresh event closes the panel through OnDoBack, passing null since no
        // button was clicked.
        OnDoBack(null);
    }

    void OnNextActive()
    {
        int index = 1;
        // The index is fixed at 1. Boss 1's HP is fetched, and the window is rebuilt for it with
        // the same close callback.
        Facade.getModule<ArmyBossController>().GetBossHp(index, new CallBack<ArmyBossHpInfo>((ArmyBossHpInfo result) =>
        {
            InitWindow(index, result, backCall);
            if (ArmyBossModel.inst.IsTimeEnd)
            {
                btnAttack.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                btnAttack.UI_Label.applyGradient = false;
                btnAttack.UI_Label.color = Color.gray;
            }
            else
            {
                // If the time has not ended, the button and its label are restored to a normal,
                // white, gradient look. Otherwise they are grayed as in Start.
                btnAttack.SetBttonDisableState(UIButtonColor.State.Normal, true);
                btnAttack.UI_Label.applyGradient = true;
                btnAttack.UI_Label.color = Color.white;
            }
        }));
    }

    #endregion
    #region Method
    protected override void OnEnable()
    {
        base.OnEnable();
        // The listener is added on enable and removed on disable, so a refresh event closes the
        // panel only while it is active.
        GlobalEvent.add(eEventName.ArmyBossViewRefresh, OnBossKillRefresh, false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GlobalEvent.remove(eEventName.ArmyBossViewRefresh, OnBossKillRefresh);
    }
    #endregion
}
