/*
 * Icon row whose integer id is set from a string by ChangeId through ClassStaticEx.ToInt.
 */
using UnityEngine;

public class IconConfig : GameConfigData,IVariableCfg
{
    public int id;
    public string icon;
    public string roleId;
    public string skinSid;
    //当前形象标记  0：原始 1，2，3，4
    public int stage;

	public void ChangeId(string sid)
	{
		id = ClassStaticEx.ToInt(sid);
	}
}
