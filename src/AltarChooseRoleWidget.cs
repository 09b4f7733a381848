/*
 * Lets the player pick which hero fills the altar slot whose number is in
 * GodsAltarModel.inst.slotIndex, and previews what the change would do. Awake finds the template
 * and content nodes and points the model camera at a temporary render texture. Start wires the
 * buttons and scroll events, then InitChooseRoleWidget rebuilds the whole view for the current
 * slot. mCurChooseRole is the pending choice, and null means the slot is to be left empty. Hero
 * clicks, the star tiers and the property diffs all read it, while fixProps/perProps hold the
 * baseline that the diffs compare against. Confirm goes through optional warning dialogs before
 * UpdateSlotRoleInfo sends the slot-to-hero map to the server, and the left/right buttons rotate
 * slotIndex and rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 选择英雄界面
/// </summary>
public class AltarChooseRoleWidget : BaseViewWidgets
{
    Transform roleHead;
    Transform star;
    FUIButton mCloseBtn;
    /// <summary>
    /// Read-only access to the pending selection for code outside this widget.
    /// </summary>
    public AltarPerSlot _mCurChooseRole { get { return mCurChooseRole; } }
    /// <summary>
    /// posId is the slot index and heroId the hero Sid. SetRoleInfo overwrites starCount, and null
    /// means no hero is chosen.
    /// </summary>
    private AltarPerSlot mCurChooseRole;
    FUIScrollView FuiScroll;
    /// <summary>
    /// Sorted snapshot of the model's heroes, rebuilt by LoadRoles. Scroll item indexes and
    /// OnClickHeroHead index straight into it.
    /// </summary>
    List<RoleData> roles;
    Transform tLeftHeroHead;
    Transform tRightHeroHead;
    /// <summary>
    /// Head shown under tRightHeroHead for the candidate hero. InitHeroHead recreates it, so it
    /// stays null until that method has run once.
    /// </summary>
    AltarHeroHead wRightHead;
    Camera mCamera;
    FUITexture mTexture;
    Transform role;
    FUIButton bLeftSwitch;
    FUIButton bRightSwitch;

    #region 左Info
    Transform tInfoItem;
    FUIButton detailBtn;
    UIGrid InfoGrid;
    FUILabel lRoleName;
    FUILabel fightVal;
    UIGrid starsGrid;
    UIGrid propGrid;
    Transform propertyItem;

    /// <summary>
    /// True when the current slot is not disabled. When false, ShowProps writes +0 for every change
    /// instead of computing a diff.
    /// </summary>
    bool isShowChange;

    /// <summary>
    /// Baseline flat and percent properties of the hero shown when the view was built.
    /// RefreshChangePropsShow compares candidate values against these lists.
    /// </summary>
    public List<PropItem> fixProps;
    public List<PropItem> perProps;

    /// <summary>
    /// The slot's first-tier property list with every value set to 0. PropsShowClear uses it as the
    /// "after" list, so each row shows a drop to zero.
    /// </summary>
    public List<PropItem> zeroFixProps;
    public List<PropItem> zeroPerProps;

    #endregion

    /// <summary>
    /// Config of the current slot, reloaded on every InitChooseRoleWidget call. fightRq holds one
    /// fight requirement per star tier, and property holds one property library id per tier.
    /// </summary>
    public AltarSlotConfig slotConfig;
    /// <summary>
    /// Cached model singleton. RefreshRoleBlessing reads mActionfin through it.
    /// </summary>
    GodsAltarModel _Modle;

    protected override void Awake()
    {
        base.Awake();

        _Modle = GodsAltarModel.inst;
        // Children of "template" are prototypes that are cloned later: hero heads, stars, property
        // rows and blessing tier rows.
        Transform template = transform.Find("template");

        roleHead = template.Find("AltarRoleHead");
        star = template.Find("Star");
        propertyItem = template.Find("PropItem");
        tInfoItem = template.Find("BlessingItem");

        Transform content = transform.Find("Content");
        Transform headGroup = content.Find("UserTitle");
        GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["userTitle"], headGroup, null);

        mCloseBtn = find<FUIButton>(content, "back");
        find<FUIButton>(content, "ConfirmBtn").OnClickCallback = OnConfirm;
        find<FUIButton>(content, "CultivateBtn").OnClickCallback = OnCultivateClick;
        FuiScroll = find<FUIScrollView>(content, "role_content/Container/list");

        Transform detailedInfo = content.Find("detailedInfo");
        lRoleName = find<FUILabel>(detailedInfo, "fighting/RoleName");
        fightVal = find<FUILabel>(detailedInfo, "fighting/FightVal/val");
        starsGrid = find<UIGrid>(detailedInfo, "fighting/star/starGrid");
        propGrid = find<UIGrid>(detailedInfo, "Prop/ScrollView/Grid");
        find<FUILabel>(detailedInfo, "fighting/star").text = Lang.get("altar_wish_grade");
        InfoGrid = find<UIGrid>(content, "PropInfo/Scroll/Grid");
        detailBtn = find<FUIButton>(content, "PropInfo/help");

        bLeftSwitch = find<FUIButton>(content, "Pos/leftBtn");
        bRightSwitch = find<FUIButton>(content, "Pos/rightBtn");
        tLeftHeroHead = content.Find("Pos/past");
        tRightHeroHead = content.Find("Pos/next");
        mCamera = find<Camera>(content, "RoleModel/Camera");
        mTexture = find<FUITexture>(content, "RoleModel/Texture");

        role = transform.Find("Content/RoleModel/role");

        // The camera renders the 3D hero into this temporary texture, and mTexture displays it.
        // OnDestroy releases whatever mCamera.targetTexture holds, so the target must stay this
        // texture.
        RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        renderTexture.filterMode = FilterMode.Point;
        mCamera.targetTexture = renderTexture;
        mTexture.mainTexture = renderTexture;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (GameObject arg0) => Close();

        // The help button opens a rule panel whose body text comes from AltarConfig entry "1".
        find<FUIButton>(transform, "Content/help").OnClickCallback = (GameObject arg0) =>
        {
            var rule = GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["item"], transform, null);

            var config = GameConfig.get<AltarConfig>("1");

            rule.SetData(Lang.get("Army_boss_ruleTitle"), config.help, true);
        };

        bLeftSwitch.OnClickCallback = (GameObject arg0) =>
        {
            ExchangeRole(true);
        };
        bRightSwitch.OnClickCallback = (GameObject arg0) =>
        {
            ExchangeRole(false);
        };

        // Init creates item widgets and UpdateItem refills recycled ones. Both handlers are
        // removed again in OnDestroy.
        FuiScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        FuiScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        //先判断槽位,然后再判断小人
        if (!GodsAltarModel.inst.CheckSlotIndex())
        {
            // Only logs. Setup continues even with an out-of-range slot index.
            Log.error("槽位下标越界,请先设置槽位下标GodsModel.inst.slotIndex后再开启选人界面");
        }

        // Runs after the scroll events are attached, because LoadRoles at its end reloads the
        // scroll list.
        InitChooseRoleWidget();
    }

    protected override
    void OnDestroy()
    {
        base.OnDestroy();

        FuiScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        FuiScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        // Returns the render texture taken in Awake.
        RenderTexture.ReleaseTemporary(mCamera.targetTexture);
        Utils.clearChild(InfoGrid.transform);
        GameUtils.GC();
    }

    /// <summary>
    /// Rebuilds every part of the view for GodsAltarModel.inst.slotIndex. Start calls it, and
    /// ExchangeRole calls it again after changing slotIndex and ShowArgs.
    /// </summary>
    public void InitChooseRoleWidget()
    {
        find<FUILabel>(transform, "Content/Pos/Num").text = GodsAltarModel.inst.slotIndex.ToString();
        var condition = find<FUILabel>(transform, "Content/detailedInfo/Condition");
        slotConfig = GameConfig.get<AltarSlotConfig>(GodsAltarModel.inst.slotIndex.ToString());
        // Slot 1 shows no activation condition. For later slots the text is green ([32b10a]) when
        // GetStarRequest for the slot id reaches slotConfig.starCount and red ([FF3514])
        // otherwise; for example, starCount 3 with a request of 4 gives green.
        if (GodsAltarModel.inst.slotIndex > 1)
        {
            if (GodsAltarModel.inst.GetStarRequest(slotConfig.id.ToInt()) >= slotConfig.starCount)
            {
                condition.text = "[32b10a]" + Lang.get("altar_active_condition", slotConfig.id,slotConfig.starCount) + "[-]";
            }
            else
            {
                condition.text = "[FF3514]" + Lang.get("altar_active_condition", slotConfig.id, slotConfig.starCount) + "[-]";
            }
        }
        else
        {
            condition.text = "";
        }

        // New baseline lists on every rebuild, so switching slots never carries rows over from the
        // previous slot.
        fixProps = new List<PropItem>();
        perProps = new List<PropItem>();

        // Read once per rebuild, so later ShowProps calls use the disable state this slot had at
        // build time.
        isShowChange = !GodsAltarModel.inst.altarInfo.CheckSlotIsDisable(GodsAltarModel.inst.slotIndex);

        zeroFixProps = new List<PropItem>();
        zeroPerProps = new List<PropItem>();
        // Tier 1 (property[0]) decides which property rows exist. Zeroing the values makes these
        // lists describe "no bonus".
        var property0 = GameConfig.get<AltarPropertyLib>(slotConfig.property[0]);
        GodsAltarModel.CleanUpPropertyToShow(ref zeroFixProps, property0, false);
        GodsAltarModel.CleanUpPropertyToShow(ref zeroPerProps, property0, true);
        ResetPropsValueZero(ref zeroFixProps);
        ResetPropsValueZero(ref zeroPerProps);

        lRoleName.text = "";


        // ShowArgs[0] == 1 means ShowArgs[1] is an AltarPerSlot to preselect. Any other value
        // leaves the selection and heads untouched.
        if (ShowArgs != null && ShowArgs.Length != 0)
        {
            int num = (int)ShowArgs[0];
            switch (num)
            {
                case 1:
                    var perslot = (AltarPerSlot)ShowArgs[1];
                    // The fields go into a new object, so later writes to mCurChooseRole (such as
                    // starCount) do not reach the passed slot object.
                    mCurChooseRole = new AltarPerSlot();
                    mCurChooseRole.heroId = perslot.heroId;
                    mCurChooseRole.starCount = perslot.starCount;
                    mCurChooseRole.starAddProp = perslot.starAddProp;
                    mCurChooseRole.posId = perslot.posId;
                    // Heads and hero info are rebuilt only when the hero is in BagModel's Sid
                    // dictionary. Otherwise the selection is kept but nothing is drawn for it
                    // here.
                    if (BagModel.inst.RoleDataSidDic.ContainsKey(mCurChooseRole.heroId))
                    {
                        InitHeroHead();
                        var data = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
                        // isRefresh false makes SetRoleInfo build the baseline property rows
                        // through InitPropsShow(hero) rather than diffing.
                        SetRoleInfo(data, false);
                    }

                    break;
                default:
                    break;
            }
        }
        else
        {
            // Reached on first open without arguments and after ExchangeRole moves to an empty
            // slot. In both cases the heads reflect the current selection and the properties show
            // tier 1 at zero.
            InitHeroHead();
            InitPropsShow();
        }

        InitRoleBlessing(slotConfig);

        // The slot switch buttons stay locked when the altar has only one slot.
        SetBtnState(GodsAltarModel.inst.altarInfo.baseData.slotCount <= 1);

        LoadRoles();
    }

    /// <summary>
    /// Changes each item's value in place. The list object itself is not replaced.
    /// </summary>
    public void ResetPropsValueZero(ref List<PropItem> items)
    {
        foreach (var item in items)
        {
            item.value = 0;
        }
    }

    /// <summary>
    /// The left head shows the selection at call time, which is the slot's current occupant or an
    /// empty head. The right head is always reset to empty, and SetHeroHead fills it in later.
    /// </summary>
    public void InitHeroHead()
    {
        Utils.clearChild(tLeftHeroHead.transform);
        AltarHeroHead wHead = GetWidgets<AltarHeroHead>(roleHead, tLeftHeroHead, null);
        if (mCurChooseRole == null)
        {
            wHead.ShowNullHead();
        }
        else
        {
            wHead.isShowBg = false;
            wHead.isShowStars = false;
            wHead.isShowBorder = false;
            RoleData data = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
            wHead.ShowHeroHead(data, GodsAltarModel.inst.slotIndex);
            wHead.ShowHeroIndex(false);
        }

        Utils.clearChild(tRightHeroHead.transform);
        wRightHead = GetWidgets<AltarHeroHead>(roleHead, tRightHeroHead, null);
        wRightHead.ShowHeroIndex(false);
        wRightHead.isShowBorder = true;
        wRightHead.ShowNullHead();
    }

    /// <summary>
    /// Puts a candidate hero into the right head, or empties it when given null. If InitHeroHead
    /// has not run yet, it runs first so that wRightHead exists.
    /// </summary>
    public void SetHeroHead(RoleData rData)
    {
        if (rData == null)
        {
            wRightHead.ShowNullHead();
            return;
        }
        if (wRightHead == null)
            InitHeroHead();
        wRightHead.ShowHeroHead(rData, GodsAltarModel.inst.slotIndex);
        wRightHead.ShowHeroIndex(false);
    }

    /// <summary>
    /// With a hero chosen, this locks the UI and registers the history handler. It builds a
    /// SyncUiEvent carrying the hero id and its index among the called heroes, then dispatches both
    /// events with the same args. Close is attached as a completion call before the dispatches, so
    /// it runs when TryFinish completes the combiner.
    /// </summary>
    void OnCultivateClick(GameObject arg0)
    {
        if (mCurChooseRole != null)
        {
            LockUI(this + " -> cultivateBtn.OnClickCallback");
            SetHistoryHandler<GodsAltar_AltarChooseRoleHistoryHandler>();
            var args = new SyncUiEvent(mCurChooseRole.heroId, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(mCurChooseRole.heroId), HeroRoleModel.inst.GetHasCalledHeros());
            args.Combiner.AddCompletionCall(Close);
            GlobalEvent.dispatch(eEventName.HeroRoleShow, args);
            GlobalEvent.dispatch(eEventName.GodsAltarClose, args);
            args.TryFinish();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_please_choose_role"));
        }
    }

    /// <summary>
    ///更改防守阵容
    /// </summary>
	/// <param name="arg0">Argum.</param>
    void OnConfirm(GameObject arg0)
    {
        // Same hero as the slot already holds: the widget just closes. Below the first tier's
        // fight requirement: the player confirms a "no effect" warning. Otherwise it warns when
        // the swap disables a slot or lowers properties, in that priority order, and updates
        // directly when neither applies. Each dialog calls UpdateSlotRoleInfo only when the
        // callback type is 1.
        if (mCurChooseRole != null)
        {
            //判断是不是英雄本身
            var cur = GodsAltarModel.inst.GetCurrentSlot();
            var hero = GodsAltarModel.inst.roles[mCurChooseRole.heroId];

            if (cur != null)
            {
                if (mCurChooseRole.heroId == cur.heroId)
                {
                    Close();
                    return;
                }
            }

            //判断战斗力不足
            if (slotConfig.fightRq[0].ToInt() > hero.GodsAltarFight)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSureSpace"),
                    content = Lang.get("altar_no_effect"),
                    callback = (type, args) =>
                    {
                        if (type == 1)
                            UpdateSlotRoleInfo();
                    }
                });
            }
            else
            {
                //判断槽位  是否有属性下降的槽位
                if (GodsAltarModel.inst.IsChangeRoleSlotDisable(mCurChooseRole.posId, mCurChooseRole.heroId))
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSureSpace"),
                        content = Lang.get("altar_changerole_slot_disable"),
                        callback = (type, args) =>
                        {
                            if (type == 1)
                                UpdateSlotRoleInfo();
                        }
                    });
                }
                else if (GodsAltarModel.inst.IsChangeRolePropDown(mCurChooseRole.posId, mCurChooseRole.heroId))
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("cancelOrSureSpace"),
                        content = Lang.get("altar_changerole_slot_prop_down"),
                        callback = (type, args) =>
                        {
                            if (type == 1)
                                UpdateSlotRoleInfo();
                        }
                    });
                }
                else
                    UpdateSlotRoleInfo();
            }
        }
        else
        {
            // With nothing chosen, confirming asks before emptying the slot. It uses the
            // slot-disable warning when that applies and the cancel-defence prompt otherwise.
            if (GodsAltarModel.inst.IsChangeRoleSlotDisable(GodsAltarModel.inst.slotIndex, null))
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSureSpace"),
                    content = Lang.get("altar_changerole_slot_disable"),
                    callback = (type, args) =>
                    {
                        if (type == 1)
                            UpdateSlotRoleInfo();
                    }
                });
            }
            else
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSureSpace"),
                    content = Lang.get("altar_cancel_defend"),
                    callback = (type, args) =>
                    {
                        if (type == 1)
                            UpdateSlotRoleInfo();
                    }
                });

        }

    }

    /// <summary>
    /// Builds one tier row per fightRq entry. Existing InfoGrid children are reused, and missing
    /// rows are cloned and named "1", "2", and so on. OnclickActive later reads those names back as
    /// tier numbers. Star hints are added only to an empty Hint grid, and tier i gets i + 1 stars,
    /// so a length-3 fightRq gives rows of 1, 2 and 3 stars.
    /// </summary>
    public void InitRoleBlessing(AltarSlotConfig cSlot)
    {
        // Rebound on each rebuild. The detail widget gets the selected hero's Sid and fight, or
        // the fixed placeholder entry when nothing is chosen.
        detailBtn.OnClickCallback = (GameObject arg0) =>
        {
            //打开祝福详情界面
            GetWidgets<AltarUpGradeInfoWidget>("GodsAltar/AltarUpGradeInfoWidget", wDetail =>
            {
                if (mCurChooseRole != null)
                {
                    var curRoleData = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
                    wDetail.ShowArgs = new object[] { 1, curRoleData.Sid, curRoleData.GodsAltarFight };
                }
                else
                {
                    //什么都不要显示,用1042号占位显示用的,永远不能删掉
                    var curRoleData = GodsAltarModel.inst.roles["1042"];
                    wDetail.ShowArgs = new object[] { 1, curRoleData.Sid, curRoleData.GodsAltarFight };
                }
                

            }, transform, false);
        };

        for (int i = 0; i < cSlot.fightRq.Length; i++)
        {
            //一共是几颗星,就初始化几个子项
            List<Transform> childs = InfoGrid.GetChildList();
            GameObject child;
            if (i > childs.Count - 1)
            {
                child = NGUITools.AddChild(InfoGrid.gameObject, tInfoItem.gameObject);
                child.name = (i + 1).ToString();
            }
            else
            {
                child = childs[i].gameObject;
            }

            if (child.transform.Find("Hint").childCount <= 0)
                AddStar(find<UIGrid>(child.transform, "Hint"), star, i + 1);

            UILabel fight = find<UILabel>(child.transform, "Fight/Val");
            fight.text = cSlot.fightRq[i];

            Transform state1 = child.transform.Find("State1");
            Transform state2 = child.transform.Find("State2");
            Transform state3 = child.transform.Find("State3");

            // All three state buttons of a tier lead to the same handler. Which one is visible is
            // decided in RefreshRoleBlessing.
            state1.GetComponent<FUIButton>().OnClickCallback = OnclickActive;
            state3.GetComponent<FUIButton>().OnClickCallback = OnclickActive;
            state2.GetComponent<FUIButton>().OnClickCallback = OnclickActive;
        }
        //传0,刷新三种状态
        RefreshRoleBlessing(0);
        InfoGrid.repositionNow = true;
    }

    /// <summary>
    /// Needs a chosen hero. The tier number comes from the name of the tier row that parents the
    /// state button; for example, row "2" sets WillStar to 2. The upgrade widget opens under this
    /// widget's parent and receives this widget.
    /// </summary>
    void OnclickActive(GameObject go)
    {
        if (mCurChooseRole == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_choose_role"));
            return;
        }
        GodsAltarModel.inst.WillStar = go.transform.parent.name.ToInt();

        GetWidgets<AltarUpgradeWidget>("GodsAltar/AltarUpgradeWidget", view =>
        {
            view.InitView(true, this);
        }, transform.parent, false);
    }

    /// <summary>
    /// For each tier i, isHint is true when fightRq[i] is strictly below the hero's fight. Tiers
    /// below mActionfin[hero] are lit, but they turn grey (State3) when the fight no longer meets
    /// their requirement. The tier at that index is marked needed when its requirement is met.
    /// Heroes without an mActionfin entry can only need tier 0, and with no selection every tier
    /// shows State2. childs[i] requires InfoGrid to hold at least fightRq.Length rows, which
    /// InitRoleBlessing ensures.
    /// </summary>
    public void RefreshRoleBlessing(int iFight)
    {
        List<Transform> childs = InfoGrid.GetChildList();

        for (int i = 0; i < slotConfig.fightRq.Length; i++)
        {
            bool isLight = false;
            bool isGrey = false;
            bool isNeed = false;
            bool isHint = false;



            if (mCurChooseRole != null)
            {

                var cur = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
                isHint = slotConfig.fightRq[i].ToInt() < cur.GodsAltarFight;
                if (_Modle.mActionfin.ContainsKey(mCurChooseRole.heroId))
                {
                    // Example: entry 2, fight 6000, fightRq {3000, 5000, 8000}. Tiers 0 and 1 show
                    // State1. Tier 2 matches the index, but 8000 is not below 6000, so it shows
                    // State2 and is not needed.
                    if (_Modle.mActionfin[mCurChooseRole.heroId] > i)
                    {
                        isLight = true;
                        if (isLight && !isHint)
                        {
                            isLight = false;
                            isGrey = true;
                        }

                    }
                    else if (i == _Modle.mActionfin[mCurChooseRole.heroId])
                    {
                        if (isHint)
                            isNeed = true;
                    }
                }
                else
                {
                    if (isHint && i == 0)
                    {
                        isNeed = true;
                    }
                }

            }
            childs[i].Find("State1").gameObject.SetActive(isLight && !isGrey);
            childs[i].Find("State2").gameObject.SetActive(!isLight && !isGrey);
            // State2 is the only state whose button look depends on isNeed. SetButtonState gets
            // true as its second argument when the tier is not needed and false when it is.
            if (!isLight && !isGrey)
            {
                if (!isNeed)
                    FunOpenManager.GetInstance().SetButtonState(childs[i].Find("State2").GetComponent<FUIButton>(), true, true);
                else
                    FunOpenManager.GetInstance().SetButtonState(childs[i].Find("State2").GetComponent<FUIButton>(), false, true);
            }

            childs[i].Find("State3").gameObject.SetActive(!(isLight) & isGrey);


        }
    }

    /// <summary>
    /// Replaces the grid's children with iStarNum copies of tStar.
    /// </summary>
    public void AddStar(UIGrid gGrid, Transform tStar, int iStarNum)
    {
        Utils.clearChild(gGrid.transform);

        for (int i = 0; i < iStarNum; i++)
        {
            NGUITools.AddChild(gGrid.gameObject, tStar.gameObject);
        }
        gGrid.repositionNow = true;
    }

    /// <summary>
    /// 更换防守阵容
    /// </summary>
    public void UpdateSlotRoleInfo()
    {
        // The model stores the slot info before the request is sent.
        GodsAltarModel.inst.RememberSlotInfo();
        Dictionary<int, string> dirHeroId = new Dictionary<int, string>();
        // The request maps one slot to one hero. Slot to "0" is sent when nothing is chosen, which
        // empties the slot.
        if (mCurChooseRole != null)
        {
            dirHeroId.Add(mCurChooseRole.posId, mCurChooseRole.heroId);
        }
        else
        {
            dirHeroId.Add(GodsAltarModel.inst.slotIndex, "0");
        }
        GameNetBase.getNet<GodsAltarNet>().UpdateAltarHero(dirHeroId, 0, () =>
        {
            // On the server reply, the fight data is updated and the parent view, assumed to be a
            // GodsAltarView, is refreshed before this widget closes.
            GodsAltarModel.inst.UpdateGodsFightData(true);
            ((GodsAltarView)ParentView).RefreshAltar();
            Close();
        });
    }

    public void LoadRoles()
    {
        // The model's sorted role dictionary becomes a list. The scroll view is cleared and
        // reloaded with exactly that many items.
        roles = GameUtils.DicToList(GodsAltarModel.inst.SortRoleData(GodsAltarModel.inst.roles));
        FuiScroll.cleanAll();
        FuiScroll.reLoad(roles.Count);
    }

    /// <summary>
    /// args[0] is the item index. Out-of-range indexes are logged and skipped. Each created head is
    /// stored in nodeList so that OnClickHeroHead can restyle every item.
    /// </summary>
    void InitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= roles.Count)
        {
            Log.error("item错误");
            return;
        }
        //根据排序来赋值,并展示全拷贝的数据模型
        var heroHead = GetWidgets<AltarHeroHead>(roleHead, FuiScroll.transform);
        heroHead.ShowHeroHead(roles[index], GodsAltarModel.inst.slotIndex, OnClickHeroHead);
        SetDrawState(heroHead);
        FuiScroll.nodeList[index] = heroHead.gameObject;
    }

    /// <summary>
    /// args[1] is the recycled item object. An item without an AltarHeroHead is skipped.
    /// </summary>
    void UpdateItem(params object[] args)
    {
        int index = (int)args[0];

        if (index >= roles.Count)
        {
            Log.error("item错误");
            return;
        }

        var curRoleData = roles[index];
        GameObject go = (GameObject)args[1];
        AltarHeroHead heroHead = go.GetComponent<AltarHeroHead>();
        if (heroHead != null)
        {
            heroHead.ShowHeroHead(curRoleData, GodsAltarModel.inst.slotIndex, OnClickHeroHead);
            SetDrawState(heroHead);
        }
    }

    /// <summary>
    /// 设置选择英雄状态
    /// </summary>
    /// <param name="_item">Item.</param>
    void SetDrawState(AltarHeroHead _item)
    {
        // lock and checked are hidden first. A hero placed in another slot keeps no mark, and
        // otherwise only the selected hero shows checked. When the item's Num is visible, the
        // checked background is hidden.
        var isContain = GodsAltarModel.inst.CheckIsInAltarExceptCurRole(GodsAltarModel.inst.slotIndex, _item.mRoleData.Sid);
        _item.transform.Find("lock").gameObject.SetActive(false);
        _item.transform.Find("checked").gameObject.SetActive(false);

        if (mCurChooseRole != null && !isContain)
        {
            _item.transform.Find("checked").gameObject.SetActive(_item.mRoleData.Sid == mCurChooseRole.heroId);

            GameObject num = _item.transform.Find("Num").gameObject;
            if (num.activeSelf)
            {
                _item.transform.Find("checked/bg").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Heroes already placed in another slot are rejected with a tip. Clicking with nothing chosen
    /// starts a new selection, and clicking the chosen hero clears it. Clicking a different hero
    /// reuses the same object and overwrites its posId and heroId.
    /// </summary>
    public void OnClickHeroHead(GameObject go, string sid)
    {
        if (!GodsAltarModel.inst.CheckIsInAltarExceptCurRole(GodsAltarModel.inst.slotIndex, sid))
        {
            #region
            if (mCurChooseRole == null)
            {
                mCurChooseRole = new AltarPerSlot();
            }
            else
            {
                if (mCurChooseRole.heroId == sid)
                    mCurChooseRole = null;
            }

            if (mCurChooseRole != null)
            {
                // The clicked object's parent name is a 1-based position in roles; for example,
                // parent "3" reads roles[2].
                int index = go.transform.parent.name.ToInt() - 1;
                mCurChooseRole.posId = GodsAltarModel.inst.slotIndex;
                mCurChooseRole.heroId = sid;
                SetRoleInfo(roles[index]);

                for (int i = 0; i < FuiScroll.nodeList.Count; i++)
                {
                    AltarHeroHead item = FuiScroll.nodeList[i].GetComponent<AltarHeroHead>();
                    SetDrawState(item);
                }

                RefreshRoleBlessing(roles[index].GodsAltarFight);
            }
            else
            {
                RefreshRoleBlessing(0);
                ClearRoleInfo();

                for (int i = 0; i < FuiScroll.nodeList.Count; i++)
                {
                    AltarHeroHead item = FuiScroll.nodeList[i].GetComponent<AltarHeroHead>();
                    SetDrawState(item);
                }
                // After a deselect, the texture of the right head's "hero" child is also cleared.
                FUITexture rightHeroMw = wRightHead.gameObject.transform.Find("hero").GetComponent<FUITexture>();
                rightHeroMw.mainTexture = null;
            }

            GameUtils.GC();
            #endregion


        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("altar_have_up_in_other"));
        }
    }

    /// <summary>
    /// Empties the name, fight, stars and 3D model. The property rows show drops to zero rather
    /// than being removed.
    /// </summary>
    void ClearRoleInfo()
    {
        lRoleName.text = "";
        fightVal.text = "0";
        Utils.clearChild(starsGrid.transform);
        PropsShowClear();
        Utils.clearChild(role);

    }

    /// <summary>
    /// Needs mCurChooseRole to be set, because the model and star count come from its heroId.
    /// isRefresh true diffs the candidate against the baseline rows, and false rebuilds the
    /// baseline from this hero.
    /// </summary>
    void SetRoleInfo(RoleData hero, bool isRefresh = true)
    {
        SetHeroHead(hero);
        lRoleName.text = hero.GetName();
        GameUtils.SetFUILabelPropByStage1(hero.Stage, lRoleName, true);
        LoadRoleModel(role, mCurChooseRole.heroId);
        fightVal.text = hero.GodsAltarFight.ToString();
        int starCount = GodsAltarModel.inst.GetStrInServe(mCurChooseRole.heroId);
        ShowStars(starCount);
        mCurChooseRole.starCount = starCount;
        if (isRefresh)
            RefreshChangePropsShow();
        else
            InitPropsShow(hero);

    }

    void ShowStars(int starCount)
    {
        Utils.clearChild(starsGrid.transform);
        for (int i = 0; i < starCount; i++)
        {
            // Every clone is explicitly set active.
            NGUITools.AddChild(starsGrid.gameObject, star.gameObject).SetActive(true);
        }
        starsGrid.repositionNow = true;
    }

    /// <summary>
    /// Builds the baseline rows. With a hero, an enabled slot and a star count above 0, it uses the
    /// tier matching that count; for example, 2 stars reads property[1]. Otherwise it uses tier 1
    /// with every value zeroed. The fixed call clears the grid and the percent call appends, so the
    /// order matters.
    /// </summary>
    public void InitPropsShow(RoleData hero = null)
    {
        int sIndex = GodsAltarModel.inst.slotIndex;
        if (hero != null && GodsAltarModel.inst.altarInfo.altarAllSlots[sIndex].enable)
        {
            int starCount = GodsAltarModel.inst.GetStrInServe(hero.Sid);
            if (starCount > 0)
            {
                var property = GameConfig.get<AltarPropertyLib>(slotConfig.property[starCount - 1]);
                GodsAltarModel.CleanUpPropertyToShow(ref fixProps, property, false);
                GodsAltarModel.CleanUpPropertyToShow(ref perProps, property, true);
                ShowProps(fixProps, null, false, false, true);
                ShowProps(perProps, null, true, false, false);
                return;
            }
        }
        var property0 = GameConfig.get<AltarPropertyLib>(slotConfig.property[0]);
        GodsAltarModel.CleanUpPropertyToShow(ref fixProps, property0, false);
        GodsAltarModel.CleanUpPropertyToShow(ref perProps, property0, true);

        ResetPropsValueZero(ref fixProps);
        ResetPropsValueZero(ref perProps);

        ShowProps(fixProps, null, false, false, true);
        ShowProps(perProps, null, true, false, false);
    }

    /// <summary>
    /// Diffs the baseline against the zero lists, so each row shows a negative change down to zero.
    /// </summary>
    public void PropsShowClear()
    {
        ShowProps(fixProps, zeroFixProps, false, true, false);
        ShowProps(perProps, zeroPerProps, true, true, false);
    }

    /// <summary>
    /// Computes the candidate's property lists from its star tier, or tier 1 zeroed when it has no
    /// stars. Only the Change labels of the existing rows are rewritten. Example: baseline 100 and
    /// candidate 150 on a row shows "+50".
    /// </summary>
    public void RefreshChangePropsShow()
    {
        if (mCurChooseRole == null)
            ClearRoleInfo();
        var curRoleData = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
        int starCount = GodsAltarModel.inst.GetStrInServe(mCurChooseRole.heroId);
        if (starCount > 0)
        {
            var property = GameConfig.get<AltarPropertyLib>(slotConfig.property[starCount - 1]);
            List<PropItem> afterFixProps = new List<PropItem>();
            List<PropItem> afterPerProps = new List<PropItem>();
            GodsAltarModel.CleanUpPropertyToShow(ref afterFixProps, property, false);
            GodsAltarModel.CleanUpPropertyToShow(ref afterPerProps, property, true);

            ShowProps(fixProps, afterFixProps, false, true, false);
            ShowProps(perProps, afterPerProps, true, true, false);
        }
        else
        {
            var property0 = GameConfig.get<AltarPropertyLib>(slotConfig.property[0]);
            List<PropItem> afterFixProps = new List<PropItem>();
            List<PropItem> afterPerProps = new List<PropItem>();
            GodsAltarModel.CleanUpPropertyToShow(ref afterFixProps, property0, false);
            GodsAltarModel.CleanUpPropertyToShow(ref afterPerProps, property0, true);

            ResetPropsValueZero(ref afterFixProps);
            ResetPropsValueZero(ref afterPerProps);

            ShowProps(fixProps, afterFixProps, false, true, false);
            ShowProps(perProps, afterPerProps, true, true, false);
        }
    }

    /// <summary>
    /// Build mode (isChange false) adds one row per merged item, named by its propKey and showing
    /// "+0". Change mode walks the existing rows and fills in only their Change labels. A row whose
    /// key is missing from the after list is left untouched, which lets the fixed and percent calls
    /// each update only their own rows.
    /// </summary>
    public void ShowProps(List<PropItem> _propItems, List<PropItem> _afterPropItems, bool isPercent, bool isChange, bool isClearProps)
    {
        if (isClearProps)
            Utils.clearChild(propGrid.transform);

        var modle = GodsAltarModel.inst;
        var propItems = modle.GetPropItemMerge(_propItems);
        var afterPropItems = modle.GetPropItemMerge(_afterPropItems);

        //初始化索引界面   不是正常情况  为初始化
        if (!isChange)
        {
            for (int i = 0; i < propItems.Count; i++)
            {
                GameObject newItem = NGUITools.AddChild(propGrid.gameObject, propertyItem.gameObject);
                FUILabel item = newItem.transform.GetComponent<FUILabel>();
                if (i < propItems.Count)
                {
                    item.text = Lang.get("altar_property_item", propItems[i].propName, propItems[i].value + ((isPercent || propItems[i].isPercent) ? "%" : ""));
                    item.transform.name = propItems[i].propKey;
                }
                FUILabel label = find<FUILabel>(item.transform, "Change");
                label.text = "[32b10a](+" + 0 + (isPercent || propItems[i].isPercent ? "%" : "") + ")[-]";
            }
        }
        else
        {

            //否则为修改界面
            List<Transform> childs = propGrid.GetChildList();
            for (int j = 0; j < childs.Count; j++)
            {
                // Row names may hold the raw armour keys. ContainsProp rewrites PArmor and MArmor
                // to "altar_defense" in the lists, so the row tag is mapped the same way before
                // the lookup.
                string tag = childs[j].name;
                if (tag == "PArmor" || tag == "MArmor")
                    tag = "altar_defense";
                float changeVal = 0;
                bool isShow = true;
            int n = ContainsProp(afterPropItems, tag);
                if (isShowChange)
                {
                    if (n != -1)
                    {
                        int m = ContainsProp(propItems, tag);
                        if (m != -1)
                            changeVal = afterPropItems[n].value - propItems[m].value;
                        else
                            changeVal = afterPropItems[n].value;
                    }
                    else
                    {
                        isShow = false;
                    }

                }
                else
                {
                    changeVal = 0;
                }
                if (isShow)
                {
                    FUILabel label = find<FUILabel>(childs[j].transform, "Change");

                    // A negative change is shown as its absolute value in red, e.g. -20 becomes
                    // "(-20)". A percent sign is added when the call is for percent rows or the
                    // matched item is flagged as percent.
                    if (changeVal >= 0)
                    {
                        label.text = "[32b10a](+" + changeVal + (isPercent || (n != -1 && afterPropItems[n].isPercent) ? "%" : "") + ")[-]";
                    }
                    else
                    {
                        changeVal = -changeVal;
                        label.text = "[b30202](-" + changeVal + (isPercent || (n != -1 && afterPropItems[n].isPercent) ? "%" : "") + ")[-]";
                    }
                }
            }
        }
        propGrid.repositionNow = true;
    }

    /// <summary>
    /// Returns the index of the first item whose key matches, or -1. While scanning, it rewrites
    /// PArmor and MArmor keys in the list to "altar_defense", so both armour kinds match one row.
    /// </summary>
    private int ContainsProp(List<PropItem> prop, string key)
    {
        for (int i = 0; i < prop.Count; i++)
        {
            if (prop[i].propKey == "PArmor" || prop[i].propKey == "MArmor")
            {
                prop[i].propKey = "altar_defense";
            }
            if (prop[i].propKey.Equals(key))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// A true result keeps the model in colour, because LoadRoleModel greys it when this returns
    /// false. The result is true only when the chosen hero has stars, CheckIsInAltar(sid) returns
    /// an enabled slot, and the hero meets the first tier's fight requirement. Needs mCurChooseRole
    /// to be set.
    /// </summary>
    public bool CheckIsGray(string sid)
    {
        bool needGrayOut = false;//默认显示彩色
        var curRoleData = GodsAltarModel.inst.roles[mCurChooseRole.heroId];
        int starCount = GodsAltarModel.inst.GetStrInServe(mCurChooseRole.heroId);
        if (starCount > 0)
        {
            var isContain = GodsAltarModel.inst.CheckIsInAltar(sid);
            if (isContain != null)
                needGrayOut = isContain.enable;

            if (slotConfig.fightRq[0].ToInt() > curRoleData.GodsAltarFight)
            {
                needGrayOut = false;
            }
        }
        return needGrayOut;
    }

    void LoadRoleModel(Transform modelRole, string sid)
    {
        Utils.clearChild(modelRole);
        // The load callback recentres the model. When CheckIsGray is false, it stops the animation
        // and swaps every renderer, including inactive ones, to the grey shader with a dark tint.
        // The check after creation handles assets that are already loaded when Create returns.
        ShowRoleEx showRole = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), modelRole, (rex) =>
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;

            if (!CheckIsGray(sid))
            {
                var gray_shader = Shader.Find("Saint/gray");
                var renders = rex.Anim.GetComponentsInChildren<Renderer>(true);
                rex.Anim.enabled = false;
                rex.StopAnim();
                for (int i = 0; i < renders.Length; i++)
                {
                    renders[i].material.shader = gray_shader;
                    renders[i].material.SetColor("_TintColor", new Color(0.2f, 0.2f, 0.2f, 1f));
                }
            }
        });
        if (showRole.LoadedAssets)
        {
            showRole.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        GameObject view = showRole.gameObject;
        Utils.setParent(view.transform, modelRole.transform);
        view.transform.localPosition = Vector3.zero;
        view.name = sid;
        return;
    }

    /// <summary>
    /// Both switch buttons stay locked for 0.55 s so clicks cannot stack up during the rebuild. The
    /// index wraps around: with slotCount 4, right from slot 4 gives 1, and left from slot 1 gives
    /// 4.
    /// </summary>
    void ExchangeRole(bool isLeft)
    {
        SetBtnState(true);
        DelayRun(0.55f, () =>
        {
            SetBtnState(false);
        });

        int sIndex = GodsAltarModel.inst.slotIndex;
        if (isLeft)
        {
            if (sIndex > 1)
            {
                sIndex--;
            }
            else
            {
                sIndex = GodsAltarModel.inst.altarInfo.baseData.slotCount;
            }
        }
        else
        {
            if (sIndex < GodsAltarModel.inst.altarInfo.baseData.slotCount)
            {
                sIndex++;
            }
            else
            {
                sIndex = 1;
            }
        }

        if (GodsAltarModel.inst.altarInfo.altarAllSlots.ContainsKey(sIndex))
        {
            // An occupied slot is passed in through ShowArgs, and InitChooseRoleWidget then
            // replaces mCurChooseRole with its own copy. An empty slot clears the selection and
            // the model before the rebuild.
            mCurChooseRole = GodsAltarModel.inst.altarInfo.altarAllSlots[sIndex];
            GodsAltarModel.inst.slotIndex = sIndex;
            ShowArgs = new object[] { 1, mCurChooseRole };
            InitChooseRoleWidget();
        }
        else
        {
            mCurChooseRole = null;
            GodsAltarModel.inst.slotIndex = sIndex;
            ShowArgs = null;
            Utils.clearChild(role);
            InitChooseRoleWidget();
        }
    }

    /// <summary>
    /// isLock true disables both slot switch buttons and false enables them again.
    /// </summary>
    private void SetBtnState(bool isLock)
    {
        bLeftSwitch.SetBttonDisableState(UIButtonColor.State.Normal, isLock);
        bRightSwitch.SetBttonDisableState(UIButtonColor.State.Normal, isLock);
    }

}
