/*
 * Draws one day cell of the login reward strip. InitDay caches the cell's child widgets, stores
 * the day's data and the parent view, and picks a layout from the day's display award. Currencies
 * and items use the item root, while heroes and cards use the role root with stars. Clicking the
 * cell asks the parent view to list that day's rewards. The view calls Check after a claim to
 * update the claimed marker.
 */
using UnityEngine;
using static Def;
public class LoginActivityDay : MonoBehaviour
{

    FUILabel sDay;
    UISprite sStage;
    FUIButton sShowDay;

    FUILabel sItemNum;
    GameObject sItemCursh;
    FUITexture sItemIcon;

    FUITexture sRoleIcon;
    Transform sRoleStarRoot;
    GameObject sGetHint;

    Transform sItemRoot;
    Transform sHeroRoot;

    Transform sTransform;

    LoginActivityData mDayData;

    LoginActivityView mParentView;



    /// <summary>
    /// This relies on Init having run already, because sShowDay is only set there. The view calls
    /// InitDay right after AddComponent, and that is before Unity runs Start.
    /// </summary>
    void Start()
    {
        sShowDay.OnClickCallback = NowDayShowEvent;
    }

    /// <summary>
    /// Guards Init so that widget lookups run only once even if InitDay is called again on the same
    /// cell.
    /// </summary>
    bool mInit = false;

    void Init()
    {
        if (mInit) return;

        mInit = true;

        sTransform = transform;

        sDay = Utils.FindObj<FUILabel>(sTransform, "name");
        sStage = Utils.FindObj<UISprite>(sTransform, "stage");
        sShowDay = GetComponent<FUIButton>();

        sItemRoot = sTransform.Find("item");

        sItemNum = Utils.FindObj<FUILabel>(sItemRoot, "count");
        sItemCursh = sItemRoot.Find("piece").gameObject;
        sItemIcon = Utils.FindObj<FUITexture>(sItemRoot, "icon");

        sHeroRoot = sTransform.Find("role");
        sRoleIcon = Utils.FindObj<FUITexture>(sHeroRoot, "icon");
        sRoleStarRoot = sHeroRoot.Find("star");

        sGetHint = sTransform.Find("get").gameObject;

    }


    /// <summary>
    /// 初始化一天的属性
    /// </summary>
    /// <param name="data"></param>
    public void InitDay(LoginActivityData data,LoginActivityView root)
    {
        Init();
        mDayData = data;
        mParentView = root;
        // Show sets the claimed marker from mDayData.get. The line below then overrides it with
        // NOW >= id, so the model's NOW has the last word.
        Show();

        sDay.text = Lang.get("login_activity_day", data.id.ToString());
        sGetHint.SetActive(LoginActivityModel.inst.NOW >= data.id);
    }

