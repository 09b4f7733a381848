/*
 * Holds the hero and chosen skill sid for a summit match, plus the matched opponent's profile.
 * SetNPC fills an opponent whose Uid is "0" with a random other server and a random name, and
 * copies the local player's style, level and current dan.
 */
using UnityEngine;
using Lorbebex;

public class SummitChooseRoleData
{
	// 上阵英雄SID
	public string Sid;
	// 已选技能的sid(序列化过来的,int类型的字符串)
	public string Skill;
}

public class SummitMatchedTargetData
{
	public string Uid;
	public string Server;
	public string Name;
	public string Style;
	public int Lv;
	public SummitDansCfg Dan;

	public bool IsNpc { get { return Uid == "0";} }

	// 仅用于竞技场匹配到假对手时
	public void SetNPC()
	{
		var model = SummitPVPNetModel.Inst;
		var userInfo = UserInfoModel.inst;
		// Draws random servers until one differs from the player's own. The cap of 32767 tries
		// means that if every listed server matches, the loop ends and keeps the player's server.
		for (var i = 0; i < 32767 && (Server == null || Server == userInfo.ServerName); i++)
			Server = model.Servers[Random.Range(0, model.Servers.Length)];
		Name = GameUtils.GetRandomRoleName();
		Style = userInfo.Style;
		Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), userInfo.Exp);
		Dan = model.GetCurDan();
	}
}
