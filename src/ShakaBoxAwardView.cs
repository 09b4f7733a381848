/*
 * Lists the guild's box awards, one row per SociatyShakaBoxAwardConfig, each unlocked by a number
 * of RMB card changes and claimable once. Awake looks up the widgets and the award icon template.
 * InitItems then marks and sorts the configs and creates a row per config through InitItemData,
 * which fills the award icons through InitstanceObj and sets the claim button through LoadGetBtn.
 * A claim goes through Get, which on server success records the id, shows the award popup and
 * rebuilds every row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShakaBoxAwardView : BaseViewWidgets 
{
    FUIButton mBack;
    FUILabel RMBChangedTimes;
    UIScrollView itemUiScrollView;
    UIGrid itemUiGrid;
    GameObject itemPrefab;
    Transform awardItem;
    Transform awardRoot;
    public CallBack CloseCallBack;
    /// <summary>
    /// Cleared and refilled by InitItems; it holds the config objects themselves, so marks set on
    /// them stay on the config data returned by GameConfig.
    /// </summary>
    List<SociatyShakaBoxAwardConfig> ConfSorthList;
    protected override void Awake()
    {
        base.Awake();
        mBack = Utils.FindObj<FUIButton>(transform, "Content/closeBtn");
        RMBChangedTimes = Utils.FindObj<FUILabel>(transform, "Content/Info");
        itemUiScrollView = Utils.FindObj<UIScrollView>(transform, "Content/sc");
        itemUiGrid = Utils.FindObj<UIGrid>(transform, "Content/sc/grid");
        itemPrefab = Utils.FindObj<Transform>(transform, "Content/item").gameObject;
        awardRoot = Utils.FindObj<Transform>(transform, "Content/awardRoot");
        // Award icon template taken from the view's transform dictionary; it must be registered
        // under awardItem or the lookup throws.
        awardItem = ViewInfo.TransfDic["awardItem"];
        ConfSorthList = new List<SociatyShakaBoxAwardConfig>();

    }

    /// <summary>
    /// Within this class only the refresh after a claim calls this, so the rows appear only once it
    /// has been called from outside.
    /// </summary>
    public void InitItems(){
        ConfSorthList.Clear();
        RMBChangedTimes.text = Lang.get("Army_ChangeByRMB", SociatySystemModel.s_instance.GetRMBChangeCardTimes().ToString());
        Utils.clearChild(itemUiGrid.transform);
        Dictionary<string, ConfigData> conf = GameConfig.getConfig("SociatyShakaBoxAwardConfig");
        foreach (var v in conf.Values)
        {
            var c = v as SociatyShakaBoxAwardConfig;
            ConfSorthList.Add(c);
            // isGet is written on the config object itself: 1 for claimed, -1 for claimable. A
            // config that is neither keeps whatever isGet it had before, since nothing here resets
            // it.
            if (SociatySystemModel.s_instance.GettedBoxAwardSid.Contains(c.id))
            {
                c.isGet = 1;
            } 
            else if (c.count <= SociatySystemModel.s_instance.GetRMBChangeCardTimes())
            {
                c.isGet = -1;
            }
        }
        // Sorts by isGet, then by required count, so claimable rows (-1) come before claimed ones
        // (1). Example: with 5 card changes and configs needing 3 (claimed), 5 and 8, the row for
        // 5 comes first and the claimed row for 3 comes last if the row for 8 holds 0.
        ConfSorthList = ConfSorthList.OrderBy(a => a.isGet).ThenBy(a => a.count).ToList();
        for (int i = 0; i < ConfSorthList.Count; i++)
        {
            GameObject oj = NGUITools.AddChild(itemUiGrid.gameObject, itemPrefab);
            InitItemData(oj, ConfSorthList[i]);
        }
        itemUiGrid.repositionNow = true;
    }

    /// <summary>
    /// Builds one row: the count label, the award icons inside the row's own scroll view, and the
    /// claim button state. Each config award entry is turned into AwardData by Utils.FormatCfgAward
    /// and then instantiated as an icon in the row's awardRoot grid.
    /// </summary>
    void InitItemData(GameObject item, SociatyShakaBoxAwardConfig config)
    {
        item.SetActive(true);
        FUILabel Info = Utils.FindObj<FUILabel>(item.transform, "Info");
        UIGrid awardRoot = Utils.FindObj<UIGrid>(item.transform, "sc/awardRoot");
        UIScrollView scView = Utils.FindObj<UIScrollView>(item.transform, "sc");
        FUIButton getBtn = Utils.FindObj<FUIButton>(item.transform, "getBtn");
        Info.text = Lang.get("Army_ChangeTimes", config.count.ToString());
 
        FUILabel labelTxt = getBtn.transform.Find ("Label").GetComponent<FUILabel>();
        scView.ResetPosition();
        LoadGetBtn(getBtn, config);
        List<AwardData> awardDatas = new List<AwardData>();
        for (int i = 0; i < config.awards.Length; i++)
        {
            awardDatas.Add(Utils.FormatCfgAward(config.awards[i]));
        }
        for (int i = 0; i < awardDatas.Count; i++)
        {
            InitstanceObj(awardDatas[i], awardRoot, awardItem.gameObject);
        }
        // This flags the outer list grid, not the row's own awardRoot grid.
        itemUiGrid.repositionNow = true;
    }
    /// <summary>
    /// 如果当前总共冲抽卡次数大于这个礼包所需的次数，并且没有领取则可以领取
    /// </summary>
    /// <param name="getBtn"></param>
    /// <param name="config"></param>
    void LoadGetBtn(FUIButton getBtn, SociatyShakaBoxAwardConfig config)
    {
        // Three states: already claimed shows the claimed text and disables; a reached count
        // enables with the get text; an unreached count shows the get text but disabled. The click
        // handler is bound in every state.
        FUILabel labelTxt = getBtn.transform.Find("Label").GetComponent<FUILabel>();
        if (SociatySystemModel.s_instance.GettedBoxAwardSid.Contains(config.id))
        {
            labelTxt.text = Lang.get("Army_getted");
            getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            if (config.count <= SociatySystemModel.s_instance.GetRMBChangeCardTimes())
            {
                labelTxt.text = Lang.get("get");
                getBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
            else
            {
                labelTxt.text = Lang.get("get");
                getBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            }
        }

        getBtn.OnClickCallback = (arg0) =>
        {
            Get(config, getBtn);
        };
    }

    /// <summary>
    /// Instantiates the icon template under table and attaches a new CommonItem, then picks the
    /// item kind from the award type: currencies map to a GoodsResType with the amount read from
    /// the matching AwardData field, prop shows the item with its count, hero shows the role. A
    /// type with no case leaves the CommonItem uninitialized.
    /// </summary>
    void InitstanceObj(AwardData award, UIGrid table, GameObject awardItem)
    {
        GameObject item = NGUITools.AddChild(table.gameObject, awardItem);
        Def.GoodsResType resType = Def.GoodsResType.None;
        CommonItem commonItem = item.AddComponent<CommonItem>();
        float size = 0.9f;
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_guard_money, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.arena_some_money:
                resType = Def.GoodsResType.CoinArenaMore;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arenaMore_money, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arena_money, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.nebula:
                resType = Def.GoodsResType.starSoul;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.securities:
                resType = Def.GoodsResType.Ticket;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_ticket, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.role_exp:
                resType = Def.GoodsResType.exp;
                // Experience is held as a string on mRoleInfo and converted with Utils.StrToInt.
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, Utils.StrToInt(award.mRoleInfo.exp), true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.prop:
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.hero:
                commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
            case AwardType.army_money:
                resType = Def.GoodsResType.coinSociaty;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_armyMoney, true, 1) { C_IsClick = true, C_Size = size, C_ShowTips = true });
                break;
        }
    }

    protected override void Start()
    {
        base.Start();
        // CloseCallBack runs before Close, and only when it is set.
        mBack.OnClickCallback = (arg0) =>
        {
            if (CloseCallBack != null)
                CloseCallBack();
            Close();
        };
    }
    /// <summary>
    /// A null config id is sent as an empty string. On success the id string returned by the
    /// server, not config.id, is added to GettedBoxAwardSid. The button is then set to claimed, the
    /// config's awards are shown in a popup and the whole list is rebuilt, which moves the claimed
    /// row through the isGet sort.
    /// </summary>
    void Get(SociatyShakaBoxAwardConfig config, FUIButton getButton){
        GameNetBase.getNet<SociatySystemNet>().GetShakaBoxAward(
            config.id??"",
            (string str) =>
            {
                SociatySystemModel.s_instance.GettedBoxAwardSid.Add(str);
                FUILabel labelTxt = getButton.transform.Find("Label").GetComponent<FUILabel>();
                labelTxt.setText(Lang.get("Army_getted"));
                getButton.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                List<AwardData> awardDatas = new List<AwardData>();
                for (int i = 0; i < config.awards.Length; i++)
                {
                    awardDatas.Add(Utils.FormatCfgAward(config.awards[i]));
                }
                // The popup template comes from the transform dictionary entry GetAwardView and is
                // parented to this view.
                var mCommonGetAwardView = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform);
                mCommonGetAwardView.ShowAwards(awardDatas);
                // Rebuilding reruns the marks and the sort and creates fresh rows, so the button
                // changes above last only until the new rows replace them.
                RefreshUI();
            }
            );
    }

    /// <summary>
    /// A refresh is a full rebuild through InitItems.
    /// </summary>
    private void RefreshUI() {
        InitItems();
    }


}
