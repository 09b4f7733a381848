/*
 * Displays two relic teams and lets the player either swap them or attack a point with one of
 * them. When PointData is null, each team panel shows an Adjust button; when it is set, each panel
 * shows an Attack button. initTeam draws one panel from RelicModel.TeamData. onClickAttack checks
 * the remaining loot count, the rank range and the room's one-team rule before Loot sends the
 * request, and Loot's reply records the opponent and the result and then triggers scene loading.
 */
using UnityEngine;

public class RelicGuardInfoView : BaseViewWidgets
{
    public FUIButton UI_Close;
    /// <summary>
    /// Target point of an attack; null puts the view in team-adjust mode.
    /// </summary>
    public RelicPointData PointData;

    protected override void Awake()
    {
        base.Awake();
        UI_Close = this.find<FUIButton>("Close");
    }

    protected override void OnShow()
    {
        base.OnShow();
        UI_Close.OnClickCallback = (GameObject go) => Close();
        initTeam(0);
        initTeam(1);
    }

    protected override void OnDestroy()
    {
        DispatchEvent(eEventName.ViewDestroy);
        base.OnDestroy();
    }

    void Loot(int teamIndex,int roomId)
    {
        // The reply gives the battle's result camp and scene data. erl is passed unchanged to
        // SceneLoading.
        RelicNet.Inst.Loot(PointData.Id.ToInt(), roomId, teamIndex , PointData.CaptureUserName , (gameOverCamp,erl) => {
            ArenaModel.Inst.currentFightOppoentName = PointData.CaptureUserName;
            ArenaModel.Inst.currentFightOppoentStyle = PointData.CaptureUserStyle;
            ArenaModel.Inst.m_currentFightOpponetLevel = PointData.CaptureUserLv;
            GameOverModel.inst.m_overData = new GameOverData { Result = gameOverCamp };

            // A result camp of 1 clears the red dot of the attacking team's room: team 0 maps to
            // Room1 and team 1 maps to Room2.
            if (gameOverCamp == 1)
                RelicModel.Inst.SetRed((RelicModel.eRedType)(1 + teamIndex), 0);

            GlobalEvent.dispatch(eEventName.SceneLoading, null, erl);
        });
    }

    /// <summary>
    /// 点击攻击
    /// </summary>
    /// <param name="go"></param>
    void onClickAttack(GameObject go)
    {
        Log.l("按钮点击并进入战斗");
        var teamIndex0 = find("Teams/0").transform;
        var teamIndex1 = find("Teams/1").transform;

        //  判断次数
        if (RelicModel.Inst.RemainingLootCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.RelicBuy);
            return;
        }
        // The Attack button's parent is named "0" or "1", which gives the team index.
        var index = go.transform.parent.gameObject.name.ToInt();
        
