/*
 * Fills the system chat channel's recycling scroll list from ChatModel.ChatSystem, showing
 * messages newest first. UpdateData rebuilds the cached list and reloads the scroll view, which
 * then raises Init to create nodes and UpdateItem to reuse them by index into that list. When the
 * model reports a positive CodeTime, an iTween countdown starts as well.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

class ChatSystemWidgets : BaseViewWidgets
{
    UIScrollView mScrollView;
    string mLastInputValue;
    ChatModel mModel;
    ChatBaseData mChatBaseDataAdd;
    FUIScrollView mFUIScroll;
    List<ChatBaseData> mChatDataList = new List<ChatBaseData>();
    Transform mChatMeObj;
    Transform mContent;
    protected override void Awake()
    {
        base.Awake();
        mScrollView = Utils.FindObj<UIScrollView>(transform, "Down/Content");
        mContent = mScrollView.transform;
        mFUIScroll = transform.Find("Down/Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        mModel = ChatModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // The message template is taken in Start, so InitItem must not run before Start.
        mChatMeObj = RootView.ViewInfo.TransfDic["me"];
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnCode()
    {
        if(mModel.CodeTime > 0)
        {
            // Counts from CodeTime down to 0 over CodeTime seconds, calling "ChangeTime" by name
            // on this object on every update.
            iTween.ValueTo(gameObject, iTween.Hash(
              "from", mModel.CodeTime,
              "to", 0,
              "onupdate", "ChangeTime",
              "onupdateTarget", gameObject,
              "time", mModel.CodeTime));
        }
    }

    public void UpdateData(AsyncCombiner.AsyncHandle handle)
    {
        InitWorldChat(handle);
        OnCode();
    }

    void InitWorldChat(AsyncCombiner.AsyncHandle handle)
    {
        // Asks the model to order its own list first. The LINQ sort below then builds a separate
        // list sorted by time, newest first, so indexes in this widget follow that new list.
        mModel.ChatSystem.OrderByTime(false);
        this.mChatDataList = mModel.ChatSystem.ChatList;
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
        // Reloads with one slot per message. Unlike the recruit widget, this does not call
        // cleanAll first.
        mFUIScroll.reLoad(mChatDataList.Count);
        if (handle != null)
            handle.Finish();
    }
    
    void InitItem(params object[] args)
    {
        if (args == null) return;
        int index = (int) args[0];
        // Indexes past the end of the cached list are ignored and get no node.
        if (index >= mChatDataList.Count) return;
        ChatBaseData data = mChatDataList[index];
        Chat chat;
        if (data.user.Uid == UserInfoModel.inst.Uid)
            chat = GetWidgets<Chat>(mChatMeObj, mContent);
        else
            chat = GetWidgets<Chat>(mChatMeObj, mContent);
        if (chat != null)
            chat.InitChat(data, RootView as ChatView);
        // Records the created node so the scroll view can pass it back to UpdateItem when
        // recycling.
        mFUIScroll.nodeList[index] = chat.gameObject;
    }

    void UpdateItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        // A recycled node is rebound to the message at its new index. Out-of-range indexes leave
        // it untouched.
        if (index >= mChatDataList.Count || index < 0) return;
        GameObject go = (GameObject)args[1];
        ChatBaseData data = mChatDataList[index];
        Chat chat = go.GetComponent<Chat>();
        if (chat != null)
            chat.InitChat(data, RootView as ChatView);
    }
}
