using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main screen of the crystal battle: the map (mapCol x mapRow hex cells) seen through a map camera,
/// commander marks placed on cells, the crystal count, the chat red points per channel, and the
/// child widgets (chat, mission, collect...) opened under UI_Widgets. A cell pressed opens the panel
/// for what stands on it: an event, a team, or nothing (a walk there).
/// </summary>
public class CrystalBattleView : BaseView
{
    // Side of one hex cell in map-root units, as AStarPoly6 lays the cells out.
    const float CellSide = 1f;

    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_Widgets;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_CrystalNumber;

    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;

    // The panels' buttons: chat, tasks, ranks, battle log, inspires.
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_ChatBtn, UI_MissionBtn, UI_RankBtn, UI_LogBtn, UI_BuffBtn;

    // Leaves the map for the screen it was opened from, closing the centre connection as the relic and summit screens do.
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    /// <summary>Chat channels with unread messages, in the order they came in.</summary>
    public List<CrystalChatType> m_ChatTypeList = new List<CrystalChatType>();

    CrystalBattleModel mModel;
    Transform mMapRoot;
    Camera mMapCamera;
    Transform mChatRedPoint;
    Transform mMissionRedPoint;
    readonly Dictionary<string, GameObject> mInspireMarks = new Dictionary<string, GameObject>();
    int mNavX = -1, mNavY = -1;

    protected override void Awake()
    {
        base.Awake();
        mModel = CrystalBattleModel.Inst;
        mMapRoot = transform.Find("Map");
        if (mMapRoot != null)
        {
            Transform cam = mMapRoot.Find("Camera");
            if (cam != null) mMapCamera = cam.GetComponent<Camera>();
        }
        mChatRedPoint = transform.Find("Content/ChatBtn/red");
        mMissionRedPoint = transform.Find("Content/MissionBtn/red");
        // Back from a fight the map is still up (CloseAllViewButMe) when CrystalBattleShow comes: it loads again.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CrystalBattleShow, args => LoadMap());
    }

