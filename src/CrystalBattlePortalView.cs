/*
 * Shows a portal on the crystal-battle map and lets the current team use it or share its position.
 * InitData stores the portal config, the clicked coordinates, the event type and whether the team
 * is near. RefreshView then draws the owner banner and chooses a layout. For an otherPortal event,
 * it shows a single attack button gated by distance and the event's cd. For any other type, it
 * lists destinations from model.PortalList. Each usable action sends an Interview request and
 * closes the view on reply, and while the cd runs, a coroutine counts it down on the button label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalBattlePortalView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUILabel UI_Desc;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUITexture UI_Tex;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_ShareBtn;

    [ViewComponentBind(ParentPath = "Content/ShareBtn/")]
    public FUILabel UI_PosLab;

    [ViewComponentBind(ParentPath = "Content/Title/")]
    public FUILabel UI_TitleLab;

    [ViewComponentBind(ParentPath = "Content/ChooseTarget/")]
    public Transform UI_Sv;

    [ViewComponentBind(ParentPath = "Content/ChooseTarget/")]
    public GameObject UI_Item;

    [ViewComponentBind(ParentPath = "Content/ChooseTarget/")]
    public GameObject UI_OnlyOne;

    [ViewComponentBind(ParentPath = "Content/ChooseTarget/")]
    public FUIButton UI_AttackBtn;

    [ViewComponentBind(ParentPath = "Content/ChooseTarget/AttackBtn/")]
    public FUILabel UI_AttackLab;

    [ViewComponentBind(ParentPath = "Content/Tex/")]
    public UISprite UI_flag;

    private eCsEventType type;
    private CrystalBattlePortalCfg cfg;
    private CrystalBattleModel model;
    /// <summary>
    /// Whether the team is near enough to use an otherPortal. It is set by InitData and read only
    /// in RefreshView.
    /// </summary>
    private bool m_isNear;
    private int eventId;

    protected override void Awake()
    {
        base.Awake();
        model = CrystalBattleModel.Inst;
    }

    protected override void Start()
    {
        base.Start();

        UI_Close.OnClickCallback = (go) =>
        {
            Close();
        };

        UI_ShareBtn.OnClickCallback = ClickShareBtn;

        model.OpenChildView = true;
    }

    void ClickShareBtn(GameObject arg0)
    {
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

    public void InitData(int id, eCsEventType type, int x, int y, bool isNear)
    {
        m_isNear = isNear;
        eventId = id;
        cfg = GameConfig.get<CrystalBattlePortalCfg>(id.ToString());
        cfg.pos[0] = x;
        cfg.pos[1] = y;
        this.type = type;
        RefreshView(id);
    }

    void RefreshView(int eventId)
    {
        // An armyId of "0" hides the banner. Any other armyId takes its sprite from
        // model.GuildBanner under that key, which must hold it, and CsEventDic must hold eventId.
        if (!model.CsEventDic[eventId].armyId.Equals("0"))
        {
            UI_flag.gameObject.SetActive(true);
            UI_flag.spriteName = model.GuildBanner[model.CsEventDic[eventId].armyId];
        }
        else
            UI_flag.gameObject.SetActive(false);
            
        UI_TitleLab.text = cfg.name;
        UI_Desc.text = cfg.desc;
        UI_PosLab.text = Lang.get("Crystal_Battle_TeamInfo_Tips5", cfg.pos[0], cfg.pos[1]);
        UI_Tex.load(cfg.icon);
        UI_AttackBtn.gameObject.SetActive(true);
        if (type == eCsEventType.otherPortal)
        {
            // When the team is far from the portal, the button is grayed out and no countdown
            // starts.
            if (!m_isNear)
            {
                UI_AttackBtn.SetState(UIButtonColor.State.Disabled, true);
                UI_AttackLab.color = Color.gray;
            }
            else
            {
                // cd is the time the portal can next be used. A positive remainder shows an h:m:s
                // countdown on a grayed label.
                int time = STime.getRemainingTime(model.CsEventDic[eventId].cd);
                if (time > 0)
                {
                    UI_AttackLab.text = Utils.SecondFormat(time, "h:m:s");
                    UI_AttackLab.color = Color.gray;
                    UI_AttackBtn.SetState(UIButtonColor.State.Disabled, false);
                    StartCoroutine(CountFightTime(time));
                }
                else
                {
                    UI_AttackLab.text = Lang.get("Crystal_Battle_Portal_Tips5");
                    UI_AttackLab.color = Color.white;
                    UI_AttackBtn.SetState(UIButtonColor.State.Normal, false);
                }
            }
            UI_OnlyOne.SetActive(false);
            // The click re-checks cd at press time, so a click during the cooldown only shows a
            // tip and sends nothing. Otherwise, action code 0 goes out with the portal's position.
            UI_AttackBtn.OnClickCallback = (go) =>
            {
                if (STime.getRemainingTime(model.CsEventDic[eventId].cd) > 0)
                {
                    DispatchEvent(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_EventTips6"));
                }
                else
                    GameNetBase.getNet<CrystalBattleNet>().Interview(model.currentMyTeamId, model.CurrentEventId, 0, cfg.pos[0], cfg.pos[1], string.Empty, () => { Close(); });
            };
        }
        else
        {
            UI_AttackBtn.gameObject.SetActive(false);
            // With no entries in PortalList, only the UI_OnlyOne notice is shown.
            if (model.PortalList.Count <= 0)
            {
                UI_OnlyOne.SetActive(true);
            }
            else
            {
                // Existing rows are cleared before rebuilding, so repeated refreshes don't
                // duplicate destinations, and the UIGrid is asked to lay them out again
                // afterwards.
                GameUtils.TransfClearChilds(UI_Sv);
                for (int i = 0; i < model.PortalList.Count; i++)
                {
                    GameObject child = GameUtils.AddChild(UI_Item, UI_Sv);
                    child.SetActive(true);
                    LoginData(child.transform, model.PortalList[i]);
                }
                UI_Sv.GetComponent<UIGrid>().repositionNow = true;
            }
        }
    }

    private void LoginData(Transform trans, string id)
    {
        trans.GetComponent<FUILabel>().text = GameConfig.get<CrystalBattlePortalCfg>(id).name;
        trans.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            // Action code 3 carries the chosen destination portal id along with this portal's
            // position.
            GameNetBase.getNet<CrystalBattleNet>().Interview(model.currentMyTeamId, model.CurrentEventId, 3, cfg.pos[0], cfg.pos[1], id, () => { Close(); });
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        model.OpenChildView = false;
    }

    /// <summary>
    /// Recomputes the remainder from the event cd every second. When it runs out, the button
    /// returns to Normal with the ready text in white.
    /// </summary>
    IEnumerator CountFightTime(int remainingtime)
    {
        while (remainingtime > 0)
        {
            yield return new WaitForSeconds(1);
            remainingtime = STime.getRemainingTime(model.CsEventDic[eventId].cd);
            UI_AttackLab.text = Utils.SecondFormat(remainingtime, "h:m:s");
        }
        UI_AttackBtn.SetState(UIButtonColor.State.Normal, false);
        UI_AttackLab.text = Lang.get("Crystal_Battle_Portal_Tips5");
        UI_AttackLab.color = Color.white;
    }
}
