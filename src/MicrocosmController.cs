/*
 * Keeps the microcosm model's feel-region fight data in step with the bag, refreshing it for every
 * role in the bag once the bag finishes loading.
 */
using System.Collections.Generic;

public class MicrocosmController : BaseController
{
	public MicrocosmController()
	{
		SetModel<MicrocosmModel>();
		GlobalEvent.add(eEventName.BagInitComplete, Init);
	}

	private void Init(params object[] args)
	{
		List<RoleData> allRoleDataInBag = BagModel.inst.GetAllRoleDataInBag(0);
		for (int i = 0; i < allRoleDataInBag.Count; i++)
		{
			// Each role is refreshed by its Sid, one call per role.
			MicrocosmModel.inst.UpdateFeelRegionFightData(allRoleDataInBag[i].Sid);
		}
	}
}
