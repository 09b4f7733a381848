/*
 * Shows a ranked player's profile card with one button that either sends a friend request or opens
 * a private chat. OnShow reads the player, the ranking type and the row index from ShowArgs. Init
 * or InitNormalAddFriend then fills the labels and picks the button state from isFriend and
 * applyFriendState. A successful request calls OnIsApplyFriend, which relabels the button and
 * writes the applied state back into the RankModel list row at m_Index.
 */
using UnityEngine;
using BattleSystem;

public class RankAddFriendView : BaseView
{
    private FUIButton m_AddBtn;
    private GameObject mBlack;
    private FUILabel m_AddBtnLab;
    private UISprite m_AddBtnBg;
    private FUILabel m_Name;
    private FUILabel m_Power;
    private FUILabel m_PowerValue;
    private FUILabel m_Union;
    private FUILabel m_UnionValue;
    private FUILabel m_IsEnough;
    /// <summary>
    /// Player shown on the card; it is set from ShowArgs[0] on each show and read again by the
    /// click handler.
    /// </summary>
    private RankData r;
    private GameObject m_Mask;
    /// <summary>
    /// Row of r in the RankModel list that matches rank; it is used only to write back the applied
    /// state.
    /// </summary>
    private int m_Index;
    public Rank rank;
    private Transform Head;

    protected override void Awake()
    {
        base.Awake();
        Head = transform.Find("Content/UserInfo/Head");
        m_AddBtn = Utils.FindObj<FUIButton>(transform, "Content/Btn");
        mBlack = transform.Find("Content/Black").gameObject;
        m_AddBtnLab = Utils.FindObj<FUILabel>(transform, "Content/Btn/Label");
        m_AddBtnBg = Utils.FindObj<UISprite>(transform, "Content/Btn");
        m_Name = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Name");
        m_Power = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Power");
        m_PowerValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Power/Value");
        m_Union = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union");
        m_UnionValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union/Value");
        m_IsEnough = Utils.FindObj<FUILabel>(transform, "Content/IsEnough");
        m_Mask = Utils.FindObj<Transform>(transform, "Mask").gameObject;
    }


