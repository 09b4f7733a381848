/*
 * Shows one team's detail popup with its name, server and fight value, a head for each player, and
 * a row of hero cards for each player. SetData must be called once the view exists. It stores the
 * team, takes the hero card template from the root view's ViewInfo, and then fills the labels,
 * heads and hero rows in that order. Clicking the mask closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamServerWarFinalTeamView:BaseViewWidgets
{
    private Transform mContent;

    private FUILabel mTeamName;
    private FUILabel mServerName;
    private UIGrid mTeamGrid;
    private GameObject mHeadItem;
    private FUILabel mFightDesc;
    private FUILabel mFight;
    private UIGrid mRolesGrid;
    private GameObject mRoleItem;
    /// <summary>
    /// The template for hero cards, taken from the root view, which LoadRoleData needs before any
    /// card is made.
    /// </summary>
    private Transform mHeroItem;
    private GameObject mMask;

    private TeamServerWarModel mModel;

    private TeamServerWarTeamData mData;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTeamName = mContent.Find("player/teamName").GetComponent<FUILabel>();
        mServerName = mContent.Find("player/server").GetComponent<FUILabel>();
        mTeamGrid = mContent.Find("player/grid").GetComponent<UIGrid>();
        mHeadItem = mContent.Find("player/headItem").gameObject;
        mFightDesc = mContent.Find("player/fightDesc").GetComponent<FUILabel>();
        mFight = mContent.Find("player/fightDesc/fight").GetComponent<FUILabel>();
        mRolesGrid = mContent.Find("grid").GetComponent<UIGrid>();
        mRoleItem = mContent.Find("item").gameObject;
        mMask = transform.Find("Mask").gameObject;
        mModel = TeamServerWarModel.Inst;
    }

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mMask).onClick = OnCloseClick;
    }

    /// <summary>
    /// mHeroItem is set before InitData because every hero card is created from it.
    /// </summary>
    public void SetData(TeamServerWarTeamData data)
    {
        mData = data;

        mHeroItem = RootView.ViewInfo.DicGet("HeroRoleItem");
        InitData();
    }

    private void InitData()
    {
        InitStatic();
        InitPlayerInfo();
        InitAllHero();
    }

    private void InitStatic()
    {
        mTeamName.setText(mData.TeamName);
        mServerName.setText(mData.ServerName);
        mFightDesc.setText(Lang.get("RisesStageView_tips4"));
        mFight.setText(mData.FightValue.ToString());
    }

    /// <summary>
    /// Reuses existing head nodes, clones headItem for extra players and hides surplus heads, then
    /// lays out the grid.
    /// </summary>
    private void InitPlayerInfo()
    {
        int needCount = mData.TeamPlayer.Count;
        int surplusCount = mTeamGrid.transform.childCount;
        int showEd = 0;
        for (int i = 0; i < needCount; i++)
        {
            Transform teamtran;
            if (i < surplusCount)
                teamtran = mTeamGrid.transform.GetChild(i);
            else
                teamtran = NGUITools.AddChild(mTeamGrid.gameObject, mHeadItem).transform;
            teamtran.gameObject.SetActive(true);

            teamtran.Find("name").GetComponent<FUILabel>().setText(mData.TeamPlayer[i].Name);
            teamtran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(mData.TeamPlayer[i].Icon));
            showEd = i + 1;
        }
        for (int i = showEd; i < surplusCount; i++)
            mTeamGrid.transform.GetChild(i).gameObject.SetActive(false);
        mTeamGrid.Reposition();
    }

    /// <summary>
    /// A new row is added for each player on every call, with no reuse of earlier rows.
    /// </summary>
    private void InitAllHero()
    {
        for (int i = 0; i < mData.TeamPlayer.Count; i++)
        {
            GameObject go = NGUITools.AddChild(mRolesGrid.gameObject, mRoleItem);
            go.SetActive(true);
            UIGrid heroGrid = go.transform.Find("grid").GetComponent<UIGrid>();
            FUITexture teamTex = go.transform.Find("team").GetComponent<FUITexture>();
            // Row i shows the team icon "TeamServerWar/team" + (i+1), e.g. team1 for the first
            // player.
            teamTex.load(("TeamServerWar/team" + (i + 1)));
            var roleData = new List<RoleData>();

            if (mData.TeamPlayer[i].Roles != null)
            {
                var data = mData.TeamPlayer[i].Roles;
                // The 2D roles array is flattened row by row, so a 2x3 array gives [0,0], [0,1],
                // [0,2], [1,0], [1,1], [1,2].
                int row = data.GetUpperBound(0);
                int col = data.GetUpperBound(1);
                for (int r = data.GetLowerBound(0); r <= row; r++)
                {
                    for (int c = data.GetLowerBound(1); c <= col; c++)
                    {
                        RoleData role = data[r, c];
                        roleData.Add(role);
                    }
                }
                InitOneItem(roleData, heroGrid);
            }
            else
            {
                // A player with no roles gets six empty slots, each shown as a card waiting to be
                // filled.
                for (int j = 0; j < 6; j++)
                {
                    roleData.Add(null);
                }
                InitOneItem(roleData, heroGrid);
            }
        }
        mRolesGrid.Reposition();
    }

    private void InitOneItem(List<RoleData> roledata, UIGrid herogrid)
    {
        for (int j = 0; j < roledata.Count; j++)
        {
            LoadRoleData(roledata[j], herogrid.transform);
        }
        herogrid.Reposition();
    }

    private void LoadRoleData(RoleData roleData, Transform root)
    {
        // Each card is a CommonHeroItem built from the template under the row's grid and drawn at
        // three quarters of its size.
        CommonHeroItem item = GetWidgets<CommonHeroItem>(mHeroItem, root);
        item.gameObject.SetActive(true);
        item.transform.localScale = Vector3.one * 0.75f;

        HeroItemInfo itemData;
        if (roleData == null)
        {
            itemData = new HeroItemInfo();
            itemData.IsShowWaitAdd = true;
        }
        else
        {
            itemData = new HeroItemInfo(roleData);
            itemData.IsClick = false;
            itemData.IsPos = true;
            itemData.ShowLv = true;
            itemData.ShowStage = true;
            itemData.ShowStar = true;

            itemData.HeroSid = roleData.Sid;
            // The skin is looked up in RoleSkinModel by hero Sid, not read from roleData.
            itemData.SkinSid = RoleSkinModel.inst.GetMySkinSidBy(roleData.Sid);
        }
        item.OnRefresh(itemData);
    }

    private void OnCloseClick(GameObject go)
    {
        Close();
    }
}
