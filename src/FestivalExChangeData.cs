/*
 * Activity data that holds exchange entries and three string lists: JYItems, PTItems and EMItems.
 */
using System.Collections.Generic;
public class FestivalExChangeData:IActivity
{
	public BetterList<ActivityExChangeData> dataList = new BetterList<ActivityExChangeData>();
	public List<string> JYItems = new List<string>();
	public List<string> PTItems = new List<string>();
	public List<string> EMItems = new List<string>();
}
