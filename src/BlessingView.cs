/*
 * Shows an activity's daily blessing windows and lets the player claim the power reward of the
 * window that is open now. Load reads a BetterList<BlessingData> from activity.obj, lists each
 * window's time range, sets the claim button and starts the countdown text. GetCurrent picks the
 * open window through ActivityModel.CompareDateBlessingData, and GetNext picks the first unclaimed
 * window that starts later today. Both the button state and the countdown branch on these two
 * results. A SetTimeout callback, NextTime, re-evaluates the button, and OnDestroy removes that
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections;

public class BlessingView : BaseViewWidgets
{
    private UILabel     time;
    private FUILabel    pwoer;
    private FUILabel    m_remainTime;
    private FUIButton   get;
    private FUILabel    mLabel;
    private ActivityData activity;

    protected override void Awake()
    {
        base.Awake();
        time = Utils.FindObj<UILabel>(transform, "time/val");
        pwoer = Utils.FindObj<FUILabel>(transform, "pwoer/val");
        get = Utils.FindObj<FUIButton>(transform, "get");
        m_remainTime = transform.Find("remainTime").GetComponent<FUILabel>();

        FUITexture bgTexture = Utils.FindObj<FUITexture>(transform, "bg");

        bgTexture.load("BgTexture/act_blessing");
    }

    private void InitGetPowerText()
    {
        // Fixed bounds in seconds since midnight, compared with nowTime computed the same way
        // below. GetCurrent and GetNext choose the branch, and these constants supply the
        // countdown target.
        int startTime = 43200;
        int endTime = 50400;
        int startTime2 = 64800;
        int endTime2 = 72000;
        DateTime now = STime.getNowDateTime(0);
        int nowTime = now.Hour * 60 * 60 + now.Minute * 60 + now.Second;

        float remainTime = 0;
        BlessingData current = GetCurrent();
        if (current == null)
        {
            m_remainTime.gameObject.SetActive(true);
            BlessingData next = GetNext();
            if (next == null)
            {
                // No later window today, so count to startTime on the next day: the seconds left
                // in the day plus startTime. nowTime 80000 gives 86400 - 80000 + 43200 = 49600.
                remainTime = 86400 - nowTime + startTime;
            }
            else
            {
                if (nowTime < startTime)
                {
                    remainTime = startTime - nowTime;
                }
                else if (nowTime >= endTime && nowTime <= startTime2)
                {
                    remainTime = startTime2 - nowTime;
                }
                else
                {
                    m_remainTime.gameObject.SetActive(false);
                    return;
                }
            }
        }
        else
        {
            m_remainTime.gameObject.SetActive(false);
            return;
        }

        StartCoroutine(CountDown(remainTime));
    }

    private IEnumerator CountDown(float remainTime)
    {
        // One tick per second: remainTime 3 shows 3, 2 and 1, then 0 after the loop.
        for (int i = 0; i < remainTime; ++i)
        {
            ShowRemainTime(remainTime - i);
            yield return new WaitForSeconds(1.0f);
        }
        ShowRemainTime(0);
    }

    private void ShowRemainTime(float _second)
    {
        // Unity's bool conversion is false once the object is destroyed, so a running coroutine
        // stops updating the text.
        if (this)
            m_remainTime.setText(Lang.get("ScriptLang_90") + Utils.SecondFormat(_second, "h:m:s"));
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the NextTime timeout that LoadGetBtn registers when a later window exists.
        SetTimeout.remove(NextTime);
    }

    protected override void Start()
    {
        base.Start();
        get.OnClickCallback = (go) =>
        {
            // Checks run in order: no open window, already claimed, then CheckPveIsOverRange. If
            // that last check returns true, the click ends with no message.
            BlessingData blessing = GetCurrent();
            if (blessing == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_91"));
            }
            else if (blessing.stage == true)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_92"));
            }
            else
            {
                if (UserInfoModel.inst.CheckPveIsOverRange(blessing.baseData.pwoer.ToInt())) return;

                GameNetBase.getNet<BlessingNet>().getActivePve(blessing.baseData.id, (msg) =>
            {
                // On r_ok the window is marked claimed and greyed before the payload is inspected,
                // so even an ErlString reply leaves it claimed.
                if (msg.Cmd.Equals("r_ok"))
                {
                    if (this)
                    {
                        blessing.stage = true;
                        SetGetBtnColor(Color.gray);
                    }
                    if (msg.getValue("msg") is ErlArray)
                    {
                        ErlArray cc = (ErlArray)msg.getValue("msg");
                        // Payload shape read here: msg[0][0][1] is the points gained, msg[1] the
                        // new maximum and msg[2] the time value passed to SetInitPveTime.
                        ErlArray tip = cc.Value[0] as ErlArray;
                        ErlArray aw = (ErlArray)tip.Value[0];
                        int point = Utils.StrToInt(aw.Value[1].getValueString());
                        // Refreshes the activity entry in ActivityModel and keeps the returned
                        // object, so later GetCurrent and GetNext calls read its list.
                        activity = ActivityModel.inst.RefreshData(activity.id, blessing.baseData.id);
                        int pveMax = Utils.StrToInt(cc.Value[1].getValueString());
                        long pveTime = Utils.StrToLong(cc.Value[2].getValueString());
                        // 已知体力量 和 最大量
                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, pveMax);
                        UserInfoModel.inst.SetInitPveTime(pveTime, pveMax);
                        GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_93") + point);
                        if (this)
                            InitGetPowerText();
                    }
                    else if (msg.getValue("msg") is ErlString)
                    {
                        ErlString error = (ErlString)msg.getValue("msg");
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, error.getValueString());
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_94"));
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,  Lang.get("ScriptLang_53"));
                }
            });
            }
        };
    }
    public void Load(ActivityData act)
    {
        activity = act;
        // With a null obj the view stays empty: no time list, no button state and no countdown.
        if (activity.obj != null)//活动配置
        {
            BetterList<BlessingData> blessingDatas = (BetterList<BlessingData>)activity.obj;

            string str = string.Empty;
            for (int i = 0; i < blessingDatas.size; i++)
            {
                if (i != 0)
                {
                    str += "\n";
                }
                string[] s = blessingDatas[i].baseData.time.Split('~');
                // An end time of 23:59 is displayed as 24:00. Each time string is split on "~", so
                // it needs both a start and an end part.
                if (s[1].Equals("23:59")) s[1] = "24:00";
                str += blessingDatas[i].baseData.label + ": " + s[0] + "~" + s[1];
            }
            time.text = str;   
            LoadGetBtn();
            InitGetPowerText();
        }
    }

    private void LoadGetBtn(bool first = true)
    {
        BlessingData blessing = GetCurrent();
        if (blessing == null)
        {
            BlessingData blessingNext = GetNext();
            if (blessingNext == null)
            {
                SetGetBtnColor(Color.gray);
                pwoer.setText("X60");
                // first is false only when the call comes from NextTime. Once no later window is
                // left, the timeout is removed.
                if (!first) SetTimeout.remove(NextTime);

            }
            else
            {
                pwoer.setText("X" + blessingNext.baseData.pwoer);
                SetGetBtnColor(Color.gray);
                // Only the first call registers NextTime, so the later calls that come from
                // NextTime never add it again.
                if (first) SetTimeout.add(1, NextTime,false,true);
            }
        }
        else
        {
            pwoer.setText("X" + blessing.baseData.pwoer);

            if (!blessing.stage)
            {
                SetGetBtnColor(Color.white);
            }
            else
            {
                SetGetBtnColor(Color.gray);
            }
        }
    }

    private void SetGetBtnColor(Color _color)
    {
        get.defaultColor = _color;
        get.hover = _color;
        get.pressed = _color;
        get.GetComponentInChildren<FUILabel>().color = _color;
        // The label gradient is on only for white, the active state.
        get.GetComponentInChildren<FUILabel>().applyGradient = _color == Color.white;
    }

    private void NextTime()
    {
        LoadGetBtn(false);
    }


    BlessingData GetCurrent()
    {
        BetterList<BlessingData> blessingDatas = (BetterList<BlessingData>)activity.obj;
        // When obj is null the cast yields null, and there is no current window.
        if (blessingDatas == null) return null;

        for (int i = 0; i < blessingDatas.size; i++)
        {
            if (ActivityModel.inst.CompareDateBlessingData(blessingDatas[i].baseData))
            {
                return blessingDatas[i];
            }
        }
        return null;
    }

    BlessingData GetNext()
    {
        DateTime nowTime = STime.getNowDateTime(0);

        BetterList<BlessingData> blessingDatas = (BetterList<BlessingData>)activity.obj;

        for (int i = 0; i < blessingDatas.size; i++)
        {
            if (blessingDatas[i].stage == false)
            {
                string[] s = blessingDatas[i].baseData.time.Split('~');
                // Joins today's date in yyyy-MM-dd form with the start part of the range and
                // parses the result. Entries are checked in list order, and claimed ones (stage
                // true) are skipped.
                string sTime = nowTime.ToString("yyyy-MM-dd") + " " + s[0];
                DateTime startTime = DateTime.Parse(sTime);
                if (nowTime < startTime)
                {
                    return blessingDatas[i];
                }
            }
        }
        return null;
    }

}
