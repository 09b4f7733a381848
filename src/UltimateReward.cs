/*
 * Fills the grand-reward cell of the daily top-up view from the reward that
 * SEveryDayRecharge.GetMaxReward returns. Init has to run first, because InitMessage and
 * SetLastReward use the widgets it finds.
 */
using UnityEngine;

/// <summary>
/// Shows the grand reward of the daily top-up activity: icon, name with count and description;
/// clicking the icon runs the view's claim call.
/// </summary>
public class UltimateReward : MonoBehaviour
{
    private FUILabel sName;
    private FUILabel sDesc;
    private FUITexture sIcon;
    private FUIButton sGetReward;

    private SEveryDayRecharge mData;
    private EveryDayRechargeView mParentView;

    public void Init()
    {
        sName = Utils.FindObj<FUILabel>(transform, "name");
        sDesc = Utils.FindObj<FUILabel>(transform, "desc");
        sIcon = Utils.FindObj<FUITexture>(transform, "icon");
        // The button sits on the icon's own object, so clicking the icon is what fires the claim
        // callback.
        sGetReward = sIcon.GetComponent<FUIButton>();
    }

    public void InitMessage(SEveryDayRecharge data, EveryDayRechargeView root, CallBack<GameObject> call)
    {
        mData = data;
        mParentView = root;
        // The callback is assigned only while none is set, so later InitMessage calls keep the
        // first callback they were given.
        if (sGetReward.OnClickCallback == null)
            sGetReward.OnClickCallback = call;
        AwardData award = data.GetMaxReward();
        // A null reward leaves the name, description and icon from the previous call unchanged.
        if (award != null) SetLastReward(award);
    }

    private void SetLastReward(AwardData dat)
    {
        string imagePath = "";
        string goodsIntro = "";
        // Any award type not listed here, and a prop without item data, clears the description,
        // loads an empty icon path and keeps the old name.
        switch (dat.mAwardType)
        {
            case AwardType.prop:
                if (dat.mItemData != null)
                {
                    ItemConfig item = dat.mItemData.baseData;
                    imagePath = item.icon;
                    goodsIntro = item.desc;
                    // The count follows the name inside a [ffffff]…[-] colour tag.
                    sName.text = string.Format("{0}[ffffff] x{1}[-]", item.name, dat.mItemData.count);
                }
                break;
            case AwardType.rmb:
                imagePath = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb);
                goodsIntro = Lang.get("goodsResTypeDesc4");
                sName.text = string.Format("{0}[ffffff] x{1}[-]", Lang.get("goodsResTypeName4"), dat.mCount);
                break;
            case AwardType.role_money:
                imagePath = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money);
                goodsIntro = Lang.get("goodsResTypeDesc3");
                sName.text = string.Format("{0}[ffffff] x{1}[-]", Lang.get("goodsResTypeName3"), dat.mCount);
                break;
            case AwardType.hero:
                RoleConfig hero = dat.m_heroModelInfo.baseData;
                imagePath = hero.icon;
                goodsIntro = hero.desc;
                sName.text = hero.name;
                break;
        }
        sDesc.text = goodsIntro;
        sIcon.load(imagePath, () =>
        {
            // The load finishes asynchronously, so this check skips resizing if the component was
            // destroyed in the meantime.
            if (this) sIcon.MakePixelPerfect();
        });
    }
}
