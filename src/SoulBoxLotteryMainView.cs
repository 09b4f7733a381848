/*
 * The main soul box screen places one cell per activity, counts down to the first activity's end
 * and handles the back and help buttons. Awake looks up the nodes and templates, and Start then
 * fills in the countdown, the cells and a user title widget. A repeating timer calls UpdateTime
 * until the end time passes, when the method removes the timer itself. OnDestroy removes the timer
 * if it is still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//英灵寻访主界面
public class SoulBoxLotteryMainView : BaseView
{
    private Transform mTransform;
    private Transform centerView;
    private Transform UserTittleNode;

    private FUIButton BackButtonSprite;
    private FUIButton HelpButtonSprite;
    private FUILabel timeLabel;
    private GameObject CellObj;
    /// <summary>
    /// UpdateTime sets this once the countdown reaches the end time.
    /// </summary>
    bool activeIsOver = false;
    GameObject m_userTittle;
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;

        centerView = mTransform.Find("Content/CenterView");

        BackButtonSprite = centerView.Find("BackButtonSprite").GetComponent<FUIButton>();
        BackButtonSprite.OnClickCallback = OnBackClicked;
        HelpButtonSprite = centerView.Find("HelpButtonSprite").GetComponent<FUIButton>();
        HelpButtonSprite.OnClickCallback = OnHelpClicked;
        timeLabel = centerView.Find("TimeBGSprite/TimeLabel").GetComponent<FUILabel>();
        
        // This template is cloned once per activity in LoadText.
        CellObj = ViewInfo.TransfDic["CellObj"].gameObject;

        UserTittleNode = centerView.Find("UserTittleNode");
        m_userTittle = ViewInfo.DicGet("UserTittle").gameObject;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void Start()
    {
        base.Start();
        initDJSTime();
        initWidget();

        GameObject obj =
            NGUITools.AddChild(UserTittleNode.gameObject, m_userTittle);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        var commonUserTittle = obj.AddComponent<CommonUserTittle>();
        commonUserTittle.OnSetItemPosition(new Vector3(-319.7f, 16.7f, 0f), new Vector3(-74.14f, 16.7f, 0f), new Vector3(169.2f, 16.7f, 0f));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing the timer stops UpdateTime from writing to the label after the view is gone.
        SetTimeout.remove(UpdateTime);
    }

    private void initWidget()
    {
        LoadText();
    }

    private void LoadText() {
        int i = 0;
        string[] bg ={
            "SoulBox/bg1",
            "SoulBox/bg2"
        };



        // Cells are placed at x = -260 + i * 520, so two activities sit at -260 and 260. Because
        // bg has two entries, bg[i] needs at most two activities.
        foreach (KeyValuePair<int, ActivityData> vlaue in SoulBoxLotteryMainModel.inst.soulBoxActDict)
        {

            var actData = vlaue.Value;

            GameObject go = NGUITools.AddChild(centerView.gameObject, CellObj);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-260 + i * 520, -44, 0);
            SoulBoxLotteryMainPrefab prefab = go.AddComponent<SoulBoxLotteryMainPrefab>();
            prefab.initWidget(actData, bg[i]);
            i++;
        }
    }

    private void initDJSTime()
    {
        // Runs once right away so the label is filled before the first timer tick, and the
        // contains check prevents a second registration.
        UpdateTime();
        if (!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1, UpdateTime, false, true);
    }

    private void UpdateTime() {
        DateTime now = STime.getNowDateTime();
        // Both the comparison and the subtraction use the end time of the first activity in the
        // main model.
        if (now < SoulBoxLotteryMainModel.inst.endTime)
        {
            TimeSpan c = SoulBoxLotteryMainModel.inst.endTime.Subtract(now);
            activeIsOver = false;

            // Passes whole seconds remaining, so 90061.7 seconds is truncated to 90061.
            timeLabel.text = SoulBoxLotteryMainModel.inst.TransformTimeDHMS((long)c.TotalSeconds);
        }
        else
        {
            // Once the end time has passed, the label shows the end text and the timer is removed,
            // so the label stays fixed.
            timeLabel.text = Lang.get("soulBoxLottery_daojishi_end");
            activeIsOver = true;
            if (SetTimeout.contains(UpdateTime))
                SetTimeout.remove(UpdateTime);
        }
    }

    private void ButCilcked(GameObject obj) {

        switch (obj.name)
        {
            case "RoleWidget1":

                break;
            case "RoleWidget2":

                break;
        }
    }

    public void OnBackClicked(GameObject obj)
    {
        SyncUiEvent e = new SyncUiEvent();
        // The SyncUiEvent is finished only after the close has been dispatched.
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }

    private void OnHelpClicked(GameObject obj)
    {   
        
        // Loads the rules widget under this view and fills it from the rules config.
        CommonRuleWidget _CommonRuleWidget = this.GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mTransform);
        _CommonRuleWidget.SetData(Config.getConfig<SoulBoxLotteryRulesConfig>());
    }
}
