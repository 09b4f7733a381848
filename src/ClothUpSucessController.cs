/// <summary>
/// Registers ClothUpSucessView with its show and close events and its model, and on show copies the
/// arguments into the model: type, piece and callback first, then old and new max level when more
/// than three are passed, and the old piece when more than five are passed.
/// </summary>
public class ClothUpSucessController : BaseController
{
	public ClothUpSucessController()
		: base(typeof(ClothUpSucessView), eEventName.ClothUpSucessViewShow, eEventName.ClothUpSucessViewClose)
	{
		SetModel<ClothUpSucessModel>();
	}

	protected override void onPreShow(params object[] args)
	{
		base.onPreShow(args);
		ClothUpSucessModel.inst.Type = (int)args[0];
		ClothUpSucessModel.inst.StolePiece = (StolePiece)args[1];
		ClothUpSucessModel.inst.CallBack = (CallBack)args[2];
		if (args.Length > 3)
		{
			ClothUpSucessModel.inst.OldMaxLv = (int)args[3];
			ClothUpSucessModel.inst.NewMaxLv = (int)args[4];
		}
		if (args.Length > 5)
		{
			ClothUpSucessModel.inst.OldPiece = (StolePiece)args[5];
		}
	}
}
