/*
 * Shows one mail's detail and collects its awards. EmailInfoInit fills the title, body and award
 * icons and shows either the collected tag, the get button or neither. The get button checks every
 * prop and stone award of CurrentEmail against its stack limit in the bag, then asks the server to
 * collect. On reply the mail is marked collected and the award popup is shown; closing it closes
 * this panel and dispatches EmailRefresh so the list rebuilds.
 */
using UnityEngine;

public class EmailWigetsView : BaseViewWidgets
{
    public FUILabel title;
    public FUILabel emailWord;
    public FUIButton getWardBtn;
    public FUILabel titleAward;

    public UIScrollView UI_WordScroll;
    public UIScrollView goodsScroll;

    public UITable goosTable;

    private Transform Getted;

    private GameObject m_content;
    private Transform m_getAwardPanel;
    private Transform Item;

    public override void Init()
    {
        base.Init();
        m_content = find("Root/Content");
        title = Utils.FindObj<FUILabel>(transform, "Root/Content/WordScroll/Title");
        UI_WordScroll = this.find<UIScrollView>("Root/Content/WordScroll");
        emailWord = Utils.FindObj<FUILabel>(transform, "Root/Content/WordScroll/EmailWord");
        getWardBtn = Utils.FindObj<FUIButton>(transform, "Root/Content/GetBtn");
        Getted = Utils.FindObj<Transform>(transform, "Root/Content/Getted");
        goodsScroll = Utils.FindObj<UIScrollView>(transform, "Root/Content/AwardInfo");
        goosTable = Utils.FindObj<UITable>(transform, "Root/Content/AwardInfo/Table");

        // Both prefabs come from the root view's ViewInfo; a missing key makes the lookup throw.
        m_getAwardPanel = RootView.ViewInfo.TransfDic["GetAward"];
        Item = RootView.ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        getWardBtn.OnClickCallback = new CallBack<GameObject>(getEmailWard);
    }

    private void getEmailWard(GameObject go)
    {
        // The awards come from CurrentEmail, which EmailModel's ReadEmail or GetEmail set.
        for (int i = 0; i < EmailModel.inst.CurrentEmail.readAwards.Count; i++)
        {
            AwardData awardData = EmailModel.inst.CurrentEmail.readAwards[i];
            ItemConfig itemConfig = null;
            int count = 0;
            // Award types other than prop and stone leave itemConfig null and skip the check.
            switch (awardData.mAwardType)
            {
                case AwardType.prop:
                    itemConfig = awardData.mItemData.baseData;
                    count = awardData.mItemData.count;
                    break;
                case AwardType.stone:
                    itemConfig = awardData.m_stoneInfo.baseData;
                    count = awardData.m_stoneInfo.count;
                    break;
            }
            if (itemConfig != null)
            {
                var getItemData = BagModel.inst.GetItemBySid(itemConfig.id);
                // When the item is not held, the award count alone is compared with maxOverlap.
                if (getItemData == null)
                {
                    if (count > itemConfig.maxOverlap)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("itemIsEnough"), Vector3.zero);
                        // The first award that would overflow stops the whole collect.
                        return;
                    }
                }
                else
                {
                    // E.g. holding 95 with maxOverlap 99, an award of 5 gives 100, so the tip
                    // shows and nothing is sent to the server.
                    if ((getItemData.count + count) > itemConfig.maxOverlap)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("itemIsEnough"), Vector3.zero);
                        return;
                    }
                }
            }
        }
        GameNetBase.getNet<EmailNet>().EmailNetGetAward(EmailModel.inst.CurrentEmail.emailId, delegate()
        {
            // GetEmail marks the mail as state 2 before the popup reads CurrentEmail's awards.
            EmailModel.inst.GetEmail(EmailModel.inst.CurrentEmail.emailId);
            CommonGetAwardView awardView = GetWidgets<CommonGetAwardView>(m_getAwardPanel, RootView.transform);
            awardView.ShowAwards(EmailModel.inst.CurrentEmail.readAwards, () =>
                {
                    Close();
                    GlobalEvent.dispatch(eEventName.EmailRefresh);
                });
        });
    }

    public void EmailInfoInit(EmailData emailData)
    {
        UI_WordScroll.ResetPosition();
        title.text = emailData.emailName;
        emailWord.text = emailData.emailWord;
        // Old award icons are cleared so icons from a previous mail do not stay.
        Utils.clearChild(goosTable.transform);
        for (int i = 0; i < emailData.readAwards.Count; i++)
        {
            LoadGoods(emailData.readAwards[i]);
        }
        // The table is flagged to lay out again for the new icons.
        goosTable.repositionNow = true;

        LoadBtn(emailData);
    }

    private void LoadBtn(EmailData emailData)
    {
        // State 2 shows the collected tag; otherwise the button shows only when the mail has
        // awards.
        if (emailData.emailState == 2)
        {
            Getted.gameObject.SetActive(true);
            getWardBtn.gameObject.SetActive(false);
        }
        else
        {
            if (emailData.readAwards.Count <= 0)
            {
                Getted.gameObject.SetActive(false);
                getWardBtn.gameObject.SetActive(false);
            }
            else
            {
                Getted.gameObject.SetActive(false);
                getWardBtn.gameObject.SetActive(true);
            }
        }
    }

    private void LoadGoods(AwardData award)
    {
        var item = this.GetWidgets<CommonItem>(Item, goosTable.transform);
        // Each time the loader calls back, the table is repositioned so the layout follows the
        // loaded icon.
        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (go, o) =>
        {
            goosTable.Reposition();
        });
    }
}
