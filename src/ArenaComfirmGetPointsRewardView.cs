/*
 * Shows the rewards of one points-reward config entry and grants them to the player when the
 * confirm button is pressed. InitComfirmGetPointsView reads the reward rows, clones a template
 * once per row into a grid, and sets the confirm callback. The callback walks the same rows again,
 * so the rows it grants are the rows it displayed. Each time the view is shown, OnShow plays a
 * scale tween on the title icon and turns on its effect.
 */
using UnityEngine;

public class ArenaComfirmGetPointsRewardView : BaseViewWidgets
{
    private FUIButton SureBtn;
    private UIGrid itemRoot;
    /// <summary>
    /// Item is the template that is cloned for each reward; each clone is activated explicitly, so
    /// the template itself can stay inactive.
    /// </summary>
    private Transform Item;
    private Transform title;

    protected override void Awake()
    {
        base.Awake();
        Item = base.transform.Find("rewardItem");
        title = base.transform.Find("title");
        itemRoot = this.transform.GetComponentInChildren<UIGrid>();
        SureBtn = this.transform.GetComponentInChildren<FUIButton>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Scales the title icon to (1,1,1) over half a second.
        TweenScale.Begin(title.Find("icon").gameObject, .5f, Vector3.one);
        title.Find("effect").gameObject.SetActive(true);
    }

    void AddRewardItem(Def.GoodsResType type, string id, int count)
    {
        var go = GameObject.Instantiate(Item.gameObject);
        go.SetActive(true);
        go.transform.parent = itemRoot.transform;
        // Scale is reset after reparenting because assigning transform.parent keeps the world
        // scale, which would distort the clone's local scale.
        go.transform.localScale = Vector3.one;
        switch (type)
        {
            case Def.GoodsResType.item:
                {
                    // Item rows look up ItemConfig by id for the icon, and use the item's stage
                    // sprites for the frame and its background.
                    ItemConfig cfg = Config.get<ItemConfig>(id);
                    go.GetComponentInChildren<FUITexture>().load(cfg.icon);
                    ItemSpriteInfo sprite = GameUtils.GetItemStage(cfg.id);
                    go.transform.Find("stage").GetComponent<UISprite>().spriteName = sprite.stage;
                    go.transform.Find("stage/stagebg").GetComponent<UISprite>().spriteName = sprite.bg;
                    // Holding a reward shows its tooltip and releasing hides it; the lambda
                    // captures this clone and config, so each clone shows its own item.
                    go.GetComponent<FUIButton>().onPressCallBack = (_go, b) =>
                    {
                        if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, go, cfg.id);
                        else ToolTipsManager.Instance.HideItemTips();
                    };

                }
                break;
            case Def.GoodsResType.coinArena:
                {
                    go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.coinArena));
                    go.GetComponent<FUIButton>().onPressCallBack = (_go, b) =>
                    {
                        if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.coinArena, go);
                        else ToolTipsManager.Instance.HideItemTips();
                    };
                }
                break;
            // Exp rows get no icon or press handler, only the count label below; types not listed
            // in this switch are treated the same way.
            case Def.GoodsResType.exp:
                break;
            case Def.GoodsResType.money:
                {
                    go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money));
                    go.GetComponent<FUIButton>().onPressCallBack = (_go, b) =>
                    {
                        if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.money, go);
                        else ToolTipsManager.Instance.HideItemTips();
                    };
                }
                break;
            case Def.GoodsResType.rmb:
                {
                    go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb));
                    go.GetComponent<FUIButton>().onPressCallBack = (_go, b) =>
                    {
                        if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.rmb, go);
                        else ToolTipsManager.Instance.HideItemTips();
                    };
                }
                break;
        }
        // Every row shows its count, including exp and unlisted types; for example, a row [type,
        // id, 5] shows "5".
        go.GetComponentInChildren<UILabel>().text = count.ToString();
    }


    public void InitComfirmGetPointsView(string index)
    {
        // index is the config key. rwardArr holds integer rows laid out as [0]=resource type,
        // [1]=id, [2]=count; a row [type, 2001, 3] becomes AddRewardItem(type, "2001", 3).
        var rewards = Config.get<ArenaPointsRewardConfig>(index).rwardArr;
        for (int i = 0; i < rewards.Length; i++)
        {
            AddRewardItem((Def.GoodsResType)rewards[i][0], rewards[i][1].ToString(), rewards[i][2]);
        }
        itemRoot.repositionNow = true;

        // Each init replaces the callback, and the closure keeps the rewards array from this call.
        SureBtn.OnClickCallback = delegate (GameObject Go)
        {
            for (int i = 0; i < rewards.Length; i++)
            {
                // Coin, exp, money and rmb rows are added through AddMoneyByType, and item rows go
                // into the bag by id string. Any other type is displayed but not granted.
                switch ((Def.GoodsResType)rewards[i][0])
                {
                    case Def.GoodsResType.coinArena:
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinArena, rewards[i][2]);
                        break;
                    case Def.GoodsResType.item:
                        BagModel.inst.AddItem(rewards[i][1].ToString(), rewards[i][2]);
                        break;
                    case Def.GoodsResType.exp:
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.exp, rewards[i][2]);
                        break;
                    case Def.GoodsResType.money:
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, rewards[i][2]);
                        break;
                    case Def.GoodsResType.rmb:
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, rewards[i][2]);
                        break;
                }
            }
            // The view closes only after every row has been applied.
            Close();
        };
    }
}
