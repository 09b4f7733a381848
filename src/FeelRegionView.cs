/*
 * Hosts the region screen for one role: a scrolling grid of region items, two tabs, and a content
 * area that swaps in an evolution, stage-up or star-up sub-view for the chosen region.
 * LoadFeelRegion must run before the view is shown, since OnShow builds the grid and clicks a tab
 * using the role and region it stores. Item clicks go to ChangeFeel, which moves the selection and
 * reloads the open tab's sub-view. Global events either reload a sub-view or refresh every item in
 * place, and a periodic check lights a red dot on the tab that is not open.
 */
using UnityEngine;

public class FeelRegionView : BaseViewWidgets
{
    FUIButton fClose;
    UIScrollView fScrollView;
    UIGrid fGrid;
    FUIButton fEvoOrUpStageBtn;
    FUILabel fEvoOrUpStageBtnLabel;
    FUIButton fUpStarBtn;
    GameObject fEvoOrUpRed;
    GameObject fUpStarRed;

    Transform fViewContent;
    Transform fFeelItemTrans;

    RoleData fRole;
    FeelRegionData fCurrentFeel;
    string fCurrenTab;
    FeelItem fChooseFeelItem;
    bool fShowUpStar;

    public override void Init()
    {
        base.Init();
        fViewContent = transform.Find("Content/Content");
        fClose = this.find<FUIButton>(transform, "Content/close");
        fScrollView = this.find<UIScrollView>(transform, "Content/FeelScroll");
        fGrid = this.find<UIGrid>(transform, "Content/FeelScroll/Grid");
        fEvoOrUpStageBtn = this.find<FUIButton>(transform, "Content/tabs/EvoOrStage");
        fEvoOrUpStageBtnLabel = this.find<FUILabel>(transform, "Content/tabs/EvoOrStage/Label");
        fUpStarBtn = this.find<FUIButton>(transform, "Content/tabs/UpStar");
        fEvoOrUpRed = transform.Find("Content/tabs/EvoOrStage/Red").gameObject;
        fUpStarRed = transform.Find("Content/tabs/UpStar/Red").gameObject;
        // This is set as the close callback as well as the close button's handler, so both routes
        // dispatch the refresh event before closing.
        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        base.Start();
        fClose.OnClickCallback = OnCloseClick;
        fEvoOrUpStageBtn.OnClickCallback = OnEvoOrUpStage;
        fUpStarBtn.OnClickCallback = OnUpStar;
        // The listener methods take params object[] and ignore the arguments; each event just
        // reloads a sub-view or all items.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.FeelRegionUpStage, LoadUpStageView, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.FeelRegionEvolution, LoadEvolutionView, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.FeelRegionUpStar, LoadUpStarView, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.FeelRegionRefresh, RefreshAllFeel, false, false);
    }

    /// <summary>
    /// Starting at 30 makes the first Update run CheckRed at once; after that it runs every 30
    /// frames.
    /// </summary>
    int time = 30;
    protected override void Update()
    {
        base.Update();
        time++;
        if (time >= 30)
        {
            CheckRed();
            time = 0;
        }

    }

    void CheckRed()
    {
        bool redpoint = false;
        // The red dot goes on the other tab. While EvoOrStage is open, UpStar lights when the
        // region can burst out. While UpStar is open, EvoOrStage lights when the region can evolve
        // or stage up. Before any tab is chosen, fCurrenTab matches no case and nothing changes.
        switch (fCurrenTab)
        {
            case "EvoOrStage":
                string sid = "";
                if (fRole != null)
                    sid = fRole.baseData.Sid;
                redpoint = MicrocosmModel.inst.CheckFeelCanOutburst(fCurrentFeel, sid);
                fEvoOrUpRed.gameObject.SetActive(false);
                fUpStarRed.gameObject.SetActive(redpoint);
                break;
            case "UpStar":
                redpoint = MicrocosmModel.inst.CheckFeelCanEvo(fCurrentFeel) || MicrocosmModel.inst.ChechFeelCanUpStage(fCurrentFeel);
                fUpStarRed.gameObject.SetActive(false);
                fEvoOrUpRed.gameObject.SetActive(redpoint);
                break;

        }
    }

