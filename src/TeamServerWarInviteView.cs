/// <summary>
/// Three widgets make up the team invite window, and MyTeamInviteView switches between a friend
/// panel and a world panel with two toggles. The friend panel reloads its scroll list from
/// TeamServerWarModel.InviteList after each GetInvite reply. Each friend row can send or cancel an
/// invite, and the row is redrawn when the server answers. The world panel shows the player's name
/// and the team's entry limits. It sends one open invite while the team has fewer than three
/// members, then disables its button until a delayed call restores it.
/// </summary>
public class MyTeamInviteFriendView : BaseViewWidgets
{
    public FUIScrollView UI_ItemsRoot;
    public UnityEngine.GameObject UI_ItemTemplate;

    protected override void Awake()
    {
        base.Awake();
        UI_ItemsRoot = find<FUIScrollView>("Root");
        UI_ItemTemplate = find("Item");
        UI_ItemsRoot.AddEvent(eFUIScrollViewEvent.Init, onInitFuiScrollView, false, false);
        UI_ItemsRoot.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateFuiScrollView, false, false);
        UI_ItemsRoot.AddEvent(eFUIScrollViewEvent.InitComplete, onInitItemComplete, false, false);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Rows are cleared at once and rebuilt only after GetInvite replies, with the list sized from
    /// InviteList.Count. Both item callbacks index that same list.
    /// </summary>
    public void Refresh()
    {
        UI_ItemsRoot.cleanAll();
        TeamServerWarNet.Inst.GetInvite(() => 
        {
            UI_ItemsRoot.reLoad(TeamServerWarModel.Inst.InviteList.Count);
        }, 1);
    }

    private void onInitFuiScrollView(params object[] args)
    {
        System.Collections.Generic.List<TeamServerWarInviteData> list = TeamServerWarModel.Inst.InviteList;
        int index = (int)args[0];
        // Init clones a new row from the template; UpdateItem refills an existing row with another
        // entry.
        UnityEngine.GameObject obj = UI_ItemsRoot.gameObject.AddChild(UI_ItemTemplate);
        obj.SetActive(true);
        loadItem(obj, list[index]);
        UI_ItemsRoot.nodeList[index] = obj;
    }

    private void onUpdateFuiScrollView(params object[] args)
    {
        System.Collections.Generic.List<TeamServerWarInviteData> list = TeamServerWarModel.Inst.InviteList;

        int index = (int)args[0];
        UnityEngine.GameObject obj = (UnityEngine.GameObject)args[1];

        loadItem(obj, list[index]);
    }

    private void onInitItemComplete(params object[] args)
    {
    }

    private void loadItem(UnityEngine.GameObject go, TeamServerWarInviteData data)
    {
        find<FUILabel>(go, "Name").text = data.Nickname;
        find<FUILabel>(go, "Server").text = Lang.get("HonourWar_server") + UserInfoModel.inst.ServerName;
        find<FUITexture>(go, "UserIcon/icon").load(GameUtils.GetUserIcon(data.Icon));
        find<FUILabel>(go, "UserIcon/lv").text = data.Lv.ToString();
        FUIButton btn = find<FUIButton>(go, "Btn");
        // The label and the click action both follow IsAlreadyInvite, and the callback is
        // reassigned on every fill, so a refill matches the entry's current state.
        btn.UI_Label.text = data.IsAlreadyInvite ? Lang.get("CancelInvite") : Lang.get("Invite");
        btn.OnClickCallback = (UnityEngine.GameObject btnGo) =>
        {
            if (data.IsAlreadyInvite)
            {
                // Argument 1 is sent from the already-invited branch and 0 from the other. The
                // flag flips only in the reply callback, and loadItem then redraws the same row
                // with the new label and handler.
                TeamServerWarNet.Inst.InvitePlayer(data.Uid, 1, () => 
                    {
                        data.IsAlreadyInvite = false;
                        loadItem(go, data);
                    });
            }
            else
            {
                TeamServerWarNet.Inst.InvitePlayer(data.Uid, 0, () =>
                {
                    data.IsAlreadyInvite = true;  
                    loadItem(go, data);
                });
            }
        };
    }
}

