/*
 * Floating award notice. UpdateView sets the hint text and places the background at the start
 * point. Each award is applied to the local player models and its item added to the table. The
 * background then moves to the end point over 2 s. After that the optional callback runs and the
 * widget closes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class YarnTipsAwardWidget : BaseViewWidgets
{
    private UITable mTable;
    private FUILabel mHintLab;
    private Transform mItemPre;
    private Transform mBgTrans;

    private Vector3 mEndVec;

    private CallBack mToEndCall;

    private List<AwardData> mList;

    protected override void Awake()
    {
        base.Awake();
        mBgTrans = transform.Find("bg");
        mHintLab = find<FUILabel>(mBgTrans, "Label");
        mTable = find<UITable>(mBgTrans, "ScrollRect/Table");
        mItemPre = ViewInfo.TransfDic["item"];
    }

    public void UpdateView(string str, List<AwardData> list, CallBack toEnd = null)
    {
        // Defaults to rising from the origin to 150 units up.
        UpdateView(str, list, Vector3.zero, new Vector3(0, 150, 0), toEnd);
    }

    public void UpdateView(string str, List<AwardData> list, Vector3 beginVec, Vector3 endVec, CallBack toEnd = null)
    {
        mList = list;
        mEndVec = endVec;
        mToEndCall = toEnd;
        mHintLab.text = str;
        mBgTrans.localPosition = beginVec;
        SetAwardMessage();
        AddToiTween();
    }

    private void SetAwardMessage()
    {
        if (mList != null)
        {
            for (int i = 0; i < mList.Count; i++)
            {
                // Applies the award to local state as it is displayed, so each call to UpdateView
                // credits its list again.
                ToAward(mList[i]);
                CommonItem _item = GetWidgets<CommonItem>(mItemPre, mTable.transform);
                // Items are drawn at 65% scale to fit the notice.
                _item.transform.localScale = Vector3.one * 0.65f;
                ItemUtils.LoadAwardItem(_item, mList[i], new GeneralCommonInfo
                {
                    C_IsClick = true,
                    C_Scroll = true,
                });
            }
            mTable.Reposition();
            mTable.GetComponentInParent<UIScrollView>().ResetPosition();
        }
    }

    private void ToAward(AwardData data)
    {
        // Currency types go to the user model, props and stones to the bag, and dice to the yarn
        // model. Any other type is displayed but changes no state.
        switch (data.mAwardType)
        {
            case AwardType.role_exp:
            case AwardType.role_money:
            case AwardType.rmb:
            case AwardType.arena_money:
            case AwardType.guard_money:
            case AwardType.nebula:
            case AwardType.add_pve:
            case AwardType.arena_some_money:
            case AwardType.honor_medal:
            case AwardType.army_money:
            case AwardType.single_cross_money:
            {
                UserInfoModel.inst.AddMoneyByType(data.mGoodsType, data.mCount);
                break;
            }
            case AwardType.prop:
            case AwardType.stone:
            {
                BagModel.inst.AddItem(data.mItemData.sid, (int)data.mCount);
                break;
            }
            case AwardType.yarn_dice:
            {
                MissYarnModel.inst.diceCount += (int)data.mCount;
                break;
            }
        }
    }

    private void AddToiTween()
    {
        float _time = 2f;
        iTween _tw = mBgTrans.GetComponent<iTween>();
        // Removes a running tween on the background, so the new MoveTo does not compete with an
        // earlier one.
        if (_tw != null) Destroy(_tw);
        iTween.MoveTo(mBgTrans.gameObject, mEndVec, _time);
        SetTimeout.add(_time, () =>
        {
            // Unity's destroyed-object check: if the widget was closed during the 2 s, the
            // callback and Close are skipped.
            if (this)
            {
                if (mToEndCall != null) mToEndCall();
                Close();
            }
        });
    }
}
