/*
 * Runs the sign-in screen's server calls and reward popups, registered as the controller for
 * SignInView with its show and close events and SignInModel as its model. OnCallServerSignIn
 * receives an item area type and sign-in state from a clicked item and chooses which SignInNet
 * request to send. For the repair state it first checks the player's level, VIP and RMB.
 * OnCallSignInBack then uses the area type stored by that earlier call to pick which rewards to
 * show, so the two handlers must run in that order. Dispose unsubscribes both global event
 * handlers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 签到系统Controller
/// </summary>
public class SignInController : BaseController
{
    public SignInController()
        : base(typeof(SignInView), eEventName.SignInShow, eEventName.SignInClose)
    {
        SetModel<SignInModel>();
        // Subscribed here for the controller's lifetime and removed again in Dispose.
        GlobalEvent.add(eEventName.CallSignInBack, OnCallSignInBack);
        GlobalEvent.add(eEventName.SignInCallServer, OnCallServerSignIn);
    }

    private void initSignInData(params object[] args)
    {
        if (Facade.getModuleView<SignInController, SignInItemView>() == null)
        {
            SignInModel.Inst.Clear();
            getNet<SignInNet>().GetSignInInfo();
        }
    }

    private void OnCallSignInBack(params object[] args)
    {
        SignInRewardType rewardType = (SignInRewardType)args[0];
        SignInModel model = GetModel<SignInModel>();
        List<SignRewardItemConfigData> list = new List<SignRewardItemConfigData>();

        // mSignInItemType is the value stored by the most recent OnCallServerSignIn, not something
        // carried in args.
        if (mSignInItemType == SignInItemAreaType.monthItemArea)
        {
            if (rewardType == SignInRewardType.normal)
            {
                // The list is indexed by day count minus one, so signInDays 5 shows
                // monthRewardList[4], the fifth day's reward.
                list.Add(model.monthRewardList[model.signInDays - 1]);
            }
            else
            {
                // Non-normal reward types use today's record instead, so totalDays 5 also maps to
                // index 4.
                list.Add(model.monthRewardList[model.todaySignRecordData.totalDays - 1]);
            }
        }
        else
        {
            // The total area shows the whole cumulative reward list rather than one entry.
            list = model.totalRewardList;
        }

        GetView<SignInView>().ShowSignInReward(list,rewardType);

        // After a cumulative reward, the model's total-reward config is rebuilt and the view's
        // list redrawn to match it.
        if (mSignInItemType == SignInItemAreaType.totalItemArea)
        {
            GetModel<SignInModel>().RefreshTotalRewardConfig();
            GetView<SignInView>().RefreshTotalRewardItemList();
        }
    }

    private SignInItemAreaType mSignInItemType;
    private void OnCallServerSignIn(params object[] args)
    {
        // args[0] is always the area type; args[1], the state, is read only for the month area.
        mSignInItemType = (SignInItemAreaType)args[0];
        if (mSignInItemType == SignInItemAreaType.monthItemArea)
        {
            SignInState signedState  = (SignInState)args[1];

            if (signedState == SignInState.repair)
            {
                // The config entry keyed "1" supplies the minimum user level and VIP level for
                // repairing.
                SignInConfig config = GameConfig.get<SignInConfig>("1");
                UserInfoModel userInfoModel = UserInfoModel.inst;
                // Both thresholds must be met; failing either shows a tip built from the two
                // required values.
                if (userInfoModel.Lv < config.userLevel || userInfoModel.vip < config.userVipLevel)
                {
                    string text = config.userLevel.ToString() + Lang.get("ScriptLang_453") + config.userVipLevel.ToString() + Lang.get("ScriptLang_454");
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, text, Vector3.zero);
                }
                else
                {
                    // The player's RMB is compared with the model's repair cost; if too low, a
                    // message box offers recharge, otherwise the repair request is sent.
                    int needCost = SignInModel.Inst.GetRepairNeedCost();
                    if (userInfoModel.RMB < needCost)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            btns = Lang.get("cancelOrRecharge"),
                            content = Lang.get("storeNotEnoughRMB3"),
                            callback = (int t, object[] arg) =>
                            {
                                // Button index 1 opens recharge, or only a tip if the recharge
                                // function is not open yet; any other button shows a tip.
                                if (t == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                    }
                                    else
                                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow); 
                                }
                                else
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_455"));
                                }
                            }
                        });
                    }
                    else
                        getNet<SignInNet>().CallRepairSignIn();
                }
            }
            else if (signedState == SignInState.signedNoDoubleReward)
            {
                // An already-signed day without its doubled reward requests the VIP reward for
                // today's totalDays.
                getNet<SignInNet>().CallGetSignInVipReward(GetModel<SignInModel>().todaySignRecordData.totalDays);
            }
            else
            {
                // Every other month state, including canSign, sends a plain sign-in request.
                getNet<SignInNet>().CallSignIn();
            }
        }
        else if (mSignInItemType == SignInItemAreaType.totalItemArea)
        {
            getNet<SignInNet>().CallGetTotalReward();
        }
    }

    public override void Dispose()
    {
        // Removes the handlers added in the constructor, so no event reaches a disposed
        // controller.
        GlobalEvent.remove(eEventName.CallSignInBack, OnCallSignInBack);
        GlobalEvent.remove(eEventName.SignInCallServer, OnCallServerSignIn);
        base.Dispose();
    }
}
