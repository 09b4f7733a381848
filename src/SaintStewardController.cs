/*
 * Registers SaintStewardView with its show and close events and attaches SaintStewardModel.
 * OnFiveClock re-requests role and guard info, but only while SaintStewardModel.Inst.IsOpen() is
 * true.
 */
using BattleSystem;

/// <summary>
/// 圣域管理界面控制器
/// </summary>
public class SaintStewardController : BaseController
{
    public SaintStewardController() : base(typeof(SaintStewardView), eEventName.SaintStewardViewShow, eEventName.SaintStewardViewClose)
    {
        SetModel<SaintStewardModel>();
    }

    private void OnFiveClock(object[] args)
    {
        if (SaintStewardModel.Inst.IsOpen())
        {
            GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, null);
            GameNetBase.getNet<GuardAthenaNet>().GetGuardInfo(null, 1);
        }
    }
}
