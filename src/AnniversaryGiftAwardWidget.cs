/*
 * Lists milestone rewards for the counts of gifts sent and gifts received. Start loads the ordered
 * list from the model, hooks the scroll view's Init and UpdateItem events and reloads it with the
 * row count. Both events go through ItemShow, which creates a row from the template or reuses one,
 * then fills its awards, progress and state. A claim button requests the reward, records the
 * config id in the model's owned set, shows the rewards and rebuilds the list. OnDestroy unhooks
 * the events and dispatches AnniversaryGiftRefreshAwardRed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnniversaryGiftAwardWidget : BaseViewWidgets
{
    private FUIButton closeBtn;
    private FUILabel title;
    private GameObject item;
    private FUIScrollView mFUIScroll;
    private Transform root;
    private AnniversaryGiftModel m_GiftModel;

    protected override void Awake()
    {
        base.Awake();
        var content = transform.Find("Content").transform;
        closeBtn = content.Find("closeBtn").GetComponent<FUIButton>();
        title = content.Find("tittleBg/title").GetComponent<FUILabel>();
        item = content.Find("itemRoot/item").gameObject;
        mFUIScroll = content.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        // The CommonItem template from the view's transform dictionary, cloned for each award
        // icon.
        root = this.ViewInfo.TransfDic["CommonItem"];
        m_GiftModel = AnniversaryGiftModel.inst;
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
        // The list is cleared before reloading, so it is rebuilt for exactly m_data.Count rows.
        mFUIScroll.cleanAll();
        mFUIScroll.reLoad(m_data.Count);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.Init, itemShow);
        mFUIScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
        GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);
    }

    private List<YGCountAwardCfgData> m_data = new List<YGCountAwardCfgData>();
    public void AwardSort()
    {
        //排序
        m_data = m_GiftModel.GetAwardsToShow();
    }
    private void itemShow(params object[] obj)
    {
        var i = (int)obj[0];
        var go = ItemShow(i, null);
        // New rows are stored in nodeList at their index. UpdateItem later passes them back for
        // reuse.
        mFUIScroll.nodeList[i] = go;
    }

    private void Updatitem(params object[] obj)
    {
        var i = (int)obj[0];
        var go = (GameObject)obj[1];
        ItemShow(i, go);
    }
    private GameObject ItemShow(int index, GameObject obj)
    {
        Log.l(item);
        if (obj == null)
        {
            // Only new rows clone the item template, and reused rows keep their object.
            obj = NGUITools.AddChild(mFUIScroll.gameObject, item);
        }
        obj.SetActive(true);

        GameObject ok_btn = obj.transform.Find("ok_btn").gameObject;
        FUILabel mTitle = obj.transform.Find("Label").GetComponent<FUILabel>();
        FUIButton mBtn = obj.transform.Find("btn").GetComponent<FUIButton>();
        mBtn.transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("Question_getAward"));
        UIGrid mrootitem = obj.transform.Find("Grid").GetComponent<UIGrid>();
        FUILabel mprogress = obj.transform.Find("progress").GetComponent<FUILabel>();
        // Clears the grid first, so a reused row does not keep the previous row's award icons.
        Utils.clearChild(mrootitem.transform);
        for (int j = 0; j < m_data[index].awards.Count; j++)
        {
            var ite = this.GetWidgets<CommonItem>(root, mrootitem.transform);
			ItemUtils.LoadAwardItem(ite, m_data[index].awards[j],
				new GeneralCommonInfo() { C_IsGray = false, C_IsClick = true, C_Scroll = true, C_ShowTips = true, C_Size = 0.8f }
			,delegate(GameObject g, CommonInfo info) 
            {
                      // The grid is repositioned as each award icon finishes loading.
                      mrootitem.Reposition();
            });
        }
        // Type 1 rows track gifts sent, and type 2 rows track gifts received. Any other type
        // leaves the title, progress and buttons as the template or the previous row left them.
        if (m_data[index].type == 1)//赠送
        {
            mprogress.setText(m_GiftModel.haveSendCount + "/" + m_data[index].needCount);
            mTitle.setText(Lang.get("YearGift_F", m_data[index].needCount.ToString()));
            // Checked in order: already claimed shows the done mark, a count below the goal shows
            // neither, and otherwise the claim button shows. For example, needCount 10 with
            // haveSendCount 12 and no record shows the button.
            if (m_GiftModel.ownSendCfgIds.Contains(m_data[index].cfgId))
            {
                ok_btn.gameObject.SetActive(true);
                mBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount > m_GiftModel.haveSendCount)
            {
                ok_btn.gameObject.SetActive(false);
                mBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount <= m_GiftModel.haveSendCount)
            {
                ok_btn.gameObject.SetActive(false);
                mBtn.gameObject.SetActive(true);
                // The callback is replaced on every fill, so a reused row claims its current
                // index.
                mBtn.OnClickCallback = (go) =>
                {
                    GameNetBase.getNet<AnniversaryGiftNet>().GetCountAward(m_data[index].cfgId, m_data[index].type, (listgo) =>
                    {
                        //修改数据
                        m_GiftModel.ownSendCfgIds.Add(m_data[index].cfgId);
                        var awardGo = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GAwards"],
                            transform.parent);
                        awardGo.ShowAwards(listgo);
                        AwardSort();
                        mFUIScroll.cleanAll();
                        mFUIScroll.reLoad(m_data.Count);
                    });
                };
            }
        }
        else if (m_data[index].type == 2)//领取
        {
            // Same three-way choice as above, based on haveGetCount and ownGetCfgIds.
            mprogress.setText(m_GiftModel.haveGetCount + "/" + m_data[index].needCount);
            mTitle.setText(Lang.get("YearGift_S", m_data[index].needCount.ToString()));
            if (m_GiftModel.ownGetCfgIds.Contains(m_data[index].cfgId))
            {
                ok_btn.gameObject.SetActive(true);
                mBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount > m_GiftModel.haveGetCount)
            {
                ok_btn.gameObject.SetActive(false);
                mBtn.gameObject.SetActive(false);
            }
            else if (m_data[index].needCount <= m_GiftModel.haveGetCount)
            {
                ok_btn.gameObject.SetActive(false);
                mBtn.gameObject.SetActive(true);
                mBtn.OnClickCallback = (go) =>
                {
                    GameNetBase.getNet<AnniversaryGiftNet>().GetCountAward(m_data[index].cfgId, m_data[index].type, (listgo) =>
                    {
                        //修改数据
                        m_GiftModel.ownGetCfgIds.Add(m_data[index].cfgId);
                        var awardGo = this.GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GAwards"],
                            transform.parent);
                        awardGo.ShowAwards(listgo);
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
