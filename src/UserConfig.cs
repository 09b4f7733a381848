/*
 * Per-level user row. Get answers "lv" and "needExp" with userLevel and exp as strings and passes
 * other keys to the base class. ChangeId parses the level from a string with ClassStaticEx.ToInt.
 */
using UnityEngine;

public class UserConfig : GameConfigData ,IVariableCfg
{
    public int userLevel;

    public int exp;
    public int upperLimit;

    public int pvePointMax;

    public int pvePointAdd;

    public int goldMax;
    public int rmbMax;

    public int GuardAthenaSweepCount;//守卫雅典娜扫荡次数

    public override string Get(string key)
    {
        switch(key)
        {
            case "lv":
                return userLevel.ToString();
            case "needExp":
                return exp.ToString();
            default:
                return base.Get(key);
        }
    }

	public void ChangeId(string id)
	{
		userLevel = ClassStaticEx.ToInt(id);
	}
}