    void OnCloseClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.MicrocosmFeelRefresh);
        Close();
    }


    void OnEvoOrUpStage(GameObject g)
    {
        fEvoOrUpRed.gameObject.SetActive(false);
        fUpStarRed.gameObject.SetActive(false);
        // The button's GameObject name becomes the tab key, so it must match the "EvoOrStage" and
        // "UpStar" strings that CheckRed and ChangeFeel compare against.
        fCurrenTab = g.name;
        // A region at maximum evolution but not at maximum stage gets the stage-up view; every
        // other case gets evolution. OnShow and ChangeFeel use the same test.
        if (MicrocosmModel.inst.CheckFeelCanEvoMax(fCurrentFeel) && !MicrocosmModel.inst.CheckFeelUpStageMax(fCurrentFeel))
        {
            LoadUpStageView();
        }
        else
        {
            LoadEvolutionView();
        }
    }

    void OnUpStar(GameObject g)
    {
        fEvoOrUpRed.gameObject.SetActive(false);
        fUpStarRed.gameObject.SetActive(false);
        fCurrenTab = g.name;
        LoadUpStarView();
    }

    protected override void OnShow()
    {
        base.OnShow();
        LoadAllFeel();
        if (fShowUpStar)
        {
            // SendMessage calls OnClick on the button's components, so the tab opens as if it had
            // been clicked.
            fUpStarBtn.SendMessage("OnClick");
        }
        else
        {
            if (MicrocosmModel.inst.CheckFeelCanEvoMax(fCurrentFeel) && !MicrocosmModel.inst.CheckFeelUpStageMax(fCurrentFeel))
            {
                fEvoOrUpStageBtnLabel.setText(Lang.get("upStage"));
            }
            else
            {
                fEvoOrUpStageBtnLabel.setText(Lang.get("OtherResMicrocosm_tips10"));
            }
            fEvoOrUpStageBtn.SendMessage("OnClick");
        }

    }

    public void LoadFeelRegion(string sid, FeelRegionData feel, Transform itemPrefab, bool showUpStar)
    {
        fRole = BagModel.inst.GetRoleDataBySid(sid);
        fCurrentFeel = feel;
        fFeelItemTrans = itemPrefab;
        fShowUpStar = showUpStar;
    }

    void RefreshAllFeel(params object[] args)
    {
        // Items are found by the region id that FeelItem.Load gave them as a name, so this only
        // works after LoadAllFeel has created them. Stage 0 hides the badge.
        var mRoleMicDic = MicrocosmModel.inst.RoleMicDic[fRole.Sid];
        for (int i = 0; i < mRoleMicDic.FeelRegionDatas.Count; i++)
        {
            var v = mRoleMicDic.FeelRegionDatas[i];
            Transform tf = fGrid.transform.Find(v.baseData.id);
            tf.GetComponent<FeelItem>().Load(new FeelItemInfo()
            {
                stage = v.stage,
                star = v.outburstLv,
                cfg = v.baseData,
                hideStage = v.stage == 0
            });
        }
    }

    void LoadAllFeel()
    {
        var mRoleMicDic = MicrocosmModel.inst.RoleMicDic[fRole.Sid];
        if (mRoleMicDic != null)
        {
            for (int i = 0; i < mRoleMicDic.FeelRegionDatas.Count; i++)
            {
                var v = mRoleMicDic.FeelRegionDatas[i];
                // Only the region whose id matches fCurrentFeel is created in the selected state.
                LoadFeelItem(mRoleMicDic.FeelRegionDatas[i], fCurrentFeel.baseData.id.Equals(v.baseData.id));
            }
            fGrid.repositionNow = true;
        }
    }

    void LoadFeelItem(FeelRegionData feel, bool choose)
    {
        // With a prefab passed in, items are created at once. Otherwise the item prefab is loaded
        // asynchronously and cached in fFeelItemTrans for later calls.
        if (fFeelItemTrans)
        {
            FeelItem item = this.GetWidgets<FeelItem>(fFeelItemTrans, fGrid.transform);
            item.gameObject.SetActive(true);
            item.Load(fRole, feel, choose, 0.8f, ChangeFeel);
            if (choose)
                fChooseFeelItem = item;
        }
        else
        {
            Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
            {
                fFeelItemTrans = go.transform;
                FeelItem item = this.GetWidgets<FeelItem>(fFeelItemTrans, fGrid.transform);
                item.gameObject.SetActive(true);
                item.Load(fRole, feel, choose, 0.8f, ChangeFeel);
                if (choose)
                    fChooseFeelItem = item;
                // The grid is also repositioned inside the callback, because LoadAllFeel's
                // reposition can run before these items exist.
                fGrid.repositionNow = true;
            });
        }
    }

    void ChangeFeel(FeelRegionData feel, FeelItem feelItem)
    {
        // Clicking the region that is already chosen does nothing.
        if (fCurrentFeel.baseData.id.Equals(feel.baseData.id))
            return;

        fChooseFeelItem.HideSelect();
        feelItem.ShowSelect();
        fChooseFeelItem = feelItem;
        fCurrentFeel = feel;

        // Keeps the same tab open for the new region. EvoOrStage reruns the stage-up or evolution
        // choice, and any other tab shows star-up.
        if (fCurrenTab.Equals("EvoOrStage"))
        {
            if (MicrocosmModel.inst.CheckFeelCanEvoMax(fCurrentFeel) && !MicrocosmModel.inst.CheckFeelUpStageMax(fCurrentFeel))
            {
                LoadUpStageView();
            }
            else
            {
                LoadEvolutionView();
            }
        }
        else
        {
            LoadUpStarView();
        }
    }

    void LoadEvolutionView(params object[] args)
    {
        // Each sub-view load first clears the content area so only one sub-view is shown, then
        // sets the tab label to match.
        Utils.clearChild(fViewContent);
        fEvoOrUpStageBtnLabel.setText(Lang.get("OtherResMicrocosm_tips10"));
        GetWidgets<FeelRegionEvolutionView>("Microcosm/FeelRegion/FeelRegionEvolutionView", view =>
        {
            view.LoadEvo(fRole.Sid, fCurrentFeel);
        }, fViewContent, false);
    }

    void LoadUpStageView(params object[] args)
    {
        Utils.clearChild(fViewContent);
        fEvoOrUpStageBtnLabel.setText(Lang.get("upStage"));
        GetWidgets<FeelRegionUpStageView>("Microcosm/FeelRegion/FeelRegionUpStageView", view =>
        {
            view.LoadUpStage(fRole.Sid, fCurrentFeel);
        }, fViewContent, false);
    }

    void LoadUpStarView(params object[] args)
    {
        Utils.clearChild(fViewContent);
        GetWidgets<FeelRegionUpStarView>("Microcosm/FeelRegion/FeelRegionUpStarView", view =>
        {
            view.ShowUpStar(fRole.Sid, fCurrentFeel);
        }, fViewContent, false);
    }
}
