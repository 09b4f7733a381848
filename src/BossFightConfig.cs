//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Boss fight display and reward setup.
/// </summary>
public class BossFightConfig : GameConfigData
{
    ///~3 唯一标识	
	public string id;

    ///~3 BOSSID	
	public string bossId;
    
    ///~3 场景ID	
	public string sceneID;
    
    ///~6 BOSS的属性	
	public string[][] bossSpeDes;
    
    ///~18 推荐上阵	
	public string[] recommendHero;

    ///~3 名字	
	public string name;

    ///~3 描述	
	public string desc;

    /// <summary>
    /// Unused backing field; DayDesc reads the language table instead.
    /// </summary>
    private string dayDesc;

    public string DayDesc
    {
        get 
        {
            // Builds the key from the numeric id, e.g. id "3" gives "BossOpenDay3".
            return Lang.get("BossOpenDay" + id.ToInt());
        }
    }

    ///~6 奖励	
	public int[][] reward;

    ///~3 推荐描述	
	public string suggesDesc;

    ///~3 界面上的显示BOSS的缩放	 v
	public float scaleInMain;

    ///~3 界面界面上的显示BOSS的偏移	 v
	public float[] deltaPosInMain;
}
