/*
 * Team-war chat panel that shows the team's chat history in a recycled scroll list and sends text
 * or recorded voice messages to the team server. The displayed list is the model's team chat list,
 * sorted newest first in place, and it is rebuilt whenever a team message arrives or the player
 * repeats a message. A text send must pass voice-mode, permission, emptiness, cooldown and
 * emoticon checks before the input is locked and the request goes out. The reply starts a cooldown
 * that OnCode drives through an iTween value tween calling ChangeTime. Voice recording shows a
 * once-per-second remaining-seconds counter between the begin and end events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class TeamChatView : VoiceBaseWidget
{
    public static string PREFAB_PATH = "TeamServerWarView/TeamChatView";


    private Transform mFace;														//表情点击区域
    private FUIButton mFaceBtn;														//表情按钮
    private FUIButton mSendBtn;														//发送按钮
    private UIInput mInput;															//玩家输入框	
    private FUILabel mSendBtnLabel;
    private FUIScrollView mFUIScroll;												//单项滚动组件
    private FUIButton mClose;														//关闭按钮
    private ChatFaceView mChatFaceView;												//聊天表情界面

    private List<ChatBaseData> mChatDataList = new List<ChatBaseData>();			//聊天信息本地数据列表
    private string mLastInputValue = null;											//上次发送的消息

    private Transform mChatItem;													//聊天信息模板
    private Transform mChatFace;													//表情模式界面

    //声音聊天相关
    private GameObject mVoiceTips;
    private FUILabel mVoiceLab;
    private int mVoiceTime;

    #region LifeCycle
    protected override void Awake()
    {
        base.Awake();

        // Tags this widget with the team-war channel before the base class uses it.
        channelType = ChatModel.ChatChannel.CHAT_CHANNEL_TEAM_WAR;
        mFace = transform.Find("FaceBtn/face");
        mFaceBtn = find<FUIButton>("FaceBtn");
        mSendBtn = find<FUIButton>("SendBtn");
        mInput = find<UIInput>("Input");
        desLab = find<FUILabel>("DefLab");
        mSendBtnLabel = find<FUILabel>("SendBtn/Label");
        mFUIScroll = find<FUIScrollView>("Container/Content");
        mClose = find<FUIButton>("Close");

        desLab.text = Lang.get("inputText");
        mSendBtnLabel.text = Lang.get("chat_send");

        mVoiceTips = find<Transform>(transform, "VoiceTips").gameObject;
        mVoiceLab = find<FUILabel>(mVoiceTips, "Countdown");

        // Both templates come from the view's dictionary, not from the transform tree: mChatItem
        // is cloned per chat row, and mChatFace is the prefab opened under mFace by the face
        // button.
        mChatItem = ViewInfo.DicGet("item");
        mChatFace = ViewInfo.DicGet("face");
    }

    protected override void Start()
    {
        base.Start();

        // The input is capped at the model's word limit, so pasted or typed text beyond it is cut
        // by the input itself.
        mInput.characterLimit = ChatModel.inst.ChatWordLimitCunt;

        mClose.OnClickCallback = (GameObject g) => Close();
        mFaceBtn.OnClickCallback = OnClickFace;
        mSendBtn.OnClickCallback = OnClickSend;
        UIEventListener.Get(mInput.gameObject).onClick = OnClickInput;

        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceOnClick, SetInputValue);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceViewClose, OnChatFaceViewClose);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatTeamWarRec, OnChatTeamWarRec);

        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordAudioSuccess);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);

        // Every edit runs OnChange, which rewrites the value, so mask filtering and placeholder
        // visibility stay in step with the text.
        EventDelegate.Add(mInput.onChange, OnChange);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Rebuilds the list each time the view is shown, so messages that arrived while hidden
        // appear.
        InitWorldChat();
    }

    void OnChatTeamWarRec(params object[] args)
    {
        // The argument is ignored by AddChat, which reloads the whole list from the model.
        AddChat((ChatBaseData)args[0]);
    }

    #endregion

    protected override void ChatModeSet()
    {
        // Switching between text and voice mode shows the placeholder, hides the input in voice
        // mode and discards any typed text.
        base.ChatModeSet();
        desLab.gameObject.SetActive(true);
        mInput.gameObject.SetActive(!ChatModel.inst.isVoiceModel);
        mInput.value = string.Empty;
    }

    public override void OnSendResponse()
    {
        base.OnSendResponse();
        // Resets the send label and input first, then OnCode re-applies the cooldown lock if
        // CodeTimeTeamWar is still above zero.
        SetSendCount();
        OnCode();
    }

    void OnChange()
    {
        // Masked words are replaced with nothing, so the stored value never keeps them; the
        // placeholder shows only while the result is empty.
        mInput.value = GameUtils.ReplaceMaskWord(mInput.value, "");
        desLab.gameObject.SetActive(string.IsNullOrEmpty(mInput.value));
    }

    #region ChatInit

    void InitWorldChat()
    {
        // FilterChatMsg sorts the model's list in place and returns that same list, so
        // mChatDataList and the model share one list.
        mChatDataList = FilterChatMsg(ChatModel.inst.ChatTeamWar.ChatList);
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);

    }
    #endregion

    #region EventCallBack

    void OnChatFaceViewClose(object[] args)
    {
        if (null != mChatFaceView)
        {
            mChatFaceView.Close();
            mChatFaceView = null;
        }
    }
    void OnClickFace(GameObject arg0)
    {
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
            return;
        }
        // Acts as a toggle: a second click closes the face view if both the model flag and the
        // local reference say it is open, otherwise a new face view is created under mFace.
        if (ChatModel.inst.ChatFaceIsOpen && null != mChatFaceView)
        {
            mChatFaceView.Close();
            mChatFaceView = null;
        }
        else
        {
            mChatFaceView = this.GetWidgets<ChatFaceView>(mChatFace, mFace);
        }
    }

    void OnClickSend(GameObject arg0)
    {
        if (ChatModel.inst.isVoiceModel)
        {
            ShowVoiceStateTips();
            return;
        }
        //提示用户禁止发言
        if (!ChatModel.inst.CanChat)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
            return;
        }
        //提示用户发送内容为空
        if (mInput.value.Equals(string.Empty) || mInput.value.Trim() == "")
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
            return;
        }

        // Sending is refused while the team-war cooldown is running; the same counter blocks input
        // clicks and face insertion elsewhere in this class.
        if (ChatModel.inst.CodeTimeTeamWar > 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("coldTime"), Vector3.zero);
            return;
        }
        //表情库里不含有的emoji表情
        if (ChatModel.inst.CheckEmoticon(mInput.value))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
            return;
        }

        // Face markup in the input is converted by the model before comparison and sending, so the
        // duplicate check compares converted strings.
        string sendStr = ChatModel.inst.DecodeFace(mInput.value);

        //判断是否发送同一条信息
        if (!string.IsNullOrEmpty(mLastInputValue))
        {
            // A repeat of the last sent text is not sent to the server: the cooldown still starts
            // and the player's newest shown entry is overwritten with the same text.
            if (mLastInputValue.Equals(sendStr))
            {
                //改成考考同样词汇也需要等待
                ChatModel.inst.CodeTimeTeamWar = ChatModel.inst.CodeTeamWarTime;
                OnCode();
                AddTheSameChat(sendStr);
                return;
            }
        }

        // Input is locked while the request is pending; it is unlocked by ChangeTime once the
        // cooldown tween reaches zero, or through OnSendResponse.
        mInput.enabled = false;
        mInput.GetComponent<BoxCollider>().enabled = false;
        mInput.isSelected = false;
        GameNetBase.getNet<TeamServerWarNet>().SendTeamChatMsg(sendStr, 0, ()=> {
            // mLastInputValue is set only after the server accepts the send, so a failed send does
            // not count as the last message.
            mLastInputValue = sendStr;
            ChatModel.inst.CodeTimeTeamWar = ChatModel.inst.CodeTeamWarTime;
            OnCode();
            SetSendCount();
        });
    }

    void OnRecordAudioSuccess(params object[] args)
    {
        // Expects the audio info string in args[0] and the recorded length as an int in args[1]; a
        // shorter array is ignored.
        if (args.Length < 2) return;
        string audioInfo = args[0].ToString();
        int recordTime = (int)args[1];
        // Voice messages skip the text checks and cooldown; the recorded time goes in the slot
        // where text sends pass 0.
        GameNetBase.getNet<TeamServerWarNet>().SendTeamChatMsg(audioInfo, recordTime, null);
    }
    #endregion

    #region Logic
    void AddTheSameChat(string sendStr)
    {
        // Overwrites the content of the player's own newest entry in the team chat list (kept
        // sorted newest first); without one, nothing is overwritten.
        ChatBaseData chatData = ChatModel.inst.ChatTeamWar.ChatList.Find(c => c.user.Uid == UserInfoModel.inst.Uid);
        if (chatData == null) return;
        chatData.chatContent = sendStr;
        AddChat(chatData);
    }

    public void AddChat(ChatBaseData chatData)
    {
        // Rebuilds from the model list rather than inserting chatData, so the new entry's position
        // follows the newest-first sort.
        mChatDataList = FilterChatMsg(ChatModel.inst.ChatTeamWar.ChatList);
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    void SetSendCount()
    {
        mSendBtnLabel.text = Lang.get("chat_send");
        // Shows the placeholder, clears the input and leaves it unselected.
        SetInputDefLab(true, true, false);
    }
    #endregion

    void OnClickInput(GameObject go)
    {
        if (ChatModel.inst.CodeTimeTeamWar <= 0)
        {
            // Clicking the input when no cooldown is running closes any open face view and hides
            // the placeholder with the input selected.
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            SetInputDefLab();
        }
    }

    void SetInputValue(params object[] args)
    {
        if (ChatModel.inst.CodeTimeTeamWar <= 0)
        {
            SetInputDefLab(false, false, false);
            // args[0] is the face code chosen in the face view; it is appended at the end of the
            // current text, not at the cursor.
            mInput.value += args[0].ToString();
        }
    }

    /// <summary>
    /// flag false hides the placeholder and sets selection; flag true with isDirect always clears
    /// and shows the placeholder; flag true without isDirect clears only when the text is blank,
    /// the placeholder is hidden and no cooldown runs.
    /// </summary>
    public void SetInputDefLab(bool flag = false, bool isDirect = false, bool selected = true)
    {
        if (flag)
        {
            if (isDirect)
            {
                desLab.gameObject.SetActive(true);
                mInput.value = "";
                mInput.isSelected = selected;
            }
            else
            {
                if (mInput.value.Trim() == "" && !desLab.gameObject.activeSelf)
                {
                    if (ChatModel.inst.CodeTimeTeamWar <= 0)
                    {
                        desLab.gameObject.SetActive(true);
                        mInput.value = "";
                        mInput.isSelected = selected;
                    }
                }
            }
        }
        else
        {
            desLab.gameObject.SetActive(false);
            mInput.isSelected = selected;
        }
    }

    void OnCode()
    {
        if (ChatModel.inst.CodeTimeTeamWar > 0)
        {
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            //输入框
            desLab.gameObject.SetActive(true);
            mInput.value = "";
            desLab.text = Lang.get("chatCode", ChatModel.inst.CodeTimeTeamWar.ToString());
            mInput.isSelected = false;
            mInput.enabled = false;
            mSendBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            mInput.GetComponent<BoxCollider>().enabled = false;

            // Tweens from the cooldown value down to 0 over that many seconds, calling ChangeTime
            // on every update; with a cooldown of 5 the tween lasts 5 seconds.
            iTween.ValueTo(gameObject, iTween.Hash("from", ChatModel.inst.CodeTimeTeamWar, "to", 0, "onupdate", "ChangeTime",
                "onupdateTarget", gameObject, "time", ChatModel.inst.CodeTimeTeamWar));
        }
    }

    void ChangeTime(float value)
    {
        // The label shows the model's CodeTimeTeamWar, not the tweened value; the tween value only
        // decides when the input is unlocked.
        int time = (int)ChatModel.inst.CodeTimeTeamWar;
        if (value <= 0)
        {
            mInput.enabled = true;
            // The restored placeholder depends on the mode: the recording hint with RECORD_TIME in
            // voice mode, the normal input hint otherwise.
            desLab.text = ChatModel.inst.isVoiceModel ? Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString()) : Lang.get("inputText");
            mSendBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mInput.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            desLab.text = Lang.get("chatCode", time.ToString());
            mInput.enabled = false;
            mInput.GetComponent<BoxCollider>().enabled = false;
            mInput.isSelected = false;
            mInput.value = "";
        }
    }

    void InitItem(params object[] args)
    {
        if (args == null)
            return;
        // args[0] is the row index; rows beyond the current data are skipped, and each created row
        // is stored in nodeList at the same index.
        int index = (int)args[0];
        if (index >= mChatDataList.Count)
            return;
        var chatData = mChatDataList[index];

        var chatView = this.GetWidgets<Chat>(mChatItem, mFUIScroll.transform);
        // RootView is passed with an as cast, so it arrives as null when the root is not a
        // ChatView.
        chatView.InitChat(chatData, RootView as ChatView, null);
        // Avatar clicks are cleared on every row, both when created and when reused.
        chatView.Btn_Icon.OnClickCallback = null;

        mFUIScroll.nodeList[index] = chatView.gameObject;
    }

    void UpdateItem(params object[] args)
    {
        if (args == null)
            return;
        int index = (int)args[0];

        if (index >= mChatDataList.Count || index < 0)
            return;
        // A reused row arrives as args[1] and is rebound to the data at args[0].
        GameObject go = (GameObject)args[1];
        var chatData = mChatDataList[index];

        var chat = go.GetComponent<Chat>();
        chat.InitChat(chatData);
        chat.Btn_Icon.OnClickCallback = null;
    }

    List<ChatBaseData> FilterChatMsg(List<ChatBaseData> datas)
    {
        // Descending by time: with o1.time 100 and o2.time 150 the result is 50, so o2 comes
        // first. The difference is cast to int after subtraction.
        datas.Sort((o1, o2) => (int)(o2.time - o1.time));
        return datas;
    }

    void OnRecordVoiceBegin(params object[] args)
    {
        mVoiceTips.SetActive(true);
        mVoiceTime = 0;
        mVoiceLab.setText(string.Empty);
        // Schedules UpdateVoiceTime through SetTimeout with a 1 interval; OnRecordVoiceEnd removes
        // the same callback.
        SetTimeout.add(1, UpdateVoiceTime, false, true);
    }

    void UpdateVoiceTime()
    {
        // Unity objects compare equal to null once destroyed, so the timer removes itself if this
        // widget is gone.
        if (this != null)
        {
            mVoiceTime++;
            // With RECORD_TIME 10 the ticks show 9 down to 0, and the eleventh tick removes the
            // timer.
            if (mVoiceTime <= ChatModel.RECORD_TIME)
                mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
            else
                SetTimeout.remove(UpdateVoiceTime);
        }
        else
            SetTimeout.remove(UpdateVoiceTime);
    }

    void OnRecordVoiceEnd(params object[] args)
    {
        SetTimeout.remove(UpdateVoiceTime);
        mVoiceTips.SetActive(false);
    }
}
