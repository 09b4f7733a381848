/*
 * Shows one entry in a recent-contacts chat list: the user's head icon, name, VIP level, last
 * message time, and either an online marker or a last-login time. Init finds the child objects
 * once, and UpdateData then fills them from a ChatBaseData. The two click handlers and OnDestroy
 * all use the stored mChatBaseData, so UpdateData must run before any of them.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChatRecent : BaseViewWidgets
{
    GameObject mOnline;
    public FUILabel mName;
    public FUILabel mTime;
    FUILabel mRecentTime;
    public FUIButton mChatBtn;
    public GameObject UI_ChatTipsPoint;
    /// <summary>
    /// Set by UpdateData. OnClickIcon can replace it with fresher data for the same user.
    /// </summary>
    public ChatBaseData mChatBaseData;

    GameObject mVIPLabel;
    FUILabel mVipNum;

    public override void Init()
    {
        base.Init();
        mOnline = transform.Find("online").gameObject;
        mName = Utils.FindObj<FUILabel>(transform, "Info/Name");
        mTime = Utils.FindObj<FUILabel>(transform, "Info/Time");
        mRecentTime = Utils.FindObj<FUILabel>(transform, "Info/RecentTime");
        mChatBtn = Utils.FindObj<FUIButton>(transform, "Info/ChatBtn");

        UI_ChatTipsPoint = transform.Find("Info/ChatBtn/TipsPoint").gameObject;

        mVIPLabel = Utils.FindObj<Transform>(transform, "Info/VIPLabel").gameObject;

        mVipNum = Utils.FindObj<FUILabel>(mVIPLabel.transform, "Label");

        userHead = transform.Find("Head");
        // Head is the shared "UserHead" transform registered on the root view, and userHead is
        // this entry's own "Head" child. UpdateData passes both to GetWidgets.
        Head = RootView.ViewInfo.TransfDic["UserHead"];
    }

    Transform Head;
    Transform userHead;
    public void UpdateData(ChatBaseData chatBaseData, ChatView chatView, AsyncCombiner.AsyncHandle handle)
    {
        mChatBaseData = chatBaseData;

        // The red tips point shows only for unread entries (isLook false) that actually have chat
        // content.
        UI_ChatTipsPoint.SetActive(!mChatBaseData.isLook && mChatBaseData.chatContent != null);

        CommonUserHead commonUserHead = GetWidgets<CommonUserHead>(Head, userHead);
        commonUserHead.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(chatBaseData.user.Style))
        {
            C_lv = chatBaseData.user.Lv,
            C_IsClick = true,
            C_Scroll = true
        }, OnClickIcon);

        mName.text = chatBaseData.user.Nickname;
        mTime.text = Lang.get("lasTime", Utils.DateStringFromNow(Utils.UnixTimeToDateTime(chatBaseData.time)));
        mOnline.SetActive(chatBaseData.isOnline);
        // The online marker and the recent-login label are mutually exclusive, so only one of them
        // is active at a time.
        mRecentTime.gameObject.SetActive(!chatBaseData.isOnline);
        if (!chatBaseData.isOnline)
        {
            mRecentTime.text = Lang.get("recentLoginTime", Utils.DateStringFromNow(Utils.UnixTimeToDateTime(chatBaseData.recentLoginTime)));
        }         
        mChatBtn.OnClickCallback = OnChatToPerson;

        mVipNum.text = chatBaseData.user.vip.ToString();
        // The VIP badge is hidden when vip is zero or negative, but the number is still written.
        mVIPLabel.SetActive(chatBaseData.user.vip > 0);
        // Tells the async combiner that this entry has finished filling in.
        if (handle != null)
            handle.Finish();
    }

    void OnChatToPerson(GameObject arg0)
    {
        SyncUiEvent syncEvent = new SyncUiEvent(mChatBaseData);
        GlobalEvent.dispatch(eEventName.ChatPrivateToPeron, syncEvent);
        syncEvent.TryFinish();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Destroying the entry marks its data as read, so its tips point stays off the next time
        // it is shown.
        mChatBaseData.isLook = true;
    }


    void OnClickIcon(GameObject arg0)
    {
        ChatModel.inst.ReqGetChatUserInfo(() => {
            ChatBaseData chatData = ChatModel.inst.ChatUserData;
            // The fetched user data replaces the stored data only when its Uid matches this
            // entry's user. Otherwise the existing data is shown.
            if (chatData != null && chatData.user.Uid == mChatBaseData.user.Uid)
                mChatBaseData = chatData;
            GlobalEvent.dispatch(eEventName.ChatUserInfoShow, mChatBaseData);
        }, mChatBaseData.user.Uid);
    }
}
