/*
 * Drives a screen that lists mark configurations in a horizontal strip, shows the chosen mark in a
 * display area, and fills a side box. The box is either a locked panel (unlock conditions, unlock
 * materials, an activate button) or an unlocked panel (property bars, pending changes, grade and
 * count selectors, and buttons that send requests through CoatOfArmsNet). Awake finds the widgets,
 * and Start wires help and close, then calls InitView and InitClick in that order. SwitchMark sets
 * mCurMarkIndex before drawing, and most handlers then read MarkConfigsList[mCurMarkIndex] with
 * the shared mCurLV and mCurNum. Server callbacks redraw afterwards, and OnClose pushes property
 * updates to every role when the model reports a change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 印记界面
/// </summary>
public class CoatOfArmsView : BaseView {
    /// <summary>
    /// 锁定界面消失/开锁界面显示的动画时长
    /// </summary>
    private float tweenTime = 0.5f;

    /// <summary>
    /// Singleton model cached in Awake; every lock state, property, fight and cost query in this
    /// view goes through it.
    /// </summary>
    private CoatOfArmsModel Model;

    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;

    /// <summary>
    /// Marks in the order Model.configs yields its values. A list index is also a strip grid child
    /// index and the numeric name given to that strip item, so this order must match the grid built
    /// from Model.configs.Count.
    /// </summary>
    private List<CoatOfArmsConfig> MarkConfigsList;
    /// <summary>
    /// Current properties of the shown unlocked mark in display order; entry i matches child i of
    /// mPropsGrid, which ShowPropsEffect relies on.
    /// </summary>
    private List<CoatProperty> showProperList;
    /// <summary>
    /// Pending property changes of the shown mark keyed by property key; filled together with
    /// showProperList in ShowUnLockBox and read again by ShowPropsEffect after a confirm.
    /// </summary>
    private Dictionary<string, CoatProperty> waitAddDic;

    #region 印记基本信息栏

    /// <summary>
    /// Opening effect that OpenMarkEffect restarts on activation and hides again after a delay.
    /// </summary>
    private Transform markOpenEffect;
    /// <summary>
    /// Idle effect on the display area, switched on by RefreshMarkShow only while the shown mark is
    /// open.
    /// </summary>
    private Transform markEffect;

    //资源
    private Transform mPropTransform;
    private Transform mConditionItemTransform;
    private Transform mMarkItemTransform;

    //部件  Texture
    private FUITexture mMarkNameTexture;

    //部件 Label
    private FUILabel mFightLabel;

    //部件 图片
    private FUITexture mMarkFuiTexture;

    //部件UITexture
    private FUITexture mMarkBgFuiTexture;

    //部件UISprite
    private UISprite mMarkLockSprite;

    #endregion

    #region 印记选择栏

    /// <summary>
    /// Template cloned for each strip item; found by full path, it is the same object as
    /// mMarkItemTransform.
    /// </summary>
    private Transform mMarkItemTran;

    #endregion

    private Transform mMarkChooseTran;
    private UIPanel mArmsPanel;
    private FUIButton mLefetBtn;
    private FUIButton mRightBtn;
    private UIScrollView mMarksScrollView;
    private UIGrid mMarksGrid;

    //锁住界面

    private Transform mLockTransform;
    /// <summary>
    /// Alpha tween on the locked panel root, played by CloseLockEffect to fade that panel out.
    /// </summary>
    private TweenAlpha mLockHideTween;
    private FUIButton mActiveBtn;
    private UIScrollView mConditionsScrollView;
    private UIGrid mConditionsGrid;
    private UIScrollView mConsumeScrollView;
    private UITable mConsumeTable;

    //开锁界面

    private Transform mUnLockTransform;
    /// <summary>
    /// Alpha tween on the unlocked panel root, played by OpenUnLockEffect to fade that panel in.
    /// </summary>
    private TweenAlpha mUnLockShowTween;
    private Transform mConsumeTran;
    private FUITexture mProp1Tex;
    private FUITexture mProp2Tex;
    private FUILabel mProp1Label;
    private FUILabel mProp2Label;
    private FUILabel mMarkTimeLabel;
    /// <summary>
    /// Count step buttons: the R button moves the count up through 1, 5, 10 and the L button moves
    /// it back down.
    /// </summary>
    private FUIButton mChooseTimesRBtn;
    private FUIButton mChooseTimesLBtn;
    /// <summary>
    /// Grade toggles 1 to 3; each click calls SwitchMarkConsume with its grade and the unchanged
    /// current count.
    /// </summary>
    private UIToggle mToggle1;
    private UIToggle mToggle2;
    private UIToggle mToggle3;
    private FUIButton mOkBtn;
    private FUIButton mCancelBtn;
    private FUIButton mMarkBtn;
    private UIScrollView mPropsScrollView;
    private UIGrid mPropsGrid;

    /// <summary>
    /// Chosen grade, 1 to 3. It picks primMater, interMater or advanceMater in RefreshConsume, in
    /// the prop click handler and in the add-on request, where grade 3 adds a balance check.
    /// </summary>
    public int mCurLV;
    private int curNum;
    /// <summary>
    /// Chosen count, kept at 1, 5 or 10 by the step buttons; the add-on request maps it to type 1,
    /// 2 or 3.
    /// </summary>
    public int mCurNum;
    /// <summary>
    /// Set by SwitchMark only when the mark is accepted; every handler indexes MarkConfigsList with
    /// it.
    /// </summary>
    private int mCurMarkIndex;//当前选择的印记index

    /// <summary>
    /// Only finds and caches widgets; nothing is drawn here. MarkConfigsList must exist before
    /// Start, because InitView indexes it and InitMarksChoose reads it for each grid item.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        Model = CoatOfArmsModel.Inst;

        // ToList copies the values once, so entries added to the dictionary later do not appear in
        // this list.
        MarkConfigsList = Model.configs.Values.ToList();
        var template = transform.Find("Template");
        mPropTransform = template.Find("PropItem");
        mConditionItemTransform = template.Find("ConditionItem");
        mMarkItemTransform = template.Find("MarkItem");

        var container = transform.Find("Container");
        var user = container.Find("UserTitle");
        // Header widget set to show three resource types: rmb, money and Spar.
        var userTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], user);
        userTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.Spar);

        //规则  返回
        mHelpBtn = find<FUIButton>(container, "Help");
        mCloseBtn = find<FUIButton>(container, "Back");

        //印记信息展示 mShowMark
        var mShowMark = container.Find("ShowMark");
        mMarkNameTexture = find<FUITexture>(mShowMark, "Name");
        mFightLabel = find<FUILabel>(mShowMark, "Fight/Label");
        mMarkFuiTexture = find<FUITexture>(mShowMark, "Bg/Texture");
        mMarkBgFuiTexture = find<FUITexture>(mShowMark, "Bg");
        mMarkLockSprite = find<UISprite>(mShowMark, "Bg/Texture/lock");

        //印记选择栏
        mMarkChooseTran = container.Find("Marks/ArmsPanel");
        mArmsPanel = find<UIPanel>(container, "Marks/ArmsPanel");
        mMarkItemTran = transform.Find("Template/MarkItem");
        mLefetBtn = find<FUIButton>(mMarkChooseTran, "LBtn");
        mRightBtn = find<FUIButton>(mMarkChooseTran, "RBtn");
        mMarksScrollView = find<UIScrollView>(mMarkChooseTran, "Scroll");
        mMarksGrid = find<UIGrid>(mMarkChooseTran, "Scroll/Grid");

        //开锁界面  右侧/开锁信息显示栏  Box
        var mBox = container.Find("Box");

        mUnLockTransform = mBox.Find("UnLock");
        // The tween sits on the panel root, so the fade covers the whole unlocked panel.
        mUnLockShowTween = mUnLockTransform.GetComponent<TweenAlpha>();
        mConsumeTran = mUnLockTransform.Find("Consume");
        mProp1Tex = find<FUITexture>(mConsumeTran, "1");
        mProp2Tex = find<FUITexture>(mConsumeTran, "2");
        mProp1Label = find<FUILabel>(mProp1Tex.transform, "Label");
        mProp2Label = find<FUILabel>(mProp2Tex.transform, "Label");
        mMarkTimeLabel = find<FUILabel>(mUnLockTransform, "Times/Bg/n");
        mChooseTimesRBtn = find<FUIButton>(mUnLockTransform, "Times/btn");
        mChooseTimesLBtn = find<FUIButton>(mUnLockTransform, "Times/btn2");
        mToggle1 = find<UIToggle>(mUnLockTransform, "Grade/1");
        mToggle2 = find<UIToggle>(mUnLockTransform, "Grade/2");
        mToggle3 = find<UIToggle>(mUnLockTransform, "Grade/3");
        mOkBtn = find<FUIButton>(mUnLockTransform, "Btns/ok");
        mCancelBtn = find<FUIButton>(mUnLockTransform, "Btns/cancel");
        mMarkBtn = find<FUIButton>(mUnLockTransform, "Btns/MarkBtn");
        mPropsScrollView = find<UIScrollView>(mUnLockTransform, "ScollView");
        mPropsGrid = find<UIGrid>(mUnLockTransform, "ScollView/Grid");
        //锁住界面
        mLockTransform = mBox.Find("Lock");
        mLockHideTween = mLockTransform.GetComponent<TweenAlpha>();
        mConditionsScrollView = find<UIScrollView>(mLockTransform, "ScollView");
        mConditionsGrid = find<UIGrid>(mLockTransform, "ScollView/Grid");
        mActiveBtn = find<FUIButton>(mLockTransform, "active");
        mConsumeScrollView = find<UIScrollView>(mLockTransform, "Consume");
        // Table that SetBoxLock clears and refills with one item per unlock material.
        mConsumeTable = find<UITable>(mLockTransform, "Consume/Table");

        //特效层
        markOpenEffect = mShowMark.Find("Bg/EffectOpenMark");
        markEffect = mShowMark.Find("Bg/EffectUpMark");
    }

    /// <summary>
    /// Runs after Awake, so every widget field is set before InitView draws and InitClick attaches
    /// handlers.
    /// </summary>
    protected override void Start() {
        base.Start();

        //规则点击
        mHelpBtn.OnClickCallback = (go) => {
            // A rule widget is created on each click and filled from the CoatRule configuration.
            var commonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
            commonRuleWidget.SetData(Config.getConfig<CoatRule>());
        };
        mCloseBtn.OnClickCallback = (go) => {
                // The sync event is passed to CloseAndDispatchFullView first, and TryFinish is
                // called on it only after that call returns.
                SyncUiEvent syncEvent = new SyncUiEvent();
                CloseAndDispatchFullView(syncEvent);
                syncEvent.TryFinish();
        };
        //基本准备:数据 & 布局 & 事件
        InitView();
        InitClick();
    }

    /// <summary>
    /// When the model's haveChange flag is set, every role in the bag model refreshes all its
    /// properties once. The flag is then cleared, so a later close with no new change skips the
    /// loop.
    /// </summary>
    protected override void OnClose() {
        base.OnClose();
        if (Model.haveChange) {
            for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++) {
                BagModel.inst.RoleDataList[i].OnUpdateProp(Def.ePropType.All);
            }
            Model.haveChange = false;
        }
    }

    /// <summary>
    /// 设置关键值,并显示第一个印记  印记选择栏
    /// </summary>
    private void InitView() {
        // InitMarksChoose must run before SwitchMark, because SwitchMark reads the grid children
        // it creates. If the first mark's stateFlag is not 1, only the not-open tip shows and the
        // box stays undrawn.
        mCurMarkIndex = 0;
        InitMarksChoose();

        SwitchMark(MarkConfigsList[mCurMarkIndex]);

        // When the first mark was accepted, SwitchMark has already set grade and count to 1
        // through ResetConsume, so these lines assign the same values again.
        mCurLV = 1;
        mCurNum = 1;
    }

    /// <summary>
    /// 显示底部相应印记
    /// </summary>
    /// <returns></returns>
    private bool SwitchMark(CoatOfArmsConfig config) {
        // Only stateFlag 1 marks can be shown. Any other value shows the not-open tip and returns
        // false, so callers keep the previous index.
        if (config.stateFlag == 1) {
            // The shown mark is the current one before its box and costs are drawn, as they read it.
            mCurMarkIndex = MarkConfigsList.IndexOf(config);
            //选中状态
            List<Transform> srcollViewGridChildList = mMarksGrid.GetChildList();
            for (int i = 0; i < srcollViewGridChildList.Count; i++) {
                if (srcollViewGridChildList[i].gameObject.activeSelf) {
                    GameObject chooseObj = srcollViewGridChildList[i].Find("luminous").gameObject;
                    if (MarkConfigsList[i].id == config.id) chooseObj.SetActive(true); else chooseObj.SetActive(false);
                }
            }
            // The display area is drawn before the box. RefreshBox ends with RefreshFight, so the
            // fight label is set for locked marks too.
            RefreshMarkShow(config);
            RefreshBox(config);

            Vector3 pro = mPropsScrollView.transform.localPosition;
            // Springs the property list toward y 104 and the condition list toward y 78, keeping x
            // and z, so the lists are not left at the previous mark's scroll offset.
            SpringPanel.Begin(mPropsScrollView.gameObject, new Vector3(pro.x, 104, pro.z), 10);

            Vector3 con = mConditionsScrollView.transform.localPosition;
            SpringPanel.Begin(mConditionsScrollView.gameObject, new Vector3(con.x, 78, con.z), 10);

            // Resets to grade 1 and count 1 last, after the box is drawn, so the cost labels
            // belong to the new mark.
            ResetConsume();
            return true;
        } else {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_mark_not_open"));
            return false;
        }
    }

    /// <summary>
    /// 重置按钮显示
    /// </summary>
    private void ResetConsume() {
        // Runs RefreshConsume against MarkConfigsList[mCurMarkIndex], the mark SwitchMark shows.
        SwitchMarkConsume(1, 1);
        // Turns the first grade toggle on so the toggles agree with mCurLV being 1.
        mToggle1.value = true;
    }

    /// <summary>
    /// 刷新右侧box里面的细节数据
    /// </summary>
    /// <param name="config"></param>
    private void RefreshBox(CoatOfArmsConfig config) {
        // Open marks get the unlocked panel without the fade; closed marks get their conditions,
        // unlock materials and activate button.
        if (Model.CheckCoatIsOpen(config.id)) {
            SetBoxUnLock(config);
        } else {
            SetBoxLock(config);
        }
        RefreshFight(config.id);
    }

    /// <summary>
    /// 刷新解锁开锁 消耗界面
    /// </summary>
    /// <param name="lv"></param>
    /// <param name="time"></param>
    private void SwitchMarkConsume(int lv, int time) {
        // Count and grade are stored before RefreshConsume, because it reads both fields rather
        // than taking them as arguments.
        mMarkTimeLabel.text = time.ToString();
        mCurNum = time;
        mCurLV = lv;
        RefreshConsume(MarkConfigsList[mCurMarkIndex]);
    }

    private void OnClickMark(GameObject arg0) {
        // Strip items are named with their creation index as text, so the name converts straight
        // back to a list index.
        int index = ClassStaticEx.ToInt(arg0.name);
        CoatOfArmsConfig config = MarkConfigsList[index];
        if (SwitchMark(config)) {
            mCurMarkIndex = index;
        }
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    private void InitClick() {
        //档次选择点击事件
        UIEventListener.Get(mToggle1.gameObject).onClick = (go) => { SwitchMarkConsume(1, mCurNum); };
        // Switching grade passes mCurNum through, so a chosen count of 5 or 10 survives the grade
        // change.
        UIEventListener.Get(mToggle2.gameObject).onClick = (go) => { SwitchMarkConsume(2, mCurNum); };
        UIEventListener.Get(mToggle3.gameObject).onClick = (go) => { SwitchMarkConsume(3, mCurNum); };
        //解锁添加次数
        mChooseTimesRBtn.OnClickCallback = arg0 => {
            // Right step moves the count 1 to 5 and 5 to 10; at 10 no case matches and nothing is
            // redrawn. The grade stays as it was.
            switch (mCurNum) {
                case 1:
                    SwitchMarkConsume(mCurLV, 5);
                    break;
                case 5:
                    SwitchMarkConsume(mCurLV, 10);
                    break;
            }
        };
        mChooseTimesLBtn.OnClickCallback = (arg0) => {
            // Left step reverses this: 10 to 5, 5 to 1, and nothing happens at 1.
            switch (mCurNum) {
                case 5:
                    SwitchMarkConsume(mCurLV, 1);
                    break;
                case 10:
                    SwitchMarkConsume(mCurLV, 5);
                    break;
            }
        };
        //sure按钮
        mOkBtn.OnClickCallback = go => {
            // Confirm sends the id stored in Model.CoatInfos, not the config id. One callback
            // redraws the display and the unlocked panel, passing true on to ShowUnLockBox. The
            // other plays a sound, flashes the changed bars using the waitAddDic from the last
            // ShowUnLockBox, and redraws costs.
            GameNetBase.getNet<CoatOfArmsNet>().SureKY(Model.CoatInfos[MarkConfigsList[mCurMarkIndex].id].id, () => {
                RefreshMarkShow(MarkConfigsList[mCurMarkIndex]);
                SetBoxUnLock(MarkConfigsList[mCurMarkIndex], false, true);
            }, () => {
                Audio.PlaySound("EffectUI/common_lever_up", Def.AudioSoundType.UI.GetHashCode(), null);
                ShowPropsEffect();
                RefreshConsume(MarkConfigsList[mCurMarkIndex]);
            });
        };
        //Cancle按钮
        mCancelBtn.OnClickCallback = go => {
            // After cancel returns, the unlocked panel is redrawn, which again chooses between the
            // add-on button and the confirm and cancel pair from the new IsKY state.
            GameNetBase.getNet<CoatOfArmsNet>().CancelKY(MarkConfigsList[mCurMarkIndex].id,
                                                         () => { SetBoxUnLock(MarkConfigsList[mCurMarkIndex]); });
        };

        //印记加注按钮
        mMarkBtn.OnClickCallback = go => {
            // Maps the count to the request type: 1 gives 1, 5 gives 2, 10 gives 3. Any other
            // count logs an error and sends type 0.
            int type = 0;
            switch (mCurNum) {
                case 1:
                    type = 1;
                    break;
                case 5:
                    type = 2;
                    break;
                case 10:
                    type = 3;
                    break;
                default:
                    Log.error("匹配");
                    break;
            }
            //如果使用紫色加注
            if (mCurLV == 3) {
                // The grade 3 cost is the second advanceMater entry scaled by the model for the
                // current count. If the RMB balance covers it, a double-confirm tip shows and OnKY
                // is sent only from its callback; otherwise OnKY is sent at once without the tip.
                long mark =
                    Model.GetMarkRealConsumeCount(MarkConfigsList[mCurMarkIndex],
                                                  MarkConfigsList[mCurMarkIndex].advanceMater.ConvertToList()[1].mCount, mCurNum);
                if (UserInfoModel.inst.RMB >= mark) GameUtils.RmbConsumeDoubleTips((int) (mark), () => {
                    GameNetBase.getNet<CoatOfArmsNet>().OnKY(MarkConfigsList[mCurMarkIndex].id, type, mCurLV, () => { SetBoxUnLock(MarkConfigsList[mCurMarkIndex]); });
                }); else GameNetBase.getNet<CoatOfArmsNet>().OnKY(MarkConfigsList[mCurMarkIndex].id, type, mCurLV, () => { SetBoxUnLock(MarkConfigsList[mCurMarkIndex]); });
            } else
                GameNetBase.getNet<CoatOfArmsNet>()
                           .OnKY(MarkConfigsList[mCurMarkIndex].id, type, mCurLV, () => { SetBoxUnLock(MarkConfigsList[mCurMarkIndex]); });
        };

        //印记左选择按钮====
        mLefetBtn.OnClickCallback = (arg0) => {
            // Left selection wraps from index 0 to the last mark. pos is read before SwitchMark,
            // so the spring target is computed from the strip's position at click time.
            Vector3 pos = mMarksScrollView.transform.localPosition;
            int curIndex = mCurMarkIndex;
            if (mCurMarkIndex > 0) curIndex -= 1; else {
                curIndex = MarkConfigsList.Count - 1;
            }
            // If the target mark is not open, SwitchMark shows a tip and both the index and the
            // strip stay put; the button does not skip past a closed mark.
            if (SwitchMark(MarkConfigsList[curIndex])) {
                mCurMarkIndex = curIndex;
                // offset is how many steps of 120 the strip lies from x -355, turned into a long
                // by CeilAndFloorToLong. Example: at x -595 the distance 240 gives 2; choosing
                // index 1 then springs to RangeValue(-595 + 120) = -475.
                long offset = Utils.CeilAndFloorToLong(Mathf.Abs(-355 - mMarksScrollView.transform.localPosition.x) / 120);
                if (curIndex < offset) {
                    SpringPanel.Begin(mMarksScrollView.gameObject, new Vector3(RangeValue(pos.x + 120 * (offset - curIndex)), pos.y, pos.z), 10);
                }
                // Wrapping to the last mark springs to -345 - x1*120, clamped. Example: 10 marks
                // and offset 0 give x1 = 4 and a target of -825.
                long x1 = MarkConfigsList.Count - offset - 6;
                if (curIndex == MarkConfigsList.Count - 1) SpringPanel.Begin(mMarksScrollView.gameObject, new Vector3(RangeValue(-345 - x1 * 120), pos.y, pos.z), 10);
            }
        };
        //印记右选择按钮====
        mRightBtn.OnClickCallback = (arg0) => {
            // Right selection wraps from the last mark back to index 0.
            Vector3 pos = mMarksScrollView.transform.localPosition;
            int curIndex = mCurMarkIndex;
            if (mCurMarkIndex < MarkConfigsList.Count - 1) curIndex += 1; else {
                curIndex = 0;
            }
            if (SwitchMark(MarkConfigsList[curIndex])) {
                mCurMarkIndex = curIndex;
                long offset = Utils.CeilAndFloorToLong(Mathf.Abs(-355 - mMarksScrollView.transform.localPosition.x) / 120);
                long x1 = MarkConfigsList.Count - offset - 6;
                // Index 0 springs back to -345. From index 6 on, the strip springs to -345 -
                // 120*x1, clamped by RangeValue. Example: 10 marks with offset 1 give x1 = 3 and a
                // target of -705.
                if (curIndex == 0) SpringPanel.Begin(mMarksScrollView.gameObject, new Vector3(-345, pos.y, pos.z), 10);
                if (curIndex >= 6) SpringPanel.Begin(mMarksScrollView.gameObject, new Vector3(RangeValue(-345 -120*x1), pos.y, pos.z), 10);
            }
        };

        //印记多余道具点击
        UIEventListener.Get(mProp1Tex.gameObject).onClick = (go) => {

            // Picks the material list for the current grade; a grade outside 1 to 3 only logs an
            // error here.
            List<AwardData> consumes = null;
            switch (mCurLV) {
                case 1:
                    consumes = MarkConfigsList[mCurMarkIndex].primMater.ConvertToList();
                    break;
                case 2:
                    consumes = MarkConfigsList[mCurMarkIndex].interMater.ConvertToList();
                    break;
                case 3:
                    consumes = MarkConfigsList[mCurMarkIndex].advanceMater.ConvertToList();
                    break;
                default:
                    Log.error("状态错误");
                    break;
            }
            // The first material's item id and its count, scaled for mCurNum, go to HeroRoleModel
            // together with the role config under key "1002"; the event then opens the composite
            // and equipment view.
            RoleConfig role = Config.get<RoleConfig>("1002");
            long count = Model.GetMarkRealConsumeCount(MarkConfigsList[mCurMarkIndex], consumes[0].mCount, mCurNum);
            HeroRoleModel.inst.SetMRoleEquipInfo(consumes[0].mItemData.sid, (int) count, role);
            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
        };
    }

    /// <summary>
    /// Clamps a strip x between -345 and -345 - 120*(count - 6). With 10 marks the end is -825, so
    /// -900 becomes -825, -300 becomes -345, and -500 is kept. With exactly 6 marks both bounds are
    /// -345, so every x becomes -345.
    /// </summary>
    public float RangeValue(float x) {
        float end = -345 - 120 * (MarkConfigsList.Count - 6);
        if (x > -345) return -345; else if (x < end) {
            return end;
        }
        return x;
    }

    /// <summary>
    /// 刷新印记解锁及加注所需消耗
    /// </summary>
    private void RefreshConsume(CoatOfArmsConfig config) {
        // For the current grade, reads entries 0 and 1 of that grade's material list. Entry 0 is
        // an item compared with its bag count; entry 1 is compared with a balance that depends on
        // the grade: StarSoul, Gold or RMB. The amount comes from config, but the list comes from
        // mCurMarkIndex, so both must refer to the same mark.
        List<AwardData> consumes;

        long consumePick = 0;
        switch (mCurLV) {
            case 1:
                consumes = MarkConfigsList[mCurMarkIndex].primMater.ConvertToList();

                //需要道具
                int properobjCount = 0;
                // An item missing from the bag counts as zero held.
                ItemData propItem = BagModel.inst.GetItemBySid(consumes[0].mItemData.sid);
                if (propItem != null) properobjCount = propItem.count;
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[0].mCount, mCurNum);

                // The label takes the [FF0003] colour when the held amount is below the need and
                // [F7EFD8] otherwise. Example: holding 3 with a need of 5 gives "[FF0003]x5[-]".
                mProp1Label.setText(properobjCount < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");
                
                // The second icon is loaded by a numeric id fixed per grade; grades 2 and 3 load
                // different ids below.
                mProp2Tex.load("ItemIcon/" + 8);
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[1].mCount, mCurNum);
                mProp2Label.setText(UserInfoModel.inst.StarSoul < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");

                break;
            case 2:
                consumes = MarkConfigsList[mCurMarkIndex].interMater.ConvertToList();

                properobjCount = 0;
                propItem = BagModel.inst.GetItemBySid(consumes[0].mItemData.sid);
                if (propItem != null) properobjCount = propItem.count;
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[0].mCount, mCurNum);

                mProp1Label.setText(properobjCount < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");

                mProp2Tex.load("ItemIcon/" + 3);
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[1].mCount, mCurNum);
                mProp2Label.setText(UserInfoModel.inst.Gold < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");
                break;
            case 3:
                consumes = MarkConfigsList[mCurMarkIndex].advanceMater.ConvertToList();

                properobjCount = 0;
                propItem = BagModel.inst.GetItemBySid(consumes[0].mItemData.sid);
                if (propItem != null) properobjCount = propItem.count;
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[0].mCount, mCurNum);

                mProp1Label.setText(properobjCount < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");

                mProp2Tex.load("ItemIcon/" + 4);
                consumePick = Model.GetMarkRealConsumeCount(config, consumes[1].mCount, mCurNum);
                mProp2Label.setText(UserInfoModel.inst.RMB < consumePick ? "[FF0003]x" + consumePick + "[-]" : "[F7EFD8]x" + consumePick + "[-]");
                break;
            // For a grade outside 1 to 3 nothing is redrawn, so the labels keep their previous
            // text.
            default:
                Log.error("状态错误");
                break;
        }
    }

    /// <summary>
    /// 顶部印记选择栏canvas
    /// </summary>
    private void InitMarksChoose() {
        // index counts callback calls, so names follow creation order, while i indexes the list.
        // Besides InitView, RequestAndRefresh also calls this after activation, so the same
        // children are filled again with the new lock icons.
        var index = 0;
        GameUtils.LoadItems(mMarksGrid.transform, mMarkItemTran, Model.configs.Count, (obj, i, isAddObj) => {
            obj.name = index.ToString();
            index++;
            // Assignment replaces any earlier handler, so rebuilding the strip does not stack
            // click handlers.
            obj.GetComponent<FUIButton>().OnClickCallback = OnClickMark;
            // stateFlag 1 shows the mark icon, with the lock visible while the mark is unopened.
            // stateFlag 0 shows the not-open picture with no lock, and any other value only logs.
            if (MarkConfigsList[i].stateFlag == 1) {
                var markTexture = find<FUITexture>(obj.transform, "Texture");
                markTexture.load(MarkConfigsList[i].icon);
                markTexture.MakePixelPerfect();

                var lockTransform = obj.transform.Find("lock");
                lockTransform.gameObject.SetActive(!Model.CheckCoatIsOpen(MarkConfigsList[i].id));
            } else if (MarkConfigsList[i].stateFlag == 0) {
                var markTexture = find<FUITexture>(obj.transform, "Texture");
                markTexture.load("CoatOfArms/not_open");

                var lockTransform = obj.transform.Find("lock");
                lockTransform.gameObject.SetActive(false);
            } else
                Log.error("状态值错误");

            // Only newly created objects trigger a grid reposition; reused children keep their
            // place.
            if (isAddObj) mMarksGrid.repositionNow = true;
        });
    }

    /// <summary>
    /// 刷新印记展示区信息
    /// </summary>
    /// <param name="config"></param>
    private void RefreshMarkShow(CoatOfArmsConfig config) {
        // Open marks show in colour with the fight value, the idle effect and no lock, and the
        // background texture disabled. Closed marks are greyed with the lock shown, the effect off
        // and the background enabled.
        mMarkNameTexture.load(config.nameIcon);
        mMarkFuiTexture.load(config.iconBig);
        if (Model.CheckCoatIsOpen(config.id)) {
            mMarkFuiTexture.SetGray(false);
            RefreshFight(config.id);
            mMarkLockSprite.gameObject.SetActive(false);
            markEffect.gameObject.SetActive(true);
            mMarkBgFuiTexture.enabled = false;
        } else {
            mMarkFuiTexture.SetGray(true);
            mMarkLockSprite.gameObject.SetActive(true);
            markEffect.gameObject.SetActive(false);
            mMarkBgFuiTexture.enabled = true;
        }
    }

    private void RefreshFight(string coatId) {
        mFightLabel.text = Model.GetCoatFight(coatId).ToString();
    }

    private void OpenMarkEffect() {
        // Switching off and on restarts the opening effect even if an earlier one is still
        // running. The opening effect is hidden after a DelayRun of 4, while the idle effect stays
        // on.
        markOpenEffect.gameObject.SetActive(false);
        markOpenEffect.gameObject.SetActive(true);
        markEffect.gameObject.SetActive(true);
        DelayRun(4, () => { markOpenEffect.gameObject.SetActive(false); });
    }

    #region 印记开启及条件满足显示

    /// <summary>
    /// 已经开启印记展示界面
    /// </summary>
    public void SetBoxUnLock(CoatOfArmsConfig config, bool isOpenEffect = false, bool isProperEffect = false) {
        // With isOpenEffect, the unlocked panel starts at alpha 0 and fades in. The hidden locked
        // panel gets alpha 1 back, undoing the fade-out from CloseLockEffect for the next time it
        // is shown.
        if (isOpenEffect) {
            mUnLockTransform.GetComponent<UIWidget>().alpha = 0;
            mUnLockTransform.gameObject.SetActive(true);
            mLockTransform.gameObject.SetActive(false);
            mLockTransform.GetComponent<UIWidget>().alpha = 1;
            ShowUnLockBox(config, isProperEffect);
            OpenUnLockEffect(null);
        } else {
            mUnLockTransform.gameObject.SetActive(true);
            mLockTransform.gameObject.SetActive(false);
            ShowUnLockBox(config, isProperEffect);
        }
    }

    /// <summary>
    /// 已解锁印记信息显示
    /// </summary>
    private void ShowUnLockBox(CoatOfArmsConfig config, bool isRefresh = false) {
        // showProperList keeps display order and waitAddDic is keyed for lookup. Both read
        // Model.CoatInfos[config.id], so the mark must already have an entry there.
        showProperList = GameUtils.GetShowProperList(Model.CoatInfos[config.id].mProps).Values.ToList();
        waitAddDic = GameUtils.GetShowProperList(Model.CoatInfos[config.id].WaitAddProps);
        GameUtils.LoadItems(mPropsGrid.transform, mPropTransform, showProperList.Count, (obj, i, isAddNew) => {
            // Each bar first gets its pending-change label, hidden when its key has no pending
            // entry, and then its name and progress values.
            if (waitAddDic.ContainsKey(showProperList[i].key)) RefreshWaitAddProperItem(obj, waitAddDic[showProperList[i].key]);
            else RefreshWaitAddProperItem(obj);
            RefreshPropItem(obj, showProperList[i], isRefresh);
            if (isAddNew) mPropsGrid.repositionNow = true;
        });

        CoatInfo CoatInfo = Model.CoatInfos[config.id];
        // When the properties are full, all three buttons are hidden. While IsKY is set, only
        // confirm and cancel show; otherwise only the add-on button shows.
        if (CoatInfo.IsUnLock) {
            if (Model.IsCoatPropFull(config.id)) {
                mMarkBtn.gameObject.SetActive(false);
                mOkBtn.gameObject.SetActive(false);
                mCancelBtn.gameObject.SetActive(false);
            } else {
                if (CoatInfo.IsKY) {
                    mMarkBtn.gameObject.SetActive(false);
                    mOkBtn.gameObject.SetActive(true);
                    mCancelBtn.gameObject.SetActive(true);
                } else {
                    mMarkBtn.gameObject.SetActive(true);
                    mOkBtn.gameObject.SetActive(false);
                    mCancelBtn.gameObject.SetActive(false);
                }
            }
        } else {
            Log.error("印记未解锁");
        }
    }

    /// <summary>
    /// 刷新属性列表项
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="property"></param>
    /// <param name="isAnim"></param>
    private void RefreshPropItem(GameObject obj, CoatProperty property, bool isAnim = false) {
        (obj.transform.Find("PropName").GetComponent<FUILabel>()).text = property.name;

        // Type 0 shows raw numbers as V/MaxV. Any other type shows percentages, multiplied by 100
        // and rounded to 2 places; for example, 0.0125 shows 1.25%.
        FUIProgress mProgress = obj.transform.Find("Progress").GetComponent<FUIProgress>();
        if (property.type == 0) {
            mProgress.curShowModel = FUIProgress.CurShowModel.Number;
            mProgress.TextTemplate = "{V}/{MaxV}";
            mProgress.SetMaxValue(property.maxValue);
            mProgress.SetValue(property.value);
        } else {
            mProgress.curShowModel = FUIProgress.CurShowModel.Percentile;
            mProgress.TextTemplate = "{V}%/{MaxV}%";
            mProgress.SetMaxValue(FMath.Round(property.maxValue*100, 2));
            double x = FMath.Round(property.value * 100, 2);
            mProgress.SetValue(x);
        }
    }

    /// <summary>
    /// 显示待增加属性-每一个展示条的上文字
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="waitAddProperty"></param>
    private void RefreshWaitAddProperItem(GameObject obj, CoatProperty waitAddProperty = null) {
        // Hidden when there is no entry or the value is zero. Positive values use WZ_wait_add_p
        // and others use WZ_wait_add_n. Example: a type 1 value of -0.035 passes "-3.5%" to
        // WZ_wait_add_n.
        FUILabel chiFightLabel = find<FUILabel>(obj.transform, "AddProp");
        if (waitAddProperty == null) {
            chiFightLabel.gameObject.SetActive(false);
        } else {
            double value = waitAddProperty.value;
            string template = value > 0 ? "WZ_wait_add_p" : "WZ_wait_add_n";
            string temp = "";
            if (waitAddProperty.type == 0) temp = Lang.get(template, value.ToString()); else temp = Lang.get(template, FMath.Round(value*100, 2) + "%");
            if (value != 0) {
                chiFightLabel.gameObject.SetActive(true);
                chiFightLabel.text = temp;
            } else {
                chiFightLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 刷新印记未开启
    /// </summary>
    public void SetBoxLock(CoatOfArmsConfig config) {
        // ResetConsume runs first, so grade and count return to 1 even while the locked panel is
        // showing.
        ResetConsume();
        mLockTransform.gameObject.SetActive(true);
        mUnLockTransform.gameObject.SetActive(false);
        LoadConditions(config);
        // Material items are cleared and created anew on every call, one per unlock material
        // entry.
        mConsumeTable.transform.clearChild();
        for (int i = 0; i < config.unLockMaterial.Length; i++) {
            var item = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], mConsumeTable.transform);
            ItemUtils.LoadConsumeItem(item, config.unLockMaterial[i], new GeneralCommonInfo() { C_Scroll = true,C_IsClick = true,C_Size = 0.9f,C_ShowNum = true},
                                      (go, info) => {
                                          mConsumeTable.repositionNow = true;
                                          // Items whose info is CommonItemInfo get an empty click
                                          // handler on their button, so clicking them does
                                          // nothing.
                                          if (info is CommonItemInfo) {
                                              var btn = item.GetComponentInChildren<FUIButton>();
                                              btn.OnClickCallback = (qu) => { };
                                          }
                                      });
        }
        SetActiveBtn(config);
    }

    /// <summary>
    /// 激活按钮
    /// </summary>
    /// <param name="config"></param>
    private void SetActiveBtn(CoatOfArmsConfig config) {
        // SetBtnGary gets false as its third argument when CheckCanOpenMark passes and true when
        // it fails. The click handler is attached only while none is set, so repeated SetBoxLock
        // calls keep the first one.
        if (Model.CheckCanOpenMark(config.id)) {
            GameUtils.SetBtnGary(mActiveBtn, false, false);
        } else {
            GameUtils.SetBtnGary(mActiveBtn, false, true);
        }
        if (mActiveBtn.OnClickCallback==null) mActiveBtn.OnClickCallback = OnClickActiveBtn;
    }

    /// <summary>
    /// 点击激活按钮...
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickActiveBtn(GameObject obj) {
        // The check runs again at click time with true as its second argument. On success, a hint
        // widget lists the unlock materials and is given RequestAndRefresh as its callback;
        // otherwise the not-met tip shows.
        if (Model.CheckCanOpenMark(MarkConfigsList[mCurMarkIndex].id, true)) {
            GetWidgets<ConsumePropsHintWidget>("CoatOfArms/ConsumePropsHintWidget", view => {
                List<AwardData> list = MarkConfigsList[mCurMarkIndex].unLockMaterial.ConvertToList();
                view.InitView(Lang.get("WZ_open_mark_hint"), list, RequestAndRefresh);
            }, transform, false);
        } else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WZ_open_condition_not"));
    }

    /// <summary>
    /// 请求服务器 当前选择印记==,==开启服务器交互
    /// </summary>
    private void RequestAndRefresh() {
        // After the server accepts activation, a sound plays, the opening effect restarts, and the
        // locked panel fades out. Only when that fade ends are the unlocked panel faded in, the
        // display redrawn and the strip rebuilt, so the strip's lock icon clears.
        GameNetBase.getNet<CoatOfArmsNet>().OnActiveCoat(MarkConfigsList[mCurMarkIndex].id, () => {
            Audio.PlaySound("EffectUI/common_ascendthestairs", Def.AudioSoundType.UI.GetHashCode(), null);
            OpenMarkEffect();
            CloseLockEffect(
                            () => {
                                SetBoxUnLock(Model.configs[MarkConfigsList[mCurMarkIndex].id], true);
                                RefreshMarkShow(Model.configs[MarkConfigsList[mCurMarkIndex].id]);
                                InitMarksChoose();
                            });
        });
    }

    /// <summary>
    /// 关闭到锁界面动画
    /// </summary>
    /// <param name="call"></param>
    private void CloseLockEffect(CallBack call) {
        // LockUI is set for the length of the fade. The tween is reset and enabled, then disabled
        // after tweenTime (0.5), and the lock is released before the callback runs.
        LockUI(this, true, "CoatOfArmsView");
        mLockHideTween.ResetToBeginning();
        mLockHideTween.enabled = true;
        DelayRun(tweenTime, () => {
            mLockHideTween.enabled = false;
            LockUI(this, false, "CoatOfArmsView");
            if (call != null) call();
        });
    }

    /// <summary>
    /// 打开开锁界面动画
    /// </summary>
    /// <param name="call"></param>
    private void OpenUnLockEffect(CallBack call) {
        // Same timing as CloseLockEffect, but without LockUI, so input stays available during the
        // fade-in.
        mUnLockShowTween.ResetToBeginning();
        mUnLockShowTween.enabled = true;
        DelayRun(tweenTime, () => {
            mUnLockShowTween.enabled = false;
            if (call != null) call();
        });
    }

    /// <summary>
    /// 显示增加属性特效
    /// </summary>
    /// <param name="properItem"></param>
    private void ShowPropUpEffect(Transform properItem) {
        // Shows the EffectG child for 0.2 and then hides it; a null item is skipped.
        if (properItem != null) {
            var effectUpGo = properItem.Find("EffectG").gameObject;
            if (effectUpGo != null) {
                effectUpGo.SetActive(true);
                DelayRun(0.2f, () => { effectUpGo.SetActive(false); });
            }
        }
    }

    /// <summary>
    /// 显示减少属性特效
    /// </summary>
    /// <param name="properItem"></param>
    private void ShowPropDownEffect(Transform properItem) {
        // Shows the EffectR child for 0.4, twice as long as the EffectG flash, then hides it.
        var effectUpGo = properItem.Find("EffectR").gameObject;
        effectUpGo.SetActive(true);
        DelayRun(0.4f, () => { effectUpGo.SetActive(false); });
    }

    /// <summary>
    /// 特效播送
    /// </summary>
    private void ShowPropsEffect() {
        // Grid child i is the bar for showProperList[i]. Positive pending values play the EffectG
        // flash, negative ones the EffectR flash, and zero or missing keys play nothing.
        for (int i = 0; i < showProperList.Count; i++) {
            var key = showProperList[i].key;
            if (waitAddDic.ContainsKey(key)) {
                if (waitAddDic[key].value > 0) ShowPropUpEffect(mPropsGrid.GetChild(i));
                else if (waitAddDic[key].value < 0) ShowPropDownEffect(mPropsGrid.GetChild(i));
            }
        }
    }

    #endregion

    #region 印记开启条件UI显示

    /// <summary>
    /// 加载条件行
    /// </summary>
    /// <param name="config"></param>
    public void LoadConditions(CoatOfArmsConfig config) {
        // One row per condition, reusing existing grid children. Each condition is a string array
        // whose first entry is its type.
        GameUtils.LoadItems(mConditionsGrid.transform, mConditionItemTransform, config.Conditions.Length, (go, i, isAddObj) => {
            LoadConditionItem(config.id, go, config.Conditions[i]);
            if (isAddObj) mConditionsGrid.repositionNow = true;
        });
    }

    /// <summary>
    /// 判断条件-并且显示
    /// </summary>
    /// <param name="id"></param>
    /// <param name="condition"></param>
    private void LoadConditionItem(string id, GameObject obj, string[] condition) {
        // Types 1 to 11 each pick a model check, and the text uses key WZ_condition_p plus the
        // type when met, WZ_condition_n plus the type when not. The remaining entries fill the
        // text; an unknown type logs an error and counts as not met.
        int conditionType = condition[0].ToInt();
        bool isOpen = false;
        switch (conditionType) {
            case 1:
                isOpen = Model.CheckUserLv(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1]);
                }
                break;
            case 2:
                isOpen = Model.CheckStarCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1]);
                }
                break;
            case 3:
                isOpen = Model.CheckStageCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType,
                                                                 GameUtils.GetStageDescAddValueForCloth(condition[1].ToInt()),
                                                                 condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType,
                                                                 GameUtils.GetStageDescAddValueForCloth(condition[1].ToInt()), condition[2]);
                }
                break;
            case 4:
                isOpen = Model.CheckRoleCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1]);
                }
                break;
            case 5:
                isOpen = Model.CheckPassLevel(condition);
                // The text is the chapter's style name followed by the part of the level name
                // before the first space. Example: a level named "3-2 Hill" contributes "3-2".
                LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(condition[1]);
                var mChapterName = Lang.get("Level_style_" + LevelModel.inst.ChapterDatas[levelData.ChapterId].Style);
                var mLevelTexture = levelData.Name.Split(' ')[0];
                var mShowndesc = mChapterName + mLevelTexture;
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, mShowndesc);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, mShowndesc);
                }
                break;
            case 6:
                isOpen = Model.CheckClothCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1], condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1], condition[2]);
                }
                break;
            case 7:
                isOpen = Model.CheckFightRoleCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1], condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1], condition[2]);
                }
                break;
            case 8:
                isOpen = Model.CheckTheTypeRoleCount(condition);
                // The second entry is turned into a cloth type name; the third entry fills the
                // count.
                var name = GameUtils.GetClothTypeName(condition[1].ToInt());
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, name, condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, name, condition[2]);
                }
                break;
            case 9:
                isOpen = Model.CheckLvRoleCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1], condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1], condition[2]);
                }
                break;
            case 10:
                isOpen = Model.CheckStarRoleCount(condition);
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, condition[1], condition[2]);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, condition[1], condition[2]);
                }
                break;
            case 11:
                isOpen = Model.CheckMarkOpen(condition);
                // The second entry is another mark's id, looked up in the model's configs for its
                // name.
                var conditionMarkName = Model.configs[condition[1]].name;
                if (isOpen) {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_p" + conditionType, conditionMarkName);
                } else {
                    obj.GetComponent<FUILabel>().text = Lang.get("WZ_condition_n" + conditionType, conditionMarkName);
                }
                break;
            default:
                Log.error("印记开启条件类型错误");
                break;
        }
        // Met conditions show the bg child and unmet ones show bg2, exactly one of the two.
        obj.transform.Find("bg").gameObject.SetActive(isOpen);
        obj.transform.Find("bg2").gameObject.SetActive(!isOpen);
    }

    #endregion
}
