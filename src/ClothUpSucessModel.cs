using System.Collections.Generic;

/// <summary>
/// Shared state for the success screen, filled in by the controller before the screen is shown.
/// Type 0 means star, 1 means quality, and 2 means auto stage.
/// </summary>
public class ClothUpSucessModel : BaseModel
{
	public StolePiece StolePiece;

	public CallBack CallBack;

	public int Type;

	public int OldMaxLv;

	public int NewMaxLv;

	public StolePiece OldPiece;

	public static ClothUpSucessModel inst
	{
		get
		{
			return Facade.getModuleModel<ClothUpSucessController, ClothUpSucessModel>();
		}
	}

	/// <summary>
	/// Works out the stats as they were before the upgrade by stepping one field back from the
	/// piece's new values, or for Type 2 from the old piece. Any other Type returns null.
	/// </summary>
	public Dictionary<string, double> GetCurrentProp()
	{
		Dictionary<string, double> result = null;
		if (Type == 0)
		{
			result = StolePiece.GetAddProperty(-1, -1, StolePiece.star - 1);
		}
		else if (Type == 1)
		{
			result = StolePiece.GetAddProperty(-1, StolePiece.quality - 1, -1);
		}
		else if (Type == 2)
		{
			// For the auto stage case, the part as it was before the raise (its level and quality).
			result = OldPiece.GetAddProperty(-1, -1, -1);
		}
		return result;
	}

	public Dictionary<string, double> GetNextProp()
	{
		Dictionary<string, double> dictionary = new Dictionary<string, double>();
		if (Type == 2)
		{
			dictionary = StolePiece.GetAddProperty(-1, StolePiece.quality, -1);
			return dictionary;
		}
		// For types 0 and 1 the piece already holds its upgraded values, so passing -1 everywhere
		// gives the stats after the upgrade.
		dictionary = StolePiece.GetAddProperty(-1, -1, -1);
		return dictionary;
	}
}