    protected override void Start()
    {
        base.Start();
        // The fly tickets are shown only here: their title button and a fly refused for want of
        // tickets (CrystalBattleNet) both dispatch CrystalOpenBuyFlyView.
        var userTitle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        userTitle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.CrystalFlyTicket);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.CrystalOpenBuyFlyView,
            args => ChildView<CrystalBuyFlyView>(v => v.InitView(mModel.airTickesBuyNum)));
        UI_ChatBtn.OnClickCallback = go => ChildView<CrystalChatView>(null);
        UI_MissionBtn.OnClickCallback = go => ChildView<CrystalMissionView>(null);
        UI_BuffBtn.OnClickCallback = go => ChildView<CrystalBuffView>(null);
        UI_RankBtn.OnClickCallback = go => GameNetBase.getNet<CrystalBattleNet>().GetCenterBattleRank(1, ranks => ChildView<CrystalBattleRankView>(v => v.InitData(ranks)), null);
        UI_LogBtn.OnClickCallback = go => GameNetBase.getNet<CrystalBattleNet>().GetCentLog(logs => ChildView<CrystalBattleLogView>(v => v.InitData(logs)));
        UI_Close.OnClickCallback = go =>
        {
            GameNetBase.getNet<CrystalBattleNet>().CloseCenterServer();
            CloseAndDispatchFullView();
        };
    }

    protected override void OnShow()
    {
        base.OnShow();
        LoadMap();
        RefreshMissionRed();
        if (mModel.currentMyTeamId > 0) LocaltionRole(mModel.currentMyTeamId);
    }

    public bool CheckPosLegal(int x, int y)
    {
        return x >= 0 && y >= 0 && x < mModel.mapCol && y < mModel.mapRow;
    }

    /// <summary>Cell (x, y) on the map: columns 1.5 sides apart, rows a hex's height apart, odd columns half a row up.</summary>
    Vector3 CellPosition(int x, int y)
    {
        float r = Mathf.Sqrt(3f) * 0.5f * CellSide;
        return new Vector3(x * 1.5f * CellSide, y * 2f * r + (x % 2) * r, 0f);
    }

    /// <summary>Takes the map's size from its cells (column x under Map/Grid holds cells "x+y") and listens to their
    /// presses; once my teams' HP and walk points are in, tells the loading screens the map is loaded.</summary>
    void LoadMap()
    {
        Transform grid = mMapRoot.Find("Grid");
        mModel.SetMapInfo(grid.childCount, grid.GetChild(0).childCount, grid);
        foreach (Transform col in grid)
            foreach (Transform cell in col) UIEventListener.Get(cell.gameObject).onClick = OnClickCell;
        GameNetBase.getNet<CrystalBattleNet>().GetTeamHpInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.CsSetProgress, 1f);
            GlobalEvent.dispatch(eEventName.CsLoadMapOver);
        });
    }

    /// <summary>An event's cell opens its panel, my team's the teams' HP (and selects it), another team's its fight
    /// (or, of my guild, the flight there), an empty cell the walk there for its path's length.</summary>
    void OnClickCell(GameObject cell)
    {
        string[] xy = cell.name.Split('+');
        int x = xy[0].ToInt(), y = xy[1].ToInt();
        foreach (CsEvent e in mModel.CsEventDic.Values)
        {
            CrystalBattleEventConfig cfg = GameConfig.get<CrystalBattleEventConfig>(e.id.ToString());
            if (cfg.localtion[0].ToInt() == x && cfg.localtion[1].ToInt() == y)
            {
                OpenEvent(e.id, cfg, x, y);
                return;
            }
        }
        MyCsTeam mine = System.Array.Find(mModel.MyTeam, t => t.x == x && t.y == y && string.IsNullOrEmpty(t.eventPos));
        if (mine != null)
        {
            mModel.currentMyTeamId = mine.teamId;
            GameNetBase.getNet<CrystalBattleNet>().GetTeamHpInfo(() => ChildView<CrystalTeamInfoView>(null));
            return;
        }
        foreach (CsOtherTeam t in mModel.OtherPlayers.Values)
        {
            if (t.x != x || t.y != y) continue;
            var team = new PlayerTeamInfo { player = new PlayerInfo { uid = t.uid, icon = t.firstHeroId }, teamId = t.teamId, fightPower = t.fightPower,
                teamFightList = new List<TeamFightRole>(), teamGuardList = new List<TeamFightRole>() };
            ChildView<CrystalCommonFightView>(v => v.InitView(team, t.armyId, x, y));
            return;
        }
        MyCsTeam me = mModel.MyTeam[mModel.currentMyTeamId - 1];
        Vector3 from = CellPosition(me.x, me.y), to = CellPosition(x, y);
        Navigate(x, y, new AStarPoly6(mModel.mapRow, mModel.mapCol, new List<Vector2>(), CellSide, true).OnFindPath(from, to).Count);
    }

    /// <summary>Asks what the event is now (get_event_info) and opens the panel of the type answered; an event is near
    /// when the selected team stands next to it.</summary>
    void OpenEvent(int id, CrystalBattleEventConfig cfg, int x, int y)
    {
        MyCsTeam me = mModel.MyTeam[mModel.currentMyTeamId - 1];
        bool near = mModel.GetMatrixByRadius(x, y, 1).Exists(c => c.name == me.x + "+" + me.y);
        GameNetBase.getNet<CrystalBattleNet>().GetEventInfo(id, mModel.currentMyTeamId, state =>
        {
            switch (mModel.CurrentEventType)
            {
                case eCsEventType.Origin: ChildView<CrystaBindWidqet>(v => v.SetViewShow(id)); break;
                case eCsEventType.boss: ChildView<CrystalBattleMonsterView>(v => v.InitData(id, x, y)); break;
                case eCsEventType.crystal: ChildView<CrystalLightPagodaView>(v => v.InitView(id, x, y, near)); break;
                case eCsEventType.crystalFight: ChildView<CrystalCommonFightView>(v => v.InitView(mModel.m_CurrentFightPlayer, mModel.CsEventDic[id].armyId, x, y)); break;
                case eCsEventType.otherEvent: ChildView<CrystalLightWidget>(v => v.GetShow(id, cfg.type, x, y, near, cfg.name)); break;
                case eCsEventType.None: break;
                default: ChildView<CrystalBattlePortalView>(v => v.InitData(id, mModel.CurrentEventType, x, y, near)); break;
            }
        });
    }

    /// <summary>Points the map camera at cell (x, y); smooth moves it there over a short tween.</summary>
    public void InitCamera(int x, int y, bool smooth)
    {
        if (mMapCamera == null || !CheckPosLegal(x, y)) return;
        Vector3 target = CellPosition(x, y);
        target.z = mMapCamera.transform.localPosition.z;
        if (smooth)
            iTween.MoveTo(mMapCamera.gameObject, iTween.Hash("position", target, "islocal", true, "time", 0.3f));
        else
            mMapCamera.transform.localPosition = target;
    }

    /// <summary>Centres the map on one of the player's teams (1-based team id).</summary>
    public void LocaltionRole(int teamId)
    {
        if (teamId < 1 || teamId > mModel.MyTeam.Length || mModel.MyTeam[teamId - 1] == null) return;
        MyCsTeam team = mModel.MyTeam[teamId - 1];
        InitCamera(team.x, team.y, false);
    }

    /// <summary>Makes a team the selected one and centres on it.</summary>
    public void AsyncLocaltion(int teamId)
    {
        mModel.currentMyTeamId = teamId;
        LocaltionRole(teamId);
    }

    /// <summary>The selected team now stands guard on (x, y): the map follows it there.</summary>
    public void MyTeamGarrison(int x, int y)
    {
        InitCamera(x, y, true);
    }

    /// <summary>Asks to move the selected team to (x, y); CsNavigetingView confirms through OnClickNSure.</summary>
    public void Navigate(int x, int y, int walkValue)
    {
        if (!CheckPosLegal(x, y)) return;
        mNavX = x;
        mNavY = y;
        mModel.aStartMoving = true;
        ChildView<CsNavigetingView>(v => v.ShowNavigateView(x, y, walkValue));
    }

    public void OnClickNSure()
    {
        if (!mModel.aStartMoving || mNavX < 0) return;
        mModel.aStartMoving = false;
        int x = mNavX, y = mNavY;
        mNavX = mNavY = -1;
        GameNetBase.getNet<CrystalBattleNet>().Move(mModel.currentMyTeamId, x, y, arr =>
        {
            if (this != null) MyTeamGarrison(x, y);
        });
    }

    public void RefreshMissionRed()
    {
        bool red = mModel.RefreshMissionRed();
        if (mMissionRedPoint != null) mMissionRedPoint.gameObject.SetActive(red);
    }

    /// <summary>Marks a channel read or unread; the chat button's red point shows while any is unread.</summary>
    public void SetChatRedPoint(CrystalChatType type, bool show)
    {
        if (show)
        {
            if (!m_ChatTypeList.Contains(type)) m_ChatTypeList.Add(type);
        }
        else
        {
            m_ChatTypeList.Remove(type);
        }
        if (mChatRedPoint != null) mChatRedPoint.gameObject.SetActive(m_ChatTypeList.Count > 0);
    }

    /// <summary>Shows the titled commander mark on cell (x, y), moving it if it is already shown.</summary>
    public void SetInspirePos(int x, int y, string title)
    {
        if (mMapRoot == null || !CheckPosLegal(x, y)) return;
        GameObject mark;
        if (!mInspireMarks.TryGetValue(title, out mark) || mark == null)
        {
            Transform prefab = ViewInfo.DicGet("InspireMark");
            if (prefab == null) return;
            mark = NGUITools.AddChild(mMapRoot.gameObject, prefab.gameObject);
            mInspireMarks[title] = mark;
        }
        mark.SetActive(true);
        mark.transform.localPosition = CellPosition(x, y);
        FUILabel label = mark.GetComponentInChildren<FUILabel>();
        if (label != null) label.text = Lang.get(title);
    }

    public void ClearInspirePos(string title)
    {
        GameObject mark;
        if (!mInspireMarks.TryGetValue(title, out mark)) return;
        mInspireMarks.Remove(title);
        if (mark != null) Destroy(mark);
    }

    /// <summary>Hands over the child widget T under UI_Widgets, opening it from its prefab if needed.</summary>
    public void ChildView<T>(CallBack<T> call) where T : BaseViewWidgets
    {
        T view = UI_Widgets.GetComponentInChildren<T>();
        if (view == null)
        {
            Transform prefab = ViewInfo.DicGet(typeof(T).Name);
            if (prefab == null) return;
            view = GetWidgets<T>(prefab, UI_Widgets);
        }
        if (view != null && call != null) call(view);
    }
}
