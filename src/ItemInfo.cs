/*
 * Drives one card in the arena selection window. Init finds the child icon, labels, button and red
 * point, and hides the red point. InitInfo then chooses, by arena type, which background,
 * challenge count, cooldown, status text and red point to show, and what a click dispatches. The
 * remaining wait is kept in the shared time field, which a timer started by InitInfo lowers once
 * per second and OnDestroy removes. SetWaitTime renders that value as mm:ss or hides the cooldown
 * row. Init must run before InitInfo, which uses the components it finds.
 */
using UnityEngine;
using System;

public class ItemInfo : BaseViewWidgets
{

    FUITexture itemBgK;

    FUILabel challengeTimes;

    FUILabel cdInfo;

    FUILabel descLabel;

    FUILabel openDesc;

    Transform m_Tramsform;

    FUIButton itemButton;

    /// <summary>
    /// Arena type given to InitInfo; it selects the branch of the switch.
    /// </summary>
    ArenaChooseView.arenaType typee;

    FUILabel mOverDesc;

    GameObject mRedPoint;

    public override void Init()
    {
        base.Init();
        m_Tramsform = transform;

        itemBgK = Utils.FindObj<FUITexture>(m_Tramsform, "icon");

        challengeTimes = Utils.FindObj<FUILabel>(m_Tramsform, "challengeTimes/value");

        cdInfo = Utils.FindObj<FUILabel>(m_Tramsform, "cd/value");

        descLabel = Utils.FindObj<FUILabel>(m_Tramsform, "desc");

        openDesc = Utils.FindObj<FUILabel>(m_Tramsform, "openDesc");

        // The click target is the same "icon" node that holds the background texture.
        itemButton = Utils.FindObj<FUIButton>(m_Tramsform, "icon");

        mRedPoint = m_Tramsform.Find("redPoint").gameObject;
        mOverDesc = m_Tramsform.Find("overDesc").GetComponent<FUILabel>();

        // The red point stays hidden until InitInfo decides whether it should show.
        mRedPoint.SetActive(false);
    }

