/*
 * Panel listing yearly-gift count awards, the rewards for reaching a count of gifts sent or
 * received. Start takes the list from YearGiftModel.GetAwardsToShow, registers the scroll
 * callbacks and loads one row per entry. Each row shows the award items, progress against the
 * required count, and a claimed mark, a claim button or neither. Claiming requests the award from
 * YearGiftNet. On reply the config id is recorded in the model, the granted items are shown, the
 * list is fetched again and the scroll view is reloaded. OnDestroy unregisters the callbacks and
 * dispatches YearGiftRefreshAwardRed.
 */
using UnityEngine;
using System.Collections.Generic;

public class YearGiftaward : BaseViewWidgets
{
    FUIButton closeBtn;
    FUILabel title;
    GameObject item;
    FUIScrollView mFUIScroll;
    Transform root;
    YearGiftModel m_YearGiftModel;
    protected override void Awake()
    {
        base.Awake();
        Transform content = transform.Find("Content").transform;
        closeBtn = content.Find("closeBtn").GetComponent<FUIButton>();
        title = content.Find("tittleBg/title").GetComponent<FUILabel>();
        item = content.Find("itemRoot/item").gameObject;
        mFUIScroll = content.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        // Template for the award item widgets placed in each row's grid.
        root = ViewInfo.TransfDic["CommonItem"];
        m_YearGiftModel = YearGiftModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.OnClickCallback = (g) =>
        {
            Close();
        };
        AwardSort();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, itemShow);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(m_data.Count);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.Init, itemShow);
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
        GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);
    }

    /// <summary>
    /// Rows shown by the scroll view; AwardSort replaces the list after each claim.
    /// </summary>
    List<YGCountAwardCfgData> m_data = new List<YGCountAwardCfgData>();
    public void AwardSort()
    {
        m_data = m_YearGiftModel.GetAwardsToShow();
    }

    void itemShow(params object[] obj)
    {
        int index = (int)obj[0];
        var tower = ItemShow(index, null);
        mFUIScroll.nodeList[index] = tower;
    }

    void Updatitem(params object[] obj)
    {
        int index = (int)obj[0];
        GameObject g = (GameObject)obj[1];
        ItemShow(index, g);
    }


    /// <summary>
    /// Builds or refills the row at index; a null obj means a new clone of the item template is
    /// made under the scroll view.
    /// </summary>
    GameObject ItemShow(int index, GameObject obj)
    {
        Log.l(item);
        if (obj == null)
        {
            obj = NGUITools.AddChild(mFUIScroll.gameObject, item);
        }
        obj.SetActive(true);
        GameObject okbtn = obj.transform.Find("ok_btn").gameObject;      
        FUILabel title = obj.transform.Find("Label").GetComponent<FUILabel>();
        FUIButton getBtn = obj.transform.Find("btn").GetComponent<FUIButton>();
        getBtn.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Question_getAward"));
        UIGrid mrootitem = obj.transform.Find("Grid").GetComponent<UIGrid>();
        FUILabel progress = obj.transform.Find("progress").GetComponent<FUILabel>();

        // Previous award widgets are removed so that a reused row does not keep items from another
        // entry.
        Utils.clearChild(mrootitem.transform);
        for (int i = 0; i < m_data[index].awards.Count; i++)
        {
            CommonItem awardItem = GetWidgets<CommonItem>(root, mrootitem.transform);
            ItemUtils.LoadAwardItem(awardItem, m_data[index].awards[i],
                                    new GeneralCommonInfo { C_IsGray = false, C_IsClick = true, C_Scroll = true, C_ShowTips = true,C_Size = 0.8f},
                                    (go, info) => 
                                    {
                                        // The grid is repositioned as each award finishes loading,
                                        // which lays out the widgets that are ready so far.
                                        mrootitem.Reposition();
                                    });
        }

        // Type 1 compares haveSendCount and checks ownSendCfgIds; type 2 below mirrors this with
        // haveGetCount and ownGetCfgIds. Any other type leaves the progress, title and buttons as
        // the template or the reused row had them.
        if (m_data[index].type == 1)
        {
            progress.setText(m_YearGiftModel.haveSendCount + "/" + m_data[index].needCount);
            title.setText(Lang.get("YearGift_F", m_data[index].needCount.ToString()));
            // A claimed entry is checked first. Otherwise, needing 5 with 3 sent hides both
            // buttons, and needing 5 with 5 or more sent shows the claim button.
            if (m_YearGiftModel.ownSendCfgIds.Contains(m_data[index].cfgId))
            {
                okbtn.gameObject.SetActive(true);
                getBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount > m_YearGiftModel.haveSendCount)
            {
                okbtn.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount <= m_YearGiftModel.haveSendCount)
            {
                okbtn.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);
                getBtn.OnClickCallback = (go) =>
                {
                    GameNetBase.getNet<YearGiftNet>().GetCountAward(m_data[index].cfgId, m_data[index].type, delegate(List<AwardData> listgo)
                    {
                        // The id is recorded locally before the reload so that the row then shows
                        // as claimed.
                        m_YearGiftModel.ownSendCfgIds.Add(m_data[index].cfgId);
                        CommonGetAwardView awardview = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GAwards"], this.transform.parent);
                        awardview.ShowAwards(listgo);
                        // The list is fetched again and the scroll view fully reloaded so that
                        // every row reflects the updated model.
                        AwardSort();
                        mFUIScroll.cleanAll();
                        mFUIScroll.reLoad(m_data.Count);
                    });
                };
            }
        }
        else if (m_data[index].type == 2)
        {
            progress.setText(m_YearGiftModel.haveGetCount + "/" + m_data[index].needCount);
            title.setText(Lang.get("YearGift_S", m_data[index].needCount.ToString()));
            if (m_YearGiftModel.ownGetCfgIds.Contains(m_data[index].cfgId))
            {
                okbtn.gameObject.SetActive(true);
                getBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount > m_YearGiftModel.haveGetCount)
            {
                okbtn.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount <= m_YearGiftModel.haveGetCount)
            {
                okbtn.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);
                getBtn.OnClickCallback = (go) =>
                {
                    GameNetBase.getNet<YearGiftNet>().GetCountAward(m_data[index].cfgId, m_data[index].type, delegate(List<AwardData> listgo)
                    {
                        // Same bookkeeping as the type 1 branch, against the received-gift id set.
                        m_YearGiftModel.ownGetCfgIds.Add(m_data[index].cfgId);
                        CommonGetAwardView awardview = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GAwards"], this.transform.parent);
                        awardview.ShowAwards(listgo);
                        AwardSort();
                        mFUIScroll.cleanAll();
                        mFUIScroll.reLoad(m_data.Count);
                    });
                };
            }
        }
        return obj;
    }


}
