/*
 * A help window with two tabs, weekly and final ranking. Each tab has a table of description lines
 * and a scroll list of reward rows. Both tabs read the help config table, split by its type field
 * into weekHelp, weekAward, overHelp and overAward. Start wires the buttons and each scroll view's
 * Init and UpdateItem events, which create or refresh PTPVPWeek or PTPVPOver rows by index. It
 * then opens the weekly tab, and OnDestroy removes those scroll events. A tab's content is built
 * the first time the tab is shown and kept on later switches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 周终排行
/// scene_ui/GalaxyRTPVPView/RTPVPHelpWidget.prefab
/// </summary>
public class RTPVPHelpWidget : BaseViewWidgets
{
    public const string PREFAB_PATH = "GalaxyRTPVPView/RTPVPHelpWidget";
    FUIButton mExitBtn;

    Transform mTextPre;
    Transform mItemPre;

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

    List<GalaxyRTPVPHelpConfig> mWeeks;
    List<GalaxyRTPVPHelpConfig> mOvers;

    protected override void Awake()
    {
        base.Awake();
        InitComponents();
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = OnClickClose;
        mWeekBtn.OnClickCallback = OnClickWeekEvent;
        mOverBtn.OnClickCallback = OnClickOverEvent;
        mWFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitWeeks);
        mWFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateWeeks);
        mOFScrollView.AddEvent(eFUIScrollViewEvent.Init, InitOvers);
        mOFScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateOvers);
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mWFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitWeeks);
        mWFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateWeeks);
        mOFScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitOvers);
        mOFScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateOvers);
    }

    private void InitComponents()
    {
        Transform mContent = transform.Find("Content");
        mExitBtn = find<FUIButton>(mContent, "exitBtn");
        mWeekBtn = find<FUIButton>(mContent, "tab/week");
        mOverBtn = find<FUIButton>(mContent, "tab/over");
        mTextPre = mContent.Find("prefab/text");
        mWeekPre = mContent.Find("prefab/week");
        mOverPre = mContent.Find("prefab/over");
        // The reward item prefab comes from the view's TransfDic rather than the Content
        // hierarchy. It is handed to every row for its reward items.
        mItemPre = ViewInfo.TransfDic["item"];


        mWeekRoot = mContent.Find("root/week");
        mWTable = find<UITable>(mWeekRoot, "desc/Table");
        mWFScrollView = find<FUIScrollView>(mWeekRoot, "give/F");

        mOverRoot = mContent.Find("root/over");
        mOTable = find<UITable>(mOverRoot, "desc/Table");
        mOFScrollView = find<FUIScrollView>(mOverRoot, "give/F");
    }

    private void InitView()
    {
        OnClickWeekEvent(null);
    }

    /// <summary>
    /// When click is true, selectBg is shown and normalBg is hidden; when it is false, the reverse.
    /// </summary>
    private void BtnChnage(FUIButton btn , bool click) 
    {
        GameObject normalBg = btn.transform.Find("normalBg").gameObject;
        GameObject selectBg = btn.transform.Find("selectBg").gameObject;
        normalBg.SetActive(!click);
        selectBg.SetActive(click);
    }

    /// <summary>
    /// Scans the whole help table on each call. The result keeps the dictionary's enumeration
    /// order, and an unknown type returns an empty list.
    /// </summary>
    private List<GalaxyRTPVPHelpConfig> GetConfigWithType(string type) 
    {
        List<GalaxyRTPVPHelpConfig> tempcfgs = new List<GalaxyRTPVPHelpConfig>();
        Dictionary<string, ConfigData> cfgs = Config.getConfig<GalaxyRTPVPHelpConfig>();
        foreach (KeyValuePair<string, ConfigData> keyValue in cfgs)
        {
            GalaxyRTPVPHelpConfig cfg = (GalaxyRTPVPHelpConfig)keyValue.Value;
            if (cfg.type.Equals(type))
            {
                tempcfgs.Add(cfg);
            }
        }
        return tempcfgs;
    }

    private void InitWeekMessage() 
    {
        // The award list is loaded once and cached, because the Init and UpdateItem handlers index
        // into it.
        if(mWeeks == null)
        {
            mWeeks = GetConfigWithType("weekAward");
        }

        // The child-count checks keep repeated clicks on the tab from adding the description lines
        // or reward rows a second time.
        if (mWTable.transform.childCount <= 0)
            SetWeekHelpDesc();
        if(mWFScrollView.transform.childCount <= 0)
        {
            mWFScrollView.cleanAll();
            // reLoad receives the number of weekly award entries, which is the index range that
            // InitWeeks and UpdateWeeks serve.
            mWFScrollView.reLoad(mWeeks.Count);
        }
    }

    private void SetWeekHelpDesc() 
    {
        List<GalaxyRTPVPHelpConfig> tempcfgs = GetConfigWithType("weekHelp");
        for (int i = 0; i < tempcfgs.Count; i++)
        {
            GameObject mText = NGUITools.AddChild(mWTable.gameObject, mTextPre.gameObject);
            (mText.GetComponentInChildren<FUILabel>()).text = tempcfgs[i].desc;
        }
        mWTable.Reposition();
    }

    private void InitWeeks(params object[] args) 
    {
        // args[0] is the row index. The new row is stored in nodeList at that index.
        int idx = (int)args[0];
        if (idx > mWeeks.Count) return;
        PTPVPWeek item = GetWidgets<PTPVPWeek>(mWeekPre, mWFScrollView.transform);
		item.InitView(mWeeks[idx], mItemPre);
        mWFScrollView.nodeList[idx] = item.gameObject;
    }

    private void UpdateWeeks(params object[] args) 
    {
        int idx = (int)args[0];
        if (idx > mWeeks.Count) return;
        // args[1] must be a row carrying PTPVPWeek. It is reused with the entry at the new index.
        GameObject go = (GameObject)args[1];
        PTPVPWeek item = go.GetComponent<PTPVPWeek>();
        item.UpdateView(mWeeks[idx]);
    }

    private void InitOverMessage() 
    {
        if(mOvers == null)
        {
            // This cache is separate from mWeeks, so each tab loads only its own award entries.
            mOvers = GetConfigWithType("overAward");
        }

        if (mOTable.transform.childCount <= 0)
            SetOverHelpDesc();
        if (mOFScrollView.transform.childCount <= 0)
        {
            mOFScrollView.cleanAll();
            // reLoad receives the number of final award entries, which is the index range that
            // InitOvers and UpdateOvers serve.
            mOFScrollView.reLoad(mOvers.Count);
        }
    }

    private void SetOverHelpDesc() 
    {
        List<GalaxyRTPVPHelpConfig> tempcfgs = GetConfigWithType("overHelp");
        for (int i = 0; i < tempcfgs.Count; i++)
        {
            GameObject mText = NGUITools.AddChild(mOTable.gameObject, mTextPre.gameObject);
            (mText.GetComponentInChildren<FUILabel>()).text = tempcfgs[i].desc;
        }
        mOTable.Reposition();
    }

    private void InitOvers(params object[] args)
    {
        // This works like InitWeeks, but with PTPVPOver rows built from the overAward entries.
        int idx = (int)args[0];
        if (idx > mOvers.Count) return;
        PTPVPOver item = GetWidgets<PTPVPOver>(mOverPre, mOFScrollView.transform);
		item.InitView(mOvers[idx], mItemPre);
        mOFScrollView.nodeList[idx] = item.gameObject;
    }

    private void UpdateOvers(params object[] args)
    {
        int idx = (int)args[0];
        if (idx > mOvers.Count) return;
        // args[1] must be a row carrying PTPVPOver.
        GameObject go = (GameObject)args[1];
        PTPVPOver item = go.GetComponent<PTPVPOver>();
        item.UpdateView(mOvers[idx]);
    }

    private void OnClickClose(GameObject go) 
    {
        Close();
    }

    /// <summary>
    /// InitView also calls this with null, so the weekly tab is the default. The argument is not
    /// read.
    /// </summary>
    private void OnClickWeekEvent(GameObject go)
    {
        mWeekRoot.gameObject.SetActive(true);
        mOverRoot.gameObject.SetActive(false);

        BtnChnage(mWeekBtn, true);
        BtnChnage(mOverBtn, false);

        InitWeekMessage();
    }

    private void OnClickOverEvent(GameObject go)
    {
        // This mirrors the weekly tab: it swaps the roots and button looks, then builds the
        // final-ranking content if it has not been built yet.
        mWeekRoot.gameObject.SetActive(false);
        mOverRoot.gameObject.SetActive(true);

        BtnChnage(mWeekBtn, false);
        BtnChnage(mOverBtn, true);

        InitOverMessage();
    }
}
