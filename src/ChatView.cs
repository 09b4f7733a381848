/*
 * Runs the chat window. Awake finds the panels and the six channel buttons and keeps the view
 * invisible. Start reveals it, then wires button clicks and GlobalEvent listeners. OnShow, the
 * channel buttons and incoming events pick a channel and route it through ShowWidget, ShowPrivate
 * or UpdateRecentData. Each of these clears mChatContent and parents one lazily created
 * per-channel widget into it. It then points mBtnState at the matching tab for SetBtnsShowState to
 * highlight. ChatModel.inst.CurrentChatChanel is the shared channel state that event handlers
 * check before touching a widget. Completion goes through AsyncCombiner handles that end in
 * Finish. Voice recording events drive a separate countdown label.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ChatView : BaseView {
    private FUIButton mClose;
    /// <summary>
    /// The six channel tabs in Top/1..Top/6 order. Index is the button name minus one and is
    /// selected by mBtnState: 0 world, 1 team, 2 recent and private, 3 black, 4 system, 5 recruit.
    /// </summary>
    private List<FUIButton> mChatBtns;
    private GameObject mUserTitle;
    private GameObject mChatContent;
    private GameObject mNoJilu;
    private UIGrid mGrid;
    private GameObject mRecent;
    private GameObject mBg;

    private GameObject mVoiceTips;
    private FUILabel mVoiceLab;

    private Transform mChatOther;
    private Transform mChatMe;
    private Transform mChatSystem;

    private Transform mRecentItem;

    /// <summary>
    /// Channel widgets are created on first use in ShowWidget or ShowPrivate, then reused across
    /// channel switches. They stay null until that channel has been shown once.
    /// </summary>
    private ChatWorldWidgets mChatWorldWidgets;
    private ChatTeamWidgets mChatTeamWidgets;
    private ChatPrivateWidgets mChatPrivateWidgets;
    private ChatFaceView mChatFaceView;
    private ChatBlackWidgets mChatBlackWidgets;
    private ChatSystemWidgets mChatSystemWidgets;
    private ChatRecruitWidgets mChatRecruitWidgetsWidgets;

    //下拉菜单状态
    private int mBtnState;
    /// <summary>
    /// Keys into ViewInfo.TransfDic for the prefab templates that GetWidgets instantiates for each
    /// channel and for the face panel.
    /// </summary>
    private const string WidgetWord = "world";
    private const string WidgetPrivate = "private";
    private const string WidgetFace = "face";
    private const string WidgetTeam = "team";
    private const string WidgetRecent = "recent";
    private const string WidgetBlack = "black";
    private const string WidgetSystem = "chatSystem";
    private const string WidgetRecruit = "chatRecruit";
    /// <summary>
    /// Seconds counted since the current recording began. It is reset in OnRecordVoiceBegin and
    /// advanced by UpdateVoiceTime.
    /// </summary>
    private int mVoiceTime;
    

    private FUIButton mSetBtn;
    protected override void Awake()
    {
        base.Awake();

        mChatBtns = new List<FUIButton>();

        string widgetPath = "Content/";

        //小喇叭
        mVoiceTips = find<Transform>(transform, widgetPath + "VoiceTips").gameObject;
        mVoiceLab = find<FUILabel>(mVoiceTips, "Countdown");

        //玩家称位
        mUserTitle = transform.Find(widgetPath + "UserTitle").gameObject;

        //关闭按钮
        mClose = Utils.FindObj<FUIButton>(transform, widgetPath + "Back/Close");

        //频道切换
        for (int i = 1; i <= 6; i++)
        {
            // Loop index i maps to button name i, so mChatBtns[i - 1] is the tab named i.
            FUIButton button = Utils.FindObj<FUIButton>(transform,  widgetPath + "Top/" + i);
            button.Data = i;
            // Every red unread dot starts hidden. SetBtnsShowState also clears it on whichever tab
            // becomes selected.
            button.transform.Find("red").gameObject.SetActive(false);
            mChatBtns.Add(button);
        }

        //聊天内容面板
        mChatContent = transform.Find(widgetPath + "ChatContent").gameObject;
        //无记录面板
        mNoJilu = transform.Find(widgetPath + "NoJilu").gameObject;
        //最近联系人列表面板
        mGrid = Utils.FindObj<UIGrid>(transform, widgetPath + "Recent/Scroll View/Grid");

        mRecent = transform.Find(widgetPath + "Recent").gameObject;
        mBg = transform.Find(widgetPath + "Back/Bg").gameObject;

        //聊天模块
        mChatOther = ViewInfo.TransfDic["other"];
        mChatMe = ViewInfo.TransfDic["me"];
        //聊天模块(系统模块)
        mChatSystem = ViewInfo.TransfDic["system"];
        //聊天记录模块
        mRecentItem = ViewInfo.TransfDic["recentItem"];

        //玩家称位
        GameObject tUserTitle = NGUITools.AddChild(mUserTitle, ViewInfo.TransfDic["UserTitle"].gameObject);
        tUserTitle.AddComponent<CommonUserTittle>();
        //无记录面板
        Utils.FindObj<FUITexture>(mNoJilu.transform, "Texture").load("Common/athena");

        // Paired with the Finish calls made later from the completion combiners in OnShow,
        // ShowWidget, UpdateRecentData and the black-list callback.
        SetManuallyFinish();

        UIPanel panl = this.gameObject.GetComponent<UIPanel>();
        // The panel stays invisible from here until Start sets AlphaVisible back to true.
        panl.AlphaVisible = false;
        // Closing through CloseCallBack runs the same OnChatViewClose logic as the Back/Close
        // button.
        CloseCallBack = OnChatViewClose;


        mSetBtn = find<FUIButton>(transform, "Content/Back/SetBtn");

    }

    protected override void Start()
    {
        base.Start();

        // When an AsyncCombiner exists, the reveal waits for its completion so the window does not
        // show half-loaded. Without one it appears immediately.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() => {
                 UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                 panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        //关闭按钮
        mClose.OnClickCallback = OnChatViewClose;
        //设置按钮
        mSetBtn.OnClickCallback = OnClickSetBtn;

        //各个按钮的点击事件
        foreach (var button in mChatBtns)
        {
            button.OnClickCallback = OnClickBtn;
        }

        //新消息事件
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatWorldRec, GetChatWorldMsg);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatTeamRec, GetChatTeamMsg);
        // Requests to chat with a specific person go to ShowPrivate. Those arguments may arrive
        // wrapped in a SyncUiEvent.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatPrivateToPeron, ShowPrivate);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatPrivateRec, GetChatPrivateMsg);

        //表情面板的打开与关闭的事件
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceViewShow, ShowChatFace);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ChatFaceViewClose, CloseChatFace);

        //聊天监听系统消息
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ReceiveGodTrialMessageRefreshInterface, OnReceiveGodTrialMsg);

        mNoJilu.SetActive(false);
        mRecent.SetActive(false);

        // Clicking the background closes the face panel and restores the input placeholder; see
        // OnBgClick.
        UIEventListener.Get(mBg).onClick = OnBgClick;

        //语音开始
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceBegin, OnRecordVoiceBegin);
        //语音结束
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordVoiceEnd, OnRecordVoiceEnd);
        //语音成功
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordVoiceEnd);
        //语音录制成功
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RecordAudioSucces, OnRecordAudioSuccess);

    }

    // 监听神谕世界系统消息
    private void OnReceiveGodTrialMsg(object[] args)
    {
        // 添加数据
        ChatModel.inst.ChatRecruit.AddUserToList((ChatBaseData)args[0]);

        // 刷新界面UI
        if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_RECRUIT)
        {
            // The recruit widget exists only after the recruit channel has been shown once. The
            // entry is still added to ChatModel.inst.ChatRecruit above even when no widget is
            // refreshed.
            if(mChatRecruitWidgetsWidgets != null)
                mChatRecruitWidgetsWidgets.UpdateData();
        }
    }

    //语音录制成功
    private void OnRecordAudioSuccess(params object[] args)
    {
        // Expects a file name and a send duration. The duration must be a boxed int, or the cast
        // below throws.
        if (args.Length < 2)
            return;
        string fileName = args[0].ToString();
        int sendTime = (int)args[1];
        Log.l("===================>>聊天录音成功");
        // Once the send callback runs, VoiceMsgSendResponse is dispatched so other listeners learn
        // the voice message went out.
        ChatModel.inst.SendAudioMsg(fileName, sendTime, () =>
        {
            //发送成功
            GlobalEvent.dispatch(eEventName.VoiceMsgSendResponse);
        });
    }

    private void OnBgClick(GameObject obj)
    {
        // Dispatching the close event runs CloseChatFace through the listener registered in Start,
        // rather than closing the face panel directly.
        GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
        switch (ChatModel.inst.CurrentChatChanel)
        {
            case ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE:
                if(null != mChatPrivateWidgets)
                {
                    //关闭
                    mChatPrivateWidgets.SetInputDefLab(true);
                }
                break;
            // The recent list has no input field, so nothing is reset for it.
            case ChatModel.ChatChannel.CHAT_CHANNEL_RECENT:
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_TEAM:
                if (null != mChatTeamWidgets)
                {
                    mChatTeamWidgets.SetInputDefLab(true);
                }
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_WORLD:
                if (null != mChatWorldWidgets)
                {
                    mChatWorldWidgets.SetInputDefLab(true);
                }
                break;
        }
    }
    /// <summary>
    /// Adds nothing beyond the base disposal.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void OnShow()
    {
        base.OnShow();

        //是否有参数传递
        bool hasArgs = false;
        // ShowArgs[0], when present, is the channel to open and overrides the channel remembered
        // in ChatModel.
        if (ShowArgs!=null && ShowArgs.Length > 0)
        {
            hasArgs = true;
            ChatModel.inst.CurrentChatChanel = (ChatModel.ChatChannel)ShowArgs[0];
        }

        if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            // Finish is deferred until the private widget finishes the handle it receives from
            // ShowPrivate.
            AsyncCombiner completionCombiner = new AsyncCombiner();
			completionCombiner.AddCompletionCall(() => {
                Finish();
			});

            if (hasArgs)
            {
                // With explicit arguments the target is ChatModel.inst.ChatUserData. Without them,
                // the stored CurrentPrivateData is used, or else the first recent entry.
                ShowPrivate(ChatModel.inst.ChatUserData, completionCombiner.CreateAsyncHandle());
            }
            else
            {
                if (ChatModel.inst.ChatRecent.ChatList.Count > 0)
                {
                    if(ChatModel.inst.ChatPrivate.CurrentPrivateData != null)
                    {
                        ShowPrivate(ChatModel.inst.ChatPrivate.CurrentPrivateData, completionCombiner.CreateAsyncHandle());
                    }
                    else
                    {
                        ShowPrivate(ChatModel.inst.ChatRecent.ChatList[0], completionCombiner.CreateAsyncHandle());
                    }
                }
                else
                {
                    // With no recent conversations there is no one to talk to, so the view falls
                    // back to the recent channel, which shows the no-record panel.
                    ChatModel.inst.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_RECENT;
                    ShowWidget(ChatModel.inst.CurrentChatChanel);
                }
            }
        }
        else
        {
            ShowWidget(ChatModel.inst.CurrentChatChanel);
        }
    }

    //收到世界消息
    void GetChatWorldMsg(params object[] args)
    {
        // Messages for channels other than the current one are not added here.
        if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_WORLD)
            mChatWorldWidgets.AddChat((ChatBaseData)args[0]);
    }
    //收到队伍消息
    void GetChatTeamMsg(params object[] args)
    {
        if(ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_TEAM)
        {
            if(null != mChatTeamWidgets)
                mChatTeamWidgets.AddChat((ChatBaseData)args[0]);
        }
    }
    //收到私聊消息
    void GetChatPrivateMsg(params object[] args)
    {
        // The tab display is refreshed on every private message, whatever the current channel.
        SetBtnsShowState();
        if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            ChatBaseData chatBaseData = args[0] as ChatBaseData;
            mChatPrivateWidgets.AddChat(chatBaseData);
        }
        else if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_RECENT)
        {
            // While the recent list is open, it is rebuilt so the new message shows up in it.
            UpdateRecentData();
        }
    }
    //收到关闭表情界面的通知
    private void CloseChatFace(params object[] args)
    {
        if(mChatFaceView != null)
        {
            mChatFaceView.Close();
        }
        ChatModel.inst.ChatFaceIsOpen = false;
    }

    //收到打开表情界面的通知
    private void ShowChatFace(params object[] args)
    {
        // Any existing face panel is closed first so only one exists. It is anchored under the
        // Face transform of the current channel's widget. In other channels none is created, yet
        // ChatFaceIsOpen is still set to true.
        if(mChatFaceView != null)
        {
            mChatFaceView.Close();
        }
        switch(ChatModel.inst.CurrentChatChanel)
        {
            case ChatModel.ChatChannel.CHAT_CHANNEL_WORLD:
                mChatFaceView = GetWidgets<ChatFaceView>(ViewInfo.TransfDic[WidgetFace], mChatWorldWidgets.Face);
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_TEAM:
                mChatFaceView = GetWidgets<ChatFaceView>(ViewInfo.TransfDic[WidgetFace], mChatTeamWidgets.Face);
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE:
                mChatFaceView = GetWidgets<ChatFaceView>(ViewInfo.TransfDic[WidgetFace], mChatPrivateWidgets.Face);
                break;
        }
        ChatModel.inst.ChatFaceIsOpen = true;
    }

    //私聊具体某个人的时候
    private void ShowPrivate(params object[] args)
    {
        // Accepts either (ChatBaseData, AsyncHandle) directly or a SyncUiEvent first, whose
        // wrapped arguments are unpacked by SyncUiEvent.GetArgs.
        ChatModel.inst.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE;

        object[] args2 = args;

        ChatBaseData chatBaseData = null;

        if (args2[0] is SyncUiEvent)
        {
            args2 = SyncUiEvent.GetArgs( args2 );
            chatBaseData = args2[0] as ChatBaseData;
        }
        else
        {
            chatBaseData = args2[0] as ChatBaseData;
        }

        ChatModel.inst.currentPrivateTarget = chatBaseData;

        // A handle passed as the second argument is used directly. Otherwise one is created from
        // the combiner of the SyncUiEvent in the original args.
        AsyncCombiner.AsyncHandle completionHandle = args2.Length > 1 ? (AsyncCombiner.AsyncHandle)args2[1] : SyncUiEvent.Get(args).Combiner.CreateAsyncHandle();

        // While the private widget still has a parent, the call only finishes the handle and
        // returns. The conversation already on screen is not replaced.
        if(null!= mChatPrivateWidgets && null != mChatPrivateWidgets.transform.parent)
        {
            if (completionHandle != null)
            {
                completionHandle.Finish();
            }
            return;
        }

        // The loop marks every recent entry from this user as read. ReceiverPrivateMsg ends up
        // true only if some entry is still unread and has content. FinallyChatLockTime ends as the
        // time of the last entry in the list.
        ChatModel.inst.ReceiverPrivateMsg = false;
        chatBaseData.isLook = true;

        for (int i = 0; i < ChatModel.inst.ChatRecent.Count; i++)
        {
            if(ChatModel.inst.ChatRecent.ChatList[i].user.Uid == chatBaseData.user.Uid)
            {
                ChatModel.inst.ChatRecent.ChatList[i].isLook = true;
            }
            ChatModel.inst.FinallyChatLockTime = ChatModel.inst.ChatRecent.ChatList[i].time;
            if(!ChatModel.inst.ChatRecent.ChatList[i].isLook)
            {
                if (ChatModel.inst.ChatRecent.ChatList[i].chatContent != null)
                {
                    ChatModel.inst.ReceiverPrivateMsg = true;
                }
            }
        }

        // A message from the local player does not add the player to their own recent list.
        if(chatBaseData.user.Uid != UserInfoModel.inst.Uid)
        {
            ChatModel.inst.ChatRecent.AddUserToList(chatBaseData);
        }

        // Same reset as ShowWidget: empty the content area and hide the no-record and recent
        // panels before attaching the private widget.
        Utils.clearChild(mChatContent.transform);
        mNoJilu.SetActive(false);
        mRecent.gameObject.SetActive(false);
        if(mChatPrivateWidgets == null)
        {
            mChatPrivateWidgets = GetWidgets<ChatPrivateWidgets>(ViewInfo.TransfDic[WidgetPrivate]);
        }
        Utils.setParent(mChatPrivateWidgets.transform, mChatContent.transform, true);
        mChatPrivateWidgets.ChatToPerson(chatBaseData,this, completionHandle);
        // Private chat shares tab index 2, the recent tab, with the recent list.
        mBtnState = 2;
        SetBtnsShowState();
    }

    /// <summary>
    /// Resets all six tabs to the normal look: x at 0, collider on, selection sprite hidden, font
    /// 30, muted colours. It then restyles mChatBtns[mBtnState] as selected: x at -29, collider
    /// off, Disabled state, sprite shown, red dot cleared, font 32, white with gradient. Colour
    /// bytes are divided by 255, so 147/255 is about 0.576.
    /// </summary>
    private void SetBtnsShowState()
    {
        //调整左侧导航按钮大小
        foreach(FUIButton button in mChatBtns)
        {
            var tSprite = button.GetComponent<UISprite>();
            var tPos = tSprite.transform.localPosition;
            tSprite.transform.localPosition = new Vector3(0, tPos.y, tPos.z);
            button.SetState(UIButtonColor.State.Normal, true);
            tSprite.GetComponent<BoxCollider>().enabled = true;
            tSprite.transform.Find("Sprite").gameObject.SetActive(false);
            tSprite.MakePixelPerfect();
            var tLabel = tSprite.transform.Find("Label").GetComponent<FUILabel>();
            tLabel.fontSize = 30;
            tLabel.color = new Color(147/255f, 190/255f, 199/255f);
            tLabel.applyGradient = false;
            tLabel.effectColor = new Color(15/255f, 61/255f, 71/255f, 255/255f);
        }
        // mBtnState must be 0 to 5, or indexing mChatBtns throws.
        var tPosV3 = mChatBtns[mBtnState].transform.localPosition;
        mChatBtns[mBtnState].transform.localPosition = new Vector3(-29, tPosV3.y, tPosV3.z);
        mChatBtns[mBtnState].GetComponent<BoxCollider>().enabled = false;
        mChatBtns[mBtnState].SetState(UIButtonColor.State.Disabled, true);
        mChatBtns[mBtnState].transform.Find("Sprite").gameObject.SetActive(true);
        //当选择了某个工作栏的时候，把这个工作栏的红点关闭掉。
        mChatBtns[mBtnState].transform.Find("red").gameObject.SetActive(false);
        mChatBtns[mBtnState].GetComponent<UISprite>().MakePixelPerfect();
        FUILabel label = mChatBtns[mBtnState].transform.Find("Label").GetComponent<FUILabel>();
        label.fontSize = 32;
        label.color = new Color(1, 1, 1);
        label.applyGradient = true;
        label.effectColor = new Color(95/255f, 9/255f, 0/255f, 255/255f);
    }


    //按钮名称对应频道："1"世界、"2"战队、"3"最近、"4"黑名单、"5"系统、"6"招募
    private void OnClickBtn(GameObject arg0)
    {
        // When m_sociatyName is empty, clicking tab "2" shows the openArmy tip instead of
        // switching. This does not happen when the team channel is already current.
        if(String.Empty.Equals(SociatySystemModel.s_instance.m_sociatyName))
        {
            if(ChatModel.inst.CurrentChatChanel != ChatModel.ChatChannel.CHAT_CHANNEL_TEAM && arg0.name=="2")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openArmy"), new Vector3(0f, 0f, 0f));
                return;
            }
        }
        // Names other than "1" to "6" leave the view unchanged.
        switch (arg0.name)
        {           
            case "1":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_WORLD);
                break;
            case "2":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_TEAM);
                break;
            case "3":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_RECENT);
                break;
            case "4":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_BLACK);
                break;
            case "5":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_SYSTEM);
                break;
            case "6":
                ShowWidget(ChatModel.ChatChannel.CHAT_CHANNEL_RECRUIT);
                break;
        }
    }

    //切换频道
    public void ShowWidget(ChatModel.ChatChannel chatChannel)
    {
        // Sets the channel, clears content and builds a combiner that calls Finish after every
        // handle it hands out has finished. The private channel is not handled here; it goes
        // through ShowPrivate.
        ChatModel.inst.CurrentChatChanel = chatChannel;
        //聊天窗口清空
        Utils.clearChild(mChatContent.transform);
        //没有记录文字表现关闭
        mNoJilu.SetActive(false);

        AsyncCombiner completionCombiner = new AsyncCombiner();
        completionCombiner.AddCompletionCall(() => Finish());

        mRecent.gameObject.SetActive(false);
        switch (chatChannel)
        {
            case ChatModel.ChatChannel.CHAT_CHANNEL_WORLD:
                if (mChatWorldWidgets == null)
                {
                    mChatWorldWidgets = GetWidgets<ChatWorldWidgets>(ViewInfo.TransfDic[WidgetWord]);
                }
                Utils.setParent(mChatWorldWidgets.transform, mChatContent.transform, true);
                mChatWorldWidgets.UpdateData(completionCombiner.CreateAsyncHandle());
                mBtnState = 0;
                SetBtnsShowState();
                ChatModel.inst.ReceiverMsg = false;
                // Stores the current Unix time as a string in PlayerPrefs under the world prefix
                // key. This persists when the world channel was last opened.
                PlayerPrefs.SetString(ChatModel.inst.PrefixWorldIndex, STime.getNowUnixTime().ToString());
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_TEAM:
                if (mChatTeamWidgets == null)
                {
                    mChatTeamWidgets = GetWidgets<ChatTeamWidgets>(ViewInfo.TransfDic[WidgetTeam]);
                }
                Utils.setParent(mChatTeamWidgets.transform, mChatContent.transform, true);
                mChatTeamWidgets.UpdateData(completionCombiner.CreateAsyncHandle());
                mBtnState = 1;
                SetBtnsShowState();
                ChatModel.inst.ReceiverTeamMsg = false;
                // Same as the world case, but for the team unread flag and the team time key.
                PlayerPrefs.SetString(ChatModel.inst.PrefixTeamIndex, STime.getNowUnixTime().ToString());
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_RECENT:
                UpdateRecentData(completionCombiner.CreateAsyncHandle());
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_BLACK:
                // The black list is fetched from the network first. The widget is attached only in
                // the callback, which calls Finish directly instead of through the combiner.
                GameNetBase.getNet<ChatNet>().GetBlackList( delegate()
				{
	                if (mChatBlackWidgets == null) mChatBlackWidgets = GetWidgets<ChatBlackWidgets>(ViewInfo.TransfDic[WidgetBlack]);
	                Utils.setParent(mChatBlackWidgets.transform, mChatContent.transform, true);
	                mBtnState = 3;
	                SetBtnsShowState();
					Finish();
				});
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_SYSTEM:     
                if(mChatSystemWidgets == null) {
                    mChatSystemWidgets = GetWidgets<ChatSystemWidgets>(ViewInfo.TransfDic[WidgetSystem]);
                }
                Utils.setParent(mChatSystemWidgets.transform, mChatContent.transform, true);
                mChatSystemWidgets.UpdateData(completionCombiner.CreateAsyncHandle());
                mBtnState = 4;
                SetBtnsShowState();
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_RECRUIT:     
                if(mChatRecruitWidgetsWidgets == null) {
                    mChatRecruitWidgetsWidgets = GetWidgets<ChatRecruitWidgets>(ViewInfo.TransfDic[WidgetRecruit]);
                }
                Utils.setParent(mChatRecruitWidgetsWidgets.transform, mChatContent.transform, true);
                mChatRecruitWidgetsWidgets.UpdateData(completionCombiner.CreateAsyncHandle());
                mBtnState = 5;
                SetBtnsShowState();
                break;
        }
    }
    /// <summary>
    /// Rebuilds the recent-contact grid from ChatModel.inst.ChatRecent with one ChatRecent row per
    /// entry. The caller's handle is finished once every row has finished its own handle. With no
    /// entries, the no-record panel is shown and Finish is called directly, while the handle passed
    /// in is not finished.
    /// </summary>
    private void UpdateRecentData(AsyncCombiner.AsyncHandle handle = null)
    {
        Utils.clearChild(mGrid.transform);
        ChatModel.inst.ChatRecent.OrderByTime(false);
        // 有聊天记录
        if (ChatModel.inst.ChatRecent.Count > 0)
        {
            ChatModel.inst.ChatRecent.Sort();
            mRecent.gameObject.SetActive(true);

            AsyncCombiner completionCombiner = new AsyncCombiner();
            completionCombiner.AddCompletionCall(() => 
            {
                if (handle != null) handle.Finish();
            });

            for (int i = 0; i < ChatModel.inst.ChatRecent.Count; i++)
            {
                ChatBaseData chatBaseData = ChatModel.inst.ChatRecent.ChatList[i];
                ChatRecent chatRecentPre = GetWidgets<ChatRecent>(mRecentItem, mGrid.transform);
                chatRecentPre.UpdateData(chatBaseData, this, completionCombiner.CreateAsyncHandle());
            }
            // Asks the grid to lay out the newly added rows.
            mGrid.repositionNow = true;
        }
        else
        {
            mNoJilu.SetActive(true);
            Finish();
        }

        // Both branches select tab index 2, the recent tab.
        mBtnState = 2;
        SetBtnsShowState();
    }

    void OnChatViewClose(GameObject arg0)
    {
        // When BuddySystemView or SharasojyuView is open, this view switches its own type to
        // FullView and just closes. Otherwise the full view is dispatched through a fresh
        // SyncUiEvent, which is then allowed to finish.
        if(isShow<BuddySystemView>())
        {
            ViewInfo.ViewType = eViewType.FullView;
            Close();
        }
        else if(isShow<SharasojyuView>())
        {
            ViewInfo.ViewType = eViewType.FullView;
            Close();
        }
        else
        {
            SyncUiEvent syncEvent = new SyncUiEvent();
            CloseAndDispatchFullView(syncEvent);
            syncEvent.TryFinish();
        }
    }

    //发布文字msg到新增的聊天左右框
    public void SetChatContentShow(List<ChatBaseData> chatList, UIGrid grid, ChatModel.ChatChannel chanel)
    {
        // Adds every message first and repositions once at the end. The single-message overload
        // below repositions after each call.
        for (int i = 0; i < chatList.Count; i++)
        {
            DoChatContentShow(chatList[i], grid);
        }
        RespositionGrid(grid,chanel);
    }

    public void SetChatContentShow(ChatBaseData chatBaseData, UIGrid grid, ChatModel.ChatChannel chanel)
    {
        DoChatContentShow(chatBaseData, grid);
        RespositionGrid(grid, chanel);
    }

    /// <summary>
    /// Own messages use the "me" template and everyone else's use "other". A Uid of "3" or "2" then
    /// switches chatTemp to the system template.
    /// </summary>
    private void DoChatContentShow(ChatBaseData chatBaseData, UIGrid grid)
    {
        Chat chatTemp;
        if (chatBaseData.user.Uid == UserInfoModel.inst.Uid)
            chatTemp = GetWidgets<Chat>(mChatMe, grid.transform);
        else
            chatTemp = GetWidgets<Chat>(mChatOther, grid.transform);
        //系统消息，UID为3
        if (chatBaseData.user.Uid == "3")
            chatTemp = GetWidgets<Chat>(mChatSystem, grid.transform);
        //语音系统消息，UID为2
        if (chatBaseData.user.Uid == "2")
            chatTemp = GetWidgets<Chat>(mChatSystem, grid.transform);

        if(null != chatTemp)
        {
            chatTemp.InitChat(chatBaseData, this);
        }
    }

    /// <summary>
    /// Turns off the grid's own layout and stacks children from last to first, 135 units apart.
    /// With three children, child 2 sits at y 0, child 1 at -135 and child 0 at -270. The parent
    /// panel then springs, with strength 8, to a fixed offset for the channel. That offset is y 540
    /// for world, -19 for private and 570 for team. Other channels leave y at 1, while x and z are
    /// always 1.
    /// </summary>
    private void RespositionGrid(UIGrid grid, ChatModel.ChatChannel chanel)
    { 
        grid.enabled = false;
        float ty = 0;
        for (int j = grid.GetChildList().Count - 1; j >= 0; j--)
        {
            Vector3 tePos = new Vector3(0, ty, 0);
            grid.GetChild(j).localPosition = tePos;
            ty = ty - 135;
        }
        Vector3 tePoss = new Vector3(1, 1, 1);
        switch(chanel)
        {
            case ChatModel.ChatChannel.CHAT_CHANNEL_WORLD:
                tePoss.y = 540;
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE:
                tePoss.y = -19;
                break;
            case ChatModel.ChatChannel.CHAT_CHANNEL_TEAM:
                tePoss.y = 570;
                break;
        }
        SpringPanel.Begin(grid.transform.parent.gameObject, tePoss, 8);
    }

    /// <summary>
    /// Shows the recording tips with an empty countdown and starts UpdateVoiceTime through
    /// SetTimeout. It is stopped there once the count passes RECORD_TIME, or in OnRecordVoiceEnd.
    /// </summary>
    private void OnRecordVoiceBegin(params object[] args)
    {
        mVoiceTips.SetActive(true);
        mVoiceTime = 0;
        mVoiceLab.setText("");

        SetTimeout.add(1,UpdateVoiceTime, false, true);
    }
    private void UpdateVoiceTime()
    {
        // Unity's overloaded comparison makes a destroyed view compare equal to null. In that case
        // the timer is removed without touching the label.
        if (this != null)
        {
            mVoiceTime++;
            if (mVoiceTime > ChatModel.RECORD_TIME)
            {
                SetTimeout.remove(UpdateVoiceTime);
            }
            else
            {
                // Shows the seconds left, counting from RECORD_TIME - 1 on the first tick down to
                // 0. The next tick removes the timer.
                mVoiceLab.setText((ChatModel.RECORD_TIME - mVoiceTime).ToString());
            }
        }
        else
        {
            SetTimeout.remove(UpdateVoiceTime);
        }
        
    }
    /// <summary>
    /// Also registered for RecordAudioSucces, so a successful recording hides the tips and stops
    /// the countdown as well as being sent by OnRecordAudioSuccess.
    /// </summary>
    private void OnRecordVoiceEnd(params object[] args)
    {
        SetTimeout.remove(UpdateVoiceTime);
        mVoiceTips.SetActive(false);
    }

    void OnClickSetBtn(GameObject obj)
    {
        // Loads the settings widget from its path under this view and calls InitView only after
        // loading completes.
        this.GetWidgets<ChatSetWidget>("ChatView/ChatSetWidget", parent: transform, onLoadComplete: (widget) =>
        {
            widget.InitView();
        });
    }

    
}
