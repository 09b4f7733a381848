/// <summary>
/// Binds BackGiftView to its show and close events.
/// </summary>
public class BackGiftController : BaseController 
{
	public BackGiftController () : base(typeof(BackGiftView), eEventName.BackGiftShow, eEventName.BackGiftClose)
	{
	}
}
