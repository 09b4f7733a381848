/*
 * Runs the world-channel chat panel, which has a text input with a placeholder label, a send
 * button that shows the remaining send count, an emoticon toggle and a recycled scroll list of
 * messages. Awake finds the child controls and registers the scroll view's Init and UpdateItem
 * callbacks, and both callbacks read rows from mChatDataList. InitWorldChat, AddChat and
 * OnGetBeforeInfoEnd rebuild that list from the shared ChatModel, newest first, and tell the
 * scroll view how many rows exist. The send cooldown is kept in ChatModel.CodeTime. OnCode locks
 * the input and the button and starts an iTween, and ChangeTime unlocks them when the tween
 * reaches zero. The base class handles voice mode and sets the cooldown when a voice send response
 * arrives.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ChatWorldWidgets : VoiceBaseWidget
{
    private FUIButton mFaceBtn;
    private Transform face;
    private FUIButton mSendBtn;
    private UIInput mInput;
    private FUILabel mDefLab;
    private FUILabel mSendBtnLabel;
    private UIScrollView mScrollView;
    private FUILabel mToOther;
    private FUIButton mChangeBtn;
    /// <summary>
    /// Decoded text from the last send that the server accepted; sending the same text again starts
    /// the cooldown without a request.
    /// </summary>
    private string mLastInputValue;
    private ChatModel mModel;
    /// <summary>
    /// Rows behind the scroll view, indexed by row number and sorted newest first after each
    /// rebuild; InitItem and UpdateItem index into it directly.
    /// </summary>
    private List<ChatBaseData> mChatDataList = new List<ChatBaseData>();
    private ChatBaseData mChatBaseDataAdd;
    private FUIScrollView mFUIScroll;

    /// <summary>
    /// Template taken from the root view's "me" entry; every row widget is instantiated from it
    /// under mContent.
    /// </summary>
    private Transform mChatMeObj;
    private Transform mContent;

    protected override void Awake()
    {
        base.Awake();

        mFaceBtn = Utils.FindObj<FUIButton>(transform, "Center/FaceBtn");
        face = mFaceBtn.transform.Find("face");
        mSendBtn = Utils.FindObj<FUIButton>(transform, "Center/SendBtn");
        mInput = Utils.FindObj<UIInput>(transform, "Center/Input");
        mDefLab = Utils.FindObj<FUILabel>(transform, "Center/DefLab");
        // Hands the placeholder label to the base class, so voice prompts and recording tips
        // appear in the same spot as the text placeholder.
        desLab = mDefLab;
        mSendBtnLabel = Utils.FindObj<FUILabel>(transform, "Center/SendBtn/Label");
        mScrollView = Utils.FindObj<UIScrollView>(transform, "Down/Content");
        mToOther = Utils.FindObj<FUILabel>(transform, "Center/To/ToOther");
        mChangeBtn = Utils.FindObj<FUIButton>(transform, "Center/To/ChangeBtn");

        // An emoticon pick arrives as a global event whose first argument is appended to the input
        // by SetInputValue.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceOnClick, SetInputValue);

        mContent = mScrollView.transform;
        mFUIScroll = GameUtils.GetScript<FUIScrollView>(transform.Find("Down/Content"));

        // Rows load synchronously with a lineCount of 5 and a node size of 100 by 135; they are
        // built and rebound through the two events registered below.
        mFUIScroll.IsAsyncLoad = false;
        mFUIScroll.lineCount = 5;
        mFUIScroll.nodeWidth = 100;
        mFUIScroll.nodeHeight = 135;

        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);

        mDefLab.text = Lang.get("inputText");

        mModel = ChatModel.inst;

        // Each edit passes through onChange for mask-word filtering; OnDestroy removes this
        // delegate again.
        EventDelegate.Add(mInput.onChange, onChange);
    }

    protected override void Start()
    {
        // Must come before base.Start, because base.Start calls ChatModeSet, which picks the
        // placeholder text and the cooldown timer by channel.
        channelType = ChatModel.ChatChannel.CHAT_CHANNEL_WORLD;
        
        base.Start();

        // Must be set before any row is created, since InitItem instantiates every row from this
        // template.
        mChatMeObj = RootView.ViewInfo.TransfDic["me"];

        mFaceBtn.OnClickCallback = OnClickFace;
        mSendBtn.OnClickCallback = OnClickSend;
        UIEventListener.Get(mInput.gameObject).onClick = OnClickInput;

        mInput.characterLimit = mModel.ChatWordLimitCunt;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.WorldChatFilterLvSet, OnReceiveFilterSet);
    }

    private void OnReceiveFilterSet(params object[] args)
    {
        // The combiner has a single handle, which InitWorldChat finishes after the rebuild; that
        // runs the completion call, which then calls Finish.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() =>
        {
            Finish();
        });
        InitWorldChat(combiner.CreateAsyncHandle());
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Adds to the base mode switch: the placeholder is shown, the text input is hidden in voice
    /// mode, and any typed text is cleared.
    /// </summary>
    protected override void ChatModeSet()
    {
        base.ChatModeSet();
        mDefLab.gameObject.SetActive(true);
        mInput.gameObject.SetActive(!ChatModel.inst.isVoiceModel);
        mInput.value = string.Empty;
    }

    public override void OnSendResponse()
    {
        base.OnSendResponse();
        // The base call has already copied CodeWorldTime into CodeTime, so OnCode locks the panel
        // for the new cooldown.
        SetSendCount();
        OnCode();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDelegate.Remove(mInput.onChange,onChange);
    }

    void onChange()
    {
        // Masked words are replaced with nothing, so they disappear as they are typed; the
        // placeholder shows only while the filtered input is empty.
        mInput.value = GameUtils.ReplaceMaskWord(mInput.value, "");
        mDefLab.gameObject.SetActive(string.IsNullOrEmpty(mInput.value));
    }

    public Transform Face
    {
        get
        {
            return face;
        }
    }

    private void OnCode()
    {
        // Does nothing unless a cooldown is running. Otherwise it closes the emoticon panel,
        // clears and disables the input, its collider and the send button, and tweens from
        // CodeTime to 0 over CodeTime seconds, calling ChangeTime on each update; for example, a
        // CodeTime of 10 gives a ten-second tween from 10 down to 0.
        if (mModel.CodeTime > 0)
        {
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            mDefLab.gameObject.SetActive(true);
            mInput.value = "";
            mDefLab.text = Lang.get("chatCode", mModel.CodeTime.ToString());
            mInput.isSelected = false;
            mInput.enabled = false;
            mSendBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            mInput.GetComponent<BoxCollider>().enabled = false;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", mModel.CodeTime, "to", 0, "onupdate", "ChangeTime", "onupdateTarget", this.gameObject, "time", mModel.CodeTime));
        }
    }

    /// <summary>
    /// Receives the tweened value from iTween. At zero or below it unlocks the input, collider and
    /// button and restores the placeholder for the current mode. Above zero it keeps the input
    /// empty and locked, and the label shows the model's CodeTime truncated to int rather than the
    /// tweened value.
    /// </summary>
    private void ChangeTime(float value)
    {
        int intTime = (int)mModel.CodeTime;
        if (value <= 0)
        {
            mInput.enabled = true;
            mDefLab.text = ChatModel.inst.isVoiceModel ? Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString()) : Lang.get("inputText");
            mSendBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mInput.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            mDefLab.text = Lang.get("chatCode",intTime.ToString());
            mInput.enabled = false;
            mInput.GetComponent<BoxCollider>().enabled = false;
            mInput.isSelected = false;
            mInput.value = "";
        }
       
    }

    /// <summary>
    /// With flag and isDirect set, the input is cleared and the placeholder shown unconditionally.
    /// With flag set and isDirect unset, that happens only when the input is blank, the placeholder
    /// is hidden and no cooldown runs. With flag clear, the placeholder is hidden. Any branch that
    /// acts sets focus to selected.
    /// </summary>
    public void SetInputDefLab(bool flag=false,bool isDirect=false,bool selected=true)
    {
        if (flag)
        {
            if (isDirect)
            {
                mDefLab.gameObject.SetActive(true);
                mInput.value = "";
                mInput.isSelected = selected;
            }
            else
            {
                if (mInput.value.Trim() == "")
                {
                    if (!mDefLab.gameObject.activeSelf)
                    {
                        if (mModel.CodeTime <= 0)
                        {
                            mDefLab.gameObject.SetActive(true);
                            mInput.value = "";
                            mInput.isSelected = selected;
                        }
                    }
                }
            }
        }
        else
        {
            mDefLab.gameObject.SetActive(false);
            mInput.isSelected = selected;
        }
    }

    private void OnClickInput(GameObject go)
    {
        // Clicks during the cooldown are ignored; otherwise the default arguments hide the
        // placeholder and focus the input.
        if (mModel.CodeTime <= 0)
        {
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            SetInputDefLab();
        }
    }

    public void UpdateData(AsyncCombiner.AsyncHandle handle)
    {
        // Refreshes the count label first and rebuilds the list, which finishes the handle; it
        // then locks the panel again if a cooldown is still running.
        SetSendCount();
        InitWorldChat(handle);
        OnCode();
    }

    /// <summary>
    /// Keeps messages from users above the filter level, plus the player's own messages at any
    /// level and the system notices (chat types 1 and 2), which have no sender; a message at
    /// exactly the filter level is dropped.
    /// </summary>
    private List<ChatBaseData> FilterWordByLv(List<ChatBaseData> datas)
    {
        int lv = ChatModel.inst.worldFilterLv;
        List<ChatBaseData> list = new List<ChatBaseData>();
        for (int i = 0; i < datas.Count; ++i)
        {
            if (datas[i].user.Lv > lv || datas[i].user.Uid == UserInfoModel.inst.Uid || datas[i].chatType == 1 || datas[i].chatType == 2)
                list.Add(datas[i]);
        }
        return list;
    }

    private void InitWorldChat(AsyncCombiner.AsyncHandle handle)
    {
        // The model list is sorted in place before filtering, and the filtered copy is then sorted
        // by time descending, so row 0 is the newest message.
        mModel.ChatWorld.OrderByTime();
        mChatDataList = FilterWordByLv(mModel.ChatWorld.ChatList);
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
        // All rows are cleared and recreated for the new count, and InitItem runs for each created
        // index.
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
        // A null handle is accepted, so callers that have no combiner can still rebuild.
        if (handle != null) handle.Finish();
    }

    /// <summary>
    /// With no argument, the model's last entry is taken as the new message; if it is the player's
    /// own, the current title is stamped on it and the entry is remembered. Either way, the rows
    /// are rebuilt from the model's whole world list, not only from the new entry.
    /// </summary>
    public void AddChat(ChatBaseData chatData=null)
    {
        ChatBaseData data;
        if (chatData == null)
        {
            data = mModel.ChatWorld.ChatList[mModel.ChatWorld.Count - 1];
            if (data.user.Uid.Equals(UserInfoModel.inst.Uid))
            {
                data.user.Title = TitleModel.inst.CurTitle;
				mChatBaseDataAdd = data;
            }
        }
        else
            data = chatData;

        mChatDataList = FilterWordByLv(mModel.ChatWorld.ChatList);
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    private void SetSendCount()
    {
        mSendBtnLabel.text = Lang.get("sendMsg", mModel.ChatCount.ToString());
        // Shows the placeholder and clears the input without taking focus.
        SetInputDefLab(true, true, false);
    }

    private void SetInputValue(params object[] args)
    {
        // Emoticons are ignored during the cooldown; otherwise the placeholder is hidden without
        // focusing, and the emoticon text is appended.
        if (mModel.CodeTime <= 0)
        {
            SetInputDefLab(false,false,false);
            mInput.value += args[0].ToString();
        }
    }

    private void OnClickSend(GameObject arg0)
    {
        // In voice mode this only shows a tip. In text mode the checks run in this order: chat
        // allowed, player level, remaining sends, non-blank text, no cooldown, no emoticon
        // rejection; the first check that fails shows its tip and returns.
        if (mModel.isVoiceModel)
            ShowVoiceStateTips();
        else
        {

            // Nothing happens unless the model's world list is on the world channel.
            if (mModel.ChatWorld.ChatChannel == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD)
            {
                if (!mModel.CanChat)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
                    return;
                }
                else if (UserInfoModel.inst.Lv < mModel.ChatUserLvLimit)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("lvLimit"), Vector3.zero);
                    return;
                }
                else
                {
                    if (mModel.ChatCount <= 0)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("sendLimit"), Vector3.zero);
                        return;
                    }
                    else
                    {
                        if (mInput.value.Equals(string.Empty)||mInput.value.Trim()=="")
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
                            return;
                        }
                        else
                        {
                            if (mModel.CodeTime > 0)
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("coldTime"), Vector3.zero);
                                return;
                            }
                            else
                            {
                                if (mModel.CheckEmoticon(mInput.value))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
                                    return;
                                }

                                // The duplicate check compares decoded text. For example, if "hi"
                                // was the last accepted send, sending "hi" again sets CodeTime to
                                // CodeWorldTime, locks the panel and shows the text through
                                // AddTheSameChat without calling ReqChatSengMsg.
                                string sendStr = mModel.DecodeFace(mInput.value);
                                if (!string.IsNullOrEmpty(mLastInputValue))
                                {
                                    if (mLastInputValue.Equals(sendStr))
                                    {
                                        mModel.CodeTime = mModel.CodeWorldTime;
                                        OnCode();
                                        AddTheSameChat(sendStr);
                                        return;
                                    }
                                }

                                // The input stays locked while the request is pending.
                                mInput.enabled = false;
                                mInput.GetComponent<BoxCollider>().enabled = false;
                                mInput.isSelected = false;
                                mModel.ReqChatSengMsg(
                                       () =>
                                       {
                                           // On success, the sent text is recorded for duplicate
                                           // checks, the cooldown is started and the count label
                                           // is refreshed.
                                           mLastInputValue = sendStr;
                                           mModel.CodeTime = mModel.CodeWorldTime;
                                           OnCode();
                                           SetSendCount();
                                       },
                                       ChatModel.ChatChannel.CHAT_CHANNEL_WORLD,
                                       ChatModel.ChatType.CHAT_TYPE_ROLE,
                                       sendStr,
                                       UserInfoModel.inst.Uid);
                            }
                        }
                    }
                }
            }
        }
    }

	private void AddTheSameChat(string sendStr)
	{
		// Reuses the player's own newest model entry and overwrites its content with the repeated text.
		mChatBaseDataAdd = mModel.ChatWorld.ChatList.LastOrDefault(c => c.user.Uid == UserInfoModel.inst.Uid);
		// Nothing is shown if the model holds no message from the player.
		if (mChatBaseDataAdd == null) return;
        mChatBaseDataAdd.chatContent = sendStr;
		// Passing the entry in skips AddChat's title stamping but still rebuilds the full list.
		AddChat(mChatBaseDataAdd);
	}

    private void OnClickFace(GameObject arg0)
    {
        if (mModel.isVoiceModel)
            ShowVoiceStateTips();
        else
        {
            // Toggles the emoticon panel according to the model's open flag.
            if (mModel.ChatFaceIsOpen)
            {
                GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.ChatFaceViewShow);
            }
        }
    }

    void InitItem(params object[] args)
    {
        // args[0] is the row index, and indexes past the list end are ignored. The own-message and
        // other-message branches both instantiate from mChatMeObj. The created object is stored in
        // nodeList at the same index so the scroll view can reuse it.
        if (args == null) return;
        int index = (int)args[0];
        if (index >= mChatDataList.Count) return;

        ChatBaseData data = mChatDataList[index];
        Chat widget;

        if (data.user.Uid == UserInfoModel.inst.Uid)
            widget = GetWidgets<Chat>(mChatMeObj, mContent);
        else
            widget = GetWidgets<Chat>(mChatMeObj, mContent);

        if (widget != null)
            widget.InitChat(data, RootView as ChatView);

        mFUIScroll.nodeList[index] = widget.gameObject;
    }

    /// <summary>
    /// Rebinds the existing row object in args[1] to the data at index args[0]; indexes outside the
    /// list are ignored.
    /// </summary>
    void UpdateItem(params object[] args)
    {
        if (args == null) return;

        int index = (int)args[0];
        if (index >= mChatDataList.Count || index < 0) return;

        GameObject obj = (GameObject)args[1];
        ChatBaseData data = mChatDataList[index];
        Chat widget = obj.GetComponent<Chat>();

        if (widget != null)
            widget.InitChat(data, RootView as ChatView);
    }

    /// <summary>
    /// Appends older messages. Scrolling is re-enabled even for an empty batch. For a non-empty
    /// batch, the SpringPanel is destroyed at once, the entries are merged without removing
    /// duplicates, the list is re-sorted newest first, and it is resized without clearing the
    /// existing rows.
    /// </summary>
    void OnGetBeforeInfoEnd(List<ChatBaseData> _list)
    {
        mScrollView.enabled = true;
        if (_list == null || _list.Count == 0)
            return;
        DestroyImmediate(mScrollView.GetComponent<SpringPanel>());

        mChatDataList.AddRange(_list);
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
        mFUIScroll.ResetLength(mChatDataList.Count);
    }

}
