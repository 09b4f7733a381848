/// <summary>
/// Config row whose Get returns desc for key "desc" and null otherwise.
/// </summary>
public class GoldFlipRule : GameConfigData
{
	public string id;              // id号
	public string desc;
	
	public override string Get(string key)
	{
		switch (key)
		{
		   case "desc":
			   return  this.desc;
			default:
				return null;
		 
		}
	}   
}
