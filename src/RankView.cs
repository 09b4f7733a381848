/*
 * Runs the ranking window: six tabs (team, peak, arena, emigrated, union, army level), each
 * showing a list widget under m_Content. Ranking data is cached in RankModel lists. On open,
 * RankViewInit always clears the chosen list and fetches it again through RankNet. A tab click
 * reuses a non-empty cached list and fetches only when that list is empty. When data is available,
 * the matching widget is created, SetMyRank fills in the player's own rank label, and SetBtnState
 * moves, restyles and records the selected tab. Awake and Start keep the panel invisible until its
 * async work is done, and list widgets call the public Finish once their content is ready.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// 排行界面
/// </summary>
public class RankView : BaseView
{
    private FUIButton m_Close;
    private FUILabel m_Title;
    private FUILabel m_TeamLab;
    private FUIButton m_Team;
    private FUILabel m_PeakLab;
    private FUIButton m_Peak;
    private FUILabel m_ArenaLab;
    private FUIButton m_Arena;
    private FUILabel m_EmigratedLab;
    private FUIButton m_Emigrated;
    private FUILabel m_UnionLab;
    private FUIButton m_Union;
    private FUILabel mArmyLevelLab;
    private FUIButton mArmyLevelBtn;
    private Transform m_Content;
    private FUITexture m_bgRight;
    private FUITexture mTitle;
    private Transform mTab;
    private FUILabel m_mRak;
    private GameObject m_userTittle;
    private Rank mRankType;
    /// <summary>
    /// Both arrays have six slots and InitButtonArr fills them by child index under Tabs. More than
    /// six tab children would overflow them.
    /// </summary>
    private UISprite[] mButtonSpr = new UISprite[6];
    private UILabel[] mButtonLabel = new UILabel[6];
    /// <summary>
    /// These are RGB components in 0..1. SetBtnLabelColor turns the selected-label gradient top and
    /// bottom into Color values.
    /// </summary>
    private Vector3 m_selectedLabelColorUp = new Vector3(1f, 0.99215686f, 0.7372549f);
    private Vector3 m_selectedLabelColorDown = new Vector3(0.99607843f, 0.78039217f, 0.43137255f);
    private Vector3 m_normalLabelColor = new Vector3(0.5764706f, 0.74509805f, 0.78039217f);

    protected override void Awake()
    {
        base.Awake();
        mTab = transform.Find("Content/Tabs");
        mTitle = Utils.FindObj<FUITexture>(transform, "Content/Title/titleName");
        // The callback checks mTitle again before sizing the texture to its image.
        mTitle.load("CommonTittle/rankTitle", () =>
        {
            if (mTitle != null) mTitle.MakePixelPerfect();
        });
        //关闭
        m_Close = Utils.FindObj<FUIButton>(transform, "Content/Close");
        m_Title = Utils.FindObj<FUILabel>(transform, "Content/Title/Label");
        m_TeamLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/Team/Label");
        m_Team = Utils.FindObj<FUIButton>(transform, "Content/Tabs/Team");
        m_PeakLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/Peak/Label");
        m_Peak = Utils.FindObj<FUIButton>(transform, "Content/Tabs/Peak");
        m_ArenaLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/Arena/Label");
        m_Arena = Utils.FindObj<FUIButton>(transform, "Content/Tabs/Arena");
        m_EmigratedLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/Emigrated/Label");
        m_Emigrated = Utils.FindObj<FUIButton>(transform, "Content/Tabs/Emigrated");
        m_UnionLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/Union/Label");
        m_Union = Utils.FindObj<FUIButton>(transform, "Content/Tabs/Union");
        mArmyLevelLab = Utils.FindObj<FUILabel>(transform, "Content/Tabs/ArmyLevel/Label");
        mArmyLevelBtn = Utils.FindObj<FUIButton>(transform, "Content/Tabs/ArmyLevel");
        m_Content = Utils.FindObj<Transform>(transform, "Content/Content");
        m_mRak = Utils.FindObj<FUILabel>(transform, "Content/mRank");

        m_bgRight = transform.Find("Content/WindowBackground/bgRight").GetComponent<FUITexture>();
        m_bgRight.load("BgTexture/right_bg");
        transform.Find("Content/WindowBackground/bgMain").GetComponent<FUITexture>().load("BgTexture/tex_0");

        // InitButtonArr reads mTab, so mTab must be found before this call.
        InitButtonArr();
        m_userTittle = transform.Find("Content/userTittle").gameObject;

        var tittlePerfab = ViewInfo.TransfDic["UserTittle"].gameObject;
        // The resource title bar is cloned from the shared UserTittle prefab. It shows three
        // resource types at fixed x offsets.
        var commonUserTittle = NGUITools.AddChild(m_userTittle, tittlePerfab);
        var commonTittle = commonUserTittle.AddComponent<CommonUserTittle>();
        commonTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.pvePoint);
        commonTittle.OnSetItemPosition(new Vector3(-288.23f, 0, 0), new Vector3(-42.3f, 0, 0), new Vector3(187.8f, 0, 0));

        // With manual finish set, the view stays unfinished until Finish is called. For example,
        // RankUnionWidgets calls it once its rows complete.
        SetManuallyFinish();

        var panel = gameObject.GetComponent<UIPanel>();
        // The panel is hidden here and shown again in Start, either directly or after the async
        // combiner completes.
        if (panel) panel.AlphaVisible = false;

        // The army level tab is passed to the GuildFight function-open check.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildFight, mArmyLevelBtn.gameObject);
    }

    /// <summary>
    /// This public wrapper lets list widgets end the manual finish started by SetManuallyFinish.
    /// </summary>
    public void Finish()
    {
        base.Finish();
    }

    protected override void Start()
    {
       
        // When an async combiner exists, the panel becomes visible only after all its work
        // completes. Otherwise it is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                var panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
 
        }
        else
        {
            var panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        base.Start();
    }


    protected override void OnShow()
    {
        base.OnShow();
        // The generic close callback and the close button both go through OnClickClose, so closing
        // always clears the caches.
        CloseCallBack = OnClickClose;
        m_Close.OnClickCallback = OnClickClose;
        m_Team.OnClickCallback = OnClickTeam;
        m_Peak.OnClickCallback = OnClickPeak;
        m_Arena.OnClickCallback = OnClickArena;
        m_Emigrated.OnClickCallback = OnClickEmigrated;
        m_Union.OnClickCallback = OnClickUnion;
        mArmyLevelBtn.OnClickCallback = OnClickArmyLevel;
        // A Rank passed as the first show argument picks the opening tab. Without one, the tab
        // last stored in RankModel.CurRankType is used.
        if (ShowArgs != null && ShowArgs.Length > 0)
        {
            RankViewInit((Rank)ShowArgs[0]);
            return;
        }
        RankViewInit(RankModel.inst.CurRankType);
    }

    private void InitButtonArr()
    {
        // Each tab child must have a Label child with an FUILabel, and there can be at most six
        // children.
        for (int i = 0; i < mTab.childCount; i++)
        {
            mButtonSpr[i] = mTab.GetChild(i).GetComponent<UISprite>();
            mButtonLabel[i] = mTab.GetChild(i).Find("Label").GetComponent<FUILabel>();
        }
    }

    private void OnClickClose(GameObject arg0)
    {
        // The full-view close event is dispatched and finished first. Then all six cached ranking
        // lists are cleared, so the next open fetches fresh data.
        SyncUiEvent tempSyncUiEvent = new SyncUiEvent();
        CloseAndDispatchFullView(tempSyncUiEvent);
        tempSyncUiEvent.TryFinish();
        RankModel.inst.TeamRankData.Clear();
        RankModel.inst.PeakRankData.Clear();
        RankModel.inst.ArenaRankData.Clear();
        RankModel.inst.EmigratedRankData.Clear();
        RankModel.inst.RankUnionData.Clear();
        RankModel.inst.MyRankArmyLevelData.Clear();
        /////活动来这 返回活动
        if (RankModel.inst.IsTurnToActivityRank) //如果当前 是1级活动类型的 返回的时候就走一级活动
        {
            GlobalEvent.dispatch(eEventName.ActivityShow);
        }
    }

    /// <summary>
    /// SetBtnState runs first, so CurRankType is already set when the fetched widget's completion
    /// check reads it. Unlike the tab clicks, this path does not clear m_Content before adding a
    /// widget.
    /// </summary>
    private void RankViewInit(Rank r)
    {
        SetBtnState(r);
        switch (r)
        {
            case Rank.team:
                // The clear makes the following Count check always true, so opening or
                // reconnecting always fetches again, even when cached data exists.
                if (RankModel.inst.TeamRankData.Count > 0) RankModel.inst.TeamRankData.Clear();

                {
                    if (!(RankModel.inst.TeamRankData.Count > 0))
                    {
                        // The widget is created only inside the network callback, after RankModel
                        // holds the fetched list.
                        GameNetBase.getNet<RankNet>().GetRankData(Rank.team, () =>
                        {
                            var widget = GetWidgets<RankTeamWidgets>(ViewInfo.TransfDic["team"], m_Content);
                            widget.TeamInit(RankModel.inst.TeamRankData);
                            SetMyRank(Rank.team);
                        });
                    }
                }
                break;

            case Rank.peak:
                if (RankModel.inst.PeakRankData.Count > 0) RankModel.inst.PeakRankData.Clear();
                if (!(RankModel.inst.PeakRankData.Count > 0))
                {
                    GameNetBase.getNet<RankNet>().GetRankData(Rank.peak, () =>
                    {
                        var widget = this.GetWidgets<RankPeakWidgets>(ViewInfo.TransfDic["peak"], m_Content);
                        widget.PeakInit(RankModel.inst.PeakRankData);
                        SetMyRank(Rank.peak);
                    });
                }
                break;

            case Rank.arena:
                if (RankModel.inst.ArenaRankData.Count > 0) RankModel.inst.ArenaRankData.Clear();
                if (!(RankModel.inst.ArenaRankData.Count > 0))
                {
                    GameNetBase.getNet<RankNet>().GetRankData(Rank.arena, () =>
                    {
                        var widget = this.GetWidgets<RankArenaWidgets>(ViewInfo.TransfDic["arena"], m_Content);
                        // This passes the stored own-arena entry, as the tab click after a
                        // fresh fetch does.
                        widget.ArenaInit(RankModel.inst.ArenaRankData, RankModel.inst.MyRankArenaData);
                        SetMyRank(Rank.arena);
                    });
                }
                break;
            case Rank.emigrated:
                if (RankModel.inst.EmigratedRankData.Count > 0) RankModel.inst.EmigratedRankData.Clear();
                if (!(RankModel.inst.EmigratedRankData.Count > 0))
                {
                    GameNetBase.getNet<RankNet>().GetRankData(Rank.emigrated, () =>
                    {
                        var widget = this.GetWidgets<RankEmigratedWidgets>(ViewInfo.TransfDic["emigrated"], m_Content);
                        widget.EmigratedInit(RankModel.inst.EmigratedRankData);
                        SetMyRank(Rank.emigrated);
                    });
                }
                break;
            case Rank.uinion:
                if (RankModel.inst.RankUnionData.Count > 0) RankModel.inst.RankUnionData.Clear();
                if (!(RankModel.inst.RankUnionData.Count > 0))
                {
                    GameNetBase.getNet<RankNet>().GetRankData(Rank.uinion, () =>
                    {
                        var widget = this.GetWidgets<RankUnionWidgets>(ViewInfo.TransfDic["union"], m_Content);
                        widget.UnionInit(RankModel.inst.RankUnionData);
                        SetMyRank(Rank.uinion);
                    });
                }
                break;
            // The army level tab uses the RankArmyLevelWidgets prefab key, and its widget is also
            // filled through a method named UnionInit.
            case Rank.ArmyLevel:
                if (RankModel.inst.MyRankArmyLevelData.Count > 0) RankModel.inst.MyRankArmyLevelData.Clear();
                if (!(RankModel.inst.MyRankArmyLevelData.Count > 0))
                {
                    GameNetBase.getNet<RankNet>().GetRankData(Rank.ArmyLevel, () =>
                    {
                        var widget = this.GetWidgets<RankArmyLevelWidgets>(ViewInfo.TransfDic["RankArmyLevelWidgets"], m_Content);
                        widget.UnionInit(RankModel.inst.MyRankArmyLevelData);
                        SetMyRank(Rank.ArmyLevel);
                    });
                }
                break;

            // An unknown rank only updates the tab state and loads no list.
            default:
                break;
        }
    }

    /// <summary>
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickUnion(GameObject arg0)
    {
        // The old list widget is removed first. The cache decides the path: a non-empty list is
        // shown at once, and an empty one is fetched. A server reply with no entries stays empty,
        // so each later click fetches again.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.uinion);
        if (RankModel.inst.RankUnionData.Count > 0)
        {
            var widget = GetWidgets<RankUnionWidgets>(ViewInfo.TransfDic["union"], m_Content);
            widget.UnionInit(RankModel.inst.RankUnionData);
            SetMyRank(Rank.uinion);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.uinion, () =>
            {
                // The same widget setup runs in the callback, reading the list RankNet has just
                // filled.
                var widget = GetWidgets<RankUnionWidgets>(ViewInfo.TransfDic["union"], m_Content);
                widget.UnionInit(RankModel.inst.RankUnionData);
                SetMyRank(Rank.uinion);
            });
        }
    }

    /// <summary>
    /// 战队联赛
    /// </summary>
    /// <param name="go"></param>
    private void OnClickArmyLevel(GameObject go)
    {
        // Works like the other tab clicks. It clears the content, reuses a non-empty
        // MyRankArmyLevelData list, or otherwise fetches it.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.ArmyLevel);
        if (RankModel.inst.MyRankArmyLevelData.Count > 0)
        {
            var widget = GetWidgets<RankArmyLevelWidgets>(ViewInfo.TransfDic["RankArmyLevelWidgets"], m_Content);
            widget.UnionInit(RankModel.inst.MyRankArmyLevelData);
            SetMyRank(Rank.ArmyLevel);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.ArmyLevel, () =>
            {
                var widget = GetWidgets<RankArmyLevelWidgets>(ViewInfo.TransfDic["RankArmyLevelWidgets"], m_Content);
                widget.UnionInit(RankModel.inst.MyRankArmyLevelData);
                SetMyRank(Rank.ArmyLevel);
            });
        }
    }

    /// <summary>
    /// 流放之地
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickEmigrated(GameObject arg0)
    {
        // Same cache-or-fetch pattern as the union tab, using EmigratedRankData.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.emigrated);
        if (RankModel.inst.EmigratedRankData.Count > 0)
        {
            var widget = GetWidgets<RankEmigratedWidgets>(ViewInfo.TransfDic["emigrated"], m_Content);
            widget.EmigratedInit(RankModel.inst.EmigratedRankData);
            SetMyRank(Rank.emigrated);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.emigrated, () =>
            {
                var widget = GetWidgets<RankEmigratedWidgets>(ViewInfo.TransfDic["emigrated"], m_Content);
                widget.EmigratedInit(RankModel.inst.EmigratedRankData);
                SetMyRank(Rank.emigrated);
            });
        }
    }

    /// <summary>
    /// 竞技场
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickArena(GameObject arg0)
    {
        // Same cache-or-fetch pattern. The arena widget also receives the stored own-arena entry
        // from RankModel.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.arena);
        if (RankModel.inst.ArenaRankData.Count > 0)
        {
            var widget = GetWidgets<RankArenaWidgets>(ViewInfo.TransfDic["arena"], m_Content);
            widget.ArenaInit(RankModel.inst.ArenaRankData, RankModel.inst.MyRankArenaData);
            SetMyRank(Rank.arena);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.arena, () =>
            {
                var widget = GetWidgets<RankArenaWidgets>(ViewInfo.TransfDic["arena"], m_Content);
                widget.ArenaInit(RankModel.inst.ArenaRankData, RankModel.inst.MyRankArenaData);
                SetMyRank(Rank.arena);
            });
        }
    }

    /// <summary>
    /// 巅峰战
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickPeak(GameObject arg0)
    {
        // Same cache-or-fetch pattern, using PeakRankData.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.peak);
        if (RankModel.inst.PeakRankData.Count > 0)
        {
            var widget = GetWidgets<RankPeakWidgets>(ViewInfo.TransfDic["peak"], m_Content);
            widget.PeakInit(RankModel.inst.PeakRankData);
            SetMyRank(Rank.peak);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.peak, () =>
            {
                var widget = GetWidgets<RankPeakWidgets>(ViewInfo.TransfDic["peak"], m_Content);
                widget.PeakInit(RankModel.inst.PeakRankData);
                SetMyRank(Rank.peak);
            });
        }
    }

    /// <summary>
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickTeam(GameObject arg0)
    {
        // Same cache-or-fetch pattern, using TeamRankData.
        Utils.clearChildImmediate(m_Content);
        SetBtnState(Rank.team);
        if (RankModel.inst.TeamRankData.Count > 0)
        {
            var widget = GetWidgets<RankTeamWidgets>(ViewInfo.TransfDic["team"], m_Content);
            widget.TeamInit(RankModel.inst.TeamRankData);
            SetMyRank(Rank.team);
        }
        else
        {
            GameNetBase.getNet<RankNet>().GetRankData(Rank.team, () =>
            {
                var widget = GetWidgets<RankTeamWidgets>(ViewInfo.TransfDic["team"], m_Content);
                widget.TeamInit(RankModel.inst.TeamRankData);
                SetMyRank(Rank.team);
            });
        }
    }

    private void SetBtnState(Rank r)
    {
        // The type is stored in RankModel, where RankUnionWidgets checks it, and in mRankType,
        // which onReconnect uses.
        RankModel.inst.CurRankType = r;
        mRankType = r;
        switch (r)
        {
            case Rank.team:
                // Passes the selected tab's GameObject name, the two sprite names and every tab
                // button under Tabs to the shared button-state helper.
                GameUtils.SetButtonState(m_Team.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());
                break;

            case Rank.peak:
                GameUtils.SetButtonState(m_Peak.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());

                break;

            case Rank.arena:
                GameUtils.SetButtonState(m_Arena.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());

                break;
            case Rank.emigrated:
                GameUtils.SetButtonState(m_Emigrated.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());

                break;

            case Rank.uinion:
                GameUtils.SetButtonState(m_Union.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());

                break;
            case Rank.ArmyLevel:
                GameUtils.SetButtonState(mArmyLevelBtn.gameObject.name, "tab_blue", "tab_red", 1, mTab.GetComponentsInChildren<FUIButton>().ToList());
                break;
            default:
                break;
        }

        // Position is set before label style. Both reset every tab before marking the chosen one.
        SetBtnPosition(r);
        SetBtnLabelColor(r);
    }
    /// <summary>
    /// 设置选中按钮位置
    /// </summary>
    /// <param name="r"></param>
    private void SetBtnPosition(Rank r)
    {
        // Every tab is reset to x = 33 with its "selected" marker hidden. The chosen tab then
        // moves to x = 0 and shows its marker, so it stands 33 units left of the rest. Each tab
        // needs a "selected" child.
        var tempBtnArry = mTab.GetComponentsInChildren<FUIButton>().ToList();
        for (int i = 0; i < tempBtnArry.Count; i++)
        {
            Vector3 temp = tempBtnArry[i].transform.localPosition;
            temp.x = 33;
            tempBtnArry[i].transform.localPosition = temp;
            tempBtnArry[i].transform.Find("selected").gameObject.SetActive(false);
        }
        Vector3 temp2;
        switch (r)
        {
            case Rank.team:
                temp2 = m_Team.transform.localPosition;
                temp2.x = 0;
                m_Team.transform.localPosition = temp2;
                m_Team.transform.Find("selected").gameObject.SetActive(true);
                break;

            case Rank.peak:
                temp2 = m_Peak.transform.localPosition;
                temp2.x = 0;
                m_Peak.transform.localPosition = temp2;
                m_Peak.transform.Find("selected").gameObject.SetActive(true);
                break;

            case Rank.arena:
                temp2 = m_Arena.transform.localPosition;
                temp2.x = 0;
                m_Arena.transform.localPosition = temp2;
                m_Arena.transform.Find("selected").gameObject.SetActive(true);
                break;
            case Rank.emigrated:
                temp2 = m_Emigrated.transform.localPosition;
                temp2.x = 0;
                m_Emigrated.transform.localPosition = temp2;
                m_Emigrated.transform.Find("selected").gameObject.SetActive(true);
                break;

            case Rank.uinion:
                temp2 = m_Union.transform.localPosition;
                temp2.x = 0;
                m_Union.transform.localPosition = temp2;
                m_Union.transform.Find("selected").gameObject.SetActive(true);

                break;
            case Rank.ArmyLevel:
                temp2 = mArmyLevelBtn.transform.localPosition;
                temp2.x = 0;
                mArmyLevelBtn.transform.localPosition = temp2;
                mArmyLevelBtn.transform.Find("selected").gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 选中按钮文字颜色
    /// </summary>
    /// <param name="r"></param>
    private void SetBtnLabelColor(Rank r)
    {
        
        // Every label first gets the normal style: size 30, a flat colour, a dark outline and no
        // gradient. The selected label then overrides these values.
        var tempBtnArry = mTab.GetComponentsInChildren<FUIButton>().ToList();
        for (int i = 0; i < tempBtnArry.Count; i++)
        {
            var lable = tempBtnArry[i].transform.Find("Label").GetComponent<FUILabel>();
            lable.fontSize = 30;
            lable.color = new Color(147f / 255f, 190f / 255f, 199f / 255f);
            lable.effectStyle = UILabel.Effect.Outline;
            lable.effectColor = new Color(15f / 255f, 61f / 255f,71f / 255f);
            lable.applyGradient = false;
        }
       
        FUILabel selectLable = null;
        switch (r)
        {
            case Rank.team:
                selectLable = m_Team.transform.Find("Label").GetComponent<FUILabel>();
                break;

            case Rank.peak:
                selectLable = m_Peak.transform.Find("Label").GetComponent<FUILabel>();
                break;

            case Rank.arena:
                selectLable = m_Arena.transform.Find("Label").GetComponent<FUILabel>();
                break;
            case Rank.emigrated:
                selectLable = m_Emigrated.transform.Find("Label").GetComponent<FUILabel>();
                break;

            case Rank.uinion:
                selectLable = m_Union.transform.Find("Label").GetComponent<FUILabel>();
                break;
            case Rank.ArmyLevel:
                 selectLable = mArmyLevelBtn.transform.Find("Label").GetComponent<FUILabel>();
                break;
            default:
                break;
        }
        selectLable.color = Color.white;
        // The selected label gets a vertical gradient from the two stored colours, size 32 and a
        // different outline colour. applyGradient is switched on last.
        selectLable.gradientTop = new Color(m_selectedLabelColorUp.x, m_selectedLabelColorUp.y, m_selectedLabelColorUp.z);
        selectLable.gradientBottom = new Color(m_selectedLabelColorDown.x, m_selectedLabelColorDown.y, m_selectedLabelColorDown.z);
        selectLable.fontSize = 32;
        selectLable.effectStyle = UILabel.Effect.Outline;
        selectLable.effectColor = new Color(95 / 255f, 9 / 255f, 0f);
        selectLable.applyGradient = true;

    }

    /// <summary>
    /// Brings tab id to the front: its sprite, label and optional tip get depths 4, 5 and 6. Every
    /// other tab gets -2, -1 and -3. All six array slots must be filled.
    /// </summary>
    private void SetButtonFront(int id)
    {
        for (int i = 0; i < mButtonSpr.Length; i++)
        {
            if (i == id)
            {
                mButtonSpr[i].depth = 4;
                // The tip sprite is optional, so it is adjusted only where a "tip" child exists.
                if (mButtonSpr[i].transform.Find("tip") != null)
                {
                    mButtonSpr[i].transform.Find("tip").GetComponent<UISprite>().depth = 6;
                }
                mButtonLabel[i].depth = 5;
            }
            else
            {
                mButtonSpr[i].depth = -2;
                if (mButtonSpr[i].transform.Find("tip") != null)
                {
                    mButtonSpr[i].transform.Find("tip").GetComponent<UISprite>().depth = -3;
                }
                mButtonLabel[i].depth = -1;
            }
        }
    }

    private void SetMyRank(Rank type)
    {
        mRankType = type;
        // A positive rank shows the "rank_MyRank" text followed by the number, so 12 gives that
        // prefix then 12. Zero or less shows the "noRank" text.
        var ret = RankModel.inst.GetUserRankByType(type);
        var rank = ret > 0 ? Lang.get("rank_MyRank") + ret : Lang.get("noRank");
        // The arena tab always leaves this label blank. An unranked union also ends up blank,
        // because the later line overwrites the "noRank" text.
        if (type == Rank.arena) m_mRak.setText("");
        else m_mRak.setText(rank);
        if (type == Rank.uinion && ret <= 0) m_mRak.setText("");
    }
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// On reconnect the current tab is reloaded through RankViewInit, which clears that tab's cache
    /// and fetches it again.
    /// </summary>
    void onReconnect(params object[] args)
    {
        RankViewInit(mRankType);
    }
     
}
