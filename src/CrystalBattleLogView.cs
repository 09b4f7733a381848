/*
 * Shows a list of crystal-battle fight records and lets the player replay one. InitData clones the
 * hidden UI_Item template once per record under UI_LogGrid and passes each clone to LoginData.
 * LoginData fills in the result, the attack-or-defend role, the opponent's name and head, and the
 * elapsed time, and wires a replay button. The button asks the server for the stored battle and
 * either shows the returned message as a tip or opens the battle playback. Closing the view clears
 * the model's OpenChildView flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrystalBattleLogView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/LogRoot/")]
    public Transform UI_LogGrid;

    [ViewComponentBind(ParentPath = "Content/")]
    public GameObject UI_Item;

    private List<CSBattleLogInfo> LogData;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        UI_Close.OnClickCallback = (go) => 
        {
            Close();
        };

    }

    public void InitData(List<CSBattleLogInfo> data)
    {
        LogData = data;

        for (int i = 0; i < LogData.Count; i++)
        {
            GameObject child = GameUtils.AddChild(UI_Item, UI_LogGrid);
            child.SetActive(true);
            LoginData(child.transform, LogData[i]);
        }
    }


    private void LoginData(Transform trans, CSBattleLogInfo data)
    {
        trans.Find("Rank").GetComponent<UISprite>().spriteName = data.win ? "win_flag" : "fail_flag";
        trans.Find("AtkOrDef").GetComponent<UISprite>().spriteName = data.isAttack ? "attack" : "guard";
        // The opponent is the defender when the player attacked and the attacker otherwise, and
        // the same choice picks the head icon and level below.
        trans.Find("Name").GetComponent<FUILabel>().text = data.isAttack ? data.defend.player.playerName : data.Attacker.player.playerName;

        trans.Find("Time").GetComponent<FUILabel>().text = DateDiff(STime.getNowUnixTime() - data.fightTime);
        var head = trans.Find("Head");
        // Old head widgets are removed before a new CommonUserHead is created, so a reused row
        // does not stack heads.
        GameUtils.TransfClearChilds(head);
        CommonUserHead userHead = GetWidgets<CommonUserHead>(ViewInfo.DicGet("CommonUserHead"), head, null);
        userHead.ShowUserHead(new UserInfo(data.isAttack ? data.defend.player.icon : data.Attacker.player.icon)
        {
            C_lv = data.isAttack ? data.defend.player.lv : data.Attacker.player.lv,
            C_IsClick = true,
            C_Scroll = true,
            C_icon = GameUtils.GetUserIcon(data.isAttack ? data.defend.player.icon : data.Attacker.player.icon),
        }, null, null);
        trans.Find("Btn").GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            GameNetBase.getNet<CrystalBattleNet>().GetCenterBattleLog(data.logId, (logMsg) => 
            {
                CrystalBattleModel.Inst.CurrentTargetLog = data.isAttack ? data.defend.player : data.Attacker.player;
                CrystalBattleModel.Inst.m_IsReprtFight = true;
                var msg = logMsg.getValue("msg");
                // A string under msg is shown as a small tip and no replay starts, while any other
                // value is treated as replay data.
                if(msg is ErlString)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)msg).getValueString());
                }
                else
                {
                    // GameOverCamp is 1 for a win and 0 for a loss. The SyncUiEvent carries the
                    // log id, scene type, server message and the original record, and TryFinish is
                    // called only after the dispatch.
                    BattleBackModel.inst.GameOverCamp = data.win ? 1 : 0;
                    RootView.CloseAllViewButMe = true;
                    SyncUiEvent syncEvent = new SyncUiEvent(new BattleLogInfo() { logId = data.logId, type = Def.eSceneType.CrystalBattle, logMsg = logMsg, otherDatas = new object[] { data } });
                    GlobalEvent.dispatch(eEventName.BattleBackShow, syncEvent);
                    syncEvent.TryFinish();
                }
            });
        };
    }

    string DateDiff(long seconds)
    {
        string sTime = string.Empty;

        // Appending seven zeros to the seconds multiplies them by 10^7, the TimeSpan tick count
        // per second. For example, 90 seconds becomes 900000000 ticks, which is one minute thirty
        // seconds, so the text is 1 followed by the minutes-ago suffix.
        TimeSpan t = new TimeSpan(Utils.StrToLong(seconds + "0000000"));
        // The branches pick the coarsest unit. Over 365 days gives years (400 days shows 1), and
        // 31 to 365 days gives 30-day months (45 days shows 1). 1 to 30 days gives days, and
        // anything under a day falls through to hours, then minutes, then seconds. Zero elapsed
        // time matches no branch and returns an empty string.
        if (t.Days > 365)
        {
            sTime = (t.Days / 365) + Lang.get("tips_yearsBefore");
        }
        else if (t.Days > 30 && !(t.Days > 365))
        {
            sTime = (t.Days / 30) + Lang.get("ScriptLang_151");
        }
        else if (t.Days <= 30 && (t.Days * 24) >= 24 && !(t.Hours > t.Days * 24))
        {
            sTime = t.Days + Lang.get("tips_daysBefore");
        }
        else if (t.Days <= 0 && t.Hours > 0)
        {
            sTime = t.Hours + Lang.get("tips_hoursBefore");
        }
        else if (t.Days <= 0 && t.Hours <= 0 && t.Minutes > 0)
        {
            sTime = t.Minutes + Lang.get("tips_minsBefore");
        }
        else if (t.Days <= 0 && t.Hours <= 0 && t.Minutes <= 0 && t.Seconds > 0)
        {
            sTime = t.Seconds + Lang.get("ScriptLang_35");
        }
        return sTime;
    }

    protected override void OnDestroy()
    {
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }
}
