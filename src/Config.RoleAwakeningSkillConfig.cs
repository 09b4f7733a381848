//启灵
public class RoleAwakeningSkillConfig : GameConfigData , IVariableCfg
{
	public string RoleId;
	public string Type;
	public string Enable;
	public string SkillId;//目标技能id
	public string[][] Prerequisite;//开启条件
	public string[][] AwakeCost;//开启题解条件（材料请参照experience表）(消耗一次性的材料)
	public string AwakenEffectSkill;//替换主动技能id

	public string[] AwakenSkills;//同一技能替换，可替换的sid
	public string[] AwakenSkillDescs;//同一技能替换，可替换的sid的Desc
	/// <summary>
	/// Linear search of AwakenSkills for sid; returns the description at the same index, or an
	/// empty string when nothing matches.
	/// </summary>
	public string GetSkillDescBySkillId(string sid)
	{
		for (int i = 0; i < AwakenSkills.Length; i++)
		{
			if (sid == AwakenSkills[i])
			{
				return AwakenSkillDescs[i];
			}
		}
		return "";
	}

	/// <summary>
	/// Replaces RoleId, the only state this method touches.
	/// </summary>
	public void ChangeId(string id)
	{
		RoleId = id;
	}
}
