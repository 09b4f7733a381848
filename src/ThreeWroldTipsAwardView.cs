/*
 * Shows a two-tab help panel, one tab for weekly awards and one for overall awards; each tab has a
 * description table and a scrolling award list, both filled from ThreeWorldHelpConfig entries
 * picked by their type string. Start wires the buttons and the Init/UpdateItem events of both
 * scroll views, then opens the week tab; OnDestroy removes the same four scroll handlers.
 * Switching tabs swaps the active root, swaps the button highlight, fills that tab's content if
 * needed and sets the title and info text. Content is built at most once per tab, because the
 * config lists are cached and the table and list are filled only while they have no children. The
 * scroll view calls the Init handlers to create the row for an index and the Update handlers to
 * refill an existing row with another index's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreeWroldTipsAwardView : BaseViewWidgets
{
    FUIButton mExitBtn;
    Transform mTextPre;
    Transform mItemPre;
    FUILabel title;
    FUILabel info;

    Transform mWeekRoot;
    Transform mWeekPre;
    UITable mWTable;
    FUIButton mWeekBtn;
    FUIScrollView mWFScrollView;

    Transform mOverRoot;
    Transform mOverPre;
    UITable mOTable;
    FUIButton mOverBtn;
    FUIScrollView mOFScrollView;

    /// <summary>
    /// Both lists stay null until their tab is first opened. Scroll callbacks index straight into
    /// them, so a row index is a position in these lists.
    /// </summary>
    List<ThreeWorldHelpConfig> mWeeks;
    List<ThreeWorldHelpConfig> mOvers;

    protected override void Awake()
    {
        base.Awake();
        // Components are found in Awake, so every field is set before Start assigns callbacks and
        // opens the first tab.
        InitComponents();
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = OnClickClose;
        mWeekBtn.OnClickCallback = OnClickWeekEvent;
        mOverBtn.OnClickCallback = OnClickOverEvent;
        // These handlers are registered before InitView, which reaches reLoad on the week list.
        mWFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitWeeks);
        mWFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateWeeks);
        mOFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitOvers);
        mOFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateOvers);

        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same delegates that Start added, since method groups on the same instance
        // and method compare equal.
        mWFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitWeeks);
        mWFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateWeeks);
        mOFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitOvers);
        mOFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateOvers);
    }

    void InitComponents()
    {
        Transform content = transform.Find("Content");
        mExitBtn = find<FUIButton>(content, "exitBtn");
        mWeekBtn = find<FUIButton>(content, "tab/week");
        mOverBtn = find<FUIButton>(content, "tab/over");
        mTextPre = content.Find("prefab/text");
        mWeekPre = content.Find("prefab/week");
        mOverPre = content.Find("prefab/over");
        // The reward item template comes from ViewInfo.TransfDic rather than this hierarchy; it is
        // passed to every TwWeek and TwOver row.
        mItemPre = ViewInfo.TransfDic["item"];
        mWeekRoot = content.Find("root/week");
        mWTable = find<UITable>(mWeekRoot, "desc/Table");
        mWFScrollView = find<FUIScrollView>(mWeekRoot, "give/F");
        mOverRoot = content.Find("root/over");
        mOTable = find<UITable>(mOverRoot, "desc/Table");
        mOFScrollView = find<FUIScrollView>(mOverRoot, "give/F");
        title = transform.Find("Content/bg/title/Label").GetComponent<FUILabel>();
        info = transform.Find("Content/Info").GetComponent<FUILabel>();
    }

    void InitView()
    {
        OnClickWeekEvent(null);
    }

    /// <summary>
    /// The button must have children named normalBg and selectBg; Transform.Find returns null for a
    /// missing child, and reading gameObject from it then throws.
    /// </summary>
    void BtnChnage(FUIButton btn, bool click)
    {
        GameObject normalBg = btn.transform.Find("normalBg").gameObject;
        GameObject selectBg = btn.transform.Find("selectBg").gameObject;
        normalBg.SetActive(!click);
        selectBg.SetActive(click);
    }

    /// <summary>
    /// Scans every ThreeWorldHelpConfig entry and keeps those whose type matches exactly, in
    /// dictionary enumeration order; if nothing matches, it returns an empty list. Every value must
    /// be a ThreeWorldHelpConfig, because the as-cast gives null otherwise and cfg.type then
    /// throws.
    /// </summary>
    List<ThreeWorldHelpConfig> GetConfigWithType(string type)
    {
        List<ThreeWorldHelpConfig> list = new List<ThreeWorldHelpConfig>();
        Dictionary<string, ConfigData> dictionary = Config.getConfig<ThreeWorldHelpConfig>();
        foreach (var kv in dictionary)
        {
            var cfg = kv.Value as ThreeWorldHelpConfig;
            if (cfg.type.Equals(type))
            {
                list.Add(cfg);
            }
        }
        return list;
    }

    void InitWeekMessage()
    {
        if (mWeeks == null)
        {
            mWeeks = GetConfigWithType("weekAward");
        }
        // After SetWeekHelpDesc adds rows, the table has children, so later visits to the tab skip
        // rebuilding the description.
        if (mWTable.transform.childCount <= 0)
        {
            SetWeekHelpDesc();
        }
        if (mWFScrollView.transform.childCount <= 0)
        {
            mWeekBtn.gameObject.SetActive(true);
            mWFScrollView.cleanAll();
            // The list is sized to the award count; with no weekAward entries this is reLoad(0).
            mWFScrollView.reLoad(mWeeks.Count);
        }
    }

    void SetWeekHelpDesc()
    {
        // Each weekHelp entry becomes one clone of the text template, with its desc placed in the
        // clone's first FUILabel. Reposition runs once, after all rows are added.
        List<ThreeWorldHelpConfig> list = GetConfigWithType("weekHelp");
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(mWTable.gameObject, mTextPre.gameObject);
            go.GetComponentInChildren<FUILabel>().text = list[i].desc;
        }
        mWTable.Reposition();
    }

    void InitWeeks(params object[] args)
    {
        // args[0] is the row index. A new TwWeek is created under the scroll view, and its
        // GameObject is stored in nodeList[index] for the scroll view to reuse.
        int index = (int)args[0];
        if (index > mWeeks.Count) return;
        TwWeek item = GetWidgets<TwWeek>(mWeekPre, mWFScrollView.transform);
        item.InitView(mWeeks[index], mItemPre);
        mWFScrollView.nodeList[index] = item.gameObject;
    }

    void UpdateWeeks(params object[] args)
    {
        int index = (int)args[0];
        if (index > mWeeks.Count) return;
        // args[1] is an existing row GameObject, so only its data is refreshed and no object is
        // created.
        var go = (GameObject)args[1];
        TwWeek item = go.GetComponent<TwWeek>();
        item.UpdateView(mWeeks[index]);
    }

    void InitOverMessage()
    {
        if (mOvers == null)
        {
            mOvers = GetConfigWithType("overAward");
        }
        if (mOTable.transform.childCount <= 0)
        {
            SetOverHelpDesc();
        }
        // Same once-only pattern as the week tab, using overAward entries and TwOver rows.
        if (mOFScrollView.transform.childCount <= 0)
        {
            mOverBtn.gameObject.SetActive(true);
            mOFScrollView.cleanAll();
            mOFScrollView.reLoad(mOvers.Count);
        }
    }

    void SetOverHelpDesc()
    {
        List<ThreeWorldHelpConfig> list = GetConfigWithType("overHelp");
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(mOTable.gameObject, mTextPre.gameObject);
            go.GetComponentInChildren<FUILabel>().text = list[i].desc;
        }
        mOTable.Reposition();
    }

    void InitOvers(params object[] args)
    {
        int index = (int)args[0];
        if (index > mOvers.Count) return;
        TwOver item = GetWidgets<TwOver>(mOverPre, mOFScrollView.transform);
        item.InitView(mOvers[index], mItemPre);
        mOFScrollView.nodeList[index] = item.gameObject;
    }

    void UpdateOvers(params object[] args)
    {
        int index = (int)args[0];
        if (index > mOvers.Count) return;
        var go = (GameObject)args[1];
        TwOver item = go.GetComponent<TwOver>();
        item.UpdateView(mOvers[index]);
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// The GameObject argument is unused, which lets InitView call this with null to open the week
    /// tab by default.
    /// </summary>
    private void OnClickWeekEvent(GameObject go)
    {
        mWeekRoot.gameObject.SetActive(true);
        mOverRoot.gameObject.SetActive(false);
        BtnChnage(mWeekBtn, true);
        BtnChnage(mOverBtn, false);
        InitWeekMessage();
        // Each tab sets its own localized title and info keys.
        title.setText(Lang.get("PTPVP_Hint_00"));
        info.setText(Lang.get("Arena_ver"));
    }

    private void OnClickOverEvent(GameObject go)
    {
        mWeekRoot.gameObject.SetActive(false);
        mOverRoot.gameObject.SetActive(true);
        BtnChnage(mWeekBtn, false);
        BtnChnage(mOverBtn, true);
        InitOverMessage();
        title.setText(Lang.get("PTPVP_Hint_01"));
        info.setText(Lang.get("PTPVP_Hint_04"));
    }
}
