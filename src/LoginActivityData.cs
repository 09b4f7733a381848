/*
 * Login reward entry with display fields and an award list; the first award is the item it shows.
 */
using System.Collections.Generic;

public class LoginActivityData
{
	public int id;
	public bool get;
	public int roleId;
	public string mainIcon;
	public string[] talk;
	public List<AwardData> giveList;

	public LoginActivityData ()
	{
		id = 0;
		get = false;
		roleId = 0;
		mainIcon = string.Empty;
		giveList = new List<AwardData>();
	}

    public AwardData GetShowItem()
    {
        // Returns null when the list is null or empty.
        if (giveList!=null&&giveList.Count>0)
        {
            return giveList[0];
        }
        return null;
    }
}