    public void InitInfo(ArenaChooseView.arenaType type)
    {
        typee = type;

        // Started before the switch, so the countdown timer runs even when the Galaxy branch
        // returns early.
        StartCDTime();

        switch (typee)
        {
            case ArenaChooseView.arenaType.OneArena:

                itemBgK.load("ArenaChoose/arena");

                // The count and wait time come from ArenaInfoData only when it exists; otherwise
                // the count label keeps its current text and time keeps its previous value.
                if (ArenaModel.Inst.ArenaInfoData != null)
                {
                    // Moves the challenge-count row to x = -103.98 at the description label's
                    // height; that label is hidden just below.
                    challengeTimes.transform.parent.localPosition = new Vector3(-103.98f, descLabel.transform.localPosition.y, 0);
                    challengeTimes.text = ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes + "";

                    time = ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime;

                    // The cooldown row is shown only for a positive wait, and SetWaitTime then
                    // fills in the formatted time.
                    if (ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime > 0)
                    {
                        cdInfo.transform.parent.gameObject.SetActive(true);
                        SetWaitTime();
                    }
                    else
                        cdInfo.transform.parent.gameObject.SetActive(false);
                }

                descLabel.gameObject.SetActive(false);

                // The red point follows the arena model's own check. A click opens the arena only
                // when the Arena function is unlocked, and does nothing otherwise.
                bool showTips = ArenaModel.Inst.CheckArenaRedPoint();

                mRedPoint.SetActive(showTips);

                itemButton.OnClickCallback = (go) =>
                {
                    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
                    {
                        // One SyncUiEvent is passed to the show dispatch and the three close
                        // dispatches, and TryFinish is called only after all of them.
                        SyncUiEvent eve = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.ArenaViewShow, eve);
                        GlobalEvent.dispatch(eEventName.MainUIClose, eve);
                        GlobalEvent.dispatch(eEventName.UserTitleClose, eve);
                        GlobalEvent.dispatch(eEventName.ArenaChooseClose, eve);
                        eve.TryFinish();
                    }
                };
                break;

            case ArenaChooseView.arenaType.Galaxy:

                itemBgK.load("ArenaChoose/galaxy");

                // Locked when the GalaxyBattle function is not unlocked or the model reports the
                // battle closed. In that case the icon is greyed and the count, description, open
                // text and cooldown rows are hidden. The required user level from the
                // function-open config is shown instead.
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle) || !GalaxyBattleModel.inst.GalaxyBattleOpen)
                {
                    itemBgK.SetGray(true);
                    challengeTimes.transform.parent.gameObject.SetActive(false);
                    descLabel.gameObject.SetActive(false);
                    openDesc.gameObject.SetActive(false);
                    cdInfo.transform.parent.gameObject.SetActive(false);
                    mOverDesc.gameObject.SetActive(true);
                    mOverDesc.setText(Lang.get("openNeedLevelDesc", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.GalaxyBattle).userLv.ToString()));
                    // Black pressed and hover tints; a click only shows a small tip with the same
                    // level text.
                    itemButton.pressed = Color.black;
                    itemButton.hover = Color.black;
                    itemButton.OnClickCallback = (go) =>
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openNeedLevelDesc", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.GalaxyBattle).userLv.ToString()));
                    };
                    // Leaves InitInfo here; time is not updated in the locked case, although the
                    // timer is already running.
                    return;
                }
                else
                {
                    // Unlocked: shows the remaining battles from the galaxy info and takes the
                    // cooldown from the model. The red point appears when the model's tip count is
                    // above zero.
                    TeamFightData teamFightData = GalaxyBattleModel.inst.GetGalaxyInfo();
                    challengeTimes.text = teamFightData.SurplusBattleNum.ToString();
                    time = GalaxyBattleModel.inst.GetCdTime();

                    SetWaitTime();

                    mRedPoint.SetActive(GalaxyBattleModel.inst.GetIconShowTips() > 0);

                    itemButton.OnClickCallback = (go) =>
                    {
                        SyncUiEvent eve = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainUIClose, eve);
                        GlobalEvent.dispatch(eEventName.ArenaChooseClose, eve);
                        GlobalEvent.dispatch(eEventName.GalaxyBattleShow, eve);
                        eve.TryFinish();
                    };
                }

                break;

            case ArenaChooseView.arenaType.SubArena:

                itemBgK.load("ArenaChoose/arenaMore");

                bool open = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore);

                challengeTimes.text = ArenaMoreModel.Inst.LeftChallenge + "";

                // The whole card is hidden when ArenaMore is locked or the arena_some GM switch is
                // off, but the rest of this branch still fills the labels and the click handler.
                if (!open || !FunOpenModel.inst.CheckGMFun(GMFunEnum.arena_some))
                {
                    gameObject.SetActive(false);
                }
                if (!open)
                {
                    challengeTimes.transform.parent.gameObject.SetActive(false);


                    // Collects every guide ID from config "52" that is not in PassGuideStage,
                    // joined by commas. For example, guideID [["a","b"],["c"]] with only "b"
                    // passed gives guidesStr "a,c".
                    FunOpenConfig openConfig = GameConfig.get<FunOpenConfig>("52");
                    string[][] openHangupGuids = openConfig.guideID;
                    string guidesStr = "";

                    if (openHangupGuids.Length != 0)
                    {
                        for (int i = 0; i < openHangupGuids.Length; i++)
                        {
                            for (int j = 0; j < openHangupGuids[i].Length; j++)
                            {
                                if (!GuideModel.inst.PassGuideStage.Contains(openHangupGuids[i][j]))
                                {
                                    if (guidesStr != "")
                                    {
                                        guidesStr = guidesStr + ',' + openHangupGuids[i][j];
                                    }
                                    else
                                    {
                                        guidesStr += openHangupGuids[i][j];
                                    }

                                }
                            }

                        }
                    }


                    // Builds the locked text line by line. The level line appears only when userLv
                    // is non-zero; otherwise the text starts with a newline. The open-days line
                    // follows, with an hour from startTime / 3600 by integer division, so 73800
                    // gives "20:00". Then come the guide line if any guide is still missing and
                    // the level-name line if pveID is set.
                    string openDescsss = (openConfig.userLv != 0) ? Lang.get("Arena_userLvOpen", openConfig.userLv + "") : "";
                    openDescsss += "\n" + Lang.get("Arena_OpenDays", "8", (ArenaMoreModel.Inst.GetCurrentOpenConfig().getMultiInfo(1).startTime / 3600).ToString() + ":00");
                    openDescsss += (guidesStr == "") ? "" : "\n" + Lang.get("Arena_NeedPassGuide", guidesStr);
                    openDescsss += (openConfig.pveID != "") ? ("\n" + Lang.get("Arena_NeedPassLevel", (GameConfig.get<LevelConfig>(openConfig.pveID).name))) : "";

                    openDesc.text = openDescsss;
                    descLabel.gameObject.SetActive(false);

                }
                else if (ArenaMoreModel.Inst.ArenaStart)
                {
                    // Started arena: at or after the calculate time, the count and descriptions
                    // give way to the over tip; before it, the count row and description are
                    // shown.
                    if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetCalculateTime())
                    {
                        challengeTimes.transform.parent.gameObject.SetActive(false);
                        descLabel.gameObject.SetActive(false);
                        openDesc.gameObject.SetActive(false);
                        mOverDesc.gameObject.SetActive(true);
                        mOverDesc.text = Lang.get("Arena_currentOverTip");
                    }
                    else
                    {
                        if (!ArenaMoreModel.Inst.ArenaStart)
                            challengeTimes.transform.parent.gameObject.SetActive(false);
                        else
                            challengeTimes.transform.parent.gameObject.SetActive(true);

                        descLabel.gameObject.SetActive(true);
                        descLabel.text = Lang.get("Arena_DescInfo");
                    }
                }
                else if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime())
                {
                    // Not started and strictly past the calculate time: shows the same over tip as
                    // the started case.
                    challengeTimes.transform.parent.gameObject.SetActive(false);
                    descLabel.gameObject.SetActive(false);
                    openDesc.gameObject.SetActive(false);
                    mOverDesc.gameObject.SetActive(true);
                    mOverDesc.text = Lang.get("Arena_currentOverTip");
                }
                else
                {
                    // Not started and not yet past the calculate time: ArenaStart is false here,
                    // so the count row is hidden while the description shows.
                    if (!ArenaMoreModel.Inst.ArenaStart)
                        challengeTimes.transform.parent.gameObject.SetActive(false);
                    else
                        challengeTimes.transform.parent.gameObject.SetActive(true);

                    descLabel.gameObject.SetActive(true);
                    descLabel.text = Lang.get("Arena_DescInfo");
                }


                // The red point is checked in order: pending tips while open and before the
                // calculate time, then pending tips with challenges left, then claimable awards;
                // otherwise it is off.
                bool tips = ArenaMoreModel.Inst.GetIconShowTips() > 0;

                if (tips && ArenaMoreModel.Inst.IsOpen && STime.getNowUnixTime() < ArenaMoreModel.Inst.GetCalculateTime())
                {
                    mRedPoint.SetActive(true);
                }
                else if (tips && ArenaMoreModel.Inst.LeftChallenge != 0)
                {
                    mRedPoint.SetActive(true);
                }
                else if (ArenaMoreModel.Inst.CheckAwardsCanGet())
                {
                    mRedPoint.SetActive(true);
                }
                else
                {
                    mRedPoint.SetActive(false);
                }

                // Countdown to the next challenge; SetWaitTime shows or hides the row.
                time = ArenaMoreModel.Inst.NextChanllengeTiem;
                SetWaitTime();

                itemButton.OnClickCallback = (go) =>
                {
                    // open was captured when InitInfo ran, so a click opens the ArenaMore view or
                    // shows the model's tip text according to that earlier check.
                    if (open)
                    {
                        SyncUiEvent eve = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainUIClose, eve);
                        GlobalEvent.dispatch(eEventName.UserTitleClose, eve);
                        GlobalEvent.dispatch(eEventName.ArenaChooseClose, eve);
                        GlobalEvent.dispatch(eEventName.ArenaMoreViewShow, eve);
                        eve.TryFinish();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, ArenaMoreModel.Inst.tips());
                    }

                };

                break;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the per-second timer registration, so UpdateTime stops running for this card.
        RemoveCDTime();
    }

    #region 一号擂台比武CD

    /// <summary>
    /// Seconds left until the next challenge, shared by every arena type and counted down by
    /// UpdateTime.
    /// </summary>
    long time = 0;

    /// <summary>
    /// Each tick lowers time by one until it reaches zero and then redraws, so the cooldown row
    /// hides once time is 0.
    /// </summary>
    void UpdateTime()
    {
        if (time > 0)
        {
            time--;
        }
        SetWaitTime();
    }

    /// <summary>
    /// The contains check keeps repeated InitInfo calls from registering UpdateTime more than once;
    /// it is registered with a 1.0 interval.
    /// </summary>
    public void StartCDTime()
    {
        if (!SetTimeout.contains(UpdateTime))
            SetTimeout.add(1.0f, UpdateTime, false, true);
    }

    public void RemoveCDTime()
    {
        if (SetTimeout.contains(UpdateTime))
            SetTimeout.remove(UpdateTime);
    }

    /// <summary>
    /// Shows the cooldown row with the formatted time only when time is positive. The cdInfo checks
    /// skip the work if the label object is missing or destroyed.
    /// </summary>
    void SetWaitTime()
    {
        var needTime = GetWaitTimeForNextChallenge(time);
        if (time > 0 && needTime != null)
        {
            if (cdInfo)
            {
                cdInfo.transform.parent.gameObject.SetActive(true);
                cdInfo.text = needTime;
            }
        }
        else
        {
            if (cdInfo) cdInfo.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns seconds into minutes:seconds after truncating the float to int. For example, 125.7
    /// gives 2 min 5 s, shown as "02:05". Minutes above 9 get no padding and are not capped, so
    /// 3600 gives "60:00". Zero or a negative value returns null. Appending to the null string
    /// works as appending to an empty one.
    /// </summary>
    public string GetWaitTimeForNextChallenge(float waitTimeForNextChallenge)
    {
        if (waitTimeForNextChallenge <= 0f)
        {
            return null;
        }

        int second = (int)waitTimeForNextChallenge % 60;
        int min = (int)waitTimeForNextChallenge / 60;

        string time = null;
        if (min < 10)
        {
            time += "0" + min + ":";

        }
        else
        {
            time += min + ":";
        }

        time += string.Format("{0:D2}", second);


        return time;
    }

    #endregion
}
