/*
 * Shows a ranked player's detail card: name, last arena rank, union, VIP badge, a power figure
 * chosen by ranking type, a strip of team and guard role icons, and a button that sends a friend
 * request or opens private chat. OnShow takes the player, the row index, both role lists and the
 * ranking type from ShowArgs. Init then fills the labels, sets the button and builds the strip
 * through SetRoleInfo. A successful request marks the matching row in RankModel or SharasojyuModel
 * as applied.
 */
using System.Collections.Generic;

using UnityEngine;

public class RankArenaInfoView : BaseView
{
    private FUILabel m_Name;
    private FUILabel m_LastRank;
    private FUILabel m_LastRankValue;
    private FUILabel m_Union;
    private FUILabel m_UnionValue;
    private FUILabel m_DefensivePower;
    private FUILabel m_DefensivePowerValue;
    private FUILabel m_DefensiveTeam;
    private GameObject m_RolePrefab;
    private GameObject GuardRole;
    private GameObject RootNode;

    private FUIButton m_AddBtn;
    private GameObject mBlack;
    private FUILabel m_AddBtnLab;
    private UISprite m_AddBtnBg;
    private GameObject mVipObj;
    private FUILabel mVipCount;
    /// <summary>
    /// Player shown; it is replaced on each show and read by the click handler.
    /// </summary>
    private RankData r;
    /// <summary>
    /// Row of r in the list for rank; it is used only to write back the applied state.
    /// </summary>
    private int m_Index;
    private List<RoleData> m_RoleData;
    /// <summary>
    /// Guard roles; the list may be null and may hold null entries, and SetRoleInfo skips both.
    /// </summary>
    private List<RoleData> m_shRoleData;
    public Rank rank;
    private GameObject m_Mask;
    private UIScrollView ScrollView;
    /// <summary>
    /// Arrow that is shown when the role strip holds more than six icons.
    /// </summary>
    private GameObject RightJTSprite;
    private Transform Head;

    protected override void Awake()
    {
        base.Awake();
        Head = Utils.FindObj<Transform>(transform, "Content/UserInfo/Head");
        m_Name = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Name");
        m_LastRank = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/LastRank");
        m_LastRankValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/LastRank/Value");
        m_Union = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union");
        m_UnionValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union/Value");
        m_DefensivePower = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/DefensivePower");
        m_DefensivePowerValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/DefensivePower/Value");
        mVipObj = transform.Find("Content/UserInfo/vip").gameObject;
        mVipCount = transform.Find("Content/UserInfo/vip/count").GetComponent<FUILabel>();
        RootNode = Utils.FindObj<Transform>(transform, "Content/Team/ScrollView/RootNode").gameObject;
        ScrollView = Utils.FindObj<UIScrollView>(transform, "Content/Team/ScrollView");
        m_AddBtn = Utils.FindObj<FUIButton>(transform, "Content/Btn");
        mBlack = transform.Find("Content/Black").gameObject;
        m_AddBtnLab = Utils.FindObj<FUILabel>(transform, "Content/Btn/Label");
        m_AddBtnBg = Utils.FindObj<UISprite>(transform, "Content/Btn");
        // Placeholder lists; OnShow replaces both with the lists passed in ShowArgs.
        m_RoleData = new List<RoleData>();
        m_shRoleData = new List<RoleData>();
        m_Mask = Utils.FindObj<Transform>(transform, "Mask").gameObject;
        m_RolePrefab = transform.Find("Content/Role").gameObject;
        GuardRole = transform.Find("Content/GuardRole").gameObject;
        RightJTSprite = find(transform, "Content/RightJTSprite");
    }

