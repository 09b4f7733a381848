/*
 * Team picker for this PvP mode: candidates are all owned roles sorted by Fighting, highest first,
 * the preselected team is the one the model last saved, and saving sends the formatted team to the
 * server.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 银河竞赛阵容选择
/// </summary>
public class GalaxyRTPVPChooseTeamView : ChoosePvPTeamBase
{
	public override void OnSaveClcik (UnityEngine.GameObject g, System.Collections.Generic.Dictionary<Def.eChooseTeam, RoleData> team)
	{
		if (IsChooseComplete ())
		{
			GalaxyRTPVPNet net = GameNetBase.getNet<GalaxyRTPVPNet> ();
			net.SetTeam (FormatTeam (team), (data) =>
			{
				if (data.Cmd.Equals ("r_ok"))
				{
					// The model keeps the new team only after an "r_ok" reply; any other reply
					// leaves the old team stored and this view open.
					GalaxyRTPVPModel.Inst.SaveTeamRoles = team;
					GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyTeamSaveOk"));
					Close ();
				}
			});
		}
		else
		{
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("galaxyRTPVP_up_role"));
		}
	}

	public override Dictionary<Def.eChooseTeam, RoleData> GetSaveChooseRoles ()
	{
		return GalaxyRTPVPModel.Inst.SaveTeamRoles;
	}

	public override List<RoleData> GetCanChooseRoleList ()
	{
		List<RoleData> hasRoles = BagModel.inst.RoleDataList;
		hasRoles = hasRoles.OrderByDescending (o => o.Fighting).ToList ();
		return hasRoles;
	}
}
