/*
 * Lobby screen for the relic mode. Awake starts a countdown to RelicModel's end time, and the view
 * closes itself if that time has already passed. OnShow wires the four bottom buttons, fills the
 * room slots from RelicRoomsCfg in order, sets red dots, and then shows a "current" marker on each
 * room where a team's point lies. Clicking a room stores its id in RelicModel.CurSelectedRoom and
 * asks RelicView to choose its child view.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelicLobbyView : BaseViewWidgets
{
    /// <summary>
    /// Holds one "current" label per configured room, in config order. ShowArrows reads indexes 0
    /// to 2, so it needs at least three entries.
    /// </summary>
    private List<GameObject> arrows = new List<GameObject> ();
    public FUIButton UI_GuardInfoBtn;
    public FUIButton UI_BattleLogBtn;
    public FUIButton UI_ShopBtn;
    public FUIButton UI_ServerBtn;
    private FUILabel dqLabel;
    private FUILabel UI_Time;

    protected override void Awake ()
    {
        base.Awake ();
        UI_GuardInfoBtn = find<FUIButton> ("BottomBtns/GuardInfo");
        UI_BattleLogBtn = find<FUIButton> ("BottomBtns/BattleLog");
        UI_ShopBtn = find<FUIButton> ("BottomBtns/Shop");
        UI_ServerBtn = find<FUIButton> ("BottomBtns/Server");
        UI_Time = find<FUILabel> ("Time");
        SetSurplusTime ();
    }

    protected override void OnShow ()
    {
        base.OnShow ();
        UI_GuardInfoBtn.OnClickCallback = OnClickGuardInfo;
        UI_BattleLogBtn.OnClickCallback = OnClickBattleLog;
        UI_ShopBtn.OnClickCallback = OnClickShop;
        UI_ServerBtn.OnClickCallback = OnClickServer;
        // Reds[3] counts battle-log notices. Reds[1] and Reds[2] hold room ids used for the room
        // dots.
        find (UI_BattleLogBtn.transform, "Red").SetActive (RelicModel.Inst.Reds [3] > 0);
        GetWidgets<RelicPlayModeView> (RootView.ViewInfo.DicGet ("PlayMode"), find<Transform> ("PlayMode"));

        var rooms = Config.getConfig<RelicRoomsCfg> ();
        int i = 0;
        foreach (var item in rooms.Values) {
            var cfg = (RelicRoomsCfg)item;
            // Room i uses child i under "Rooms/", so there must be at least as many children as
            // config entries. Each child is renamed to the room id so that onClickRoom can parse
            // it.
            var tf = find<Transform> ("Rooms/").GetChild (i);
            tf.gameObject.name = cfg.id;
            find<FUILabel> (tf, "Name").text = cfg.roomName;
            find<FUILabel> (tf, "Lv").text = cfg.roomNum;
            find<FUITexture> (tf, "Texture").load (cfg.tex);
            dqLabel = find<FUILabel> (tf, "dq");
            dqLabel.text = Lang.get ("Current");
            arrows.Add (dqLabel.gameObject);
            dqLabel.gameObject.SetActive (false);
            // The red dot shows when either Reds[1] or Reds[2] equals this room's numeric id.
            find (tf, "Red").SetActive (RelicModel.Inst.Reds [1] == cfg.id.ToInt () || RelicModel.Inst.Reds [2] == cfg.id.ToInt ());
            UIEventListener.Get (tf.gameObject).onClick = onClickRoom;
            i++;
        }

        ShowArrows ();
    }

    /// <summary>
    /// Team point ids map to rooms by range: 501–5000 gives arrows[0], 51–500 gives arrows[1] and
    /// 1–50 gives arrows[2]. For example, team ids 120 and 7 light arrows[1] and arrows[2]. It
    /// returns early only when both teams lack a DB.
    /// </summary>
    private void ShowArrows ()
    {
        if (RelicModel.Inst.TeamData [0].DB == null && RelicModel.Inst.TeamData [1].DB == null)
            return;

        if (!(501 > RelicModel.Inst.TeamData [0].Id.ToInt () ||
            RelicModel.Inst.TeamData [0].Id.ToInt () > 5000) ||
            501 <= RelicModel.Inst.TeamData [1].Id.ToInt () && !(RelicModel.Inst.TeamData [1].Id.ToInt () > 5000))
            arrows [0].SetActive (true);

        if (!(51 > RelicModel.Inst.TeamData [0].Id.ToInt () ||
            RelicModel.Inst.TeamData [0].Id.ToInt () > 500) ||
            51 <= RelicModel.Inst.TeamData [1].Id.ToInt () && !(RelicModel.Inst.TeamData [1].Id.ToInt () > 500))
            arrows [1].SetActive (true);

        if (!(1 > RelicModel.Inst.TeamData [0].Id.ToInt () ||
            RelicModel.Inst.TeamData [0].Id.ToInt () > 50) ||
            1 <= RelicModel.Inst.TeamData [1].Id.ToInt () && !(RelicModel.Inst.TeamData [1].Id.ToInt () > 50))
            arrows [2].SetActive (true);
    }

    void OnClickGuardInfo (GameObject go)
    {
        // The UI stays locked while the widget loads, and the load callback unlocks it.
        LockUI (true, "", 2);
        GetWidgets<RelicGuardInfoView> ("Relic/GuardInfo", (view) => {
            LockUI (false);
        }, transform);
    }

    void onClickRoom (GameObject go)
    {
        // The room id is parsed from the object name set in OnShow.
        RelicModel.Inst.CurSelectedRoom = go.name.ToInt ();
        ((RelicView)RootView).AutoChildView ();
    }

    void OnClickBattleLog (GameObject go)
    {
        LockUI (true, "", 2);
        GetWidgets<RelicBattleLogView> ("Relic/BattleLog", (view) => {
            LockUI (false);
            // Clears the battle-log count, then refreshes the dot from it.
            RelicModel.Inst.SetRed (RelicModel.eRedType.BattleLog , 0);
            find (UI_BattleLogBtn.transform, "Red").SetActive (RelicModel.Inst.Reds [3] > 0);
        }, transform);
    }

    void OnClickShop (GameObject go)
    {
        // Shop data is fetched first, and the store opens only in the reply.
        RelicNet.Inst.ShopGetData (() => {	
            GlobalEvent.dispatch (eEventName.CountdownStoreShow, CdStoreType.Relic);
        });
    }

    void OnClickServer (GameObject go)
    {

        LockUI (true, "", 2);
        GetWidgets<RelicServersView> ("Relic/ServerList", (view) => {
            LockUI (false);
        }, transform);
    }

    private void SetSurplusTime ()
    {
        // Remaining seconds until the mode ends; zero or less closes the view at once.
        double time = RelicModel.Inst.EndTime - STime.getNowUnixTime ();
        if (time <= 0) {
            CloseShow ();
        } else {
            // The countdown component is added once and reused.
            if (mOver == null)
                mOver = UI_Time.gameObject.AddComponent<MissYarnRestTime> ();
            mOver.CheckRest (time, SurplusTimeCallBack, CloseShow, 1);
        }
    }

    private void CloseShow ()
    {
        CloseAndDispatchFullView ();
    }

    private MissYarnRestTime mOver;

    private void SurplusTimeCallBack (long time)
    {
        // Splits the seconds into days, hour of day, minutes and seconds. For example, 90061 gives
        // 01, 01, 01, 01.
        UI_Time.text = Lang.get ("ScriptLang_999", GetFormat (time / 3600 / 24), GetFormat (time / 3600 % 24),
                                 GetFormat (time / 60 % 60), GetFormat (time % 60));
    }

    private string GetFormat (long v)
    {
        // D2 pads to at least two digits; 5 becomes "05" and 100 stays "100".
        return string.Format ("{0:D2}", v);
    }
}
