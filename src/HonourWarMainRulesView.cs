/*
 * Rules panel for the honour war with two tabs. The rules tab lists the desc field of one rule
 * config, picked by the current stage on first open and cached for the view's life. The schedule
 * tab builds eight timed lines from the time config of the real stage. Both tabs clear the same
 * table, reset the scroll position and fill it from the hidden item template, and ChangeBtnState
 * ignores a click on the tab already selected, so nothing is rebuilt. OnShow opens on the rules
 * tab each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 荣耀战规则面板
/// </summary>
public class HonourWarMainRulesView : BaseViewWidgets
{
    private Transform mTrans;
    private UITable mTable;
    private FUILabel mTittle;
    private GameObject mItem;
    /// 关闭按钮
    private FUIButton mCloseBtn;
    private UIPanel mPanel;
    /// 规则信息记录按钮
    private FUIButton mRulesBtn;
    // 规则按钮正常使用的文本
    private FUILabel mRulesBtnNormalLabel;
    // 规则按钮按下的文本
    private FUILabel mRulesBtnSelectLabel;
    // 赛程按钮
    private FUIButton mScheduleBtn;
    // 赛程按钮正常使用的文本
    private FUILabel mScheduleNormalLabel;
    // 赛程按钮按下的文本
    private FUILabel mScheduleSelectLabel;

    // 主规则的字典
    private Dictionary<string, ConfigData> mMainRuleData;
    // 赛程规则的字典
    private Dictionary<string, ConfigData> mScheduleData;
    /// <summary>
    /// Holds the tab picked last; it is null until the first tab click, which OnShow triggers.
    /// </summary>
    private Transform mLastSelectTab;
    /// <summary>
    /// Panel position captured in Awake and restored before each rebuild, so a new list starts from
    /// the top rather than where the last one was scrolled.
    /// </summary>
    private Vector3 mInitPanelPos = Vector3.zero;
    private HonourWarModel mModel;
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mPanel = mTrans.Find("scrollView").GetComponent<UIPanel>();
        mTable = mTrans.Find("scrollView/table").GetComponent<UITable>();
        mTittle = mTrans.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mItem = mTrans.Find("item").gameObject;
        mCloseBtn = mTrans.Find("closeBtn").GetComponent<FUIButton>();
        mRulesBtn = mTrans.Find("tab/rule").GetComponent<FUIButton>();
        mRulesBtnNormalLabel = mTrans.Find("tab/rule/normalBg/label").GetComponent<FUILabel>();
        mRulesBtnSelectLabel = mTrans.Find("tab/rule/selectBg/label").GetComponent<FUILabel>();
        mScheduleBtn = mTrans.Find("tab/schedule").GetComponent<FUIButton>();
        mScheduleNormalLabel = mTrans.Find("tab/schedule/normalBg/label").GetComponent<FUILabel>();
        mScheduleSelectLabel = mTrans.Find("tab/schedule/selectBg/label").GetComponent<FUILabel>();
        mModel = HonourWarModel.inst;
        // mTable's parent is the scrollView panel, so this is the panel's start position.
        mInitPanelPos = mTable.transform.parent.localPosition;
    }
    //这里调整时间配置
    private void SetHelpTimer()
    {
        // The real stage, as an int, is the key of the time config.
        int index = (int)HonourWarModel.inst.RealStage;
        if (GameConfig.get<HonourTimeConfig>(index.ToString()) != null)
        {
            List<string> list = new List<string>();
            HonourTimeConfig confige = GameConfig.get<HonourTimeConfig>(index.ToString());
            // Offsets are added to the end time in the ShowOverlard stage and to the begin time in
            // every other stage.
            long baseDate = HonourWarModel.inst.RealStage.Equals(HonourWarStage.ShowOverlard) ? HonourWarModel.inst.endTime : HonourWarModel.inst.beginTime;
            // The sign-up window runs from base+Time[0] for Time[1] more; e.g. base 1000, Time[0]
            // 60 and Time[1] 30 give 1060 to 1090. Time[2..3] form the second range the same way,
            // and Time[4..9] are single points, so the config needs at least ten values.
            long signTime = baseDate + confige.Time[0];
            long signTimeEnd = signTime + confige.Time[1];
            string time = Lang.get("HonourWarMainRules_Time", STime.ConvertLongDateTime(signTime).ToString(Lang.get("HonourWar_finalTime1")) + "-" + STime.ConvertLongDateTime(signTimeEnd).ToString(Lang.get("HonourWar_finalTime1")));
            string mass = Lang.get("HonourWarMainRules_mass", STime.ConvertLongDateTime(baseDate + confige.Time[2]).ToString(Lang.get("HonourWar_finalTime1")) + "-" + STime.ConvertLongDateTime(baseDate + confige.Time[2] + confige.Time[3]).ToString(Lang.get("HonourWar_finalTime1")));
            string enter = Lang.get("HonourWarMainRules_enter", STime.ConvertLongDateTime(baseDate + confige.Time[4]).ToString(Lang.get("HonourWar_finalTime1")));
            string three = Lang.get("HonourWarMainRules_three", STime.ConvertLongDateTime(baseDate + confige.Time[5]).ToString(Lang.get("HonourWar_finalTime1")));
            string enter8 = Lang.get("HonourWarMainRules_enter8", STime.ConvertLongDateTime(baseDate + confige.Time[6]).ToString(Lang.get("HonourWar_finalTime1")));
            string enter4 = Lang.get("HonourWarMainRules_enter4", STime.ConvertLongDateTime(baseDate + confige.Time[7]).ToString(Lang.get("HonourWar_finalTime1")));
            string semifinals = Lang.get("HonourWarMainRules_semifinals", STime.ConvertLongDateTime(baseDate + confige.Time[8]).ToString(Lang.get("HonourWar_finalTime1")));
            string duel = Lang.get("HonourWarMainRules_duel", STime.ConvertLongDateTime(baseDate + confige.Time[9]).ToString(Lang.get("HonourWar_finalTime1")));
            list.Add(time);
            list.Add(mass);
            list.Add(enter);
            list.Add(three);
            list.Add(enter8);
            list.Add(enter4);
            list.Add(semifinals);
            list.Add(duel);
            // Lines are shown in the order they are added here.
            SetInstanceHelpGo(list);
        }
        else
        {
            // Without a time config for this stage, the table keeps its old contents.
            Log.error("没有找到当前阶段配置");
        }
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = go => { Close(); };
        mRulesBtn.OnClickCallback = OnRulesClick;
        mScheduleBtn.OnClickCallback = OnScheduleClick;
    }
    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
        // If the rules tab is already selected from an earlier show, ChangeBtnState returns false
        // and the list is left as it is.
        OnRulesClick(mRulesBtn.gameObject);
    }
    private void InitLabel()
    {
        mTittle.setText(Lang.get("Army_boss_ruleTitle"));
        mRulesBtnNormalLabel.setText(Lang.get("Army_boss_ruleTitle"));
        mRulesBtnSelectLabel.setText(Lang.get("Army_boss_ruleTitle"));
        mScheduleNormalLabel.setText(Lang.get("HonourWar_schedule"));
        mScheduleSelectLabel.setText(Lang.get("HonourWar_schedule"));
    }
    /// 显示规则或者显示赛程
    private void SetData(Dictionary<string, ConfigData> config)
    {
        GameObject gridTrans = mTable.gameObject;
        // Old items are removed before new ones are added, so switching tabs never stacks lists.
        Utils.clearChild(gridTrans.transform);
        mPanel.clipOffset = Vector2.zero;
        mPanel.transform.localPosition = mInitPanelPos;
        // Adds one item per config entry, in dictionary order, showing its desc field.
        foreach (var item in config)
        {
            string desc = item.Value.Get<string>("desc");
            GameObject go = NGUITools.AddChild(gridTrans, mItem);
            go.SetActive(true);
            go.transform.Find("rule").GetComponent<FUILabel>().setText(desc);
        }
        // Reposition lays out the new children in the table.
        mTable.Reposition();
    }
    private void SetInstanceHelpGo(List<string> des)
    {

        GameObject gridTrans = mTable.gameObject;

        Utils.clearChild(gridTrans.transform);

        var spring = mPanel.GetComponent<SpringPanel>();
        // A running SpringPanel would keep moving the panel after the reset, so it is stopped
        // first.
        if (spring != null) spring.enabled = false;
        mPanel.clipOffset = Vector2.zero;
        mPanel.transform.localPosition = mInitPanelPos;

        for (int i = 0; i < des.Count; i++)
        {
            GameObject go = NGUITools.AddChild(gridTrans, mItem);
            go.SetActive(true);
            go.transform.Find("rule").GetComponent<FUILabel>().setText(des[i]);
        }
        mTable.Reposition();
    }
    /// 显示规则
    private void OnRulesClick(GameObject go)
    {
        // Clicking the selected tab again does nothing.
        if (!ChangeBtnState(go.transform))
            return;
        mTittle.setText(Lang.get("Army_boss_ruleTitle"));
        // The stage is read only on the first load; the cached dictionary is reused afterwards.
        if (mMainRuleData == null)
        {
            var rule = new Dictionary<string, ConfigData>();
            if (mModel.currentStage == HonourWarStage.Enroll)
                rule = Config.getConfig<HWMainRuleConfig>();
            else if (mModel.currentStage == HonourWarStage.Sifting)
                rule = Config.getConfig<HWSiftingRuleConfig>();
            else
                rule = Config.getConfig<HWFinalRuleConfig>();
            // A null config leaves the cache empty, so the next click tries again.
            if (rule == null) return;
            mMainRuleData = rule;
        }
        SetData(mMainRuleData);
    }
    /// 显示赛程    
    private void OnScheduleClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform))
            return;
        mTittle.setText(Lang.get("HonourWar_schedule"));
        if (mScheduleData == null)
        {
            var rule = Config.getConfig<HWScheduleRuleConfig>();
            // The schedule config only gates this tab; the lines come from SetHelpTimer.
            if (rule == null) return;
            mScheduleData = rule;
        }
        SetHelpTimer();
    }
    /// 小按钮状态
    private bool ChangeBtnState(Transform go)
    {
        // Returns false only for a repeat click on the current tab; otherwise it swaps the
        // backgrounds and records the new tab.
        if (mLastSelectTab != null && mLastSelectTab == go)
            return false;
        go.Find("normalBg").gameObject.SetActive(false);
        go.Find("selectBg").gameObject.SetActive(true);
        if (mLastSelectTab != null)
        {
            mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
            mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
        }
        mLastSelectTab = go;
        return true;
    }
}
