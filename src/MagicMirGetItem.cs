/*
 * Shows one progress-award row: a title built from the entry's sid, a grid of the entry's rewards,
 * and either a claimed marker or a claim button. The button is visible only when
 * MagicMirrorModel.inst.maxPassLevelCount is at least the sid read as a number; for example, sid
 * "5" needs 5 passed levels. A successful claim marks the entry claimed, re-sorts and reloads the
 * parent MagicMirGetWidget, shows the reward popup and refreshes the root view's red point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicMirGetItem : BaseViewWidgets
{
    private UIGrid mGrid;
    private FUILabel mName;
    private FUIButton mGetBtn;
    private GameObject mGeted;

    private Transform mItemPre;

    private MagicMirAwardData mData;

    protected override void Awake()
    {
        base.Awake();
        Transform trans = transform;
        mName = find<FUILabel>(trans, "Label");
        mGrid = find<UIGrid>(trans, "ScrollRect/Offset");
        mGetBtn = find<FUIButton>(trans, "getBtn");
        mGeted = trans.Find("geted").gameObject;

        mItemPre = BaseView.getView<MagicMirrorView>().ViewInfo.TransfDic["item"];
    }

    protected override void Start()
    {
        base.Start();
        mGetBtn.OnClickCallback = OnClickGet;
    }

    public void UpdateItem(MagicMirAwardData data)
    {
        mData = data;

        mName.text = Lang.get("magicMirror_buTitle", mData.sid);

        if (mData.isGet)
        {
            mGeted.SetActive(true);
            mGetBtn.gameObject.SetActive(false);
        }
        else
        {
            mGeted.SetActive(false);
            mGetBtn.gameObject.SetActive(MagicMirrorModel.inst.maxPassLevelCount >= mData.sid.ToInt());
        }

        SetAwards();
    }

    private void OnClickGet(GameObject go)
    {
        GameNetBase.getNet<MagicMirrorNet>().MagicMirrorGetAward(mData.sid, (List<AwardData> list) => {
            mData.isGet = true;
            var view = (MagicMirGetWidget)ParentView;
            view.InitView();
            view.GetAward(list);
            ((MagicMirrorView)RootView).SetAwardRedPoint();
        });
    }

    private void SetAwards()
    {
        // Old reward children are cleared first because the same row object can be refilled for
        // another entry.
        Utils.clearChild(mGrid.transform);
        CommonItem item;
        GeneralCommonInfo info = new GeneralCommonInfo();
        info.C_IsClick = true;
        info.C_Scroll = true;

        for (int i = 0; i < mData.awards.Count; i++)
        {
            item = GetWidgets<CommonItem>(mItemPre, mGrid.transform);
            ItemUtils.LoadAwardItem(item, mData.awards[i], info, null);
        }

        mGrid.Reposition();
    }
}
