/*
 * Fills the recruit chat channel's recycling scroll list from ChatModel.ChatRecruit and lets the
 * player tap a message to open its God Trial team. The scroll view raises Init to create nodes and
 * UpdateItem to reuse them, and both read the same cached mChatDataList. Both UpdateData and the
 * GodTrialFiveRefresh event rebuild that list from the model. Awake registers the scroll events
 * and OnDestroy removes them together with the global event. When the model reports a positive
 * CodeTime, an iTween countdown starts as well.
 */
using System.Collections.Generic;
using UnityEngine;

class ChatRecruitWidgets : BaseViewWidgets
{
    UIScrollView mScrollView;
    string mLastInputValue;
    ChatModel mModel;
    ChatBaseData mChatBaseDataAdd;
    FUIScrollView mFUIScroll;
    List<ChatBaseData> mChatDataList = new List<ChatBaseData>();
    Transform mChatMeObj;
    Transform mContent;

    public override void Init()
    {
        base.Init();
        // Templates for message nodes come from the root view's "me" transform. InitItem needs
        // this set first.
        mChatMeObj = RootView.ViewInfo.TransfDic["me"];
    }
 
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

        GlobalEvent.add(eEventName.GodTrialFiveRefresh, OnFiveRefresh);
    }

    void OnFiveRefresh(object[] args)
    {
        mChatDataList = mModel.ChatRecruit.ChatList;
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        GlobalEvent.remove(eEventName.GodTrialFiveRefresh, OnFiveRefresh);
    }

    void OnCode()
    {
        // Runs the value from CodeTime down to 0 over CodeTime seconds and calls "ChangeTime" by
        // name on this object on every update. For example, a CodeTime of 5 counts from 5 to 0
        // over 5 seconds.
        if(mModel.CodeTime > 0)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
              "from", mModel.CodeTime,
              "to", 0,
              "onupdate", "ChangeTime",
              "onupdateTarget", gameObject,
              "time", mModel.CodeTime));
        }
    }

    public void UpdateData(AsyncCombiner.AsyncHandle handle = null)
    {
        InitRecruitChat(handle);
        OnCode();
    }

    void InitRecruitChat(AsyncCombiner.AsyncHandle handle)
    {
        mChatDataList = mModel.ChatRecruit.ChatList;
        mFUIScroll.cleanAll();
        // Clears the old nodes before reloading, so each rebuild starts from an empty scroll view
        // with one slot per message.
        mFUIScroll.reLoad(mChatDataList.Count);
        if(handle != null)
            handle.Finish();
    }

    void OnClickGodTrialMsg(GameObject arg0)
    {
        // Recovers the message from the node's grandparent name, read as a 1-based index into the
        // model's recruit list, not the cached list. For example, a name of "3" selects element 2.
        ChatBaseData data = ChatModel.inst.ChatRecruit.ChatList[arg0.transform.parent.parent.name.ToInt() - 1];
        if(data != null)
        {
            // Passes Close as a callback so whoever handles the click can close this chat panel.
            GlobalEvent.dispatch(eEventName.GodTrialMsgClick, data, new CallBack(Close));
        }
    }

    void InitItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        if (index >= mChatDataList.Count) return;
        ChatBaseData data = mChatDataList[index];
        Chat chat = GetWidgets<Chat>(mChatMeObj, mContent);
        if (chat != null)
            chat.InitChat(data, RootView as ChatView);
        // Records the created node so the scroll view can recycle it later through UpdateItem.
        mFUIScroll.nodeList[index] = chat.gameObject;

        Transform word = chat.transform.Find("Info/Word");
        BoxCollider box = word.gameObject.AddComponent<BoxCollider>();
        // The collider makes the message text clickable, and UIDragScrollView keeps drags on it
        // scrolling the list.
        UIDragScrollView uiDragSc = word.gameObject.AddComponent<UIDragScrollView>();
        UIWidget uw = word.GetComponent<UIWidget>();
        box.size = uw.localSize;
        // Offsets the collider's center by half the widget size. For example, a 200x40 widget
        // moves the center by (+100, -20).
        box.center = new Vector3(box.center.x + uw.localSize.x / 2, box.center.y - uw.localSize.y / 2);
        UIEventListener.Get(box.gameObject).onClick = OnClickGodTrialMsg;

        if (data.teamID == null)
            box.enabled = false;
        

        if(ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_RECRUIT)
        {
            FUILabel m_WordLabel = word.GetComponent<FUILabel>();
            m_WordLabel.color = Color.white;
            m_WordLabel.fontSize = 26;
        }
    }

    void UpdateItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        // Recycled nodes already carry the BoxCollider added in InitItem. Here it is only
        // re-enabled or disabled to match the new message's teamID.
        if (index >= mChatDataList.Count || index < 0) return;
        GameObject go = args[1] as GameObject;
        Chat chat = go.GetComponent<Chat>();
        ChatBaseData data = mChatDataList[index];
        if (chat != null)
            chat.InitChat(data, RootView as ChatView);
        BoxCollider box = go.transform.Find("Info/Word").GetComponent<BoxCollider>();
        box.enabled = data.teamID != null;
    }
}
