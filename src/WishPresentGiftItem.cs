/*
 * Displays one row of the present list: a user's wish, the wished item, and a button to present
 * it. WishPresentGiftView calls InitWishPresentItem with a wish slot and item id, which copies the
 * matching PresentGiftData from WishTreeModel.PresentDataDic and fills the user head, names and
 * wish value. Pressing the present button opens a WishConfirmView in present mode under the parent
 * view, then refills the row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WishPresentGiftItem : BaseViewWidgets
{
    [ViewComponentBindAttribute(AbsolutePath = "PresentBtn")]
    public FUIButton UI_Present;

    [ViewComponentBindAttribute(AbsolutePath = "WishValue")]
    public FUILabel UI_WishValue;

    [ViewComponentBindAttribute(AbsolutePath = "OwnWishDesc")]
    public FUILabel UI_OwnWishDesc;

    [ViewComponentBindAttribute(AbsolutePath = "PresentItem/CommonItemRoot")]
    public Transform UI_CommonRoot;

    [ViewComponentBindAttribute(AbsolutePath = "RoleRoot")]
    public Transform UI_RoleRoot;
    [ViewComponentBindAttribute(AbsolutePath = "RoleRoot/GroupName")]
    public FUILabel roleGroupName;

    [ViewComponentBindAttribute(AbsolutePath = "RoleRoot/Name")]
    public FUILabel roleName;
            
    /// <summary>
    /// Created on the first fill and reused on later refills.
    /// </summary>
    private CommonUserHead m_UserHead;
    private string itemID;
    private eWishItemType type;
    /// <summary>
    /// Last entry found in PresentDataDic; a later lookup that misses keeps the previous entry.
    /// </summary>
    private PresentGiftData presentData;
    private WishPresentGiftView root;

    public override void Init()
    {
        base.Init();
        UI_Present.OnClickCallback = OnClickPresentBtn;

    }

    /// <summary>
    /// widgets显示赋值  传入给对象中需用到的itemid
    /// </summary>
    /// <param name="type"></param>
    /// <param name="itemID"></param>
    /// <param name="presentView"></param>
    public void InitWishPresentItem(eWishItemType type, string itemID, WishPresentGiftView presentView)
    {
        // An empty id returns before type, itemID or root are stored.
        if (string.IsNullOrEmpty(itemID))
            return;
        this.type = type;
        this.itemID = itemID;
        UpdateItemData(itemID);
        this.root = presentView;
        CommonItem item = null;
        // Reuses the item already under UI_CommonRoot when the row is refilled, so repeated fills
        // don't stack items.
        if (UI_CommonRoot.childCount <= 0)
        {
            item = root.GetWidgets<CommonItem>(root.ViewInfo.TransfDic["CommonItem"], UI_CommonRoot, null);
        }
        else
        {
            item = UI_CommonRoot.GetChild(0).GetComponent<CommonItem>();
        }
        if(presentData != null)
            ItemUtils.LoadAwardItem(item, presentData.awardData, new GeneralCommonInfo { C_IsClick = true, C_Scroll = true }, (itemObj, info) => {  });
        var go = item.gameObject;
        go.gameObject.SetActive(true);
    }

    private void UpdateItemData(string itemID)
    {
        if (string.IsNullOrEmpty(itemID))
            return;
        WishTreeModel model = WishTreeModel.inst;
        if (model == null)
            return;
        PresentGiftData foundData = null;
        if (model.PresentDataDic.TryGetValue(itemID, out foundData))
        {
            presentData = foundData;
        }
        UI_OwnWishDesc.text = Lang.get("WishTree_active_want_present_sameUID");
        // The current user's own wish shows a note in place of the present button.
        if(presentData.userData.Uid.Equals(UserInfoModel.inst.Uid))
        {
            UI_OwnWishDesc.gameObject.SetActive(true);
            UI_Present.gameObject.SetActive(false);
        }
        else
        {
            UI_OwnWishDesc.gameObject.SetActive(false);
            UI_Present.gameObject.SetActive(true);
        }
        if (m_UserHead == null)
        {
            m_UserHead = GetWidgets<CommonUserHead>(ViewInfo.TransfDic["CommonUserHead"], UI_RoleRoot.transform);
        }

        m_UserHead.ShowUserHead(new UserInfo(presentData.userData.Lv)
        {
            C_icon = GameUtils.GetUserIcon(presentData.userData.Style),
            C_showExp = false,
        }, null, null);
        string teamName = presentData.userData.ArmyName;
        // An ArmyName of exactly "[]" is replaced by a localized text before formatting.
        if (teamName.Equals("[]"))
        {
            teamName = Lang.get("noLockedFuncation");
        }
        roleName.text = presentData.userData.Nickname;
        roleGroupName.text = Lang.get("chat_team_two", teamName);

        UI_WishValue.text = Lang.get("WishTree_Tips20", presentData.wishValue);
    }

    private void OnClickPresentBtn(GameObject gameObj)
    {

        if (presentData.awardData == null)
            return;
        
        // Wraps the single award in a list because ShowConfirmView takes a list.
        List<AwardData> presentAwardData = new List<AwardData>();
        presentAwardData.Add(presentData.awardData);
        WishConfirmView viewWidgets = root.GetWidgets<WishConfirmView>(root.ViewInfo.TransfDic["ConfirmView"], root.transform);
        viewWidgets.ShowConfirmView(presentAwardData, eConfirmViewType.PrersentConfirm, root, type, itemID);
        // Refills this row right after opening the popup, before any server reply, from whatever
        // PresentDataDic holds now.
        UpdateItemData(itemID);
    }
}
