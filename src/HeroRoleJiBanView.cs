/*
 * Lists a hero's JiBan entries and shows a hover tip for member heroes. ShowJiBan looks up the
 * role's RoleJiBanConfig, refreshes the role info widget, clears the table and resets the scroll.
 * It then builds one row per configured item, and each row holds the item's text and its member
 * heroes. Tables are repositioned by coroutines after a frame, and Finish runs only after the
 * outer table is repositioned. Unowned member heroes are grayed, and pressing one opens the
 * composite view for its summon stone. Pressing an owned hero toggles a JiBanHeroTipsView, which
 * follows the pressed icon every Update.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class HeroRoleJiBanView : BaseViewWidgets
{
    private UITable Table;
    private UIScrollView Scroll;
    private GameObject Hero;
    private GameObject Item;
    private Transform RoleInfo;
    private Transform RoleInfoContainer;
    private Transform RoleTips;

    public HeroRoleInfo HeroRoleInfo;
    
    private JiBanHeroTipsView heroTipsView;
    private RoleConfig mRolecfg;

    public override void Init()
    {
        base.Init();
        Scroll = this.find<UIScrollView>(transform, "Content/Scroll");
        Table = this.find<UITable>(transform, "Content/Scroll/Table");
        Hero = transform.Find("temp/hero").gameObject;
        Item = transform.Find("temp/Item").gameObject;
        this.RoleInfo = this.ViewInfo.TransfDic["roleInfo"];
        RoleInfoContainer = find("Bottom").transform;
        RoleTips = this.ViewInfo.TransfDic["heroTips"]; 
    }

    public void ShowJiBan(RoleConfig role)
    {
        mRolecfg = role;
        // A role without a JiBan config only logs a warning and leaves the current table contents
        // in place.
        if(!GameConfig.contains<RoleJiBanConfig>(mRolecfg.Sid))
        {
            Log.warning(mRolecfg.Sid, "羁绊未配置");
            return;
        }
        ShowRoleInfo();
        RoleJiBanConfig cfg = GameConfig.get<RoleJiBanConfig>(mRolecfg.Sid);
        Utils.clearChild(Table.transform);
        // Resetting the scroll position, the local position and the panel clip offset makes the
        // rebuilt list start from the top.
        Scroll.ResetPosition();
        Scroll.transform.localPosition = Vector3.zero;
        Scroll.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        for (int i = 0; i < cfg.items.Length; i++)
        {
            // Item ids without their own config are skipped silently.
            if(GameConfig.contains<RoleJiBanItemConfig>(cfg.items[i]))
            {
                InitOneJiBan(GameConfig.get<RoleJiBanItemConfig>(cfg.items[i]));
            }
        }
        StartCoroutine(WaitReposTable());
    }

    private void ShowRoleInfo()
    {
        // The info widget is created once and reused on later calls.
        if(HeroRoleInfo)
        {
            this.HeroRoleInfo.UpdateData(Def.ePropType.end);
        }
        else
        {
            this.HeroRoleInfo = this.GetWidgets<HeroRoleInfo>(RoleInfo, RoleInfoContainer, null);
            this.HeroRoleInfo.UpdateData(Def.ePropType.end);
        }
    }

    IEnumerator WaitReposTable()
    {
        // Unity treats a yielded int as a one-frame wait, so the 2 here and the 1 in
        // WaitReposItemTable both wait a single frame.
        yield return 2;
        Table.repositionNow = true;
        Finish();
    }

    private void InitOneJiBan(RoleJiBanItemConfig cfg)
    {
        GameObject go = NGUITools.AddChild(Table.gameObject, Item);
        go.name = cfg.id;
        FUILabel lblAddProp = this.find<FUILabel>(go.transform, "title");
        FUILabel lblName = this.find<FUILabel>(go.transform, "name");
        FUILabel lblProp = this.find<FUILabel>(go.transform, "name/prop");
        UITable heroTable = this.find<UITable>(go.transform, "hero/Table");
        UISprite heroBg = this.find<UISprite>(go.transform, "hero");
        Transform lb = lblAddProp.transform.Find("jihuo");
        Transform lbnojh = go.transform.Find("hero/noJihuo");
        // When the entry is fully active, the "jihuo" marker shows. Otherwise "noJihuo" shows, and
        // the hero background grows by 30 to fit it.
        bool jhOver = HeroRoleModel.inst.CheckHeroSingleJiBanOver(cfg);
        lb.gameObject.SetActive(jhOver);
        lbnojh.gameObject.SetActive(!jhOver);
        if(!jhOver) heroBg.height += 30;
        // Bracketed hex codes are NGUI color tags, and [-] ends the color.
        lblName.setText("[6B3F10]" + mRolecfg.name + ": [-]");
        string aprop = GetAddProp(cfg);
        lblAddProp.setText(cfg.name);
        lblProp.setText(aprop);
        for (int i = 0; i < cfg.heros.Length; i++)
        {
            GameObject heroGo = NGUITools.AddChild(heroTable.gameObject, Hero);
            LoadHero(cfg.heros[i], heroGo.transform);
        }
        heroTable.repositionNow = true;
        // The row's own table is repositioned a frame later, after the hero table inside it has
        // laid out.
        StartCoroutine(WaitReposItemTable(go.GetComponent<UITable>()));
    }

    IEnumerator WaitReposItemTable(UITable table)
    {
        yield return 1;
        if(table != null) table.repositionNow = true;
    }

    private void LoadHero(string sid, Transform hero)
    {
        // The object is named by sid even without a RoleConfig. In that case it gets no icon,
        // label or press handler.
        hero.name = sid;
        if (GameConfig.contains<RoleConfig>(sid))
        {
            RoleConfig rdata = GameConfig.get<RoleConfig>(sid);
            FUITexture fhero = hero.GetComponent<FUITexture>();
            FUILabel lblHeroName = this.find<FUILabel>(hero, "name");
            fhero.load(rdata.icon);
            RoleData bagRole = BagModel.inst.GetRoleDataBySid(sid);
            FUIButton hbt = fhero.GetComponent<FUIButton>();
            // A hero not in the bag gets a gray name, the disabled button state and a gray icon.
            if (bagRole == null)
            {
                lblHeroName.setText("[767676]" + rdata.name + "[-]");
                hbt.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                fhero.SetGray(true);
            }
            else
            {
                lblHeroName.setText("[572D04]" + rdata.name + "[-]");
                hbt.SetBttonDisableState(UIButtonColor.State.Normal, false);
            }
            // b is true on press and false on release. Releasing always closes an open tip, so a
            // tip stays up only while an owned hero is held.
            hbt.onPressCallBack = delegate(GameObject go, bool b)
            {
                if (b)
                {
                    if (bagRole == null)
                    {
                        RoleSummonConfig summonCfg = GameConfig.get<RoleSummonConfig>(rdata.Sid);
                        // Unlike a slot click, the model receives the summon stone id, false and
                        // slot -1.
                        HeroRoleModel.inst.SetMRoleEquipInfo(summonCfg.stoneId, 1, rdata, false, -1);
                        if (BaseView.getView<CompositeAndEquipmentView>())
                        {
                            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewRefresh);
                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow, true);
                        } 
                        
                    }
                    else
                    {
                        if (null == heroTipsView)
                        {
                            // The tip is parented to this view and tracks the pressed icon.
                            heroTipsView = this.GetWidgets<JiBanHeroTipsView>(RoleTips, transform, null);
                            heroTipsView.Show(go, rdata, bagRole);
                        }
                        else
                        {
                            heroTipsView.Close();  
                            heroTipsView = null;
                        } 

                    }                                       
                }
                else
                {
                    if (null != heroTipsView)
                    {
                        heroTipsView.Close();
                        heroTipsView = null;
                    }
                }
            };
        }
    }

    
    /// <summary>
    /// fixProp and percentProp hold pairs of property key and value. When the entry is fully
    /// active, the key is brown and "+value" is green. Otherwise the whole pair is brown.
    /// </summary>
    private string GetAddProp(RoleJiBanItemConfig cfg)
    {
        string temp = string.Empty;
        bool jhOver = HeroRoleModel.inst.CheckHeroSingleJiBanOver(cfg);
        int i = 0;
        if (cfg.fixProp != null && cfg.fixProp.Length != 0)
        {
            for (i = 0; i < cfg.fixProp.Length; i++)
            {
                // i counts skipped entries too, so the layout follows the raw index. Each even
                // index above 0 starts a new line, and each odd index gets a spacer. For example,
                // shown entries 0, 1 and 2 give "A+x    B+y" on one line and "C+z" on the next.
                if (!GameUtils.IsShowProp(cfg.fixProp[i][0])) continue;
                if (i > 0 && i%2 == 0) temp += "\n";
                if (i > 0 && i % 2 == 1) temp += "                ";
                if (jhOver) temp += "[6B3F10]"
                                                    + Lang.get(cfg.fixProp[i][0])
                                                    + "[-][38C03E]+" + cfg.fixProp[i][1] + "[-]";
                else temp += "[6B3F10]"
                                                    + Lang.get(cfg.fixProp[i][0])
                                                    + "+" + cfg.fixProp[i][1] + "[-]";
            }
        }
        // A line break separates the two sections only when the fixed section produced text.
        if (!string.IsNullOrEmpty(temp))
            temp += "\n";
        if (cfg.percentProp != null && cfg.percentProp.Length != 0)
        {
            for (i = 0; i < cfg.percentProp.Length; i++)
            {
                if (!GameUtils.IsShowProp(cfg.percentProp[i][0])) continue;
                if (i > 0 && i%2 == 0) temp += "\n";
                // Percent entries use an 8-space spacer where fixed entries use 16.
                if (i > 0 && i % 2 == 1) temp += "        ";
                if (jhOver) temp += "[6B3F10]"
                                            + Lang.get(cfg.percentProp[i][0])
                                            + "[-][38C03E]+" + cfg.percentProp[i][1] + "[-]";
                else temp += "[6B3F10]"
                                            + Lang.get(cfg.percentProp[i][0])
                                            + "+" + cfg.percentProp[i][1] + "[-]";
            }
        }
        return temp;
    }
}

/// <summary>
/// 
/// 羁绊系统中的英雄悬浮提示
/// 
/// </summary>

public class JiBanHeroTipsView : BaseViewWidgets
{
    /// <summary>
    /// Floating tip for a JiBan member hero, showing the hero's name, description, level or chip
    /// progress, and an item icon.
    /// </summary>
    private UIPanel mPanel;

    private FUILabel mName;
    private FUILabel mHave;
    private FUILabel mLv;
    private FUILabel mDesc;

    private Transform Item;
    private Transform mItem;
    private Transform parentTrans;

    public override void Init()
    {
        base.Init();
        mPanel = GetComponent<UIPanel>();
        Item = transform.Find("Content/TitleContent/item");

        mName = this.find<FUILabel>(transform, "Content/TitleContent/NameLabel");
        mHave = this.find<FUILabel>(transform, "Content/TitleContent/have");
        mLv = this.find<FUILabel>(transform, "Content/TitleContent/UserLevel");
        mDesc = this.find<FUILabel>(transform, "Content/DesLabel");

        // Depth 1100 keeps the tip drawn above the list panel.
        mPanel.depth = 1100;
        mItem = this.ViewInfo.TransfDic["item"];
    }

    protected override void Update()
    {
        base.Update();
        // Each frame the tip follows the pressed icon's position, with its local x pinned to -80.
        if (parentTrans)
        {
            transform.position = parentTrans.position;
            transform.localPosition = new Vector3(-80, transform.localPosition.y);
        }

    }

    public void Show(GameObject parent, RoleConfig role, RoleData roleData)
    {
        transform.position = parent.transform.position;
        transform.localPosition = new Vector3(-80, transform.localPosition.y);
        parentTrans = parent.transform;
        
        mName.setText(role.name);
        mDesc.setText(role.descEx);
        // An owned hero shows its level and hides the "have" object. An unowned hero shows chip
        // progress instead.
        if (roleData != null)
        {
            mHave.gameObject.SetActive(false);
            mLv.setText(Lang.get("ScriptLang_319") + roleData.Lv);
        }
        else
        {
            mHave.gameObject.SetActive(true);
            ItemData existChip = BagModel.inst.GetItemBySid(GameUtils.GetRoleStoneId(role.Sid));
            RoleSummonConfig summonCfg = GameConfig.get<RoleSummonConfig>(role.Sid);
            // With no chips in the bag, only the required count is shown. Otherwise the text shows
            // owned over needed, e.g. "12/30".
            if (existChip == null)
            {
                mLv.setText(Lang.get("ScriptLang_320") + summonCfg.needChips);
            }
            else
            {
                mLv.setText(Lang.get("ScriptLang_321") + existChip.count + "/" + summonCfg.needChips);
            }
        }

        // A new CommonItem is created from the "item" template under the title item at each Show
        // and drawn at 0.8 scale.
        CommonItem cItem = GetWidgets<CommonItem>(mItem, Item);
        cItem.InitCommonItem(CommonItemType.ROLE,new CommonRoleInfo(role) {C_Size = 0.8f});

    }

}
