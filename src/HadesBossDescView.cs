/*
 * Detail panel for one boss of a stage. LoadBoss fills the name, portrait, HP bar, description,
 * award icons and recommended role heads. The panel's buttons open a hit-rank list or a role
 * picker that starts the fight. Init takes the role-picker prefab from this view's own TransfDic
 * and the resource, item and head prefabs from the parent's TransfDic. LoadBoss must run before
 * Rank or Fight is clicked, because both read the stage and boss it stores. A fight records the
 * stage row in HadesInvasionModel, and the reply starts the scene load for the boss's level.
 */
using System.Linq;
using UnityEngine;
using System.Text;

public class HadesBossDescView : BaseViewWidgets
{
    public const string PREFAB_PATH = "HadesInvasionView/HadesBossDescView";
    private Transform mContent;
    private Transform mResouce;
    private FUIButton mClose;
    private FUIButton mFight;
    private FUILabel mBossName;
    private FUITexture mBossIcon;
    private FUIProgress mBossHp;
    private FUILabel mBossPercent;
    private FUILabel mBossDesc;
    private UITable mAwards;
    private UITable mRoles;
    private FUILabel mAddProp;
    private FUIButton mRankBtn;
    private Transform mResPre;
    private Transform mPropPre;
    private Transform mHeadPre;
    private Transform mChooseRolePre;
    /// <summary>
    /// Stored by LoadBoss. The rank and fight requests send the stage id together with
    /// mBossInfo.pos.
    /// </summary>
    private HadesBossStage mBossSatge;
    private HadesBossInfo mBossInfo;
    public override void Init()
    {
        base.Init();

        mContent = transform.Find("Content");
        mResouce = mContent.Find("Res");
        mClose = find<FUIButton>(mContent, "Close");
        mFight = find<FUIButton>(mContent, "Fight");
        mBossName = find<FUILabel>(mContent, "Name");
        mBossIcon = find<FUITexture>(mContent, "textureRoot/Icon");
        mBossHp = find<FUIProgress>(mContent, "Hp");
        mBossPercent = find<FUILabel>(mContent, "Hp/percent");
        mBossDesc = find<FUILabel>(mContent, "Bottom/bg/Desc");
        mAwards = find<UITable>(mContent, "Awards/Scroll/Table");
        mRoles = find<UITable>(mContent, "Roles/Scroll/Table");
        mAddProp = find<FUILabel>(mContent, "Roles/prop");
        mRankBtn = find<FUIButton>(mContent, "Rank");
        mChooseRolePre = ViewInfo.TransfDic["ChooseRole"];
        mResPre = ParentView.ViewInfo.TransfDic["Res"];
        mPropPre = ParentView.ViewInfo.TransfDic["Item"];
        mHeadPre = ParentView.ViewInfo.TransfDic["Head"];
    }

    protected override void Start()
    {
        base.Start();
        // Builds the resource header under the Res node once, when the panel starts.
        GetWidgets<CommonUserTittle>(mResPre, mResouce);
        mClose.OnClickCallback = (g => Close());
        mFight.OnClickCallback = OnFight;
        mRankBtn.OnClickCallback = OnRank;
    }

    private void OnRank(GameObject arg0)
    {
        // The rank view is created under this panel only after the server returns the ranking, and
        // it receives the boss's name along with the ranks.
        GameNetBase.getNet<HadesInvasionNet>().GetTheBossHitRank(mBossSatge.id, mBossInfo.pos, ranks => 
        {
            GetWidgets<HadesInvasionRankView>("HadesInvasionView/HadesInvasionRankView", (view) =>
            {
                view.LoadBossRankView(ranks, mBossInfo.baseData.name);
            }, transform, false);
        });
    }

