/*
 * Runs a hero's equipment panel: it picks a slot frame by the hero's stage, fills that frame's
 * slots with HeroEquip widgets, and makes one button do either one-key equip or stage advance.
 * UpdateData must first run with isEquip false, since that builds mHeroEquipDic and picks mCuObj,
 * which the rest of the code reads. One-key equip runs OneEquip, an optional compose confirm
 * widget, DoOneEquip, the server, then EquipOk, which applies the result locally and animates
 * particles through MoveSqTip. Advance runs a gold dialog, the server, then UpStageSucess, which
 * copies the slot visuals, applies the new stage in SetProp, and opens the advance view after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HeroEquipFormation : BaseViewWidgets
{
    /// <summary>
    /// 1-based index of the active frame in mBackList, taken from the prefix of the stage sprite
    /// name; it also picks the background texture.
    /// </summary>
    int mProductOrder;
    bool mIsEquip;
    RoleData mRoleData;
    RoleConfig mRoleConfig;
    FUITexture mBackText;
    GameObject mSqTip;
    FUIButton mBtn;
    GameObject mJinJieMask;
    GameObject mOneKeyMask;
    Transform mMove;
    GameObject meffect;
    GameObject meffect_lizi;
    GameObject meffect_role;
    GameObject mCuObj;
    /// <summary>
    /// Identity table: each value equals its index, so indexing it with a cast Def.HeroEquipType
    /// gives that type's int code.
    /// </summary>
    public static int[] mEquipTypeArr = { 0, 1, 2, 3, 4, 5, 6, 7 };
    /// <summary>
    /// Slot widgets keyed by 1-based slot number, the same number as the "E"+i child they sit
    /// under. Rebuilt only when UpdateData runs with isEquip false.
    /// </summary>
    Dictionary<int, HeroEquip> mHeroEquipDic;
    List<GameObject> mBackList;
    GameObject mHeroEquipTemp;
    HeroEquip mHeroEquip;
    /// <summary>
    /// Copies of the current frame's slot children, made by PlayEffect so the old equipment can fly
    /// away while the real slots reset.
    /// </summary>
    List<GameObject> mHeroEquipCloneList;
    /// <summary>
    /// Local positions of slots that were just equipped; MoveSqTip starts one particle at each.
    /// Filled by Equiping or OnEquipChange and cleared before each new batch.
    /// </summary>
    List<Vector3> mHeroEquipNeedEquipedList; // 装备需要被装备
    HeroRoleSqFjSx mHeroRoleSqFjSx;
    HeroRoleView m_HeroRoleView;
    HeroComposeAddEquip mHeroComposeAddEquip;
    GameObject mHeroComposeAddEquipTemp;
    public ComposeAddEquipData mComposeAddEquipData;
    List<SkillData> mNewSkillList = new List<SkillData>();
    RoleStageConfig mRoleStageConfig;
    long mOldMaxHp;
    long mOldFighting;
    ComposeAddEquipData composedata;

    /// <summary>
    /// Caches the five frames Equip1..Equip5 (all hidden until ShowBack picks one), the effect
    /// objects and the two templates. The equip-change listener is registered here; the prop-effect
    /// listener is registered in Start. Dispose removes both.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mBackList = new List<GameObject>();
        for (int i = 1; i < 6; i++)
        {
            var go = transform.Find("Equip" + i).gameObject;
            go.SetActive(false);
            mBackList.Add(go);
        }

        mBackText = Utils.FindObj<FUITexture>(transform, "Back");

        mSqTip = transform.Find("SqTip").gameObject;
        mSqTip.SetActive(false);

        mBtn = Utils.FindObj<FUIButton>(transform, "Btn");

        mJinJieMask = transform.Find("JinJieMask").gameObject;
        mJinJieMask.SetActive(false);

        mOneKeyMask = transform.Find("OneKeyMask").gameObject;
        mOneKeyMask.SetActive(false);

        mMove = transform.Find("Move");

        meffect = transform.Find("effect").gameObject;
        meffect.SetActive(false);

        meffect_lizi = transform.Find("effect_lizi").gameObject;
        meffect_lizi.SetActive(false);

        meffect_role = transform.Find("effect_role").gameObject;
        meffect_role.SetActive(false);

        mHeroEquipTemp = ViewInfo.TransfDic["Equip"].gameObject;

        mHeroComposeAddEquipTemp = ViewInfo.TransfDic["HeroComposeAddEquip"].gameObject;

        GlobalEvent.add(eRoleDataEvent.RoleEquipChange, OnEquipChange);
        mHeroEquipCloneList = new List<GameObject>();
        mHeroEquipNeedEquipedList = new List<Vector3>();
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnJinJieBtnClick;
        m_HeroRoleView = Facade.getModuleView<HeroRoleController, HeroRoleView>();

        GlobalEvent.add(eEventName.HeroShowRolePropEffect, OnShowRolePropEffect);
    }

    public override void Dispose()
    {
        base.Dispose();
        GlobalEvent.remove(eRoleDataEvent.RoleEquipChange, OnEquipChange);
        GlobalEvent.remove(eEventName.HeroShowRolePropEffect, OnShowRolePropEffect);

        // Set by OneEquip; freed here so it does not outlive the widget.
        if (mComposeAddEquipData != null)
        {
            mComposeAddEquipData.Dispose();
            mComposeAddEquipData = null;
        }
    }

    /// <summary>
    /// Restarts the role effect rather than stacking it: the pending hide is cancelled and a new
    /// 2.5 s hide is scheduled, so events that repeat keep the effect visible until 2.5 s after the
    /// last one.
    /// </summary>
    void OnShowRolePropEffect(params object[] args)
    {
        meffect_role.SetActive(false);
        SetTimeout.remove(OnSetRoleEffectUnActive);
        if (null != this)
        {
            meffect_role.SetActive(true);
            SetTimeout.add(2.5f, OnSetRoleEffectUnActive);
        }
    }

    void OnSetRoleEffectUnActive() {
        if (null != this)
        {
            meffect_role.SetActive(false);
            SetTimeout.remove(OnSetRoleEffectUnActive);
        }
    }

    /// <summary>
    /// One button, two modes. If any slot still reports a non-None equip type, the click means
    /// one-key equip. Otherwise it means advance, which first checks that a next-stage config
    /// exists and then asks for confirmation. The confirmation dialog depends on gold.
    /// </summary>
    void OnJinJieBtnClick(GameObject obj)
    {
        if (GetTheIsHasLastEquips())
        {
            // 一键装备
            // 检测是否可装备
            if (!HeroRoleModel.inst.CheckIsCanEquipedOrCanCompose(mRoleData))
            {
                // 可装备的存在但是装备消耗不足，所以无法进行一键装备
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_322"), Vector3.zero);
            }
            else
            {
                // Only reached when the model reports something can be equipped or composed;
                // otherwise a tip is shown instead.
                OneEquip();
            }
        }
        else
        {
            // 进阶

            // 检测角色是否可以进阶
            var needRoleId = (Utils.StrToInt(mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)) + 1).ToString();
            // The stage key is Sid followed by the stage zero-filled to two digits. Adding 1 to
            // its integer value gives the next stage's key, e.g. Sid "1001" and stage 3 give
            // "100103" and then "100104". If that key is missing, the hero is at max stage.
            if (!GameConfig.contains<RoleStageConfig>(needRoleId))
            {
                // 阶级满级
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HeroStageIsMax"), Vector3.zero);
            }
            else
            {
                // 进阶
                mRoleStageConfig = Config.getConfig("RoleStageConfig")[mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)] as RoleStageConfig;
                m_HeroRoleView.OnClickMask(null);
                // With too little gold, the dialog's confirm button (types other than 0) opens the
                // coin-acquisition path instead of sending the request.
                if (UserInfoModel.inst.Gold < mRoleStageConfig.needGold)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                    {
                        content = Lang.get("UpHeroStageNeed"),
                        btns = Lang.get("cancelOrSure"),
                        tip = Lang.get("UpHeroStageSureOrCancel"),
                        conditionNum = "X" + mRoleStageConfig.needGold,
                        conditionIconType = Def.GoodsResType.money,
                        callback = delegate (int types, object[] args1)
                        {
                            if (types == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                GameUtils.ShowCoinGetPath(true);
                            }
                        }
                    });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                    {
                        content = Lang.get("StoleCondition4"),
                        btns = Lang.get("cancelOrSure"),
                        conditionLabel = "",
                        DefaultDepth = 3000,
                        conditionNum = "X" + mRoleStageConfig.needGold,
                        conditionIconType = Def.GoodsResType.money,
                        PositionForCondition = new float[] { -25, 33, 0 },
                        tip = Lang.get("WetherOrNotAdvance"),
                        callback = delegate (int types, object[] args1)
                        {
                            if (types == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                // The server request; UpStageSucess runs on success. Gold is
                                // deducted locally later, in SetProp.
                                GameNetBase.getNet<RoleInfoNet>().UserInfoUpStage(UpStageSucess, mRoleData.baseData.Sid);
                            }
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// The advance view opens 0.9 s after the effects start. The input mask raised in UpStageSucess
    /// drops 1 s after that, so about 1.9 s in total.
    /// </summary>
    void BeginOpenJinJieView() {
        DelayRun(0.9f, () =>
        {
            OpenJinJieView();
            SetTimeout.add(1, () =>
            {
                if (mJinJieMask)
                    mJinJieMask.SetActive(false);
            });
        });
    }

    /// <summary>
    /// The order matters. PlayEffect copies the slot visuals and resets the slots at once, before
    /// SetProp changes the stage and clears mRoleData.equips. The copies fly off 0.2 s later
    /// through MoveHeroEquips. SetProp runs synchronously after the copies exist.
    /// </summary>
    void UpStageSucess()
    {
        PlayEffect(mCuObj.transform, () =>
        {
            MoveHeroEquips();
        });
        SetProp(BeginOpenJinJieView);

        // 播放进阶属性加成的效果
        meffect_role.SetActive(false);
        // Cancels any pending hide from OnShowRolePropEffect so it cannot cut this 2.5 s showing
        // short.
        SetTimeout.remove(OnSetRoleEffectUnActive);
        meffect_role.SetActive(true);
        DelayRun(2.5f, () =>
        {
            if (null != this)
                meffect_role.SetActive(false);
        });

        // Blocks input until BeginOpenJinJieView hides it again.
        mJinJieMask.SetActive(true);
    }

    void MoveSqTip()
    {
        // SqTip1 and SqTip2 are read after this refresh. Particles and the tip are shown only when
        // both strings are non-empty.
        mHeroRoleSqFjSx.UpdateData();
        // Removes particles or copies still left under mMove from an earlier run.
        Utils.clearChild(mMove);

        if (!string.IsNullOrEmpty(mHeroRoleSqFjSx.SqTip1) && !string.IsNullOrEmpty(mHeroRoleSqFjSx.SqTip2))
        {
            var max = mHeroEquipNeedEquipedList.Count;
            for (int i = 0; i < max; i++)
            {
                // One particle per queued slot position. Each flies to the tip, with durations
                // staggered by 0.2 s (0.5, 0.7, 0.9 s for three slots), and is destroyed 0.2 s
                // after it arrives.
                var go = GameObject.Instantiate(meffect_lizi);
                go.transform.parent = mMove;
                go.transform.localPosition = mHeroEquipNeedEquipedList[i];
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                Hashtable lizihash = new Hashtable();
                lizihash.Add("lizi", go);
                //用itween控制移动

                iTween.MoveTo(go, iTween.Hash("time", 0.5f + i * 0.2f, "position", mSqTip.transform.localPosition, "f_oncomplete", new CallBack<object>(OnMoveSqTipComp), "f_oncompleteargs", lizihash));
            }
        }
        

        // The tip fades in at 0.7 s, close to the moment the first particle lands after 0.5 s. It
        // fades out 2 s later, when the one-key mask is also hidden. Without tip text the mask is
        // hidden at 0.7 s.
        DelayRun(.7f, () =>
        {
            if (!string.IsNullOrEmpty(mHeroRoleSqFjSx.SqTip1) && !string.IsNullOrEmpty(mHeroRoleSqFjSx.SqTip2))
            {
                mSqTip.transform.Find("Label1").GetComponent<FUILabel>().text = mHeroRoleSqFjSx.SqTip1;
                mSqTip.transform.Find("Label2").GetComponent<FUILabel>().text = mHeroRoleSqFjSx.SqTip2;
                mSqTip.SetActive(true);
                TweenAlpha EquipBgAlpha = TweenAlpha.Begin(mSqTip, 0.5f, 1);
                EquipBgAlpha.from = 0;
                SetTimeout.add(2f, () =>
                {
                    // These timer callbacks can fire after the widget is destroyed, so each object
                    // is checked before use.
                    if (null != mSqTip)
                    {
                        TweenAlpha EquipBgAlpha1 = TweenAlpha.Begin(mSqTip, 0.5f, 0);
                        EquipBgAlpha1.from = 1;
                    }
                    if (mOneKeyMask)
                    {
                        mOneKeyMask.SetActive(false);
                    }
                });
            }
            else
            {
                if (mOneKeyMask)
                {
                    mOneKeyMask.SetActive(false);
                }
            }
        });

    }

    /// <summary>
    /// iTween completion callback; the Hashtable carries the particle under the "lizi" key.
    /// </summary>
    void OnMoveSqTipComp(object o)
    {
        Hashtable args = o as Hashtable;
        var lizi = (GameObject)args["lizi"];
        SetTimeout.add(.2f, () =>
        {
            if (null != lizi)
            {
                Destroy(lizi);
            }
        });
    }

    /// <summary>
    /// Each copy gets a particle and moves linearly to a fixed local point (-572, 32) over 0.5 +
    /// 0.2·i seconds. The copy at index 2, for example, takes 0.9 s.
    /// </summary>
    void MoveHeroEquips() {
        var max = mHeroEquipCloneList.Count;
        for (int i = 0; i < max; i++)
        {
            var obj = mHeroEquipCloneList[i];
            var go = GameObject.Instantiate(meffect_lizi);
            go.transform.parent = obj.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            Hashtable lizihash = new Hashtable();
            lizihash.Add("obj", obj);
            lizihash.Add("time", 0.5f + i * 0.2f);
            obj.SetActive(false);
            obj.SetActive(true);

            Hashtable hash = new Hashtable();
            hash.Add("easetype", iTween.EaseType.linear);
            hash.Add("time", 0.5f + i * 0.2f);
            hash.Add("position", new Vector3(-572, 32, 0));
            // The onstart handler is named as a string and invoked on this widget's gameObject.
            // OnUpdateBtnsScale receives lizihash and uses the same "time", so shrinking and
            // moving end together.
            hash.Add("onstart", "OnUpdateBtnsScale");
            hash.Add("onstartparams", lizihash);
            hash.Add("onstarttarget", gameObject);
            hash.Add("f_onupdate", new CallBack<object>(OnMoveing));
            hash.Add("onupdateparams", lizihash);
            // Destroys the copy 0.5 s after it arrives.
            hash.Add("f_oncomplete", new CallBack<object>(OnMoveComp));
            hash.Add("f_oncompleteargs", lizihash);

            iTween.MoveTo(obj, hash);
        }
    }

    /// <summary>
    /// Halves the copy's scale over the same duration as its move, so the item shrinks while it
    /// flies.
    /// </summary>
    void OnUpdateBtnsScale(Hashtable param)
    {
        var obj = (GameObject)param["obj"];
        var time = (float)param["time"];

        Hashtable scalehash = new Hashtable();
        scalehash.Add("scale", new Vector3(.5f, .5f));
        scalehash.Add("time", time);
        scalehash.Add("easetype", iTween.EaseType.linear);

        iTween.ScaleTo(obj, scalehash);
    }

    void OnMoveing(object o)
    {
        Hashtable args = o as Hashtable;
        var obj = (GameObject)args["obj"];
        var sprite = obj.transform.Find("Equip").GetComponent<UISprite>();
    }

    void OnMoveComp(object o)
    {
        Hashtable args = o as Hashtable;
        var obj = (GameObject)args["obj"];
        SetTimeout.add(0.5f, () =>
        {
            if (null != obj)
            {
                Destroy(obj);
            }
        });
    }

    /// <summary>
    /// Applies the advance locally and must run before Stage changes. Old max HP and fighting power
    /// are captured first, so the advance view can show the before and after values. The config
    /// read is for Stage + 1, the stage being entered.
    /// </summary>
    void SetProp(CallBack cl) {
        mOldMaxHp = mRoleData.BaseMaxHp;
        mOldFighting = mRoleData.Fighting;

        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mRoleStageConfig.needGold);

        var roleStageConfig = Config.get<RoleStageConfig>(mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage + 1, 2));

        Audio.PlaySound("EffectUI/common_ascendthestairs", Def.AudioSoundType.UI.GetHashCode(), null);
        // 进阶提升的属性加成列表
        List<string> fiflterProp = new List<string>();
        // Builds the green bonus lines shown after 0.3 s. PAttackStrength and MAttackStrength
        // entries are left out of the tip text.
        for (int i = 0; i < roleStageConfig.propValue.Length; i++)
        {
            if (roleStageConfig.propValue[i][0].Equals("PAttackStrength") || roleStageConfig.propValue[i][0].Equals("MAttackStrength"))
            {
                continue;
            }
            var name = Lang.get(roleStageConfig.propValue[i][0]) + "+" + roleStageConfig.propValue[i][1];
            // Wraps the line in an NGUI colour tag, "[rrggbb]text[-]", using RGB (70, 228, 65).
            name = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + "]" + name + "[-]";
            fiflterProp.Add(name);
        }

        // 重置阶级道具
        mRoleData.equips = new string[roleStageConfig.equips.Length];

        // 重置技能列表
        mNewSkillList.Clear();
        // Called while Stage still holds the old value; the returned list is what OpenJinJieView
        // sends as the new skills.
        mNewSkillList = mRoleData.SetSkillDatasByStageUpdate();

        // Stage is raised before the prop updates, so they compute from the new stage.
        mRoleData.Stage += 1;
        HeroRoleModel.inst.UpdatePropByStage(mRoleData);
        HeroRoleModel.inst.UpdateEquipsProp(mRoleData);
        RoleTalentModel.inst.UpdateTalentProp(mRoleData.Sid);
        GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, false, Def.ePropType.Stage);
        GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0));
        if (cl != null)
        {
            cl();
            cl = null;
        }
        SetTimeout.add(.3f, () => GlobalEvent.dispatch(eEventName.TextTipsShow, fiflterProp, new Vector3(-370, 0), new Vector2(1, 1), new Vector3(9, 8, 9), 20));

    }

    /// <summary>
    /// Reads the role again from the bag by Sid. It sends that role, the new skills and the values
    /// captured in SetProp to whatever listens for RoleStageChange.
    /// </summary>
    RoleData OpenJinJieView()
    {
        var roleData = BagModel.inst.GetRoleDataBySid(mRoleData.Sid);

        GlobalEvent.dispatch(eRoleDataEvent.RoleStageChange, roleData, mNewSkillList.ToArray(), mOldFighting, mOldMaxHp);
        return roleData;
    }

    /// <summary>
    /// Copies every slot child of the current frame under mMove, at the same world position.
    /// Collider and button are removed from each copy so it cannot be clicked while it flies. Then
    /// every real slot is reset, and call runs after a 0.2 s flash.
    /// </summary>
    public void PlayEffect(Transform parent, CallBack call)
    {
        mHeroEquipCloneList.Clear();
        var max = mCuObj.transform.childCount;
        for (int i = 0; i < max; i++)
        {
            var go = mCuObj.transform.GetChild(i).gameObject;
            var obj = GameObject.Instantiate(go);
            obj.transform.parent = mMove;
            obj.transform.localScale = Vector3.one;
            Destroy(obj.transform.Find("Equip").GetComponent<BoxCollider>());
            Destroy(obj.transform.Find("Equip").GetComponent<FUIButton>());
            // Set after reparenting, in world space, so each copy stays exactly over its original
            // slot.
            obj.transform.position = go.transform.position;

            // 添加一个副本，然后将所有装备设置为空
            mHeroEquipCloneList.Add(obj);
        }
        // 重置装备效果
        foreach (var hero in mHeroEquipDic)
        {
            hero.Value.ResetCurrentEquip();
        }

        meffect.SetActive(true);
        SetTimeout.add(.2f, () =>
        {
            meffect.SetActive(false);
            call();
        });
    }

    /// <summary>
    /// With isEquip false, the dictionary and frame are rebuilt from the stage sprite name, e.g. a
    /// name starting "3-" gives order 3 and frame Equip3. With isEquip true, the existing
    /// dictionary and frame are kept and the slots are only refreshed. Then the button's label and
    /// glow are set for one-key equip or advance.
    /// </summary>
    public void UpdateData(RoleData roleData, RoleConfig roleConfig, bool isSmall, bool isEquip, HeroRoleSqFjSx heroRoleSqFjSx)
    {
        mHeroRoleSqFjSx = heroRoleSqFjSx;
        mRoleData = roleData;
        mRoleConfig = roleConfig;
        mIsEquip = isEquip;
        if (isEquip == false)
        {
            mHeroEquipDic = new Dictionary<int, HeroEquip>();
            // Takes the number before the first '-' in the stage sprite name.
            mProductOrder = ClassStaticEx.ToInt(GameUtils.GetRoleStageSpriteName(mRoleData).Split('-')[0]);
            ShowBack();
        }
        SetEquipShow();

        FunOpenManager.GetInstance().SetBtn(mBtn.gameObject, eFunOpenButtonState.Normal, "");//先将按钮重置到常规，然后查看  一键按钮可不可用
        // Controls only the button's glow effect; the click handler repeats its own checks.
        bool canclick = false;

        // 是否显示的标识 0=一键装备,1=进阶
        if (!GetTheIsHasLastEquips())
        {
            Utils.FindObj<FUILabel>(mBtn.transform, "Label").text = Lang.get("upStage");
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Advanced, mBtn.gameObject, null);
            canclick = true;
            //--查看进阶的表够不够
            var needRoleId = (Utils.StrToInt(mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)) + 1).ToString();
            if (!GameConfig.contains<RoleStageConfig>(needRoleId))
            {
                Utils.FindObj<FUILabel>(mBtn.transform, "Label").text = Lang.get("stageFull");
                canclick = false;//--如果没有表格阶级满级不可点击
            }
        }
        else
        {
            Utils.FindObj<FUILabel>(mBtn.transform, "Label").text = Lang.get("oneKeyEquip");
            if (GetTheIsHasLastEquips())
            {
                if (HeroRoleModel.inst.CheckIsCanEquipedOrCanCompose(mRoleData))
                {
                    canclick = true;
                }
            }
        }
        mBtn.transform.Find("effect").gameObject.SetActive(canclick);
    }

    /// <summary>
    /// The base value mProductOrder + 3 applies only when there is no role. Otherwise the count is
    /// the length of the current stage's equips array.
    /// </summary>
    public int EquipLen()
    {
        // 基础长度
        int count = mProductOrder + 3;
        if (mRoleData != null)
        {
            var stageIdKey = mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2);
            RoleStageConfig stageConfig = Config.getConfig("RoleStageConfig")[stageIdKey] as RoleStageConfig;
            count = stageConfig.equips.Length;
        }
        return count;
    }

    /// <summary>
    /// mProductOrder is 1-based, so order 1 uses mBackList[0]. Only the chosen frame is left
    /// active, and its own effect starts hidden.
    /// </summary>
    void ShowBack()
    {
        var max = mBackList.Count;
        for (int i = 0; i < max; i++)
        {
            var o = mBackList[i];
            o.SetActive(false);
        }
        mBackText.load("HeroRoleEquipBg/role_back_" + mProductOrder, null);

        mCuObj = mBackList[mProductOrder - 1];
        mCuObj.SetActive(true);
        var effecttf = mCuObj.transform.Find("effect");
        if (effecttf) effecttf.gameObject.SetActive(false);
    }

    /// <summary>
    /// For slots 1..EquipLen, each "E"+i child gets a HeroEquip: the existing one is reused, or one
    /// is added from the template. The slot is registered under key i.
    /// </summary>
    void SetEquipShow()
    {
        if (mRoleData != null)
        {
            for (int i = 1; i <= EquipLen(); i++)
            {
                var curEquips = mRoleData.equips;
                // Falls back to the first entry when the role's equips array is shorter than the
                // stage's slot count. That case is logged.
                var cur = curEquips[0];
                if (i - 1 >= curEquips.Length)
                {
                    Log.error("此装备配置错误，英雄ID：" + mRoleData.Sid + "；装备位置：" + (i - 1));
                }
                else
                {
                    cur = curEquips[i - 1];
                }
                var tf = Utils.FindObj<Transform>(mCuObj.transform, "E" + i);
                var hero = tf.GetComponentInChildren<HeroEquip>();
                if (hero == null)
                {
                    var obj = NGUITools.AddChild(tf.gameObject, mHeroEquipTemp);
                    obj.SetActive(true);
                    hero = GameUtils.GetScript<HeroEquip>(obj.transform);
                }
                // Renamed so PlayEffect can find the "Equip" child on the copied slots.
                hero.transform.name = "Equip";
                var equipType = mEquipTypeArr[(int)Def.HeroEquipType.None];
                // Filled slots keep the None type. Empty slots ask the model which type applies
                // (one-key equip, compose, or none) for that 0-based position.
                if (string.IsNullOrEmpty(cur))
                {
                    equipType = HeroRoleModel.inst.CheckHasAvailableEquip(i - 1, mRoleConfig, "");
                }
                hero.UpdateData(tf, mRoleData, mRoleConfig, mProductOrder, equipType, cur, i, this);
                mHeroEquipDic[i] = hero;
            }
        }
    }

    /// <summary>
    /// args[0] is the role, args[1] the 0-based slot (below 0 is ignored), and an optional args[2]
    /// bool asks for the particle and tip animation. The slot is stored under key pos + 1, so pos 2
    /// updates key 3.
    /// </summary>
    private void OnEquipChange(params object[] args)
    {
        var roleData = (RoleData)args[0];
        var pos = (int)args[1];
        if (pos > -1)
        {
            var equipType = HeroRoleModel.inst.CheckHasAvailableEquip(pos, mRoleConfig, "");
            var index = pos + 1;
            if (mHeroEquipDic != null && pos < mHeroEquipDic.Count && mHeroEquipDic[index] != null)
            {
                mHeroEquipDic[index].UpdateEquip(roleData, index, equipType);
                bool effect = false;
                if (args.Length > 2)
                {
                    effect = (bool)args[2];
                }
                if (effect)
                {
                    // Animates only this single slot, so the queue holds just its position.
                    mHeroEquipNeedEquipedList.Clear();
                    var vec = mHeroEquipDic[index].transform.parent.localPosition;
                    mHeroEquipNeedEquipedList.Add(vec);
                    MoveSqTip();
                }
            }

        }
    }

    /// <summary>
    /// True as soon as any slot reports a type other than None. That means something is still
    /// equippable or composable, and the button acts as one-key equip.
    /// </summary>
    bool GetTheIsHasLastEquips()
    {
        bool flag = false;
        foreach (var hero in mHeroEquipDic)
        {
            if (hero.Value.MEquipType() != mEquipTypeArr[(int)Def.HeroEquipType.None])
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Expects OneEquip to have set mComposeAddEquipData. When its Flag is set, mode 1 also covers
    /// compose slots; otherwise mode 0 is sent only if plain equipping is possible.
    /// </summary>
    public void DoOneEquip() {
        
        if (mComposeAddEquipData.Flag)
        {
            GameNetBase.getNet<RoleInfoNet>().OneEquip(mRoleData.Sid, 1, EquipOk);
        }
        else if (HeroRoleModel.inst.CheckIsCanEquiped(mRoleData))
        {
            GameNetBase.getNet<RoleInfoNet>().OneEquip(mRoleData.Sid, 0, EquipOk);
        }
    }

    /// <summary>
    /// Runs after the server confirms. It applies the same choices locally: for each slot it takes
    /// the current stage's required item and equips it if that slot's type allows. Items and gold
    /// spent on compose are deducted here. The equipped slots are then animated and the props
    /// refreshed.
    /// </summary>
    void EquipOk() {
        mHeroEquipNeedEquipedList.Clear();
        RoleStageConfig roleStageConfig = Config.getConfig("RoleStageConfig")[mRoleData.Sid + Utils.getNumZeroFill(mRoleData.Stage, 2)] as RoleStageConfig;

        Audio.PlaySound("EffectUI/common_equipment", Def.AudioSoundType.UI.GetHashCode(), null);
        List<string> tips = new List<string>();
        List<string> staticSidList = new List<string>();
        string canequipsidlist = "";
        int oneKeyConsumeCoinAmount = 0;
        foreach (var hero in mHeroEquipDic)
        {

            // Dictionary keys are 1-based, and the stage's equips array is 0-based.
            string itemSid = roleStageConfig.equips[hero.Key - 1];
            ItemConfig itemCfg = Config.getConfig("ItemConfig")[itemSid] as ItemConfig;
            if (hero.Value.MEquipType() == mEquipTypeArr[(int)Def.HeroEquipType.OneKyeEquip])//一键装备
            {
                ItemData itemData = BagModel.inst.GetItemBySid(itemSid);
                if (itemData != null)
                {
                    if (itemData.count >= 1)
                    {
                        if (!(itemCfg.limitLv > mRoleData.Lv))
                        {

                            // Stops one bag item from being placed in two slots. With count 1 and
                            // two slots needing the same sid, the first slot takes it and the sid
                            // is recorded, so the second is skipped.
                            if (!staticSidList.Contains(itemSid))
                            {
                                if (itemData.count <= 1)
                                {
                                    staticSidList.Add(itemSid);
                                }
                                canequipsidlist += itemSid + ",";
                                Equiping(itemSid, hero, itemCfg, tips);
                            }

                        }
                    }
                }

            }
            else if (mComposeAddEquipData.Flag && hero.Value.MEquipType() == mEquipTypeArr[(int)Def.HeroEquipType.Compose])//合成类型，也走一键装备接口
            {

                if (mComposeAddEquipData.OneKeyEquipedSidList.Contains(itemSid))
                {
                    // The shared compose data is cleared before the check and copied after it. The
                    // copy holds the cost that check worked out for this slot only.
                    HeroRoleModel.inst.GetComposeAddEquipData.Clear();
                    if (HeroRoleModel.inst.CheckHasAvailableEquip(hero.Key - 1, mRoleConfig, "") == mEquipTypeArr[(int)Def.HeroEquipType.Compose])
                    {
                        composedata = HeroRoleModel.inst.GetComposeAddEquipData.CopyData();
                        // Compose gold is summed over slots and deducted once after the loop;
                        // consumed items are removed per slot straight away.
                        oneKeyConsumeCoinAmount += composedata.OneKeyComposeNeedGold;
                        foreach (var item in composedata.OneKeyConsumeItemsList)
                        {
                            BagModel.inst.RemoveItem(item.Key, item.Value);
                        }
                        canequipsidlist += itemSid + ",";
                        Equiping(itemSid, hero, itemCfg, tips);
                    }
                }

            }
        }
        if (oneKeyConsumeCoinAmount > 0) UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, oneKeyConsumeCoinAmount);
        Debug.Log("一键装备前端数据：" + canequipsidlist);
        // Positions queued by Equiping now become particle starts.
        MoveSqTip();
        GlobalEvent.dispatch(eEventName.HeroShowRolePropEffect);
        HeroRoleModel.inst.UpdateEquipsProp(mRoleData);
        GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.Equipment);

        if (tips.Count > 0)
        {
            GlobalEvent.dispatch(eEventName.FightTipsShow, mRoleData.ChangeFighting, new Vector3(-310, 0));
            SetTimeout.add(.3f, () => GlobalEvent.dispatch(eEventName.TextTipsShow, tips, new Vector3(-370, 0), new Vector2(1, 1), new Vector3(9, 8, 9), 20));
        }
    }

    /// <summary>
    /// Sets the slot (0-based), plays its change effect and redraws it with its current type. It
    /// queues the slot's position for MoveSqTip and appends one green bonus line per item property,
    /// again leaving out the two attack-strength entries.
    /// </summary>
    void Equiping(string itemSid, KeyValuePair<int, HeroEquip> equip, ItemConfig itemCfg, List<string> tips)
    {
        mRoleData.SetEquip(itemSid, equip.Key - 1, true);
        equip.Value.EquipChangeEffect();
        equip.Value.UpdateEquip(mRoleData, equip.Key, equip.Value.MEquipType());
        var vec = equip.Value.transform.parent.localPosition;
        mHeroEquipNeedEquipedList.Add(vec);

        List<string> tipsList = new List<string>();
        for (int i = 0; i < itemCfg.propValue.Length; i++)
        {
            if (itemCfg.propValue[i][0].Equals("PAttackStrength") || itemCfg.propValue[i][0].Equals("MAttackStrength"))
            {
                continue;
            }
            var name = Lang.get(itemCfg.propValue[i][0]) + "+" + itemCfg.propValue[i][1];
            name = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + "]" + name + "[-]";
            tipsList.Add(name);
            tips.Add(name);
        }
    }

    /// <summary>
    /// Stores the compose check result for DoOneEquip and EquipOk. If composing is possible, it
    /// shows a confirm widget instead of equipping directly. That widget is created once under
    /// HeroRoleView and reused, and it receives this panel.
    /// </summary>
    void OneEquip()
    {
        m_HeroRoleView.OnClickMask(null);
        mComposeAddEquipData = HeroRoleModel.inst.CheckIsCanCompose(mRoleData);
        if (mComposeAddEquipData.Flag)
        {
            if (null == mHeroComposeAddEquip)
            {
                mHeroComposeAddEquip = GetWidgets<HeroComposeAddEquip>(mHeroComposeAddEquipTemp.transform, m_HeroRoleView.transform);
            }
            mHeroComposeAddEquip.UpdateData(this);
        }
        else
        {
            DoOneEquip();
        }
    }
}
