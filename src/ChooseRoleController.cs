/*
 * Builds the controller around ChooseRoleView and attaches a ChooseRoleModel to it.
 */
using UnityEngine;

public class ChooseRoleController : BaseController {
	public ChooseRoleController() : base(typeof(ChooseRoleView))
	{
		SetModel<ChooseRoleModel>();
	}
}
