/// <summary>
/// Ties RoleEquipCardView to its show and close events and attaches a RoleEquipCardModel.
/// </summary>
public class RoleEquipCardController : BaseController
{
	public RoleEquipCardController():base(typeof(RoleEquipCardView), eEventName.RoleEquipCardShow, eEventName.RoleEquipCardClose)
	{
		SetModel<RoleEquipCardModel> ();
	}
}
