/*
 * Difficulty-selection panel for the current trial chapter. Start reads the chapter config, builds
 * one row per DifficulyOpen entry from a hidden template, and sets up each row's enter button
 * (InitItem) and sweep button (QuickOver). Entering stores the difficulty in ClothTrialModel and
 * hands over to ClothTrialView.ChooseRole. Sweeping calls the scene net, lowers the remaining
 * count, refreshes every row's sweep button and opens a ClothSweepView with the result. Both
 * entering and sweeping fall back to the buy-count panel when no trial count remains.
 */
using UnityEngine;
using static Def;
public class ClothTrialDiffcultChoose : BaseViewWidgets
{
    private ClothTrialConfig config;
    private ClothTrialView parentView;
    private Transform closeBtn;
    private UIScrollView DiffcultLevelRoot;
    private UIGrid diffcultParent;
    private Transform diffcultItem;
    private UILabel chapterNameLabel, chapterDesLabel;

    /// <summary>
    /// Highest difficulty unlocked in this chapter, read in Start from m_chapterDiffcultyRecordDic;
    /// InitItem makes a row clickable only if its number is at or below this value.
    /// </summary>
    public int diffcultOpen = 0;
    private Transform sweepPrefab;

    public override void Init()
    {
        base.Init();
        closeBtn = transform.Find("Bg/CloseBtn");
        DiffcultLevelRoot = transform.Find("Bg/DiffcultLevelRoot").GetComponent<UIScrollView>();
        diffcultParent = transform.Find("Bg/DiffcultLevelRoot/Grid").GetComponent<UIGrid>();
        diffcultItem = transform.Find("Bg/DiffcultItem");
        chapterNameLabel = transform.Find("Bg/Title").GetComponent<UILabel>();
        chapterDesLabel = transform.Find("Bg/Description/Label").GetComponent<UILabel>();
        // The sweep result widget template comes from the parent view's transform dictionary under
        // ClothSweep.
        sweepPrefab = ParentView.ViewInfo.TransfDic["ClothSweep"];
        parentView = ParentView.GetComponent<ClothTrialView>();
    }

    protected override void Awake()
    {
        base.Awake();
        // CloseCallBack and the close button both lead to OnCleseClick, so both close the panel
        // the same way.
        CloseCallBack = OnCleseClick;
    }

    protected override void Start()
    {
        base.Start();
        ClothTrialModel.s_instance.showDiffcultPanel = false;
        closeBtn.GetComponent<FUIButton>().OnClickCallback = OnCleseClick;
        config = GameConfig.get<ClothTrialConfig>(ClothTrialModel.s_instance.m_currentChapterID);
        if (config == null)
        {
            Log.error("当前试炼章节ID错误： " + ClothTrialModel.s_instance.m_currentChapterID);
        }
        else
        {
            // The dictionary indexer throws KeyNotFoundException if the chapter has no record, so
            // the model needs an entry for the current chapter before this panel starts.
            diffcultOpen = ClothTrialModel.s_instance.m_chapterDiffcultyRecordDic[ClothTrialModel.s_instance.m_currentChapterID];
            chapterNameLabel.text = config.Name;
            chapterDesLabel.text = config.Description;


            Utils.clearChild(diffcultParent.transform);

            // Rows are numbered from 1 and named with that number, and ChooseRole parses go.name
            // back into the difficulty, so the name matters. In each DifficulyOpen entry, field
            // [0] goes to GetDiffPass as the difficulty and field [1] is the player level limit.
            for (int i = 1; i <= config.DifficulyOpen.Length; i++)
            {
                string[] diffData = config.DifficulyOpen[i - 1]; 
                GameObject item = NGUITools.AddChild(diffcultParent.gameObject, diffcultItem.gameObject);
                item.SetActive(true);
                item.name = i.ToString();
                bool currtenPass = ClothTrialModel.s_instance.GetDiffPass(config.SID,diffData[0].ToInt(), diffData[1].ToInt());
                InitItem(item, i, Utils.StrToInt(diffData[1]),currtenPass);
                // The VIP need is taken per row, but the level need is DiffNeedLevel[0] for every
                // row.
                QuickOver(item, config.SID, currtenPass, config.DiffNeedVip[i-1], config.DiffNeedLevel[0], diffData);
            }
            // repositionNow puts off the layout to the grid's next update, when all rows exist.
            diffcultParent.repositionNow = true;
            GuideDoSomething();
        }
    }



    /// <summary>
    /// If the top history entry has a handler, the whole root view is closed and dispatched;
    /// otherwise only this panel closes. Check uses the same test to choose how the sweep result
    /// opens.
    /// </summary>
    private void OnCleseClick(UnityEngine.GameObject arg0)
    {
        if (History.Count > 0 && History.Peek().Handler != null)
        {
            RootView.CloseAndDispatchFullView();
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// The disable-scroll listener is registered before the guide is told this view has loaded, so
    /// a guide step started by that call can already reach DisableScrollView; OnDestroy removes the
    /// listener.
    /// </summary>
    private void GuideDoSomething()
    {
        GlobalEvent.add(eEventName.GuideForDisableClothTrialDiffChooseScrollView, DisableScrollView);
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.TrialDiffChooseView);
    }

    private void DisableScrollView(params object[] args)
    {
        DiffcultLevelRoot.enabled = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.GuideForDisableClothTrialDiffChooseScrollView, DisableScrollView);
    }

