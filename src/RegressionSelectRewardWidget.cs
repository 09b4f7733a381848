/*
 * Shows a popup with a row of fixed rewards and a row of rewards the player picks from, then
 * claims them over the network. InitView stores the lists, the required pick count and the
 * callbacks, rebuilds both grids, places the two roots and sets the confirm button. Each pick item
 * built in SelectRewardShow reports back through AddToSelectAward or CloseToSelectAward, which
 * keep mSelectDatas capped at the required count and refresh the button. Confirming joins the
 * marked choices into a comma list and sends it; the reply opens an award view and closes this
 * widget. Init must run before InitView, because it resolves every child reference.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class RegressionSelectRewardWidget : BaseViewWidgets
{
    private UISprite mSeBuSpr;
    private FUIButton mBackBtn;
    private FUIButton mSelectBtn;
    private FUILabel mSelectBtnLab;

    private FUILabel mFixTitle;
    private FUILabel mSelectTitleLab;

    private UIGrid mFixGrid;
    private UIGrid mSelectGrid;
    private UIScrollView mFixScrollView;
    private UIPanel mSelectPanel;
    private UIScrollView mSelectScrollView;

    private Transform mTransform;
    private Transform mFixRoot;
    private Transform mSelectRoot;

    private Transform mCommonItemPrefab;
    private GameObject mSelectPrefab;

    private string mActType = "";
    private int mItemID = 0;    //同登录活动ID，怀旧服中的登录奖励部分不需要传递这个参数

    /// <summary>
    /// Number of picks the player must make; it is also the cap on mSelectDatas enforced in
    /// AddToSelectAward.
    /// </summary>
    public int mTargetSelectNumber = 0;

    //固定的奖励
    private List<AwardData> mFixGiveList;
    //可选择的奖励
    private List<AwardData> mAllSelectItemList;
    //已选择的奖励
    private List<RegressionSelectRewardItem> mSelectDatas = new List<RegressionSelectRewardItem>();


    /// <summary>
    /// Optional callbacks: the first runs after a successful claim, the second when the back button
    /// is pressed.
    /// </summary>
    private CallBack mYesCallBack;
    private CallBack mNotCallBack;

    public override void Init()
    {
        base.Init();
        mTransform = transform;
        mFixRoot = mTransform.Find("Conrtent/FixRewardRoot");
        mSelectRoot = mTransform.Find("Conrtent/ChooseRewardRoot");

        mBackBtn = Utils.FindObj<FUIButton>(mTransform, "Conrtent/BackBtn");
        mSelectBtn = Utils.FindObj<FUIButton>(mTransform, "Conrtent/SelectBtn");
        mSeBuSpr = mSelectBtn.GetComponent<UISprite>();
        mSelectBtnLab = mSelectBtn.transform.GetChild(0).GetComponent<FUILabel>();

        mFixTitle = Utils.FindObj<FUILabel>(mFixRoot, "TitleLab");
        mFixGrid = Utils.FindObj<UIGrid>(mFixRoot, "ScrollView/Grid");
        mFixScrollView = Utils.FindObj<UIScrollView>(mFixRoot, "ScrollView");

        mSelectPanel = Utils.FindObj<UIPanel>(mSelectRoot, "ScrollView");
        mSelectScrollView = mSelectPanel.GetComponent<UIScrollView>();
        mSelectGrid = Utils.FindObj<UIGrid>(mSelectRoot, "ScrollView/Grid");
        mSelectPrefab = mSelectRoot.Find("SelectPrefab").gameObject;
        mSelectTitleLab = Utils.FindObj<FUILabel>(mSelectRoot, "TitleLab");

        // Prefab for each fixed reward, looked up under the "Item" key of the root view's
        // transform dictionary and used by InstanceItem.
        mCommonItemPrefab = RootView.ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        // Click handlers are bound in Start rather than Init, so they are not attached until Unity
        // calls Start.
        mBackBtn.OnClickCallback = BackOnClickEvent;
        mSelectBtn.OnClickCallback = SelectOnClickEvent;
    }

    public void InitView(string actType, int sid, int selectCount, List<AwardData> fix, List<AwardData> select, CallBack getCall = null, CallBack backCall = null)
    {
        mItemID = sid;
        mActType = actType;
        mFixGiveList = fix;
        mAllSelectItemList = select;
        mTargetSelectNumber = selectCount;
        mYesCallBack = getCall;
        mNotCallBack = backCall;
        // Earlier picks are dropped so a reused widget starts with none selected, and
        // ChangeSelectBtnState below then shows the unmet state.
        mSelectDatas.Clear();

        FixRewardTitleShow();
        SelectRewardTitleShow();

        FixRewardShow();
        SelectRewardShow();
        // Layout runs after both grids are built because it only toggles and moves the roots based
        // on the same list counts.
        ChangeLayout();
        ChangeSelectBtnState();
    }

    private void FixRewardTitleShow()
    {
        mFixTitle.text = Lang.get("select_act_hint2");
    }

    private void SelectRewardTitleShow()
    {
        mSelectTitleLab.text = Lang.get("select_act_hint3", mTargetSelectNumber.ToString());
    }

    /// <summary>
    /// Sums each character's glyph width at the label's font size and style. The characters are
    /// requested into the font texture first so GetCharacterInfo can find them. Returns 0 for a
    /// null label or an empty string.
    /// </summary>
    private float GetTargetWidth(UILabel lab, string showStr)
    {
        float mStrWidth = 0;
        if (lab != null && !string.IsNullOrEmpty(showStr))
        {
            UnityEngine.Font font = lab.trueTypeFont;
            font.RequestCharactersInTexture(showStr, lab.fontSize, lab.fontStyle);

            CharacterInfo mCharInfo;

            for (int i = 0; i < showStr.Length; ++i)
            {
                font.GetCharacterInfo(showStr[i], out mCharInfo, lab.fontSize);
                mStrWidth += mCharInfo.width;
            }
        }
        return mStrWidth;
    }

    private void FixRewardShow()
    {
        Utils.clearChild(mFixGrid.transform);
        if (mFixGiveList != null && mFixGiveList.Count > 0)
        {
            for (int i = 0; i < mFixGiveList.Count; ++i)
            {
                InstanceItem(mFixGiveList[i], mFixGrid.transform);
            }
            mFixGrid.Reposition();

            // Three or fewer items are centred in the view; four or more are left-aligned so
            // scrolling starts from the first item.
            if (mFixGiveList.Count < 4) mFixScrollView.contentPivot = UIWidget.Pivot.Center;
            else mFixScrollView.contentPivot = UIWidget.Pivot.Left;

            // ResetPosition comes after Reposition and the pivot change so the scroll view lays
            // out the new content with the new pivot.
            mFixScrollView.ResetPosition();
        }
    }

    //被选择的奖励和固定奖励直接做区分
    private void SelectRewardShow()
    {
        Utils.clearChild(mSelectGrid.transform);
        GameObject tempSelectObj;
        RegressionSelectRewardItem tempScriptItem;

        UIPanel panel = mSelectPanel;
        // The clip region is reset to 800 by 240 (z and w are width and height) on every rebuild.
        // When there are no choices it stays at that size.
        Vector4 v4 = panel.baseClipRegion;
        v4.z = 800;
        v4.w = 240;
        panel.baseClipRegion = v4;

        if (mAllSelectItemList != null && mAllSelectItemList.Count > 0)
        {
            for (int i = 0; i < mAllSelectItemList.Count; ++i)
            {
                tempSelectObj = NGUITools.AddChild(mSelectGrid.gameObject, mSelectPrefab);
                tempSelectObj.SetActive(true);
                // The behaviour is added at runtime to a clone of the prefab. Passing this widget
                // lets the item call AddToSelectAward and CloseToSelectAward.
                tempScriptItem = tempSelectObj.AddComponent<RegressionSelectRewardItem>();
                tempScriptItem.InitReward(mAllSelectItemList[i], this);
            }
            mSelectGrid.Reposition();

            if (mAllSelectItemList.Count < 4) mSelectScrollView.contentPivot = UIWidget.Pivot.Center;
            else mSelectScrollView.contentPivot = UIWidget.Pivot.Left;

            mSelectScrollView.ResetPosition();

            // With at least one choice the clip width grows to 830; the height stays 240.
            v4.z = 830;
            panel.baseClipRegion = v4;
        }
    }

    //这个只是为了修改固定领取和可选领取的位置
    private void ChangeLayout()
    {
        if (mFixGiveList != null && mFixGiveList.Count > 0)
        {
            mFixRoot.localPosition = Vector3.zero;
            mFixRoot.gameObject.SetActive(true);
        }

        else
        {
            mFixRoot.gameObject.SetActive(false);
        }
        if (mAllSelectItemList != null && mAllSelectItemList.Count > 0)
        {
            // With no fixed rewards, the choice root moves up 80 units into the freed space. With
            // no choices, its position is left as it was.
            if (mFixGiveList != null && mFixGiveList.Count > 0) mSelectRoot.localPosition = Vector3.zero;
            else mSelectRoot.localPosition = new Vector3(0, 80, 0);
        }
    }

    private void BackOnClickEvent(GameObject go)
    {
        // The back callback runs before Close, while the widget is still open.
        if (mNotCallBack != null) mNotCallBack();
        Close();
    }

    private void SelectOnClickEvent(GameObject go)
    {
        // Returns only when both lists are null; an empty list still sends a claim.
        if (mAllSelectItemList == null && mFixGiveList == null) return;
        AwardData tempData;
        StringBuilder sbBuilder = new StringBuilder();
        if (mAllSelectItemList != null)
        {
            for (int i = 0; i < mAllSelectItemList.Count; ++i)
            {
                tempData = mAllSelectItemList[i];
                // Each marked choice adds its ChooseId followed by a comma. For example, marked
                // ids 3 and 7 give "3,7,", and the trim below turns this into "3,7". With nothing
                // marked the string stays empty.
                if (tempData.Marked) { sbBuilder.Append(string.Format("{0},", tempData.ChooseId)); }
            }
        }
        if (sbBuilder.Length > 0) sbBuilder.Remove(sbBuilder.Length - 1, 1);
        
        // "day_gift" claims through LoginAwardGet, keyed only by mItemID. Every other type goes
        // through RegressionActGetNoNumber with the type string. Both replies are handled the same
        // way.
        if (mActType == "day_gift")
        {
            GameNetBase.getNet<RegressionNet>().LoginAwardGet(mItemID.ToString(), delegate(ErlArray array)
            {
                if (mYesCallBack != null) mYesCallBack();
                // The award view is built from the parent view's "GetAwardView" entry, under this
                // widget's parent, so it is not removed with it by Close.
                CommonGetAwardView tempView = this.GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform.parent, null);
                tempView.ShowAwards(GetAwardList(array), null);
                Close();
            }, sbBuilder.ToString());
        }
        else
        {
            GameNetBase.getNet<RegressionNet>().RegressionActGetNoNumber(mActType, mItemID.ToString(), sbBuilder.ToString(), delegate(ErlArray array)
            {
                if (mYesCallBack != null) mYesCallBack();
                CommonGetAwardView tempView = this.GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform.parent, null);
                tempView.ShowAwards(GetAwardList(array), null);
                Close();
            });
        }


        
    } 

    /// <summary>
    /// Each element of the reply array is itself an ErlArray, and each one is parsed into one
    /// AwardData in order.
    /// </summary>
    private List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> getList = new List<AwardData>();
        for (int i = 0; i < arr.Value.Length; ++i)
        {
            getList.Add(new AwardData(arr.Value[i] as ErlArray));
        }
        return getList;
    }

    public void InstanceItem(AwardData award, Transform parent)
    {
        Def.GoodsResType currencyType = Def.GoodsResType.None;

        CommonItem tempItem = this.GetWidgets<CommonItem>(mCommonItemPrefab, parent, null);
        // Items can be clicked and scrolled; the click callback passed here does nothing.
        ItemUtils.LoadAwardItem(tempItem, award, new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, delegate(GameObject go, CommonInfo info) { });
    }

    public void AddToSelectAward(RegressionSelectRewardItem item)
    {
        // When the list is full, the oldest pick is deselected and removed. For example, with a
        // target of 2 and picks A and B, picking C deselects A and leaves B and C.
        if (mSelectDatas.Count >= mTargetSelectNumber)
        {
            mSelectDatas[0].CloseSelectState();
            mSelectDatas.RemoveAt(0);
        }

        mSelectDatas.Add(item);
        ChangeSelectBtnState();
    }

    public void CloseToSelectAward(RegressionSelectRewardItem item)
    {
        for (int i = 0; i < mSelectDatas.Count; ++i)
        {
            // Removes the first matching entry only. If the item is not found, the list is
            // unchanged but the button is still refreshed.
            if (mSelectDatas[i].Equals(item))
            {
                mSelectDatas.RemoveAt(i);
                break;
            }
        }
        ChangeSelectBtnState();
    }

    public void ChangeSelectBtnState()
    {
        if (mSelectDatas.Count < mTargetSelectNumber)
        {
            // The disabled styling is applied only while the button sprite's colour is not black.
            if (mSeBuSpr.color != Color.black)
            {
                mSelectBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);   //设置按钮为disable状态
                mSelectBtnLab.color = Color.red;
                mSelectBtnLab.spacingX = 0;
                mSelectBtnLab.text = Lang.get("select_act_hint1");
            }
        }
        else
        {
            // Once the target is met, the button is enabled with a white, wider-spaced confirm
            // label.
            mSelectBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mSelectBtnLab.color = Color.white;
            mSelectBtnLab.spacingX = 17;
            mSelectBtnLab.text = Lang.get("statue_sure");
        }
    }

}
