/*
 * Builds an item detail popup from an item config. It lists heroes that use the item, and then
 * either the places the item can be obtained or the materials needed to make it. Sections that do
 * not apply are destroyed rather than hidden, and the outer table is repositioned a frame later so
 * the layout closes the gaps. Tapping a route can record a history entry so the player can come
 * back to this item.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
/// <summary>
/// 道具详情界面
/// </summary>
public class BagItemDetailView : BaseViewWidgets
{
    public string CureItemId = "";
    UITable ViewTable;
    UITable HerosTable;
    UITable DetailTable;
    UITable ComposeTable;
    GameObject Heros;
    GameObject Detail;
    GameObject Compose;
    GameObject HeroTemplate;
    GameObject getWayItemTemplate;
    Transform ItemTemplate;
    GameObject mask;

    GameObject mTipsPanel;
    FUILabel mTipsLabel;
    UILabel mTipsName;

    Transform m_Transform;
    Transform mHeroItemCommonTemp;
    /// <summary>
    /// Caches section roots, tables, the tip panel and row templates by path. The tip panel starts
    /// hidden and is only shown when no recipe is found.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Transform = base.transform;
        Detail = this.transform.Find("Scroll/Table/Detail").gameObject;
        Compose = this.transform.Find("Scroll/Table/Compose").gameObject;
        Heros = this.transform.Find("Scroll/Table/Heros").gameObject;
        ViewTable = this.transform.Find("Scroll/Table").GetComponent<UITable>();
        HerosTable = this.transform.Find("Scroll/Table/Heros/Table").GetComponent<UITable>();
        DetailTable = this.transform.Find("Scroll/Table/Detail/Scroll/Table").GetComponent<UITable>();
        ComposeTable = this.transform.Find("Scroll/Table/Compose/Scroll/Table").GetComponent<UITable>();

        mTipsPanel = this.transform.Find("tipsPanel").gameObject;
        mTipsLabel = mTipsPanel.transform.Find("tips").GetComponent<FUILabel>();
        mTipsName = this.transform.Find("Scroll/Table/Compose/Name").GetComponent<UILabel>();
        mTipsPanel.SetActive(false);

        HeroTemplate = m_Transform.Find("hero").gameObject;
        getWayItemTemplate = m_Transform.Find("GetWayItem").gameObject;
        mHeroItemCommonTemp = ViewInfo.TransfDic["HeroItemCommon"];
        mask = m_Transform.Find("Mask").gameObject;
    }
    protected override void Start()
    {
        base.Start();
        mTipsLabel.setText(Lang.get("ScriptLang_163"));
        UIEventListener.Get(mask).onClick = (GameObject _go) =>
        {
            Close();
        };
    }
    /// <summary>
    /// CureItemId is stored first because the route-click closures read it later, when they build
    /// the return history entry.
    /// </summary>
    public void InitBagItemDetailView(ItemConfig item, BagItemView bagView)
    {
        CureItemId = item.id;
        ItemTemplate = bagView.ViewInfo.TransfDic["Item"];
        InitHeros(item);
        InitDetailTable(item);
        StartCoroutine(RepositionView());
    }
    /// <summary>
    /// Yielding once waits a frame before the outer table is repositioned, so rows added and
    /// sections destroyed during init are measured in their final state.
    /// </summary>
    IEnumerator RepositionView()
    {
        yield return 1;
        ViewTable.repositionNow = true;
    }
    void InitHeros(ItemConfig item)
    {
        Utils.clearChild(HerosTable.transform);
        if (GameConfig.contains<ItemDetailConfig>(item.id))
        {
            ItemDetailConfig detial = GameConfig.@get<ItemDetailConfig>(item.id);
            for (int i = 0; i < detial.stages.Count; i++)
            {
                // Each stage entry is a list whose first element is a role id and whose second
                // element is a list of stage values. For example, a role with values 1 and 2 gets
                // two rows, labelled "+1" and "+2".
                string id = (detial.stages[i] as List<object>)[0].ToString();
                List<object> iid = (List<object>)(detial.stages[i] as List<object>)[1];
                for (int j = 0; j < iid.Count; j++)
                {
                    RoleConfig role = GameConfig.@get<RoleConfig>(id);
                    // The stage is written onto the shared RoleConfig object just before its row
                    // refreshes from it, so each row is drawn with its own value.
                    role.originalStage = int.Parse(iid[j].ToString());
                    GameObject item1 = NGUITools.AddChild(HerosTable.gameObject, HeroTemplate);
                    (item1.transform.Find("name").GetComponent<FUILabel>()).text = "[5B4638]" + role.name + "[-]" + "[38C03E]+" + iid[j] + "[-]";
                    item1.SetActive(true);
                    var com = GetWidgets<HeroItemCommon>(mHeroItemCommonTemp, item1.transform);
                    com.OnRefreshByCfg(role);
                }
            }
            HerosTable.repositionNow = true;
        }
        else
        {
            // With no detail config for this id, the whole hero section is removed so the outer
            // table lays out without it.
            DestroyImmediate(Heros);
        }
    }
    void InitDetailTable(ItemConfig item)
    {
        Utils.clearChild(DetailTable.transform);
        Utils.clearChild(ComposeTable.transform);
        // A non-empty route list removes the Compose section and shows the routes. An empty or
        // null list removes the Detail section and shows the recipe materials instead.
        List<GetWayInfo> listGetWayInfo = item.GetOrginInfo();
        if (listGetWayInfo != null && listGetWayInfo.Count > 0)
        {
            DestroyImmediate(Compose);
            for (int i = 0; i < listGetWayInfo.Count; i++)
            {
                GameObject item1 = NGUITools.AddChild(DetailTable.gameObject, getWayItemTemplate);
                item1.SetActive(true);
                InitItem(item1, listGetWayInfo[i]);
            }
            DetailTable.repositionNow = true;
        }
        else
        {
            DestroyImmediate(Detail);
            Dictionary<string, ConfigData> comTargetDic = GameConfig.getConfig<ItemCompositeConfig>();
            ConfigData comTarget
                = null;
            // TryGetValue leaves comTarget null when the id has no recipe, and that leads to the
            // tip panel path below.
            comTargetDic.TryGetValue(item.id, out comTarget);
            ItemCompositeConfig comMaterialConfig = comTarget as ItemCompositeConfig;
            if (comMaterialConfig == null)
            {
                mTipsName.text = Lang.get("getwayLabel"); 
                mTipsPanel.gameObject.SetActive(true);
                Log.error("未找到" + item.id + " 合成配置");
                return;
            }
            // parts and partsCount are read with the same index, so each material is shown with
            // its own required amount.
            for (int i = 0; i < comMaterialConfig.parts.Length; i++)
            {
                ItemConfig itemConfig = GameConfig.get<ItemConfig>(comMaterialConfig.parts[i]);

                var comItem = GetWidgets<CommonItem>(ItemTemplate, ComposeTable.transform);
                comItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig, comMaterialConfig.partsCount[i])
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                    I_NumColor = "[63320E]",
                }, call: (go, info) =>
                {
                    // Runs once for each material that finishes setting up. It repositions the
                    // table again and moves the amount label under the icon without its text
                    // effect.
                    ComposeTable.repositionNow = true;
                    go.transform.Find("icon/num").localPosition = new Vector3(0, -70, 0);
                    (go.transform.Find("icon/num").GetComponent<FUILabel>()).effectStyle = UILabel.Effect.None;
                });
            }
        }
    }

    void InitItem(GameObject item, GetWayInfo getWayInfo)
    {          
        (item.transform.Find("ToPlaceIcon").GetComponent<FUITexture>()).load(getWayInfo.getWayIcon, null);
        item.transform.Find("lock").gameObject.SetActive(!getWayInfo.isOpen);
        
        // "JY" and "PT" routes get a localized style tag, and any other style hides the tag; all
        // three branches set the title and name the same way.
        if (getWayInfo.ChapterStyle.Equals("JY"))
        {
            (item.transform.Find("Style/Label").GetComponent<FUILabel>()).text = Lang.get("JY_LEVEL");
            item.transform.Find("ToPlaceTitle").GetComponent<UILabel>().text = getWayInfo.getWayTitle;
            item.transform.Find("ToPlaceName").GetComponent<UILabel>().text = getWayInfo.getWayWord;
        }
        else if(getWayInfo.ChapterStyle.Equals("PT"))
        {
            (item.transform.Find("Style/Label").GetComponent<FUILabel>()).text = Lang.get("Item_Quality_1");
            item.transform.Find("ToPlaceTitle").GetComponent<UILabel>().text = getWayInfo.getWayTitle;
            item.transform.Find("ToPlaceName").GetComponent<UILabel>().text = getWayInfo.getWayWord;
        }
        else
        {
            item.transform.Find("Style").gameObject.SetActive(false);
            item.transform.Find("ToPlaceTitle").GetComponent<UILabel>().text = getWayInfo.getWayTitle;
            item.transform.Find("ToPlaceName").GetComponent<UILabel>().text = getWayInfo.getWayWord;            
        }

        item.transform.Find("ToPlaceIcon").GetComponent<FUIButton>().OnClickCallback = (Go) =>
        {
            if (getWayInfo.getWayClickCallBack != null)
            {
                // 判断是否从道具信息界面过来
                var view = Facade.getModuleView<BagItemController, BagItemView>();
                // A history entry is only recorded when the bag view exists and has an item
                // chosen. It holds this item's id so the player can return here after following
                // the route.
                if (view != null && view.currentChooseItem != null)
                {
                    // 从道具详情跳转过来的添加历史回退界面
                    string itemid = CureItemId;
                    // 缓存回退数据
                    RootView.SetHistoryHandler<BagItemInfoViewHistoryHandler_FunToBagItemInfo>(new object[] { itemid });


                }

                getWayInfo.getWayClickCallBack(true);
            }
        };
    }
}
