/*
 * Reward panel with three tabs: damage milestones, boss kill rewards, and a final reward. The
 * first two tabs share one recycling scroll list, whose Init and UpdateItem events call InitItem.
 * InitItem builds or refreshes a HurtDataItem or a BossItem, depending on mType. The final tab
 * shows a separate table instead. Start copies hurt data and bosses from HadesInvasionModel into
 * sorted lists. After a claim, a row calls LoadRed to rebuild one list and reload the scroll. The
 * red dots on the first two tabs follow the model's checks. Closing the panel asks the parent
 * HadesInvasionView to refresh its red dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HadesInvasionAwardView : BaseViewWidgets
{
    public const string PREFAB_PATH = "HadesInvasionView/HadesInvasionAwardView";
    private Transform mTran;

    /// <summary>
    /// Tab that fills the scroll list: 1 for hurt rows, 2 for boss rows, 3 for the final tab, which
    /// creates no scroll rows. It starts at 1 to match the hurt tab that Start loads.
    /// </summary>
    private int mType = 1;
    private Transform mFinalInfo;
    private FUILabel mTitle;
    private FUILabel mHurtDes;
    private FUIButton mBtnClose;
    private FUILabel mLabLack;
    private UIScrollView mUiScroll;
    private FUIScrollView mFuiScroll;
    private UIToggle mHurt;
    private UIToggle mBoss;
    private UIToggle mFinal;
    private FUILabel mFinalMsg;
    private UITable mFinalItems;
    private GameObject mHurtRed;
    private GameObject mBossRed;

    private Transform mHurtItemPre;
    private Transform mBossItemPre;
    private Transform mPropPre;
    /// <summary>
    /// Hurt milestones in display order: claimable first, then those neither claimable nor claimed,
    /// then those already claimed.
    /// </summary>
    private List<HadesHurtData> mHrutList;
    /// <summary>
    /// Every boss from all stages, sorted by KillAwardState in ascending order.
    /// </summary>
    private List<HadesBossInfo> mBossList;

    public override void Init()
    {
        base.Init();
        mTran = transform;
        mFinalInfo = mTran.Find("Content/FinalInfo");
        mTitle = find<FUILabel>(mTran, "Content/title/lab");
        mBtnClose = find<FUIButton>(mTran, "Content/Close");
        mHurtDes = find<FUILabel>(mTran, "Content/Desc");
        mUiScroll = find<UIScrollView>(mTran, "Content/Items/Scroll");
        mFuiScroll = mUiScroll.GetComponent<FUIScrollView>();
        mFinalMsg = find<FUILabel>(mFinalInfo, "FinalMsg");
        mFinalItems = find<UITable>(mFinalInfo, "Scroll/Table");
        mHurt = find<UIToggle>(mTran, "Content/Tabs/Hurt");
        mBoss = find<UIToggle>(mTran, "Content/Tabs/Boss");
        mFinal = find<UIToggle>(mTran, "Content/Tabs/Final");
        mHurtRed = mHurt.transform.Find("Red").gameObject;
        mBossRed = mBoss.transform.Find("Red").gameObject;
        mHurtItemPre = ViewInfo.TransfDic["Hurt"];
        mBossItemPre = ViewInfo.TransfDic["Boss"];
        mPropPre = ViewInfo.TransfDic["Item"];
        // These handlers are added here and removed again in OnDestroy.
        mFuiScroll.AddEvent(eFUIScrollViewEvent.Init, OnDynamicInitItem);
        mFuiScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnDynamicUpdateItem);
        mFuiScroll.AddEvent(eFUIScrollViewEvent.InitComplete, OnDynamicComplete);
    }

    private void OnDynamicInitItem(params object[] args)
    {
        int index = (int)args[0];
        // Creates a new row and stores it in the scroll view's nodeList at that index.
        mFuiScroll.nodeList[index] = InitItem(index);
    }

    private void OnDynamicUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        // Reloads an existing row object with the data at the given index.
        InitItem(index, go);
    }

    private void OnDynamicComplete(params object[] args)
    {
        mUiScroll.ResetPosition();
    }

    /// <summary>
    /// Without an object, a row is created from the prefab for the current tab; otherwise the row's
    /// existing component is reloaded. When mType is 3, nothing is created and the passed object,
    /// or null, is returned.
    /// </summary>
    private GameObject InitItem(int index, GameObject obj = null)
    {
        GameObject go = obj;
        if (go == null)
        {
            if (mType == 1)
            {
                var item = GetWidgets<HurtDataItem>(mHurtItemPre, mFuiScroll.transform);
                go = item.gameObject;
                item.LoadItem(mHrutList[index]);
            }
            else if (mType == 2)
            {
                var item = GetWidgets<BossItem>(mBossItemPre, mFuiScroll.transform);
                go = item.gameObject;
                item.LoadItem(mBossList[index]);
            }
        }
        else
        {
            if (mType == 1)
            {
                var item = go.GetComponent<HurtDataItem>();
                item.LoadItem(mHrutList[index]);
            }
            else if (mType == 2)
            {
                var item = go.GetComponent<BossItem>();
                item.LoadItem(mBossList[index]);
            }
        }
        return go;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFuiScroll.RemoveEvent(eFUIScrollViewEvent.Init, OnDynamicInitItem);
        mFuiScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnDynamicUpdateItem);
        mFuiScroll.RemoveEvent(eFUIScrollViewEvent.InitComplete, OnDynamicComplete);
    }

    protected override void Start()
    {
        base.Start();
        mBtnClose.OnClickCallback = (g =>
        {
            Close();
            var t = ParentView as HadesInvasionView;
            t.LoadRed();
        });
        mHrutList = new List<HadesHurtData>();
        List<HadesHurtData> mIsGetList = new List<HadesHurtData>();
        List<HadesHurtData> mYetHrutList = new List<HadesHurtData>();
        // Example: entries A (claimed), B (claimable) and C (neither) end up in the order B, C, A.
        for (int i = 0; i < HadesInvasionModel.Inst.HurtDatas.Count; i++)
        {
            var d = HadesInvasionModel.Inst.HurtDatas[i];
            if (d.IsGetAward) mYetHrutList.Add(d);
            else if (d.CanGetAward) mHrutList.Add(d);
            else mIsGetList.Add(d);
        }
        mHrutList.AddRange(mIsGetList);
        mHrutList.AddRange(mYetHrutList);
        mBossList = new List<HadesBossInfo>();
        foreach (HadesBossStage stage in HadesInvasionModel.Inst.BossDic.Values)
        {
            foreach (HadesBossInfo boss in stage.boosInfos.Values)
            {
                mBossList.Add(boss);
            }
        }
        // Subtracting the states puts lower KillAwardState values first. List.Sort is not stable,
        // so bosses with equal states may change places between sorts.
        mBossList.Sort((HadesBossInfo x, HadesBossInfo y) =>
        {
            return (x.KillAwardState - y.KillAwardState);
        });
        // All three toggles share OnTabChange, which uses UIToggle.current to tell them apart.
        EventDelegate.Add(mHurt.onChange, OnTabChange);
        EventDelegate.Add(mBoss.onChange, OnTabChange);
        EventDelegate.Add(mFinal.onChange, OnTabChange);
        // The title starts as the hurt tab's label text, matching the hurt list loaded next.
        mTitle.setText(mHurt.GetComponent<FUILabel>().text);
        LoadHurtData();
        // With isInit true, only the red dots are set; the lists built above are used as they are.
        LoadRed(true, false);
    }

    /// <summary>
    /// Rebuilds one list from the model with the same ordering as Start. Passing true rebuilds the
    /// hurt list, and false rebuilds the boss list.
    /// </summary>
    public void OrderList(bool isHurtData)
    {
        if (isHurtData)
        {
            mHrutList.Clear();
            List<HadesHurtData> mIsGetList = new List<HadesHurtData>();
            List<HadesHurtData> mYetHrutList = new List<HadesHurtData>();
            for (int i = 0; i < HadesInvasionModel.Inst.HurtDatas.Count; i++)
            {
                var d = HadesInvasionModel.Inst.HurtDatas[i];
                if (d.IsGetAward) mYetHrutList.Add(d);
                else if (d.CanGetAward) mHrutList.Add(d);
                else mIsGetList.Add(d);
            }
            mHrutList.AddRange(mIsGetList);
            mHrutList.AddRange(mYetHrutList);
        }
        else
        {
            mBossList.Clear();
            foreach (HadesBossStage stage in HadesInvasionModel.Inst.BossDic.Values)
            {
                foreach (HadesBossInfo boss in stage.boosInfos.Values)
                {
                    mBossList.Add(boss);
                }
            }
            mBossList.Sort((HadesBossInfo x, HadesBossInfo y) =>
            {
                return (x.KillAwardState - y.KillAwardState);
            });
        }
    }

    public void LoadRed(bool isInit, bool isHurtData)
    {
        if (!isInit)
        {
            OrderList(isHurtData);
            mFuiScroll.cleanAll();
            // Reloads the scroll with the size of the rebuilt list, so the flag must match the tab
            // on screen. BossItem passes false and HurtDataItem passes true.
            mFuiScroll.reLoad(isHurtData ? mHrutList.Count : mBossList.Count);
        }
        // The red dots on the hurt and boss tabs are updated from the model's checks on every
        // call.
        mHurtRed.SetActive(HadesInvasionModel.Inst.CheckHurtAwardGet());
        mBossRed.SetActive(HadesInvasionModel.Inst.CheckBossAwardGet());
    }

    private void OnTabChange()
    {
        UIToggle toggle = UIToggle.current;
        FUILabel lab = toggle.transform.GetComponent<FUILabel>();
        // Only the toggle that turned on reloads content; a toggle turning off does nothing.
        if (toggle.value)
        {
            mFuiScroll.cleanAll();
            mTitle.setText(lab.text);
            // The cases match the toggles' GameObject names, so renaming a tab node stops its
            // content from loading.
            switch (toggle.name)
            {
                case "Hurt":
                    LoadHurtData();
                    break;
                case "Boss":
                    LoadBossData();
                    break;
                case "Final":
                    LoadFinalData();
                    break;
            }
        }
    }

    private void LoadHurtData()
    {
        mType = 1;
        // Row height differs by tab (140 for hurt rows, 174 for boss rows) and must be set before
        // reLoad lays out the rows.
        mFuiScroll.nodeHeight = 140;
        mFinalInfo.gameObject.SetActive(false);
        // Shows the model's total damage, formatted by UnitChange with 7 as its second argument.
        mHurtDes.setText(Lang.get("ArmyBoss_PeriodDamage1", Utils.UnitChange(HadesInvasionModel.Inst.TotalHurt, 7)));

        mFuiScroll.reLoad(mHrutList.Count);
    }

    private void LoadBossData()
    {
        mType = 2;
        mFuiScroll.nodeHeight = 174;
        mHurtDes.setText("");
        mFinalInfo.gameObject.SetActive(false);
        mFuiScroll.reLoad(mBossList.Count);
    }

    private void LoadFinalData()
    {
        mType = 3;
        mFinalInfo.gameObject.SetActive(true);
        mHurtDes.setText("");
        mFinalMsg.setText(HadesInvasionModel.Inst.FinalAward.txt1);
        // Final award icons are created on the first visit only; later visits find children in the
        // table and keep them.
        if (mFinalItems.GetChildList().Count > 0)
            return;
        for (int i = 0; i < HadesInvasionModel.Inst.FinalAward.awards.Length; i++)
        {
            var item = GetWidgets<CommonItem>(mPropPre, mFinalItems.transform);
            ItemUtils.LoadAwardItem(item, HadesInvasionModel.Inst.FinalAward.awards[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
            }, (go, info) =>
            {
                mFinalItems.repositionNow = true;
            });
        }
        mFinalItems.repositionNow = true;
    }
}