    /// <summary>
    /// Fills one row: the difficulty label, the reward icon from PassReward[open-1] with tooltips
    /// on press, the stage sprites and the double-drop marker. The row is enabled only when open
    /// &lt;= diffcultOpen and lvlimit &lt;= the player's level. For example, with diffcultOpen 3
    /// and player level 30, row 4 stays locked, and a row with limit 35 stays locked with its level
    /// label shown.
    /// </summary>
    private void InitItem(GameObject tran, int open, int lvlimit, bool isOpen)
    {
        ItemConfig itemBaseInfo = GameConfig.get<ItemConfig>(config.PassReward[open - 1]);
        tran.transform.Find("DiffcultLabel").GetComponent<UILabel>().text = Lang.get("tips_difficulty") + open.ToString();
        tran.transform.Find("rewardItem").GetComponent<FUITexture>().load(itemBaseInfo.icon);
        FUILabel lvlimitLabel = tran.transform.Find("Lvlimit").GetComponent<FUILabel>();
        lvlimitLabel.text = Lang.get("tips_openByPlayerLV", lvlimit.ToString());
        tran.transform.Find("rewardItem").GetComponent<FUIButton>().onPressCallBack = (go, State) =>
        {
            if (State)
            {
                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, go, itemBaseInfo.id);
            }
            else
            {
                ToolTipsManager.Instance.HideItemTips();
            }
        };
        ItemSpriteInfo itemInfo = GameUtils.GetItemStage(itemBaseInfo.id);
        tran.transform.Find("rewardItem/stage").GetComponent<UISprite>().spriteName = itemInfo.stage;
        tran.transform.Find("rewardItem/stagebg").GetComponent<UISprite>().spriteName = itemInfo.bg;
        tran.transform.Find("rewardItem/drop").gameObject.SetActive(ActivityModel.inst.DoubleDropCheckItem(itemBaseInfo, SDrop.PathType.ClothFight));
        UISprite tex = find<UISprite>(tran.transform, "OpenTexture");
        Transform checkImg = tran.transform.Find("Open");

        if (open <= diffcultOpen && lvlimit <= UserInfoModel.inst.Lv)
        {
            tran.GetComponent<FUIButton>().enabled = true;
            tran.GetComponent<FUIButton>().OnClickCallback = this.ChooseRole;
            tran.GetComponent<FUITexture>().color = new Color(1, 1, 1);
            lvlimitLabel.gameObject.SetActive(false);
            tex.gameObject.SetActive(false);
            // The check mark appears only on enabled rows that GetDiffPass reported as passed.
            checkImg.gameObject.SetActive(isOpen);
        }
        else
        {
            tran.GetComponent<FUIButton>().enabled = false;
            tran.GetComponent<FUIButton>().OnClickCallback = null;
            // Locked rows are tinted black and lose their click handler; the level label shows
            // only when the player's level is below the row's limit.
            tran.GetComponent<FUITexture>().color = new Color(0, 0, 0);
            lvlimitLabel.gameObject.SetActive(lvlimit > UserInfoModel.inst.Lv);
            tex.gameObject.SetActive(true);
            checkImg.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// With trials left, it parses the row name into m_currentDifficultLevel and reads that row's
    /// level limit before switching to role choice (a row named 2 reads DifficulyOpen[1][1]). With
    /// none left, it asks for the buy-count panel.
    /// </summary>
    private void ChooseRole(GameObject go)
    {
        if(ClothTrialModel.s_instance.m_remainTrialCount > 0)
        {
            ClothTrialModel.s_instance.m_currentDifficultLevel = Utils.StrToInt(go.name);
            ClothTrialModel.s_instance.m_userLevelLimit = Utils.StrToInt(config.DifficulyOpen[ClothTrialModel.s_instance.m_currentDifficultLevel - 1][1]);
            parentView.ChooseRole();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelShow);
        }
        
    }

