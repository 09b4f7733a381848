/*
 * Shows a scrolling list of sign-up detail rows built from GuildFightModel.inst.detailsList. Awake
 * caches the hidden row template, the exit button and the scroll view, and fills the fixed header
 * labels from Lang. Start wires the exit button, registers InitItem and UpdateItem on the scroll
 * view, and then reloads it with the list count. InitItem creates a row for an index, and
 * UpdateItem refills a reused row. Both end in DetailsMessageUpdate, which hands the entry to a
 * GFApplyDetailsItem on the row.
 */
using UnityEngine;


/// <summary>
/// 报名信息更详细的内容
/// </summary>
public class GFApplyDetailsWidgets : BaseViewWidgets
{

    private Transform mTrans;
    private Transform mItemPrefab;
    FUIButton exitBtn;
    FUIScrollView mFScrollRect;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform parent = mTrans.GetChild(0);
        mItemPrefab = parent.Find("msgPrefab");
        exitBtn = Utils.FindObj<FUIButton>(parent, "exitBtn");
        mFScrollRect = Utils.FindObj<FUIScrollView>(parent, "scrollrect/ScrollView");
        // The hint label and the header row are found by child position under the first child, so
        // reordering the prefab hierarchy changes which labels these lines reach.
        FUILabel txt = parent.GetChild(1).GetChild(0).GetComponent<FUILabel>();
        txt.text = Lang.get("GF_Apply_Details_Hint1");
        Transform titleTrans = parent.GetChild(2);
        (titleTrans.GetChild(0).GetComponent<FUILabel>()).text = Lang.get("Army_name");
        (titleTrans.GetChild(1).GetComponent<FUILabel>()).text = Lang.get("Army_level");
        (titleTrans.GetChild(2).GetComponent<FUILabel>()).text = Lang.get("GF_Apply_Details_Hint3");
        (titleTrans.GetChild(3).GetComponent<FUILabel>()).text = Lang.get("GF_Apply_Details_Hint4");
    }

    protected override void Start()
    {
        base.Start();
        exitBtn.OnClickCallback = (go)=>{
            Close();
        };
        // Both handlers are added before reLoad is given the row count, so rows built by the
        // reload can reach them.
        mFScrollRect.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFScrollRect.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        mFScrollRect.reLoad(GuildFightModel.inst.detailsList.Count);       
    } 

    private void InitItem(params object[] args)
    {
        if (args == null) return;
        // args[0] carries the row index. Indexes at or past the end are ignored; for example,
        // index 5 with 5 entries returns early.
        int dis = (int)args[0];
        if (dis >= GuildFightModel.inst.detailsList.Count) return;
        GfResultData data = GuildFightModel.inst.detailsList[dis];
        // The new row is stored in the scroll view's nodeList at the same index it was built for.
        mFScrollRect.nodeList[dis] = DetailsMessageInit(data);
    }

    private void UpdateItem(params object[] args)
    {
        if (args == null) return;
        int dis = (int)args[0];
        if (dis >= GuildFightModel.inst.detailsList.Count || dis < 0) return;

        // args[1] is the existing row object that is refilled with the entry at this index.
        GameObject target = (GameObject)args[1];           
        GfResultData data = GuildFightModel.inst.detailsList[dis];
        DetailsMessageUpdate(target, data);           
    }

    private GameObject DetailsMessageInit(GfResultData data)
    {
        GameObject resultRBT = GameObject.Instantiate(mItemPrefab.gameObject);
        resultRBT.SetActive(true);
        Transform trans = resultRBT.transform;
        // Passing false keeps the template's local position, rotation and scale under the scroll
        // view rather than its world placement.
        trans.SetParent(mFScrollRect.transform, false);
        DetailsMessageUpdate(resultRBT, data);
        return resultRBT;
    }

    private void DetailsMessageUpdate(GameObject obj, GfResultData data)
    {
        GFApplyDetailsItem btn = obj.GetComponent<GFApplyDetailsItem>();
        // The item component is added on first use, so the template does not need to carry it.
        if (btn == null) btn = obj.AddComponent<GFApplyDetailsItem>();
        btn.UpdateMessage(data);
    }
}
