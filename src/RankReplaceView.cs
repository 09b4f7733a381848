
/*
 * Shows an arena opponent's card with name, union, defensive power, a starting team grid, a
 * substitute grid, and a button that sends a friend request or opens private chat. All data comes
 * from the ArenaMoreRankInfo in ShowArgs[0]. Init fills the labels, sets the button from isFriend
 * and applyFriendState, then builds both grids with SetRoleInfo and SetReplaceRoleInfo. The
 * applied state is kept on that same info object, so the click guard sees it at once. Destroying
 * the view clears RankModel.inst.ArenaRoleData.
 */
using UnityEngine;

public class RankReplaceView : BaseView
{
    private FUILabel m_Name;
    private FUILabel m_Union;
    private FUILabel m_UnionValue;
    private FUILabel m_DefensivePower;
    private FUILabel m_DefensivePowerValue;
    private FUILabel m_DefensiveTeam;
    private GameObject m_RolePrefab;
    private UIGrid m_RoleGrid;
    private UIGrid m_ReplaceRoleGrid;
    private FUIButton m_AddBtn;
    private GameObject mBlack;
    private FUILabel m_AddBtnLab;
    private UISprite m_AddBtnBg;
    /// <summary>
    /// Opponent data for the current show; it is read by Init, the click handler and
    /// OnIsApplyFriend.
    /// </summary>
    private ArenaMoreRankInfo mArenaMoreRankInfo;
    private GameObject m_Mask;
    private Transform Head;