public class MyTeamInviteView : BaseViewWidgets
{
    private FUILabel mTitle;
    public UIToggle mFriend;
    public UIToggle mWorld;
    public FUIButton UI_CloseBtn;

    public MyTeamInviteFriendView UI_FriendView;
    public MyTeamInviteWorldView UI_WorldView;

    protected override void Awake()
    {
        base.Awake();

        mTitle = find<FUILabel>("Title/Label");
        mFriend = find<UIToggle>("tabs/Friend");
        mWorld = find<UIToggle>("tabs/World");
        // Views/0 and Views/1 are the two child panels. The world panel starts hidden so only the
        // friend panel shows at first.
        UI_FriendView = ToWidgets<MyTeamInviteFriendView>("Views/0");
        UI_WorldView = ToWidgets<MyTeamInviteWorldView>("Views/1");
        UI_CloseBtn = find<FUIButton>("CloseBtn");

        UI_WorldView.gameObject.SetActive(false);
        mTitle.setText(Lang.get("InviteFriend"));
    }

    protected override void Start()
    {
        base.Start();

        UI_CloseBtn.OnClickCallback = (UnityEngine.GameObject go) => Close();

        EventDelegate.Add(mFriend.onChange, OnTabChange);
        EventDelegate.Add(mWorld.onChange, OnTabChange);

        // Makes the friend tab the initial selection.
        mFriend.value = true;
    }

    private void OnTabChange()
    {
        // onChange fires for a toggle turning off as well as on, and UIToggle.current names the
        // toggle. A panel is shown only when the event is its own toggle turning on.
        string name = UIToggle.current.name;
        UI_FriendView.gameObject.SetActive(name.Equals("Friend") && UIToggle.current.value);
        UI_WorldView.gameObject.SetActive(name.Equals("World") && UIToggle.current.value);
        // The title change and list refresh happen only on the turning-on event, so switching tabs
        // refreshes the new panel once.
        if (UIToggle.current.value)
        {
            switch (name)
            {
                case "Friend": mTitle.setText(Lang.get("InviteFriend")); UI_FriendView.Refresh(); break;
                case "World": mTitle.setText(Lang.get("InviteWorld")); UI_WorldView.Refresh(); break;
            }
        }
    }
}

public class MyTeamInviteWorldView : BaseViewWidgets
{
    private FUILabel mPlayerName;
    private FUILabel mNeed;
    private FUIButton mSend;

    protected override void Awake()
    {
        base.Awake();

        mPlayerName = find<FUILabel>("Name");
        mNeed = find<FUILabel>("Need");
        mSend = find<FUIButton>("Send");
    }

    protected override void Start()
    {
        base.Start();

        mSend.OnClickCallback = (UnityEngine.GameObject g) =>
        {
            // An open invite is sent only while the team has fewer than 3 members; otherwise a tip
            // is shown.
            if (TeamServerWarModel.Inst.MyTeam.TeamPlayer.Count < 3)
            {
                // On reply, the button is disabled and greyed, and DelayRun re-enables it and
                // restores its white colour after the delay.
                GameNetBase.getNet<TeamServerWarNet>().InvitePlayer("0", 0, () =>
                    {
                        // 30秒后刷新
                        mSend.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                        mSend.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                        DelayRun(30, () =>
                            {
                                mSend.SetBttonDisableState(UIButtonColor.State.Normal, false);
                                mSend.GetComponent<UISprite>().color = DefColor.WHITE;
                            });
                    });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_NetTips_cross_team_fight_role_max"));
            }
        };
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Refreshed on every show, so the text follows the team's current LimitData.
        Refresh();
    }

    public void Refresh()
    {
        mPlayerName.setText(UserInfoModel.inst.Nickname);
        // The team's minimum level and fight value fill the need text as format arguments.
        mNeed.setText(Lang.get("InviteWorldNeed", 
            TeamServerWarModel.Inst.MyTeam.LimitData.LimitLv,
            TeamServerWarModel.Inst.MyTeam.LimitData.LimitFightValue));
    }
}