    public void LoadBoss(HadesBossStage stage, HadesBossInfo bossInfo)
    {
        mBossSatge = stage;
        mBossInfo = bossInfo;
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(bossInfo.baseData.sid);
        mBossName.setText(bossInfo.baseData.name);
        // The icon loads asynchronously. Pixel-perfect sizing and the role config's adjustment run
        // only once the texture has arrived.
        mBossIcon.load(roleConfig.iconShow, () =>
        {
            mBossIcon.MakePixelPerfect();
            roleConfig.OnMakeTransformPerfect(mBossIcon, true);
        }, true);
        mBossHp.SetMaxValue(bossInfo.maxHp);
        mBossHp.SetValue(bossInfo.hp);
        // At zero or negative HP, the percent label loses its text effect.
        if (bossInfo.hp <= 0) mBossPercent.effectStyle = UILabel.Effect.None;
        mBossPercent.setText(bossInfo.HpPercentStr);
        mBossDesc.setText(bossInfo.baseData.desc);
        mAddProp.setText(Lang.get("HadesInvasion_recommend_role_desc", bossInfo.GetAddProp("[A2642E]")));
        // Each award id is looked up as an ItemConfig and shown as an item icon. The table
        // repositions after the loop and again as each icon finishes loading.
        for (int i = 0; i < bossInfo.baseData.awards.Length; i++)
        {
            ItemConfig itemConfig = GameConfig.get<ItemConfig>(bossInfo.baseData.awards[i]);
            var item = GetWidgets<CommonItem>(mPropPre, mAwards.transform);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig, 0)
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.7f
            }, (go, info) =>
            {
                mAwards.repositionNow = true;
            });
        }
        mAwards.repositionNow = true;
        // Adds one head for each recommended role id, using that role's icon from RoleConfig.
        for (int i = 0; i < bossInfo.baseData.recommendRoles.Length; i++)
        {
            var head = GetWidgets<CommonUserHead>(mHeadPre, mRoles.transform);
            RoleConfig rc = GameConfig.get<RoleConfig>(bossInfo.baseData.recommendRoles[i]);
            head.ShowUserHead(new UserInfo(rc.icon){
                C_Size=0.6f,
                C_Scroll=true,
            });
        }
        mRoles.repositionNow = true;
    }

    private void OnFight(GameObject g)
    {
        // Creates a new role picker under this panel on each click, seeded with the boss's
        // recommended roles. Its callback receives the picker's transform and wires the back and
        // attack buttons.
        var chooseRole = GetWidgets<ChooseRoleWigets>(mChooseRolePre, transform);
        chooseRole.InitDataWithRecommend(Def.SrcType.HADESINVASION, Def.eSceneType.HadesInvasion, mBossInfo.baseData.recommendRoles.ToList(), (trans) =>
        {
            trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = (go) =>
                {
                    chooseRole.CloseWiget(true);
                };
            trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (go) =>
            {
                // The checks run in order. With no fights left, a tip is shown. Otherwise at least
                // one chosen role is required. If CheckChooseOver fails, the player must confirm
                // in a message box before the fight starts.
                if (HadesInvasionModel.Inst.UseNum >= HadesInvasionModel.Inst.TotalNum)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("BossFightLeftFightTimesNo"));
                else if (chooseRole.GetChooseRole().Count > 0)
                {
                    if (chooseRole.CheckChooseOver())
                    {
                        StringBuilder str = new StringBuilder();
                        foreach (var item in chooseRole.GetChooseRole())
                        {
                            str.Append(item.Value.baseData.Sid).Append(",");
                        }

                        // Example: sids 101 and 205 build "101,205,", and dropping the last
                        // character leaves "101,205".
                        string sids = str.ToString().Substring(0, str.Length - 1);
                        Fight(sids, (ErlArray arr) =>
                        {
                            // On reply, dispatches the scene load for the boss's level, passing
                            // the server reply along.
                            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(mBossInfo.sceneId), arr);
                        });
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            btns = Lang.get("cancelOrSureSpace"),
                            content = Lang.get("HeroRoleView_HasHeroNotInTeam"),
                            title = "",
                            callback = (type, args) =>
                            {
                                // Only the OK button continues, building the same comma-separated
                                // sid list as the branch above.
                                if (type == MessageBoxType.OK)
                                {
                                    StringBuilder str = new StringBuilder();
                                    foreach (var item in chooseRole.GetChooseRole())
                                    {
                                        str.Append(item.Value.baseData.Sid).Append(",");
                                    }
                                    string sids = str.ToString().Substring(0, str.Length - 1);
                                    Fight(sids, (ErlArray arr) =>
                                    {
                                        SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(mBossInfo.sceneId), arr);
                                    });
                                }
                            }
                        });
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroRoleView_PleaseChooseHero"), Vector3.zero);
                }
            };
        });
        // Called by the picker on a lock click. It shows a tip with the model's
        // RoleMaxBattleCount.
        chooseRole.lockClickCallback = (r) =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_Boss_BattleCountTips",HadesInvasionModel.Inst.RoleMaxBattleCount.ToString()));
            };
    }

    private void Fight(string sids, CallBack<ErlArray> call)
    {
        // CurrentIndex is set to the stage row before the request is sent, so the model already
        // holds it when the reply arrives.
        HadesInvasionModel.Inst.CurrentIndex = mBossSatge.row;
        GameNetBase.getNet<HadesInvasionNet>().Fight(sids, mBossSatge.id, mBossInfo.pos, call);
    }
}
