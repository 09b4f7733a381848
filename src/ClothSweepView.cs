/*
 * Shows the rewards from one sweep of a trial difficulty. It fills a grid with one icon per award,
 * credits each award to the local bag or wallet while drawing it, and animates the icons in one
 * after another. InitView and OtherOpenView both store the award list, set the title and call
 * InitReward. OtherOpenView also sets mIsOther, relabels the confirm button and shows the target
 * equipment with how many more are needed. mIsOther decides whether CheckIsOtherPath can mark
 * items as equipped and whether the confirm button closes only this widget or the whole trial
 * view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
public class ClothSweepView : BaseViewWidgets
{
    private UILabel mlevelName;
    private FUILabel mTips;
    private FUIButton mExitBtn;
    private FUIButton mAgainBtn;
    private FUIButton mYesBtn;
    private UIGrid mGrid;
    private Transform mEquipRoot;
    private GameObject mItemPrefab;
    private Transform titleEffect;
    /// <summary>
    /// Awards to display, set by InitView or OtherOpenView before InitReward reads them; null makes
    /// InitReward do nothing.
    /// </summary>
    private List<AwardData> mGet;
    protected override void Awake()
    {
        base.Awake();
        mlevelName = Utils.FindObj<UILabel>(transform, "Content/levelName");
        mExitBtn = Utils.FindObj<FUIButton>(transform, "Content/close");
        mAgainBtn = Utils.FindObj<FUIButton>(transform, "Content/btns/again");
        mYesBtn = Utils.FindObj<FUIButton>(transform, "Content/btns/cancel");
        mGrid = Utils.FindObj<UIGrid>(transform, "Content/Scroll/Grid");
        mEquipRoot = transform.Find("Content/equipInfo/equipRoot");
        mTips = Utils.FindObj<FUILabel>(mEquipRoot,"tip1");
        // The item template comes from ClothTrialView's transform dictionary under the key Item,
        // so getView must find that view when this widget wakes.
        mItemPrefab = BaseView.getView<ClothTrialView>().ViewInfo.TransfDic["Item"].gameObject;
        titleEffect = Utils.FindObj<Transform>(transform, "Content/title");
    }
    protected override void Start()
    {
        base.Start();
        // The close button always just closes this widget, while the confirm button goes through
        // CheckClose, whose result depends on mIsOther.
        mExitBtn.OnClickCallback += (obj) => {
            OnClose();
        };
        mYesBtn.OnClickCallback += (obj) =>
        {
            CheckClose();
        };
    }
    /// <summary>
    /// True only after OtherOpenView and read by CheckIsOtherPath and CheckClose; InitView sets it
    /// back to false, so a reused widget drops the flag.
    /// </summary>
    private bool mIsOther;
    public void InitView(string tilie,List<AwardData> dat,CallBack<GameObject> againCall = null)
    {
        mIsOther = false;
        titleEffect.gameObject.SetActive(true);
        mGet = dat;
        mlevelName.text = tilie;
        InitReward();
        if (againCall != null)
        {
            // Plain assignment drops any earlier handler, and OnClose is then appended, so a click
            // runs the caller's action first and closes this widget second.
            mAgainBtn.OnClickCallback = againCall;
            mAgainBtn.OnClickCallback += (obj) =>
            {
                OnClose();
            };
            mAgainBtn.gameObject.SetActive(true);
        }
    }
    public void OtherOpenView(string title, List<AwardData> list, CallBack<GameObject> againCall)
    {
        mIsOther = true;
        // Only this path relabels the confirm button; InitView leaves the label as it is.
        mYesBtn.GetComponentInChildren<FUILabel>().text = Lang.get("Cloth_Sweep_Hint1");
        titleEffect.gameObject.SetActive(true);
        mGet = list;
        mlevelName.text = title;
        InitReward();
        if (againCall != null)
        {
            mAgainBtn.OnClickCallback = againCall;
            mAgainBtn.OnClickCallback += (obj) =>
            {
                OnClose();
            };
            mAgainBtn.gameObject.SetActive(true);
        }
        // Runs after InitReward, so the count SetTargetEquip reads from BagModel already includes
        // items added by this sweep.
        SetTargetEquip();
    }
    /// <summary>
    /// Rebuilds the grid from mGet and, in the same pass, credits each award to the client models
    /// (bag, money, roles), so each call also calls those add methods again for the same list.
    /// </summary>
    void InitReward()
    {
        if (null == mGet)
            return;
        AwardData reward;
        int max = mGet.Count;
        // The grid is emptied at once, so its children, and the later Reposition, cover only the
        // current list.
        Utils.clearChildImmediate(mGrid.transform);
        for (int i = 0; i < max; i++)
        {
            // Copied per iteration so each lambda captures its own position, which becomes the
            // stagger delay in Donghua.
            int index = i;
            reward = mGet[i];
            GameObject iconObj = NGUITools.AddChild(mGrid.gameObject, mItemPrefab);
            CommonItem item = GameUtils.AddScript<CommonItem>(iconObj);
            switch (reward.mAwardType)
            {
                case AwardType.prop:
                    {
                        ItemData itemdata = reward.mItemData;
                        // A prop award without item data is neither set up with item info nor
                        // added to the bag.
                        if (itemdata != null)
                        {
                            // The equipped marker shows if the hero model says the item can be
                            // equipped or, in the other path, if it matches the target equipment;
                            // the last argument starts Donghua for the created icon.
                            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
                            {
                                I_ItemCfg = itemdata.baseData,
                                I_Num = reward.mItemData.count,
                                C_Size = 0.9f,
                                C_IsClick = true,
                                I_Drop = ActivityModel.inst.DoubleDropCheckItem(itemdata.baseData, SDrop.PathType.ClothFight),
                                I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemdata.sid) || CheckIsOtherPath(itemdata.sid),
                            }, (temp) => { StartCoroutine(Donghua(temp, index)); });
                            // The bag is credited here, before SetTargetEquip runs, so the
                            // shortfall shown there already counts this sweep's items.
                            BagModel.inst.AddItem(itemdata.sid, itemdata.count);
                        }
                        break;
                    }
                case AwardType.rmb:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, reward.m_money, true, 1) { C_Size = 0.9f, C_IsClick = true }, (temp) => { StartCoroutine(Donghua(temp, index)); });
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, reward.m_money);
                    break;
                case AwardType.role_money:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, reward.m_gold, true, 1) { C_Size = 0.9f, C_IsClick = true }, (temp) => { StartCoroutine(Donghua(temp, index)); });
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, reward.m_gold);
                    break;
                case AwardType.hero:
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(reward.m_heroModelInfo.baseData) { R_showStar = true, R_StarNum = reward.m_heroModelInfo.star, C_Size = 0.9f, C_IsClick = true }, (temp) => { StartCoroutine(Donghua(temp, index)); });
                    BagModel.inst.AddRoleBySid(reward.m_heroModelInfo.baseData.Sid, reward.m_heroModelInfo.star);
                    break;
                // Any other award type keeps its icon object and CommonItem, but gets no set-up
                // and no credit.
                default:
                    break;
            }
        }
        // Lays out all new children once, after the loop.
        mGrid.Reposition();
    }
    /// <summary>
    /// Entrance animation for one icon: it hides the icon with a zero-alpha widget, waits 0.1 s,
    /// then scales it from 2 down to 0.9 and fades it to 1. The delay grows by 0.1 s per index, so
    /// the icon at i = 4 starts 0.4 s after the first, which gives a staggered reveal.
    /// </summary>
    IEnumerator Donghua(GameObject go, int i)
    {
        if (go == null)
            yield break;
        // A new UIWidget is added only to hold alpha 0 until the fade begins.
        go.AddComponent<UIWidget>().alpha = 0;
        yield return new WaitForSeconds(0.1f);
        TweenScale ts = TweenScale.Begin(go, 0.08f, new Vector3(0.9f, 0.9f, 0.9f));
        ts.from = new Vector3(2, 2, 2);
        ts.delay = i * 0.1f;
        TweenAlpha ta = TweenAlpha.Begin(go, 0.05f, 1);
        ta.from = 0;
        ta.delay = i * 0.1f;
    }

    /// <summary>
    /// Returns true only in the other path, and only when itemID equals the role's target equipment
    /// id or the bag's current item id; in the normal path it is always false.
    /// </summary>
    private bool CheckIsOtherPath(string itemID)
    {
        bool isCanShow = false;
        if (mIsOther)
        {
            if (HeroRoleModel.inst.MRoleEquipInfo.itemId.Equals(itemID) || BagModel.inst.CurrentItemID.Equals(itemID))
                isCanShow = true;
        }
        return isCanShow;
    }

    /// <summary>
    /// Puts the equipment the role is working toward into mEquipRoot and sets the tip. If the bag
    /// holds fewer than itemNeedNum, the tip names the item in its quality color and gives the
    /// shortfall, otherwise it shows the no-need text. For example, with 3 owned and 5 needed the
    /// tip shows 2.
    /// </summary>
    private void SetTargetEquip()
    {
        int number = 0;
        ItemData itemdata = BagModel.inst.GetItemBySid(HeroRoleModel.inst.MRoleEquipInfo.itemId);
        if (itemdata != null)
        {
            number = itemdata.count;
        }
         // When the bag has none of the item, its config is looked up directly so the icon still
         // shows with a count of 0; if there is no config either, nothing is shown.
         ItemConfig itemCfg = (null == itemdata) ? GameConfig.get<ItemConfig>(HeroRoleModel.inst.MRoleEquipInfo.itemId) : itemdata.baseData;
        if (null == itemCfg)
            return;
        CommonItem item = GetWidgets<CommonItem>(mItemPrefab.transform, mEquipRoot);
        item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
        {
            I_ItemCfg = itemCfg,
            C_Size = 0.9f
        });
        // Shrinks the new item to 70% and makes it the first child of mEquipRoot, ahead of the tip
        // label, before ByAlignCenter lays the children out left to right.
        item.transform.localScale = 0.7f * item.transform.localScale;
        item.transform.SetAsFirstSibling();
        if (number < HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum)
        {
            mTips.text = Lang.get("tips_sweep_need_num", GameUtils.GetItemStageColor(itemCfg.quality) + itemCfg.name + "[-]", (HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum - number).ToString());
        }
        else {
            mTips.text = Lang.get("tips_sweep_no_need_num",itemCfg.name);
        }
        mTips.gameObject.SetActive(true);
        ByAlignCenter(mEquipRoot,false);
    }
    /// <summary>
    /// Lays the children of parentTran out in a horizontal row centred on the parent's origin,
    /// using each child's UIWidget width, so every child needs a UIWidget. With widths 100 and 60
    /// the total is 160, so the first centre goes to -80 + 50 = -30 and the second to -80 + 100 +
    /// 30 = 50.
    /// </summary>
    void ByAlignCenter(Transform parentTran,bool mandatoryCenterDisplay = false)
    {
        int index = 0;
        float bWidth = 0;
        UIWidget[] widgetArray = new UIWidget[parentTran.childCount];
        for (int i = 0; i < parentTran.childCount; i++)
        {
            widgetArray[i] = parentTran.GetChild(i).GetComponent<UIWidget>();
        }

        // With mandatoryCenterDisplay the parent itself is also moved to x = 0; SetTargetEquip
        // passes false, so there the parent keeps its position.
        if (mandatoryCenterDisplay)
        {
            Vector3 parentThanPos = parentTran.localPosition;
            if (parentThanPos.x != 0)
            {
                parentThanPos.x = 0;
                parentTran.localPosition = parentThanPos;
            }
        }

        while (index < widgetArray.Length)
        {
            bWidth += widgetArray[index].width;
            index++;
        }
        for (int i = 0; i < widgetArray.Length; i++)
        {
            Vector3 pos = widgetArray[i].transform.localPosition;
            pos.x = -bWidth / 2 + GetBeforeWidth(widgetArray, i);
            widgetArray[i].transform.localPosition = pos;
        }
    }
    /// <summary>
    /// Returns the distance from the row's left edge to the centre of arr[index]: the full widths
    /// of all earlier entries plus half its own. The loop stops at index, so later entries are
    /// never read.
    /// </summary>
    float GetBeforeWidth(UIWidget[] arr,int index)
    {
        float num = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                num += arr[i].width / 2;
                break;
            }
            else if (i < index)
            {
                num += arr[i].width;
                continue;
            }
            else {
                break;
            }
        }
        return num;
    }

    /// <summary>
    /// In the other path the confirm button closes the whole trial view, first setting its view
    /// type to Window before CloseAndDispatchFullView; otherwise it closes only this widget.
    /// </summary>
    private void CheckClose()
    {
        if (mIsOther)
        {
            BaseView.getView<ClothTrialView>().ViewInfo.ViewType = eViewType.Window;
            BaseView.getView<ClothTrialView>().CloseAndDispatchFullView();
        }
        else
        {
            OnClose();
        }
    }
}
