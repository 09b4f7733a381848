/*
 * Runs the team chat panel: it lists team messages in a recycling scroll view, handles typing,
 * emoticon insertion and sending, and runs a send cooldown. Awake finds the child widgets and
 * registers the scroll callbacks and the emoticon event. Start fixes the channel, wires the button
 * callbacks and subscribes to a refresh event that OnDestroy removes. Each refresh copies
 * ChatModel's team list into mChatDataList, sorted newest first, and InitItem and UpdateItem read
 * that list by row index. A send passes a chain of checks, then locks the input until the request
 * callback starts the cooldown, which OnCode counts down through iTween and ChangeTime.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class ChatTeamWidgets : VoiceBaseWidget
{
    #region 按钮&输入框
    private FUIButton mFaceBtn;//表灯按钮
    private Transform face;//表灯Icon
    private FUIButton mSendBtn;//发送按钮
    private UIInput mInput;//输入框
    private FUILabel mDefLab;
    private FUILabel mSendBtnLabel;//发送按钮上得label
    #endregion

    #region 聊天列表
    private UIScrollView mScrollView;//聊天列表的容器
    #endregion

    #region To
    private FUILabel mToOther;//弹窗的显示
    private FUIButton mChangeBtn;//弹窗切换按钮
    #endregion

    #region 临时变量
    /// <summary>
    /// Set only in the send success callback, to the decoded text; sending the same text again
    /// restarts the cooldown at once and re-posts that text locally.
    /// </summary>
    private string mLastInputValue;//上一次发送的内容
    private ChatModel mModel;//聊天数据
    /// <summary>
    /// Holds the newest team message when AddChat finds the local user sent it; AddTheSameChat also
    /// stores here the entry it rewrites.
    /// </summary>
    private ChatBaseData mChatBaseDataAdd;
    #endregion

    #region ScrollView
    /// <summary>
    /// Snapshot of the team chat sorted by time descending, so index 0 is the newest message; the
    /// scroll callbacks index into it, so it must be replaced before reLoad is called.
    /// </summary>
    private List<ChatBaseData> mChatDataList = new List<ChatBaseData>();
    private FUIScrollView mFUIScroll;
    private Transform mChatMeObj;//自己发的预制体
    private Transform mContent;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        mFaceBtn = Utils.FindObj<FUIButton>(transform, "Center/FaceBtn");
        face = mFaceBtn.transform.Find("face");
        mSendBtn = Utils.FindObj<FUIButton>(transform, "Center/SendBtn");
        mInput = Utils.FindObj<UIInput>(transform, "Center/Input");
        mDefLab = Utils.FindObj<FUILabel>(transform, "Center/DefLab");
        // Gives the hint label to the base widget through desLab, so base code and this class
        // drive the same label.
        desLab = mDefLab;
        mSendBtnLabel = Utils.FindObj<FUILabel>(transform, "Center/SendBtn/Label");
        mScrollView = Utils.FindObj<UIScrollView>(transform, "Down/Content");
        mContent = mScrollView.transform;
        mToOther = Utils.FindObj<FUILabel>(transform, "Center/To/ToOther");
        mChangeBtn = Utils.FindObj<FUIButton>(transform, "Center/To/ChangeBtn");

        mFUIScroll = GameUtils.GetScript<FUIScrollView>(transform.Find("Down/Content"));
        mFUIScroll.lineCount = 5;
        mFUIScroll.nodeWidth = 100;
        mFUIScroll.nodeHeight = 135;
        mFUIScroll.IsAsyncLoad = false;
        // Emoticon clicks arrive here and append their text through SetInputValue.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceOnClick, SetInputValue, false);
        // The scroll view calls InitItem when it builds a row and UpdateItem when it reuses a row
        // for another index.
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        mDefLab.text = Lang.get("inputText");
        mModel = ChatModel.inst;

        // Every edit of the input runs onChange, which masks words and toggles the hint label.
        EventDelegate.Add(mInput.onChange, onChange);
    }

    private void OnFiveRefresh(object[] args)
    {
        // The model list is reordered in place, then copied into a new list sorted newest first;
        // cleanAll drops the old rows before reLoad builds one row per message.
        mModel.ChatTeam.OrderByTime(false);
        mChatDataList = mModel.ChatTeam.ChatList;
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();

        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    protected override void Start()
    {
        // Set before base.Start, so the base start code already sees the team channel.
        channelType = ChatModel.ChatChannel.CHAT_CHANNEL_TEAM;
        base.Start();
        // Row prefab taken from the root view's transform dictionary; InitItem builds rows from
        // it.
        mChatMeObj = RootView.ViewInfo.TransfDic["me"];
        mFaceBtn.OnClickCallback = OnClickFace;
        mSendBtn.OnClickCallback = OnClickSend;
        UIEventListener.Get(mInput.gameObject).onClick = OnClickInput;
        mInput.characterLimit = mModel.ChatWordLimitCunt;

        GlobalEvent.add(eEventName.GodTrialFiveRefresh, OnFiveRefresh);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }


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
        // SetSendCount clears the input and shows the hint without focusing it, then OnCode starts
        // the countdown if a cooldown is pending.
        SetSendCount();
        OnCode();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the listeners that Awake and Start added.
        EventDelegate.Remove(mInput.onChange, onChange);
        GlobalEvent.remove(eEventName.GodTrialFiveRefresh, OnFiveRefresh);
    }

    /// <summary>
    /// 替换敏感词文本，深圳相关政策限制
    /// </summary>
    private void onChange()
    {
        // Writes the masked text back into the input; the hint label shows only while the input is
        // empty.
        mInput.value = GameUtils.ReplaceMaskWord(mInput.value);

        mDefLab.gameObject.SetActive(string.IsNullOrEmpty(mInput.value));
    }
    /// <summary>
    /// 表灯对象
    /// </summary>
    public Transform Face
    {
        get { return face; }
    }
    /// <summary>
    /// 冷却时间
    /// </summary>
    private void OnCode()
    {
        // Does nothing when no cooldown remains, so callers can call it after every send or
        // refresh.
        if (mModel.CodeTimeTeam > 0)
        {
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);

            mDefLab.gameObject.SetActive(true);
            mInput.value = "";
            mDefLab.text = Lang.get("chatCode", mModel.CodeTimeTeam.ToString());
            mInput.isSelected = false;

            mSendBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);

            // With the collider off, clicks no longer reach the input or OnClickInput.
            mInput.GetComponent<BoxCollider>().enabled = false;

            // Tweens a value from CodeTimeTeam down to 0 over CodeTimeTeam seconds and calls
            // ChangeTime on each update; a cooldown of 10 runs from 10 to 0 over 10 seconds.
            iTween.ValueTo(gameObject, iTween.Hash("from", mModel.CodeTimeTeam, "to", 0, "onupdate", "ChangeTime", "onupdateTarget", gameObject, "time", mModel.CodeTimeTeam));
        }
    }

    /// <summary>
    /// 冷却时间走动
    /// </summary>
    /// <param name="value"></param>
    private void ChangeTime(float value)
    {
        // The number shown comes from CodeTimeTeam cast to int, not from the tweened value. The
        // tween value only decides when the countdown has ended. A CodeTimeTeam of 4.7 displays 4.
        int iValue = (int)mModel.CodeTimeTeam;
        if (value <= 0)
        {
            mInput.enabled = true;
            // In voice mode the hint shows the recording tip with RECORD_TIME; otherwise it shows
            // the normal input prompt.
            mDefLab.text = ChatModel.inst.isVoiceModel ? Lang.get("chat_recordTips1", ChatModel.RECORD_TIME.ToString()) : Lang.get("inputText");

            mSendBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);

            mInput.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            mDefLab.text = Lang.get("chatCode", iValue.ToString());
            mInput.enabled = false;
            mInput.GetComponent<BoxCollider>().enabled = false;
            mInput.isSelected = false;
            mInput.value = "";
        }
    }

    /// <summary>
    /// 设置DefLabel，是否隐藏，输入框是否激活
    /// </summary>
    /// <param name="flag"></param>
    public void SetInputDefLab(bool flag = false, bool isDirect = false, bool selected = true)
    {
        // With flag and isDirect set, the input resets at once. With flag set but not isDirect, it
        // resets only if the input is blank, the hint is hidden and no cooldown runs. Without
        // flag, the hint hides and the input takes the given selection. The defaults therefore
        // hide the hint and focus the input.
        if (flag == true)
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
                        if (mModel.CodeTimeTeam <= 0)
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

    /// <summary>
    /// 点击输入框
    /// </summary>
    private void OnClickInput(GameObject go)
    {
        // Clicks during a cooldown are ignored; otherwise the emoticon panel closes and the input
        // takes focus.
        if (mModel.CodeTimeTeam <= 0)
        {
            GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            SetInputDefLab();

        }
    }

    /// <summary>
    /// 设置UI
    /// </summary>
    public void UpdateData(AsyncCombiner.AsyncHandle handle)
    {

        SetSendCount();
        InitTeamChat(handle);

        OnCode();
    }

    private void InitTeamChat(AsyncCombiner.AsyncHandle handle)
    {
        // Sorts the same way as OnFiveRefresh but without cleanAll; the handle is finished only
        // after reLoad, so the combiner waits until the list is built.
        mModel.ChatTeam.OrderByTime(false);
        mChatDataList = mModel.ChatTeam.ChatList;
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();

        mFUIScroll.reLoad(mChatDataList.Count);

        if (handle != null) handle.Finish();
    }

    /// <summary>
    /// 添加聊天记录
    /// </summary>
    /// <param name="chatData"></param>
    public void AddChat(ChatBaseData chatData = null)
    {
        // Without an argument, the newest model entry is the last one in the list. It is kept in
        // mChatBaseDataAdd only if the local user sent it. In both cases the rows are rebuilt from
        // the whole model list.
        ChatBaseData chatTemp;
        if (chatData == null)
        {
            //防止插队
            chatTemp = mModel.ChatTeam.ChatList[mModel.ChatTeam.Count - 1];
            if (chatTemp.user.Uid.Equals(UserInfoModel.inst.Uid))
                mChatBaseDataAdd = chatTemp;
        }
        else
        {
            chatTemp = chatData;
        }

        mChatDataList = mModel.ChatTeam.ChatList;
        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(mChatDataList.Count);
    }

    /// <summary>
    /// 设置发送按钮上的label上的文字
    /// </summary>
    private void SetSendCount()
    {
        mSendBtnLabel.text = Lang.get("chat_send");
        // Clears the input and shows the hint without giving the input focus.
        SetInputDefLab(true, true, false);
    }

    /// <summary>
    /// 表情监听事件
    /// </summary>
    private void SetInputValue(params object[] args)
    {
        // During a cooldown the emoticon is dropped; otherwise the hint hides and args[0] is
        // appended to the current text.
        if (mModel.CodeTimeTeam <= 0)
        {
            SetInputDefLab(false, false, false);
            mInput.value += args[0].ToString();
        }
    }

    /// <summary>
    /// 发送按钮事件
    /// </summary>
    private void OnClickSend(GameObject arg0)
    {
        // Checks run in order: voice mode, team channel, CanChat, user level, ChatCount, blank
        // text, cooldown, repeated emoticons. The first check that fails shows its tip and stops
        // the send.
        if (mModel.isVoiceModel)
            ShowVoiceStateTips();
        else if (mModel.ChatTeam.ChatChannel == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM)
        {
            if (!mModel.CanChat)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_canNotChat"), Vector3.zero);
            }
            else if (UserInfoModel.inst.Lv < mModel.ChatUserLvLimit)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("lvLimit"), Vector3.zero);
            }
            else if (!(mModel.ChatCount > 0))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("sendLimit"), Vector3.zero);
            }
                
            else if (mInput.value.Equals(string.Empty) || mInput.value.Trim() == "")//不为空
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_notEmpty"), Vector3.zero);
            }
                
            else if (mModel.CodeTimeTeam > 0)//如果冷却未完毕
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("coldTime"), Vector3.zero);
            }
                
            else if (mModel.CheckEmoticon(mInput.value))//如果出现连续相同的表情符
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips19"), Vector3.zero);
            }
            else
            {
                // The decoded text is compared with the last successful send. On a match, the
                // cooldown restarts at once, OnCode locks the input and AddTheSameChat posts the
                // text locally, but the request below is still sent.
                string sendStr = mModel.DecodeFace(mInput.value);
                if (!string.IsNullOrEmpty(mLastInputValue))
                {
                    if (mLastInputValue.Equals(sendStr))
                    {
                        mModel.CodeTimeTeam = mModel.CodeTeamTime;
                        OnCode();
                        AddTheSameChat(sendStr);
                    }
                }

                // The input stays locked until the callback starts a cooldown and ChangeTime
                // unlocks it when the tween reaches 0.
                mInput.enabled = false;
                mInput.GetComponent<BoxCollider>().enabled = false;
                mInput.isSelected = false;
                //发送请求
                mModel.ReqChatSengMsg(() =>
                {
                    // On success, the text is recorded, the team cooldown restarts,
                    // GuildFightModel's cooldown is zeroed, the countdown starts and the input
                    // resets.
                    mLastInputValue = sendStr;
                    mModel.CodeTimeTeam = mModel.CodeTeamTime;
                    GuildFightModel.inst.GuildCdTime = 0;
                    OnCode();
                    SetSendCount();
                }, ChatModel.ChatChannel.CHAT_CHANNEL_TEAM, ChatModel.ChatType.CHAT_TYPE_ROLE, sendStr, UserInfoModel.inst.Uid);
            }
        }

    }

    /// <summary>
    /// 拼手速
    /// </summary>
    /// <param name="sendStr"></param>
    private void AddTheSameChat(string sendStr)
    {
        // Rewrites the content of the newest model entry itself, the last item of the model list,
        // to sendStr; AddChat then rebuilds every row.
        mChatBaseDataAdd = mModel.ChatTeam.ChatList[mModel.ChatTeam.Count - 1];
        mChatBaseDataAdd.chatContent = sendStr;
        AddChat(mChatBaseDataAdd);
    }
    /// <summary>
    /// 打开表情按钮
    /// </summary>
    private void OnClickFace(GameObject arg0)
    {
        // In voice mode only the voice tip shows; otherwise the emoticon panel toggles according
        // to ChatFaceIsOpen.
        if (mModel.isVoiceModel) ShowVoiceStateTips();
        else
            if (mModel.ChatFaceIsOpen)
            {
                GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.ChatFaceViewShow);
            }
    }

    /// <summary>
    /// 打开神之试炼信息
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickGodTrialMsg(GameObject arg0)
    {
        // The row's grandparent object name is parsed as a 1-based index into the newest-first
        // list, so a row named 3 selects index 2, the third newest message.
        List<ChatBaseData> chatBaseData = ChatModel.inst.ChatTeam.ChatList.OrderByDescending(s => s.time).ToList();

        ChatBaseData chatData = chatBaseData[arg0.transform.parent.parent.name.ToInt() - 1];
        if (chatData != null)
        {
            // Passes Close along so the receiving view can close this chat.
            GlobalEvent.dispatch(eEventName.GodTrialMsgClick, chatData, new CallBack(Close));
        }
    }

    /// <summary>
    /// 打开军团盛宴
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickArmyFeastMsg(GameObject arg0)
    {
        List<ChatBaseData> chatBaseData = ChatModel.inst.ChatTeam.ChatList.OrderByDescending(s => s.time).ToList();

        ChatBaseData chatData = chatBaseData[arg0.transform.parent.parent.name.ToInt() - 1];
        if (chatData != null)
        {
            // The feast view gets only the close callback; the message found only decides whether
            // the view opens.
            GlobalEvent.dispatch(eEventName.ArmyFeastViewShow, new CallBack(Close));
        }
    }

    /// <summary>
    /// 打开军团试炼
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickArmyTrialMsg(GameObject arg0)
    {
        List<ChatBaseData> chatBaseData = ChatModel.inst.ChatTeam.ChatList.OrderByDescending(s => s.time).ToList();

        ChatBaseData chatData = chatBaseData[arg0.transform.parent.parent.name.ToInt() - 1];
        // The trial view opens on its summon boss panel only while a boss fight is in progress,
        // and then the chat view closes; otherwise a tip shows.
        if (chatData != null && ArmySummonBossModel.Instance.IsFighting())
        {
            ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.SummonBossMain;
            GlobalEvent.dispatch(eEventName.ArmyTrialViewShow);
            BaseView.getView<ChatView>().Close();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips20"));
        }
    }

    /// <summary>
    /// ScrollView创建回调
    /// </summary>
    /// <param name="args"></param>
    private void InitItem(params object[] args)
    {
        if (args == null) return;
        // args[0] is the row index; indices past the end of the list are skipped.
        int index = (int)args[0];
        if (index >= mChatDataList.Count) return;

        ChatBaseData chatData = mChatDataList[index];
        Chat chat;
        if (chatData.user.Uid == UserInfoModel.inst.Uid)
            chat = GetWidgets<Chat>(mChatMeObj, mContent);
        else
            chat = GetWidgets<Chat>(mChatMeObj, mContent);

        // Fills the row with the message and the owning chat view.
        if (chat != null)
            chat.InitChat(chatData, RootView as ChatView);
        // Stores the new row object at its index so the scroll view can reuse it later.
        mFUIScroll.nodeList[index] = chat.gameObject;

        #region 给神之试炼，军团盛宴的聊天记录添加点击事件
        Transform InfoLabel = chat.transform.Find("Info/Word");
        Color infolalColor = InfoLabel.GetComponent<FUILabel>().color;
        BoxCollider infolalboxCollder = InfoLabel.gameObject.AddComponent<BoxCollider>();
        UIWidget uiwidget = InfoLabel.GetComponent<UIWidget>();
        // The collider takes the label's size, and its center moves right by half the width and
        // down by half the height; a 200 by 40 label shifts it by +100 and -20.
        infolalboxCollder.size = uiwidget.localSize;
        infolalboxCollder.center = new Vector3(infolalboxCollder.center.x + uiwidget.localSize.x / 2, infolalboxCollder.center.y - uiwidget.localSize.y / 2);
        // A non-null teamID links to the god trial, an ArmyFeastID of -1 to the feast, and a
        // non-zero ArmyTrialBossID to the army trial. Any other message gets a disabled collider,
        // so its text cannot be clicked.
        if (chatData.teamID != null)
        {
            UIEventListener.Get(infolalboxCollder.gameObject).onClick = OnClickGodTrialMsg;
        }
        else if (chatData.ArmyFeastID == -1)
        {
            UIEventListener.Get(infolalboxCollder.gameObject).onClick = OnClickArmyFeastMsg;
        }
        else if (chatData.ArmyTrialBossID != 0)
        {
            UIEventListener.Get(infolalboxCollder.gameObject).onClick = OnClickArmyTrialMsg;
        }
        else
        {
            infolalboxCollder.enabled = false;
        }
        #endregion
    }

    /// <summary>
    /// ScrollView更新回调
    /// </summary>
    /// <param name="args"></param>
    private void UpdateItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        // Negative indices are also skipped; args[1] is the reused row object.
        if (index >= mChatDataList.Count||index < 0) return;
        GameObject itemNode = (GameObject)args[1];
        ChatBaseData chatBaseData = mChatDataList[index];
        Chat chat = itemNode.GetComponent<Chat>();
        if (chat != null)
            chat.InitChat(chatBaseData, RootView as ChatView);

        #region 给神之试炼，军团盛宴的聊天记录添加点击事件
        Transform InfoLabel = itemNode.transform.Find("Info/Word");
        // Uses the collider InitItem added when the row was built, and enables it only for
        // messages with a teamID or an ArmyFeastID of -1.
        BoxCollider infolalboxCollder = InfoLabel.GetComponent<BoxCollider>();
        if (chatBaseData.teamID != null || chatBaseData.ArmyFeastID == -1)
            infolalboxCollder.enabled = true;
        else
            infolalboxCollder.enabled = false;
        #endregion
    }

    /// <summary>
    /// 上拉刷新监听
    /// </summary>
    private void OnGetBeforeInfoEnd(List<ChatBaseData> _list)
    {
        // The scroll view is re-enabled first, even when no older messages arrived.
        mScrollView.enabled = true;
        if (_list == null || _list.Count == 0) return;
        // Removes the SpringPanel at once, so its spring motion stops before the list changes.
        Object.DestroyImmediate(mScrollView.GetComponent<SpringPanel>());

        int index = mChatDataList.Count;
        // Older messages are appended and the list is sorted newest first again; the scroll view
        // is not reloaded here.
        mChatDataList.AddRange(_list);

        mChatDataList = mChatDataList.OrderByDescending(s => s.time).ToList();
    }
}