    protected override void Awake()
    {
        base.Awake();
        Head = Utils.FindObj<Transform>(transform, "Content/UserInfo/Head");
        m_Name = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Name");
        m_Union = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union");
        m_UnionValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/Union/Value");
        m_DefensivePower = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/DefensivePower");
        m_DefensivePowerValue = Utils.FindObj<FUILabel>(transform, "Content/UserInfo/DefensivePower/Value");
        m_RoleGrid = Utils.FindObj<UIGrid>(transform, "Content/Team/Grid");
        m_ReplaceRoleGrid = Utils.FindObj<UIGrid>(transform, "Content/ReplaceTeam/Grid");
        m_AddBtn = Utils.FindObj<FUIButton>(transform, "Content/Btn");
        mBlack = transform.Find("Content/Black").gameObject;
        m_AddBtnLab = Utils.FindObj<FUILabel>(transform, "Content/Btn/Label");
        m_AddBtnBg = Utils.FindObj<UISprite>(transform, "Content/Btn");
        m_Mask = Utils.FindObj<Transform>(transform, "Mask").gameObject;
        m_RolePrefab = transform.Find("Content/Role").gameObject;
        // The view's close callback runs OnClickClose, the same handler the mask uses.
        CloseCallBack = OnClickClose;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // ShowArgs[0] must be an ArenaMoreRankInfo, or the cast throws InvalidCastException.
        mArenaMoreRankInfo = (ArenaMoreRankInfo)ShowArgs[0];
        // A blocked opponent gets the black marker instead of the add button.
        m_AddBtn.gameObject.SetActive(!mArenaMoreRankInfo.isBlack);
        mBlack.SetActive(mArenaMoreRankInfo.isBlack);
        m_AddBtn.OnClickCallback = OnClickAddBtn;
        UIEventListener.Get(m_Mask).onClick = OnClickClose;
        
        CommonUserHead userHead = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["UserHead"], Head, null);
        string iconUrl = GameUtils.GetUserIcon(mArenaMoreRankInfo.iconId);
        userHead.ShowUserHead(new UserInfo(iconUrl) { C_lv = mArenaMoreRankInfo.level });
        Init();
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }

    private void OnClickAddBtn(GameObject arg0)
    {        
        if (!mArenaMoreRankInfo.isFriend)
        {
            // If the request was already sent, nothing is sent again. No friend-count check is
            // made before the request here.
            if (mArenaMoreRankInfo.applyFriendState == (int)FriendState.APPLY)
            {
                return;
            }
            // On success the tip is shown and OnIsApplyFriend records APPLY on mArenaMoreRankInfo,
            // so later clicks return early at the check above.
            GameNetBase.getNet<RankNet>().AddFriend(() =>
            {
                GlobalEvent<string, Vector3>.dispatch(eEventName.SmallTipsShow,
                                    Lang.get("applying"),
                                    Vector3.zero);
                OnIsApplyFriend();
            }, mArenaMoreRankInfo.uid);
        }
        else
        {
            // For a friend, chat user info is fetched for uid, then the private-chat view is
            // requested and TryFinish is called.
            ChatModel.inst.ReqGetChatUserInfo(() =>
            {
                SyncUiEvent _cb = new SyncUiEvent(ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE);
                GlobalEvent<SyncUiEvent>.dispatch(eEventName.ChatShow, _cb);
                _cb.TryFinish();
            }, mArenaMoreRankInfo.uid);
        }
    }

    private void Init()
    {
        m_Name.text = mArenaMoreRankInfo.name;
        m_Union.text = Lang.get("rank_UnionLab");
        // A union name equal to the literal {} shows the noGuild text.
        m_UnionValue.text = mArenaMoreRankInfo.unionName.Equals("{}") ? Lang.get("noGuild") : mArenaMoreRankInfo.unionName;
        m_DefensivePower.text = Lang.get("defensivePower");
        // power is already a string and is shown unchanged.
        m_DefensivePowerValue.text = mArenaMoreRankInfo.power;
        
        // Only APPLY and ADD are handled; any other state leaves the button as it was.
        if (!mArenaMoreRankInfo.isFriend)
        {
            switch (mArenaMoreRankInfo.applyFriendState)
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
        SetRoleInfo();
        SetReplaceRoleInfo();
    }

    /// <summary>
    /// 设置1~3位角色信息
    /// </summary>
    private void SetRoleInfo()
    {
        // Each icon is placed at the origin, and the grid's Reposition call then lays them out; an
        // empty list adds nothing.
        for (int i = 0, max = mArenaMoreRankInfo.oppoentFirstRoleInfos.Count; i < max; i++)
        {
            GameObject roleObj = Object.Instantiate(m_RolePrefab);
            roleObj.transform.parent = m_RoleGrid.transform;
            roleObj.transform.localPosition = Vector3.zero;
            roleObj.transform.localScale = Vector3.one * 0.75f;
            LoadRoleIcon(roleObj.transform, mArenaMoreRankInfo.oppoentFirstRoleInfos[i]);
        }
        m_RoleGrid.Reposition();
    }
    /// <summary>
    /// 设置替补角色信息
    /// </summary>
    private void SetReplaceRoleInfo()
    {
        // Uses the same layout as SetRoleInfo, with the substitute list and grid.
        for (int i = 0, max=mArenaMoreRankInfo.oppoentSubRoleInfos.Count; i < max; i++)
        {
            GameObject roleObj = Object.Instantiate(m_RolePrefab);
            roleObj.transform.parent = m_ReplaceRoleGrid.transform;
            roleObj.transform.localPosition = Vector3.zero;
            roleObj.transform.localScale = Vector3.one * 0.75f;
            LoadRoleIcon(roleObj.transform, mArenaMoreRankInfo.oppoentSubRoleInfos[i]);
        }
        m_ReplaceRoleGrid.Reposition();
    }
    
    private void OnIsApplyFriend()
    {
        m_AddBtnBg.spriteName = "btn_red_middle_normal";
        m_AddBtn.normalSprite = "btn_red_middle_normal";
        m_AddBtnLab.text = Lang.get("isApply");
        // The state is stored on the shared info object, which is what OnClickAddBtn checks.
        mArenaMoreRankInfo.applyFriendState=(int)FriendState.APPLY;   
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

    private void LoadRoleIcon(Transform r, ArenaMoreOpponentRoleInfo rd)
    {
        // The position sprite, icon texture and corner sprite come from the RoleConfig looked up
        // by roleSid; stars, level and stage come from rd.
        RoleConfig roleConfig = GameConfig.get<RoleConfig>(rd.roleSid);
        r.Find("zw").GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(roleConfig);
        Transform hero = r.Find("hero");
        FUITexture icon = hero.GetComponent<FUITexture>();
        icon.load(roleConfig.icon);
        GameObject starPrefab = hero.Find("starPrefab").gameObject;
        UIGrid starGrid = hero.Find("starBack/starGrid").GetComponent<UIGrid>();
        // Old stars are removed first so the count equals rd.star.
        Utils.clearChild(starGrid.transform);
        for (int i = 0; i < rd.star; i++)
        {
            GameObject starObj = NGUITools.AddChild(starGrid.gameObject, starPrefab);
            starObj.SetActive(true);
            starObj.transform.localPosition = Vector3.zero;
            starObj.transform.localScale = Vector3.one * 0.55f;
        }
        // More than five stars narrows the spacing to 10 on this icon's own star grid. For
        // example, 6 stars use width 10 instead of the template's width.
        if (rd.star > 5)
            starGrid.cellWidth = 10;
        starGrid.repositionNow = true;
        hero.Find("lv").GetComponent<UILabel>().text = rd.level.ToString();
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(rd.stage);
        GameUtils.SetPieceStageShow(hero.Find("StagePlus"), GameUtils.GetStagePlusByQuality(rd.stage, false), GameUtils.GetStagePlusByQuality(rd.stage, true), false);
        UISprite attack = r.Find("attack").GetComponent<UISprite>();
        attack.spriteName = roleConfig.Corner;
    }

    protected override void OnDestroy()
    {
        // Clears RankModel.inst.ArenaRoleData after the base destroy step.
        base.OnDestroy();
        RankModel.inst.ArenaRoleData.Clear();
    }
}