    protected override void OnShow()
    {
        base.OnShow();
        // ShowArgs must hold RankData, Rank and int in this order. The int is unboxed, so a boxed
        // value of another numeric type throws InvalidCastException.
        r = (RankData)ShowArgs[0];
        rank = (Rank)ShowArgs[1];
        m_Index = (int)ShowArgs[2];
        // A blocked player gets the black marker instead of the add button.
        m_AddBtn.gameObject.SetActive(!r.isBlack);
        mBlack.SetActive(r.isBlack);
        // Handlers are assigned rather than added, so showing the view again does not stack
        // callbacks.
        m_AddBtn.OnClickCallback = OnClickAddBtn;
        UIEventListener.Get(m_Mask).onClick = OnClickClose;

        CommonUserHead userHead = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["UserHead"], Head, null);
        userHead.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(r.userIcon.ToString())) { C_lv = r.userLv });

        // Rank.other uses the plain layout without a union row; every other rank goes through
        // Init.
        if (rank != Rank.other)
        {
            Init(r);
        }
        else
            InitNormalAddFriend(r);
    }

    private void InitNormalAddFriend(RankData r)
    {
        m_Name.text = r.userName;
        m_PowerValue.text = r.power.ToString();
        m_Power.text = Lang.get("teamPower");
        m_Union.gameObject.SetActive(false);
        // A state other than APPLY, ADD or FULL leaves the button as it was.
        if (!r.isFriend)
        {
            switch (r.applyFriendState)
            {
                case (int)FriendState.APPLY:
                    OnIsApplyFriend();
                    break;
                case (int)FriendState.ADD:
                    OnAddFriend();
                    break;
                case (int)FriendState.FULL:
                    OnIsMax();
                    break;
            }
        }
        else
            OnIsFriend();
    }

    private void OnClickClose(GameObject go)
    {
        // Clears the model's isMax flag before closing.
        BuddySystemModel.s_instance.isMax = false;
        Close();
    }

    private void OnClickAddBtn(GameObject arg0)
    {
        if (!r.isFriend)
        {
            // If the request was already sent, the click does nothing. This check reads r, while
            // OnIsApplyFriend records the state in the RankModel row at m_Index.
            if (r.applyFriendState == (int)FriendState.APPLY)
            {
                return;
            }

            GameNetBase.getNet<BuddySystemNet>().OnBuddyApply(r.userId, (args) =>
            {
                // A null reply ends the callback with no tip and no change of state.
                if (args == null)
                    return;
                // The first reply element is an ErlArray, and its second value is the string that
                // IsApplyOk checks; a false result also leaves the button unchanged.
                ErlArray dbMessage = args.Value[0] as ErlArray;
                bool isApplyok = BuddySystemModel.s_instance.IsApplyOk(dbMessage.Value[1].getValueString(), true);
                if (!isApplyok)
                    return;
                GlobalEvent<string, Vector3>.dispatch(eEventName.SmallTipsShow,
                                   Lang.get("applying"),
                                   Vector3.zero);
                OnIsApplyFriend();
            });
        }
        else
        {
            // For a friend the button opens private chat. The chat user info is fetched first,
            // then ChatShow is dispatched with a private-channel SyncUiEvent and TryFinish is
            // called on it.
            ChatModel.inst.ReqGetChatUserInfo(() =>
            {
                SyncUiEvent _cb = new SyncUiEvent(ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE);
                GlobalEvent<SyncUiEvent>.dispatch(eEventName.ChatShow, _cb);
                _cb.TryFinish();
            }, r.userId);
        }
    }

    private void Init(RankData r)
    {
        m_Name.text = r.userName;
        m_PowerValue.text = r.power.ToString();
        // Only team, peak and emigrated set the power caption; any other rank keeps the label's
        // existing text.
        switch (rank)
        {
            case Rank.team:
                m_Power.text = Lang.get("teamPower");
                break;
            case Rank.peak:
                m_Power.text = Lang.get("peakPower");
                break;
            case Rank.emigrated:
                m_Power.text = Lang.get("teamPower");
                break;
        }

        // A power of zero or less falls back to RankModel.inst.fightValue. For example, power 0
        // with fightValue 12000 shows 12000.
        if (r.power > 0)
        {
            m_PowerValue.text = r.power.ToString();
        } else {
            m_PowerValue.text = RankModel.inst.fightValue.ToString ();
        }
        m_Union.text = Lang.get("rank_Union");
        // A union name equal to the literal {} shows the noGuild text instead.
        m_UnionValue.text = r.unionName.Equals("{}") ? Lang.get("noGuild") : r.unionName;
        if (!r.isFriend)
        {
            switch (r.applyFriendState)
            {
                case (int)FriendState.APPLY:
                    OnIsApplyFriend();
                    break;
                case (int)FriendState.ADD:
                    OnAddFriend();
                    break;
                case (int)FriendState.FULL:
                    OnIsMax();
                    break;
            }
        }
        else
            OnIsFriend();
    }

    /// <summary>
    /// Changes only the button label and keeps the sprite it already had. The state is written back
    /// only for team, peak and emigrated rows; for other ranks only the label changes.
    /// </summary>
    private void OnIsApplyFriend()
    {
        m_AddBtnLab.text = Lang.get("isApply");
        switch (rank)
        {
            case Rank.team:
                RankModel.inst.TeamRankData[m_Index].applyFriendState = (int)FriendState.APPLY;
                break;
            case Rank.peak:
                RankModel.inst.PeakRankData[m_Index].applyFriendState = (int)FriendState.APPLY;
                break;
            case Rank.emigrated:
                RankModel.inst.EmigratedRankData[m_Index].applyFriendState = (int)FriendState.APPLY;
                break;
        }
    }

    private void OnAddFriend()
    {
        m_AddBtnBg.spriteName = "btn_red_middle_normal";
        m_AddBtn.normalSprite = "btn_red_middle_normal";
        m_AddBtnLab.text = Lang.get("addFirend");
    }

    private void OnIsFriend()
    {
        m_AddBtnBg.spriteName = "btn_red_middle_normal";
        m_AddBtn.normalSprite = "btn_red_middle_normal";
        m_AddBtnLab.text = Lang.get("private");
    }

    /// <summary>
    /// When the friend list is full, the add button is hidden entirely and the friendIsEnough text
    /// is shown in its place.
    /// </summary>
    private void OnIsMax()
    {
        m_IsEnough.gameObject.SetActive(true);
        m_AddBtn.gameObject.SetActive(false);
        m_IsEnough.text = Lang.get("friendIsEnough");
    }
}