    /// <summary>
    /// Reruns QuickOver for every row that carries ClothTrialData and recomputes Open, so changes
    /// since Start to the pass records, the VIP level or the remaining count show up.
    /// </summary>
    private void RefreshQO()
    {
        Transform child;
        for (int i = 0, max = diffcultParent.transform.childCount; i < max; i++)
        {
            child = diffcultParent.transform.GetChild(i);
            if (child != null)
            {
                ClothTrialData td = child.GetComponent<ClothTrialData>();
                if (td != null)
                    QuickOver(child.gameObject, td.chapterId, td.Open(), td.needVip, td.needLevel,td.diffData);
            }
        }

   }
    public void RefreshSweepBtn()
    {
        RefreshQO();
    }
    /// <summary>
    /// Sets up a row's sweep area, which is hidden unless the row counts as passed. When it is
    /// shown, a VIP or level gate disables the button and makes it show a tip. With no trials left
    /// the button is disabled and opens the buy panel; otherwise it is enabled and sweeps.
    /// </summary>
    private void QuickOver(GameObject obj, string chapterId,bool open,int needVip, int needLevel,string[] diffData)
    {
        // diff is one above diffData[0], so "2" gives 3; the same value is stored in
        // ClothTrialData.diff and sent with the sweep request.
        int diff = diffData[0].ToInt() + 1;
        Transform quickOver = obj.transform.Find("QuickOver");
        // The component is added only once per row, so the values from the first call stay fixed
        // and RefreshQO passes them back in later.
        if (obj.GetComponent<ClothTrialData>() == null)
        {
            ClothTrialData ctd = obj.gameObject.AddComponent<ClothTrialData>();
            ctd.diffData = diffData;
            ctd.chapterId = chapterId;
            ctd.diff = diff;
            ctd.limitLv = diffData[1].ToInt();
            ctd.needVip = needVip;
            ctd.needLevel = needLevel;
        }

        quickOver.gameObject.SetActive(open);
        if (open)
        {
            FUIButton quickButton = quickOver.Find("quickBtn").GetComponent<FUIButton>();
            FUILabel hintButton = quickOver.Find("hint").GetComponent<FUILabel>();
             // userLv is true when there is no level route (needLevel 0) or the player is below
             // needLevel, and the gate applies only if the VIP level is also too low. With needVip
             // 5, needLevel 40, vip 3 and level 45, the button stays usable.
             bool userLv = needLevel == 0 || needLevel > UserInfoModel.inst.Lv;
                if (needVip > UserInfoModel.inst.vip && userLv)
            {
                 hintButton.gameObject.SetActive(true);
                if (needLevel == 0)
                {
                    hintButton.text = Lang.get("need_openVipLvClothTrialDC", needVip.ToString());
                }
                else
                {
                    hintButton.text = Lang.get("need_openUserLvClothTrialDC", needVip.ToString(),needLevel.ToString());
                }
                quickButton.SetBttonDisableState(UIButtonColor.State.Disabled,false);
                    quickButton.OnClickCallback = (o) =>
                    {
                        if (needLevel == 0)
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_needVipLv", needVip.ToString()), Vector3.zero);
                        else
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("need_openUserLvClothTrialDC", needVip.ToString(), needLevel.ToString()), Vector3.zero);
                    };
            }
            else if (ClothTrialModel.s_instance.m_remainTrialCount <= 0)
            {
                quickButton.SetBttonDisableState(UIButtonColor.State.Disabled,false);
                quickButton.OnClickCallback = (o) =>
                {
                    GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelShow);
                };
            }
            else
            {
                quickButton.SetBttonDisableState(UIButtonColor.State.Normal,false);
                quickButton.OnClickCallback = (o) =>
                {
                    Sweep(chapterId, diff, open);
                };
            }
        }
        
    }

    /// <summary>
    /// Asks the server for one sweep of the chapter at diff. On the reply it lowers the local
    /// remaining count, refreshes the title and all sweep buttons, and, if awards came back, opens
    /// a ClothSweepView whose again button calls Sweep with the same arguments, so repeated sweeps
    /// chain through the result view.
    /// </summary>
    private void Sweep(string chapterId,int diff,bool open)
    {
        if (ClothTrialModel.s_instance.m_remainTrialCount <= 0)
        {
            GlobalEvent.dispatch(eEventName.ClothTrialBuyCountTipPanelShow);
        }
        else
        {
            if (!open)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_221"), Vector3.zero);
                return;
            }
            GameNetBase.getNet<SceneNet>().ClothSweep(chapterId.ToInt(), diff, 1, (data) =>
            {
                ClothTrialModel.s_instance.m_remainTrialCount--;
                BaseView.getView<ClothTrialView>().OnRefreshTittle();
                RefreshQO();
                if (data != null)
                {
                    ClothSweepView view = GetWidgets<ClothSweepView>(sweepPrefab, transform.parent);
                    // The history test that makes OnCleseClick close the root view here picks
                    // OtherOpenView.
                    if (Check())
                    {
                        view.OtherOpenView(config.Name, data, (obj) =>
                        {
                            Sweep(chapterId, diff, open);
                        });
                    }
                    else
                    {
                        view.InitView(config.Name, data, (obj) =>
                        {
                            Sweep(chapterId, diff, open);
                        });
                    }
                }
            });
        }        
    }

    /// <summary>
    /// True when the view history is not empty and its top entry has a handler.
    /// </summary>
    public bool Check()
    {
        if (History.Count > 0 && History.Peek().Handler != null)
        {
            return true;
        }
        return false;
    }
}
