/*
 * Shows one email entry in the list. Init looks up its labels, icon and tag, takes the item and
 * info-view templates from the root view's transform dictionary, and hooks the toggle's change
 * event. EmailInit fills the entry from the data and then finishes the caller's handle. Turning
 * the toggle on makes this email current and asks the server to mark it read; the reply updates
 * the icon and tag and builds the detail view. Destroying the entry clears the current email.
 */
using UnityEngine;

public class Email : BaseViewWidgets
{
    //邮件信息名
    public FUILabel titleName;
    //奖品信息
    public Transform item;
    //发送者信息
    public FUILabel addresser;
    //发送时间
    public FUILabel sendTime;
    public UISprite tagMsg;

    private UISprite m_EmaillIcon;

    private Transform m_emailWigets;
    private UIToggle toggle;
    private EmailData email;

    public override void Init()
    {
        base.Init();
        toggle = GetComponent<UIToggle>();
        titleName = Utils.FindObj<FUILabel>(transform, "Name");
        addresser = Utils.FindObj<FUILabel>(transform, "Addresser");
        sendTime = Utils.FindObj<FUILabel>(transform, "SendTime");
        tagMsg = Utils.FindObj<UISprite>(transform, "Tag");
        m_EmaillIcon = Utils.FindObj<UISprite>(transform, "EmailIcon");
        item = RootView.ViewInfo.TransfDic["Item"];
        m_emailWigets = RootView.ViewInfo.TransfDic["InfoView"];
        EventDelegate.Add(toggle.onChange ,new EventDelegate.Callback( LoadEmailInfo));
    }

    public void EmailInit(EmailData emailData , AsyncCombiner.AsyncHandle handle , bool defaultLoad = false)
    {
        email = emailData;
        titleName.text = emailData.emailName;
        // An entry not fully read that carries a first award shows that award in place of the
        // envelope icon.
        if (emailData.emailState != (int)EmailModel.EamilReadFlag.HadRead && emailData.firstData != null)
        {
            m_EmaillIcon.gameObject.SetActive(false);
            LoadFirstGoods(emailData.firstData);
        }
        else
        {
            m_EmaillIcon.gameObject.SetActive(true);
            switch(emailData.emailState)
            {
                case (int)EmailModel.EamilReadFlag.NotRead :m_EmaillIcon.spriteName = "notRead";break;
                case (int)EmailModel.EamilReadFlag.NotGet: m_EmaillIcon.spriteName = "readed"; break;
                case (int)EmailModel.EamilReadFlag.HadRead: m_EmaillIcon.spriteName = "readed"; break;
            }
        }

        switch (emailData.emailState)
        {
            case (int)EmailModel.EamilReadFlag.NotRead: tagMsg.spriteName = "notReadTag"; tagMsg.gameObject.SetActive(true); break;
            case (int)EmailModel.EamilReadFlag.NotGet:
                // The not-collected tag shows only when there are read awards or a first award.
                if(emailData.readAwards != null && emailData.readAwards.Count > 0 || emailData.firstData != null)
                {
                    tagMsg.spriteName = "notGet"; tagMsg.gameObject.SetActive(true);
                }else { tagMsg.gameObject.SetActive(false); }
                break;
            case (int)EmailModel.EamilReadFlag.HadRead: tagMsg.gameObject.SetActive(false); break;
        }
        addresser.text = Lang.get("addresser")+ emailData.addresser;
        sendTime.text = emailData.sendTime;
        if(defaultLoad)
        {
            // Marks the toggle to start in the selected state.
            toggle.startsActive = true;
        }
        // Finished last, after every label is set.
        if (handle != null) handle.Finish();
    }

    private void LoadFirstGoods(AwardData first)
    {
        // Clears any previous award item before adding one from the template.
        Utils.clearChild(transform.Find("Item"));
        CommonItem commonItem = GetWidgets<CommonItem>(item, transform.Find("Item"));
        ItemUtils.LoadAwardItem(commonItem, first, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_Size = 0.5f }, null);
    }

    private void LoadEmailInfo()
    {
        // onChange also fires on deselect; only a selection loads details.
        if(UIToggle.current.value)
        {
            // Reselecting the email that is already current does nothing.
            if (EmailModel.inst.CurrentEmail != null && EmailModel.inst.CurrentEmail.emailId.Equals(email.emailId)) return;
            Utils.clearChild(RootView.transform.Find("EmailInfo"));
            EmailModel.inst.CurrentEmail = email;
            // CurrentEmail is set before the request, so a second selection of the same email
            // returns early.
            GameNetBase.getNet<EmailNet>().EmailNetReadEmail(EmailModel.inst.CurrentEmail.emailId, ()=>
             {
                 if (m_EmaillIcon.spriteName == "notRead")
                 {
                     m_EmaillIcon.spriteName = "readed";
                 }
                 EmailModel.inst.ReadEmail(email.emailId);

                 // Applies the same tag rule as EmailInit, checked after ReadEmail.
                 if (email.emailState != (int)EmailModel.EamilReadFlag.HadRead 
                 &&(email.readAwards != null && email.readAwards.Count > 0 || email.firstData != null))
                 {
                     tagMsg.spriteName =  "notGet";
                     tagMsg.gameObject.SetActive(true);
                 }else { tagMsg.gameObject.SetActive(false); }
                 // The detail view reads the email from the model's dictionary by id, not from
                 // this entry's own reference.
                 EmailWigetsView view = GetWidgets<EmailWigetsView>(m_emailWigets, RootView.transform.Find("EmailInfo"));
                 view.EmailInfoInit( EmailModel.inst.emailDic[email.emailId]);
             });
        }
    }

    protected override void OnDestroy()
    {
        // Clearing CurrentEmail lets the same email load again when the list is rebuilt.
        EmailModel.inst.CurrentEmail = null;
        base.OnDestroy();
    }
}
