/// <summary>
/// Button indexes that MessageBoxInfo.callback receives. With the usual two buttons
/// ("cancelOrSure" style texts) the left one is 0 and the confirming right one is OK.
/// </summary>
public static class MessageBoxType
{
	public const int OK = 1;
}
