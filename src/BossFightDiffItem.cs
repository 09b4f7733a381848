/*
 * Renders one difficulty entry of a boss fight and runs the actions started from it. Init caches
 * the child widgets, and Start hooks the texture click and two global events. UpdateData must run
 * before any of the handlers, since they all read the mBossFightReward row it stores. It fills the
 * entry in order: difficulty badge, reward icons through AddRewards, the lock tint by player
 * level, then the sweep state through LoadSweep. LoadSweep runs again whenever the challenge-count
 * or stamina event fires. A texture click goes through OnBtnClick, which checks challenges,
 * stamina and level before it opens team selection and requests the fight.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each instance shows one BossFightReward row. mBossIndex keeps the boss id as text because the
/// fight request takes it as a string, while the sweep request converts it back to an int.
/// </summary>
public class BossFightDiffItem : BaseViewWidgets {

    private Transform              mTransform;
    private FUITexture             mTex;
    private Transform              mDiffInfo;
    private UILabel                mTlNum;              // 体力消耗
    private UIGrid                 mGrid;
    private GameObject             mLock;
    private UILabel                mLockLabel;
    private GameObject             mDown;
    private UISprite               mBox;
    private Transform              mItemTemp;
    private FUILabel               mTips;
    private BossFightReward        mBossFightReward;
    /// <summary>
    /// Difficulty number from the row. It picks the NumN badge child and the tint branch, and it is
    /// the value sent with both the sweep and the fight request.
    /// </summary>
    private int                    mDiffIndex;
    private string                 mBossIndex;
    private UISprite               mDiffBG;
    /// <summary>
    /// Active only while CheckPass reports the row as passed.
    /// </summary>
    private GameObject             mOpenTip;
    // 扫荡组件
    private Transform              mSD;               // 扫荡
    private FUIButton              mSDBtn;            // 扫荡按钮
    private FUILabel               mSDTips;           // 扫荡提示
    private FUILabel               mSDbtnLabel;       // 扫荡按钮文字
    private FUILabel               mVipLabel;         // vip开启提示文字
    private Transform              mSweepPrefab;       // 扫荡预制体

    /// <summary>
    /// Every path is a fixed child name in the prefab. Transform.Find returns null for a renamed
    /// child, and the later .gameObject or setText call then throws. The two sweep texts are set
    /// once here because they do not depend on the row.
    /// </summary>
    public override void Init()
    {
        base.Init();
        mTransform      = transform;
        mOpenTip        = mTransform.Find("Open").gameObject;
        mTex            = Utils.FindObj<FUITexture> (mTransform, "Tex");
        mDiffBG         = Utils.FindObj<UISprite>(mTransform, "DiffInfo/Sprite");
        mDiffInfo       = mTransform.Find("DiffInfo/Diff");
        mTlNum          = Utils.FindObj<UILabel>(mTransform, "Down/Tl/TlNum");
        mGrid           = Utils.FindObj<UIGrid>(mTransform, "Drop/Scroll View/Grid");
        mLock           = mTransform.Find("Lock").gameObject;
        mLockLabel      = Utils.FindObj<UILabel>(mTransform, "Lock/Label");
        mDown           = mTransform.Find("Down").gameObject;
        mBox            = Utils.FindObj<UISprite>(mTransform, "Box");
        mTips           = Utils.FindObj<FUILabel>(mTransform, "Drop/tips");
        mSD             = mTransform.Find("Sweep");
        mSDBtn          = find<FUIButton>(mSD, "SD");
        mSDTips         = find<FUILabel>(mSD,  "SDTips");
        mVipLabel       = find<FUILabel>(mSD, "SD/Vip");
        mSDbtnLabel     = find<FUILabel>(mSD, "SD/Label");
        mSDTips.setText(Lang.get("tips_pass_sweep"));
        mSDbtnLabel.setText(Lang.get("tips_sweep"));
        // The reward cell template comes from this widget's own ViewInfo, while the sweep result
        // prefab comes from the parent view's.
        mItemTemp       = ViewInfo.TransfDic["Item"];
        mSweepPrefab     = ParentView.ViewInfo.TransfDic["Sweep"];
    }

    /// <summary>
    /// Both events rerun LoadSweep, which dereferences mBossFightReward, so they rely on UpdateData
    /// having been called first.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mTex.gameObject).onClick = OnBtnClick;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.BossFightNumChange, parm =>LoadSweep());
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserPVEPointChange, parm => LoadSweep());
    }

    /// <summary>
    /// Full refresh of the row. The level lock test Lv &lt; level is evaluated here, again as
    /// SetGrey's argument and again inside each reward icon's callback, so all three must stay
    /// consistent.
    /// </summary>
    public void UpdateData(BossFightReward bossFightReward)
    {
        mBossIndex = bossFightReward.bossID.ToString();
        mBossFightReward = bossFightReward;
        mDiffIndex = bossFightReward.bossDifficulty;
        // CheckPass on the row id decides this Open marker here and the sweep branch in LoadSweep.
        mOpenTip.SetActive(BossFightModel.inst.CheckPass(mBossFightReward.id));
        // The background config is keyed by difficulty only, so every boss shares the art of a
        // given difficulty. A missing key skips the load and leaves the previous texture.
        BossFightPassReward passReward = GameConfig.get<BossFightPassReward>(mDiffIndex.ToString());
        if (passReward != null)
            mTex.load(passReward.bgIcon);

        GameObject currGo = null;
        // Children are expected to be named Num1 to NumN, and only Num{mDiffIndex} stays active.
        // For example, difficulty 3 with five children shows Num3 and hides the other four. currGo
        // stays null if no number matches.
        int childCount = mDiffInfo.childCount;
        for (int index=1;index<=childCount;index++)
        {
            GameObject currFindGo = mDiffInfo.Find("Num" + index).gameObject;
            if (mDiffIndex == index)
            {
                currFindGo.SetActive(true);
                currGo = currFindGo;
            }
            else
            { 
                currFindGo.SetActive(false);
            }
        }
        // Fixed stamina text. LoadSweep uses the same 6 as its stamina threshold.
        mTlNum.text = "6";
        // 奖励若没有被开启则加在一起
        AddRewards();

        // 如果还没有到开启等级,则整体变灰
        if (UserInfoModel.inst.Lv < mBossFightReward.level)
        {
            mDown.SetActive(false);
            mLock.SetActive(true);
            mLockLabel.text = Lang.get("BossPassDes", mBossFightReward.level.ToString());
            mDiffInfo.GetComponent<FUITexture>().color = Color.black;
            // Each badge has a different count of sub-sprites to tint: difficulties 1 and 5 tint
            // only the root, 2, 4 and 6 add Sprite, 3 and 7 also add Sprite1, and 8 also adds
            // Sprite2. Any other difficulty gets only the mDiffInfo texture tinted.
            if (mDiffIndex == 1 || mDiffIndex == 5)
            {
                currGo.GetComponent<UISprite>().color = Color.black;
            } else if (mDiffIndex == 2 || mDiffIndex == 4 || mDiffIndex == 6)
            {
                currGo.GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.black;
            } else if (mDiffIndex == 3 || mDiffIndex == 7)
            {
                currGo.GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite1").GetComponent<UISprite>().color = Color.black;
            } else if (mDiffIndex == 8)
            {
                currGo.GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite1").GetComponent<UISprite>().color = Color.black;
                currGo.transform.Find("Sprite2").GetComponent<UISprite>().color = Color.black;
            }
            mTex.SetGray(true);
        }
        else
        {
            mDown.SetActive(true);
            mLock.SetActive(false);
            mDiffInfo.GetComponent<FUITexture>().color = Color.white;
            // Mirrors the locked branch with white, so a row refreshed after the player levels up
            // loses the black tint. Any change to the sprite lists above needs the same change
            // here.
            if (mDiffIndex == 1 || mDiffIndex == 5)
            {
                currGo.GetComponent<UISprite>().color = Color.white;
            }
            else if (mDiffIndex == 2 || mDiffIndex == 4 || mDiffIndex == 6)
            {
                currGo.GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.white;
            }
            else if (mDiffIndex == 3 || mDiffIndex == 7)
            {
                currGo.GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite1").GetComponent<UISprite>().color = Color.white;
            }
            else if (mDiffIndex == 8)
            {
                currGo.GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite").GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite1").GetComponent<UISprite>().color = Color.white;
                currGo.transform.Find("Sprite2").GetComponent<UISprite>().color = Color.white;
            }
           
            mTex.SetGray(false);
        }
        // Receives the same level test as the branch above.
        SetGrey(UserInfoModel.inst.Lv < mBossFightReward.level);
        // Sweep state comes last, after the row fields it reads have been set.
        LoadSweep();
    }

    /// <summary>
    /// 加载扫荡
    /// </summary>
    private void LoadSweep()
    {
        // 是否通关，通关则刷新显示扫荡
        if (BossFightModel.inst.CheckPass(mBossFightReward.id))
        {
            // A passed row always shows the sweep button, enabled or not, and hides the pass tip.
            mSDBtn.gameObject.SetActive(true);
            mSDTips.gameObject.SetActive(false);
            // flag is true while sweeping is still locked. With sweepLevel 0 only VIP counts;
            // otherwise either enough VIP or enough level unlocks it. Example: sweepVIPLevel 3,
            // sweepLevel 40, vip 2 and Lv 45 give false because the level suffices, while Lv 30
            // gives true.
            bool flag = mBossFightReward.sweepLevel == 0 ? UserInfoModel.inst.vip < mBossFightReward.sweepVIPLevel : UserInfoModel.inst.vip < mBossFightReward.sweepVIPLevel && UserInfoModel.inst.Lv < mBossFightReward.sweepLevel;
            // Disabled when stamina is under 6, no challenges are left, or the lock holds. The
            // button keeps an OnClickCallback that explains why.
            if (UserInfoModel.inst.PvePoint < 6  || BossFightModel.inst.LeftChallegeTimes <= 0 || flag)
            {
                mVipLabel.setText(Lang.get("tips_sweep_vip_or_level_open", new object[]{mBossFightReward.sweepVIPLevel.ToString(),mBossFightReward.sweepLevel.ToString()}));
                // The VIP hint shows only when both VIP and level fall short. With sweepLevel 0
                // the test Lv < 0 never holds, so the hint stays hidden.
                mVipLabel.gameObject.SetActive(UserInfoModel.inst.vip < mBossFightReward.sweepVIPLevel && UserInfoModel.inst.Lv < mBossFightReward.sweepLevel);
                mSDBtn.SetBttonDisableState(UIButtonColor.State.Disabled,false);
                mSDBtn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                // Tip priority is no challenges first, then stamina, then the VIP or level lock
                // message.
                if (BossFightModel.inst.LeftChallegeTimes <= 0)
                {
                    mSDBtn.OnClickCallback = (arg0) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("BossFightLeftFightTimesNo"));
                    };
                }
                else if (UserInfoModel.inst.PvePoint < 6)
                {
                    mSDBtn.OnClickCallback = (arg0) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughPower"));
                    };
                }
                else
                {
                    mSDBtn.OnClickCallback = (arg0) =>
                    {
                        // The message is picked at click time, depending on whether the row has a
                        // level requirement.
                        string msg = mBossFightReward.sweepLevel == 0 ? Lang.get("tips_sweep_vip_open", mBossFightReward.sweepVIPLevel) : Lang.get("tips_sweep_vip_or_level_open_two", mBossFightReward.sweepVIPLevel, mBossFightReward.sweepLevel);
                        GlobalEvent.dispatch(eEventName.SmallTipsShow,msg);
                    };
                }
            }
            else // 可以扫荡
            {
                mSDBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                mSDBtn.GetComponent<UISprite>().color = DefColor.WHITE;
                mVipLabel.gameObject.SetActive(false);
                // The challenge count is checked again at click time because it may have dropped
                // after LoadSweep ran.
                mSDBtn.OnClickCallback = (arg0) =>
                {
                    if (BossFightModel.inst.LeftChallegeTimes > 0)
                    {
                        GameNetBase.getNet<BossFightNet>().BossSweep(Utils.StrToInt(mBossIndex), mDiffIndex, msg =>
                        {
                            // Only an r_ok reply whose msg is an ErlArray is handled; any other
                            // reply does nothing here.
                            if (msg.Cmd.Equals("r_ok"))
                            {
                                object obj = msg.getValue("msg");
                                if (obj is ErlArray)
                                {
                                    GlobalEvent.dispatch(eEventName.AchieveBossKill);
                                    // The local decrement keeps the count in step without
                                    // refetching it.
                                    BossFightModel.inst.LeftChallegeTimes--;
                                    // Reply layout: element 0 is the array of item entries,
                                    // element 1 the new stamina value, and element 2 the stamina
                                    // time passed with it to SetInitPveTime.
                                    var array = (ErlArray)obj;
                                    var itemsArray = (ErlArray)array.Value[0];
                                    int newPvePoint = Utils.StrToInt(array.Value[1].getValueString());
                                    long pveTime = Utils.StrToLong(array.Value[2].getValueString());
                                    UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, newPvePoint);
                                    UserInfoModel.inst.SetInitPveTime(pveTime, newPvePoint);
                                    List<AwardData> awardDataList = new List<AwardData>();
                                    for (int i = 0; i < itemsArray.Value.Length; i++)
                                    {
                                        awardDataList.Add(new AwardData((ErlArray)itemsArray.Value[i]));
                                    }
                                    var sweepView = GetWidgets<BossSweepView>(mSweepPrefab, ParentView.transform);
                                    // The result view gets the difficulty label text with the
                                    // number appended, plus this button's current click handler,
                                    // the same one that issued this sweep.
                                    sweepView.InitView(Lang.get("tips_difficulty") + mDiffIndex, awardDataList, mSDBtn.OnClickCallback);
                                }
                            }
                        });
                    }
                };
            }
        }
        else
        {
            // An unpassed row hides the sweep button. The pass tip shows only if the player meets
            // both the unlock level and the sweep VIP level.
            mSDBtn.gameObject.SetActive(false);
            mSDTips.gameObject.SetActive(UserInfoModel.inst.Lv >= mBossFightReward.level && !(UserInfoModel.inst.vip < mBossFightReward.sweepVIPLevel));
        }
    }

    /// <summary>
    /// 设置灰色
    /// </summary>
    /// <param name="isGrey"></param>
    private void SetGrey(bool isGrey)
    {
        // A locked row tints the difficulty background black and the drop tip grey; an unlocked
        // row resets both to white.
        Color mainColor = isGrey ? Color.black : Color.white;
        Color anoterColor = isGrey ? Color.grey : Color.white;
        mDiffBG.color = mainColor;
        mTips.color = anoterColor;
    }

    /// <summary>
    /// 添加奖励
    /// </summary>
    private void AddRewards()
    {
        // 最后的奖励数组
        List<int[]> rewardsArray = new List<int[]>();
        // 首次奖励没有拿过的添加
        if (!BossFightModel.inst.HasFightBossList.Contains(mBossFightReward.id))
        {
            Log.l("the HasFightBossList has no ",mBossFightReward.id);
            // 添加到奖励数组里
            for (int i=0;i<mBossFightReward.firstReward.Length;i++)
            {
                // Every first-kill reward is added, with no cap on their count.
                rewardsArray.Add(mBossFightReward.firstReward[i]);
            }
            mTips.text = Lang.get("ArmyBoss_firstKillAward");
        }
        else // 否则为BOSS首次被击败后展示
        {
            mTips.text = Lang.get("BossInfoReward");
        }
        // 添加小于3个的普通奖励
        for (int i = 0; i < mBossFightReward.normalReward.Length; i++)
        {
            // Normal rewards only fill up to three cells in total. Example: 2 first rewards and 4
            // normal give 3 cells, 1 of them normal. 4 first rewards give 4 cells and no normal
            // ones. After the first kill, up to 3 normal rewards show.
            if (rewardsArray.Count < 3)
                rewardsArray.Add(mBossFightReward.normalReward[i]);
            else
                break;
        }
        // 初始化并且加载
        for (int i = 0; i < rewardsArray.Count; i++)
        {
            // Each reward gets a new CommonItem widget built from mItemTemp under the grid.
            var item = GetWidgets<CommonItem>(mItemTemp, mGrid.transform);
            // The trailing callback receives the cell's GameObject and retints it by the same
            // level lock as the row.
            ItemUtils.LoadAwardItem(item, rewardsArray[i], new GeneralCommonInfo
            {
             C_IsClick = true,
             C_Scroll = true,
             C_Size  = 0.7f,   
             C_DropInfo = new ItemDropInfo {type = SDrop.PathType.BossFight}
            }, (GameObject goItem, CommonInfo info) =>
            {
               FUITexture texIcon = goItem.transform.Find("icon").GetComponent<FUITexture>();
               // When locked, the icon is greyed and the button's normal, hover and pressed
               // colours are all set to that grey, so pressing shows no change. The bg, stage and
               // frame sprites go black.
               if (UserInfoModel.inst.Lv < mBossFightReward.level)
               {
                     texIcon.SetGray(true);
                    texIcon.GetComponent<FUIButton>().defaultColor = texIcon.color;
                    texIcon.GetComponent<FUIButton>().hover = texIcon.color;
                    texIcon.GetComponent<FUIButton>().pressed = texIcon.color;
                    goItem.transform.Find("icon/bg").GetComponent<UISprite>().color = Color.black;
                    goItem.transform.Find("icon/stage").GetComponent<UISprite>().color = Color.black;
                    goItem.transform.Find("icon/frame").GetComponent<UISprite>().color = Color.black;
               }
               else
               {
                    texIcon.SetGray(false);
                    // When unlocked, hover and pressed come from FunOpenManager's shared colours;
                    // defaultColor is left as it is.
                    texIcon.GetComponent<FUIButton>().hover = FunOpenManager.GetInstance().hover;
                    texIcon.GetComponent<FUIButton>().pressed = FunOpenManager.GetInstance().pressed;
                    goItem.transform.Find("icon/bg").GetComponent<UISprite>().color = Color.white;
                    goItem.transform.Find("icon/stage").GetComponent<UISprite>().color = Color.white;
                    goItem.transform.Find("icon/frame").GetComponent<UISprite>().color = Color.white;
               }
            });
        }
        // Asks the grid to lay out the newly added cells.
        mGrid.repositionNow = true;
    }

    // Button click
    private void OnBtnClick(GameObject obj)
    {
        // Checks run in order: challenges, then stamina against GetPhysicalCost, then level. The
        // first one that fails shows its message and ends the click.
        if (BossFightModel.inst.LeftChallegeTimes <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughBossFightCount"), Vector3.zero);
        }
        else if (UserInfoModel.inst.PvePoint < BossFightModel.inst.GetPhysicalCost())
        {
            // A stamina purchase is offered only when a BuyPveConfig exists for the current
            // purchase count; otherwise a tip is shown.
            BuyPveConfig cfg = GameConfig.get<BuyPveConfig>(BuyPveModel.inst.buyNum.ToString());
            if (cfg != null)
            {
                GameNetBase.getNet<BuyPveNet>().GetBuyPve(delegate(Dictionary<string,int> msg)
                {
                        // A non-empty reply refreshes totalNum and buyNum. With buyNum >=
                        // totalNum, for example 5 of 5, the limit view opens; otherwise the
                        // purchase view opens.
                        if (msg.Count > 0)
                        {
                            BuyPveModel.inst.totalNum = msg["totalNum"];
                            BuyPveModel.inst.buyNum = msg["buyNum"];
                            if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                            {
                                GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.BuyPveShow);
                            }
                        }
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_176"),Vector3.zero);
            }
        }
        // 等级不足提示
        else if (UserInfoModel.inst.Lv < mBossFightReward.level)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_177")+mBossFightReward.level+Lang.get("ScriptLang_178"), Vector3.zero);
        }
        else // 选择武将显示
        {
            // Team selection is parented to the main boss view, not to this row.
            var chooseRole = GetWidgets<ChooseRoleWigets>(ViewInfo.TransfDic["ChooseRole"], Facade.getModuleView<BossFightController,BossFightMainView>().transform);
            chooseRole.InitData(Def.SrcType.BOSS, (trans) =>
            { 
                // 返回按钮      
                trans.Find("Content/back").GetComponent<FUIButton>().OnClickCallback = obj2 =>
                {
                    chooseRole.CloseWiget(true);
                };
                // 攻击按钮
                trans.Find("Content/attack").GetComponent<FUIButton>().OnClickCallback = (arg0) =>
                {
                    // Attack needs at least one chosen role. CheckChooseOver decides whether the
                    // request is sent at once or only after a message box.
                    if (chooseRole.GetChooseRole().Count > 0)
                    {
                        if (chooseRole.CheckChooseOver())
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            foreach (var _pair in chooseRole.GetChooseRole())
                            {
                                sb.Append(_pair.Value.baseData.Sid).Append(",");
                            }
                            // Sids are joined with commas and the trailing comma is cut off. The
                            // Count > 0 check keeps the builder non-empty. Example: Sids 101 and
                            // 205 give "101,205".
                            string team_info = sb.ToString().Substring(0, sb.Length - 1);
                            GameNetBase.getNet<BossFightNet>().RequestBossFightData(mBossIndex, team_info, mDiffIndex, chooseRole.GetGuardFighterRolesStr(), data =>
                            {
                                // 锁好index
                                BossFightModel.inst.CurrentBossId = Utils.StrToInt(mBossIndex);
                                // Boss id and difficulty are stored in the model before the scene
                                // load is dispatched.
                                BossFightModel.inst.CurrentDiffcult = mDiffIndex;
                                // 以下处理跳转场景
                                SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                                {
                                    // 需要关闭的界面
                                    GlobalEvent.dispatch(eEventName.BossFightViewClose);
                                    GlobalEvent.dispatch(eEventName.MainUIClose);
                                    GlobalEvent.dispatch(eEventName.UserTitleClose);
                                });
                                // 战斗使用的战斗场景   
                                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("35300"), data);
                            });
                        }
                        else
                        {
                            // This branch repeats the request above once the box answers with type
                            // 1, so both copies must change together.
                            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                            {
                                btns = Lang.get("cancelOrSureSpace"),
                                content = Lang.get("buddySystem_noArrayLeft"),
                                title = "",
                                callback = delegate(int type, object[] args)
                                {
                                    // Only type 1 goes ahead; any other answer drops the attack.
                                    if (type == 1)
                                    {
                                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                        foreach (var _pair in chooseRole.GetChooseRole())
                                        {
                                            sb.Append(_pair.Value.baseData.Sid).Append(",");
                                        }
                                        string team_info = sb.ToString().Substring(0, sb.Length - 1);
                                        GameNetBase.getNet<BossFightNet>().RequestBossFightData(mBossIndex, team_info, mDiffIndex, chooseRole.GetGuardFighterRolesStr(), data =>
                                        {
                                            // 锁好index
                                            BossFightModel.inst.CurrentBossId = Utils.StrToInt(mBossIndex);
                                            BossFightModel.inst.CurrentDiffcult = mDiffIndex;
                                            // 以下处理跳转场景
                                            SceneLoadingModel.inst.OnSetLoadingCallBack(() =>
                                            {
                                                // 需要关闭的界面
                                                GlobalEvent.dispatch(eEventName.BossFightViewClose);
                                                GlobalEvent.dispatch(eEventName.MainUIClose);
                                                GlobalEvent.dispatch(eEventName.UserTitleClose);
                                            });
                                            // 战斗使用的战斗场景
                                            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("35300"), data);
                                        });
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        // Shown when no role has been chosen.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("buddySystem_selectHeroFirst"), Vector3.zero);
                    }
                };  

            },Def.eSceneType.BOSSFIGHT);          
        }
    }
}
