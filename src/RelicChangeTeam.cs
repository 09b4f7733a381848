/*
 * A team-change view that never saves a team and loads both team slots with the same flags.
 */
using System.Collections.Generic;

public class RelicChangeTeam : ChangeTeamBase
{
	public override void DoSaveTeam (List<string>[] team)
	{
		//不予保存
	}
	
	public override void LoadChangeTeam ()
	{
		//载入队伍
		LoadTeam(Def.eChooseTeam.TeamOne,TeamOneTrans,true,false,false);
		LoadTeam(Def.eChooseTeam.TeamTwo,TeamTwoTrans,true,false,false);
		
	}
}
