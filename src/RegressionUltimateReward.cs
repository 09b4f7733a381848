/*
 * Displays the top reward of an every-day-recharge entry as an icon, a name with its count, and a
 * description, with the icon acting as a clickable button. Init caches the labels and button and
 * must run before InitMessage, which stores the data and parent and fills the display from
 * data.GetMaxReward().
 */
using UnityEngine;

public class RegressionUltimateReward : MonoBehaviour
{
    private FUILabel sName;
    private FUILabel sDesc;
    private FUILabel sValue;
    private FUITexture sIcon;
    private FUIButton sGetReward;
    private Transform sTransform;

    private RegressionEveryData mData;
    private RegressionEveryChargeWidget mParentView;

    public void Init()
    {
        sTransform = transform;
        sName = Utils.FindObj<FUILabel>(sTransform,"name");
        sDesc = Utils.FindObj<FUILabel>(sTransform, "desc");
        sValue = Utils.FindObj<FUILabel>(sTransform, "hint2");
        sIcon = Utils.FindObj<FUITexture>(sTransform, "icon");
        // The click target is the FUIButton on the icon object itself.
        sGetReward = sIcon.GetComponent<FUIButton>();
    }

    public void InitMessage(RegressionEveryData data,RegressionEveryChargeWidget root,CallBack<GameObject> call)
    {
        mData = data;
        mParentView = root;
        // The callback is set only the first time, so later InitMessage calls keep the original
        // handler.
        if (sGetReward.OnClickCallback == null)
            sGetReward.OnClickCallback = call;
        SetLastReward(data.GetMaxReward());
    }

    private void SetLastReward(AwardData dat)
    {
        string imagePath = "";
        string goodsName = "";
        string goodsIntro = "";
        // Paths start empty, so a prop without mItemData, or an unlisted award type, leaves the
        // name label unchanged, clears the description and loads an empty path.
        switch (dat.mAwardType)
        {
            case AwardType.prop:
                if (dat.mItemData != null)
                {
                    ItemConfig item = dat.mItemData.baseData;
                    imagePath = item.icon;
                    goodsName = item.name;
                    goodsIntro = item.desc;
                    // The count follows the name inside a color tag; a count of 5 gives name, then
                    // "x5".
                    sName.text = string.Format("{0}[ffffff] x{1}[-]", goodsName, dat.mItemData.count);
                }
                break;
            case AwardType.rmb:
                imagePath = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb);
                goodsName = Lang.get("goodsResTypeName4");
                goodsIntro = Lang.get("goodsResTypeDesc4");
                sName.text = string.Format("{0}[ffffff] x{1}[-]", goodsName, dat.mCount);
                break;
            case AwardType.role_money:
                imagePath = GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money);
                goodsName = Lang.get("goodsResTypeName3");
                goodsIntro = Lang.get("goodsResTypeDesc3");
                sName.text = string.Format("{0}[ffffff] x{1}[-]", goodsName, dat.mCount);
                break;
            case AwardType.hero:
                // Heroes show only the hero name, with no count.
                RoleConfig hero = dat.m_heroModelInfo.baseData;
                imagePath = hero.icon;
                goodsIntro = hero.desc;
                sName.text = hero.name;
                break;
        }
        sDesc.text = goodsIntro;
        sIcon.load(imagePath, () =>
        {
            // Unity's bool conversion on this is false after destruction, so late texture loads
            // are ignored.
            if (this)
                sIcon.MakePixelPerfect();
        });
    }

    void CheckRedPoint()
    {

    }

}
