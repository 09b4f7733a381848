/*
 * Finds the tip's child widgets by path once in Awake, then fills them from a GoodsTipsData in
 * GoodsTipsInit. Awake has to run before GoodsTipsInit, because the init reads every field that
 * Awake assigns. The price row is one container object that is shown or hidden as a whole by the
 * data's isShowPrice flag. Its currency sprite is chosen from the price type.
 */
using UnityEngine;

public class GoodsTipsView : BaseViewWidgets
{
    public FUITexture icon;
    public FUILabel count;
    public FUILabel goodsName;
    public UISprite moneyIcon;
    public FUILabel priceWord;
    public FUILabel price;
    public FUILabel desc;
    public GameObject priceContent;

    protected override void Awake()
    {
        base.Awake();
        icon = Utils.FindObj<FUITexture>(transform, "Content/Icon");
        count = Utils.FindObj<FUILabel>(transform, "Content/Icon/Count");

        goodsName = Utils.FindObj<FUILabel>(transform, "Content/Name");

        priceWord = Utils.FindObj<FUILabel>(transform, "Content/PriceContent/Price");
        price = Utils.FindObj<FUILabel>(transform, "Content/PriceContent/PriceCount");
        moneyIcon = Utils.FindObj<UISprite>(transform, "Content/PriceContent/Sprite");
        // Only the container's GameObject is kept, so the whole price row can be switched on or
        // off in one call.
        priceContent = Utils.FindObj<Transform>(transform, "Content/PriceContent").gameObject;

        desc = Utils.FindObj<FUILabel>(transform, "Content/Desc");
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void GoodsTipsInit(GoodsTipsData tipsData)
    {
        icon.load(tipsData.icon, null, true);
        count.text = tipsData.count;
        goodsName.text = tipsData.name;
        desc.text = tipsData.desc;
        if (tipsData.isShowPrice)
        {
            // Checking activeSelf first skips SetActive when the row is already in the wanted
            // state.
            if (!priceContent.activeSelf)
                priceContent.SetActive(true);
            price.text = tipsData.price;
            priceWord.text = Lang.get("price");
            // Only gold and diamond set the currency sprite. Any other price type leaves whatever
            // sprite name an earlier call set.
            switch (tipsData.pType)
            {
                case ePriceType.gold:
                    moneyIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                    break;
                case ePriceType.diamond:
                    moneyIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                    break;
            }
        }
        else
        {
            if (priceContent.activeSelf)
                priceContent.SetActive(false);
        }
    }
}
