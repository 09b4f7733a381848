/*
 * Holds the fight test's shared state, found through Facade by controller, and a global test flag.
 */
using UnityEngine;

public class FightTestModel : BaseModel  {

	public static FightTestModel s_instance
	{
		get
		{
			return Facade.getModuleModel<FightTestController, FightTestModel>();    
		}
	}


    public string m_sids = "";

    public static bool IsTest = false;
}