    void Show() {
        var award = mDayData.GetShowItem();
        // A day with no display award hides both roots and shows only the claimed marker.
        if (award == null)
        {
            sItemRoot.gameObject.SetActive(false);
            sHeroRoot.gameObject.SetActive(false);
            sGetHint.gameObject.SetActive(mDayData.get);
            return;
        }

        // The second argument of each call is the frame quality used to build the
        // "stagekuang_{quality}" sprite name, so rmb gives "stagekuang_5". Award types not listed
        // here leave both roots in whatever state they were in before.
        switch (award.mAwardType)                   //奖励类型
        {
            case AwardType.hero_exp:          //英雄经验

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.exp, ""), 2, award.m_heroExpInfo.exp);
                break;
            case AwardType.role_money:          //玩家金币

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.money, ""), 4, award.m_gold);
                break;

            case AwardType.role_exp:          //玩家经验

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.exp, ""), 2, award.mRoleInfo.exp.ToInt());
                break;
            case AwardType.rmb:          //钻石

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.rmb, ""), 5, award.m_money);


                break;
            case AwardType.guard_money:          //神谕

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.coinAthena, ""), 4, award.m_guard_money);


                break;

            case AwardType.arena_money:          //圣殿币


                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.coinArena, ""), 4, award.m_arena_money);

                break;

            case AwardType.nebula:          //星魂

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.starSoul, ""), 4, award.mRoleInfo.starSoul);

                break;

            case AwardType.stone:          //圣石


                ItemMessageShow(award.m_stoneInfo.baseData, award.m_stoneInfo.count);

                break;

            case AwardType.hero:

                RoleMessageShow(award.m_heroModelInfo, 5);

                break;

            case AwardType.prop:          //道具

                ItemMessageShow(award.mItemData.baseData, award.mItemData.count);

                break;
            case AwardType.securities:

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.Ticket, ""), 4, award.m_ticket);

                break;
            case AwardType.army_money:

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.coinSociaty, ""), 4, award.m_armyMoney);

                break;
            case AwardType.arena_some_money:

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.CoinArenaMore, ""), 4, award.m_arenaMore_money);

                break;
            case AwardType.role_vipexp:

                CommonMessageShow(GameUtils.GetIconPathByGoodsResType(GoodsResType.vipExp, ""), 4, (int)award.mCount);

                break;
            case AwardType.force_card:      //战力卡

                CardMessageShow(award.mCardData);
                break;
        }

        sGetHint.gameObject.SetActive(mDayData.get);
    }

    /// <summary>
    /// 道具信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="num"></param>
    void ItemMessageShow(ItemConfig data, int num)
    {
        // Items tied to a role show that role's icon, nudged to (2,9) and forced to 120x120 once
        // loaded. Other items keep their icon at native pixel size.
        if (!string.IsNullOrEmpty(data.roleId))
        {
            sItemIcon.transform.localPosition = new Vector3(2, 9);
            sItemIcon.load(GameConfig.get<RoleConfig>(data.roleId).icon, ()=> {
                sItemIcon.width = 120;
                sItemIcon.height = 120;
            });
        }
        else
        {
            sItemIcon.load(data.icon, () => {
                sItemIcon.MakePixelPerfect();
            });
        }
        sItemNum.text = num.ToString();

        // Saint stone and equipment chip items show the piece marker.
        var isDebris = data.childType == ItemChildType.saintStone || data.childType == ItemChildType.equipChip;

        sItemCursh.SetActive(isDebris);
        sStage.spriteName = string.Format("stagekuang_{0}", data.quality);
        sItemRoot.gameObject.SetActive(true);
        sHeroRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 星魂装备卡
    /// </summary>
    /// <param name="data"></param>
    void CardMessageShow(RoleEquipCard.CardData data)
    {

        sRoleIcon.load(data.DB.Icon);

        // A star of 0 or less falls back to the configured star. Exactly one child of the star
        // root is turned on, the one at index star-1, so star 3 shows child 2. A star outside
        // 1..childCount shows none.
        int star = data.Star <= 0 ? data.DB.Star : data.Star;

        for (int i = 0; i < sRoleStarRoot.childCount; i++)
        {
            sRoleStarRoot.GetChild(i).gameObject.SetActive(star == i + 1);
        }
        sStage.spriteName = string.Format("stagekuang_{0}", data.DB.Quality);
        sItemRoot.gameObject.SetActive(false);
        sHeroRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// 英雄信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="quality"></param>
    void RoleMessageShow(HeroModelInfo data, int quality)
    {
        sRoleIcon.load(data.baseData.icon);

        // Same star rule as for cards, except the fallback is the hero's original star and the
        // frame quality comes from the caller (5 for heroes).
        int star = data.star <= 0 ? data.baseData.originalStar : data.star;

        for (int i = 0; i < sRoleStarRoot.childCount; i++)
        {
            sRoleStarRoot.GetChild(i).gameObject.SetActive(star == i + 1);
        }
        sStage.spriteName = string.Format("stagekuang_{0}", quality);
        sItemRoot.gameObject.SetActive(false);
        sHeroRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// 普通显示，金币等
    /// </summary>
    /// <param name="iconPath"></param>
    /// <param name="quality"></param>
    /// <param name="num"></param>
    void CommonMessageShow(string iconPath, int quality, int num)
    {
        // The icon is loaded with no resize callback, and the piece marker is always hidden for
        // currencies.
        sItemIcon.load(iconPath);
        sItemNum.text = num.ToString();
        sItemCursh.SetActive(false);
        sStage.spriteName = string.Format("stagekuang_{0}", quality);
        sItemRoot.gameObject.SetActive(true);
        sHeroRoot.gameObject.SetActive(false);
    }


    void NowDayShowEvent(GameObject go)
    {
        // Lets the player preview any day; the parent view makes that day the current one for the
        // claim button.
        mParentView.ShowGiveItem(mDayData);
    }

    /// <summary>
    /// 检查更新
    /// </summary>
    public bool Check(int id)
    {
        // Only the cell whose day matches the id updates its claimed marker. It returns true so
        // that the caller can stop scanning.
        if (mDayData != null && mDayData.id == id)
        {
            sGetHint.SetActive(LoginActivityModel.inst.NOW >= mDayData.id);
            return true;
        }

        return false;
    }
}