        int range = GameConfig.get<RelicCfg>("LootRankLimit").num;
        //  判断挑战范围
        if (RelicModel.Inst.TeamData[index].Id.ToInt() - PointData.Id.ToInt() > range)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Relic_LootRankLimit") + range);
            return;
        }

        // In a room flagged isOnlyTeam, if the other team already holds a point in the same room,
        // the player is asked to swap teams first.
        if (GameConfig.get<RelicRoomsCfg>(PointData.DB.roomId).isOnlyTeam)
        {
            int otherIndex = index == 0 ? 1 : 0;
            if (((RelicModel.Inst.TeamData[otherIndex].DB != null && RelicModel.Inst.TeamData[otherIndex].DB.roomId == PointData.DB.roomId)))
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("Relic_LootAdjustTeamTips"), content = Lang.get("Relic_LootTeamTips", RelicModel.Inst.TeamData[otherIndex].Id),
                    callback = (t, args) =>
                    {
                        // Only a result of 1 from the box proceeds. After AdjustTeam completes,
                        // the loot is sent with the other team index.
                        if (t == 1)
                            RelicNet.Inst.AdjustTeam(() => {
                                int i = index == 0 ? 1 : 0;
                                Loot(i, PointData.DB.roomId.ToInt());
                            });
                    }
                });
            }
            else
                Loot(index, PointData.DB.roomId.ToInt());
        }
        else
            Loot(index, PointData.DB.roomId.ToInt());
    }

    void onClickAdjustTeam(GameObject go)
    {
        // After the server confirms the swap, only the local Roles lists are exchanged; DB, Name
        // and WorkTime stay with their index. Both panels are then redrawn and RelicRoomReset is
        // dispatched.
        RelicNet.Inst.AdjustTeam(()=>{
            var d = RelicModel.Inst.TeamData[0].Roles;
            RelicModel.Inst.TeamData[0].Roles = RelicModel.Inst.TeamData[1].Roles;
            RelicModel.Inst.TeamData[1].Roles = d;
            initTeam(0);
            initTeam(1);
            GlobalEvent.dispatch(eEventName.RelicRoomReset);
        });
    }

    void initTeam(int index)
    {
        var teamTransf = find("Teams/" + index).transform;

        var team = RelicModel.Inst.TeamData[index];
        // A team with no DB holds no point, so its loot section is hidden and its work time is
        // blank.
        if (team.DB == null)
        {
            this.find<FUILabel>(teamTransf, "Capture/Label").text = Lang.get("Relic_NoCapture");
            find(teamTransf, "Capture/Loot").SetActive(false);
            this.find<FUILabel>(teamTransf, "TeamInfo/Time").text = "";
        }
        else
        {
            this.find<FUILabel>(teamTransf, "Capture/Label").text = team.Name;
            // WorkTime is divided by 60 with integer division, so 150 shows as 2.
            this.find<FUILabel>(teamTransf, "TeamInfo/Time").text = Lang.get("Relic_WorkTime", team.WorkTime / 60);
            find(teamTransf, "Capture/Loot").SetActive(true);
            GameObject prop = find(teamTransf, "Capture/Loot/Item");
            Transform gridTransf = this.find<Transform>(teamTransf, "Capture/Loot/Items");
            // The grid is cleared before rebuilding so repeated calls don't stack award items.
            GameUtils.TransfClearChilds(gridTransf);
            for (int i = 0; i < team.DB.workAwards.Length; ++i)
            {
                var obj = Utils.addChild(prop, gridTransf);
                obj.SetActive(true);
                this.find<FUITexture>(obj, "Texture").load("CoinIcon/"+GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)team.DB.workAwards[i][1].ToInt()));
                // Uses the same rule as the log view: amount times the whole intervals in
                // WorkTime.
                this.find<FUILabel>(obj, "Label").text = (team.DB.workAwards[i][2].ToInt() * (team.WorkTime / team.DB.workAwards[i][0].ToInt())).ToString();
            }
            gridTransf.GetComponent<UIGrid>().repositionNow = true;
        }
        this.find<FUILabel>(teamTransf, "TeamInfo/Fv").text = Lang.get("rolePower") + team.FightValue;

        // Each panel keeps only one of its two buttons active, depending on the mode.
        if (PointData == null)
        {
            this.find<FUIButton>(teamTransf, "Adjust").OnClickCallback = onClickAdjustTeam;
            find(teamTransf, "Attack").SetActive(false);
        }
        else
        {
            this.find<FUIButton>(teamTransf, "Attack").OnClickCallback = onClickAttack;
            find(teamTransf, "Adjust").SetActive(false);
        }

        Transform root = this.find<Transform>(teamTransf, "Roles/Roots");
        // Hero widgets are cleared before the current Roles list is added, which keeps the panel
        // in step after a swap.
        GameUtils.TransfClearChilds(root);
        for (int i = 0; i < team.Roles.Count; ++i)
        {
            var role = team.Roles[i];
            var heroControl = GetWidgets<CommonHeroTeamItem>(ViewInfo.DicGet("Hero"), root);
            heroControl.transform.localScale = new Vector3(0.85f, 0.85f, 1);
            heroControl.HideBg(true);
            heroControl.InitData(role, -1);
        }
        root.GetComponent<UIGrid>().repositionNow = true;
    }
}
