/*
 * Shows and sends one private conversation. ChatToPerson records the target on the widget and in
 * ChatModel, then rebuilds the scroll list from the model's private ChatData, newest first.
 * AddChat repeats that rebuild whenever a message arrives. The scroll view calls InitItem to
 * create each Chat row from the "me" template and UpdateItem to rebind a reused row. OnClickSend
 * runs a chain of checks and then sends the decoded text to the target's uid on the private
 * channel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The private conversation panel of the chat screen: the messages exchanged with one player,
/// newest first, and the input that sends to that player (laid out like the team panel).
/// </summary>
public class ChatPrivateWidgets : VoiceBaseWidget
{
    private FUIButton mFaceBtn;
    private Transform face;
    private FUIButton mSendBtn;
    private UIInput mInput;
    private FUILabel mDefLab;
    private FUILabel mToOther;

    private FUIScrollView mFUIScroll;
    private Transform mContent;
    private Transform mChatMeObj;

    private ChatModel mModel;
    private ChatView mChatView;
    private ChatBaseData mTarget;
    private string mLastInputValue;
    private List<ChatBaseData> mChatDataList = new List<ChatBaseData>();

    protected override void Awake()
    {
        base.Awake();
        mFaceBtn = Utils.FindObj<FUIButton>(transform, "Center/FaceBtn");
        face = mFaceBtn.transform.Find("face");
        mSendBtn = Utils.FindObj<FUIButton>(transform, "Center/SendBtn");
        mInput = Utils.FindObj<UIInput>(transform, "Center/Input");
        mDefLab = Utils.FindObj<FUILabel>(transform, "Center/DefLab");
        desLab = mDefLab;
        mToOther = Utils.FindObj<FUILabel>(transform, "Center/To/ToOther");
        mFUIScroll = GameUtils.GetScript<FUIScrollView>(transform.Find("Down/Content"));
        mContent = mFUIScroll.transform;
        mFUIScroll.IsAsyncLoad = false;
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        // Picks from the face panel arrive here as text appended to the input.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceOnClick, SetInputValue, false);
        mDefLab.text = Lang.get("inputText");
        mModel = ChatModel.inst;
        EventDelegate.Add(mInput.onChange, OnInputChange);
    }

    protected override void Start()
    {
        // This is set before base.Start runs.
        channelType = ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE;
        base.Start();
        // This is the row template that InitItem clones for every message, whoever sent it.
        mChatMeObj = RootView.ViewInfo.TransfDic["me"];
        mFaceBtn.OnClickCallback = OnClickFace;
        mSendBtn.OnClickCallback = OnClickSend;
        // The model's word limit defaults to 60 characters.
        mInput.characterLimit = mModel.ChatWordLimitCunt;
    }

    protected override void ChatModeSet()
    {
        base.ChatModeSet();
        mDefLab.gameObject.SetActive(true);
        // In voice mode the text input is hidden, but the placeholder label stays visible.
        mInput.gameObject.SetActive(!ChatModel.inst.isVoiceModel);
        mInput.value = string.Empty;
    }

    /// <summary>Emoji panel anchor.</summary>
    public Transform Face
    {
        get { return face; }
    }

    /// <summary>Opens the conversation with the sender of chatBaseData; handle finishes once it is listed.</summary>
    public void ChatToPerson(ChatBaseData chatBaseData, ChatView chatView, AsyncCombiner.AsyncHandle handle)
    {
        mTarget = chatBaseData;
        mChatView = chatView;
        // ChatModel.SendAudioMsg reads currentPrivateTarget and CurrentChatChanel, so recorded
        // clips also go to this player.
        mModel.currentPrivateTarget = chatBaseData;
        mModel.ChatPrivate.CurrentPrivateData = chatBaseData;
        mModel.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE;
        if (mToOther != null) mToOther.text = chatBaseData.user.Nickname;
        // Only this entry is marked read, so ChatModel.CheckIsHasPrivateChat can still report
        // other unread private messages.
        chatBaseData.isLook = true;
        Reload();
        SetInputDefLab(true, true, false);
        if (handle != null) handle.Finish();
    }

    /// <summary>A new message of this conversation arrived (or was sent): the list is rebuilt.</summary>
    public void AddChat(ChatBaseData chatData)
    {
        // Until ChatToPerson has chosen a target, arrivals are ignored; otherwise the argument is
        // unused and the whole list is re-read from the model.
        if (mTarget == null) return;
        Reload();
    }

    void Reload()
    {
        // The list is sorted by time, descending, so index 0 is the newest message.
        mChatDataList = mModel.ChatPrivate.GetChatListByUid2(mTarget).OrderByDescending(s => s.time).ToList();
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    /// <summary>flag true restores the placeholder (isDirect also clears the text); false hides it for typing.</summary>
    public void SetInputDefLab(bool flag = false, bool isDirect = false, bool selected = true)
    {
        if (flag)
        {
            // With flag true and isDirect false, typed text such as "hi" is kept and nothing
            // changes; only blank input is reset.
            if (isDirect || mInput.value.Trim() == "")
            {
                mDefLab.gameObject.SetActive(true);
                mInput.value = "";
                mInput.isSelected = selected;
            }
        }
        else
        {
            mDefLab.gameObject.SetActive(false);
            mInput.isSelected = selected;
        }
    }

    private void OnInputChange()
    {
        // Masked words are replaced on every edit, and the placeholder shows only while the input
        // is empty.
        mInput.value = GameUtils.ReplaceMaskWord(mInput.value);
        mDefLab.gameObject.SetActive(string.IsNullOrEmpty(mInput.value));
    }

    private void SetInputValue(params object[] args)
    {
        // The placeholder is hidden without focusing the input, so the face panel keeps the
        // player's attention.
        SetInputDefLab(false, false, false);
        mInput.value += args[0].ToString();
    }

    private void OnClickFace(GameObject go)
    {
        // The model's ChatFaceIsOpen flag decides whether a click closes or opens the face panel.
        if (mModel.isVoiceModel) ShowVoiceStateTips();
        else if (mModel.ChatFaceIsOpen) GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
        else GlobalEvent.dispatch(eEventName.ChatFaceViewShow);
    }

    private void OnClickSend(GameObject go)
    {
        if (mModel.isVoiceModel)
        {
            ShowVoiceStateTips();
            return;
        }
        if (mTarget == null) return;
        if (!mModel.CanChat)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
            return;
        }
        // With the default limit, a player below level 10 cannot send.
        if (UserInfoModel.inst.Lv < mModel.ChatUserLvLimit)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("lvLimit"), Vector3.zero);
            return;
        }
        if (string.IsNullOrEmpty(mInput.value.Trim()))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
            return;
        }
        // Sending is refused when one face repeats three times in a row, e.g. "#7#7#7".
        if (mModel.CheckEmoticon(mInput.value))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
            return;
        }
        string sendStr = mModel.DecodeFace(mInput.value);
        // mLastInputValue is set only after a send succeeds, so sending the same decoded text
        // twice in a row is silently dropped.
        if (sendStr.Equals(mLastInputValue)) return;
        mModel.ReqChatSengMsg(() =>
        {
            // The text is recorded before the destroyed-widget check, so the duplicate guard holds
            // even if the panel closed while the request was pending.
            mLastInputValue = sendStr;
            if (this == null) return;
            SetInputDefLab(true, true, false);
        }, ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE, ChatModel.ChatType.CHAT_TYPE_ROLE, sendStr, mTarget.user.Uid);
    }

    private void InitItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        if (index >= mChatDataList.Count) return;
        Chat chat = GetWidgets<Chat>(mChatMeObj, mContent);
        if (chat == null) return;
        chat.InitChat(mChatDataList[index], mChatView);
        // Storing the node in nodeList lets the scroll view pass it back to UpdateItem as args[1]
        // when it reuses the row.
        mFUIScroll.nodeList[index] = chat.gameObject;
    }

    private void UpdateItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        // Negative indexes are rejected here, unlike in InitItem.
        if (index < 0 || index >= mChatDataList.Count) return;
        Chat chat = ((GameObject)args[1]).GetComponent<Chat>();
        if (chat != null) chat.InitChat(mChatDataList[index], mChatView);
    }
}
