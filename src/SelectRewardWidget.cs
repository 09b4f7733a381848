/*
 * Popup for claiming a reward bundle, with a row of fixed rewards that are always given and a row
 * from which the player picks up to canSelectNum rewards. InitView stores the lists, the limit and
 * the callbacks, then builds both rows, positions them and sets the confirm button.
 * SelectRewardItem tiles report their toggles back through selectItemNum and ChangeSelectBtnState,
 * and they mark their AwardData. Confirming sends the picked indices to the server; on reply, it
 * shows the returned awards and closes. Back runs the optional back callback and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class SelectRewardWidget : BaseViewWidgets
{
    UISprite mSeBuSpr;
    FUIButton mBackBtn;
    FUIButton mSelectBtn;
    FUILabel mSelectBtnLab;
    FUILabel mFixTitle;

    FUILabel mSelectTitleLab;

    UIGrid mFixGrid;
    UIGrid mSelectGrid;
    UIScrollView mFixScrollView;

    UIPanel mSelectPanel;
    UIScrollView mSelectScrollView;

    Transform mTransform;

    Transform mFixRoot;
    Transform mSelectRoot;

    Transform mCommonItemPrefab;
    GameObject mSelectPrefab;

    List<AwardData> mFixGiveList;
    List<AwardData> mSelectGiveList;

    int mActivityID = 0;
    int mItemID = 0;
    /// <summary>
    /// canSelectNum is the pick limit. selectItemNum counts the tiles currently selected and is
    /// changed by SelectRewardItem.
    /// </summary>
    public int canSelectNum = 0;
    public int selectItemNum = 0;

    CallBack mYesCallBack;
    CallBack mNotCallBack;


    /// <summary>
    /// Child paths are fixed strings under Conrtent. The common item prefab comes from the root
    /// view's TransfDic under "Item", so InstanceItem depends on Init having run.
    /// </summary>
    public override void Init()
    {
        base.Init();

        mTransform = transform;

        mFixRoot = mTransform.Find("Conrtent/FixRewardRoot");
        mSelectRoot = mTransform.Find("Conrtent/ChooseRewardRoot");

        mBackBtn = Utils.FindObj<FUIButton>(mTransform, "Conrtent/BackBtn");
        mSelectBtn = Utils.FindObj<FUIButton>(mTransform, "Conrtent/SelectBtn");
        mSeBuSpr = mSelectBtn.GetComponent<UISprite>();
        // The button's label is its first child; ChangeSelectBtnState uses it to change text,
        // color and spacing.
        mSelectBtnLab = mSelectBtn.transform.GetChild(0).GetComponent<FUILabel>();

        mFixTitle = Utils.FindObj<FUILabel>(mFixRoot, "TitleLab");

        mFixGrid = Utils.FindObj<UIGrid>(mFixRoot, "ScrollView/Grid");
        mFixScrollView = Utils.FindObj<UIScrollView>(mFixRoot, "ScrollView");

        mSelectPanel = Utils.FindObj<UIPanel>(mSelectRoot, "ScrollView");
        mSelectScrollView = mSelectPanel.GetComponent<UIScrollView>();
        mSelectGrid = Utils.FindObj<UIGrid>(mSelectRoot, "ScrollView/Grid");
        mSelectPrefab = mSelectRoot.Find("SelectPrefab").gameObject;
        mSelectTitleLab = Utils.FindObj<FUILabel>(mSelectRoot, "TitleLab");

        mCommonItemPrefab = RootView.ViewInfo.TransfDic["Item"];

    }

    protected override void Start()
    {
        base.Start();
        mBackBtn.OnClickCallback = BackOnClickEvent;
        mSelectBtn.OnClickCallback = SelectOnClickEvent;
    }

    /// <summary>
    /// The steps run in order: titles, fixed row, selectable row, layout, then the button state.
    /// The button state comes last because it reads selectItemNum after the tiles are created.
    /// </summary>
    public void InitView(int activityId, int sid, int selectCount, List<AwardData> fix, List<AwardData> select, CallBack getCall= null, CallBack backCall=null)
    {
        mItemID = sid;
        mActivityID = activityId;

        mFixGiveList = fix;
        mSelectGiveList = select;

        canSelectNum = selectCount;
        mYesCallBack = getCall;
        mNotCallBack = backCall;


        FixRewardTitleShow();
        SelectRewardTitleShow();
        FixRewardShow();
        SelectRewardShow();
        ChangeLayout();
        ChangeSelectBtnState();
    }

    void FixRewardTitleShow()
    {
        mFixTitle.text = Lang.get("select_act_hint2");
    }

    void SelectRewardTitleShow()
    {
        mSelectTitleLab.text = Lang.get("select_act_hint3", canSelectNum.ToString());
    }

    /// <summary>
    /// Adds up the width of each character at the label's font size. The characters are first
    /// requested into the font texture so that GetCharacterInfo can find them. A null label or an
    /// empty string gives 0.
    /// </summary>
    float GetTargetWidth(UILabel lab, string showStr)
    {
        float strWidth = 0f;
        if (lab != null && !string.IsNullOrEmpty(showStr))
        {
            CharacterInfo ch;
            var font = lab.trueTypeFont;
            font.RequestCharactersInTexture(showStr, lab.fontSize, lab.fontStyle);
            for (var i = 0; i < showStr.Length; i++)
            {
                font.GetCharacterInfo(showStr[i], out ch, lab.fontSize);
                strWidth += ch.width;
            }
        }
        return strWidth;
    }

    void FixRewardShow()
    {
        // Clearing first lets InitView be called again without duplicating tiles.
        Utils.clearChild(mFixGrid.transform);

        if(mFixGiveList != null && mFixGiveList.Count > 0)
        {
            for(int i =0; i< mFixGiveList.Count; ++i)
            {
                InstanceItem(mFixGiveList[i], mFixGrid.transform);
            }
            mFixGrid.Reposition();

            // Fewer than four rewards are centered in the scroll view. Four or more start from the
            // left edge so they can be scrolled.
            if (mFixGiveList.Count < 4) mFixScrollView.contentPivot = UIWidget.Pivot.Center;
            else mFixScrollView.contentPivot = UIWidget.Pivot.Left;

            mFixScrollView.ResetPosition();
        }
    }

    void SelectRewardShow()
    {
        Utils.clearChild(mSelectGrid.transform);

        // The clip region is reset to 800 by 240 on every call and is widened to 830 only when
        // tiles exist.
        Vector4 itemPos = mSelectPanel.baseClipRegion;
        itemPos.z = 800f;
        itemPos.w = 240f;
        mSelectPanel.baseClipRegion = itemPos;

        if (mSelectGiveList != null && mSelectGiveList.Count > 0)
        {
            GameObject go;
            SelectRewardItem item;
            for (int i = 0; i < mSelectGiveList.Count; ++i)
            {
                // Each tile is cloned from the hidden SelectPrefab, activated and given a new
                // SelectRewardItem, which starts unselected.
                go = NGUITools.AddChild(mSelectGrid.gameObject, mSelectPrefab);
                go.SetActive(true);
                item = go.AddComponent<SelectRewardItem>();
                item.InitReward(mSelectGiveList[i], this);

            }
            mSelectGrid.Reposition();

            if (mSelectGiveList.Count < 4) mSelectScrollView.contentPivot = UIWidget.Pivot.Center;
            else mSelectScrollView.contentPivot = UIWidget.Pivot.Left;

            // ResetPosition runs after the pivot is set, so the new alignment applies to the
            // freshly positioned grid.
            mSelectScrollView.ResetPosition();

            itemPos.z = 830f;
            mSelectPanel.baseClipRegion = itemPos;
        }
    }

    void ChangeLayout()
    {
        // Without fixed rewards, their root is hidden and the selectable root moves up 80 units
        // into the freed space. An empty selectable list keeps its current position.
        if (mFixGiveList != null && mFixGiveList.Count > 0)
        {
            mFixRoot.localPosition = Vector3.zero;
            mFixRoot.gameObject.SetActive(true);
        }
        else
        {
            mFixRoot.gameObject.SetActive(false);
        }


        if (mSelectGiveList != null && mSelectGiveList.Count > 0)
        {
            if (mFixGiveList != null && mFixGiveList.Count > 0)
                mSelectRoot.localPosition = Vector3.zero;
            else
                mSelectRoot.localPosition = new Vector3(0, 80, 0);
        }

    }

    /// <summary>
    /// The back callback runs before Close, so it fires while the widget is still open.
    /// </summary>
    void BackOnClickEvent(GameObject go)
    {
        if (mNotCallBack != null)
            mNotCallBack();
        Close();
    }

    /// <summary>
    /// The request is skipped only when both lists are null; empty lists still send one.
    /// </summary>
    void SelectOnClickEvent(GameObject go)
    {
        if (mSelectGiveList == null && mFixGiveList == null)
            return;

        // The claim list starts with every fixed reward, then adds each marked selectable one.
        List<AwardData> allGetList = new List<AwardData>();

        AwardData dat;
        StringBuilder sb = new StringBuilder();
        if (mFixGiveList != null)
            allGetList.AddRange(mFixGiveList);

        if (mSelectGiveList != null)
        {
            // Indices are 1-based and comma separated. Picking the first and third tiles gives
            // "1,3" once the trailing comma is removed.
            for (int i = 0; i < mSelectGiveList.Count; ++i)
            {
                dat = mSelectGiveList[i];
                if (dat.Marked)
                {
                    allGetList.Add(dat);
                    sb.Append(string.Format("{0},", i + 1));
                }
            }
        }

        if (sb.Length > 0)
            sb.Remove(sb.Length - 1, 1);

        // The reply callback runs the optional confirm callback, then opens CommonGetAwardView
        // from the parent view's prefab beside this widget. It fills that view from the reply
        // array and then closes this widget.
        GameNetBase.getNet<ActivityNet>().GetSelectReward(mActivityID, mItemID, sb.ToString(), (array) => {
            if (mYesCallBack != null)
                mYesCallBack();

            CommonGetAwardView winview = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], base.transform.parent);

            winview.ShowAwards(GetAwardList(array));
            Close();
        });
    }


    /// <summary>
    /// Each element of the reply is cast to ErlArray and turned into one AwardData, keeping the
    /// server's order.
    /// </summary>
    List<AwardData> GetAwardList(ErlArray arr)
    {
        List<AwardData> list = new List<AwardData>();

        for (int i = 0; i < arr.Value.Length; ++i)
        {
            list.Add(new AwardData(arr.Value[i] as ErlArray));
        }

        return list;
    }

    /// <summary>
    /// A CommonItem is created under parent for every award. Resource types pass their amount,
    /// items and stones pass base data and count, and heroes and cards also pass a star count. For
    /// types not listed, the item is created but not initialized.
    /// </summary>
    public void InstanceItem(AwardData award, Transform parent)
    {
        Def.GoodsResType kind = Def.GoodsResType.None;
        CommonItem common = GetWidgets<CommonItem>(mCommonItemPrefab, parent);

        switch (award.mAwardType)
        {
            case AwardType.role_exp:
                kind = Def.GoodsResType.exp;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.mRoleInfo.exp) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.role_money:
                kind = Def.GoodsResType.money;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_gold) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.rmb:
                kind = Def.GoodsResType.rmb;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_money) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.guard_money:
                kind = Def.GoodsResType.coinAthena;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_guard_money) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.arena_money:
                kind = Def.GoodsResType.coinArena;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_arena_money) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.arena_some_money:
                kind = Def.GoodsResType.CoinArenaMore;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_arenaMore_money) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.army_money:
                kind = Def.GoodsResType.coinSociaty;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_armyMoney) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.nebula:
                kind = Def.GoodsResType.starSoul;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.mRoleInfo.starSoul) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.securities:
                kind = Def.GoodsResType.Ticket;
                common.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(kind, award.m_ticket) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.prop:
                common.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.stone:
                common.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count, "", false) { C_IsClick = true, C_Scroll = true });
                break;
            case AwardType.hero:
                common.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = award.m_heroModelInfo.star });
                break;
            case AwardType.force_card:
                common.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(award.mCardData.DB) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = award.mCardData.Star, R_CardData = award.mCardData });
                break;
            case AwardType.role_vipexp:
                kind = Def.GoodsResType.vipExp;
                common.InitCommonItem(CommonItemType.VIPEXP, new CommonResourceInfo(kind, award.m_vipExp) { C_IsClick = true, C_Scroll = true });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With canSelectNum 2, zero or one pick leaves the button disabled, with red hint text. Two
    /// picks enable it, with white confirm text and wider letter spacing. The disabled branch does
    /// nothing when the sprite is already black.
    /// </summary>
    public void ChangeSelectBtnState()
    {
        if (selectItemNum < canSelectNum)
        {
            if(mSeBuSpr.color != Color.black)
            {
                mSelectBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);

                mSelectBtnLab.color = Color.red;
                mSelectBtnLab.spacingX = 0;
                mSelectBtnLab.text = Lang.get("select_act_hint1");
            }
        }
        else
        {
            mSelectBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mSelectBtnLab.color = Color.white;
            mSelectBtnLab.spacingX = 17;
            mSelectBtnLab.text = Lang.get("statue_sure");

        }
    }



}
