/*
 * Shows the sifting battle records in a recycling scroll view. Start wires the close button and
 * the scroll's init and update events, then InitData hands the model's record list to the scroll
 * by count. The scroll requests rows by index, and InitRecordItem either clones the hidden
 * template or refills a reused row. Closing clears the model's point refresh flag and dispatches
 * HonourWarPointRefresh so the sifting screen redraws the score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HonourWarSiftingRecordView : BaseViewWidgets {
    private Transform mContent;

    private FUILabel mTittle;
    private FUIScrollView mScroll;
    private GameObject mItem;
    private FUIButton mCloseBtn;
    private Transform mCommonHead;

    private List<HWSiftingRecordData> mData = new List<HWSiftingRecordData>();
    private HonourWarModel mModel;
    protected override void Awake() {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollPanel/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mModel = HonourWarModel.inst;
    }

    protected override void Start() {
        base.Start();
        mCloseBtn.OnClickCallback = (go) => {
            Close();
        };
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mCommonHead = RootView.ViewInfo.DicGet("CommonUserHead");
        InitData();
    }

    private void InitData() {
        mTittle.setText(Lang.get("ArenaUIView_tips24"));
        // Holds a reference to the model's list rather than a copy.
        mData = mModel.SiftingRecordList;
        mScroll.reLoad(mData.Count);
    }
    
    /// <summary>
    /// Called for a new row. The created row is stored in the scroll's nodeList at that index.
    /// </summary>
    private void OnInitItem(params object[] args) {
        int index = (int)args[0];
        if (index >= mData.Count) {
            Log.error("item错误");
            return;
        }
        HWSiftingRecordData rec = mData[index];
        GameObject item = InitRecordItem(rec);
        mScroll.nodeList[index] = item;
    }

    /// <summary>
    /// Reuse path: args[1] is an existing row, refilled in place with the record at args[0].
    /// </summary>
    private void OnUpdateItem(params object[] args) {
        int index = (int)args[0];
        if (index >= mData.Count) {
            Log.error("item错误");
            return;
        }
        HWSiftingRecordData rec = mData[index];
        GameObject obj = (GameObject)args[1];
        InitRecordItem(rec, obj);
    }
    
    private GameObject InitRecordItem(HWSiftingRecordData data, GameObject obj = null) {
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);
        Transform tsf = obj.transform;
        UISprite resultete = tsf.Find("result").GetComponent<UISprite>();
        if (data.isWin) {
            resultete.spriteName = "win_flag";
        } else {
            resultete.spriteName = "fail_flag";
        }
        // Positive points are green with a plus, negative points red with their own minus, and
        // zero green with no sign. For example, 15 shows +15 and -8 shows -8.
        if (data.point > 0) {
            tsf.Find("pointBg/point").GetComponent<FUILabel>().setText("[098509]+" + data.point + "[-]");
        } else if (data.point < 0) {
            tsf.Find("pointBg/point").GetComponent<FUILabel>().setText("[F12C2C]" + data.point + "[-]");
        } else tsf.Find("pointBg/point").GetComponent<FUILabel>().setText("[098509]" + data.point + "[-]");
         
        tsf.Find("pointBg/tip").GetComponent<FUILabel>().setText(Lang.get("TimeLimitLotteryView_tips5"));
        tsf.Find("name").GetComponent<FUILabel>().setText(data.name);
        tsf.Find("server").GetComponent<FUILabel>().setText(data.server);
        UISprite typeSprite = tsf.Find("type").GetComponent<UISprite>();
        if (data.isAttack) typeSprite.spriteName = "attack"; else typeSprite.spriteName = "guard";
        Transform userRoot = tsf.Find("userRoot");
        CommonUserHead head = null;
        // A reused row already has a head under userRoot and keeps it. Only a new row creates one
        // from the CommonUserHead prefab.
        if (userRoot.childCount != 0) head = userRoot.GetChild(0).GetComponent<CommonUserHead>();
        else
            head = GetWidgets<CommonUserHead>(mCommonHead, userRoot);
        UserInfo tempUserInfo = new UserInfo(data.lv) {C_icon = data.icon};
        head.ShowUserHead(tempUserInfo);
        tsf.Find("time").GetComponent<FUILabel>().setText(GameUtils.OnTimeFormat(data.time.ToString()));
        return obj;
    }

    public override void Close() {
        base.Close();
        // Clears the flag before dispatching, so listeners see it reset.
        mModel.IsSiftingPointRefresh = false;
        GlobalEvent.dispatch(eEventName.HonourWarPointRefresh);
    }
}
