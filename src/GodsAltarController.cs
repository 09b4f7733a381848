/*
 * Wires GodsAltarView to its show and close events and to its model, and listens for role fighting
 * updates only after the bag has finished loading.
 */
using UnityEngine;

public class GodsAltarController : BaseController {
	public GodsAltarController() : base(typeof(GodsAltarView), eEventName.GodsAltarShow, eEventName.GodsAltarClose) {
		SetModel<GodsAltarModel>();
		GlobalEvent.add(eEventName.BagInitComplete, (objs) => {
			GlobalEvent.add(eRoleDataEvent.RoleFightingUpdate, OnUpdateRoleProp, false);
		}, false);
	}

	public void OnUpdateRoleProp(object[] objs) {
		RoleData roleData = (RoleData)objs[1];
		Def.ePropType ePropKey = (Def.ePropType)objs[2];

		// Gods-related updates are skipped; otherwise the model reloads only when that role's star
		// changed.
		if (ePropKey != Def.ePropType.Gods && ePropKey != Def.ePropType.GodsClear) {
			bool isChange = GodsAltarModel.inst.CheckRoleStarChange(roleData.Sid);
			if (isChange) {
				GodsAltarModel.inst.UpdateModelData();
				GodsAltarModel.inst.UpdateGodsFightData(true);
			}
		}
	}
}
