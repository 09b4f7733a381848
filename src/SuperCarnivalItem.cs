/*
 * Renders and drives one task row of the carnival activity list. The owning view calls UpdateTask
 * with a task's data and an async handle. The row then fills its labels, shows or hides its
 * buttons, and rebuilds its reward icons, finishing the handle once every icon has loaded. The
 * button either redirects the player to the screen where the task is done or claims the reward
 * through the network. A global update event makes every live row recheck its state and redraw,
 * without rebuilding its icons.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SuperCarnivalItem : BaseViewWidgets
{
    Transform mTrans;

    FUILabel mTitleLab;

    FUILabel mNumLab;

    FUILabel mBtnLab;

    FUIButton mBtn;

    /// <summary>
    /// Marker object shown only once the task is claimed. SetButtonState toggles it against the
    /// button.
    /// </summary>
    GameObject mGet;

    /// <summary>
    /// Template object in the prefab. It is never shown itself; TaskAwardItemShow clones it between
    /// the cost icons and the reward icons of an exchange task.
    /// </summary>
    GameObject mToPre;

    /// <summary>
    /// Parent of the reward icons. It is emptied on every UpdateTask before new icons are added.
    /// </summary>
    UITable mTable;

    /// <summary>
    /// Written only by SetLabel, and it decides the button caption. The click handler reads
    /// mData.state instead of this flag.
    /// </summary>
    bool mCan;

    /// <summary>
    /// Current task. SetLabel and SetButtonState need it before they run, and OnGet and CheckState
    /// write its state field.
    /// </summary>
    SCTaskData mData;

    /// <summary>
    /// Owning view. It supplies the "Item" icon template through ViewInfo.TransfDic and receives
    /// the grid refresh after a claim.
    /// </summary>
    SuperCarnivalView mRoot;

    SuperCarnivalModel mModel;


    /// <summary>
    /// Looks up child objects by fixed paths, so "toPre", "getted", "count", "num", "get",
    /// "get/Label" and "src" must exist under this row.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mTrans = transform;

        mToPre = mTrans.Find("toPre").gameObject;
        mGet = mTrans.Find("getted").gameObject;

        mTitleLab = find<FUILabel>(mTrans, "count");
        mNumLab = find<FUILabel>(mTrans, "num");
        mBtnLab = find<FUILabel>(mTrans, "get/Label");

        mBtn = find<FUIButton>(mTrans, "get");

        mTable = find<UITable>(mTrans, "src");

        mRoot = BaseView.getView<SuperCarnivalView>();

        mModel = SuperCarnivalModel.inst;

        // Every row subscribes, so one SuperCarnivalUpdateTask event refreshes all rows. The
        // matching remove in OnDestroy keeps destroyed rows from being called.
        GlobalEvent.add(eEventName.SuperCarnivalUpdateTask, onUpdateTask);
    }

    protected override void Start()
    {
        base.Start();

        // Wired in Start rather than Awake. A click before Start has run therefore does nothing
        // through this callback.
        mBtn.OnClickCallback = OnCLickEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Must mirror the add in Awake with the same delegate, or the global event keeps a
        // reference to a dead row.
        GlobalEvent.remove(eEventName.SuperCarnivalUpdateTask, onUpdateTask);
    }

    /// <summary>
    /// The caller's handle is finished through a local combiner. That combiner completes once the
    /// icon-loading handle from TaskAwardItemShow finishes, which in turn waits on one handle per
    /// icon.
    /// </summary>
    public void UpdateTask(SCTaskData data, AsyncCombiner.AsyncHandle handle)
    {
        mData = data;

        // Renames the GameObject to the task id, so each row in the hierarchy is named after its
        // task.
        this.name = mData.id;

        AsyncCombiner combiner = new AsyncCombiner();

        combiner.AddCompletionCall(handle.Finish);

        // SetLabel must run before SetButtonState. SetLabel may activate the count label, and
        // SetButtonState then hides it again for claimed tasks.
        SetLabel();

        SetButtonState();

        // Rows can be reused for another task, so old icons are removed first. Without this, the
        // icons from earlier tasks would pile up in the table.
        Utils.clearChild(mTable.transform);

        TaskAwardItemShow(mTable, combiner.CreateAsyncHandle());

        // The handle is created before the refresh, the same create-then-refresh order that
        // TaskAwardItemShow follows for its icons.
        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 消耗
    /// </summary>
    void ConsumeItem(string[][] consumes)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            string[] param = consumes[i];

            // 物品
            switch (Utils.StrToInt(param[(int)Def.PROPERTY_AWARD.KEY]))
            {
                case (int)Def.GoodsResType.money:
                    {
                        // 金币
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, param[(int)Def.PROPERTY_AWARD.NUM].ToInt());
                    }

                    break;

                case (int)Def.GoodsResType.rmb:
                    {
                        // 钻石
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, param[(int)Def.PROPERTY_AWARD.NUM].ToInt());
                    }

                    break;

                case (int)Def.GoodsResType.item:
                    {
                        // 物品
                        BagModel.inst.RemoveItem(param[(int)Def.PROPERTY_AWARD.NUM - 1], param[(int)Def.PROPERTY_AWARD.NUM].ToInt());
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// 检测任务状态
    /// </summary>
    void CheckState()
    {
        mData.state = mModel.CheckTaskState(mData);
    }

    /// <summary>
    /// 按钮状态显示
    /// </summary>
    void SetButtonState()
    {
        switch (mData.state)
        {
            case SuperCarnivalModel.STATE_DO:
                {
                    mGet.SetActive(false);

                    mBtn.gameObject.SetActive(true);
                }

                break;

            case SuperCarnivalModel.STATE_CAN_GET:
                {
                    mGet.SetActive(false);

                    mBtn.gameObject.SetActive(true);
                }

                break;

            case SuperCarnivalModel.STATE_GETTED:
                {
                    mGet.SetActive(true);

                    mBtn.gameObject.SetActive(false);

                    // Hides the progress count for claimed tasks, overriding whatever SetLabel
                    // turned on.
                    mNumLab.gameObject.SetActive(false);
                }

                break;
        }
    }

    /// <summary>
    /// 更新任务内容
    /// </summary>
    void SetLabel()
    {
        // Default readiness from the stored state, used only when smallType matches no case below.
        mCan = mData.state == SuperCarnivalModel.STATE_CAN_GET;

        mTitleLab.text = string.Format("[5c3718]{0}[-]", mData.baseData.desc);

        // smallType is held as a string and converted to an int before matching
        // eSupercarnivalTaskType.
        switch (Utils.StrToInt(mData.baseData.smallType))
        {
            // 累计登录
            case (int)eSupercarnivalTaskType.turntable_practice:
            case (int)eSupercarnivalTaskType.task_activity:
            case (int)eSupercarnivalTaskType.hero_training:
            case (int)eSupercarnivalTaskType.skill_upgrade:
            case (int)eSupercarnivalTaskType.superpower_training:
            case (int)eSupercarnivalTaskType.hero_stages_upgrade:
            case (int)eSupercarnivalTaskType.equipment_improvement:
            case (int)eSupercarnivalTaskType.godsoul_train:
            case (int)eSupercarnivalTaskType.zodiac_strengthen:
            case (int)eSupercarnivalTaskType.zodiac_stage_upgrade:
            case (int)eSupercarnivalTaskType.stargazing_stage_upgrade:
            case (int)eSupercarnivalTaskType.fetters_train:
            case (int)eSupercarnivalTaskType.aerogram_train:
            case (int)eSupercarnivalTaskType.zodiac_light:
            case (int)eSupercarnivalTaskType.godsoul_light:
            case (int)eSupercarnivalTaskType.personalTraining:
            case (int)eSupercarnivalTaskType.fetters_light:
                {
                    mNumLab.gameObject.SetActive(true);

                    // Progress is num out of needNum[0]. For num = 3 and needNum[0] = 5, mCan is
                    // false: the label reads "3/5" with the 3 in its own color tag, and the
                    // caption becomes "go". For num = 5, mCan is true and the whole label uses one
                    // color.
                    mCan = mData.num >= mData.baseData.needNum[0];

                    if (mCan)
                    {
                        mNumLab.text = string.Format("[5c3718]{0}/{1}[-]", mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mNumLab.text = string.Format("[92311B]{0}[-][5c3718]/{1}[-]", mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 通关某章节
            case (int)eSupercarnivalTaskType.level_pass:
                {
                    // needNum[0] holds a level id, passed to the level model as a string.
                    mCan = LevelModel.inst.CheckLevelPass(mData.baseData.needNum[0].ToString());

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }

                    LevelConfig config = Config.get<LevelConfig>(mData.baseData.needNum[0].ToString());
                }
                break;

            // 多少角色等级达到
            case (int)eSupercarnivalTaskType.personalGrade:
                {
                    // Compares the player level directly with needNum[0], so no progress count is
                    // shown.
                    mCan = UserInfoModel.inst.Lv >= mData.baseData.needNum[0];

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 多少角色达到xx等级
            case (int)eSupercarnivalTaskType.heroes_level_upgrade:
                {
                    // Two-part rule: needNum[0] and needNum[1] are both handed to the hero model,
                    // which decides readiness. The same pattern is used by the other two-argument
                    // checks below.
                    mCan = HeroRoleModel.inst.CheckHasEnughRoleByLevel(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 多少角色完成神座天诀
            case (int)eSupercarnivalTaskType.star_sitting:
                {
                    mCan = MicrocosmModel.inst.CheckHeroIllumeCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 外装激活
            case (int)eSupercarnivalTaskType.exterior_load:
                {
                    mCan = ClothModel.Inst.GetActiveCount() >= mData.baseData.needNum[0];

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 多少角色达到X转
            case (int)eSupercarnivalTaskType.heroes_stage_upgrade:
                {
                    mCan = HeroRoleModel.inst.CheckHeroStageCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            case (int)eSupercarnivalTaskType.monster_kill:
                {
                    // This type counts as ready once num reaches needNum[0], the same direction as
                    // the counting tasks.
                    mCan = mData.num >= mData.baseData.needNum[0];

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            case (int)eSupercarnivalTaskType.skill_train:
            case (int)eSupercarnivalTaskType.hero_up_star:
            case (int)eSupercarnivalTaskType.stargazing_upgrade:
                {
                    mCan = mData.num >= mData.baseData.needNum[0];

                    mNumLab.gameObject.SetActive(true);

                    if (mCan)
                    {
                        mNumLab.text = string.Format("[5c3718]{0}/{1}[-]", mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mNumLab.text = string.Format("[92311B]{0}[-][5c3718]/{1}[-]", mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            case (int)eSupercarnivalTaskType.exchange:
                {
                    mNumLab.gameObject.SetActive(false);

                    // Exchange counts the other way: the row stays available while num is below
                    // needNum[0]. For needNum[0] = 5 and num = 2, mCan is true and the text reads
                    // "3/5", the remaining uses out of the limit.
                    mCan = mData.num < mData.baseData.needNum[0];

                    if (mCan)
                    {
                        // The text is built even though the count label is hidden, because the
                        // title line below reuses mNumLab.text.
                        mNumLab.text = string.Format("[5c3718]{0}/{1}[-]", mData.baseData.needNum[0] - mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("tips_exchange");
                    }
                    else
                    {
                        mNumLab.text = string.Format("[92311B]{0}[-][5c3718]/{1}[-]", mData.baseData.needNum[0] - mData.num, mData.baseData.needNum[0]);

                        mBtnLab.text = Lang.get("go");
                    }

                    // Replaces the description title with a localized prefix, the remaining-count
                    // text and a closing bracket.
                    mTitleLab.text = Lang.get("ScriptLang_74") + mNumLab.text + "[5c3718]）[-]";
                }

                break;

            // 神座天诀提升一次
            case (int)eSupercarnivalTaskType.star_sitting_upgrade:
                {
                    mCan = MicrocosmModel.inst.CheckHeroFeelUpstageCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 单件外装达到神饰品质
            case (int)eSupercarnivalTaskType.single_exterior_sushen_quality:
                {
                    mCan = ClothModel.Inst.CheckClothPieceQualityCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 单件外装达到星星数
            case (int)eSupercarnivalTaskType.single_exterior_star:
                {
                    mCan = ClothModel.Inst.CheckClothStarCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // [01ff00]XX[-][5c3718]角色等到达[-][ff0000]X转[-]
            case (int)eSupercarnivalTaskType.hero_level_stage:
                {

                    mCan = HeroRoleModel.inst.CheckRoleIsUpToLvByRoleSid(mData.baseData.needNum[0].ToString(), mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;

            // 多少角色达到X星
            case (int)eSupercarnivalTaskType.hero_star:
                {
                    mCan = HeroRoleModel.inst.CheckHeroStarCount(mData.baseData.needNum[0], mData.baseData.needNum[1]);

                    mNumLab.gameObject.SetActive(false);

                    if (mCan)
                    {
                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;
            // 关卡累计挑战
            // 精英累积挑战
            case (int)eSupercarnivalTaskType.level_total_challenge:
            case (int)eSupercarnivalTaskType.elite_total_challenge:
                {
                    mNumLab.gameObject.SetActive(true);

                    // Challenge totals use needNum[1] as the target instead of needNum[0]. With
                    // needNum[1] = 10 and num = 4, the label shows "4/10" and the caption is "go".
                    mCan = mData.num >= mData.baseData.needNum[1];

                    if (mCan)
                    {
                        mNumLab.text = string.Format("[5c3718]{0}/{1}[-]", mData.num, mData.baseData.needNum[1]);

                        mBtnLab.text = Lang.get("get");
                    }
                    else
                    {
                        mNumLab.text = string.Format("[92311B]{0}[-][5c3718]/{1}[-]", mData.num, mData.baseData.needNum[1]);

                        mBtnLab.text = Lang.get("go");
                    }
                }

                break;
        }
    }

    /// <summary>
    /// 实例化物品到物品列表内
    /// </summary>
    /// <param name="table"></param>
    /// <param name="handle"></param>
    void TaskAwardItemShow(UITable table, AsyncCombiner.AsyncHandle handle)
    {
        // Same combiner pattern as UpdateTask: each icon gets its own handle, and the caller's
        // handle finishes after all icons report loaded.
        AsyncCombiner combiner = new AsyncCombiner();

        combiner.AddCompletionCall(handle.Finish);

        // Exchange rows show cost icons with an owned/needed label, then the arrow, then the
        // rewards. Other rows show rewards only.
        bool isDH = Utils.StrToInt(mData.baseData.smallType).Equals((int)eSupercarnivalTaskType.exchange);

        if (isDH)
        {
            // 兑换
            for (int i = 0; i < mData.baseData.consume.Length; i++)
            {
                // 初始化物品

                InitCommontItem(mData.baseData.consume[i], table, isDH, combiner.CreateAsyncHandle());
            }

            // Cloned after the cost icons and before the rewards, so the table places it between
            // the two groups.
            GameObject toPre = NGUITools.AddChild(table.gameObject, mToPre);

            toPre.SetActive(true);

            for (int i = 0; i < mData.baseData.awards.Length; i++)
            {
                // 初始化物品

                InitCommontItem(mData.baseData.awards[i], table, false, combiner.CreateAsyncHandle());
            }
        }
        else
        {
            for (int i = 0; i < mData.baseData.awards.Length; i++)
            {
                // 初始化物品

                InitCommontItem(mData.baseData.awards[i], table, isDH, combiner.CreateAsyncHandle());
            }
        }

        // Asks the UITable to lay out the new children again on its next update.
        table.repositionNow = true;

        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// 初始化一个物品格子
    /// </summary>
    /// <param name="awards"></param>
    /// <param name="table"></param>
    void InitCommontItem(string[] awards, UITable table, bool isDH, AsyncCombiner.AsyncHandle handle)
    {
        // Instantiates one icon from the root view's "Item" template under the table, then
        // computes its custom label text. Icon loading is asynchronous, and the handle finishes in
        // the load callback. The type field is parsed by Enum.Parse, so it must be a GoodsResType
        // name or number, or the call throws. Types outside the switch get an empty label.
        CommonItem ci = GetWidgets<CommonItem>(mRoot.ViewInfo.TransfDic["Item"], table.transform);

        string str = "";

        switch ((Def.GoodsResType)Enum.Parse(typeof(Def.GoodsResType), awards[(int)Def.PROPERTY_AWARD.KEY]))
        {
            // 金币
            case Def.GoodsResType.money:
                {
                    if (isDH)
                    {
                        // For costs, shows held/needed and wraps the held amount in a color tag
                        // when it is short. With Gold = 80 and a cost of 100, the label is
                        // "80/100" with the 80 tagged.
                        str = UserInfoModel.inst.Gold < awards[(int)Def.PROPERTY_AWARD.NUM].ToInt() ?
                            string.Format("[92311B]{0}[-]/{1}", UserInfoModel.inst.Gold, awards[2]) : string.Format("{0}/{1}", UserInfoModel.inst.Gold, awards[2]);
                    }
                    else
                    {
                        str = awards[(int)Def.PROPERTY_AWARD.NUM];
                    }
                }

                break;
            // 钻石
            case Def.GoodsResType.rmb:
                {
                    if (isDH)
                    {
                        str = UserInfoModel.inst.RMB < awards[(int)Def.PROPERTY_AWARD.NUM].ToInt() ?
                            string.Format("[92311B]{0}[-]/{1}", UserInfoModel.inst.RMB, awards[2]) : string.Format("{0}/{1}", UserInfoModel.inst.RMB, awards[2]);
                    }
                    else
                    {
                        str = awards[(int)Def.PROPERTY_AWARD.NUM];
                    }
                }

                break;

            // 物品
            case Def.GoodsResType.item:
                {
                    // For items, the sid comes from the slot before NUM. The bag lookup may return
                    // null, and the cost branch treats that as not enough.
                    ItemData data = BagModel.inst.GetItemBySid(awards[(int)Def.PROPERTY_AWARD.NUM - 1]);

                    if (isDH)
                    {
                        str = (data != null && data.count >= Utils.StrToInt(awards[(int)Def.PROPERTY_AWARD.NUM])) ?
                            string.Format("{0}/{1}", data.count, awards[2]) : string.Format("[92311B]{0}[-]/{1}", 0, awards[2]);
                    }
                    else
                    {
                        str = awards[(int)Def.PROPERTY_AWARD.NUM];
                    }
                }

                break;

            // These currencies always show their plain amount, even in the cost group.
            case Def.GoodsResType.coinArena:
            case Def.GoodsResType.coinAthena:
            case Def.GoodsResType.starSoul:
                {
                    str = awards[(int)Def.PROPERTY_AWARD.NUM];
                }
                break;
        }

        // 加载Icon
        ItemUtils.LoadAwardItem(ci, awards, new GeneralCommonInfo()
        {
            C_IsClick = true,

            C_Size = 0.85F,

            C_ShowTips = true,

            C_CustomLabel = str,
        },

        (GameObject g, CommonInfo info) =>
        {
            // Reports this icon as loaded, letting the combiner in TaskAwardItemShow move toward
            // completion.
            handle.Finish();
        });
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    void OnCLickEvent(GameObject go)
    {
        // Dispatches on the stored state, not on mCan. A task in progress redirects, and a
        // completed one claims.
        switch (mData.state)
        {
            // 进行中
            case SuperCarnivalModel.STATE_DO:
                {
                    OnGo();
                }

                break;

            // 已完成
            case SuperCarnivalModel.STATE_CAN_GET:
                {
                    OnGet();
                }

                break;

            // 已领取
            case SuperCarnivalModel.STATE_GETTED:

                // Claimed tasks do nothing. SetButtonState also hides the button in this state.
                break;
        }
    }

    /// <summary>
    /// 前往
    /// </summary>
    void OnGo()
    {
        // goTo[0] must be an eEventName name. It is both the event dispatched at the end and the
        // key for the pre-checks below. goTo[1], if present, becomes the event parameter.
        eEventName eName = (eEventName)Enum.Parse(typeof(eEventName), this.mData.baseData.goTo[0]);

        object param = null;

        // With a parameter, run per-screen gates first. Any failing gate shows a tip and returns
        // before anything is dispatched.
        if (mData.baseData.goTo.Length > 1)
        {
            // 关卡
            if (mData.baseData.goTo[0].Equals("LevelShow"))
            {
                // 精英关卡
                if (mData.baseData.goTo[1].Equals("JY"))
                {
                    // Only "JY" turns into a LevelStyle parameter. Any other second entry for
                    // LevelShow leaves param null.
                    param = (LevelStyle)Enum.Parse(typeof(LevelStyle), mData.baseData.goTo[1]);

                    string tip = string.Empty;

                    if (!LevelModel.inst.CheckJYChaper(out tip))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, tip);

                        return;
                    }
                }
            }
            else if (mData.baseData.goTo[0].Equals("LevelDescShow"))
            {
                // 关卡ID
                param = mData.baseData.goTo[1];

                // param is the level id string here, checked for being open before navigating.
                if (!LevelModel.inst.CheckLevelOpen(param as string))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,
                        Lang.get("tips_currentChapterNotOpen"),
                        Vector3.zero);

                    return;
                }
            }
            else if (mData.baseData.goTo[0].Equals("HeroBgShow"))
            {
                // 关闭关卡选择界面
                GlobalEvent.dispatch(eEventName.LevelClose);

                // param becomes a boxed int tab index. The checks below gate tabs 1, 2 and 3 on
                // their own feature-open flags.
                param = Utils.ObjToInt(mData.baseData.goTo[1]);

                // 技能界面
                if ((HeroRoleModel.HeroRoleIndex)param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1)
                {
                    FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SkillPage);

                    if (!data.Flag)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                        return;
                    }
                }

                // 外装界面
                if ((HeroRoleModel.HeroRoleIndex)param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
                {
                    FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothPage);

                    if (!data.Flag)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                        return;
                    }
                }

                // 神座
                if ((HeroRoleModel.HeroRoleIndex)param == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
                {
                    FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.MicrocosmoPage);

                    if (!data.Flag)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                        return;
                    }
                }
            }
        }
        else if (mData.baseData.goTo.Length != 0)
        {
            // 关卡
            if (!mData.baseData.goTo[0].Equals("LevelShow") && !mData.baseData.goTo[0].Equals("LevelDescShow")
                && !mData.baseData.goTo[0].Equals("GoldPointingShow"))
            {
                // Single-entry targets close the level screen first, except the three level and
                // gold targets. The boss fight view also closes the main UI and the user title.
                if (mData.baseData.goTo[0].Equals("BossFightViewShow"))
                {
                    GlobalEvent.dispatch(eEventName.MainUIClose);
                    GlobalEvent.dispatch(eEventName.UserTitleClose);
                }

                GlobalEvent.dispatch(eEventName.LevelClose);
            }
        }

        // PVE未开启
        bool pve = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PVE);

        // Level targets need PVE open. If it is closed, the whole dispatch block is skipped and
        // the click does nothing, with no tip shown.
        bool level = false;

        if (mData.baseData.goTo[0].Equals("LevelShow") || mData.baseData.goTo[0].Equals("LevelDescShow"))
        {
            level = true;
        }

        if ((level && pve) || (!level))
        {
            if (eName == eEventName.ArenaViewShow)
            {
                // 竞技场未开启
                bool arenaOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena);
                if (!arenaOpen)
                {
                    FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena);

                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    // Locks the UI while the arena view opens.
                    BaseView.LockUI("ActivityView -> Start", false, "", 2.0f);

                    // Common pattern: dispatch the target event with a SyncUiEvent, then call
                    // TryFinish. The completion call added to its combiner closes the carnival
                    // view once the target has finished.
                    SyncUiEvent evt = new SyncUiEvent(param);

                    evt.Combiner.AddCompletionCall(delegate()
                    {
                        GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                    });

                    GlobalEvent.dispatch(eName, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.HeroBgShow)
            {
                // 英雄界面
                if (!(param != null && ((HeroRoleModel.HeroRoleIndex)param) != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINENG_1
                && ((HeroRoleModel.HeroRoleIndex)param) != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2 &&
                ((HeroRoleModel.HeroRoleIndex)param) != HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3) ||
                ((HeroRoleModel.HeroRoleIndex)param) == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
                {
                    // Reached only when param is null, or equals tab 0, 1, 2 or 3. Tabs 1 to 3
                    // were already gated above. Any other index, such as 5, opens nothing.
                    SyncUiEvent evt = new SyncUiEvent(param);

                    evt.Combiner.AddCompletionCall(delegate()
                    {
                        GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                    });

                    GlobalEvent.dispatch(eName, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.GuardAthenaIn)
            {
                // 雅典娜
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);

                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    evt.Combiner.AddCompletionCall(delegate()
                    {
                        GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                    });

                    GlobalEvent.dispatch(eName, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.BuyPveShow || eName == eEventName.ReChargeShow)
            {
                // Purchase and recharge screens open over the carnival view without closing it.
                SyncUiEvent evt = new SyncUiEvent(param);

                GlobalEvent.dispatch(eName, evt);

                evt.TryFinish();
            }
            else if (eName == eEventName.BossFightViewShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.BossChallenge);
                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    evt.Combiner.AddCompletionCall(delegate()
                    {
                        GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                    });

                    GlobalEvent.dispatch(eName, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.LevelShow || eName == eEventName.LevelDescShow)
            {
                // Null param means LevelShow had no "JY" entry. It is opened through the same
                // deferred-close pattern as the other targets.
                if (param == null)
                {
                    // 万神战
                    SyncUiEvent evt = new SyncUiEvent(param);

                    evt.Combiner.AddCompletionCall(delegate()
                    {
                        GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                    });

                    GlobalEvent.dispatch(eName, evt);

                    evt.TryFinish();
                }
                else
                {
                    // Level targets with a parameter send a LevelShowInfo built from goTo[1] and
                    // param instead of a SyncUiEvent. The carnival view is closed at once, not
                    // after the target finishes.
                    GlobalEvent.dispatch(eName, new LevelShowInfo { style = (LevelStyle)Enum.Parse(typeof(LevelStyle), mData.baseData.goTo[1]), levelId = param.ToString() });

                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                }
            }
            else if (eName == eEventName.ArtifactShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Artifact);
                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    GlobalEvent.dispatch(eName, evt);

                    // In these branches the close is sent right after the target event, with the
                    // same evt as its argument, instead of through the combiner.
                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.ArenaMoreViewShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ArenaMore);

                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    GlobalEvent.dispatch(eName, evt);

                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.GalaxyBattleShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GalaxyBattle);

                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    // Clears this galaxy battle model flag before the galaxy battle view opens.
                    GalaxyBattleModel.inst.ChooseRoleBackOpenChooseFun = false;

                    SyncUiEvent evt = new SyncUiEvent(param);

                    GlobalEvent.dispatch(eName, evt);

                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.HonourWarShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);

                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    GlobalEvent.dispatch(eName, evt);

                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose, evt);

                    evt.TryFinish();
                }
            }
            else if (eName == eEventName.TrialShow)
            {
                FunOpenData data = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Trial);

                if (!data.Flag)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, data.TipStr, Vector3.zero);

                    return;
                }
                else
                {
                    SyncUiEvent evt = new SyncUiEvent(param);

                    GlobalEvent.dispatch(eName, evt);

                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose, evt);

                    evt.TryFinish();
                }
            }
            else
            {
                // Any other event uses the default pattern: open the target, then close the
                // carnival view when it finishes.
                SyncUiEvent evt = new SyncUiEvent(param);

                evt.Combiner.AddCompletionCall(delegate()
                {
                    GlobalEvent.dispatch(eEventName.SuperCarnivalClose);
                });

                GlobalEvent.dispatch(eName, evt);

                evt.TryFinish();
            }
        }
    }

    /// <summary>
    /// 领取
    /// </summary>
    void OnGet()
    {
        // 领取兑换
        if (Utils.StrToInt(mData.baseData.smallType).Equals((int)eSupercarnivalTaskType.exchange))
        {
            // Exchange claims first check the costs in the model. If they are not met, nothing is
            // sent and no tip is shown here.
            bool canGet = mModel.CheckNeedOk(mData.baseData.consume, true);

            if (canGet)
            {
                // The exchange result arrives in this callback. State, local costs and the view
                // are updated only after the server replies.
                GameNetBase.getNet<ActivitySevenDayNet>().GetExchange(mData.id, delegate(List<AwardData> list)
                {
                    mData.state = SuperCarnivalModel.STATE_GETTED;

                    // Costs are deducted locally only after the server accepts, and are never
                    // deducted for a plain claim.
                    ConsumeItem(mData.baseData.consume);

                    SuccessCallBack(list);

                    GlobalEvent.dispatch(eEventName.SuperCarnivalSuccess);
                });
            }
        }
        else
        {
            // Plain claims mark the task claimed and refresh the view in the reply callback.
            GameNetBase.getNet<ActivitySevenDayNet>().GetAward(mData.id, delegate(List<AwardData> list)
            {
                mData.state = SuperCarnivalModel.STATE_GETTED;

                SuccessCallBack(list);

                GlobalEvent.dispatch(eEventName.SuperCarnivalSuccess);
            });

            // Increments MaxSorce when the request is sent, not when the reply callback runs.
            SuperCarnivalModel.inst.MaxSorce++;
        }
    }

    /// <summary>
    /// 领取回调
    /// </summary>
    /// <param name="list"></param>
    void SuccessCallBack(List<AwardData> list)
    {
        // Refreshes the root's task grid first, then passes the awards from the server reply to
        // the root.
        mRoot.UpdateTaskGrid();

        mRoot.UpdateGetAdwards(list);
    }

    /// <summary>
    /// 领取成功
    /// </summary>
    /// <param name="args"></param>
    void onUpdateTask(params object[] args)
    {
        // Recomputes the state from the model, then redraws the text and buttons in the same order
        // as UpdateTask. Reward icons are left as they are.
        CheckState();

        SetLabel();

        SetButtonState();
    }
}
