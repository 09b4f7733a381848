/*
 * Builds and runs one row in the hero skill list: it shows the skill's icon, level, upgrade cost
 * and lock hint, and handles upgrading it. UpdateData must run first, because it fills the role,
 * skill data and config fields that every later handler reads. A tap on the upgrade button checks
 * skill points, gold and role level, then applies one level to the local models at once. It also
 * adds that level to the batch list in HeroRoleModel, which SendSkillUp is called to handle.
 * Holding the button for over a second opens the quick-upgrade widget instead, and pressing the
 * row shows the skill description panel of the parent HeroSkillView.
 */
using UnityEngine;
using System;
using static Def;
public class HeroSkillItem : BaseViewWidgets
{
    #region field

    Transform mTrans;
    private Transform mIconContent;
    private FUILabel mName;
    private FUILabel mLv;
    private FUILabel mGoldLabel;
    private FUIButton mBtnUp;
    private GameObject mGold;
    private GameObject mLock;
    private FUILabel mLockInfo;
    private UISprite mBg;
    /// <summary>
    /// Tip text for the row, built by InitTipsDesc. A tap on a locked row shows it, TipsSkill
    /// splits it on commas, and UpdateData copies it into the lock label.
    /// </summary>
    private string mSkillInfoStr = "";
    private FUILabel mIsMaxLv;
    /// <summary>
    /// Role and skill fields are only valid after UpdateData; every button, press and gold handler
    /// reads them without null checks.
    /// </summary>
    private SkillData mSkillData;
    private RoleData mRoleData;
    private SkillConfig mSkillConfig;
    private SkillUpConfig mSkillUpConfig;
    /// <summary>
    /// True when the skill is unlocked for this role. It picks the unlocked or locked layout, the
    /// tip source in InitTipsDesc and which awakening text is shown.
    /// </summary>
    private bool m_open;
    private int mIndex;
    /// <summary>
    /// Type tag taken from the skill's use type in UpdateData, and passed into each batched upgrade
    /// entry by AddSkillToList.
    /// </summary>
    public string mSkillTypesStr;

    private HeroSkillQuickUpLevel vQuickUp;
    /// <summary>
    /// Long-press state: the button's press callback sets or clears isPressed, and Update adds
    /// frame time to curTime while it is set.
    /// </summary>
    private bool isPressed = false;
    private float curTime = 0;

