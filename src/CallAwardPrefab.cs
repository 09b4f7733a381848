/*
 * Shows one points-threshold reward row of the player call feature, with its description, a claim
 * button or claimed panel, and a row of award item icons, and sends the claim request to the
 * server. Awake resolves the child widgets and hooks the button. initWidget must run before any
 * click, since OnGetClicked and GetAward read the award it stores. A successful claim marks the
 * award as claimed and asks the main call view to refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CallAwardPrefab : BaseViewWidgets
{
    /// <summary>
    /// Spawned award item objects, kept so the next initWidget call can destroy them.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();
    private UIScrollView ScrollView;
    private GameObject RootNode;

    private FUIButton GetButtonSprite;
    private FUILabel GetDescLabel;
    private GameObject GetPanel;

    private Transform Item;

    protected override void Awake()
	{
        base.Awake();
        GetButtonSprite = find<FUIButton>(transform, "GetButtonSprite");
        GetDescLabel = find<FUILabel>(transform, "GetDescLabel");
        ScrollView = find<UIScrollView>(transform, "ScrollView");
        RootNode = find(transform, "ScrollView/RootNode");
        GetPanel = find(transform, "GetPanel");
        // Item template shared through the view's transform table; every award icon is cloned from
        // it.
        Item = ViewInfo.TransfDic["itemPre"];
        GetButtonSprite.OnClickCallback = OnGetClicked;
    }

    private CallAward m_award;
    public void initWidget(CallAward award)
	{
        m_award = award;
        GetDescLabel.text = Lang.get("PlayerCall_get_desc", m_award.jfNum);
        if(m_award.isGet)
		{ 
            GetButtonSprite.gameObject.SetActive(false);
            GetPanel.SetActive(true);
		}
        else
		{
            // An unclaimed row shows the claim button only once the player's points reach the
            // threshold. With a threshold of 100, 120 points shows it and 80 hides it.
            if(m_award.jfNum <= PlayerCallModel.inst.playerCall.jfNum)
			{ 
                GetButtonSprite.gameObject.SetActive(true);
            }
            else
			{
                GetButtonSprite.gameObject.SetActive(false);
            }
            GetPanel.SetActive(false);
		}

        // Both the tracked items and any other children of RootNode are removed, so calling
        // initWidget again rebuilds the row instead of appending to it.
        int count = itemList.Count;
        for(int i=0;i< count;i++)
		{
            UnityEngine.Object.Destroy(itemList[i]);
		}
        itemList.Clear();
        Utils.clearChild(RootNode.transform);

        AsyncCombiner _combiner = new AsyncCombiner();
        UITable _table = RootNode.GetComponent<UITable>();

        count = m_award.awards.Count;
        for (int i = 0; i < count; i++)
        {
            int j = i;
            // One handle per item, finished by that item's load-complete callback.
            AsyncCombiner.AsyncHandle _async = _combiner.CreateAsyncHandle();

            CommonItem _item = GetWidgets<CommonItem>(Item, RootNode.transform);
            itemList.Add(_item.gameObject);
            ItemUtils.LoadAwardItem(_item, m_award.awards[j], new GeneralCommonInfo { C_IsClick = true, C_Size = 0.8f, C_Scroll = true, C_CompleteCall = new CallBack(_async.Finish) }, (go, info) => { });
        }

        // Items are placed by hand 90 units apart along x, so the third item (i = 2) sits at x =
        // 180.
        count = itemList.Count;
        for (int i = 0; i < count; i++)
        {
            Transform go = itemList[i].transform;
            go.transform.localPosition = new Vector3(i * 90, 0, 0);
        }

        ScrollView.ResetPosition();
    }

    private void OnGetClicked(GameObject obj)
    {
        GameNetBase.getNet<PlayerCallNet>().GetAward(m_award.jfNum, "call", GetAward);
    }

    private void GetAward(ErlType type)
	{
        if (type is ErlString)
        {
            string retStr = type.getValueString();

            // Only "ok" changes state. The other known codes show a localized tip, and unknown
            // codes or non-string replies do nothing.
            if (retStr == "ok")
			{
                CommonGetAwardView awardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], ParentView.transform);
                awardView.ShowAwards(m_award.awards);
                m_award.isGet = true;

                PlayerCallView view = Facade.getModuleView<PlayerCallController, PlayerCallView>();
                if (view != null)
                {
                    view.updateUI();
                }
            }
			else if (retStr == "no_award")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_20"));
            }
            else if (retStr == "areadly_get")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_21"));
            }
            else if (retStr == "score_not_enough")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_22"));
            }
            else if (retStr == "score_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_25"));
            }
            else if (retStr == "type_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_26"));
            }
        }
	}
}
