/*
 * Drives the Summit PVP welcome and sign-up screen. On show it prints the event window and play
 * mode, hands out a one-time sign-up reward item, shows the entry cost, and disables Enter outside
 * the allowed time. It also mounts the shared bottom buttons and play-mode roles widgets. Enter
 * checks the time again, confirms the cost in either the entry item or currency, and after a
 * successful SignUp opens the fight-role picker.
 */
using System;
using UnityEngine;


public class SummitWelcomeView : BaseViewWidgets
{
    public FUILabel UI_PlayModeName;
    public FUILabel UI_PlayModeDesc;
    public FUIButton UI_Enter;
    public FUILabel UI_EnterConsumeNum;
    public FUITexture UI_EnterConsumeType;

    public FUILabel UI_StartFightTime;

    public GameObject UI_BottomBtnRoot;
    public GameObject UI_PlayModeRoles;

    FunOpenData data;
    protected override void Awake()
    {
        base.Awake();
        UI_PlayModeName = find<FUILabel>("PlayMode/Title");
        UI_PlayModeDesc = find<FUILabel>("PlayMode/Desc");
        UI_Enter = find<FUIButton>("Enter");
        UI_EnterConsumeType = find<FUITexture>("Enter/Consume/MoneyType");
        UI_EnterConsumeNum = find<FUILabel>("Enter/Consume/Num"); 
        UI_StartFightTime = find<FUILabel>("StartFightTime");

        UI_BottomBtnRoot = find("BottomBtnRoot");
        UI_PlayModeRoles = find("PlayModeRoles");

    }

    protected override void OnShow()
    {
        base.OnShow();
        DateTime tbeginTime = Utils.UnixTimeToDateTime(SummitPVPNetModel.Inst.BeginTime);
        DateTime tendTime = Utils.UnixTimeToDateTime(SummitPVPNetModel.Inst.EndTime);
		// Minutes are zero-padded by hand, so 7 becomes "07", while the other date parts go
		// unpadded into the localized string.
		string tbeginMin = tbeginTime.Minute < 10 ? "0" + tbeginTime.Minute : tbeginTime.Minute.ToString();
		string tendMin = tendTime.Minute < 10 ? "0" + tendTime.Minute : tendTime.Minute.ToString();
		UI_StartFightTime.text = Lang.get("Summit_StartFightTime", tbeginTime.Year, tbeginTime.Month, tbeginTime.Day, tbeginTime.Hour,tbeginMin, tendTime.Year, tendTime.Month, tendTime.Day, tendTime.Hour, tendMin);
        UI_PlayModeName.text = SummitPVPNetModel.Inst.CurPlayMode.Name;
        UI_PlayModeDesc.text = SummitPVPNetModel.Inst.CurPlayMode.Desc;

        // The reward dialog is only informational, with no callback. The item is added to the
        // local bag and the flag is set right away, so the entry cost below already sees the new
        // item.
        if (!SummitPVPNetModel.Inst.IsAlreadyGetSignUpReward)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    content = Lang.get("Summit_WelcomeRewardSignUpTips"),
                    ContentAlign = NGUIText.Alignment.Center,
                    btns = Lang.get("sureSpace"),
                    conditionLabel = Lang.get("Get"),
        			conditionNum = "x1",
        			PositionForCondition = new float[]{0,-15,0},
        			conditionIconType = Def.GoodsResType.item,
                    conditionItemSid = Config.get<SummitSysCfg>("EnterConsumeItem").Str,
                });
            BagModel.inst.AddItem(Config.get<SummitSysCfg>("EnterConsumeItem").Str, 1);
            SummitPVPNetModel.Inst.IsAlreadyGetSignUpReward = true; 
        }


        // The cost shows the entry item's icon and the configured EnterConsumeItem amount when the
        // player holds that item. Otherwise it shows the currency icon with EnterConsumeRmb.
        ItemData item = BagModel.inst.GetItemBySid(Config.get<SummitSysCfg>("EnterConsumeItem").Str);
        if (item != null)
        {
            UI_EnterConsumeType.load(item.baseData.icon);
            UI_EnterConsumeNum.text = Config.get<SummitSysCfg>("EnterConsumeItem").Num.ToString();
        }
        else
        {
            UI_EnterConsumeType.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb, ""));
            UI_EnterConsumeNum.text = Config.get<SummitSysCfg>("EnterConsumeRmb").Num.ToString();
        }

        if (!IsCanEnter())
        {
            UI_Enter.SetBttonDisableState(UIButtonColor.State.Disabled);

            // Uses the same 30-second shift as IsCanEnter. If the window has not yet begun, the
            // view closes itself with a refresh tip once BeginTime - now has elapsed.
            var now = STime.getNowUnixTime() - 30;
            if(now < SummitPVPNetModel.Inst.BeginTime) DelayRun((SummitPVPNetModel.Inst.BeginTime - now),() =>
                {
                    (RootView as SummitPVPNetView).OnClickClose(null);
					GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_DataRefresh"));
                });
        }

        GetWidgets<SummitBottomBtns>("SummitPVPNet/BottomBtns", null, UI_BottomBtnRoot.transform);
        GetWidgets<SummitPlayModeRoles>("SummitPVPNet/PlayModeRoles", null, UI_PlayModeRoles.transform);

        UI_Enter.OnClickCallback = OnClickEnter;
    }

    public bool IsCanEnter()
    {
        // Entry is allowed only when the model reports the event visible and FMath.IsRange returns
        // 0 for the shifted time against BeginTime and EndTime.
        var now =  STime.getNowUnixTime() - 30;
        return SummitPVPNetModel.Inst.IsVisible() && FMath.IsRange(now, SummitPVPNetModel.Inst.BeginTime, SummitPVPNetModel.Inst.EndTime) == 0;
    }

    void OnClickEnter(GameObject go)
    {
        // Time is checked again on click, since the screen may have stayed open past the window.
        if (!IsCanEnter())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_TimeOver"));
        }
        else
        {
            ItemData item = BagModel.inst.GetItemBySid(Config.get<SummitSysCfg>("EnterConsumeItem").Str);
            // An item with a count of zero counts as absent, so the currency cost is offered. Both
            // dialogs call SignUp only when the callback type is 1.
            if (item == null || item.count <= 0)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("Summit_SignUpTips"),
                        ContentAlign = NGUIText.Alignment.Center,
                        btns = Lang.get("cancelOrSureSpace"),
                        conditionLabel = Lang.get("cost"),
                        conditionIconType = Def.GoodsResType.rmb,
                        conditionNum = Config.get<SummitSysCfg>("EnterConsumeRmb").Num.ToString(),
                        PositionForCondition = new float[]{0,-15,0},
                        callback = (type, o) => { if(type == 1) SummitPVPNet.Inst.SignUp(SignUpSure);}
                    });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo()
                    {
                        content = Lang.get("Summit_SignUpTips"),
                        ContentAlign = NGUIText.Alignment.Center,
                        btns = Lang.get("cancelOrSureSpace"),
                        conditionLabel = Lang.get("cost"),
                        conditionIconType = Def.GoodsResType.item,
                        conditionItemSid = item.sid,
                        PositionForCondition = new float[]{0,-15,0},
                        conditionNum = "x1",
                        callback = (type, o) => { if(type == 1) SummitPVPNet.Inst.SignUp(SignUpSure);}
                    });
            }
        }
    }

    /// <summary>
    /// Runs after a successful SignUp and moves on to the fight-role picker.
    /// </summary>
    void SignUpSure()
    {
        (RootView as SummitPVPNetView).ChildView<SummitChooseFightRolesView>();
    }

}
