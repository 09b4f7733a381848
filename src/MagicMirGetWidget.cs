/*
 * Lists progress awards from MagicMirrorModel.inst.progressAwards in a scroll list of
 * MagicMirGetItem rows. InitView re-sorts the entries and reloads the list. The rows call InitView
 * and GetAward back after a claim succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MagicMirGetWidget : BaseViewWidgets
{
    private Transform mPre;
    private FUIScrollView mF;

    private List<MagicMirAwardData> mList;

    protected override void Awake()
    {
        base.Awake();
        mPre = transform.Find("Prefab/rank");
        mF = find<FUIScrollView>(transform, "ScrollRect/View");
        find<FUIButton>(transform, "exitBtn").OnClickCallback = (GameObject go) => Close();
    }

    protected override void Start()
    {
        base.Start();
        mF.AddEvent(eFUIScrollViewEvent.Init, onInitItem);
        mF.AddEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);

        mList = MagicMirrorModel.inst.progressAwards;

        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mF.RemoveEvent(eFUIScrollViewEvent.Init, onInitItem);
        mF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, onUpdateItem);
    }

    public void InitView()
    {
        // Descending Stor puts claimable (1) before locked (0) before claimed (-1), each group
        // ordered by numeric sid. For example, with 5 levels passed, sids 3 claimed, 7 and 2
        // unclaimed sort as 2, 7, 3. ToList makes mList a new list, so the model's list order is
        // unchanged.
        mList = mList.OrderByDescending(child => Stor(child)).ThenBy(child => child.sid.ToInt()).ToList();

        mF.cleanAll();
        mF.reLoad(mList.Count);
    }

    private int Stor(MagicMirAwardData data)
    {
        //-1已领取，0未领取，1可领取
        if (data.isGet)
            return -1;

        // Still locked while the passed level count is below the numeric sid.
        if (MagicMirrorModel.inst.maxPassLevelCount < data.sid.ToInt())
            return 0;

        return 1;
    }

    public void GetAward(List<AwardData> list)
    {
        // The popup is created under this widget from the award template in ViewInfo.TransfDic.
        CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["award"], transform);
        view.ShowAwards(list, null);
    }

    private void onInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mList.Count)
            return;

        MagicMirGetItem item = GetWidgets<MagicMirGetItem>(mPre, mF.transform);
        item.UpdateItem(mList[index]);
        mF.nodeList[index] = item.gameObject;
    }

    private void onUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mList.Count)
            return;

        GameObject go = (GameObject)args[1];
        MagicMirGetItem item = go.GetComponent<MagicMirGetItem>();
        item.UpdateItem(mList[index]);
    }
}
