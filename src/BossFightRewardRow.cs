/*
 * Fills one difficulty row of a boss fight reward list. The caller passes a difficulty number, a
 * list of rewards and the owning scroll view; the row sets its label, links its drag handler to
 * that scroll view, and clones a hidden template once per reward under a table. Each reward is
 * read as [resource type, id, count]. Items look up their icon, frame and fragment marker by id,
 * while the other handled types use a fixed icon per type. Once the clones exist, the row's
 * collider is collapsed, then resized a tenth of a second later to the measured widget bounds, and
 * the table is told to reposition.
 */
using UnityEngine;

public class BossFightRewardRow : MonoBehaviour
{
	UITable rewardRoot;
	Transform rewardTemplate;
	UILabel diffcutLabel;
	UIDragScrollView m_dragScrollView;

	/// <summary>
	/// Resolves the child widgets by path once. InitBossFightRewardRow uses all of them, so it must
	/// only be called after Awake has run.
	/// </summary>
	void Awake()
	{
		rewardRoot = Utils.FindObj<UITable>(transform, "grid");
		rewardTemplate = transform.Find("RewardItem");
		diffcutLabel = Utils.FindObj<UILabel>(transform, "level/Level");
		m_dragScrollView = gameObject.GetComponent<UIDragScrollView>();
    }

    /// <summary>
    /// Index 0 of each entry is cast to the resource type and index 2 is the count; only items also
    /// read index 1 as the config id. Example: {item, 1001, 5} yields a clone showing item 1001's
    /// icon and "5". A type outside the five cases still gets an active clone with the template's
    /// default content. Earlier clones are never removed, so a second call appends to the table.
    /// </summary>
    void AddRewardItem(int[][] rewards)
    {
        for (int i = 0; i < rewards.Length; i++)
        {
            Transform go = Instantiate(rewardTemplate);
            if(go != null)
            {
                go.gameObject.SetActive(true);
                Utils.setParent(go, rewardRoot.transform, true);
                switch((Def.GoodsResType)rewards[i][0])
                {
                    case Def.GoodsResType.item:
                        {
                            ItemConfig ici = GameConfig.get<ItemConfig>(rewards[i][1].ToString());
                            go.GetComponentInChildren<FUITexture>().load(ici.icon);
                            go.Find("Count").GetComponent<UILabel>().text = rewards[i][2].ToString();
                            // Chips and soul stones both reveal the "piece" sprite but with
                            // different sprite names; every other show type leaves that sprite as
                            // the template has it.
                            if (ici.showType == ItemShowType.Chips)
                            {
                                UISprite piece = go.Find("piece").GetComponent<UISprite>();
                                piece.gameObject.SetActive(true);
                                piece.spriteName = "piece";
                            }
                            else if (ici.showType == ItemShowType.SoulStone)
                            {
                                UISprite piece = go.Find("piece").GetComponent<UISprite>();
                                piece.gameObject.SetActive(true);
                                piece.spriteName = "linhunshi";
                            }
                            ItemSpriteInfo itemStage = GameUtils.GetItemStage(ici.id);
                            go.Find("stage").GetComponent<UISprite>().spriteName = itemStage.stage;
                            go.Find("stage/stageBg").GetComponent<UISprite>().spriteName = itemStage.bg;
                            // A press shows the item tooltip and a release hides it. The delegate
                            // captures this iteration's ici, so each clone keeps its own item id.
                            go.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate (GameObject _go, bool b)
                            {
                                if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, _go, ici.id);
                                else ToolTipsManager.Instance.HideItemTips();
                            };
                            break;
                        }
                    case Def.GoodsResType.coinArena:
                        {
                            go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.coinArena));
                            // For non-item types the count goes to the first UILabel found among
                            // the clone's children, not to the "Count" child that items use.
                            go.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            go.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate (GameObject _go, bool b)
                            {
                                if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.coinArena, _go);
                                else ToolTipsManager.Instance.HideItemTips();
                            };
                            break;
                        }
                    case Def.GoodsResType.exp:
                        {
                            go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.exp));
                            go.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            go.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate (GameObject _go, bool b)
                            {
                                if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.exp, _go);
                                else ToolTipsManager.Instance.HideItemTips();
                            };
                            break;
                        }
                    case Def.GoodsResType.money:
                        {
                            go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money));
                            go.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            // Money and rmb switch the frame to "blue_frame", while arena coins
                            // and exp keep the template's frame.
                            go.Find("stage").GetComponent<UISprite>().spriteName = "blue_frame";
                            go.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate (GameObject _go, bool b)
                            {
                                if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.money, _go);
                                else ToolTipsManager.Instance.HideItemTips();
                            };
                            break;
                        }
                    case Def.GoodsResType.rmb:
                        {
                            go.GetComponentInChildren<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb));
                            go.GetComponentInChildren<UILabel>().text = rewards[i][2].ToString();
                            go.Find("stage").GetComponent<UISprite>().spriteName = "blue_frame";
                            go.Find("Texture").GetComponent<FUIButton>().onPressCallBack = delegate (GameObject _go, bool b)
                            {
                                if (b) ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.rmb, _go);
                                else ToolTipsManager.Instance.HideItemTips();
                            };
                            break;
                        }
                }
            }
        }

        // The collider is zeroed first, so until the timeout runs the row has no hit area. The
        // bounds are measured 0.1 seconds later, after the new clones have been in the hierarchy
        // for a while, and the table reposition is requested at the same time.
        BoxCollider coll = gameObject.GetComponent<BoxCollider>();
        coll.center = Vector3.zero;
        coll.size = Vector3.zero;

        SetTimeout.add(0.1f, () => 
        {
            Bounds bds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform);
            coll.size = bds.size;
            coll.center = bds.center;
            rewardRoot.repositionNow = true;
        });

	}

    public void InitBossFightRewardRow(int hard, int[][] rewards,UIScrollView scrollView)
	{
		// The label is the localized difficulty prefix followed by hard converted by
		// NumConvertChinese.
		diffcutLabel.text = Lang.get("tips_difficulty") + GameUtils.NumConvertChinese(hard);
		m_dragScrollView.scrollView = scrollView;
		AddRewardItem(rewards);
	}

}
