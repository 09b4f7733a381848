/*
 * Shows a paged handbook of role equipment cards inside a parent HandBookView, with left tabs that
 * filter by quality and a details panel for a single card. OnShow builds the card list from config
 * sorted by quality, wires the paging and detail-arrow buttons, and calls InitData. InitData adds
 * the tabs to the parent, and UpdateCards rebuilds the grid for the current filter and page at
 * eight cards per page. Clicking a card opens the details panel, and SetData fills it. The panel's
 * arrows step through the whole sorted list and wrap at both ends, while the page and filter state
 * live in this widget's fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandBookRoleEquipCardView : BaseViewWidgets
{
    /// <summary>
    /// Left-tab filter: 0 shows every card, and 1 to MAX_QUALITY show only cards whose Quality
    /// equals the value plus one.
    /// </summary>
    private int mCurLeftType = 0;

    /// <summary>
    /// Zero-based page shown in the grid; it is reset to 0 whenever a tab is clicked.
    /// </summary>
    private int mCurPageIndex = 0;
    /// <summary>
    /// Number of cards that match the current filter, not a page count; UpdateCards recounts it,
    /// and the paging code compares it against multiples of eight.
    /// </summary>
    private int mCurPageTotal = 0;

    public UIGrid UI_Root;
    public GameObject UI_Template;

    public FUIButton UI_LeftBtn;
    public FUIButton UI_RightBtn;
    public FUILabel UI_PageLabel;

    public const int MAX_QUALITY = 4;

    private Transform lookDetails;
    private FUIButton closeBtn;
    private FUITexture cardBg;
    private FUITexture cardTex;
    private FUILabel detailsName;
    private FUILabel detailsCanUse;
    private FUILabel detailsFight;
    private FUILabel detailsProps;
    private FUILabel detailsSkill;

    private FUIButton leftBtn;
    private FUIButton rightBtn;
    /// <summary>
    /// Every card from the show config, sorted by Quality; the details arrows walk this whole list
    /// whatever tab is active.
    /// </summary>
    private List<RoleEquipCardItemCfg> allCard;
    /// <summary>
    /// Card shown in the details panel; the arrow handlers look it up in allCard to find its
    /// neighbour.
    /// </summary>
    private RoleEquipCardItemCfg data;

    protected override void Awake()
    {
        base.Awake();

        UI_Root = find<UIGrid>("Root");
        UI_Template = find("Item");
        UI_LeftBtn = find<FUIButton>("PageLeft");
        UI_RightBtn = find<FUIButton>("PageRight");
        UI_PageLabel = find<FUILabel>("PageIndex");

        lookDetails = find<Transform>("LookDetails");
        closeBtn = find<FUIButton>("LookDetails/close");
        cardBg = find<FUITexture>("LookDetails/Card/Enabled/Bg");
        cardTex = find<FUITexture>("LookDetails/Card/Enabled/Tex");
        detailsName = find<FUILabel>("LookDetails/Details/Name");
        detailsCanUse = find<FUILabel>("LookDetails/Details/CanUseRoles");
        detailsFight = find<FUILabel>("LookDetails/Details/FightValue");
        detailsProps = find<FUILabel>("LookDetails/Details/Props");
        detailsSkill = find<FUILabel>("LookDetails/Details/Skill");

        leftBtn = find<FUIButton>("LookDetails/L");
        rightBtn = find<FUIButton>("LookDetails/R");
    }

    protected override void OnShow()
    {
        base.OnShow();
        closeBtn.OnClickCallback = go => { lookDetails.gameObject.SetActive(false); };
        // Each CardList entry becomes a card whose DB property supplies the item config used in
        // the rest of this class.
        var cardCfgs = Config.get<RoleEquipCardShow>("1").CardList;
        allCard = new List<RoleEquipCardItemCfg>();
        for (int i = 0; i < cardCfgs.Length; i++)
        {
            allCard.Add(new RoleEquipCard.CardData(cardCfgs[i].ToString(), null,0,1).DB);
        }
        // OrderBy is a stable sort, so cards of equal quality keep their config order.
        allCard = allCard.OrderBy(c => c.Quality).ToList();
        UI_LeftBtn.OnClickCallback = OnClickPageLeft;
        UI_RightBtn.OnClickCallback = OnClickPageRight;

        int index = 0;
        leftBtn.OnClickCallback = go =>
        {
            index = allCard.IndexOf(data);//获取被选中是第几个
            // Stepping left from the first card wraps to the last one.
            if (index == 0)
            {
                data = allCard[allCard.Count - 1];
                SetData(data);
                return;
            }
            data = allCard[index - 1];
            SetData(data);
        };
        rightBtn.OnClickCallback = go =>
        {
            index = allCard.IndexOf(data);//获取被选中是第几个
            // Stepping right from the last card wraps to the first; with five cards, right from
            // index 4 shows index 0.
            if (index == allCard.Count - 1)
            {
                data = allCard[0];
                SetData(data);
                return;
            }
            data = allCard[index + 1];
            SetData(data);
        };
        InitData();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // OnDisable removes the tabs, so re-enabling a view that already has a parent adds them
        // again.
        if (ParentView != null)
            InitData();
    }

    private void InitData()
    {
        HandBookView parentHand = (HandBookView)ParentView;

        // Tab 0 is the all-cards tab; each tab's name holds the filter value that OnClickLeftTab
        // parses back with ToInt.
        var tab = parentHand.AddLeftTab(Lang.get("AwardTipsView_tips18"), false);
        tab.name = 0.ToString();
        tab.OnClickCallback = OnClickLeftTab;

        for (int i = 1; i <= MAX_QUALITY; i++)
        {
            // Tab i uses the quality label for i+1, the same offset UpdateCards applies to
            // Quality; only the last tab passes true.
            tab = parentHand.AddLeftTab(Lang.get("reviationheroQuality_" + (i + 1)), i == MAX_QUALITY);
            tab.name = i.ToString();
            tab.OnClickCallback = OnClickLeftTab;
        }

        UpdateCards();
    }

    protected override void OnDisable()
    {
        (ParentView as HandBookView).ClearLeftTab();
        base.OnDisable();
    }


    /// <summary>
    /// 下一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPageRight(GameObject go)
    {
        // There is no next page when the filtered count fits in the pages up to the current one;
        // with 16 cards on page index 1, 16 <= 16 and nothing happens.
        if (mCurPageTotal <= (mCurPageIndex + 1) * 8)
            return;

        mCurPageIndex++;
        UpdateCards();
    }


    private void OnClickCard(GameObject go)
    {
        lookDetails.gameObject.SetActive(true);
        string idValue = go.name;
        // The card object's name is the config id set in UpdateCards, so the details come from the
        // config table and not from allCard.
        data = GameConfig.get<RoleEquipCardItemCfg>(idValue);
        SetData(data);
    }

    /// <summary>
    /// 上一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPageLeft(GameObject go)
    {
        if (mCurPageIndex <= 0)
            return;
        mCurPageIndex--;
        UpdateCards();
    }

    private void OnClickLeftTab(GameObject go)
    {
        // Resetting the page keeps a shorter filtered list from being shown at an out-of-range
        // page.
        mCurPageIndex = 0;
        mCurLeftType = go.name.ToInt();
        UpdateCards();
    }

    private void UpdateCards()
    {
        (ParentView as HandBookView).SelectLeftTab(mCurLeftType);

        GameUtils.TransfClearChilds(UI_Root.transform);
        mCurPageTotal = 0;
        for (int i = 0; i < allCard.Count; i++)
        {
            RoleEquipCardItemCfg cfg = allCard[i];
            if (mCurLeftType != 0 && cfg.Quality != mCurLeftType + 1)
            {
                continue;
            }
            // Every matching card is counted, even when it is off-page, so the total stays right
            // for the label and the right arrow.
            mCurPageTotal++;

            // Cards before the current page are skipped; on page index 2 the first 16 matches are
            // passed over.
            if (mCurPageTotal <= mCurPageIndex * 8)
            {
                continue;
            }
            // The grid holds at most eight cards; later matches are counted but not created.
            if (UI_Root.transform.childCount >= 8)
            {
                continue;
            }

            GameObject go = GameUtils.AddChild(UI_Template, UI_Root.transform);
            // OnClickCard reads this id back from the name.
            go.name = cfg.id;
            go.SetActive(true);
            UIEventListener.Get(go).onClick = OnClickCard;
            find<FUITexture>(go, "Border").load("RoleEquipCard/CardBorder/" + cfg.Quality);
            find<FUITexture>(go, "Icon").load(cfg.Icon);
            find<FUILabel>(go, "Name").text = cfg.Name;
        }
        UI_Root.Reposition();

        // The label shows the page number over ceil(total/8): 17 cards give 3 pages, 16 give 2,
        // and 0 cards show 1/0.
        UI_PageLabel.text = (mCurPageIndex + 1) + "/" + ((mCurPageTotal % 8 == 0) ? mCurPageTotal / 8 : mCurPageTotal / 8 + 1);
        if (mCurPageIndex > 0)
            UI_LeftBtn.gameObject.SetActive(true);
        else
            UI_LeftBtn.gameObject.SetActive(false);
        // The right arrow shows only when cards remain after this page, which is the same test
        // OnClickPageRight applies.
        if ((mCurPageIndex + 1) * 8 < mCurPageTotal)
            UI_RightBtn.gameObject.SetActive(true);
        else
            UI_RightBtn.gameObject.SetActive(false);

    }

    private void SetData(RoleEquipCardItemCfg data)
    {

        cardBg.load("RoleEquipCard/CardBorder/" + data.Quality);
        cardTex.load(data.Icon);
        detailsName.text = data.Name;
        detailsCanUse.text = string.Join("，", data.CanUseRoleStr);
        // The fight value is read from a card built from the config id.
        detailsFight.text = new RoleEquipCard.CardData(data.id, data.id,0,1).FightValue.ToString();
        string tempStr = "";
        int averageLine = 0;
        string[] arr;//属性值库存数组
        // A copy of PropsUp is edited, so the merges below never change the config's own
        // dictionary.
        Dictionary<string, string[]> PropsUp = new Dictionary<string, string[]>(data.PropsUp);
        string[] PHurtAddKey = null, MHurtAddKey=null;
        // Property values are per star and indexed by Star-1, so a 1-star card reads element 0.
        data.PropsUp.TryGetValue("PHurtAdd", out PHurtAddKey);
        data.PropsUp.TryGetValue("MHurtAdd", out MHurtAddKey);
        // When the physical and magic damage bonuses are equal at this star, they are shown as one
        // HurtAdd line that carries the physical array.
        if (PHurtAddKey != null && MHurtAddKey != null)
        {
            //判断两个属性的伤害值是否一致如果一致则重新添加一个属性，如果不一致则不做修改
            if (PHurtAddKey[data.Star - 1].Equals(MHurtAddKey[data.Star - 1]))
            {
                PropsUp.Remove("PHurtAdd");
                PropsUp.Remove("MHurtAdd");
                PropsUp.Add("HurtAdd", PHurtAddKey);
            }
        }
        string[] PBeHurtAddKey = null, MBeHurtAddKey=null;
        data.PropsUp.TryGetValue("BePHurtAttackAdd", out PBeHurtAddKey);
        data.PropsUp.TryGetValue("BeMHurtAttackAdd", out MBeHurtAddKey);
        // The same merge applies to the damage-taken bonuses, giving one BeHurtAttackAdd line.
        if (PBeHurtAddKey != null && MBeHurtAddKey != null)
        {
            //判断两个属性的伤害值是否一致如果一致则重新添加一个属性，如果不一致则不做修改
            if (PBeHurtAddKey[data.Star - 1].Equals(MBeHurtAddKey[data.Star - 1]))
            {
                PropsUp.Remove("BePHurtAttackAdd");
                PropsUp.Remove("BeMHurtAttackAdd");
                PropsUp.Add("BeHurtAttackAdd", PBeHurtAddKey);
            }
        }

        foreach (KeyValuePair<string, string[]> kv in PropsUp)
        {
            // Attack strength entries are never listed.
            if (kv.Key == "PAttackStrength" || kv.Key == "MAttackStrength")
                continue;
            arr = kv.Value;
            string valueStr = "";

            // These keys are stored as percent times 100, so a raw 1550 is shown as 15.5%, rounded
            // to two decimals.
            if (kv.Key == "CritHurt" || kv.Key == "DodgeMax" || kv.Key == "DamageBack" || kv.Key == "ResistCritHurt" ||
                kv.Key == "BlockMax" || kv.Key == "HitMax" || kv.Key == "IgnoreArmor" || kv.Key == "Shunt" || kv.Key == "HurtAdd" || kv.Key=="BeHurtAttackAdd")
            {
               double valueDouble =arr[data.Star - 1].ToInt() / 100.0f;
               valueStr = FMath.Round(valueDouble, 2) + "%";
            }
            else
            {
                // All other values are shown as whole numbers.
                valueStr = arr[data.Star - 1].ToInt().ToString();
            }
            tempStr += Lang.get(kv.Key) + ":   " + "+" + valueStr + "\n";
            averageLine++;
        }
        // Drops the final newline left by the loop.
        detailsProps.text = tempStr.Substring(0, tempStr.Length - 1); ;
        detailsSkill.text = data.SkillDesc[0];
        // Calls any OnAnchor method on the skill label's GameObject after its text has changed.
        detailsSkill.gameObject.SendMessage("OnAnchor");
    }
}
