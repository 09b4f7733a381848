/*
 * Drives a hero's guard skill panel by filling labels, property rows and consume item slots from
 * the current role's guard skill config and skill data, and by sending activation, stage-up and
 * experience requests to the server. SetData is the entry point: it stores the skill and role
 * data, puts the role's config on the shared model and calls InitData, which branches to
 * InitActived or InitNotActived on the activation flag. Experience items are fed one unit per
 * click, in one batch from the level-up button, or continuously while an item is held, where
 * Update calls PressComsumeProp and PressOverSend sends the accumulated count. Server success
 * callbacks change the local level, stage and experience and then redraw, bag updates rebuild the
 * consume slots, and the left and right buttons reload the panel for a neighbouring role through
 * SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroGuardSkillWidget : BaseViewWidgets
{

        /// <summary>
        /// Root of the panel; every lookup in Awake is made relative to it.
        /// </summary>
        private Transform mContent;

        private FUILabel mLeftLabel;
        private FUILabel mTittle;
        private FUIButton mHelpBtn;
        /// <summary>
        /// Cleared on every redraw; no rows are added to it anywhere in this class.
        /// </summary>
        private UIGrid mGridCondition;
        /// <summary>
        /// Holds the property rows that are cloned from mPropItem by InitActived and InitNotActived
        /// and cleared by InitData.
        /// </summary>
        private UIGrid mGridProp;
        /// <summary>
        /// Template row: it is cloned with NGUITools.AddChild and each clone is activated, so the
        /// template itself can stay hidden.
        /// </summary>
        private GameObject mActivedConditionItem;
        private GameObject mLevelUpPropRoot;
        private GameObject mPropItem;

        private FUILabel mSkillTittle;
        private FUILabel mStartConditionTittle;
        private FUILabel mStartConditionDesc;
        private FUILabel mStartCountDesc;
        private FUILabel mSkillDesc;
        private FUIButton mSkillBtn;
        private FUITexture mSkillIcon;
        private FUILabel mHurt;
        private FUILabel mHurtNextLv;
        private FUILabel mStageUpDesc;
        private FUILabel mSkillState;
        private GameObject mSkillRoot;
        private GameObject mArrow;

        /// <summary>
        /// Shared effect root, toggled off then on to replay it for every kind of effect.
        /// </summary>
        private GameObject mSkillUpEffect;
        private UISprite mStageBg;
        private UIGrid mStageAdd;
        /// <summary>
        /// Played for type 1 in ShowSkillUpEffect; the next two fields are played for types 3 and
        /// 2.
        /// </summary>
        private GameObject mEffectSkillUp;
        private GameObject mEffectStageUp;
        private GameObject mEffectActived;

        private FUILabel mSkillUpOrStageUp;
        private FUIProgress mSkillProgress;
        private FUILabel mSkillExp;
        private FUILabel mSkillLv;
        private UIGrid mConsumeGrid;
        private FUIButton mLevelUpBtn;
        private FUILabel mLevelUpLabel;
        /// <summary>
        /// Shown only in the level-up branch of InitActived and hidden again at the start of every
        /// InitData.
        /// </summary>
        private GameObject mLevelUpTips;

        private FUIButton mLeftBtn;
        private FUIButton mRightBtn;
        /// <summary>
        /// Template for the consume slots, fetched once in SetData from the root view's lookup
        /// under "Item".
        /// </summary>
        private Transform mCommonItem;

        private HeroRoleModel mHeroRoleModel;

        /// <summary>
        /// Skill data of the role on show; lv, exp, stage and isActived are changed locally in the
        /// server callbacks and by the hold logic, before any redraw.
        /// </summary>
        private HeroGuardSkillData mData;
        private HeroGuardModel mModel;
        private RoleData mRoleData;
        /// <summary>
        /// Child widget loaded once on the first SetData and reused after that.
        /// </summary>
        private HeroGuardArtifice mHeroGuardArtifice;
        /// <summary>
        /// Item being fed while a slot is held; mCount counts the units used locally and not yet
        /// sent. PressOverSend sets it to null once the count is sent.
        /// </summary>
        private AwardData mCurComsume;
        /// <summary>
        /// True while a slot is held and feeding has not been stopped; Update polls it every frame.
        /// </summary>
        private bool mIsPress;
        /// <summary>
        /// Count label of the held slot, rewritten as units are used.
        /// </summary>
        private FUILabel mCurLabel;
        /// <summary>
        /// Local count left of the held item, decremented per unit without asking the bag again.
        /// </summary>
        private int mCurNum;
        /// <summary>
        /// Experience per unit of the held item, read from the bag entry or, if the bag has none,
        /// from the item config.
        /// </summary>
        private int mCurItemExp;
        /// <summary>
        /// Time of press-down; feeding starts once 0.5 seconds have passed.
        /// </summary>
        private float mCurTime;
        /// <summary>
        /// Time of the last release after a long hold or of the last send; OnItemClick ignores
        /// clicks within 0.2 seconds of it, so the click that comes with a release does not feed
        /// one more unit.
        /// </summary>
        private float mPressUpTime;
        /// <summary>
        /// Consume list now drawn in mConsumeGrid. It stays null until the first draw, and
        /// OnItemUpdate uses that to skip rebuilding.
        /// </summary>
        private int[][] mComsume;


        protected override void Awake()
        {
            base.Awake();
            mContent = transform.Find("Content");
            mLeftLabel = mContent.Find("leftTittle/pic").GetComponent<FUILabel>();
            mTittle = mContent.Find("tittle").GetComponent<FUILabel>();
            mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
            mGridCondition = mContent.Find("conditionPanel/gridCondition").GetComponent<UIGrid>();
            mGridProp = mContent.Find("conditionPanel/propCondition").GetComponent<UIGrid>();
            mActivedConditionItem = mContent.Find("activedConditionItem").gameObject;
            mLevelUpPropRoot = mContent.Find("levelUpProp").gameObject;
            mPropItem = mContent.Find("levelUpProp/propItem").gameObject;
            mArrow = mContent.Find("levelUpProp/arrow").gameObject;


            Transform skillTran = mContent.Find("skillDescRoot");
            mStageBg = skillTran.Find("skillRoot/skillBg").GetComponent<UISprite>();
            mStageAdd = skillTran.Find("skillRoot/stageAddRoot").GetComponent<UIGrid>();
            mSkillBtn = skillTran.Find("skillRoot/skillBtn").GetComponent<FUIButton>();
            mSkillIcon = skillTran.Find("skillRoot/skillBtn/icon").GetComponent<FUITexture>();
            mSkillTittle = skillTran.Find("tittle").GetComponent<FUILabel>();
            mStartConditionTittle = skillTran.Find("startCondition").GetComponent<FUILabel>();
            mStartConditionDesc = skillTran.Find("startCondition/desc").GetComponent<FUILabel>();
            mStartCountDesc = skillTran.Find("startCount/desc").GetComponent<FUILabel>();
            mSkillDesc = skillTran.Find("skillDesc").GetComponent<FUILabel>();
            mHurt = skillTran.Find("hurt/desc").GetComponent<FUILabel>();
            mHurtNextLv = skillTran.Find("hurtNextLv/desc").GetComponent<FUILabel>();
            mStageUpDesc = skillTran.Find("stageUp/desc").GetComponent<FUILabel>();
            mSkillState = skillTran.Find("skillRoot/lv").GetComponent<FUILabel>();
            mSkillRoot = skillTran.Find("skillRoot").gameObject;

            mSkillUpEffect = skillTran.Find("skillRoot/effect").gameObject;
            mEffectSkillUp = skillTran.Find("skillRoot/effectRoot/skillUp").gameObject;
            mEffectStageUp = skillTran.Find("skillRoot/effectRoot/stageUp").gameObject;
            mEffectActived = skillTran.Find("skillRoot/effectRoot/actived").gameObject;

            Transform consume = mContent.Find("skillConsumeRoot");
            mSkillUpOrStageUp = consume.Find("tittle").GetComponent<FUILabel>();
            mSkillProgress = consume.Find("progress").GetComponent<FUIProgress>();
            mSkillExp = consume.Find("progress/exp").GetComponent<FUILabel>();
            mSkillLv = consume.Find("lv").GetComponent<FUILabel>();
            mConsumeGrid = consume.Find("consumePanel/grid").GetComponent<UIGrid>();
            mLevelUpBtn = consume.Find("upBtn").GetComponent<FUIButton>();
            mLevelUpLabel = consume.Find("upBtn/Label").GetComponent<FUILabel>();
            mLevelUpTips = consume.Find("tips").gameObject;
            mModel = HeroGuardModel.Inst;
            mHeroRoleModel = HeroRoleModel.inst;

            mLeftBtn = mContent.Find("Btn/left").GetComponent<FUIButton>();
            mRightBtn = mContent.Find("Btn/right").GetComponent<FUIButton>();
        }

        protected override void Start()
        {
            base.Start();
            mHelpBtn.OnClickCallback = OnHelpClick;
            mLevelUpBtn.OnClickCallback = OnLevelUpClick;
            mLeftBtn.OnClickCallback = OnLeftClick;
            mRightBtn.OnClickCallback = OnRightClick;

            AddEventListenerTarget(GlobalEvent.inst, eEventName.BagUpdateItem, OnItemUpdate, false, false);
        }
        public void SetData(HeroGuardSkillData skilldata, RoleData roledata)
        {
            // The slot template is fetched only once, because the root view does not change while
            // this widget lives.
            if (mCommonItem == null)
                mCommonItem = RootView.ViewInfo.DicGet("Item");
            mData = skilldata;
            mRoleData = roledata;
            // The model's current config must be set before InitData, because every draw method
            // reads CurRoleGuardSkillCon rather than taking the config as a parameter.
            mModel.CurRoleGuardSkillCon = GameConfig.get<HeroGuardSkillConfig>(roledata.Sid);
            InitData();
            BaseView.LockUI(this + " -> SetData", false); // the hero screen's Guard lock, held until the guard is laid out

            // The artifice child is loaded asynchronously the first time and given false; later
            // calls, such as after activation or a role change, pass true to the existing
            // instance.
            if (mHeroGuardArtifice == null)
            {
                GetWidgets<HeroGuardArtifice>("HeroGuardView/HeroGuardArtifice", (view) =>
                {
                    mHeroGuardArtifice = view;
                    view.SetData(mData,false);
                }, transform,false);
            }
            else
                mHeroGuardArtifice.SetData(mData, true);
        }
        private void InitData(bool isUpdateProp = true)
        {
            Utils.clearChild(mGridCondition.transform);
            Utils.clearChild(mGridProp.transform);
            mLevelUpTips.SetActive(false);

            SetStageBg();
            // At or above MaxLv the level-up button is disabled. OnLevelUpClick still checks the
            // level itself.
            if (mData.lv >= mModel.MaxLv)
                mLevelUpBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            else
                mLevelUpBtn.SetButtonState(UIButtonColor.State.Normal, false);

            mLeftLabel.text = Lang.get("HeroGuard_WhosGuard", mRoleData.baseData.name);
            mSkillIcon.load(mModel.CurRoleGuardSkillCon.icon);
            // The stage indexes the config arrays directly, so every stage value, including 0 for
            // a skill that is not active yet, must have an entry in StageToStartCondition,
            // StageToStartTimes and EffectStageValue.
            string[] param = new string[mModel.CurRoleGuardSkillCon.StageToStartCondition[mData.stage].Length];
            for (int i = 0; i < param.Length; i++)
                param[i] = mModel.CurRoleGuardSkillCon.StageToStartCondition[mData.stage][i];
            mStartConditionDesc.text = "[5F330D]" + Lang.get("HeroGuard_StartConditionTip_" + mModel.CurRoleGuardSkillCon.StartCondition, param) + "[-]";
            mStartConditionTittle.text = Lang.get("HeroGuard_StartCondition");
            mStartCountDesc.text = Lang.get("HeroGuard_StartCountDesc", mModel.CurRoleGuardSkillCon.StageToStartTimes[mData.stage]);


            // The effect values for the current stage are copied into a string array to be passed
            // as format arguments.
            param = new string[mModel.CurRoleGuardSkillCon.EffectStageValue[mData.stage].Length];
            for (int i = 0; i < param.Length; i++)
                param[i] = mModel.CurRoleGuardSkillCon.EffectStageValue[mData.stage][i].ToString();
            mSkillDesc.text = string.Format(mModel.CurRoleGuardSkillCon.EffectDesc, param);

            // Damage text for the current level: flat value, plus role name and property name,
            // times the per-level coefficient, all in one colour tag.
            mHurt.text = "[9B1212]" + mModel.CurRoleGuardSkillCon.HurtLvValue[mData.lv] +"+"+ mRoleData.baseData.name + Lang.get(mModel.CurRoleGuardSkillCon.HurtProp) + "*" + mModel.CurRoleGuardSkillCon.HurtLvPropValue[mData.lv] + "[-]";
            // The next level is capped at MaxLv and shows the max text there instead of reading
            // the table. For example, with MaxLv 10 and lv 9, nextLv becomes 10, which is at least
            // 10, so the max text is shown.
            int nextLv = mData.lv + 1;
            if (nextLv >= mModel.MaxLv)
            {
                nextLv = mModel.MaxLv;
                mHurtNextLv.text = "[037F00]" + Lang.get("hasMaxLv") + "[-]";
            }
            else
                mHurtNextLv.text = "[037F00]" + mModel.CurRoleGuardSkillCon.HurtLvValue[nextLv] + "+" + mRoleData.baseData.name + Lang.get(mModel.CurRoleGuardSkillCon.HurtProp) + "*" + mModel.CurRoleGuardSkillCon.HurtLvPropValue[nextLv] + "[-]";

            mSkillLv.text = Lang.get("teamLevel_two",mData.lv);
            SetProgress();

            if (mData.isActived)
                InitActived(isUpdateProp);
            else
                InitNotActived();
        }


    

        private void InitNotActived()
        {
            mHurt.transform.parent.gameObject.SetActive(true);
            mHurtNextLv.transform.parent.gameObject.SetActive(true);
            mStageUpDesc.transform.parent.gameObject.SetActive(false);
            mArrow.SetActive(true);

            // A black tint on the icon marks the skill as not active; InitActived restores white.
            mSkillIcon.color = Color.black;
            mTittle.setText(Lang.get("HeroGuard_ActivedCondition"));
            mSkillTittle.text = Lang.get("HeroGuard_Skill");

            // Header row, added first so it sits at the top of the grid after Reposition.
            Transform tran1 = NGUITools.AddChild(mGridProp.gameObject, mPropItem).transform;
            tran1.gameObject.SetActive(true);
            tran1.Find("prop").GetComponent<FUILabel>().text = Lang.get("roleSkin_activeTitile");
            tran1.Find("value").GetComponent<FUILabel>().text = Lang.get("roleSkin_activeProperty");
            tran1.Find("value").GetComponent<FUILabel>().color = tran1.Find("prop").GetComponent<FUILabel>().color;

            bool isActived;
            int curLv = mData.lv;
            // One row for each team property of the current level. Only the first two rows also
            // show an activation condition, from ActivationCondition[0] and [1]; later rows leave
            // the left cell empty.
            for (int i = 0; i < mModel.CurRoleGuardSkillCon.TeamPropPlus[mData.lv].Length; i++)
            {
                Transform tran = NGUITools.AddChild(mGridProp.gameObject, mPropItem).transform;
                tran.gameObject.SetActive(true);
                if (i < 2)
                {
                    isActived = mModel.IsOneActivedConditionComp(mRoleData, mModel.CurRoleGuardSkillCon.ActivationCondition[i][0], mModel.CurRoleGuardSkillCon.ActivationCondition[i][1]);
                    string param = mModel.CurRoleGuardSkillCon.ActivationCondition[i][1];
                    // Condition type "4" stores a stage number, which is turned into stage text
                    // before it is shown.
                    if (mModel.CurRoleGuardSkillCon.ActivationCondition[i][0].Equals("4"))
                        param = GameUtils.GetStageDescAddValue(mModel.CurRoleGuardSkillCon.ActivationCondition[i][1].ToInt());
                    // A met condition shows its value in green inside brown text; an unmet one
                    // shows the whole line in red.
                    if (isActived)
                    {
                        tran.Find("prop").GetComponent<FUILabel>().text = "[5F330D]" + Lang.get("HeroGuard_ActivedCondtionTip_" + mModel.CurRoleGuardSkillCon.ActivationCondition[i][0], ("[037F00]" + param + "[-]")) + "[-]";
                        tran.Find("prop").GetComponent<FUILabel>().color = Color.white;
                    }
                    else
                    {
                        tran.Find("prop").GetComponent<FUILabel>().text = "[9B1212]" + Lang.get("HeroGuard_ActivedCondtionTip_" + mModel.CurRoleGuardSkillCon.ActivationCondition[i][0], param) + "[-]";
                        tran.Find("prop").GetComponent<FUILabel>().color = Color.white;
                    }
                }
                else
                    tran.Find("prop").GetComponent<FUILabel>().text = "";

                tran.Find("value").GetComponent<FUILabel>().text = "[5F330D]" + Lang.get("RoleProp_" + mModel.CurRoleGuardSkillCon.TeamPropPlus[curLv][i][0]) + ":[-]" + "[037F00]" + mModel.CurRoleGuardSkillCon.TeamPropPlus[curLv][i][1] + "[-]";
            }
            mGridProp.Reposition();

            mSkillState.text = "[B3B3B3]" + Lang.get("tips_noactived")+"[-]";

            Utils.clearChild(mConsumeGrid.transform);
            // Recorded so that OnItemUpdate rebuilds these same activation slots after a bag
            // change.
            mComsume = mModel.CurRoleGuardSkillCon.ActivationConsume;

            // Activation slots get no click or press handlers, unlike the slots made by
            // InitCommonItem, so the items cannot be fed one by one from here.
            for (int i = 0; i < mModel.CurRoleGuardSkillCon.ActivationConsume.Length; i++)
            {
                CommonItem item = GetWidgets<CommonItem>(mCommonItem, mConsumeGrid.transform);
                ItemUtils.LoadConsumeItem(item, mModel.CurRoleGuardSkillCon.ActivationConsume[i], new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.7f,
                }, (go, info) =>
                {
                    mConsumeGrid.Reposition();
                });
            }
            mLevelUpLabel.text = Lang.get("VipChange_Hint04");
        }




        private void SetProgress()
        {
            int lvExp = mData.lv == mModel.MaxLv ? 0 : mModel.ExpConfig.exp[mData.lv];
            int preExp = 0;
            if(mData.lv != 0)
                preExp = mModel.ExpConfig.exp[mData.lv-1];
            
            if (mData.lv == mModel.MaxLv)
            {
                mSkillExp.text = Lang.get("isMaxLevel");
                mSkillProgress.SetValue(1);
            }
            else
            {
                mSkillExp.text = (mData.exp - preExp).ToString() + "/" + (lvExp - preExp).ToString();
                float value = (mData.exp - preExp )/ (float)(lvExp  - preExp );
                mSkillProgress.SetValue(value);
            }
        }
        private void InitActived(bool isUpdateProp = true)
        {
            mSkillIcon.color = Color.white;
            mStartConditionTittle.text = Lang.get("HeroGuard_StartCount");
            mArrow.SetActive(true);
            mTittle.setText(Lang.get("HeroGuard_TeamPropPlus"));
            mSkillState.text = "[ffffff]"+Lang.get("teamLevel_two",mData.lv)+"[-]";

            int nextLv = mData.lv + 1;
            // Header row that shows the next level number, or the max text once the next level
            // would reach MaxLv.
            Transform tran = NGUITools.AddChild(mGridProp.gameObject, mPropItem).transform;
            tran.gameObject.SetActive(true);
            tran.Find("prop").GetComponent<FUILabel>().text = Lang.get("FeteGodView_tips10");
            if (nextLv >= mModel.MaxLv)
            {
                nextLv = mModel.MaxLv;
                tran.Find("value").GetComponent<FUILabel>().text = "[5F330D]" + Lang.get("HeroGuard_NextLv", "[037F00]" + Lang.get("hasMaxLv") + "[-]")+"[-]";
            }
            else
                tran.Find("value").GetComponent<FUILabel>().text = "[5F330D]" + Lang.get("HeroGuard_NextLv", "[037F00]" + (mData.lv + 1) + "[-]")+"[-]";

            // Compares each team property of the current level with the next. Because nextLv is
            // capped at MaxLv, TeamPropPlus needs an entry at index MaxLv with the same number of
            // items as the current level's entry.
            for (int i = 0; i < mModel.CurRoleGuardSkillCon.TeamPropPlus[mData.lv].Length; i++)
            {
                tran = NGUITools.AddChild(mGridProp.gameObject, mPropItem).transform;
                tran.gameObject.SetActive(true);
                tran.Find("prop").GetComponent<FUILabel>().text = Lang.get("RoleProp_" + mModel.CurRoleGuardSkillCon.TeamPropPlus[mData.lv][i][0]) + ":" + mModel.CurRoleGuardSkillCon.TeamPropPlus[mData.lv][i][1];
                tran.Find("value").GetComponent<FUILabel>().text = "[5F330D]" + Lang.get("RoleProp_" + mModel.CurRoleGuardSkillCon.TeamPropPlus[nextLv][i][0]) + ":[-]" + "[037F00]" + mModel.CurRoleGuardSkillCon.TeamPropPlus[nextLv][i][1]+"[-]";
            }
            mGridProp.Reposition();

            bool isStageUp;
            int[][] comsume;
            // Stage-up mode applies when the level has reached the stage cap StageToLv[stage] and
            // is below MaxLv. For example, with cap 20 and MaxLv 60, lv 20 gives stage-up and lv
            // 19 gives level-up.
            if (mData.lv >= mModel.CurRoleGuardSkillCon.StageToLv[mData.stage] && mData.lv < mModel.MaxLv)
            {
                isStageUp = true;
                comsume = mModel.CurRoleGuardSkillCon.StageUpConsume[mData.stage];
                mLevelUpLabel.text = Lang.get("HeroGuard_StageUp");
                SetSkillUpDesc(true);

                mStageUpDesc.text = mModel.CurRoleGuardSkillCon.StageUpActivedEffect[mData.stage];
            }
            else
            {
                isStageUp = false;
                comsume = mModel.CurRoleGuardSkillCon.LevelUpConsume;
                mLevelUpTips.SetActive(true);
                mLevelUpLabel.text = Lang.get("HeroGuard_FastLevelUp");
                SetSkillUpDesc(false);
            }

            // In stage-up mode the damage rows are hidden and the stage-up effect text is shown
            // instead.
            mHurt.transform.parent.gameObject.SetActive(!isStageUp);
            mHurtNextLv.transform.parent.gameObject.SetActive(!isStageUp);
            mStageUpDesc.transform.parent.gameObject.SetActive(isStageUp);

            // During a hold the slots and mComsume are kept, so the held slot's label reference
            // and press state stay valid.
            if (!isUpdateProp)
                return;
            mComsume = comsume;
            Utils.clearChild(mConsumeGrid.transform);
            for (int i = 0; i < comsume.Length; i++)
            {
                // Slots can be clicked only in level-up mode; stage-up costs are paid as a whole
                // by the level-up button.
                InitCommonItem(comsume[i], mConsumeGrid, !isStageUp);
            }
        }
        private void InitCommonItem(int[] comsume,UIGrid grid,bool isclick)
        {
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, mConsumeGrid.transform);
            ItemUtils.LoadConsumeItem(item, comsume, new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.7f,
            }, (temp, info) =>
            {
                grid.Reposition();
                if(isclick)
                {
                    temp.GetComponentInChildren<FUIButton>().OnClickCallback = (go) =>
                    {
                        OnItemClick(comsume,temp);
                    };
                    temp.GetComponentInChildren<FUIButton>().onPressCallBack = (go, b) =>
                    {
                        OnItemPress(comsume, temp, b);
                    };
                    ItemData itemdata = BagModel.inst.GetItemBySid(comsume[1].ToString());
                    if (itemdata == null || itemdata.count <= 0)
                        SetItemState(UIButtonColor.State.Disabled, temp.transform.Find("icon"));
                }
            });
        }
        private void OnLeftClick(GameObject go)
        {
            TurnNext(true);
        }
        private void OnRightClick(GameObject go)
        {
            TurnNext(false);
        }
        private void OnHelpClick(GameObject go)
        {
            BaseView.LockUI(this + " -> OnHelpClick", true, "", 0.5f);
            GetWidgets<GuardPropWidget>("HeroGuardView/GuardPropWidget", (view) =>
            {
                view.SetData(mData,mRoleData.baseData);
            }, transform, false);
        }

        private void OnItemClick(int[] comsume, GameObject go)
        {
            // A click right after a hold was released belongs to that hold, so it is dropped.
            if (Time.time - mPressUpTime <= 0.2f)
                return;
            string sid = comsume[1].ToString();
            ItemData itemdata = BagModel.inst.GetItemBySid(sid);
            // An item not found in the bag is not fed; instead the role equip info is set for it
            // and the composite and equipment view is asked to open.
            if(itemdata == null)
            {
                HeroRoleModel.inst.SetMRoleEquipInfo(sid, 0, mRoleData.baseData, false, -1, null, true);
                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
            }
            else
            {
               
                // The stage cap is checked against the level worked out from experience, which
                // blocks feeding once enough experience is stored to reach the cap.
                if (mData.lv >= mModel.MaxLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("hasMaxLv") });
                    return;
                }
                int maxLv = mModel.CurRoleGuardSkillCon.StageToLv[mData.stage];
                if (mModel.GetLvByExp( mData.exp )>= maxLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("HeroGuard_StageUpTips") });
                    return;
                }
                // Sends exactly one unit. The callback adds the item's experience locally, takes
                // the unit from the bag, refreshes the slot count and greys it out at zero.
                List<AwardData> list = new List<AwardData>();
                AwardData adata = ItemUtils.Convert(comsume);
                adata.mCount = 1;
                list.Add(adata);
                GameNetBase.getNet<HeroGuardNet>().AddExp(mRoleData.Sid.ToInt(), list, () =>
                {
                    mData.exp += itemdata.baseData.exp;
                    ItemUtils.ConsumeAward(adata);

                    FUILabel label = go.transform.Find("icon/num").GetComponent<FUILabel>();
                    ItemData itemdata1 = BagModel.inst.GetItemBySid(adata.mItemData.sid);
                    int ownedCount = itemdata1 == null ? 0 : itemdata1.count;
                    label.text = ItemUtils.GetNumLabel(0, ownedCount);
                    if (ownedCount <= 0)
                    {
                        SetItemState(UIButtonColor.State.Disabled, go.transform.Find("icon"));
                    }
                    int lv = mModel.GetLvByExp(mData.exp);
                    int preLv = mData.lv;
                    mData.lv = lv;

                    // Reaching the stage cap needs a full redraw to switch to stage-up mode, a
                    // level gain plays the effect and redraws, and otherwise only the bar moves.
                    if (lv >= maxLv)
                        InitData();
                    else if (lv <= maxLv)
                    {
                        if (preLv < lv)
                        {
                            ShowSkillUpEffect(1);
                            InitData();
                        }
                        else
                            SetProgress();
                    }

                    
                });
            }

        }
        private void OnItemPress(int[] comsume, GameObject go, bool b)
        {
            mIsPress = b;
            mCurLabel = go.transform.Find("icon/num").GetComponent<FUILabel>();
            ItemData itemdata = BagModel.inst.GetItemBySid(comsume[1].ToString());
            if (itemdata != null)
                mCurItemExp = itemdata.baseData.exp;
            else
            {
                ItemConfig data1 = GameConfig.get<ItemConfig>(comsume[1].ToString());
                mCurItemExp = data1.exp;
            }
                
            mCurNum = itemdata == null ? 0 : itemdata.count;
            if (b)
            {
                // Starts a new batch with a count of 0; Update begins using units only after 0.5
                // seconds.
                mCurTime = Time.time;
                mCurComsume = ItemUtils.Convert(comsume);
                mCurComsume.mCount = 0;
                // With none of the item held, a tip is shown and the hold is cancelled at once.
                if (mCurNum == 0)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { "" });
                    mIsPress = false;
                }
            }
            else
            {
                // A release after at least 0.5 seconds stamps the time so the matching click is
                // ignored; a short press leaves the stamp alone and is handled by OnItemClick. In
                // both cases any pending count is sent.
                if (Time.time - mCurTime >= 0.5f)
                    mPressUpTime = Time.time;
                PressOverSend();
            }
        }
        private void OnLevelUpClick(GameObject go)
        {
            if(mData.isActived == false)
            {
                if(mModel.IsActivedConditionComp(mRoleData,mModel.CurRoleGuardSkillCon) == false)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("ExchangeSeven_no") });
                    return;
                }
                if (ItemUtils.CheckEnough(mModel.CurRoleGuardSkillCon.ActivationConsume))
                {
                    // On success the stage goes up, presumably from 0 to 1, the activation items
                    // are taken from the bag, and the whole panel is rebuilt through SetData
                    // before other views are told of the activation.
                    GameNetBase.getNet<HeroGuardNet>().StageUp(mRoleData.Sid.ToInt(),()=>
                    {
                        ShowSkillUpEffect(2);
                        mData.stage++;
                        ItemUtils.ConsumeAwards(mModel.CurRoleGuardSkillCon.ActivationConsume);
                        mData.isActived = true;
                        SetData(mData,mRoleData);
                        GlobalEvent.dispatch(eEventName.GuardActived);
                        
                       
                    } );
                }
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("tips_consumeNotEnough") });
            }
            else
            {
                // The level is worked out from stored experience, since hold feeding can store
                // more experience than the level shown.
                int expLv = mModel.GetLvByExp(mData.exp);
                if (mData.lv >= mModel.MaxLv)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("hasMaxLv") });
                    return;
                }
                if(expLv>= mModel.CurRoleGuardSkillCon.StageToLv[mData.stage])
                {
                    if (ItemUtils.CheckEnough(mModel.CurRoleGuardSkillCon.StageUpConsume[mData.stage]))
                    {
                        GameNetBase.getNet<HeroGuardNet>().StageUp(mRoleData.Sid.ToInt(), () =>
                        {
                            ShowSkillUpEffect(3);
                            // The cost is taken before stage++ so the cost of the stage just
                            // passed is used; swapping these lines would charge the next stage's
                            // cost.
                            ItemUtils.ConsumeAwards(mModel.CurRoleGuardSkillCon.StageUpConsume[mData.stage]);
                            mData.stage++;
                            // The level is taken from experience again and capped at the new stage
                            // cap. For example, if experience gives level 27 and the new cap is
                            // 25, lv becomes 25.
                            mData.lv = mModel.GetLvByExp(mData.exp);
                            if (mData.lv > mModel.CurRoleGuardSkillCon.StageToLv[mData.stage])
                                mData.lv = mModel.CurRoleGuardSkillCon.StageToLv[mData.stage];
                            InitData();
                            if (mHeroGuardArtifice != null)
                                mHeroGuardArtifice.SetData(mData, false);

                        } );
                    }
                    else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("tips_consumeNotEnough") });
                }
                else
                {
                    // GetCanLevelUpLv fills alist and nExp. An empty list, when no level-up items
                    // are owned, sends nothing.
                    List<AwardData> alist = new List<AwardData>();
                    int nExp = 0;
                    int nLv = GetCanLevelUpLv(alist, ref nExp);
                    if (alist.Count > 0)
                    {
                        GameNetBase.getNet<HeroGuardNet>().AddExp(mRoleData.Sid.ToInt(), alist, () =>
                        {
                            if (nLv > mData.lv)
                                ShowSkillUpEffect(1);
                            mData.lv = nLv;
                            mData.exp += nExp;
                            ItemUtils.ConsumeAwards(alist);
                            InitData();
                           
                        } );
                    }
                }
            }
        }
        private int GetCanLevelUpLv(List<AwardData> awarddata, ref int nExp)
        {
            int totalexp = 0;
            ItemData itemdata;
            int itemCount = 0;
            for (int i = 0; i < mModel.CurRoleGuardSkillCon.LevelUpConsume.Length; i++)
            {
                string sid = mModel.CurRoleGuardSkillCon.LevelUpConsume[i][1].ToString();
                itemdata = BagModel.inst.GetItemBySid(sid);
                if (itemdata == null)
                    continue;
                itemCount = itemdata.count;
                ItemConfig baseItem1 = GameConfig.get<ItemConfig>(sid);
                totalexp += baseItem1.exp * itemCount;
            }
            // Nothing owned leaves the list empty and returns the current level.
            if (totalexp == 0)
                return mData.lv;
            // The cap is the stage cap, limited to MaxLv; exp[lvMax-1] is the running total at
            // which lvMax begins.
            int lvMax = mModel.CurRoleGuardSkillCon.StageToLv[mData.stage];
            if(lvMax >= mModel.MaxLv)
                lvMax = mModel.MaxLv;
            if (mModel.ExpConfig.exp[lvMax - 1] >= mData.exp + totalexp)
            {
                for (int i = 0; i < mModel.CurRoleGuardSkillCon.LevelUpConsume.Length; i++)
                {
                    string sid = mModel.CurRoleGuardSkillCon.LevelUpConsume[i][1].ToString();
                    itemdata = BagModel.inst.GetItemBySid(sid);
                    if (itemdata == null)
                        continue;
                    itemCount = itemdata.count;
                    ItemConfig baseItem1 = GameConfig.get<ItemConfig>(sid);
                    nExp += baseItem1.exp * itemCount;
                    AwardData da = ItemUtils.Convert(mModel.CurRoleGuardSkillCon.LevelUpConsume[i]);
                    da.mCount = itemCount;
                    awarddata.Add(da);
                }
                return mModel.GetLvByExp(mData.exp + totalexp);
            }
            else
            {
                totalexp = mModel.ExpConfig.exp[lvMax - 1];
                if (totalexp == 0)
                    totalexp = mModel.ExpConfig.exp[lvMax - 1];
                int allsubexp = mData.exp;
                for (int i = 0; i < mModel.CurRoleGuardSkillCon.LevelUpConsume.Length; i++)
                {
                    string sid = mModel.CurRoleGuardSkillCon.LevelUpConsume[i][1].ToString();
                    itemdata = BagModel.inst.GetItemBySid(sid);
                    if (itemdata == null)
                        continue;

                    ItemConfig baseItem1 = itemdata.baseData;
                    AwardData da = ItemUtils.Convert(mModel.CurRoleGuardSkillCon.LevelUpConsume[i]);
                    // An item whose whole stack fits in the remaining gap is used in full;
                    // otherwise just enough units are taken, rounded up. For example, with a
                    // threshold of 1000, current exp 700 and an item worth 50 with 10 owned, 500
                    // exceeds the gap of 300, so 6 units are taken and lvMax is returned. At 40
                    // exp per unit, 8 units are taken and exp goes 20 past the threshold.
                    if (itemdata.count * baseItem1.exp <= totalexp - allsubexp)
                        da.mCount = itemdata.count;
                    else
                    {
                        float sunexp = totalexp - allsubexp;
                        da.mCount = Mathf.CeilToInt(sunexp / baseItem1.exp);
                    }
                    allsubexp += (int)da.mCount * baseItem1.exp;
                    nExp += (int)da.mCount * baseItem1.exp;
                    awarddata.Add(da);
                    if (allsubexp >= totalexp)
                        return lvMax;
                }
                return mData.lv;
                
            }
            
        }
        protected override void Update()
        {
            base.Update();
            if(mIsPress)
            {
                if(Time.time - mCurTime > 0.5f)
                {
                    PressComsumeProp();
                }
            }
        }
        private void OnItemUpdate(params object[] args)
        {
            Utils.clearChild(mConsumeGrid.transform);
            if (mComsume == null)
                return;
            if (!mData.isActived)
            {
                mComsume = mModel.CurRoleGuardSkillCon.ActivationConsume;
                for (int i = 0; i < mModel.CurRoleGuardSkillCon.ActivationConsume.Length; i++)
                {
                    CommonItem item = GetWidgets<CommonItem>(mCommonItem, mConsumeGrid.transform);
                    ItemUtils.LoadConsumeItem(item, mModel.CurRoleGuardSkillCon.ActivationConsume[i], new GeneralCommonInfo()
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_Size = 0.7f,
                    }, (go, info) =>
                    {
                        mConsumeGrid.Reposition();
                    });
                }
            }
            else
            {
                bool isStageUp = false;
                if (mData.lv >= mModel.CurRoleGuardSkillCon.StageToLv[mData.stage] && mData.lv < mModel.MaxLv)
                    isStageUp = true;
                for (int i = 0; i < mComsume.Length; i++)
                {
                    InitCommonItem(mComsume[i], mConsumeGrid, !isStageUp);
                }
            }
        }
        private void PressComsumeProp()
        {
            if (mCurComsume == null)
            {
                mIsPress = false;
                return;
            }
            // Leaves mIsPress set, so later frames return here too until release.
            if (mCurNum <= 0)
                return;
            if (mData.lv >= mModel.MaxLv)
                return;

            mData.exp += mCurItemExp;
            int maxLv = mModel.CurRoleGuardSkillCon.StageToLv[mData.stage];

            mCurComsume.mCount++;
            mCurNum--;
            int lv = mModel.GetLvByExp(mData.exp);
            int preLv = mData.lv;
            mData.lv = lv;

            // At the stage cap a full redraw switches to stage-up mode, and the press is stopped
            // before the send so no more units are added.
            if (lv >= maxLv)
            {
                mIsPress = false;
                InitData();
                PressOverSend();
            }
            else
            {
                if (lv <= maxLv)
                {
                    if (preLv < lv)
                    {
                        ShowSkillUpEffect(1);
                        // A level gain below the cap redraws with isUpdateProp false, so the held
                        // slot and mCurLabel stay in place while the hold goes on.
                        InitData(false);
                    }
                    else
                        SetProgress();
                }
                mCurLabel.text = ItemUtils.GetNumLabel(0, mCurNum);
                if (mCurNum <= 0)
                {
                    SetItemState(UIButtonColor.State.Disabled, mCurLabel.transform.parent);
                    mIsPress = false;
                    PressOverSend();
                }
            }
        }
        private void PressOverSend()
        {
            if (mData.lv >= mModel.MaxLv)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("hasMaxLv") });
            }
                
            if (mCurComsume == null || mCurComsume.mCount <= 0)
                return;
            
            AwardData sent = mCurComsume;
            mCurComsume = null;
            List<AwardData> list = new List<AwardData>();
            list.Add(sent);
            Log.l("item count", sent.mCount, mCurNum);
            // Stamped here too, so a click that comes right after an automatic stop is ignored.
            mPressUpTime = Time.time;
            GameNetBase.getNet<HeroGuardNet>().AddExp(mRoleData.Sid.ToInt(), list, () =>
            {
                ItemUtils.ConsumeAward(sent);
            });
        }


        private void SetSkillUpDesc(bool isStageUp)
        {

            if (!mData.isActived)
                isStageUp = false;
            if (isStageUp)
            {
                mStartConditionTittle.text = Lang.get("HeroGuard_CurStage");
                // Stage 1 uses fixed quality text; higher stages get their text from GameUtils.
                if (mData.stage == 1)
                    mStartConditionDesc.text = "[5F330D]" + Lang.get("reviationheroQuality_1")+"[-]";
                else
                    mStartConditionDesc.text = GameUtils.GetStageDescAddValueForCloth(mData.stage);
                mSkillTittle.text = Lang.get("HeroGuard_StageUp1");
                mSkillUpOrStageUp.text = Lang.get("HeroGuard_StageUp1");
            }
            else
            {
                mStartConditionTittle.text =  Lang.get("HeroGuard_StartCondition");
                string[] param = new string[mModel.CurRoleGuardSkillCon.StageToStartCondition[mData.stage].Length];
                for (int i = 0; i < param.Length; i++)
                    param[i] = mModel.CurRoleGuardSkillCon.StageToStartCondition[mData.stage][i];
                mStartConditionDesc.text = "[5F330D]" + Lang.get("HeroGuard_StartConditionTip_" + mModel.CurRoleGuardSkillCon.StartCondition, param) + "[-]";
                mSkillTittle.text = Lang.get("HeroGuard_Skill");
                mSkillUpOrStageUp.text = Lang.get("HeroGuard_LevelUp");
            }
           
        }

        private void ShowSkillUpEffect(int _type)
        {
            StopAllCoroutines();
            mSkillUpEffect.SetActive(false);
            mSkillUpEffect.SetActive(true);
            if (_type == 1)
            {
                mEffectSkillUp.SetActive(false);
                mEffectSkillUp.SetActive(true);
            }
            else if(_type == 2)
            {
                mEffectActived.SetActive(false);
                mEffectActived.SetActive(true);
            }
            else if(_type == 3)
            {
                mEffectStageUp.SetActive(false);
                mEffectStageUp.SetActive(true);
            }
            DelayRun(1f,()=>
            {
                mEffectSkillUp.SetActive(false);
                mEffectActived.SetActive(false);
                mEffectStageUp.SetActive(false);
            });
        }
        private void TurnNext(bool isLeft)
        {
            if (mHeroRoleModel.mRoleList.Count <= 1)
                return;
            HeroRoleModel.inst.SendSkillUp();
            HeroRoleModel.inst.SendGradeUp(null);
            RoleConfig role = null;
            RoleData data = null;
            int curIndex = mHeroRoleModel.mIndex;
            int count = mHeroRoleModel.mRoleList.Count;
            for (int i = 0; i < count - 1; i++)
            {
                if (isLeft)
                    curIndex--;
                else
                    curIndex++;
                if (curIndex < 0)
                    curIndex = count - 1;
                if (curIndex >= count)
                    curIndex = 0;
                if (mHeroRoleModel.mRoleList[curIndex].IsGuardOpen == 1)
                {
                    role = mHeroRoleModel.mRoleList[curIndex];
                    mHeroRoleModel.mIndex = curIndex;
                    break;
                }
            }

            if (role == null)
                return;
                data = BagModel.inst.GetRoleDataBySid(role.Sid);
                mHeroRoleModel.mRoleData = data;
            HeroRoleModel.inst.m_lastRoleConfig = HeroRoleModel.inst.m_currentRoleConfig;
            mHeroRoleModel.m_currentRoleConfig = role;
            AsyncCombiner co = new AsyncCombiner();
            ((HeroRoleView)this.RootView).LoadBgS(co.CreateAsyncHandle());
            // A role with no stored guard data gets a new empty entry, so SetData always receives
            // data.
            if (!HeroGuardModel.Inst.HeroGuardSkillDic.ContainsKey(mHeroRoleModel.m_currentRoleConfig.Sid))
                HeroGuardModel.Inst.HeroGuardSkillDic[mHeroRoleModel.m_currentRoleConfig.Sid] = new HeroGuardSkillData();
            SetData(HeroGuardModel.Inst.HeroGuardSkillDic[mHeroRoleModel.m_currentRoleConfig.Sid], mHeroRoleModel.mRoleData);
           
        }
        private void SetItemState(UIButtonColor.State state,Transform tran)
        {
            FUIButton button = tran.GetComponent<FUIButton>();
            button.SetButtonState(state, false);
            Color col = Color.black;
            if (state == UIButtonColor.State.Normal)
            {
                col = Color.white;
                tran.Find("add").gameObject.SetActive(false);
            }
            else
                tran.Find("add").gameObject.SetActive(true);
            tran.Find("bg").GetComponent<UISprite>().color = col;
            tran.Find("stage").GetComponent<UISprite>().color = col;
            tran.Find("frame").GetComponent<UISprite>().color = col;
        }

        private void SetStageBg()
        {
            int stage = mData.stage <= 0 ? 1 : mData.stage;
            int starCount = GameUtils.GetStagePlusByGuardQuality(stage, true);
            int starShowCount = GameUtils.GetStagePlusByGuardQuality(stage,false);
            mStageBg.spriteName = starShowCount.ToString();
            int starSlotCount = mStageAdd.transform.childCount;
            for (int i = 0; i < starSlotCount; i++)
            {
                if (i < starCount)
                {
                    mStageAdd.transform.GetChild(i).gameObject.SetActive(true);
                    mStageAdd.transform.GetChild(i).GetComponent<UISprite>().spriteName = GetStageAddStr(mData.stage, starCount);
                }
            }
            for (int i = starCount; i < starSlotCount; i++)
                mStageAdd.transform.GetChild(i).gameObject.SetActive(false);
            mStageAdd.Reposition();
        }
        private string GetStageAddStr(int stage,int stageAdd)
        {
            int ss = GameUtils.GetStagePlusByQuality(stage, false);

            if (ss <= 1)
                return "";
            string str = "";
            switch (ss)
            {
                case 2:
                    str = "stage_green";
                    break;
                case 3:
                    str = "stage_blue";
                    break;
                case 4:
                    str = "stage_purple";
                    break;
                case 5:
                    str = "stage_orange";
                    break;
                case 6:
                    str = "stage_red";
                    break;
            }
            return str;
        }
       

         


}
