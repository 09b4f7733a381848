/*
 * Runs a two-phase picker for the current fight roles. While fewer slots are filled than the
 * configured ChooseFightRoleNum, the right side shows a three-card carousel for picking the next
 * role; after that it shows a skill grid for giving skills to the filled roles. The left list
 * mirrors mModel.CurFightRoles, and mLeftCurSelected is both the highlighted left item and the
 * slot a role or skill goes to. Requests through SummitPVPNet take callbacks that write the result
 * into the shared SummitPVPNetModel, after which InitLeftRoles and InitRight rebuild the UI.
 * OnShow must run before any handler, since it assigns mModel and creates the carousel cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// prefab: SummitChooseFightRolesView.prefab
/// </summary>
public class SummitChooseFightRolesView : BaseViewWidgets
{

    /// <summary> Top/Close </summary>
    public FUIButton UI_Close;
    /// <summary> Top/Help </summary>
    public FUIButton UI_Help;
    /// <summary> Top/Title </summary>
    public UISprite UI_Title;

    /// <summary> Left/Item </summary>
    public GameObject UI_LeftItem;
    /// <summary> Left/Scroll </summary>
    public UIScrollView UI_LeftScroll;
    /// <summary> Left/Scroll </summary>
    public UIGrid UI_LeftScrollGrid;

    /// <summary> ChooseRole </summary>
    public GameObject UI_ChooseRole;

    /// <summary> ChooseRole/Btn </summary>
    public FUIButton UI_ChooseRoleBtn;
    /// <summary> ChooseRole/Num </summary>
    public FUILabel UI_ChooseRoleNum;
    /// <summary> ChooseRole/Num/{1~3} </summary>
    public FUILabel[] UI_ChooseRolePosNum;
    /// <summary> ChooseRole/Root/{0~2} </summary>
    public SummitChooseFightChooseRole[] UI_ChooseRoles;

    /// <summary> ChooseSkill </summary>
    public GameObject UI_ChooseSkill;

    /// <summary> ChooseSkill/Skills/Item </summary>
    public GameObject UI_ChooseSkillItem;
    /// <summary> ChooseSkill/Skills/Scroll </summary>
    public UIGrid UI_ChooseSkillScroll;

    /// <summary> ChooseSkill/SkillInfo/Use </summary>
    public FUIButton UI_ChooseSkillUse;
    /// <summary> ChooseSkill/SkillInfo/LvUp </summary>
    public GameObject UI_ChooseSkillLvUp;
    /// <summary> ChooseSkill/SkillInfo/SkillName </summary>
    public FUILabel UI_ChooseSkillName;
    /// <summary> ChooseSkill/SkillInfo/SkillProp </summary>
    public FUILabel UI_ChooseSkillProp;
    /// <summary> ChooseSkill/SkillInfo/SkillDesc </summary>
    public FUILabel UI_ChooseSkillDesc;
    /// <summary> ChooseSkill/SkillInfo/SkillIcon </summary>
    public FUITexture UI_ChooseSkillIcon;

    protected override void Awake()
    {
        base.Awake();

        UI_Close                = find<FUIButton>("Top/Close");
        UI_Help                 = find<FUIButton>("Top/Help");
        UI_Title                = find<UISprite>("Top/Title");

        UI_LeftItem             = find("Left/Item");
        UI_LeftScroll           = find<UIScrollView>("Left/Scroll");
        // The left grid is the UIGrid on the same object as the left scroll view, not a separate
        // child.
        UI_LeftScrollGrid       = UI_LeftScroll.GetComponent<UIGrid>();

        UI_ChooseRole           = find("ChooseRole");
        UI_ChooseRoleBtn        = find<FUIButton>("ChooseRole/Btn");
        UI_ChooseRoleNum        = find<FUILabel>("ChooseRole/Num");
        UI_ChooseRolePosNum     = new FUILabel[] {
            find<FUILabel>("ChooseRole/Num/1"),
            find<FUILabel>("ChooseRole/Num/2"),
            find<FUILabel>("ChooseRole/Num/3"),
        };

        UI_ChooseSkill          = find("ChooseSkill");
        UI_ChooseSkillItem      = find("ChooseSkill/Skills/Item");
        UI_ChooseSkillScroll    = find<UIGrid>("ChooseSkill/Skills/Scroll");
        UI_ChooseSkillUse       = find<FUIButton>("ChooseSkill/SkillInfo/Use");
        UI_ChooseSkillLvUp      = find("ChooseSkill/SkillInfo/LvUp");
        UI_ChooseSkillName      = find<FUILabel>("ChooseSkill/SkillInfo/SkillName");
        UI_ChooseSkillProp      = find<FUILabel>("ChooseSkill/SkillInfo/SkillProp");
        UI_ChooseSkillDesc      = find<FUILabel>("ChooseSkill/SkillInfo/SkillDesc");
        UI_ChooseSkillIcon      = find<FUITexture>("ChooseSkill/SkillInfo/SkillIcon");
    }

    /// <summary>
    /// Snapshot of the model's filled-slot count, taken in InitLeftRoles; InitRight compares it
    /// with ChooseFightRoleNum to pick the phase.
    /// </summary>
    int mCurFightRolesCount;
    /// <summary>
    /// Skill config id as a string; it is also the name given to each skill grid item, so
    /// OnClickSkillItem can find the previously selected item by path.
    /// </summary>
    string mChooseSkillCurSelected;
    /// <summary>
    /// Index into both mLeftItems and mModel.CurFightRoles.
    /// </summary>
    int mLeftCurSelected;
    /// <summary>
    /// Index into UI_ChooseRoles and CurFightChooseRoles; 1 is the starting card and is restored
    /// after each successful pick.
    /// </summary>
    int mChooseRoleCurSelected = 1;
    /// <summary>
    /// True from the first drag event of a skill item until its drag ends; OnDragOverLeftRole only
    /// acts while it is set.
    /// </summary>
    bool mIsDragSkill;
    SummitPVPNetModel mModel;
    SummitChooseFightRoleLeftItem[] mLeftItems;

    /// <summary>
    /// Time of the last accepted click on the choose button, for the 0.1 s debounce.
    /// </summary>
    float OnClickChooseRoleBtnLastTime;

    protected override void OnShow()
    {
        base.OnShow();

        mModel = SummitPVPNetModel.Inst;
        // Starts on the first empty slot, since the count equals the number of filled slots; if it
        // passes Num - 1 it wraps to 0, e.g. Num 6 and count 6 gives 0.
        mLeftCurSelected = mModel.CurFightRolesCount;
        if (mLeftCurSelected > Config.get<SummitSysCfg>("ChooseFightRoleNum").Num - 1)
            mLeftCurSelected = 0;
        mChooseSkillCurSelected = Config.getHeadInfo<SummitSkillCfg>().FirstId;


        //ChooseRole 初始化
        UI_ChooseRoles = new SummitChooseFightChooseRole[3];
        // Cards are created again on each show, each bound to index 0 to 2 from ChooseRole/Root/i.
        for (int i = 0; i < UI_ChooseRoles.Length; i++)
        {
            UI_ChooseRoles[i] = ToWidgets<SummitChooseFightChooseRole>("ChooseRole/Root/" + i).InitData(i);
            UI_ChooseRoles[i].AddEvent(eEventName.Click, OnClickChooseRoleItem);
        }


        // Order matters: InitLeftRoles sets mCurFightRolesCount, which InitRight reads to pick the
        // phase; the two smart-select calls do nothing in the role phase.
        InitLeftRoles();
        InitRight();
        SmartSelecteLeftRole();
        SmartSelecteSkill();


        // Close and help are handled by the parent SummitPVPNetView; the cast fails if RootView is
        // of another type.
        UI_Close.OnClickCallbackSimple = ((SummitPVPNetView)RootView).AutoChildView;
        UI_Help.OnClickCallback = ((SummitPVPNetView)RootView).OnClickHelp;
        UI_ChooseRoleBtn.OnClickCallback = OnClickChooseRoleBtn;
        UI_ChooseSkillUse.OnClickCallback = OnClickChooseSkillUse;
        UIEventListener.Get(UI_ChooseSkillLvUp).onClick = OnClickChooseSkillLvUp;
    }

    void InitLeftRoles()
    {
        // The length of CurFightRoles fixes how many left items exist.
        if (mModel.CurFightRoles == null)
            throw new Exception("No Init CurFightRoles");

        bool isInitGrid = false;
        // Items are built once and reused; later calls only refresh data and highlight, so the
        // grid is repositioned only on the first build.
        if (mLeftItems == null)
        {
            mLeftItems = new SummitChooseFightRoleLeftItem[mModel.CurFightRoles.Length];
            isInitGrid = true;
        }

        mCurFightRolesCount = mModel.CurFightRolesCount;
        for (int i = 0; i < mLeftItems.Length; i++)
        {
            var item = mLeftItems[i];
            if (item == null)
            {
                // Clones the UI_LeftItem template under the scroll and wires click, drop and
                // drag-over to this view.
                item = AddToWidgets<SummitChooseFightRoleLeftItem>(UI_LeftItem, UI_LeftScroll.transform);
                item.gameObject.SetActive(true);
                item.Index = i;
                item.AddEvent(eEventName.Click, OnClickLeftRole);
                item.AddEvent(eEventName.Drop, OnDropLeftRole);
                item.AddEvent(eEventName.DragOver, OnDragOverLeftRole);
            }

            // Empty slots pass their null entry to InitData.
            item.InitData(mModel.CurFightRoles[i]);
            item.Selecte(mLeftCurSelected == i);

            mLeftItems[i] = item;
        }

        if (isInitGrid)
            UI_LeftScrollGrid.Reposition();
    }

    //拖动后 寻找拖动的目标
    void OnDragOverLeftRole(params object[] args)
    {
        // The highlight only follows the pointer while a skill is being dragged in the skill
        // phase; args[0] is the hovered item and args[1] the skill sid.
        if (UI_ChooseRole.activeSelf || !mIsDragSkill)
            return;
        SummitChooseFightRoleLeftItem target = (SummitChooseFightRoleLeftItem)args[0];
        string skillSid = (string)args[1];
        mLeftItems[mLeftCurSelected].Selecte(false);
        mLeftCurSelected = target.Index;
        target.Selecte(true);

    }

    //拖动后 确定选择
    void OnDropLeftRole(params object[] args)
    {
        SummitChooseFightRoleLeftItem target = (SummitChooseFightRoleLeftItem)args[0];
        string skillSid = (string)args[1];
        // Drops are ignored in the role phase or when the sid converts to 0; otherwise the skill
        // is assigned with a null button, so the selection does not move on afterwards.
        if (skillSid.ToInt() == 0 || UI_ChooseRole.activeSelf)
            return;
        mLeftCurSelected = target.Index;
        mChooseSkillCurSelected = skillSid;
        OnClickChooseSkillUse(null);

    }

    //左侧 角色 点击
    void OnClickLeftRole(params object[] args)
    {
        if (UI_ChooseRole.activeSelf)
            return;
        mLeftItems[mLeftCurSelected].Selecte(false);
        SummitChooseFightRoleLeftItem item = (SummitChooseFightRoleLeftItem)args[0];
        mLeftCurSelected = item.Index;
        item.Selecte(true);
        // Loads the clicked role's own skill, or the first free one, into the skill panel.
        SmartSelecteSkill();
    }


    void InitRight()
    {
        // With Num 6, 4 filled slots keeps the role picker and 6 switches to the skill picker.
        if (mCurFightRolesCount < Config.get<SummitSysCfg>("ChooseFightRoleNum").Num)
        {
            InitChooseRole();
        }
        else
        {
            InitChooseSkill();
        }
    }

    void InitChooseRole()
    {
        SetTitle(true);
        UI_ChooseRole.SetActive(true);
        UI_ChooseSkill.SetActive(false);
        // Replays the Root entrance animation each time the role phase is entered.
        UI_ChooseRole.transform.Find("Root").GetComponent<Animation>().Play();

        UI_ChooseRoleNum.text = Lang.get("Summit_ChooseFightRoleNum", mCurFightRolesCount, Config.get<SummitSysCfg>("ChooseFightRoleNum").Num);
        // Counts filled roles per position type, mapping RolePosType 1 to 3 to counters 0 to 2;
        // the scan stops at the first null because slots are filled from the front.
        int[] count = new int[UI_ChooseRolePosNum.Length];
        for (int i = 0; i < mModel.CurFightRoles.Length; i++)
        {
            if (mModel.CurFightRoles[i] == null)
                break;
            RoleConfig conf = Config.get<RoleConfig>(mModel.CurFightRoles[i].Sid);
            count[(int)conf.RolePosType - 1]++;
        }
        for (int i = 0; i < count.Length; i++)
            UI_ChooseRolePosNum[i].text = Lang.get("RolePosType" + (i + 1)) + "：" + count[i];

        LeftScrollToCur();
    }

    void OnClickChooseRoleItem(params object[] args)
    {
        SummitChooseFightChooseRole item = (SummitChooseFightChooseRole)args[0];
        mChooseRoleCurSelected = item.Index;
        for (int i = 0; i < UI_ChooseRoles.Length; i++)
            UI_ChooseRoles[i].Selecte(i == mChooseRoleCurSelected);
        float time = 0.4f;

        // A click on a card left of -100 rotates all three the same way (0 to 1's place, 1 to 2's,
        // 2 to 0's) and a click right of 100 rotates them the other way, swapping position and
        // scale; a click near the centre only changes the highlight. Input is locked for the 0.4 s
        // tween.
        if (item.transform.localPosition.x < -100)
        {
            iTween.MoveTo(UI_ChooseRoles[0].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[1].transform.localPosition, "time", time));
            iTween.MoveTo(UI_ChooseRoles[1].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[2].transform.localPosition, "time", time));
            iTween.MoveTo(UI_ChooseRoles[2].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[0].transform.localPosition, "time", time));
            iTween.ScaleTo(UI_ChooseRoles[0].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[1].transform.localScale, "time", time));
            iTween.ScaleTo(UI_ChooseRoles[1].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[2].transform.localScale, "time", time));
            iTween.ScaleTo(UI_ChooseRoles[2].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[0].transform.localScale, "time", time));
            LockUI(true, "SummitChooseFightRole Anim", time);
        }
        else if (item.transform.localPosition.x > 100)
        {
            iTween.MoveTo(UI_ChooseRoles[0].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[2].transform.localPosition, "time", time));
            iTween.MoveTo(UI_ChooseRoles[1].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[0].transform.localPosition, "time", time));
            iTween.MoveTo(UI_ChooseRoles[2].gameObject, iTween.Hash(
                "position", UI_ChooseRoles[1].transform.localPosition, "time", time));

            iTween.ScaleTo(UI_ChooseRoles[0].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[2].transform.localScale, "time", time));
            iTween.ScaleTo(UI_ChooseRoles[1].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[0].transform.localScale, "time", time));
            iTween.ScaleTo(UI_ChooseRoles[2].gameObject, iTween.Hash(
                "scale", UI_ChooseRoles[1].transform.localScale, "time", time));

            LockUI(true, "SummitChooseFightRole Anim", time);
        }
    }

    void OnClickChooseRoleBtn(GameObject go)
    {
        // Clicks within 0.1 s of the last accepted one are dropped.
        if (Time.time - OnClickChooseRoleBtnLastTime <= 0.1f)
            return;
        OnClickChooseRoleBtnLastTime = Time.time;

        // The sid is read before the request so the callback uses the card picked at click time.
        string roleSid = mModel.CurFightChooseRoles[mChooseRoleCurSelected];

        SummitPVPNet.Inst.ChooseFightRole(mChooseRoleCurSelected, () =>
        {

            // topos and leftItem are taken before the loop moves mLeftCurSelected on, so the
            // fly-in animation ends on the item that was highlighted.
            Vector3 topos = mLeftItems[mLeftCurSelected].transform.position;
            bool isLast = false;
            var leftItem = mLeftItems[mLeftCurSelected];
            var data = new SummitChooseRoleData() { Sid = roleSid };

            //添加数据成功
            for (int i = 0; i < mModel.CurFightRoles.Length; i++)
            {
                // The chosen role fills the first empty slot; the highlight moves to the next slot
                // unless this was the last one.
                if (mModel.CurFightRoles[i] == null)
                {
                    mModel.CurFightRoles[i] = data;

                    // E.g. with 6 slots, filling index 5 sets isLast.
                    if (i >= mModel.CurFightRoles.Length - 1)
                        isLast = true;
                    else
                        mLeftCurSelected++;

                    break;
                }
            }
            // Locks input for 1.3 s, covering the card animation and the 0.3 s delay after it.
            LockUI(true, "Choose Role Anim", 1.3f);
            UI_ChooseRoles[mChooseRoleCurSelected].PlayAnim(() =>
            {
                leftItem.InitData(data);
                DelayRun(0.3f, () =>
                {
                    // After the animation the middle card is selected again, and after the last
                    // slot the highlight and scroll go back to the top; InitLeftRoles then
                    // refreshes the count so InitRight can switch to the skill phase.
                    mChooseRoleCurSelected = 1;
                    for (int i = 0; i < UI_ChooseRoles.Length; i++)
                        UI_ChooseRoles[i].Selecte(i == mChooseRoleCurSelected);

                    if (isLast)
                    {
                        mLeftCurSelected = 0;
                        UI_LeftScroll.ResetPosition();
                    }
                    InitLeftRoles();

                    InitRight();

                    // Cards are refreshed only while the role phase remains.
                    if (UI_ChooseRole.activeSelf)
                    {
                        for (int i = 0; i < UI_ChooseRoles.Length; i++)
                            UI_ChooseRoles[i].Refresh();
                    }
                });
            }, topos);
        });

    }



    void InitChooseSkill()
    {
        UI_ChooseRole.SetActive(false);
        UI_ChooseSkill.SetActive(true);
        // Left selection restarts at 0; OnShow then calls SmartSelecteLeftRole, which can move it
        // to the first role without a skill.
        mLeftCurSelected = 0;
        SetTitle(false);
        InitChooseAllSkill();
    }

    void InitChooseAllSkill()
    {
        // Skills already held by roles; their grid items get the Disabled overlay.
        HashSet<string> otherSkills = new HashSet<string>();
        for (int i = 0; i < mModel.CurFightRoles.Length; i++)
            if (mModel.CurFightRoles != null)
                otherSkills.Add(mModel.CurFightRoles[i].Skill);

        // The grid is rebuilt from scratch on each call, one item per SummitSkillCfg entry.
        GameUtils.TransfClearChilds(UI_ChooseSkillScroll.transform);
        foreach (var item in Config.getConfig<SummitSkillCfg>().Values)
        {
            SummitSkillCfg conf = (SummitSkillCfg)item;
            Transform tr = Utils.addChild(UI_ChooseSkillItem, UI_ChooseSkillScroll.transform).transform;
            tr.gameObject.SetActive(true);
            find<FUITexture>(tr, "SkillIcon").load(conf.Icon);
            find<Transform>(tr, "Selected").localScale = mChooseSkillCurSelected == conf.id ?
                Vector3.one : Vector3.zero;
            find(tr, "Disabled").SetActive(otherSkills.Contains(conf.id));
            // The item and its icon are renamed to the skill id so handlers and path lookups can
            // identify the skill by GameObject name.
            find(tr, "SkillIcon").name = tr.name = conf.id;
            UIEventListener.Get(tr.gameObject).onClick = OnClickSkillItem;
            UIEventListener.Get(tr.gameObject).onDrag = OnDragSkillItem;
            UIEventListener.Get(tr.gameObject).onDragEnd = OnDragEndSkillItem;
        }

        UI_ChooseSkillScroll.Reposition();
        UpdateSkillInfo();
    }

    void UpdateSkillInfo()
    {
        // Level defaults to 1 when absent from SkillLvDic; the shown value is PropValue times
        // level rounded to 5 digits, e.g. 0.02 at Lv.3 gives 0.06.
        SummitSkillCfg conf = GameConfig.get<SummitSkillCfg>(mChooseSkillCurSelected);
        int lv;
        if (!mModel.SkillLvDic.TryGetValue(conf.id, out lv))
            lv = 1;
        UI_ChooseSkillName.text = conf.Name + "  Lv." + lv;
        UI_ChooseSkillProp.text = string.Format(conf.PropLabel, FMath.Round(conf.PropValue * lv, 5));
        UI_ChooseSkillIcon.load(conf.Icon);
        CheckSkillBtnLabel();
    }

    void OnDragSkillItem(GameObject go, Vector2 delta)
    {
        mIsDragSkill = true;
        // Scales the screen-pixel delta to a 1280-wide reference, e.g. a 30 px move at 1920 width
        // becomes 20.
        delta *= (1280f / Screen.width);
        // Only the first child moves, so the item keeps its grid place; drag end puts the child
        // back at zero.
        go.transform.GetChild(0).localPosition += new Vector3(delta.x, delta.y, 0);
    }

    void OnDragEndSkillItem(GameObject go)
    {
        mIsDragSkill = false;
        go.transform.GetChild(0).localPosition = Vector3.zero;
    }

    void OnClickSkillItem(GameObject go)
    {
        // Finds the previously selected item by its id-name under the grid and clears its mark
        // before marking the new one.
        Transform tr = find<Transform>("ChooseSkill/Skills/Scroll/" + mChooseSkillCurSelected);
        find<Transform>(tr, "Selected").localScale = Vector3.zero;
        mChooseSkillCurSelected = go.name;
        find<Transform>(go, "Selected").localScale = Vector3.one;
        UpdateSkillInfo();
    }

    void OnClickChooseSkillUse(GameObject go)
    {
        // In the callback, picking the role's current skill unequips it; otherwise the skill is
        // taken from any other role that holds it, so each skill sits on at most one role, and a
        // button click moves the highlight to the next role.
        SummitPVPNet.Inst.ChooseFightRoleSkill(mModel.CurFightRoles[mLeftCurSelected].Sid, mChooseSkillCurSelected, () =>
        {
            if (mModel.CurFightRoles[mLeftCurSelected].Skill == mChooseSkillCurSelected)
                mModel.CurFightRoles[mLeftCurSelected].Skill = "";
            else
            {
                for (int i = 0; i < mModel.CurFightRoles.Length; i++)
                {
                    if (mModel.CurFightRoles[i].Skill == mChooseSkillCurSelected)
                    {
                        mModel.CurFightRoles[i].Skill = "";
                        break;
                    }
                }

                mModel.CurFightRoles[mLeftCurSelected].Skill = mChooseSkillCurSelected;
                if (go != null && mLeftCurSelected < mModel.CurFightRoles.Length - 1)
                    mLeftCurSelected++;

                //保证每次更新一下选择
                foreach (var item in Config.getConfig<SummitSkillCfg>().Values)
                {
                    SummitSkillCfg conf = (SummitSkillCfg)item;
                    // Moves the selection to the next skill in config order by tagging the match
                    // with 'a' and taking the next id; e.g. ids 101, 102, 103 with 102 selected
                    // gives 103, while the last id stays selected. With a button click, the smart
                    // selection that follows can override it.
                    if (mChooseSkillCurSelected[0] == 'a')
                    {
                        mChooseSkillCurSelected = "a" + conf.id;
                        break;
                    }
                    else if (mChooseSkillCurSelected == conf.id)
                        mChooseSkillCurSelected = "a" + mChooseSkillCurSelected;
                }
                mChooseSkillCurSelected = mChooseSkillCurSelected.Substring(1);


                if (go != null)
                {
                    SmartSelecteLeftRole();
                    SmartSelecteSkill();
                }
            }
            // Both branches rebuild the skill grid and left list to show the new assignment.
            InitChooseAllSkill();
            InitLeftRoles();
        });
    }

    void OnClickChooseSkillLvUp(GameObject go)
    {
        // Opens the skill upgrade view for the selected skill and refreshes the skill info when
        // that view closes, so the new level shows.
        GetWidgets<SummitSkillUpView>("SummitPVPNet/SkillUpView", (v) =>
        {
            v.SetData(mChooseSkillCurSelected);
            AddEventListenerTarget(v, eEventName.ViewClose, (args) => UpdateSkillInfo(), true, false);
        }, transform, true);
    }

    void CheckSkillBtnLabel()
    {
        // Unload label when the selected skill is the role's own, change label when the role has
        // another skill set and a skill is selected, equip label otherwise; IsNullOrEmptyEx("0")
        // decides whether a skill is set.
        if (mModel.CurFightRoles[mLeftCurSelected].Skill == mChooseSkillCurSelected)
            UI_ChooseSkillUse.UI_Label.text = Lang.get("HeroGuard_UnLoad");
        else if (!mModel.CurFightRoles[mLeftCurSelected].Skill.IsNullOrEmptyEx("0")
            && !mChooseSkillCurSelected.IsNullOrEmptyEx("0"))
            UI_ChooseSkillUse.UI_Label.text = Lang.get("changeHeadIcon");
        else
            UI_ChooseSkillUse.UI_Label.text = Lang.get("equip");
    }

    /** 智能 寻找 合适的技能设置 */
    public void SmartSelecteSkill()
    {
        // Uses the role's own skill if set, otherwise the first grid item whose name no role
        // holds, in the order of the current grid children; FirstId stays if every skill is taken.
        if (UI_ChooseRole.activeSelf)
            return;

        mChooseSkillCurSelected = mModel.CurFightRoles[mLeftCurSelected].Skill;
        if (mChooseSkillCurSelected.IsNullOrEmptyEx("0"))
        {
            HashSet<string> otherSkills = new HashSet<string>();
            for (int i = 0; i < mModel.CurFightRoles.Length; i++)
                if (mModel.CurFightRoles != null)
                    otherSkills.Add(mModel.CurFightRoles[i].Skill);

            mChooseSkillCurSelected = Config.getHeadInfo<SummitSkillCfg>().FirstId;
            int count = UI_ChooseSkillScroll.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform tr = UI_ChooseSkillScroll.GetChild(i);
                if (!otherSkills.Contains(tr.name))
                {
                    mChooseSkillCurSelected = tr.name;
                    break;
                }
            }
        }

        InitChooseAllSkill();
        LeftScrollToCur();

    }

    /** 智能 寻找 合适的角色 */
    public void SmartSelecteLeftRole()
    {
        // Picks the first slot that is null or has no skill; if every slot has one, the selection
        // is kept.
        if (UI_ChooseRole.activeSelf)
            return;

        for (int i = 0; i < mModel.CurFightRoles.Length; i++)
        {
            if (mModel.CurFightRoles[i] == null ||
                mModel.CurFightRoles[i].Skill.IsNullOrEmptyEx("0"))
            {
                mLeftCurSelected = i;
                break;
            }
        }
        InitLeftRoles();
    }

    public void LeftScrollToCur()
    {
        // Rows 0 to 3 do not scroll; otherwise the distance is (index - 3) * cellHeight +
        // clipOffset.y, e.g. index 5, cellHeight 100, clipOffset.y -50 gives 150.
        if (mLeftCurSelected < 4)
            return;

        float dis = (mLeftCurSelected - 3) * UI_LeftScrollGrid.cellHeight + UI_LeftScroll.panel.clipOffset.y;

        // Stops any scroll still running so only one animation moves the list.
        StopAllCoroutines();

        StartCoroutine(LeftScrollAnim(0.5f, dis));


    }


    /** 列表滚动 */
    IEnumerator LeftScrollAnim(float time, float dis)
    {
        // Moves dis * deltaTime / time each frame for 0.5 s, so the total is close to dis but
        // depends on frame timing.
        float beginTime = Time.time;
        while (Time.time - beginTime < time)
        {
            UI_LeftScroll.MoveRelative(new Vector3(0, dis * Time.deltaTime / time, 0));
            yield return 1;
        }
    }


    public void SetTitle(bool isRole)
    {
        // Chooses sprite ChooseFightRole_Role or ChooseFightRole_Skill.
        UI_Title.spriteName = "ChooseFightRole_" + (isRole ? "Role" : "Skill");
    }

    /// <summary>
    /// Editor menu action that chains ChooseFightRole requests with card 0, each sent from the
    /// previous callback, from mLeftCurSelected until i reaches the slot count; the model and UI
    /// are not updated by these callbacks here.
    /// </summary>
    [ContextMenu("QuickChooseRoles")]
    public void QuickChooseRoles()
    {
        CallBack<int> call = null;
        call = (i) =>
        {
            if (i < mModel.CurFightRoles.Length)
                SummitPVPNet.Inst.ChooseFightRole(0, () => call(i + 1));
        };
        call(mLeftCurSelected);
    }

}
