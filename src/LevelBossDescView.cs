/*
 * Shows a trial boss's details before a fight and starts the fight. Awake looks up its widgets by
 * path and adds a currency bar. InitWindow must then be called with the boss info and a close
 * callback; it fills the portrait, HP, description and award list only when the boss's role config
 * exists. The back button switches the parent trial view to its boss list and runs the close
 * callback. The attack button checks the remaining attempts, opens a hero picker and sends the
 * chosen heroes' ids with the boss and level numbers to the trial controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Lorbebex;
using System.Text;
using BattleSystem;
using static Def;

public class LevelBossDescView : BaseViewWidgets {

    private Transform mTran;
    FUITexture rolePic;
    CommonUserTittle userTitle;
    FUIButton btnClose;

    FUIProgress hpValue;
    FUILabel labPercent;
    FUILabel labFeature;
    FUILabel labRoleName;

    FUIButton btnAttack;
    FUILabel awardTitle;
    UIGrid grid;


    OneBossLevelInfo bossInfo;
    RoleConfig roleConfig;
    CallBack backCall;
    protected override void Awake() {
        base.Awake();
        mTran = transform;
        rolePic = this.find<FUITexture>(mTran, "Content/rolePic");
        btnClose = this.find<FUIButton>(mTran, "Content/btns/quit");
        btnAttack = this.find<FUIButton>(mTran, "Content/btns/next");
        hpValue = this.find<FUIProgress>(mTran, "Content/foot/hp/progress");
        labFeature = this.find<FUILabel>(mTran, "Content/foot/feature/val");
        labPercent = this.find<FUILabel>(mTran, "Content/foot/hp/percent");
        labRoleName = this.find<FUILabel>(mTran, "Content/foot/roleName");
        awardTitle = this.find<FUILabel>(mTran, "Content/foot/awardRoot/title");
        grid = this.find<UIGrid>(mTran, "Content/foot/awardRoot/sv/grid");

        userTitle = this.GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], mTran.Find("Content/res"));
        userTitle.OnSetLabelType(GoodsResType.rmb, GoodsResType.money, GoodsResType.coinSociaty);
        // Positions of the three currency slots, in the order set on the line above.
        userTitle.OnSetItemPosition(new Vector3(-309.6f, 0, 0), new Vector3(-35.2f, 0, 0), new Vector3(240, 0, 0));
    }

    protected override void Start() {
        base.Start();
        btnClose.OnClickCallback = OnDoBack;
        btnAttack.OnClickCallback = OnClickAttack;
    }

    public void InitWindow(OneBossLevelInfo bossInfo, CallBack _closeCall) {
        this.bossInfo = bossInfo;
        this.backCall = _closeCall;
        // Without a role config the window logs the boss id and stays unfilled.
        roleConfig = GameConfig.get<RoleConfig>(bossInfo.DB.bossId);
        if (roleConfig == null) {
            Log.error("RoleConfig没得：" + bossInfo.DB.bossId);
        } else {
            InitUI();
            InitAward();
        }
    }

    void InitAward() {
        string[][] awards;
        awards = bossInfo.DB.fightAwards;
        var go = ViewInfo.TransfDic["Item"].gameObject;

        for (int i = 0; i < awards.Length; i++) {
            // Each award row is converted to award data and shown at 0.8 scale.
            InitstanceObj(NGUITools.AddChild(grid.gameObject, go), Utils.FormatCfgAward(awards[i]), 0.8f);
        }
        // The grid layout is deferred through DelayRun rather than run straight after the children
        // are added.
        DelayRun(() => {
            grid.Reposition();
        });
    }
    void InitUI() {
        rolePic.Set_LoadedAutoPixel = true;
        rolePic.load(roleConfig.iconShow);
        hpValue.SetMaxValue(bossInfo.maxHp);
        hpValue.SetValue(bossInfo.Hp);
        hpValue.transform.Find("value").GetComponent<FUILabel>().setText(GameUtils.GetFormatLong(bossInfo.Hp) + "/" + GameUtils.GetFormatLong(bossInfo.maxHp));
        labFeature.setText(bossInfo.DB.bossDesc);
        labRoleName.setText(roleConfig.name);
        // Multiplying by 1d makes the division floating-point, so 1234 of 5000 HP gives 0.2468,
        // shown as 24.68%.
        labPercent.setText((bossInfo.Hp * 1d / bossInfo.maxHp).ToString("0.00%"));
        var awards = bossInfo.DB.fightAwards;
        awardTitle.setText(Lang.get("ArmyBoss_attackAward"));

    }

    void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null) {
        // Awards that are props listed in trial output config entry "1" get a press tooltip
        // instead of the normal click. For them, award2 carries the amount already consumed, taken
        // from the first matching entry in the summon-boss model's consumed list, or 0 when none
        // matches.
        bool click = award.mAwardType == AwardType.prop && new List<string>(GameConfig.get<ArmyTrialOutItemCfg>("1").sid).Contains(award.mItemData.baseData.id);

        var item = temp.AddComponent<CommonItem>();
        AwardData award2 = null;
        if (click) {
            int count = 0;
            for (int i = 0; i < ArmySummonBossModel.Instance.m_HaveConsumeList.Count; i++) {
                if (ArmySummonBossModel.Instance.m_HaveConsumeList[i].mItemData.baseData.id == award.mItemData.baseData.id) {
                    count = (int)(ArmySummonBossModel.Instance.m_HaveConsumeList[i].mCount);
                    break;
                }
            }
            award2 = new AwardData(award.mItemData.baseData.id, count, AwardType.prop);
        }
        // Normal click handling is turned off for tooltip items, so only the press callback below
        // reacts to them.
        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo() { C_IsClick = !click, C_Size = size, C_Scroll = true }, (g, info) => {
            if (click) {
                g.GetComponentInChildren<FUIButton>().onPressCallBack = (pressed, b) => {
                    ArmyTrialView view = BaseView.getView<ArmyTrialView>();
                    // The tips widget is created once on the trial view and kept hidden for later
                    // presses.
                    if (view.TipsView == null) {
                        view.TipsView = view.GetWidgets<ArmtTrialItemTipsView>(ViewInfo.DicGet("Tips"), view.transform);
                        view.TipsView.gameObject.SetActive(false);
                    }
                    if (b) {
                        // A press shows the tip beside the item: it moves under the item's fourth
                        // ancestor, offset by (20, 155) from the third ancestor's position. A
                        // release returns it to the view root and hides it.
                        var pos = g.transform.parent.parent.parent.localPosition;
                        view.TipsView.transform.parent = g.transform.parent.parent.parent.parent;
                        view.TipsView.transform.localPosition = new Vector3(pos.x + 20f, pos.y + 155f, 0);
                        view.TipsView.gameObject.SetActive(true);
                        view.TipsView.InitData(award2, true);
                    } else {
                        view.TipsView.transform.parent = view.transform;
                        view.TipsView.transform.localPosition = Vector3.zero;
                        view.TipsView.gameObject.SetActive(false);
                    }
                };
            }

            // Tells a caller that combined several item loads that this one has finished.
            if (handle != null) handle.Finish();
        });
    }

    private void OnDoBack(GameObject obj) {
        // Switches the trial view back to its boss list before the caller's close callback runs.
        BaseView.getView<ArmyTrialView>().ChildView<LevelBossTrialView>();
        if (backCall != null)
            backCall();
    }

    private void OnClickAttack(GameObject obj) {
        // Remaining attempts are the maximum minus those used; zero or fewer shows a tip and opens
        // no picker.
        if (ArmyTrialModel.Inst.LevelTrialMaxCount - ArmyTrialModel.Inst.LevelTrialCount <= 0) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_funOpenTips4"));
            return;
        }
        var chooseRole = this.GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRoleWigets"], mTran);
        chooseRole.InitData(SrcType.ArmyTrialLevel, (trans) => {
            // 回退
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) => {
                chooseRole.CloseWiget(true);
            };
            // 确定
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (arg0) => {
                // An empty selection only shows a tip. When CheckChooseOver returns false, a
                // confirmation box is shown first, and both paths send the same request.
                if (chooseRole.GetChooseRole().Count > 0) {
                    if (chooseRole.CheckChooseOver()) {
                        var strb = new System.Text.StringBuilder();
                        foreach (var item in chooseRole.GetChooseRole()) {
                            strb.Append(item.Value.baseData.Sid).Append(",");
                        }

                        // The ids are joined with a trailing comma that Substring drops, so 101
                        // and 205 give "101,205".
                        string roleids = strb.ToString().Substring(0, strb.Length - 1);
                        Facade.getModule<ArmyTrialController>().LevelFight(bossInfo.DB.bossIndex.ToInt(), bossInfo.DB.levelId.ToInt(), roleids);
                    } else {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() {
                            btns = Lang.get("cancelOrSureSpace"),
                            content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                            title = "",
                            callback = (type, args) => {
                                // Button type 1 confirms; any other choice sends nothing.
                                if (type == 1) {
                                    var strb = new System.Text.StringBuilder();
                                    foreach (var item in chooseRole.GetChooseRole()) {
                                        strb.Append(item.Value.baseData.Sid).Append(",");
                                    }

                                    string roleids = strb.ToString().Substring(0, strb.Length - 1);
                                    Facade.getModule<ArmyTrialController>().LevelFight(bossInfo.DB.bossIndex.ToInt(), bossInfo.DB.levelId.ToInt(), roleids);
                                }
                            }
                        });
                    }
                } else {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"), Vector3.zero);
                }
            };

        }, Def.eSceneType.ArmyTrialLevel);
    }

}
