/*
 * Holds role data as many lists (ids, names, icons, levels, stars, stages, card arrays and a set
 * of two-letter string lists) plus a few scalar fields. Other code reaches it through a static
 * accessor.
 */
using System.Collections.Generic;

public class HOFModel : BaseModel
{
	
	/// <summary>
	/// Resolves through Facade to the model that HOFController registered with SetModel, so it
	/// depends on that controller existing.
	/// </summary>
	public static HOFModel inst {
		get{ 
			return Facade.getModuleModel<HOFController,HOFModel>();
		}
	}
	
	public List<string> roleID = new List<string>();
	public List<string> roleName = new List<string>();
	public List<int> icon = new List<int>();
	public List<string> allName = new List<string>();
	public string ownName;
	
	public string sid = "1000";
	public List<string> fighting = new List<string>();
	public List<string> lv = new List<string>();
	public List<int> star = new List<int>();
	public List<int> stage = new List<int>();
	
	public List<string> SM = new List<string>();
	public List<string> GJ = new List<string>();
	public List<string> WF = new List<string>();
	public List<string> MF = new List<string>();
	public List<string> MZ = new List<string>();
	public List<string> SB = new List<string>();
	public List<string> GD = new List<string>();
	public List<string> PG = new List<string>();
	public List<string> BG = new List<string>();
	public List<string> BGDK = new List<string>();
	public List<string> SMHF = new List<string>();
	public List<string> NLHF = new List<string>();
	public List<string> PF = new List<string>();
	public List<int> ZZ = new List<int>();
	
	/// <summary>
	/// Each entry is a whole array of card data rather than a single card.
	/// </summary>
	public List<RoleEquipCard.CardData[]> Card = new List<RoleEquipCard.CardData[]>();
	
	public bool isOther;
	public HOFModel()
    {

    }
}
