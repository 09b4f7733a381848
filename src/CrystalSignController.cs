/// <summary>
/// Ties CrystalSignView to its show and close events and attaches CrystalBattleModel.
/// </summary>
public class CrystalSignController : BaseController
{
	public CrystalSignController() : base( typeof(CrystalSignView), eEventName.CrystalSignShow, eEventName.CrystalSignClose)
	{
		SetModel<CrystalBattleModel> ();
	}
}
