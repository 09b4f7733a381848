/*
 * Lists server names in a scrolling window. Start reads the model's server list once and reloads
 * the scroll with its count. The scroll then calls back to create rows or refill recycled ones,
 * and each row's label is set to the server name at the given index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildDefinitelyServerView : BaseViewWidgets
{
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mModel = GuildDefinitelyModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mTittle.setText(Lang.get("GuildDefinitely_serverGroup"));
        mData = mModel.ServerList;
        mCloseBtn.OnClickCallback = (go) => {
            Close();
        };
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mScroll.reLoad(mData.Count);
    }

    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject obj = InitOneItem(mData[index], null);
        // The new row is stored in nodeList so the scroll can hand it back to OnUpdateItem when it
        // recycles that row.
        mScroll.nodeList[index] = obj;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = (GameObject)args[1];
        InitOneItem(mData[index], go);
    }

    /// <summary>
    /// Creates a row from the mItem template when obj is null, and otherwise just relabels the row
    /// it was given.
    /// </summary>
    private GameObject InitOneItem(string name, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);
        Transform trans = obj.transform;
        trans.Find("server").GetComponent<FUILabel>().setText(name);
        return obj;
    }

    Transform mContent;
    FUIScrollView mScroll;
    GameObject mItem;
    FUIButton mCloseBtn;
    FUILabel mTittle;
    List<string> mData = new List<string>();
    GuildDefinitelyModel mModel;
}