    #endregion
    #region mono

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mIconContent = mTrans.Find("IconContent");
        mName = Utils.FindObj<FUILabel>(mTrans,"Name");
        mLv = Utils.FindObj<FUILabel>(mTrans,"Lv");
        mBtnUp = Utils.FindObj<FUIButton>(mTrans,"BtnUp");
        mGold = mTrans.Find("Gold").gameObject;
        mGoldLabel = Utils.FindObj<FUILabel>(mGold.transform,"GoldLabel");
        mLock = mTrans.Find("Lock").gameObject;
        mLockInfo = Utils.FindObj<FUILabel>(mTrans,"LockInfo");
        mBg = Utils.FindObj<UISprite>(mTrans, "Bg");
        mIsMaxLv = Utils.FindObj<FUILabel>(mTrans, "IsMaxLv");
    }

    protected override void Start()
    {
        base.Start();
        // A short tap goes through AddSkillLvClick, while the press callback only starts or stops
        // the long-press timer that Update checks.
        mBtnUp.OnClickCallback = AddSkillLvClick;
        mBtnUp.onPressCallBack = (go, press) =>
        {
            if (press)
            {
                curTime = 0;
                isPressed = true;
            }
            else
                isPressed = false;
        };
        // A tap on the row only shows the tip when the skill is locked; unlocked rows use the
        // press-and-hold description from ShowSkillInfoDesc.
        UIEventListener.Get(gameObject).onClick = (GameObject obj) =>
        {
            if (!m_open)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, mSkillInfoStr, Vector3.zero);
        };

        // Subscribed here and removed in OnDestroy, so the cost colour is rechecked whenever gold
        // changes while the row exists.
        GlobalEvent.add(eEventName.AddGlod, OnRefreshSkillGold);
    }

    protected override void Update()
    {
        if (isPressed)
        {
            curTime += Time.deltaTime;
            // Fires once per hold: both the flag and the timer are reset before the check, so a
            // hold of three seconds still opens the quick-upgrade widget only once.
            if (curTime > 1.0f)
            {
                isPressed = false;
                curTime = 0;
                // CheckCanUpLevel may show its own dialogs and return false, so the widget only
                // opens when every upgrade condition passes.
                if (CheckCanUpLevel())
                {
                    this.GetWidgets<HeroSkillQuickUpLevel>("HeroRoleWidgets/HeroSkillQuickUpLevel", cs =>
                       {
                           vQuickUp = cs;
                           vQuickUp.InitUpgradeData(mSkillData, mSkillUpConfig, mRoleData);
                       }, RootView.transform);
                }
            }
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.AddGlod, OnRefreshSkillGold);
    }
    #endregion

    #region Function

    //刷新技能升级消耗的金币
    void OnRefreshSkillGold(params object[] args)
    {
        // Reads the cost back from the label, so nothing happens when the label holds no number.
        // It only ever switches the label to the affordable colour; it never switches it to the
        // shortage colour.
        int mValue = 0;
        if (int.TryParse(mGoldLabel.text, out mValue))
        {
            if (!(UserInfoModel.inst.Gold < mValue))
            {
                mGoldLabel.color = new Color(0.372549f, 0.2f, 0.050980f);
            }
        }
    }

    public void UpdateData(Transform SkillItem, SkillConfig skillConfig, Expense expense, int index, bool _open = false)
    {
        mRoleData = HeroRoleModel.inst.mRoleData;
        mSkillConfig = skillConfig;
        m_open = _open;
        mIndex = index;

        // The row's skill data comes from the role by slot index, and the upgrade table is keyed
        // by that data's base id, not by the skillConfig argument.
        mSkillData = mRoleData.skillDatas[index];
        mSkillUpConfig = GameConfig.get<SkillUpConfig>(mSkillData.baseData.id);

        // Creates the icon widget from the SkillItem template under the icon container; a locked
        // skill is drawn grey through C_IsGray.
        CommonItem mItem = GetWidgets<CommonItem>(SkillItem, mIconContent);

        mItem.InitCommonItem(CommonItemType.SKILL, new CommonSkillInfo(mSkillConfig, 0) { C_IsGray = !_open, S_ShowLabel = true, S_Aawken = HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid) });


        mName.text = skillConfig.name;
        // Maps the use type to the tag stored in mSkillTypesStr; a use type not listed here leaves
        // the earlier tag unchanged.
        switch (skillConfig.useType)
        {
            case eSkillUseType.KillSkill:
                mSkillTypesStr = "kill";
                break;
            case eSkillUseType.SuperSkill:
                mSkillTypesStr = "super";
                break;
            case eSkillUseType.CooperationSkill:
                mSkillTypesStr = "combin";
                break;
            case eSkillUseType.AtkSkill:
                mSkillTypesStr = "skill";
                break;
            case eSkillUseType.AutoSkill:
                mSkillTypesStr = "common";
                break;
            case eSkillUseType.AwakenSkill:
                mSkillTypesStr = "awaken";
                break;
        }

        // An unknown use type skips all text, lock and button setup, so the row keeps whatever it
        // showed before.
        if (mSkillConfig.useType != eSkillUseType.Unknow)
        {
            InitTipsDesc();
            ShowSkillInfoDesc();
            // The lock label shows the same tip text as the tap tip, wrapped in a grey colour tag.
            mLockInfo.text = "[666666]" + mSkillInfoStr + "[-]";


            SetGary(!_open);
            if (_open)
            {
                mLv.text = "Lv." + mSkillData.Lv;

                // The tables are zero-based and levels start at 1, so level 3 reads consumeGold[2]
                // and lvLimit[2], the cost of going from 3 to 4.
                int skillLvIndex = mSkillData.Lv - 1;

                // The skill counts as maxed when its index runs past either table or the next
                // level's requirement exceeds UserInfoModel.inst.MaxLevel. For example, with five
                // cost entries a level 6 skill has index 5 and takes this branch.
                if (mSkillUpConfig.consumeGold.Length <= skillLvIndex || mSkillUpConfig.lvLimit.Length <= skillLvIndex ||
                    skillLvIndex >= mSkillUpConfig.lvLimit.Length || mSkillUpConfig.lvLimit[skillLvIndex] > UserInfoModel.inst.MaxLevel) //等级已满级
                {
                    FunOpenManager.GetInstance().SetBtn(mBtnUp.gameObject, eFunOpenButtonState.Disable, Lang.get("skillUpgradeMax"));
                    mIsMaxLv.gameObject.SetActive(true);
                    mIsMaxLv.text = "[5f330d]" + Lang.get("isMaxLevel") + "[-]";
                    mGold.SetActive(false);
                }
                else
                {
                    int needLv = mSkillUpConfig.lvLimit[skillLvIndex];

                    // The next level is blocked until the role reaches lvLimit; the label shows
                    // the needed role level and the cost is hidden.
                    if (needLv > mRoleData.Lv)
                    {
                        FunOpenManager.GetInstance().SetBtn(mBtnUp.gameObject, eFunOpenButtonState.Disable, Lang.get("HeroSkillIsMaxLv"));
                        mIsMaxLv.gameObject.SetActive(true);
                        mIsMaxLv.text = Lang.get("HeroSkillTip2",needLv.ToString());
                        mGold.SetActive(false);
                    }
                    else
                    {
                        // Turns the button back on here in case an earlier UpdateData or refresh
                        // had disabled it through FunOpenManager.
                        mIsMaxLv.gameObject.SetActive(false);
                        mGold.SetActive(true);
                        mBtnUp.enabled = true;
                        mBtnUp.GetComponent<UISprite>().color = Color.white;
                        mBtnUp.gameObject.GetComponent<BoxCollider>().enabled = true;
                        //金币不足
                        if (UserInfoModel.inst.Gold < mSkillUpConfig.consumeGold[skillLvIndex])
                        {
                            mGoldLabel.text = mSkillUpConfig.consumeGold[skillLvIndex].ToString();
                            mGoldLabel.color = new Color(0.6078431f, 0.07058824f, 0.07058824f);
                        }
                        else
                        {
                            mBtnUp.enabled = true;
                            mBtnUp.gameObject.GetComponent<BoxCollider>().enabled = true;
                            mBtnUp.GetComponent<UISprite>().color = Color.white;
                            mGoldLabel.text = mSkillUpConfig.consumeGold[skillLvIndex].ToString();
                            mGoldLabel.color = new Color(0.372549f, 0.2f, 0.050980f);
                        }
                    }
                }
            }
            else
            {
                // Locked skills always show level 1, whatever mSkillData holds.
                mLv.text = "Lv.1";
            }
        }
    }

    void ShowSkillInfoDesc()
    {
        int lv = 1;
        string descExtra = string.Empty;
        HeroSkillView _mHeroskillView = ParentView.GetComponent<HeroSkillView>();
        // Assigning onPress replaces any earlier handler, so calling UpdateData again does not
        // stack press handlers. Press shows the description panel and release hides it.
        UIEventListener.Get(gameObject).onPress = (GameObject gameObj, bool isPress) =>
            {
                if (isPress)
                {
                    lv = mSkillData.Lv;
                    // When the shown config is not the skill in this role slot, the description is
                    // computed for level 1.
                    if (mSkillConfig.id != mSkillData.baseData.id) lv = 1;
                    SkillUpConfig skillupconfig = Config.get<SkillUpConfig>(mSkillConfig.id);
                    descExtra = skillupconfig.desc;
                    for (int i = 0; i < skillupconfig.descValue.Length; i++)
                    {
                        // Each $i placeholder becomes (level - 1) times descValue[i], rounded to
                        // two decimals with halves away from zero. For example, level 4 with
                        // descValue 1.5 gives 4.5.
                        float result = (lv - 1) * skillupconfig.descValue[i];
                        double roundValue = Math.Round(result, 2, MidpointRounding.AwayFromZero);
                        descExtra = descExtra.Replace("$" + i, roundValue.ToString());
                    }

                    //增加宠物觉醒描述
                    var awakeConfig = GameConfig.get<RoleAwakeningSkillConfig>(mRoleData.Sid);

                    string awakeningText = "";
                    string awakenSkillDesc = "";
                    // The awakening line is only added when the role has an enabled awakening
                    // config that has text for this skill. Which wording it uses depends on the
                    // role's awaken state and whether the skill is unlocked.
                    if (awakeConfig != null && awakeConfig.Enable == "1")
                    {
                        awakenSkillDesc = awakeConfig.GetSkillDescBySkillId(mSkillConfig.id);
                        if (!awakenSkillDesc.IsNullOrEmpty())
                        {
                            if (HeroRoleModel.inst.RoleCanShowAwakenOrNot(mRoleData.Sid) && m_open)
                            {
                                awakeningText = Lang.get("Awakening_Effect_Awaken", awakenSkillDesc);
                            }
                            else
                            {
                                awakeningText = Lang.get("Awakening_Effect_NoAwake", awakenSkillDesc);
                            }
                        }
                    }

                    //宠物天赋
                    var talentMode = RoleTalentModel.inst;
                    string talentText = string.Empty;
                    // The talent line is only added when a talent config exists for this role and
                    // skill slot. Talent_Hint_13 wraps it when the talent check passes, and
                    // Talent_Hint_12 when it fails.
                    var talentConfig = talentMode.GetAppointTalentSkill(mRoleData.Sid, mSkillData.sid);
                    if (talentConfig != null)
                    {
                        talentText = talentConfig.desc;
                        if (talentMode.CheckRoleTalentSkill(mRoleData.Sid, mSkillData.sid))
                        {
                            talentText = Lang.get("Talent_Hint_13", talentText);
                        }
                        else
                        {
                            talentText = Lang.get("Talent_Hint_12", talentText);
                        }
                    }

                    _mHeroskillView.ShowSkillDesc(transform, mSkillConfig.name, lv, mSkillConfig.desc, descExtra, awakeningText, talentText);
                }
                else
                {
                    _mHeroskillView.HideSkillDesc();
                }
            };
    }

    void InitTipsDesc()
    {
        // Unlocked skills get their scaled effect values as the tip. Locked skills get the stage
        // or star at which they unlock.
        if (m_open)
        {
            SkillData rd = null;

            for (int i = 0; i < mRoleData.skillDatas.Length; ++i)
            {
                // Finds the role's skill entry for the shown config with ==; when none matches,
                // mSkillInfoStr keeps its earlier value.
                if (mRoleData.skillDatas[i].baseData == mSkillConfig)
                {
                    rd = mRoleData.skillDatas[i];
                    break;
                }
            }

            if (rd != null)
            {
                // Skills with no SkillUpConfig row keep their earlier tip text.
                if (!Config.contains("SkillUpConfig", mSkillConfig.id)) return;
                //设置技能提示
                SkillUpConfig skillupconfig = Config.get<SkillUpConfig>(mSkillConfig.id);
                mSkillInfoStr = skillupconfig.desc;
                for (int i = 0; i < skillupconfig.descValue.Length; i++)
                {
                    float result = (rd.Lv - 1) * skillupconfig.descValue[i];
                    double roundValue = Math.Round(result, 2, MidpointRounding.AwayFromZero);
                    // Same scaling as the press description, but each value is wrapped in a
                    // highlight colour tag for the tip.
                    mSkillInfoStr = mSkillInfoStr.Replace("$" + i, "[ffc600]" + roundValue.ToString() + "[-]");
                }
            }
        }
        else
        {
            bool isFind = false;
            // Searches stage rows from the role's current stage up to 29. The key is the role Sid
            // followed by the stage from Utils.getNumZeroFill(stage, 2), and the first row whose
            // first skill is this one supplies the unlock stage text.
            for (int stage = mRoleData.Stage; stage < 30; stage++)
            {
                var SkillIndex = mRoleData.Sid + Utils.getNumZeroFill(stage, 2);
                if (Config.contains("RoleStageConfig", SkillIndex))
                {
                    RoleStageConfig stageconfig = Config.get<RoleStageConfig>(SkillIndex);
                    if (stageconfig.skills.Length > 0 && stageconfig.skills[0] == mSkillConfig.id)
                    {
                        string desc = GameUtils.GetStageDescAddValue(stage, true);
                        mSkillInfoStr = Lang.get(mSkillData.Lv > 1 ? "HeroSkillTip1_1" : "HeroSkillTip1", desc);
                        isFind = true;
                        break;
                    }
                }
            }

            if (!isFind)
            {
                // Runs only when no stage unlocks the skill. It checks star rows from the current
                // star up to 9, with the star number appended to the Sid, and names the first star
                // whose first skill matches.
                for (int star = mRoleData.Star; star < 10; star++)
                {
                    var SkillIndex = mRoleData.Sid + star;
                    if (Config.contains("RoleStarConfig", SkillIndex))
                    {
                        RoleStarConfig starconfig = Config.get<RoleStarConfig>(SkillIndex);
                        if (starconfig.skills.Length > 0 && starconfig.skills[0] == mSkillConfig.id)
                        {
                            mSkillInfoStr = Lang.get("HeroSkillTip3", star.ToString());
                            break;
                        }
                    }
                }
            }
        }
    }

    private void AddSkillLvClick(GameObject obj)
    {
        // Reads the cost and level requirement before any check, so it assumes the skill is not
        // maxed. The button is disabled through FunOpenManager in that case.
        int skillLvIndex = mSkillData.Lv - 1;
        string SkillGold = mSkillUpConfig.consumeGold[skillLvIndex].ToString(); //技能升级消耗的金币
        int needLv = mSkillUpConfig.lvLimit[skillLvIndex];
        // With no skill points, it asks the server how many purchases have been made. Under the
        // VIP limit it offers to buy points; otherwise it shows a limit message whose confirm
        // opens recharge.
        if (UserInfoModel.inst.SkillPoint <= 0)
        {
            //购买技能点数
            VipConfig vipCfg = UserInfoModel.inst.GetSkillPointVipInfo();
            GameNetBase.getNet<BuySkillPointNet>().GetBuyPoint((totalCount) =>
            {
                if (totalCount < vipCfg.SkillPointBuyTimes)
                {
                    // SendSkillUp is called before the dialog opens, so upgrades still waiting in
                    // the batch are handled before the purchase flow.
                    HeroRoleModel.inst.SendSkillUp();

                    var buyInfo = new MessageBoxInfo
                    {
                        content = Lang.get("BuySkillPointTitle"),
                        tip = Lang.get("BuySkillPointTtp", vipCfg.SkillPointBuyNum.ToString()),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = " x " + vipCfg.SkillPointCost,
                        PositionForCondition = new float[] { 0, 15, 0 },
                        btns = Lang.get("cancelOrSure"),
                        callback = (type, args1) =>
                        {
                            // Only button type 1 (the confirm button) continues; any other result
                            // closes without buying.
                            if (type != 1) return;
                            if (UserInfoModel.inst.RMB < vipCfg.SkillPointCost)
                            {
                                HeroRoleModel.inst.SendSkillUp();
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                                {
                                    content = Lang.get("storeNotEnoughRMB3"),
                                    btns = Lang.get("cancelOrSure"),
                                    callback = (t, ar) =>
                                    {
                                        if (t == 1)
                                        {
                                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                        }
                                    }
                                });
                            }
                            else
                            {
                                // The skill point count is saved before buying, so the tip shows
                                // how many points the purchase actually added once the model
                                // updates.
                                int oldPoint = UserInfoModel.inst.SkillPoint; //得到的技能点数
                                GameNetBase.getNet<BuySkillPointNet>().BuyPoint(() =>
                                {
                                    // Diamonds are taken from the local model only after the buy
                                    // call's success callback runs.
                                    UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, vipCfg.SkillPointCost);
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_323", (UserInfoModel.inst.SkillPoint - oldPoint).ToString()), Vector3.zero);
                                    GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint, 1);
                                });
                            }
                        }
                    };

                    GlobalEvent.dispatch(eEventName.MessageBoxShow, buyInfo);
                }
                else
                {
                    var limitInfo = new MessageBoxInfo
                    {
                        content = Lang.get("ScriptLang_584"),
                        btns = Lang.get("cancelOrSure"),
                        callback = (type, args1) =>
                        {
                            if (type == 1)
                            {
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    };

                    GlobalEvent.dispatch(eEventName.MessageBoxShow, limitInfo);
                }
            });
        }
        else
        {
            // The gold and role-level checks here match those in CheckCanUpLevel. Each failure
            // calls SendSkillUp first, then shows the coin source panel or the level tip.
            if (UserInfoModel.inst.Gold < int.Parse(SkillGold))
            {
                HeroRoleModel.inst.SendSkillUp(); //检查是否需要升级
                GameUtils.ShowCoinGetPath(true);
            }
            else if (needLv > mRoleData.Lv)
            {
                HeroRoleModel.inst.SendSkillUp(); //检查是否需要升级
                GlobalEvent.dispatchAsync(eEventName.SmallTipsShow, Lang.get("notGreaterThanRoleLv"), Vector3.zero);
            }
            else
            {
                // Called again for its final table-range check; when it passes, the level is
                // queued for the server and applied locally in the same tap.
                if (CheckCanUpLevel())
                {
                    AddSkillToList(mRoleData.baseData.Sid, mSkillData.sid, mSkillTypesStr); //收集需要升级的技能
                    // SkillGold was built from an int, so ToInt turns it back into the same cost
                    // that is deducted.
                    OnUpgradeSkillLvSuc(SkillGold.ToInt()); //升级技能一级
                }
            }
        }
    }

    void UpgradeSkillRefresh()
    {
        // Locked rows are never refreshed, since they cannot be upgraded.
        if (!m_open) return;
        InitTipsDesc();

        // Must run after OnUpgradeSkillLvSuc raises the level, so the label and index already
        // refer to the next upgrade.
        mLv.text = "Lv." + mSkillData.Lv;

        int skillLvIndex = mSkillData.Lv - 1;

        // Same maxed, role-level and gold branches as UpdateData, run again with the new level.
        if (mSkillUpConfig.consumeGold.Length <= skillLvIndex || mSkillUpConfig.lvLimit.Length <= skillLvIndex ||
            skillLvIndex >= mSkillUpConfig.lvLimit.Length || mSkillUpConfig.lvLimit[skillLvIndex] > UserInfoModel.inst.MaxLevel) //等级已满级
        {
            FunOpenManager.GetInstance().SetBtn(mBtnUp.gameObject, eFunOpenButtonState.Disable, Lang.get("skillUpgradeMax"));
            mIsMaxLv.gameObject.SetActive(true);
            mIsMaxLv.text = "[5f330d]" + Lang.get("isMaxLevel") + "[-]";
            mGold.SetActive(false);
        }
        else
        {
            int needLv = mSkillUpConfig.lvLimit[skillLvIndex];

            if (needLv > mRoleData.Lv)
            {
                FunOpenManager.GetInstance().SetBtn(mBtnUp.gameObject, eFunOpenButtonState.Disable, Lang.get("HeroSkillIsMaxLv"));
                mIsMaxLv.gameObject.SetActive(true);
                mIsMaxLv.text = Lang.get("HeroSkillTip2", needLv.ToString());
                mGold.SetActive(false);
            }
            else
            {
                mIsMaxLv.gameObject.SetActive(false);
                mGold.SetActive(true);
                mBtnUp.enabled = true;
                mBtnUp.GetComponent<UISprite>().color = Color.white;
                mBtnUp.gameObject.GetComponent<BoxCollider>().enabled = true;
                //金币不足
                if (UserInfoModel.inst.Gold < mSkillUpConfig.consumeGold[skillLvIndex])
                {
                    mGoldLabel.text = mSkillUpConfig.consumeGold[skillLvIndex].ToString();
                    mGoldLabel.color = new Color(0.6078431f, 0.07058824f, 0.07058824f);
                }
                else
                {
                    mBtnUp.enabled = true;
                    mBtnUp.gameObject.GetComponent<BoxCollider>().enabled = true;
                    mBtnUp.GetComponent<UISprite>().color = Color.white;
                    mGoldLabel.text = mSkillUpConfig.consumeGold[skillLvIndex].ToString();
                    mGoldLabel.color = new Color(0.372549f, 0.2f, 0.050980f);
                }
            }
        }

        // Tells the hero views to refresh their skill-related stats after the level change.
        GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, ePropType.Skill);
    }

    void SetGary(bool flag)
    {
        // When unlocking (flag false) the gold block is left alone, because UpdateData sets its
        // visibility in the branch that follows.
        if (flag)
            mGold.SetActive(!flag);
        // The max-level label is always hidden here; UpdateData shows it again only when a maxed
        // or level-gated branch applies.
        mIsMaxLv.gameObject.SetActive(false);
        mLv.gameObject.SetActive(!flag);
        mBtnUp.gameObject.SetActive(!flag);
        mLockInfo.gameObject.SetActive(flag);
        mLock.SetActive(flag);
        if (flag)
        {
            mName.color = new Color(0.2078431f, 0.2117647f, 0.2039216f);
            mBg.color = Color.black;
        }
        else
        {
            mName.color = new Color(0.372549f, 0.2f, 0.050980f);
            mBg.color = Color.white;
        }
    }

    void TipsSkill()
    {
        // Shows the role's fighting power change right away, then the skill tip lines from 0.3
        // seconds later.
        GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0));
        DelayRun(0.3f, () =>
        {
            Vector3 mPos = mIconContent.transform.localPosition;
            mPos.y -= 100;
            string[] mSkillInfo = mSkillInfoStr.Split(',');
            // Schedules one line every 0.3 seconds and runs two passes past the split count; those
            // passes send just the colour tags with no text. For example, "a,b" sends a at 0, b at
            // 0.3 and empty lines at 0.6 and 0.9.
            for (int i = 0; i < mSkillInfo.Length + 2; i++)
            {
                string msg = "";
                if (i < mSkillInfo.Length)
                {
                    // msg is declared inside the loop, so each timeout captures its own line
                    // rather than the last one.
                    msg = mSkillInfo[i];
                }
                SetTimeout.add(i * 0.3f, () =>
                {
                    // Unity's overloaded == makes a destroyed row compare equal to null, so
                    // timeouts that fire after the row is gone do nothing.
                    if (null == this) return;
                    msg = "[" + GameUtils.ColorToString(new Color(0.2745098f, 0.8941177f, 0.254902f)) + "]" + msg + "[-]";
                    GlobalEvent.dispatchAsync(eEventName.TextTipsShow, msg, new Vector3(-370, mPos.y), new Vector2(1, 1), new Vector3(9, 8, 9));
                }, true);
            }
            SetTimeout.add((mSkillInfo.Length + 2) * 0.3f, () =>
            {
                if (null == this) return;
            }, true);
        });
    }

    /// <summary>
    /// 技能升级特效
    /// </summary>
    void LoadSkillEffect()
    {
        // Removes any effect still playing from an earlier tap, so quick taps never leave two
        // effects under the icon.
        if (mIconContent.transform.Find("LevelUp_skill"))
        {
            Destroy(mIconContent.transform.Find("LevelUp_skill").gameObject);
        }
        Loader.getUIEffect("LevelUp_skill/LevelUp_skill", mIconContent.transform, (go) =>
        {
            // The loaded effect is renamed to match the Find lookups in this method and in
            // DeleteSkillEffect.
            go.name = "LevelUp_skill";
            ShaderQueue shader = go.gameObject.AddComponent<ShaderQueue>();
            shader.Target = mBg;
            shader.Offset = 1;
            shader.IsAll = true;
        });
        // The effect is removed after 1.5 seconds, unless a later tap has already replaced it.
        DelayRun(1.5f, DeleteSkillEffect);
    }

    void DeleteSkillEffect()
    {
        if (null == this) return;
        if (mIconContent.transform.Find("LevelUp_skill"))
        {
            Destroy(mIconContent.transform.Find("LevelUp_skill").gameObject);
        }
    }

    #endregion

    /// <summary>
    /// 检查技能是否可以升级
    /// 升级条件检查
    /// </summary>
    /// <returns>The add up level.</returns>
    bool CheckCanUpLevel()
    {
        // Returns true only when the level has a cost entry, at least one skill point exists, gold
        // covers the cost and the role meets lvLimit. Each failure shows its own feedback before
        // returning false.
        int skillLvIndex = mSkillData.Lv - 1;
        //有可以升级的条件
        if (skillLvIndex < mSkillUpConfig.consumeGold.Length)
        {
            string SkillGold = mSkillUpConfig.consumeGold[skillLvIndex].ToString(); //技能升级消耗的金币
            int needLv = mSkillUpConfig.lvLimit[skillLvIndex];

            // Running out of skill points starts the purchase flow, so a long press with no points
            // shows the buy dialog instead of the quick-upgrade widget.
            if (UserInfoModel.inst.SkillPoint <= 0)
            {
                //购买技能点数
                SkillPointNotEnough();
                return false;
            }

            if (UserInfoModel.inst.Gold < int.Parse(SkillGold))
            {
                HeroRoleModel.inst.SendSkillUp(); //检查是否需要升级
                GameUtils.ShowCoinGetPath(true);
                return false;
            }
            else if (needLv > mRoleData.Lv)
            {
                HeroRoleModel.inst.SendSkillUp(); //检查是否需要升级
                GlobalEvent.dispatchAsync(eEventName.SmallTipsShow, Lang.get("notGreaterThanRoleLv"), Vector3.zero);
                return false;
            }
        }
        else
        {
            // Checks only the cost table, not lvLimit's length or MaxLevel, so this maxed tip
            // fires when the level index runs past consumeGold.
            GlobalEvent.dispatchAsync(eEventName.SmallTipsShow, Lang.get("skillUpgradeMax"), Vector3.zero);
            return false;
        }

        return true;
    }


    private void SkillPointNotEnough()
    {
        // Same purchase flow as the no-points branch of AddSkillLvClick, with a different limit
        // message and dialog offset.
        VipConfig vipCfg = UserInfoModel.inst.GetSkillPointVipInfo();
        GameNetBase.getNet<BuySkillPointNet>().GetBuyPoint((totalCount) =>
        {
            // totalCount is the purchase count from the server; buying is offered only while it is
            // below the VIP config's SkillPointBuyTimes.
            if (totalCount < vipCfg.SkillPointBuyTimes)
            {
                HeroRoleModel.inst.SendSkillUp();

                var messageinfo = new MessageBoxInfo
                {
                    content = Lang.get("BuySkillPointTitle"),
                    tip = Lang.get("BuySkillPointTtp", vipCfg.SkillPointBuyNum.ToString()),
                    conditionIconType = Def.GoodsResType.rmb,
                    conditionNum = " x " + vipCfg.SkillPointCost,
                    PositionForCondition = new float[] { 0, 32, 0 },
                    btns = Lang.get("cancelOrSure"),
                    callback = (type, args1) =>
                    {
                        if (type == 1)
                        {
                            if (UserInfoModel.inst.RMB < vipCfg.SkillPointCost)
                            {
                                HeroRoleModel.inst.SendSkillUp();
                                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                                {
                                    content = Lang.get("storeNotEnoughRMB3"),
                                    btns = Lang.get("cancelOrSure"),
                                    callback = (t, ar) =>
                                    {
                                        if (t == 1)
                                        {
                                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                        }
                                    }
                                });
                            }
                            else
                            {
                                int oldPoint = UserInfoModel.inst.SkillPoint; //得到的技能点数
                                GameNetBase.getNet<BuySkillPointNet>().BuyPoint(() =>
                                {
                                    UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, vipCfg.SkillPointCost);
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_323", (UserInfoModel.inst.SkillPoint - oldPoint).ToString()), Vector3.zero);
                                    GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint, 1);
                                });
                            }
                        }
                    }
                };

                GlobalEvent.dispatch(eEventName.MessageBoxShow, messageinfo);
            }
            else
            {
                var messageinfo = new MessageBoxInfo
                {
                    content = Lang.get("ScriptLang_324"),
                    btns = Lang.get("cancelOrSure"),
                    callback = (type, args1) =>
                    {
                       if (type == 1)
                       {
                           ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                       }
                    }
                };

                GlobalEvent.dispatch(eEventName.MessageBoxShow, messageinfo);
            }
        });
    }
    public void AddSkillToList(string heroid, string skillid, string skilltype, int count = 1)
    {
        // Builds a batch of pending upgrades. Repeated taps on the same skill add to its last
        // entry, and a different skill starts a new entry. For example, A, A, A, then B gives
        // [A:3, B:1] and a total count of 4.
        HeroRoleModel.inst.mCurHeroId = heroid;
        if (skillid != HeroRoleModel.inst.mCurSkillId)
        {
            SkillUpData skillUpData = new SkillUpData();
            skillUpData.skillType = skilltype;
            skillUpData.skillID = skillid;
            skillUpData.skillUpCount = count;
            HeroRoleModel.inst.mSkillUpList.Add(skillUpData);
            HeroRoleModel.inst.mCurSkillUpIndex = HeroRoleModel.inst.mSkillUpList.Count - 1;
            HeroRoleModel.inst.mCurSkillId = skillid;
        }
        else
        {
            int preIndex = HeroRoleModel.inst.mCurSkillUpIndex;
            // Guards the stored index in case the list was cleared after the entry was added.
            if (preIndex < HeroRoleModel.inst.mSkillUpList.Count)
                HeroRoleModel.inst.mSkillUpList[preIndex].skillUpCount += count;
        }

        HeroRoleModel.inst.SkillUpDicCount += count;
        // Once ten or more levels are pending across all entries, SendSkillUp is called.
        if (HeroRoleModel.inst.SkillUpDicCount >= 10)  //点激的池子超过10个 
        {
            HeroRoleModel.inst.SendSkillUp(); //检查是否需要升级
        }
    }
    /// <summary>
    /// 升级技能一级成功之后
    /// </summary>
    public void OnUpgradeSkillLvSuc(int skillGold, int lv = 1)
    {
        // Applies the upgrade locally before the batch is handled: it raises the level, takes one
        // skill point per level and the given gold, then recomputes role stats.
        Audio.PlaySound("EffectUI/common_lever_up", AudioSoundType.UI.GetHashCode());

        LoadSkillEffect();
        mSkillData.Lv += lv;

        UserInfoModel.inst.UserSkillPoint(lv);
        UserInfoModel.inst.UseMoneyByType(GoodsResType.money, skillGold);

        HeroRoleModel.inst.UpdatePropBySkill(mRoleData);
        // Refresh and tips come after the level and currency changes, so the new cost, colour and
        // tip text reflect the upgraded state.
        UpgradeSkillRefresh();
        TipsSkill();
    }


}
