/*
 * Registers UserInfoModel for the user info view and turns global events into UserInfoNet
 * requests. On InitData it requests RMB, PVE and GM state and broadcasts refresh events to other
 * screens. It also sets the first-recharge-in-PVE flag once CheckLevelPass reports that level
 * passed.
 */
using UnityEngine;
using Lorbebex;

public class UserInfoController : BaseController
{
    public UserInfoController() : base(typeof(UserInfoView), eEventName.UserInfoShow, eEventName.UserInfoClose)
    {
        SetModel<UserInfoModel>();

        GlobalEvent.add(eEventName.InitData, onInitData, true);
        GlobalEvent.add(eEventName.UserInfoChangeName, OnChangeName);
        GlobalEvent.add(eEventName.UserInfoChangeIcon, OnChangeUserIcon);
        GlobalEvent.add(eYKNetEvent.Reconnect, onReLoginOk);
    }

    /// <summary>
    /// After a reconnect, PVE info and mail are fetched again.
    /// </summary>
    void onReLoginOk(params object[] args)
    {
        GameNetBase.getNet<GetUserPveNet>().GetPveInfo();
        GameNetBase.getNet<EmailNet>().EmailNetInit(null);
    }

    string newName;
    string headIconId;

    void OnChangeUserIcon(params object[] args)
    {
        // The icon id arrives as a string, for example "12" from UserHeadItem, and is parsed to
        // int for the request. A non-string or non-numeric argument throws here.
        headIconId = (string)args[0];
        getNet<UserInfoNet>().UserInfoChangeUserIcon(int.Parse(args[0].ToString()));
    }

    void OnChangeName(params object[] args)
    {
        newName = (string)args[0];
        // args[1] must be a CallBack. It is passed on to the rename request.
        getNet<UserInfoNet>().UserInfoRename(args[0].ToString(),(CallBack)args[1]);
    }

    void OnChangeName()
    {
    }

    void onInitData(object[] args)
    {
        getNet<UserInfoNet>().GlobalNetUpdateRMB();
        getNet<UserInfoNet>().GetServerRolePve();
        getNet<UserInfoNet>().GMFunClose();
        onGetUserInfoResult();
        // Once the flag is true it is not recomputed, so here it only ever changes from false to
        // true.
        if (!ReChargeModel.Inst.IsFirstShowRechargeInPVE)
        {
            ReChargeModel.Inst.IsFirstShowRechargeInPVE = LevelModel.inst.CheckLevelPass("30012");
        }
    }

    void onGetUserInfoResult()
    {
        GlobalEvent.dispatch(eEventName.MainUIRefreshData);
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        GlobalEvent.dispatch(eEventName.GameSetInit);
        GlobalEvent.dispatch(eEventName.RollingTipsInitData);
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        // The view refills its data every time it is shown.
        GetView<UserInfoView>().InitUserInfoData();
    }
}
