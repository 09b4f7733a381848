/*
 * Shows one reward chest from the returning player's tiers and handles clicks on it. The chest has
 * three looks: opened when claimed, closed with effect and red dot when the score reaches the
 * threshold, and plainly closed otherwise. A click on a claimable chest requests the reward from
 * the server, and any other click opens a preview of the tier's items.
 */
using UnityEngine;

public class ReturnAwardPrefab : BaseViewWidgets
{
    FUIButton BoxSprite;
    FUIButton OpenBoxSprite;

    FUILabel JFLabel;

    GameObject Effect;

    GameObject RedSprite;
    Transform kikiPrankAward;

    CallAward m_data;
    protected override void Awake()
    {
        base.Awake();
        BoxSprite = this.find<FUIButton>(transform, "BoxSprite");
        OpenBoxSprite = this.find<FUIButton>(transform, "OpenBoxSprite");

        JFLabel = this.find<FUILabel>(transform, "JFLabel");

        Effect = find(transform, "Effect");

        RedSprite = find(transform, "RedSprite");
        BoxSprite.OnClickCallback = OnOpenClicked;
        OpenBoxSprite.OnClickCallback = OnOpenClicked;
    }

    public void initWidget(CallAward data)
    {
        m_data = data;
        JFLabel.text = Lang.get("PlayerCall_7", m_data.jfNum);
        if (m_data.isGet)
        {
            Effect.SetActive(false);
            RedSprite.SetActive(false);
            OpenBoxSprite.gameObject.SetActive(true);
            BoxSprite.gameObject.SetActive(false);
        }
        else
        {
            // Uses the same threshold rule as PlayerReturnData.isGet, so a threshold of 100 with a
            // score of 120 is claimable.
            if (m_data.jfNum <= PlayerCallModel.inst.playerReturn.jfNum)
            {
                Effect.SetActive(true);
                RedSprite.SetActive(true);
                OpenBoxSprite.gameObject.SetActive(false);
                BoxSprite.gameObject.SetActive(true);
            }
            else
            {
                Effect.SetActive(false);
                RedSprite.SetActive(false);
                OpenBoxSprite.gameObject.SetActive(false);
                BoxSprite.gameObject.SetActive(true);
            }
        }
    }

    void OnOpenClicked(GameObject obj)
    {
        if (!m_data.isGet && m_data.jfNum <= PlayerCallModel.inst.playerReturn.jfNum)
        {
            // Sends the tier threshold with the "back" type string; the reply is handled by
            // GetAward.
            GameNetBase.getNet<PlayerCallNet>().GetAward(m_data.jfNum, "back",GetAward);
        }
        else
        {
            kikiPrankAward = ParentView.ViewInfo.TransfDic["KikiPrankAward"];
            KikiPrankAwardView mWindow = GetWidgets<KikiPrankAwardView>(kikiPrankAward, ParentView.transform);
            mWindow.InitWidgets(m_data);
        }
    }

    void GetAward(ErlType type)
    {
        // Only string replies are handled. On "ok" the items are shown, the tier is marked claimed
        // locally and the whole activity view is refreshed; other codes just show a tip.
        if (type is ErlString)
        {
            string str = type.getValueString();
            if (str == "ok")
            {
                //领取奖励成功
                CommonGetAwardView mWindow = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], ParentView.transform);
                mWindow.ShowAwards(m_data.awards);
                m_data.isGet = true;

                updateUI();
            }
            else if (str == "no_award")
            {
                //无奖励可领
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_20"));
            }
            else if (str == "areadly_get")
            {
                //该档奖励已领取
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_21"));
            }
            else if (str == "score_not_enough")
            {
                //积分不够
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_22"));
            }
            else if (str == "score_error")
            {
                //挡位不对
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_25"));
            }
            else if (str == "type_error")
            {
                //类型不对
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_26"));
            }
        }
    }

    void updateUI()
    {
        // The view may already be closed, so a missing view skips the refresh; its updateUI
        // reselects the current tab, which redraws these chests with the new claimed state.
        var mView = Facade.getModuleView<PlayerCallController, PlayerCallView>();
        if (mView != null)
        {
            mView.updateUI();
        }
    }
}
