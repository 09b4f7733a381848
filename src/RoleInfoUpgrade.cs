/*
 * Shows a role's level and experience and lets the player feed experience items to it, with one
 * item type per row in a grid. OnInitUpgradeData builds the item list from every RoleBuyExpConfig
 * entry: it uses bag stacks where the player holds them and zero-count placeholders otherwise,
 * sorts them, then builds the rows after a short delay. OneKeyUpgrade spends items from the
 * high-value end until the experience target is reached. It records the usage through
 * HeroRoleModel and BagModel, then broadcasts events that OnRefreshRoleInfo and OpenUpgradeTips
 * answer. Closing through the mask sends the queued grade-up. A UseExpErrorHaHa event rebuilds the
 * view from BagModel's copy of the role.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Lorbebex;
using System.Linq;

public class RoleInfoUpgrade : BaseViewWidgets
{
    public FUITexture role_Icon;
    public FUILabel role_Name;
    public FUILabel role_Lv;
    public FUILabel role_MaxExp;
    public FUIProgress role_Exp;
    /// <summary>
    /// Text label inside the experience bar, found under role_Exp in Awake.
    /// </summary>
    private FUILabel mRoleExpLabel;
    public FUILabel cotent_Tips;
    public UIGrid content_Sort;
    public FUIButton content_Tools;
    public FUIButton content_Btn;
    public FUILabel content_BtnLabel;
    public UIScrollView content;
    public GameObject mask;

    private RoleData roleData;
    /// <summary>
    /// One entry per RoleBuyExpConfig key, in ascending order of the first property value. Its
    /// indexes match grid child order in InstTools and UpdateExpItems.
    /// </summary>
    private List<ItemData> toolsInfo;
    /// <summary>
    /// The level the role had before the latest one-key upgrade. After spending, OneKeyUpgrade
    /// compares it with the role's level to decide whether to play level-up feedback.
    /// </summary>
    private int roleLv;

    private Transform m_StageDecoration;
    private GameObject m_starPerefab;
    private GameObject m_starParent;

    private UISprite m_bottom;

    private Vector3[] m_evenNumbersPos = new Vector3[] {
			 new Vector3 (-10f, -48f, 0f),
			 new Vector3 (10f, -48f, 0f),
			 new Vector3 (-30f, -41f, 0f),
			 new Vector3 (30f, -41f, 0f)
		};

    private Vector3[] m_oddNumbersPos = new Vector3[] {//数量为奇数时
            new Vector3 (0f, -50f, 0f),
            new Vector3 (-18f, -47f, 0f),
            new Vector3 (18f, -47f, 0f),
            new Vector3 (-32f, -27.3f, 0f),
            new Vector3 (32f, -27.3f, 0f)
        };
    private Transform m_headInfo;

    /// <summary>
    /// Maps an item sid to its grid row. It is filled only inside the delayed callback in
    /// InstTools.
    /// </summary>
    private Dictionary<string, GameObject> m_toolsInfoDic;
    private string mRoleSid;
    /// <summary>
    /// Rows built by InstTools. OnRefreshRoleData passes new role data to each row without
    /// rebuilding it.
    /// </summary>
    private List<RoleInfoUpgradeTool> m_RoleInfoUpgradeToolList = new List<RoleInfoUpgradeTool>();

    protected override void Awake()
    {
        base.Awake();
        Utils.FindObj<FUILabel>(transform, "Content/TiShi").text = Lang.get("appointCountUse");
        this.role_Icon = Utils.FindObj<FUITexture>(transform, "Content/RoleInfo/HeadInfo/Icon");
        this.role_Name = Utils.FindObj<FUILabel>(transform, "Content/RoleInfo/Name");
        this.role_Lv = Utils.FindObj<FUILabel>(transform, "Content/RoleInfo/Lv");
        this.role_MaxExp = Utils.FindObj<FUILabel>(transform, "Content/RoleInfo/MaxLv");
        this.role_Exp = Utils.FindObj<FUIProgress>(transform, "Content/RoleInfo/Exp");
        mRoleExpLabel = role_Exp.transform.Find("Label").GetComponent<FUILabel>();
        this.cotent_Tips = Utils.FindObj<FUILabel>(transform, "Content/RoleInfo/Tips");
        this.content_Sort = Utils.FindObj<UIGrid>(transform, "Content/Tools/Sort");
        this.content_Tools = Utils.FindObj<FUIButton>(transform, "Content/Tools/tool");
        this.content_Btn = Utils.FindObj<FUIButton>(transform, "Content/Btn");
        this.content_BtnLabel = Utils.FindObj<FUILabel>(transform, "Content/Btn/Label");
        this.content = Utils.FindObj<UIScrollView>(transform, "Content/Tools");
        this.mask = Utils.FindObj<Transform>(transform, "Mask").gameObject;
        this.m_StageDecoration = Utils.FindObj<Transform>(transform, "Content/RoleInfo/HeadInfo/Decoration");
        m_starParent = transform.Find("Content/RoleInfo/HeadInfo/StarContent").gameObject;
        m_starPerefab = transform.Find("Content/RoleInfo/HeadInfo/Star").gameObject;
        m_bottom = Utils.FindObj<UISprite>(transform, "Content/RoleInfo/HeadInfo/Bottom");

        m_headInfo = transform.Find("Content/RoleInfo/HeadInfo");
    }

    protected override void Start()
    {
        base.Start();
        role_MaxExp.text = Lang.get("skillIsLimit");
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (null != panel)
        {
            // The panel starts fully transparent. The TweenAlpha added in OnShow fades it in.
            panel.alpha = 0f;
        }
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UseExpErrorHaHa, UseExpMessageError, false, false);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // These handlers and listeners are bound again each time the view is shown.
        content_Btn.OnClickCallback = OneKeyUpgrade;
        UIEventListener.Get(mask).onClick = OnCloseWin;
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleInfoUpgradeRefresh, OnRefreshRoleInfo, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleInfoMaxExp, OnRoleMaxExp, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RoleInfoUpgradeTips, OpenUpgradeTips, false, false);
        GuideDoSomething();
        TweenAlpha tweenAlpha = this.gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0;
        tweenAlpha.to = 1f;
        tweenAlpha.duration = 0.5f;
        // Slides in from the left to the origin over the same 0.5 s as the fade.
        transform.localPosition = new Vector3(-129.39f, 0f, 0f);
        iTween.MoveTo(this.gameObject, Vector3.zero, 0.5f);
    }

    void GuideDoSomething()
    {
        // The 0.55 s delay lands just after the 0.5 s show tween before the guide system is told
        // the module is ready.
        DelayRun(0.55f, () => {
            GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroInfoUpgrade);
        });
    }

    void OnRefreshRoleInfo(params object[] args)
    {
        if (args == null || args.Length == 0)
            return;
        // args[0] must be a RoleData. OneKeyUpgrade sends one; the argument-less dispatch in
        // UseExpMessageError stops at the check above.
        RoleData roleData = (RoleData)args[0];
        InitRoleBaseInfo(roleData);
    }

    void OnCloseWin(GameObject go)
    {
        // Sends the grade-up request for items queued with AddPropToList, then closes.
        HeroRoleModel.inst.SendGradeUp();
        Close();
    }

    void InitRoleBaseInfo(RoleData roleData)
    {
        role_Icon.load(roleData.baseData.icon, () =>
        {
            role_Icon.MakePixelPerfect();
        });
        role_Name.text = roleData.baseData.name;
        role_Lv.text = "Lv." + roleData.Lv;
        SetRoleExp(roleData.Exp);
        m_bottom.spriteName = GameUtils.GetRoleStage2SpriteName(roleData.Stage);
        UISprite right = m_StageDecoration.Find("right").GetComponent<UISprite>();
        UISprite left = m_StageDecoration.Find("left").GetComponent<UISprite>();
        right.spriteName = GameUtils.GetRoleStageSpriteName(roleData.Stage);
        right.MakePixelPerfect();
        left.spriteName = right.spriteName;
        left.MakePixelPerfect();
        // Star children are cleared and not rebuilt here. The head block is then drawn at 0.7
        // scale.
        Utils.clearChildImmediate(m_starParent.transform);
        m_headInfo.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }

    public void OnRefreshRoleData(RoleData roleData)
    {
        // Unlike OnInitUpgradeData, this keeps the item list and rows and only pushes the new role
        // data into them.
        roleLv = roleData.Lv;
        this.roleData = roleData;
        InitRoleBaseInfo(roleData);
        cotent_Tips.text = Lang.get("OtherResHeroRoleWidgets_tips20");
        content_BtnLabel.text = Lang.get("oneKeyUpgrade");
        if (roleData.Exp == roleData.GetMaxExp() - 1)
        {
            OnRoleMaxExp();
        }
        for (int i = 0; i < m_RoleInfoUpgradeToolList.Count; i++)
        {
            m_RoleInfoUpgradeToolList[i].OnSetRoleData(roleData);
        }

    }

    /// <summary>
    /// Full setup: it resets the row map, fills toolsInfo and schedules the row build. The role's
    /// sid is kept so UseExpMessageError can fetch the role again later.
    /// </summary>
    public void OnInitUpgradeData(RoleData roleData)
    {
        mRoleSid = roleData.Sid;
        m_toolsInfoDic = new Dictionary<string, GameObject>();
        roleLv = roleData.Lv;
        this.roleData = roleData;
        InitRoleBaseInfo(roleData);
        cotent_Tips.text = Lang.get("OtherResHeroRoleWidgets_tips20");
        content_BtnLabel.text = Lang.get("oneKeyUpgrade");
        toolsInfo = new List<ItemData>();
        List<ItemData> tools = BagModel.inst
            .GetItemsByType(ItemType.Consume, ItemChildType.ExpLiquid);
        bool have;
        Dictionary<string, ConfigData> infos = Config.getConfig<RoleBuyExpConfig>();
        // For each configured experience item, the matching bag stack is used if the player has
        // one; otherwise a zero-count placeholder is added so the row still appears. Example:
        // config keys A and B with only A held gives A with its real count and B with 0.
        foreach (string key in infos.Keys)
        {
            have = false;
            for (int i = 0; i < tools.Count; i++)
            {
                if (tools[i].sid == key)
                {
                    toolsInfo.Add(tools[i]);
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                ItemData itemData = new ItemData(key);
                itemData.sid = key;
                itemData.count = 0;
                toolsInfo.Add(itemData);
            }
        }
        // Ascending by the first property value, which OneKeyUpgrade reads as the experience one
        // item gives.
        toolsInfo = toolsInfo.OrderBy(s => s.baseData.propValue[0][0].ToLong()).ToList();
        ShowUpgradeRoleLevel();
        if (roleData.Exp == roleData.GetMaxExp() - 1)
        {
            OnRoleMaxExp();
        }
    }

    /// <summary>
    /// Reads level and experience from the roleData field, so callers set that field first. On
    /// level 1 the bar runs from 0 to GetLvNeedExp(1) and shows v. On higher levels it shows
    /// progress inside the current level: with thresholds 100 for Lv-1 and 250 for Lv and Exp 180,
    /// it shows 80/150.
    /// </summary>
    void SetRoleExp(long v)
    {
        role_Exp.gameObject.SetActive(true);
        role_Lv.gameObject.SetActive(true);
        mRoleExpLabel.gameObject.SetActive(true);
        role_MaxExp.gameObject.SetActive(false);
        if (roleData.Lv - 1 <= 0)
        {
            float lvExp = roleData.GetLvNeedExp(roleData.Lv);
            role_Exp.SetMaxValue(lvExp);
            role_Exp.SetValue(v);
            mRoleExpLabel.setText(v + "/" + lvExp);
            return;
        }
        // At the role's own level cap, the level and experience text hide and the cap label shows.
        // At or beyond the global role cap, the bar is drawn full and the method returns.
        if (roleData.Lv == roleData.MaxLv)
        {
            mRoleExpLabel.gameObject.SetActive(false);
            role_Lv.gameObject.SetActive(false);
            role_MaxExp.gameObject.SetActive(true);
            if (roleData.Lv >= HeroRoleModel.inst.RoleMaxLv)
            {
                role_Exp.SetMaxValue(1);
                role_Exp.SetValue(1);
                return;
            }
            // When the cap also equals the user's max level, the cap label moves to the bar's
            // height and the bar is hidden.
            if (UserInfoModel.inst.MaxLevel == roleData.Lv)
            {
                Vector3 pos = role_MaxExp.transform.localPosition;
                pos.y = role_Exp.transform.localPosition.y;
                role_MaxExp.transform.localPosition = pos;
                role_Exp.gameObject.SetActive(false);
            }
            int levelExp = roleData.GetLvNeedExp(roleData.Lv) - roleData.GetLvNeedExp(roleData.Lv - 1);
            long mExp = roleData.Exp - roleData.GetLvNeedExp(roleData.Lv - 1);
            role_Exp.SetMaxValue(levelExp);
            role_Exp.SetValue(mExp);
        }
        else
        {
            float levelExp = roleData.GetLvNeedExp(roleData.Lv) - roleData.GetLvNeedExp(roleData.Lv - 1);
            float mExp = roleData.Exp - roleData.GetLvNeedExp(roleData.Lv - 1);
            role_Exp.SetMaxValue(levelExp);
            role_Exp.SetValue(mExp);
            mRoleExpLabel.setText(mExp + "/" + levelExp);
        }
    }

    void ShowUpgradeRoleLevel()
    {
        // An empty list only changes the tip. InstTools still runs and hides any old rows.
        if (toolsInfo.Count <= 0)
        {
            cotent_Tips.text = Lang.get("noTool");
        }
        InstTools(content_Sort, toolsInfo);
    }

    private void InstTools(UIGrid content_Sort, List<ItemData> toolsInfo)
    {
        // Runs after 0.1 s. It reuses grid children by index, clones content_Tools for any extra
        // rows and hides leftover children beyond the list. When sids repeat, the map keeps the
        // first row.
        DelayRun(0.1f, () =>
        {
            m_toolsInfoDic.Clear();
            m_RoleInfoUpgradeToolList.Clear();
            int childCount = content_Sort.transform.childCount;
            for (int i = 0; i < toolsInfo.Count; i++)
            {
                GameObject go;
                if (i < childCount)
                    go = content_Sort.transform.GetChild(i).gameObject;
                else
                    go = NGUITools.AddChild(content_Sort.gameObject, content_Tools.gameObject);
                go.SetActive(true);
                go.GetComponent<UIDragScrollView>().scrollView = content;
                RoleInfoUpgradeTool roleInfoUpgradeTool = go.GetComponent<RoleInfoUpgradeTool>();
                if (roleInfoUpgradeTool == null)
                    roleInfoUpgradeTool = go.AddComponent<RoleInfoUpgradeTool>();
                roleInfoUpgradeTool.InitTool(toolsInfo[i], roleData, content_Sort);
                m_RoleInfoUpgradeToolList.Add(roleInfoUpgradeTool);
                if (!m_toolsInfoDic.ContainsKey(toolsInfo[i].sid))
                {
                    m_toolsInfoDic.Add(toolsInfo[i].sid, go);
                }
            }
            for (int i = toolsInfo.Count; i < childCount; i++)
            {
                content_Sort.transform.GetChild(i).gameObject.SetActive(false);
            }

            content_Sort.Reposition();
        });
    }

    void OnRoleMaxExp(params object[] args)
    {
    }

    /// <summary>
    /// Works through toolsInfo from the end, so from the highest experience value down. It takes
    /// only as many of each item as needed to reach needExp, which is GetLvNeedExp(MaxLv - 1), and
    /// stops once the target is met. roleData.Exp is raised locally as items are counted.
    /// </summary>
    void OneKeyUpgrade(GameObject go)
    {
        if (toolsInfo == null || toolsInfo.Count <= 0)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("noTool"), Vector3.zero);
            return;
        }
        if (roleData.Lv >= roleData.MaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
            Lang.get("cantOverUserLv"), Vector3.zero);
            return;
        }
        int needExp = roleData.GetLvNeedExp(roleData.MaxLv - 1);
        bool isHave = true;
        bool isGo = false;
        int itemCount;
        for (int i = toolsInfo.Count - 1; i > -1; i--)
        {
            itemCount = 0;
            int itemNum = toolsInfo[i].count;
            // Empty stacks are skipped. isHave turns false only when the lowest-value item, the
            // last one checked, is empty.
            if (itemNum <= 0)
            {
                if (i == 0)
                    isHave = false;
                continue;
            }
            int itemExp = Utils.StrToInt(toolsInfo[i].baseData.propValue[0][0]);
            itemCount = NeedExpItemCount(needExp, roleData.Exp, itemExp);
            // Uses the computed count if the stack covers it, otherwise the whole stack.
            if (itemCount < itemNum)
            {
                roleData.Exp += itemExp * itemCount;
            }
            else
            {
                itemCount = itemNum;
                roleData.Exp += itemExp * itemCount;
            }
            // roleMaxLv is the level RoleExpConfig gives for needExp. Reaching that level or that
            // experience ends the loop after this item has been recorded.
            int roleMaxLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), needExp);
            if (roleData.Lv >= roleMaxLv || roleData.Exp >= needExp)
            {
                OnRoleMaxExp();
                isGo = true;
            }
            // Usage is queued in HeroRoleModel and removed from the bag. SendGradeUp below sends
            // the whole batch.
            HeroRoleModel.inst.AddPropToList(roleData.Sid, toolsInfo[i].sid, itemCount);
            BagModel.inst.RemoveItem(toolsInfo[i].baseData.id, itemCount);
            // InstTools fills the map after its 0.1 s delay. Rows not built yet are skipped here.
            GameObject toolRow;
            if (m_toolsInfoDic.TryGetValue(toolsInfo[i].sid, out toolRow))
                toolRow.GetComponent<RoleInfoUpgradeTool>().SetCount(toolsInfo[i].count);
            if (isGo)
            {
                break;
            }
        }
        HeroRoleModel.inst.SendGradeUp();
        GlobalEvent.dispatch(eEventName.RoleInfoUpgradeRefresh, roleData);
        // A level rise starts the level-up effect, a hero info refresh and a fighting power tip.
        // roleLv then catches up so the next press compares against the new level.
        if (roleLv < roleData.Lv)
        {
            GlobalEvent.dispatch(eEventName.RoleInfoUpgradeTips);
            GlobalEvent.dispatch(eEventName.HeroRoleInfoRefresh, true, Def.ePropType.end);
            roleLv = roleData.Lv;
            GlobalEvent.dispatch(eEventName.FightTipsShow, roleData.ChangeFighting, new Vector3(-310f, 0f));
        }
        if (!isHave)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("noTool"), Vector3.zero);
        }
        // Rows are re-initialised so they show the reduced counts.
        UpdateExpItems();
    }

    /// <summary>
    /// Rounds up so the last item covers the remainder. Example: needExp 1000, nowExp 250 and exp
    /// 300 give v 750, then 750/300 = 2 with remainder 150, so 3 items. It returns 0 when the
    /// target is already met.
    /// </summary>
    int NeedExpItemCount(long needExp, long nowExp, long exp)
    {
        long v = needExp - nowExp;
        if (v <= 0)
            return 0;
        int count = (int)(v / exp);
        if (v % exp != 0)
            count++;
        return count;
    }

    private void OpenUpgradeTips(params object[] args)
    {
        // Any earlier effect is removed first so level-up effects don't stack. The new one is
        // removed after 1.5 s unless the icon is gone by then.
        if (role_Icon.transform.Find("LevelUp"))
        {
            Destroy(role_Icon.transform.Find("LevelUp").gameObject);
        }
        var go = Loader.getUIEffect("LevelUp3/LevelUp3").gameObject;
        go.name = "LevelUp";
        go.transform.SetParent(role_Icon.transform, false);
        SetTimeout.add(1.5f, () =>
        {
            if (null == role_Icon)
                return;
            if (role_Icon.transform.Find("LevelUp"))
            {
                Destroy(role_Icon.transform.Find("LevelUp").gameObject);
            }
        });
    }

    /// <summary>
    /// Updates rows in place by index with the new counts, and stops at the first index past the
    /// grid's children.
    /// </summary>
    void UpdateExpItems()
    {
        Transform effectParent = content_Sort.transform;
        int childCount = effectParent.childCount;
        RoleInfoUpgradeTool go;
        for (int i = 0; i < toolsInfo.Count; i++)
        {
            if (i >= childCount)
                return;
            go = effectParent.GetChild(i).GetComponent<RoleInfoUpgradeTool>();
            if (go != null)
                go.InitTool(toolsInfo[i], roleData, content_Sort);
        }
    }


    void UseExpMessageError(params object[] args)
    {
        // The role is fetched from BagModel using the sid stored at init. The grid is cleared,
        // then the list and rows are rebuilt.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(mRoleSid);
        Utils.clearChild(content_Sort.transform);
        OnInitUpgradeData(roleData);
        GlobalEvent.dispatch(eEventName.RoleInfoUpgradeRefresh);
    }
}