    protected override void OnShow()
    {
        base.OnShow();
        // ShowArgs order is RankData, int row index, team roles, guard roles, Rank. The index is
        // unboxed, so it must be boxed as an int.
        r = (RankData)ShowArgs[0];
        m_Index = (int)ShowArgs[1];
        m_RoleData = (List<RoleData>)ShowArgs[2];
        m_shRoleData = (List<RoleData>)ShowArgs[3];
        rank = (Rank)ShowArgs[4];
        // A blocked player gets the black marker instead of the button; Init may still hide the
        // button for ArmyBoss.
        m_AddBtn.gameObject.SetActive(!r.isBlack);
        mBlack.SetActive(r.isBlack);
        m_AddBtn.OnClickCallback = OnClickAddBtn;
        UIEventListener.Get(m_Mask).onClick = OnClickClose;

        CommonUserHead userHead = GetWidgets <CommonUserHead>(ViewInfo.TransfDic["UserHead"], Head, null);
        string iconUrl = GameUtils.GetUserIcon(r.userIcon.ToString());
        userHead.ShowUserHead(new UserInfo(iconUrl) { C_lv = r.userLv });

        Init(r);
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    private void OnClickAddBtn(GameObject arg0)
    {
        if (!r.isFriend)
        {
            if (r.applyFriendState == (int)FriendState.APPLY)
            {
                return;
            }

            // The friend count is checked before sending. For example, with 50 friends and
            // MaxBuddyCount 50, a tip is shown and no request is made.
            if (BuddySystemModel.s_instance.BuddyInfoFromServerList.Count >= BuddySystemModel.s_instance.MaxBuddyCount)
            {
                GlobalEvent<string>.dispatch(eEventName.SmallTipsShow, Lang.get("friendCountIsMax"));
                return;
            }
            // The success callback takes no reply data; it shows the applying tip and marks the
            // row as applied.
            GameNetBase.getNet<RankNet>().AddFriend(() =>
            {
                GlobalEvent<string, Vector3>.dispatch(eEventName.SmallTipsShow,
                                    Lang.get("applying"),
                                    Vector3.zero);
                OnIsApplyFriend();
            }, r.userId);
        }
        else
        {
            // For a friend, chat user info is fetched before the private-chat view is requested,
            // and then TryFinish is called.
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
        m_LastRank.text = Lang.get("lastRank");
        m_LastRankValue.text = r.lastArenaRank.ToString();
        m_Union.text = Lang.get("rank_UnionLab");
        m_UnionValue.text = r.unionName.Equals("{}") ? Lang.get("noGuild") : r.unionName;
        // Whether the VIP badge shows depends on both rank and vip; see SetVipShow.
        SetVipShow(rank, r.vip);
        // A power of zero or less falls back to RankModel.inst.fightValue; the arena case below
        // overwrites this value with arenaPower.
        if (r.power > 0)
        {
            m_DefensivePowerValue.text = r.power.ToString();
        }
        else
        {
            m_DefensivePowerValue.text = RankModel.inst.fightValue.ToString();
        }

        // Sets the caption per ranking type. Shatch, revenge, reward and peak share peakPower, and
        // arena also swaps in arenaPower as the value. ArmyBoss only hides the add button and
        // leaves the caption as it was, as does any rank not listed.
        switch (rank)
        {
            case Rank.team:
                m_DefensivePower.text = Lang.get("teamPower");
                break;
            case Rank.shatch:
            case Rank.revenge:
            case Rank.reward:
            case Rank.peak:
                m_DefensivePower.text = Lang.get("peakPower");
                break;
            case Rank.emigrated:
                m_DefensivePower.text = Lang.get("teamPower");
                break;
            case Rank.arena:
                m_DefensivePower.text = Lang.get("defensivePower");
                m_DefensivePowerValue.text = r.arenaPower.ToString();
                break;
                
            case global::Rank.ArmyBoss:
                m_AddBtn.gameObject.SetActive(false);
                break;
        }
        if (!r.isFriend)
        {
            // FULL has no case here, so a full friend list leaves the button as it was; the click
            // handler checks the friend count instead.
            switch (r.applyFriendState)
            {
                case (int)FriendState.APPLY:
                    OnIsApplyFriend();
                    break;
                case (int)FriendState.ADD:
                    OnAddFriend();
                    break;
            }
        }
        else
        {
            OnIsFriend();
        }
        SetRoleInfo(m_RoleData, m_shRoleData);
    }

    /// <summary>
    /// 设置角色信息
    /// </summary>
    private void SetRoleInfo(List<RoleData> role, List<RoleData> shRole)
    {
        // index is shared by both loops, so guard icons continue the row after the team icons.
        int index = 0;
        // Only the x spacing is applied: icon n sits at x = n * 118.
        Vector2 cellWidth = new Vector2(118, 130);
        for (int i = 0; i < role.Count; i++)
        {
            GameObject roleObj = Object.Instantiate(m_RolePrefab);
            roleObj.transform.parent = RootNode.transform;
            roleObj.transform.localPosition = new Vector3(index++ * cellWidth.x, 0, 0);
            roleObj.transform.localScale = Vector3.one * 0.75f;
            LoadRoleIcon(roleObj.transform, role[i]);
        }

        // Null entries are skipped without taking a slot. For example, 5 team roles plus guards
        // [a, null, b] put a at x 590 and b at x 708.
        if (shRole != null)
        {
            for (int i = 0; i < shRole.Count; i++)
            {
                if (shRole[i] != null)
                {
                    GameObject roleObj2 = Object.Instantiate(GuardRole);
                    roleObj2.SetActive(true);
                    roleObj2.transform.parent = RootNode.transform;
                    roleObj2.transform.localPosition = new Vector3(index++ * cellWidth.x, 0, 0);
                    roleObj2.transform.localScale = Vector3.one * 0.75f;
                    LoadSHRoleIcon(roleObj2.transform, shRole[i]);
                }
            }
        }
        // The scroll position is reset after the icons are added, so the strip starts at its
        // beginning.
        ScrollView.ResetPosition();
        // index now equals the number of icons placed; at 7 or more the right arrow is shown, for
        // example with 5 team roles and 2 guards.
        if (index > 6)
        {
            RightJTSprite.SetActive(true);
        }
        else
        {
            RightJTSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Relabels and restyles the button, then records APPLY in the list that matches rank. Shatch,
    /// revenge and reward rows live in SharasojyuModel under m_playerInfo, and m_Index must be a
    /// valid row in that list. ArmyBoss and unlisted ranks change only the button.
    /// </summary>
    private void OnIsApplyFriend()
    {
        m_AddBtnBg.spriteName = "btn_red_middle_normal";
        m_AddBtn.normalSprite = "btn_red_middle_normal";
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
            case Rank.arena:
                RankModel.inst.ArenaRankData[m_Index].applyFriendState = (int)FriendState.APPLY;
                break;
            case Rank.shatch:
                SharasojyuModel.s_instance.m_rankLootList[m_Index].m_playerInfo.applyFriendState = (int)FriendState.APPLY;
                break;
            case Rank.revenge:
                SharasojyuModel.s_instance.m_rankRevengeList[m_Index].m_playerInfo.applyFriendState = (int)FriendState.APPLY;
                break;
            case Rank.reward:
                SharasojyuModel.s_instance.m_rankReleaseList[m_Index].m_playerInfo.applyFriendState = (int)FriendState.APPLY;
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
    /// Here r is the icon's Transform, which hides the RankData field of the same name. The method
    /// fills the position, skin icon, stars, level, stage, stage plus and corner sprites.
    /// </summary>
    private void LoadRoleIcon(Transform r, RoleData rd)
    {
        r.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(rd.baseData);
        Transform hero = r.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(rd, icon);
        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        // Existing stars are removed first so the count matches rd.Star; the grid lays them out
        // again on its next update.
        Utils.clearChild(starGrid.transform);
        for (int i = 0; i < rd.Star; i++)
        {
            GameObject starObj = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            starObj.SetActive(true);
            starObj.transform.localPosition = Vector3.zero;
            starObj.transform.localScale = Vector3.one * 0.55f;
        }
        starGrid.repositionNow = true;
        hero.Find("lv").GetComponent<UILabel>().text = rd.DisplayLv.ToString();
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd);    
        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(rd.Stage, false), GameUtils.GetStagePlusByQuality(rd.Stage, true), false);
        UISprite attack  = r.Find("attack").GetComponent<UISprite>();
        attack.spriteName = rd.baseData.Corner;
    }

    /// <summary>
    /// Guard icons show only the skin texture and the stage sprite.
    /// </summary>
    private void LoadSHRoleIcon(Transform r, RoleData rd)
    {
        Transform hero = r.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();
        GameUtils.SetSkinIconTex(rd, icon);
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd);
    }

    /// <summary>
    /// Clears the shared ArenaRoleData list in RankModel when the view is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RankModel.inst.ArenaRoleData.Clear();
    }

    /// <summary>
    /// 设置Vip是否显现
    /// </summary>
    /// <param name="rankType">当前是在哪个排行榜打开该界面</param>
    /// <param name="vip">当前显现Vip的值</param>
    private void SetVipShow(Rank rankType, int vip)
    {
        // VIP shows only for team, peak, arena and emigrated, and only when vip is above zero. For
        // example, vip 3 on arena shows 3, while vip 3 on shatch, or vip 0 on any rank, hides the
        // badge.
        if (rankType == Rank.team || rankType == Rank.peak || rankType == Rank.arena || rankType == Rank.emigrated)
        {
            if (vip > 0)
            {
                mVipObj.SetActive(true);
                mVipCount.text = vip.ToString();
            }
            else
                mVipObj.SetActive(false);
        }
        else
            mVipObj.SetActive(false);
    }
}
