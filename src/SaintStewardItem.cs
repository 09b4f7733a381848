/*
 * Draws one row of the steward list from a StewardData entry. SetView stores the entry and hides
 * every state panel and the settings button. It then shows the red dot at most once, loads the
 * cost item and turns on one of three panels in priority order: locked, finished or active. In the
 * active panel, SwitchDataType fills the count label for each type and re-shows the settings
 * button for a few types. The toggle button flips IsSteward and saves it to PlayerPrefs under the
 * config's storeKey, and the settings button opens StewardSheZiView with the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Def;

/// <summary>
/// 圣域管理列表项脚本
/// </summary>
public class SaintStewardItem : BaseViewWidgets
{

    [ViewComponentBindAttribute(AbsolutePath = "title/Label")]
    public FUILabel UI_Label;
    [ViewComponentBindAttribute(AbsolutePath = "tips")]
    public FUILabel UI_tips;
    [ViewComponentBindAttribute(AbsolutePath = "Label")]
    public Transform UI_XiaoHao;
    [ViewComponentBindAttribute(AbsolutePath = "Label/Scroll View/Grid")]
    public UIGrid UI_Grid;
    [ViewComponentBindAttribute(AbsolutePath = "type1")]
    public Transform UI_type1;
    [ViewComponentBindAttribute(AbsolutePath = "type3")]
    public Transform UI_type3;
    [ViewComponentBindAttribute(AbsolutePath = "type4")]
    public Transform UI_type4;
    [ViewComponentBindAttribute(AbsolutePath = "type4/Label")]
    public FUILabel type4Label;
    [ViewComponentBindAttribute(AbsolutePath = "type1/button")]
    public FUIButton oneTypeBtn;
    [ViewComponentBindAttribute(AbsolutePath = "type3/Label")]
    public FUILabel Type3Label;
    [ViewComponentBindAttribute(AbsolutePath = "type1/Label2")]
    public FUILabel Type1Label;
    [ViewComponentBindAttribute(AbsolutePath = "type1/button/Sprite")]
    public GameObject Type1Toggle;
    [ViewComponentBindAttribute(AbsolutePath = "shezhi")]
    public FUIButton SheZi;
    [ViewComponentBindAttribute(AbsolutePath = "red")]
    public GameObject Red;


    /// <summary>
    /// Entry last passed to SetView. UpdataView, ShowRed, the toggle and the settings button all
    /// act on it, so SetView must run before any of them.
    /// </summary>
    private StewardData Data;
    public StewardDataType itemType;
    protected override void Start()
    {
        base.Start();
        // Callbacks are wired once here. The handlers read Data at click time, so they follow
        // whatever entry SetView last stored.
        oneTypeBtn.OnClickCallback = oneTypeBtnOnClick;
        SheZi.OnClickCallback = SheZiOnClick;
    }

    void SheZiOnClick(GameObject go)
    {
        // The settings panel is created under the root view, not under this row, and receives the
        // same StewardData object, so changes it makes to the entry are seen here.
        StewardSheZiView w = GetWidgets<StewardSheZiView>(ViewInfo.TransfDic["shezi"], RootView.transform);
        w.SetItem(Data);
    }

    /// <summary>
    /// Redraws the row from the stored entry, so changed fields such as Count or IsOver show
    /// without passing the data again.
    /// </summary>
    public void UpdataView()
    {
        SetView(Data);
    }

    public void ShowRed()
    {
        // Clearing the flag while showing the dot means the next SetView on this entry hides the
        // dot again.
        Data.IsRed = false;
        Red.SetActive(true);
    }

    public void SetView(StewardData data)
    {
        // Every optional panel is hidden first so nothing from a previous entry stays visible; the
        // branches below turn back on only what this entry needs.
        this.gameObject.SetActive(true);
        UI_type4.gameObject.SetActive(false);
        UI_type1.gameObject.SetActive(false);
        UI_type3.gameObject.SetActive(false);
        SheZi.gameObject.SetActive(false);
        Data = data;
        itemType = data.type;
        // The red dot is shown once per flag. IsRed is cleared as soon as it is displayed, so a
        // second SetView on the same entry hides it.
        if (data.IsRed)
        {
            Red.SetActive(true);
            data.IsRed = false;
        }
        else
        {
            Red.SetActive(false);
        }
        UI_Label.text = data.baseData.name;
        // With a cost of 0 the cost area is hidden. Otherwise the grid is emptied before one item
        // is added, so repeated SetView calls do not stack icons.
        if (Data.consume == 0)
        {
            UI_XiaoHao.gameObject.SetActive(false);
        }
        else
        {
            UI_XiaoHao.gameObject.SetActive(true);
            Utils.clearChild(UI_Grid.transform);
            CommonItem _item = this.GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], UI_Grid.transform);
            ItemUtils.LoadAwardItem(_item, Data.consumeData, new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_Size = 0.7f
            }, (_go, _info) => { });

        }
        UI_tips.text = data.baseData.tips;
        // The guild-level lock is checked first and only for GroupBoss, against the lv of
        // SociatyActivityConfig entry "2". For example, if that lv is 3 and the guild is at 2,
        // this message wins even when the entry is also over.
        if (data.type == StewardDataType.GroupBoss && SociatySystemModel.s_instance.SociatyLv < Config.get<SociatyActivityConfig>("2").lv)
        {
            UI_type4.gameObject.SetActive(true);
            type4Label.text = Lang.get("SaintStewar_Tips_50", Config.get<SociatyActivityConfig>("2").lv);
        }
        else if (Data.baseData.openLV > UserInfoModel.inst.Lv)
        {
            // The player-level lock applies when openLV is above the player's level. For example,
            // with openLV 30 and level 25 the row shows the lock text with 30.
            UI_type4.gameObject.SetActive(true);
            type4Label.text = Lang.get("SaintStewar_Tips_10", Data.baseData.openLV);
        }
        else if (Data.IsOver)
        {
            // This is the finished state. ItsukiSara uses its own message and every other type
            // shares one.
            UI_type3.gameObject.SetActive(true);
            if (Data.type == StewardDataType.ItsukiSara)
                Type3Label.text = Lang.get("SaintStewar_Tips_51");
            else
                Type3Label.text = Lang.get("SaintStewar_Tips_11");
        }
        else
        {
            UI_type1.gameObject.SetActive(true);
            // In the active state, the check mark mirrors the saved IsSteward choice before the
            // type-specific label is filled.
            Type1Toggle.gameObject.SetActive(Data.IsSteward);
            SwitchDataType();
        }
    }

    /// <summary>
    /// Picks the label text key by type and passes Count and maxCount as its arguments. Types with
    /// the same key show the same wording, for example 3 of 5 used. Null and unlisted types leave
    /// the label as it was.
    /// </summary>
    void SwitchDataType()
    {
        switch (Data.type)
        {
            // The label is left untouched here, so it keeps whatever text an earlier entry set.
            case StewardDataType.Null:
                break;
            case StewardDataType.GoldCall:
                Type1Label.text = Lang.get("SaintStewar_Tips_7", Data.Count, Data.maxCount);
                break;
            case StewardDataType.DiamondCall:
                Type1Label.text = Lang.get("SaintStewar_Tips_7", Data.Count, Data.maxCount);
                break;
            case StewardDataType.SpecialCall:
                Type1Label.text = Lang.get("SaintStewar_Tips_7", Data.Count, Data.maxCount);
                break;
            case StewardDataType.ForceCall:
                Type1Label.text = Lang.get("SaintStewar_Tips_7", Data.Count, Data.maxCount);
                break;

            case StewardDataType.EliteFB:
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.CommonFB:
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.GoldPointing:
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.SkillUp:
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.MicrocosmOutburst:
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.JJC:
                // JJC, Astrogeddon and StoleTest are the only types that bring back the settings
                // button SetView hid.
                SheZi.gameObject.SetActive(true);
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;
            case StewardDataType.Astrogeddon:
                SheZi.gameObject.SetActive(true);
                Type1Label.text = Lang.get("SaintStewar_Tips_26", Data.Count, Data.maxCount);
                break;

            case StewardDataType.GuardAthena:
                Type1Label.text = Lang.get("SaintStewar_Tips_29", Data.Count, Data.maxCount);
                break;

            case StewardDataType.BossChallenge:
                Type1Label.text = Lang.get("SaintStewar_Tips_27", Data.Count, Data.maxCount);
                break;
            case StewardDataType.Maze:
                Type1Label.text = Lang.get("SaintStewar_Tips_27", Data.Count, Data.maxCount);
                break;
            case StewardDataType.StoleTest:
                SheZi.gameObject.SetActive(true);
                Type1Label.text = Lang.get("SaintStewar_Tips_27", Data.Count, Data.maxCount);
                break;

            case StewardDataType.ItsukiSara:
                // ItsukiSara shows no count text.
                Type1Label.text = string.Empty;
                break;
            case StewardDataType.GroupDonate:
                Type1Label.text = Lang.get("SaintStewar_Tips_28", Data.Count, Data.maxCount);
                break;
            case StewardDataType.GroupBoss:
                // GroupBoss passes only Count, with no maximum.
                Type1Label.text = Lang.get("SaintStewar_Tips_38", Data.Count);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Flips the choice in memory and writes 1 or 0 to PlayerPrefs under the config's storeKey, so
    /// it survives a restart. Only the check mark is updated; the rest of the row is not redrawn.
    /// </summary>
    private void oneTypeBtnOnClick(GameObject go)
    {
        Data.IsSteward = !Data.IsSteward;
        if (Data.IsSteward)
        {
            PlayerPrefs.SetInt(Data.baseData.storeKey, 1);
            Type1Toggle.gameObject.SetActive(true);
        }

        else
        {
            PlayerPrefs.SetInt(Data.baseData.storeKey, 0);
            Type1Toggle.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Holds the state of one steward entry. The constructor fills only the config-derived fields;
/// Count, the flags and consumeData keep their defaults (0, false, null) until assigned.
/// </summary>
public class StewardData
{
    public int id;
    public AwardData consumeData;
    public bool IsSteward;
    public bool IsDrawAward;
    public bool IsOver;
    public bool IsReply;
    public StewardDataType type;
    public int Count;
    public bool IsRed;
    public int maxCount;
    public SaintStewardConfig baseData;
    public int consume;

    public StewardData(SaintStewardConfig config)
    {
        baseData = config;
        // The config's numeric type is cast directly to the enum, so a value with no named member
        // becomes an unnamed StewardDataType and falls to SwitchDataType's default case.
        type = (StewardDataType)config.type;
        maxCount = config.MaxCount;
        consume = config.consume;
    }
}


/// <summary>
/// Collects numeric reward totals plus two lists. Each list starts empty, so items can be added
/// without a null check.
/// </summary>
public class SaintStewardAwardData
{
    public long exp;
    public long glob;
    public int diamond;
    public long soulStar;
    public List<AwardData> AwardList = new List<AwardData>();
    public List<RoleEquipCard.CardData> CardList = new List<RoleEquipCard.CardData>();
}
