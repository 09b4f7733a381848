/*
 * Registers the team-server-war module and lists past champion teams. The history widget reads
 * ChampionShowTeams from TeamServerWarModel and feeds it into a recycling scroll view. The scroll
 * view's Init event creates each item, and its UpdateItem event refills an existing one.
 */
using System;
using System.Linq;
using UnityEngine;

public class TeamServerWarController : BaseController
{
    /// <summary>
    /// Binds TeamServerWarView to its show and close events and attaches TeamServerWarModel.
    /// </summary>
    public TeamServerWarController() : base(typeof(TeamServerWarView), eEventName.TeamServerWarShow, eEventName.TeamServerWarClose)
    {
        SetModel<TeamServerWarModel>();
    }

    /// <summary>
    /// Only forwards to the base pre-show step.
    /// </summary>
    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
}

public class TeamServerWarHistoryRankView : BaseViewWidgets
{
    private FUIButton BackButtonSprite;
    private GameObject itemPre;
    private FUIScrollView mFUIScroll;
    private FUILabel TitleLabel;

    /// <summary>
    /// Number of champion entries, used to turn a list index into a period number.
    /// </summary>
    private int allPeriod;

    protected override void Awake()
    {
        base.Awake();
        Transform widget = transform.Find("widget").transform;
        mFUIScroll = widget.Find("ScrollViewBG/ScrollViewNode/ScrollView").GetComponent<FUIScrollView>();
        itemPre = widget.Find("ScrollViewBG/ItemPrefab").gameObject;
        BackButtonSprite = widget.Find("BackButtonSprite").GetComponent<FUIButton>();
        TitleLabel = widget.Find("TitleBGSprite/TitleLabel").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        BackButtonSprite.OnClickCallback = (go) =>
        {
            Close();
        };
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, OnintRankAward);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdatRankAward);
        TitleLabel.setText(Lang.get("TeamServerWar_HistoryRankTitle"));
        // Read before the reload so every item built during the reload can compute its period.
        allPeriod = TeamServerWarModel.Inst.ChampionShowTeams.Length;
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(TeamServerWarModel.Inst.ChampionShowTeams.Length);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.Init, OnintRankAward);
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdatRankAward);
    }
    private void OnClose(GameObject arg0)
    {
        Close();
    }

    private void OnintRankAward(params object[] obj)
    {
        // On init, creates a new item and stores it in the scroll view's node list at its index.
        int index = (int)obj[0];
        GameObject item = itemShow(index, null);
        mFUIScroll.nodeList[index] = item;
    }

    private void UpdatRankAward(params object[] args)
    {
        int index = (int)args[0];
        // On update, the existing item is passed in and refilled for the new index.
        GameObject item = (GameObject)args[1];
        itemShow(index, item);
    }

    /// <summary>
    /// Creates an item only when none is passed in, then fills it from the team at that index.
    /// </summary>
    private GameObject itemShow(int index, GameObject obj)
    {
        if (obj == null)
        {
            obj = NGUITools.AddChild(mFUIScroll.gameObject, itemPre);
        }
        obj.SetActive(true);
        TeamServerWarTeamData teamData = TeamServerWarModel.Inst.ChampionShowTeams[index];
        obj.transform.Find("TOPBGSprite/TeamNameLabel").GetComponent<FUILabel>().setText(teamData.TeamName);
        obj.transform.Find("TOPBGSprite/ServerNameLabel").GetComponent<FUILabel>().setText(teamData.ServerName);
        obj.transform.Find("TOPBGSprite/FightLabel").GetComponent<FUILabel>().setText(Lang.get("RisesStageView_tips4"));
        obj.transform.Find("TOPBGSprite/FightNumberLabel").GetComponent<FUILabel>().setText(teamData.FightValue.ToString());
        // Lists newest first: with 4 entries, index 0 shows period 4 and index 3 shows period 1.
        obj.transform.Find("PeriodLabel").GetComponent<FUILabel>().setText(Lang.get("therIndex_number", (allPeriod - index).ToString()));
        // Three fixed head slots: players past the third are not shown, and unused slots are
        // hidden.
        for (int i = 0; i < 3; i++)
        {
            GameObject item = obj.transform.Find("HeadPrefab" + i).gameObject;
            if (i < teamData.TeamPlayer.Count)
            {
                item.SetActive(true);
                item.transform.Find("PlayerNaneLabel").GetComponent<FUILabel>().setText(teamData.TeamPlayer[i].Name);
                item.transform.Find("HeadIcon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(teamData.TeamPlayer[i].Icon));
            }
            else
            {
                item.SetActive(false);
            }
        }

        return obj;
    }
}
