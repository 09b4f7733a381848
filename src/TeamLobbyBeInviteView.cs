/*
 * Lists team-war invitations received by the player and lets them accept or decline each one. The
 * list comes from the model's BeInviteList after a GetInvite request, drawn through a recycled
 * scroll view. Each row's buttons are renamed to the row's data index so the click handlers can
 * find the invitation again. Accepting asks for confirmation and reinitialises the root team-war
 * view; declining removes the entry or, through the second callback, refetches the list, and
 * ResetPosition redraws it. Closing dispatches RefreshList to listeners.
 */
using System;
using System.Linq;
using UnityEngine;

public class TeamLobbyBeInviteView : BaseViewWidgets
{
    public enum eEvent
    {
        RefreshList
    }

    public GameObject UI_ItemTemplate;
    public FUIScrollView UI_ItemRoot;
    public FUIButton UI_Close;

    protected override void Awake()
    {
        base.Awake();
        UI_ItemTemplate = find("Item");
        UI_ItemRoot = this.find<FUIScrollView>("Root");
        UI_Close = this.find<FUIButton>("CloseBtn");
    }

    protected override void Start()
    {
        base.Start();
        TeamServerWarNet.Inst.GetInvite(() => {
            // The callback checks the scroll view reference before reloading.
            if (UI_ItemRoot != null)
                UI_ItemRoot.reLoad(TeamServerWarModel.Inst.BeInviteList.Count);
        }, 0);
        UI_ItemRoot.AddEvent(eFUIScrollViewEvent.Init, onScrollInitItem);
        UI_ItemRoot.AddEvent(eFUIScrollViewEvent.InitComplete, onScrollInitComplete);
        UI_ItemRoot.AddEvent(eFUIScrollViewEvent.UpdateItem, onScrollUpdateItem);

        UI_Close.OnClickCallback = (go) => Close();
    }

    private void onScrollInitItem(params object[] args)
    {
        // args[0] is the scroll slot used for nodeList, and args[1] is the index into BeInviteList
        // used for the data.
        int i = (int)args[0];
        int index = (int)args[1];

        GameObject go = Utils.addChild(UI_ItemTemplate, UI_ItemRoot.transform);
        go.SetActive(true);
        initItem(go, TeamServerWarModel.Inst.BeInviteList[index], index);
        UI_ItemRoot.nodeList[i] = go;
    }

    private void onScrollUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        initItem(go, TeamServerWarModel.Inst.BeInviteList[index], index);
    }

    private void onScrollInitComplete(params object[] args)
    {
    }

    private void onClickJoin(GameObject go)
    {
        // A player who already has a team gets a tip and no confirmation box.
        if (TeamServerWarModel.Inst.MyTeam != null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_AlreadyJoinTeam"));
            return;
        }

        // The index is parsed back from the button name set in initItem.
        var data = TeamServerWarModel.Inst.BeInviteList[ClassStaticEx.ToInt((go).name)];

        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("TeamServerWar_TeamJoinTips"),
            btns = Lang.get("tips_canel_ok_btn"),
            callback = (state, args) => {
                // Only state 1 from the box joins; this view passes 1 as JoinTeam's second
                // argument here and 2 from DontJoin.
                if (state == 1)
                {
                    TeamServerWarNet.Inst.JoinTeam(data.TeamUid, 1, ((TeamServerWarView)RootView).InitView);
                }
            }
        });

    }

    private void onClickDontJoin(GameObject go)
    {
        int index = ClassStaticEx.ToInt(go.name);
        var data = TeamServerWarModel.Inst.BeInviteList[index];
        TeamServerWarNet.Inst.JoinTeam(data.TeamUid, 2, () => { 
            // Removes by captured entry, so earlier removals between the click and the reply do
            // not shift it.
            TeamServerWarModel.Inst.BeInviteList.Remove(data);
            ResetPosition();
        }, () => {
            // The second callback refetches the invite list from the server and redraws it.
            TeamServerWarNet.Inst.GetInvite(() => {
                if (UI_ItemRoot != null)
                {
                    ResetPosition();
                }
            }, 0);
        });
       
    }

    private void ResetPosition()
    {
        // Clears all rows before reloading, so row count and bindings follow the list after a
        // removal.
        UI_ItemRoot.cleanAll();
        UI_ItemRoot.reLoad(TeamServerWarModel.Inst.BeInviteList.Count);
        // Position and clip region are reset to fixed values so the list starts scrolled to the
        // top after a rebuild.
        UI_ItemRoot.gameObject.transform.localPosition = new Vector3(0, 149, 0);
        UI_ItemRoot.gameObject.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, -173, 928, 538);
    }

    protected override void OnClose()
    {
        // RefreshList is dispatched before base.OnClose.
        DispatchEvent(eEvent.RefreshList);
        base.OnClose();
    }

    private void initItem(GameObject go, TeamServerWarBeInviteData data, int index)
    {
        Transform trans = go.transform;
        find<FUILabel>(trans, "TeamName").text = data.TeamName;
        find<FUILabel>(trans, "PlayerCount").text = data.Players.Length + "/3";
        find<FUILabel>(trans, "FightValue").text = data.FightValue.ToString();

        var btn = find<FUIButton>(trans, "Join");
        var btn2 = find<FUIButton>(trans, "DontJoin");
        // Both buttons share the data index as their name; onClickJoin and onClickDontJoin read it
        // back.
        btn.name = btn2.name = index.ToString();
        btn.OnClickCallback = onClickJoin;
        btn2.OnClickCallback = onClickDontJoin;

        // Always three player slots: filled slots show icon, level and name, and slots past
        // Players.Length show the empty placeholder, matching the "/3" in the count label.
        for (int i = 0; i < 3; i++)
        {
            var p1 = find<Transform>(trans, "Players/" + i);
            if (i < data.Players.Length)
            {
                find(p1, "waitAdd").SetActive(false);
                find(p1, "Enabled").SetActive(true);
                find<FUITexture>(p1, "Enabled/icon").load(GameUtils.GetUserIcon(data.Players[i].Icon));
                find<FUILabel>(p1, "Enabled/lv").text = data.Players[i].Lv.ToString();
                find<FUILabel>(p1, "Enabled/name").text = data.Players[i].Name;
            }
            else
            {
                find(p1, "waitAdd").SetActive(true);
                find(p1, "Enabled").SetActive(false);
            }
        }
    }
}
