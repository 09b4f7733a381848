/*
 * Popup that lists award log entries in a scroll view. InitView sets the title and stores the
 * list, then reloads the scroll with the entry count. The scroll's Init and UpdateItem events then
 * call items to build or refill the row for each index. AwardLogInfo holds one row's data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LotteryLogWidget : BaseViewWidgets
{
    FUIButton cloese;
    GameObject item;
    FUILabel title;
    FUIScrollView m_Scroll;
    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform.Find("Container");
        cloese = trans.Find("Cloes").GetComponent<FUIButton>();
        title = trans.Find("Title_BG/Label").GetComponent<FUILabel>();
         item = trans.Find("item").gameObject;
         m_Scroll = trans.Find("Root/Container/Scroll View").GetComponent<FUIScrollView>();
    }
    protected override void Start()
    {
        base.Start();
        cloese.OnClickCallback = delegate(GameObject g)
        {
            Close();
        };
        m_Scroll.AddEvent(eFUIScrollViewEvent.Init, itemShow);
        m_Scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.Init, itemShow);
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
    }
    private List<AwardLogInfo> infos;
    public void InitView(List<AwardLogInfo> logList, string titleName = null)
    {
        if (string.IsNullOrEmpty(titleName))
            title.text = Lang.get("lottery_show_award");
        else
            title.text = titleName;
        infos = logList;
        m_Scroll.cleanAll();
        // The scroll is cleared and reloaded with the list's count, so logList must not be null;
        // an empty list loads no rows.
        m_Scroll.reLoad(infos.Count);
        m_Scroll.transform.parent.Find("Outline").gameObject.SetActive(false);
        m_Scroll.IsAsyncLoad = false;
    }
    private void itemShow(params object[] obj)
    {
        // Init passes only the index, so a new row is cloned from the item template and stored in
        // nodeList at that index.
        int index = (int)obj[0];
        GameObject go = items(index, null);
        m_Scroll.nodeList[index] = go;
    }
    void Updatitem(params object[] obj)
    {
        int index = (int)obj[0];
        // UpdateItem passes an existing row, which is refilled in place rather than cloned.
        GameObject go = (GameObject)obj[1];
        items(index, go);
    }
    GameObject items(int index, GameObject go)
    {
        if (go == null)
            go = NGUITools.AddChild(this.m_Scroll.gameObject, item);
        go.transform.Find("time").GetComponent<FUILabel>().setText(infos[index].time.ToString("yyyy-MM-dd HH:mm"));
        var s = "";
        var info = infos[index];
        // The text key is "lottery_log_" plus the type, e.g. type 3 reads lottery_log_3; types
        // above 2 pass eggs as an extra argument between name and arg1.
        if (info.type > 2)
        {
            s = Lang.get("lottery_log_" + info.type, info.name, info.eggs, info.arg1, info.arg2);
            go.transform.Find("info").GetComponent<FUILabel>().setText(s);
        }
        else
        {
            s = Lang.get("lottery_log_" + info.type, info.name, info.arg1, info.arg2);
            go.transform.Find("info").GetComponent<FUILabel>().setText(s);
        }
        return go;
    }
}
/// <summary>
/// One log row: a timestamp, a name, a type that picks the text key, two text arguments, and eggs,
/// which only types above 2 use.
/// </summary>
public class AwardLogInfo
{
    public DateTime time;
    public string name;
    public int type;
    public string arg1;
    public string arg2;
    public string eggs;
}
