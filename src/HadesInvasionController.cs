/*
 * Registers the Hades invasion view, its show and close events, and its model. On every user level
 * change it checks whether the feature is unlocked and, if so, requests Hades info, marking the
 * model open when the reply arrives.
 */
using UnityEngine;
/// <summary>
/// 降妖伏魔Module控制器
/// </summary>
public class HadesInvasionController : BaseController
{
	public HadesInvasionController()
		:base(typeof(HadesInvasionView), eEventName.HadesInvasionShow, eEventName.HadesInvasionClose)
	{
		SetModel<HadesInvasionModel>();
		GlobalEvent.add(eEventName.UserInfoLvChange, UserInfoLvChange);
	}

	public void UserInfoLvChange(params object[] args)
	{
		if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HadesInvasion))
		{
			GameNetBase.getNet<HadesInvasionNet>().GetHadesInfo(() => {
				HadesInvasionModel.Inst.IsHadesOpen = true;
			});
		}
	}
}
