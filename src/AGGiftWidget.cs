/*
 * Shows one received gift in a list and claims it when tapped. InitGift fills the title and count
 * labels from the RedGiftData and stores the gift type that OnClickGift switches on. Army gifts
 * are requested only while the current limit config allows more, and buddy gifts are requested at
 * once. On each reply the parent AnniversaryGiftView shows the opened gift and refreshes its list.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;

public class AGGiftWidget:BaseViewWidgets
{
    public GiftType type;

    public RedGiftData rData;

    /// <summary>
    /// Must run before any click, because OnClickGift reads the type and rData stored here.
    /// </summary>
    public void InitGift(GiftType type,Transform item,RedGiftData data)
    {
        this.type = type;
        rData = data;
        FUILabel lTitle = this.find<FUILabel>(transform,"Title");
        lTitle.text = Lang.get("YG_gift_title",rData.nickName);

        FUILabel lCount = this.find<FUILabel>(transform,"Count");
        lCount.text = Lang.get("YG_gift_count",rData.count.ToString());

        FUIButton bGift = this.find<FUIButton>(transform,"Bg");
        bGift.OnClickCallback = OnClickGift;

        FUITexture tBg = this.find<FUITexture>(transform, "Bg");
        tBg.load("AnniversaryGift/anniversary_gift");
    }

    private void OnClickGift(GameObject arg0)
    {
        switch (type)
        {
            case GiftType.ArmyGift:
                AGModuleLimitCfg cfg = AnniversaryGiftModel.inst.GetCurArmyLimitCfg();
                // An army gift is requested only while haveGetCount is below canGetCountLimit. For
                // example, a limit of 5 with 5 already collected shows the tip instead.
                if (cfg.canGetCountLimit > cfg.haveGetCount)
                {
                    GameNetBase.getNet<AnniversaryGiftNet>().GetArmyGift(rData.id, cfg, (int iNum, string sBless, List<AwardData> lAwards) =>
                    {
                        (ParentView as AnniversaryGiftView).ShowShowGift(type, iNum, sBless, lAwards);
                        (ParentView as AnniversaryGiftView).RefreshArmyGift(null);
                    });
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift17"));
                }
                break;
            case GiftType.BuddyGift:
                AGModuleLimitCfg gfg = AnniversaryGiftModel.inst.GetCurBuddyLimitCfg();
                // The id is captured in a local before the request, so the reply removes the gift
                // that was clicked even if rData is replaced in the meantime.
                int id = rData.id;
                GameNetBase.getNet<AnniversaryGiftNet>().GetBuddyGift(id, gfg, (int iNum, string sBless, List<AwardData> lAwards) =>
                {
                    // The gift leaves the model before RefreshBuddyGift runs, so the refresh works
                    // on the updated data.
                    AnniversaryGiftModel.inst.RemoveBuddyRedGifts(id);
                    (ParentView as AnniversaryGiftView).ShowShowGift(type, iNum, sBless, lAwards);
                    (ParentView as AnniversaryGiftView).RefreshBuddyGift(null);
                });
                break;
            default:
                Log.error("红包类型错误");
                break;
        }
    }
}
