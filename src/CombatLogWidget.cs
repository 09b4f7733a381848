/*
 * Shows the player's galaxy team-fight history. OnShow writes the win count from
 * GalaxyBattleModel, then asks the server for combat records. When that callback fires,
 * SetCombatlogShow clones one row per entry of BattleLogList under the table. InitPlayer fills
 * each row and wires its share and replay buttons. The replay button requests the stored battle
 * log and, on success, hands it to the replay screen through a SyncUiEvent whose completion closes
 * this widget. GetStrFormat turns a record's Unix time into a relative "N units ago" label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lorbebex;
using UnityEngine;




public class CombatLogWidget : BaseViewWidgets
{
    public CombatLogWidget() : base()
    {
    }

    private FUILabel mWinLab;
    private FUIButton mExitBtn;
    private UITable mGrid;
    private Transform mTransform;
    /// <summary>
    /// Hidden row template found in Awake; SetCombatlogShow clones and activates it once for each
    /// log entry.
    /// </summary>
    private Transform mItemPrefab;

    /// <summary>
    /// Resolves the child references under "Content" once, so Start and OnShow can use these
    /// fields.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.mTransform = transform;
        Transform content = mTransform.Find("Content");
        this.mItemPrefab = content.Find("ItemPrefab");
        this.mGrid = Utils.FindObj<UITable>(content, "ScrollView/Table");
        this.mWinLab = Utils.FindObj<FUILabel>(content, "win/Label");
        this.mExitBtn = Utils.FindObj<FUIButton>(content, "exitBtn");
    }

    protected override void Start()
    {
        base.Start();
        this.mExitBtn.OnClickCallback = (GameObject go) =>
        {
            this.Close();
        };
    }

    protected override void OnShow()
    {
        // Stays 0 when the model has no galaxy info.
        int winNum = 0;
        TeamFightData teamFightData = GalaxyBattleModel.inst.GetGalaxyInfo();
        if (teamFightData != null) winNum = teamFightData.WinNum;
        this.mWinLab.text = winNum.ToString();
    // The rows are built only in the reply callback, so BattleLogList is read from the model when
    // the callback runs, not at this point.
    GameNetBase.getNet<GalaxyBattleNet>().GetGalaxyCombatMessage(new CallBack(this.SetCombatlogShow));
    }
    private void SetCombatlogShow()
    {
    List<TeamFightLogData> teamFightLogDataList = GalaxyBattleModel.inst.BattleLogList;
    for (int i = 0; i < teamFightLogDataList.Count; i++)
    {
      GameObject obj = NGUITools.AddChild(this.mGrid.gameObject, mItemPrefab.gameObject);
      obj.SetActive(true);
      this.InitPlayer(teamFightLogDataList[i], obj.transform);
    }
    // Asks the UITable to lay out the newly added rows on its next update.
    this.mGrid.repositionNow = true;
    }
    private void InitPlayer(TeamFightLogData data, Transform trans)
    {
        // A true Result selects the win sprites for both the flag and the state arrow.
        trans.Find("key").GetComponent<UISprite>().spriteName = data.Result ? "win_flag" : "fail_flag";
        trans.Find("state").GetComponent<UISprite>().spriteName = data.Result ? "btn_up_1" : "btn_down";
        // Only the size of the rank change is shown, e.g. OldRank 12 and NowRank 9 give "3"; the
        // up or down sprite chosen from Result stands in for the direction.
        trans.Find("state/Label").GetComponent<FUILabel>().text = Math.Abs(data.NowRank - data.OldRank).ToString();
        trans.Find("name").GetComponent<FUILabel>().text = data.Name;
        trans.Find("level/Label").GetComponent<FUILabel>().text = data.Level + "";
        trans.Find("time").GetComponent<FUILabel>().text = this.GetStrFormat(data.Time);
    trans.Find("role").GetComponent<FUITexture>().load(GameUtils.GetUserIcon("" + data.Icon), null, true);
        // FightOrGuard is compared with the string "1" for the attack icon; any other value shows
        // guard.
        this.find<UISprite>(trans, "AtkOrDef").spriteName = data.FightOrGuard == "1" ? "attack" : "guard";
        FUIButton shareBtn = trans.Find("shareBtn").GetComponent<FUIButton>();
        // A handler is attached only if the button has none, so an already wired callback is kept;
        // the lambda captures this row's data.
        if (shareBtn.OnClickCallback == null) shareBtn.OnClickCallback = (GameObject go) => { this.ShareOnClickEvent(data); };
    FUIButton vedioBtn = trans.Find("vedioBtn").GetComponent<FUIButton>();
    if (vedioBtn.OnClickCallback == null) vedioBtn.OnClickCallback = (GameObject go) => { this.VedioOnClickEvent(data); };
    }

    private void ShareOnClickEvent(TeamFightLogData data)
    {
    }

    /// <summary>
    /// 点击录像按钮事件
    /// </summary>
    /// <param name="data"></param>
    private void VedioOnClickEvent(TeamFightLogData data)
    {
    Log.l("=============================>>点击录像");
    // Fetches the stored fight log by LogId; the reply is a key-value message.
    GameNetBase.getNet<BattleBackNet>().GetLogInfo(data.LogId, new CallBack<ErlKVMessage>((logMsg) =>
    {
      ErlType erlType = logMsg.getValue("msg");
      // A string under "msg" is shown only as a small tip, and no replay starts.
      if (erlType is ErlString)
      {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, ((ErlString)erlType).getValueString());
      }
      else
      {
        // Records the outcome for the replay: 1 when this log was a win, otherwise 0.
        BattleBackModel.inst.GameOverCamp = data.Result ? 1 : 0;

        SyncUiEvent syncUiEvent = new SyncUiEvent(new BattleLogInfo()
        {
          logId = data.LogId,
          type = Def.eSceneType.Galaxy,
          logMsg = logMsg,
          otherDatas = new TeamFightLogData[] { data }
        });

        // This widget closes only when the SyncUiEvent's combiner completes, not right after the
        // dispatches below.
        syncUiEvent.Combiner.AddCompletionCall(this.Close);
        GlobalEvent.dispatch(eEventName.BattleBackShow, syncUiEvent);
        GlobalEvent.dispatch(eEventName.GalaxyBattleClose, syncUiEvent);

        GlobalEvent.dispatch(eEventName.MainUIClose, syncUiEvent);
        // Called last, after the replay, galaxy-close and main-UI-close events have all received
        // the same event object.
        syncUiEvent.TryFinish();
      }
    }));
  }

    /// <summary>
    /// Buckets the age of a Unix timestamp against STime's current time, testing the largest unit
    /// first. Each count uses Math.Round's default to-even rounding: 45 days gives 45/30 = 1.5,
    /// shown as 2 months, and 400 days gives 1 year.
    /// </summary>
    private string GetStrFormat(long time)
    {
        StringBuilder stringBuilder = new StringBuilder();
        TimeSpan timeOffset = STime.getNowDateTime() - Utils.UnixTimeToDateTime(time);

        if (timeOffset.TotalDays >= 365)
        {
            stringBuilder.Append(Math.Round(timeOffset.TotalDays / 365, 0));
            stringBuilder.Append(Lang.get("tips_yearsBefore"));
        }
        else if (timeOffset.TotalDays >= 30)
        {
            stringBuilder.Append(Math.Round(timeOffset.TotalDays / 30, 0));
            stringBuilder.Append(Lang.get("tips_monthsBefore"));
        }
        else if (timeOffset.TotalHours >= 24)
        {
            stringBuilder.Append(Math.Round(timeOffset.TotalHours / 24, 0));
            stringBuilder.Append(Lang.get("tips_daysBefore"));
        }
        else if (timeOffset.TotalMinutes >= 60)
        {
            stringBuilder.Append(Math.Round(timeOffset.TotalMinutes / 60, 0));
            stringBuilder.Append(Lang.get("tips_hoursBefore"));
        }
        else
        {
            // Under an hour the count is seconds divided by 60, i.e. minutes; 30 seconds gives
            // 0.5, which rounds to 0.
            stringBuilder.Append(Math.Round(timeOffset.TotalSeconds / 60, 0));
            stringBuilder.Append(Lang.get("tips_minsBefore"));
        }
        return stringBuilder.ToString();
    }
}
