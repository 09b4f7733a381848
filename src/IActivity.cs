/// <summary>
/// Abstract activity base holding only a jump string for its subclasses.
/// </summary>
public abstract class IActivity
{
	public string jump;
}
