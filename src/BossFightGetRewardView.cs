/*
 * Shows a boss fight reward dialog. SetData stores a callback, writes BossFightModel's reward
 * difficulty into the title and builds one grid cell per ItemData. The yes button runs that
 * callback and then closes the view. SetData relies on Awake having cached the grid, the template
 * and the label.
 */
using UnityEngine;

//遗迹战领奖框
public class BossFightGetRewardView : BaseViewWidgets
{
    Transform mTransform;

    UIGrid m_grid;
    GameObject m_item;
    FUILabel m_diff;
    FUIButton m_yesBtn;

    /// <summary>
    /// Optional. It is invoked once on confirm, before OnClose.
    /// </summary>
    CallBack m_callBack;

    protected override void Awake()
    {
        base.Awake();
        this.mTransform = base.transform;

        // All four widgets are fixed child paths in the prefab.
        m_grid = mTransform.Find("Content/grid").GetComponent<UIGrid>();
        m_item = mTransform.Find("Content/item").gameObject;
        m_diff = mTransform.Find("Content/Tittle/dif").GetComponent<FUILabel>();
        m_yesBtn = mTransform.Find("Content/yesBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        m_yesBtn.OnClickCallback = this.OnYesBtnClick;
    }

    /// <summary>
    /// One cell is added per entry, switched on the sid parsed as a resource type. An sid matching
    /// no resource type is shown as an item id.
    /// </summary>
    void InitData(ItemData[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            // Each entry clones m_item under the grid. InitData adds cells without removing
            // earlier ones.
            Transform itemTf = NGUITools.AddChild(m_grid.gameObject, m_item).transform;
            switch (Utils.StrToInt(data[i].sid))
            {
                case (int)Def.GoodsResType.item:
                default:
                    {
                        // The item config is looked up by the sid taken as an item id.
                        ItemConfig item = GameConfig.get<ItemConfig>(data[i].sid);
                        // item.icon is read with no null check, so the sid must have an
                        // ItemConfig.
                        itemTf.GetComponentInChildren<FUITexture>().load(item.icon);
                        itemTf.Find("Count").GetComponent<UILabel>().text = data[i].count.ToString();

                        // Chips and SoulStone items turn on the piece overlay with different
                        // sprite names; other show types leave the overlay as the template has it.
                        if (item.showType == ItemShowType.Chips)
                        {
                            UISprite spriteChips = itemTf.Find("piece").GetComponent<UISprite>();
                            spriteChips.gameObject.SetActive(true);
                            spriteChips.spriteName = "piece";
                        }
                        else if (item.showType == ItemShowType.SoulStone)
                        {
                            UISprite spriteChips = itemTf.Find("piece").GetComponent<UISprite>();
                            spriteChips.gameObject.SetActive(true);
                            spriteChips.spriteName = "linhunshi";
                        }


                        // The stage sprite and its background both come from the item's stage
                        // info.
                        ItemSpriteInfo msg = GameUtils.GetItemStage(item.id);
                        itemTf.Find("stage").GetComponent<UISprite>().spriteName = msg.stage;
                        itemTf.Find("stage/stageBg").GetComponent<UISprite>().spriteName = msg.bg;

                        // Pressing shows the tooltip for this item id and releasing hides it;
                        // every resource case follows the same pattern.
                        itemTf.Find("Texture").GetComponent<FUIButton>().onPressCallBack = (go, b) =>
                        {
                            if (b)
                                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, go, item.id);
                            else
                                ToolTipsManager.Instance.HideItemTips();
                        };
                        break;
                    }
                case (int)Def.GoodsResType.coinArena:
                    {
                        itemTf.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.coinArena, ""));
                        itemTf.Find("Count").GetComponent<UILabel>().text = data[i].count.ToString();
                        itemTf.Find("Texture").GetComponent<FUIButton>().onPressCallBack = (go, b) =>
                        {
                            if (b)
                                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.coinArena, go);
                            else
                                ToolTipsManager.Instance.HideItemTips();
                        };
                        break;
                    }
                case (int)Def.GoodsResType.exp:
                    {
                        // Exp sets only the count and loads no icon, so the template's own texture
                        // stays.
                        itemTf.Find("Count").GetComponent<UILabel>().text = data[i].count.ToString();
                        itemTf.Find("Texture").GetComponent<FUIButton>().onPressCallBack = (go, b) =>
                        {
                            if (b)
                                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.exp, go);
                            else
                                ToolTipsManager.Instance.HideItemTips();
                        };
                        break;
                    }
                case (int)Def.GoodsResType.money:
                    {
                        itemTf.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money, ""));
                        itemTf.Find("Count").GetComponent<UILabel>().text = data[i].count.ToString();
                        itemTf.Find("Texture").GetComponent<FUIButton>().onPressCallBack = (go, b) =>
                        {
                            if (b)
                                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.money, go);
                            else
                                ToolTipsManager.Instance.HideItemTips();
                        };
                        break;
                    }
                case (int)Def.GoodsResType.rmb:
                    {
                        itemTf.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb, ""));
                        itemTf.Find("Count").GetComponent<UILabel>().text = data[i].count.ToString();
                        itemTf.Find("Texture").GetComponent<FUIButton>().onPressCallBack = (go, b) =>
                        {
                            if (b)
                                ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.rmb, go);
                            else
                                ToolTipsManager.Instance.HideItemTips();
                        };
                        break;
                    }

            }
        }

        m_grid.repositionNow = true;
    }

    public void SetData(ItemData[] data, CallBack callback)
    {
        this.m_callBack = callback;
        // The title shows the model's reward difficulty rather than a value passed in.
        m_diff.text = BossFightModel.inst.m_RewardDifficulty.ToString();
        InitData(data);
    }



    void OnYesBtnClick(GameObject go)
    {
        // The callback runs first, then the view closes, even when no callback was given.
        if (m_callBack != null)
            m_callBack();

        this.OnClose();
    }
}
