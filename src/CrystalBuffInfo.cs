/*
 * Wraps one CrystalBuffConfig entry and reports whether that buff is currently in the model's
 * InspirationList.
 */
using System;
/// <summary>
/// 数据来源： CsInspirationData
/// </summary>
public class CrystalBuffInfo  
{
	public string id;
	public CrystalBuffConfig baseData;
    public bool alreadyUse
    {
        // Recomputed on every read by comparing ids as strings; the setter stores nothing.
        get
        {
            for (int i = 0; i < CrystalBattleModel.Inst.InspirationList.Count; i++)
            {
                CsInspirationData item = CrystalBattleModel.Inst.InspirationList[i];
                if (item.id.ToString().Equals(id)) //当前模型buff包含在服务器数据里
                {
                    return true;
                }
            }
            return false;
        }
        set { }
    }
    public CrystalBuffInfo(CrystalBuffConfig baseData)
	{
		this.baseData = baseData;
        alreadyUse = false;
        this.id = baseData.id;
	}
}
