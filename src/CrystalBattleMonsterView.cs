/*
 * Shows a boss monster's details on the crystal-battle map and lets the current team attack it or
 * share its position. InitData must run before Start: it loads the monster config, stores the
 * clicked coordinates in it, fills the labels, HP bar and skill icons, and loads the 3D model.
 * Start then reads eventId to decide whether the event has begun and whether the team's boss
 * cooldown is still running. When a wait is pending, it starts a one-second coroutine that
 * re-enables the attack button when the wait ends. A CsSnapCloseView event, a successful attack or
 * a share closes the view, and OnDestroy removes the listener, stops the coroutines and clears
 * OpenChildView.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalBattleMonsterView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Desc;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Tex;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_ShareBtn;

    [ViewComponentBind(ParentPath = "Content/Title/")]
    public FUILabel UI_TitleLab;

    [ViewComponentBind(ParentPath = "Content/ShareBtn/")]
    public FUILabel UI_PosLab;

    [ViewComponentBind(ParentPath = "Content/Attribute/hp/")]
    public FUIProgress UI_progress;

    [ViewComponentBind(ParentPath = "Content/Attribute/hp/")]
    public FUILabel UI_percent;

    [ViewComponentBind(ParentPath = "Content/Attribute/hp/progress/")]
    public FUILabel UI_value;

    [ViewComponentBind(ParentPath = "Content/Attribute/")]
    public FUIButton UI_AttackBtn;

    [ViewComponentBind(ParentPath = "Content/Attribute/AttackBtn/")]
    public FUILabel UI_AttackLab;

    [ViewComponentBind(ParentPath = "Content/Attribute/")]
    public Transform UI_Sv;

    [ViewComponentBind(ParentPath = "Content/Attribute/")]
    public GameObject UI_Item;

    [ViewComponentBind(ParentPath = "Content/Attribute/")]
    public GameObject UI_Tips;

    private CrystalBattleMonsterCfg cfg;
    private CrystalBattleModel model;
    /// <summary>
    /// Seconds a team must wait between boss attacks, read once in Awake from the FightBossCd
    /// system config.
    /// </summary>
    private int Cd;
    /// <summary>
    /// Config id of the shown monster, also used as the key into model.CsEventDic.
    /// </summary>
    private int eventId;

    protected override void Awake()
    {
        model = CrystalBattleModel.Inst;
        Cd = GameConfig.get<CrystalBattleSysCfg>("FightBossCd").num;
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };

        UI_ShareBtn.OnClickCallback = ClickShareBtn;

        UI_AttackBtn.OnClickCallback = ClickAttackBtn;

        GlobalEvent.add(eEventName.CsSnapCloseView, IntoFight);

        model.OpenChildView = true;

        // The attack is open only when the event is known and its startTime is already past. An
        // unknown eventId, including the default 0 before InitData runs, keeps it closed.
        bool isOpen = true;
        if(model.CsEventDic.ContainsKey(eventId))
            isOpen = model.CsEventDic[eventId].startTime < STime.getNowUnixTime();
        else
            isOpen = false;

        if (isOpen)
        {
            // currentMyTeamId is 1-based, so team 1 lives at MyTeam[0]. fightBossTime is the
            // moment that team may attack again.
            int time = STime.getRemainingTime(model.MyTeam[model.currentMyTeamId - 1].fightBossTime);
            if (time > 0)
            {
                UI_AttackBtn.isEnabled = false;
                UI_AttackLab.text = Utils.SecondFormat(time, "h:m:s");
                StartCoroutine(CountFightTime(time));
            }
            else
            {
                UI_AttackBtn.isEnabled = true;
                UI_AttackLab.text = Lang.get("Crystal_Battle_Monster_Tips2");
            }
        }
        else
        {
            // Before the event starts, the button stays disabled, and CountRemaingTime returns it
            // to Normal once startTime passes without changing its label.
            UI_AttackBtn.SetButtonState(UIButtonColor.State.Disabled, false);
            if (model.CsEventDic.ContainsKey(eventId))
            {
                int time = STime.getRemainingTime(model.CsEventDic[eventId].startTime);
                StartCoroutine(CountRemaingTime(time));
            }
        }
    }

    void ClickAttackBtn(GameObject arg0)
    {
        model.IsBoos = true;
        Log.l("客户端点击攻打时间:    " + STime.getNowUnixTime());
        // Sends action code 0 with the monster's position. On reply, the cooldown end is set
        // locally to now plus Cd, so reopening the view shows the countdown at once.
        GameNetBase.getNet<CrystalBattleNet>().Interview(model.currentMyTeamId, model.CurrentEventId, 0, cfg.pos[0], cfg.pos[1], string.Empty, () => 
        {
            Log.l("服务端返回攻打时间:    " + STime.getNowUnixTime());
            model.MyTeam[model.currentMyTeamId - 1].fightBossTime = STime.getNowUnixTime() + Cd;
            Close(); 
        });
    }

    void ClickShareBtn(GameObject arg0)
    {
        // Sharing works only inside CrystalBattleView. Chat info for the current channel is
        // fetched first, then the chat child view is opened and the monster's coordinates are
        // posted to it.
        if (RootView is CrystalBattleView)
        {
            GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)model.m_CurrentChatType, () => 
            {
                CrystalBattleView view = RootView as CrystalBattleView;
                view.ChildView<CrystalChatView>(chat => { chat.SharePosition(cfg.pos[0], cfg.pos[1]); });
                Close();
            });
        }
    }

    public void InitData(int id, int x, int y)
    {
        eventId = id;
        cfg = GameConfig.get<CrystalBattleMonsterCfg>(id.ToString());
        // The clicked coordinates overwrite cfg.pos, which the position label and the attack and
        // share requests read later.
        cfg.pos[0] = x;
        cfg.pos[1] = y;
        RefreshView();
        LoadMonsterModel(cfg.id, transform);
    }

    void RefreshView()
    {
        UI_TitleLab.text = cfg.name;
        UI_Tex.load(cfg.icon);
        UI_Desc.text = cfg.desc;
        UI_PosLab.text = Lang.get("Crystal_Battle_TeamInfo_Tips5", cfg.pos[0], cfg.pos[1]);
        UI_progress.SetMaxValue(model.BossMaxHp);
        UI_progress.SetValue(model.BossCurrentHp);
        UI_value.text = GameUtils.GetFormatDouble(model.BossCurrentHp) + "/" + GameUtils.GetFormatDouble(model.BossMaxHp);
        // The 0.00% format multiplies by 100, so a current-to-max ratio of 0.75 shows as 75.00%.
        UI_percent.text = Lang.get("Crystal_Battle_Monster_Tips4", (model.BossCurrentHp / model.BossMaxHp).ToString("0.00%"));
        // Adds one icon per skillTex entry. skillName and skillDesc are read at the same index, so
        // they must be at least as long as skillTex.
        for (int i = 0; i < cfg.skillTex.Length; i++)
        {
            GameObject child = GameUtils.AddChild(UI_Item, UI_Sv);
            child.SetActive(true);
            LoginData(child.transform, i);
        }
    }

    private void LoginData(Transform trans, int index)
    {
        trans.GetComponent<FUITexture>().load(cfg.skillTex[index]);
        // Holding an icon shows its skill name and description in the shared UI_Tips panel, and
        // releasing hides it. Each closure keeps its own index.
        trans.GetComponent<FUIButton>().onPressCallBack = (go, b) => 
        {
            if (b)
            {
                UI_Tips.SetActive(true);
                UI_Tips.transform.Find("Name").GetComponent<FUILabel>().text = cfg.skillName[index];
                UI_Tips.transform.Find("Desc").GetComponent<FUILabel>().text = cfg.skillDesc[index];
            }
            else
                UI_Tips.SetActive(false);
        };
    }

    void LoadMonsterModel(string skinID, Transform parent)
    {
        var cfgMonster = GameConfig.get<CrystalBattleMonsterCfg>(skinID);
        var cfgRole = GameConfig.get<RoleConfig>(cfgMonster.roleID);
        // When the model is ready, it is scaled to 1.2 on x and y. Its loaded assets are reset to
        // the parent's origin, zero rotation and unit scale, and their BoxCollider is switched
        // off.
        ShowRoleEx.Create(cfgRole, parent,
            monster => {
                monster.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                monster.LoadedAssets.transform.localPosition = Vector3.zero;
                monster.LoadedAssets.transform.localRotation = Quaternion.Euler(Vector3.zero);
                monster.LoadedAssets.transform.localScale = Vector3.one;
                BoxCollider bc = monster.LoadedAssets.GetComponent<BoxCollider>();
                bc.enabled = false;

            });
    }

    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.CsSnapCloseView, IntoFight);
        StopAllCoroutines();
        base.OnDestroy();
        model.OpenChildView = false;
    }

    /// <summary>
    /// The remaining time is recomputed from fightBossTime every second rather than counted down,
    /// so the label follows the clock. At zero or below, the loop ends and the button is enabled
    /// with the ready text.
    /// </summary>
    IEnumerator CountFightTime(int remainingtime)
    {
        while (remainingtime > 0)
        {
            yield return new WaitForSeconds(1);
            remainingtime = STime.getRemainingTime(model.MyTeam[model.currentMyTeamId - 1].fightBossTime);
            UI_AttackLab.text = Utils.SecondFormat(remainingtime, "h:m:s");
        }
        UI_AttackBtn.isEnabled = true;
        UI_AttackLab.text = Lang.get("Crystal_Battle_Monster_Tips2");
    }

    IEnumerator CountRemaingTime(int remaingTime)
    {
        while (remaingTime > 0)
        {
            yield return new WaitForSeconds(1);
            // Re-reads startTime each second, so the event entry must stay in CsEventDic while
            // this runs.
            remaingTime = STime.getRemainingTime(model.CsEventDic[eventId].startTime);
        }
        UI_AttackBtn.SetButtonState(UIButtonColor.State.Normal, false);
    }

    void IntoFight(params object[] args)
    {
        Close();
    }
}
