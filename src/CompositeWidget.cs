/*
 * Runs the hero-equipment composition panel: for the current item it shows either its recipe, when
 * an ItemCompositeConfig entry exists, or the list of ways to obtain it. The path of items the
 * player has drilled into lives in HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic, keyed 0 to
 * Count-1, with the last key as the item on screen and the entry matching itemId as the root.
 * Clicking a recipe part appends an entry and calls UpdateData; the Back button and the top
 * breadcrumb items trim entries through DoCompseItemSidDic before redrawing or closing. UpdateData
 * is the entry point that caches data, then draws the title, the active panel and the breadcrumb
 * row in that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositeWidget : BaseViewWidgets
{
    private GameObject mTitle;
    private FUILabel mTitleName;                // 标题

    private GameObject mTop;
    private GameObject mTopItem;
    private UIGrid mTopGrid;
    
    //从哪里获得 (材料不足的时候显示)
    private GameObject mCompseFrom;             // 从哪里获得
    private UIGrid mCompseFromGrid;
    private GameObject mCompseFromGetWay;       // 组件
    private FUIButton mCompseFromBtnBack;       // 返回

    //合成 (材料足够的时候显示)
    private GameObject mCompse;                 // 合成
    private FUILabel mCompseHave;               // 拥有材料
    private UISprite mCompseCurrent;             // 当前状态
    private GameObject mCompseCurrentIcon;      // 当前属性图标
    private FUILabel mCompseGoldNum;            // 合成需要金币
    private FUIButton mCompseBtnComp;           // 合成
    private GameObject mCompseParts;            // 材料组装
    private List<GameObject> mCompsePartsList;  // 材料组装子集
    private GameObject mCompseItem;             // 组件

    private Transform mTranItem;
    private string mItemSid;                    // 装备Sid
    private ItemConfig mItemConfig;             // 装备配表
    private ItemData mItemData;                 // 装备数据

    private int mNeedNum;                       // 装备数量
    private string mRoleSid;                    // 人物Sid
    private RoleConfig mRoleConfig;             // 人物配置表
    private RoleData mRoleData;                 // 人物数据

    private int mIndex;                         // 装备位置

    /// <summary>
    /// True only after ShowCompse finds every part owned in the needed amount; ShowCompseFrom
    /// resets it. It gates composing and the green Current_g marker on the last breadcrumb.
    /// </summary>
    private bool mCompseFlag = false;

    private Transform compseCurrentIcon;
    protected override void Awake()
    {
        base.Awake();

        // All panels are looked up under the Content child of this widget.
        string str = "Content/";
        mTitle = transform.Find(str + "Title").gameObject;
        mTitleName = Utils.FindObj<FUILabel>(mTitle.transform, "Name");

        mTop = transform.Find(str + "Top").gameObject;
        mTopItem = mTop.transform.Find("Item").gameObject;
        mTopGrid = Utils.FindObj<UIGrid>(mTop.transform, "Scroll View/Grid");

        mCompseFrom = transform.Find(str + "CompseFrom").gameObject;
        mCompseFromGrid = Utils.FindObj<UIGrid>(mCompseFrom.transform, "Scroll View/Grid");
        mCompseFromGetWay = mCompseFrom.transform.Find("GetWay").gameObject;
        mCompseFromBtnBack = Utils.FindObj<FUIButton>(mCompseFrom.transform, "BtnBack");

        mCompse = transform.Find(str + "Compose").gameObject;
        mCompseHave = Utils.FindObj<FUILabel>(mCompse.transform, "Have");
        mCompseCurrent = Utils.FindObj<UISprite>(mCompse.transform, "Current");
        compseCurrentIcon = mCompse.transform.Find("Current/Icon");
        mCompseGoldNum = Utils.FindObj<FUILabel>(mCompse.transform, "GoldNum");
        mCompseBtnComp = Utils.FindObj<FUIButton>(mCompse.transform, "BtnComp");
        mCompseParts = mCompse.transform.Find("Parts").gameObject;
        mCompseItem = mCompse.transform.Find("Item").gameObject;
        mCompsePartsList = new List<GameObject>();

        // Prefab used for every CommonItem icon this widget creates.
        mTranItem = ViewInfo.TransfDic["Item"];

        Utils.clearChild(compseCurrentIcon.transform);

        // Parts1 to Parts4 are layouts for recipes with one to four parts; ShowCompse picks entry
        // partsCount.Length - 1, so recipes must list between one and four parts.
        for (int i = 1; i <= 4; i++)
        {
            mCompsePartsList.Add(mCompseParts.transform.Find("Parts" + i).gameObject);
        }
    }
    protected override void Start()
    {
        base.Start();
        mCompseBtnComp.OnClickCallback = OnCompseBtnCompClick;
        mCompseFromBtnBack.OnClickCallback = OnCompseFromBtnBack;
    }
    // 合成按钮事件
    void OnCompseBtnCompClick(GameObject obj)
    {
        // Gold is checked before materials, so a player short on gold is sent to the coin source
        // even when parts are also missing.
        ItemCompositeConfig itemComConfig = Config.get<ItemCompositeConfig>(mItemSid);
        if (UserInfoModel.inst.Gold < itemComConfig.gold)
        {
            GameUtils.ShowCoinGetPath(true);
            return;
        }
        if (mCompseFlag)
        {
            // The server request has an empty completion callback; gold, bag and event updates
            // below are applied locally right away rather than on reply.
            GameNetBase.getNet<RoleInfoNet>().RoleEquipComposite(1, mItemSid, delegate
            {
            }, null);

            // 剪掉金币 
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, itemComConfig.gold);

            // 添加物品
            BagModel.inst.AddItem(mItemSid, 1);

            // 剪掉材料
            string[] parts = itemComConfig.parts;
            int[] partsCount = itemComConfig.partsCount;
            // parts and partsCount are parallel arrays: part i consumes partsCount[i] of parts[i].
            for (int i = 0; i < parts.Length; i++)
            {
                BagModel.inst.RemoveItem(parts[i], partsCount[i]);
            }

            // 播放合成成功信息提示
            string tips = "[" + GameUtils.ColorToString(new Color(70f / 255f, 228f / 255f, 65f / 255f)) + Lang.get("ScriptLang_162");
            // The tip text begins with a colour tag built from the green RGB value (70, 228, 65)
            // before the localized success string.
            GlobalEvent.dispatch(eEventName.TextTipsShow, new object[4] { tips, Vector3.zero, new Vector2(1, 1),new Vector3(9f,8f,9f)});

            // 发送信号
            GlobalEvent.dispatch(eRoleDataEvent.RoleEquipChange, new object[] { mRoleData, mIndex });

            ItemData itemData = BagModel.inst.GetItemBySid(mItemSid);
            // count is the amount the current path step needs, read from the last path entry. E.g.
            // need 3: owning exactly 3 after composing trims the path to the root and closes;
            // owning 2 or 4 redraws the same item with updated counts.
            int count = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count - 1].needNum;
            // GetItemBySid must return an entry here; AddItem above has just put one unit into the
            // bag.
            if (itemData.count >= count)
            {
                if (itemData.count == count)
                {
                    DoCompseItemSidDic(0);
                    OnClose();
                }
                else
                {
                    UpdateData(mItemSid, count);
                }
            }
            else
            {
                UpdateData(mItemSid, count);
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("HeroCompse1"), Vector3.zero });
        }
    }

    // 返回事件
    void OnCompseFromBtnBack(GameObject obj)
    {
        // Back returns to key Count - 2, the step before the current item, so the path needs at
        // least two entries or the key lookup throws.
        int length = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count;
        string itemSid = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[length - 2].itemSid;
        int needNum = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[length - 2].needNum;
        DoCompseItemSidDic(length - 2);
        // If that previous step is the root item the panel closes instead of redrawing it.
        if (itemSid.Equals(HeroRoleModel.inst.MRoleEquipInfo.itemId))
        {
            OnClose();
        }
        else
        {
            UpdateData(itemSid, needNum);
        }
    }
    // 更新数据
    public void UpdateData(string itemSid, int needNum)
    {
        mNeedNum = needNum;
        mItemSid = itemSid;

        mItemConfig = Config.get<ItemConfig>(itemSid);
        mItemData = BagModel.inst.GetItemBySid(mItemSid);

        mRoleSid = HeroRoleModel.inst.MRoleEquipInfo.roleConfig.Sid;
        mRoleConfig = HeroRoleModel.inst.MRoleEquipInfo.roleConfig;
        mRoleData = BagModel.inst.GetRoleDataBySid(mRoleSid);

        mIndex = HeroRoleModel.inst.MRoleEquipInfo.index;

        ShowTitle(itemSid);
        // Items with a recipe show the compose panel; all others show where to obtain them.
        if (Config.contains("ItemCompositeConfig", itemSid))
        {
            ShowCompse();
        }
        else
        {
            ShowCompseFrom();
            GuideDoSomething();
        }
        // Drawn last because ShowTopItem reads mCompseFlag, which the panel calls above have just
        // set.
        ShowTop();
    }

    private void GuideDoSomething()
    {
        // Fires RoleCompseEquipCanGet at most once, as soon as one open way is found; a null or
        // empty list fires nothing.
        List<GetWayInfo> getways = mItemConfig.GetOrginInfo();
        if (getways != null && getways.Count > 0)
        {
            for (int i = 0; i < getways.Count; i++)
            {
                if (getways[i].isOpen)
                {
                    GlobalEvent.dispatch(eEventName.RoleCompseEquipCanGet);
                    break;
                }
            }
        }
    }

    private void ShowTitle(string itemSid)
    {
        // Recipe items show just their coloured name. Other items show name, owned and needed
        // counts, picking HeroCompse22 when owned reaches the need and HeroCompse2 otherwise; e.g.
        // owning 2 of 5 uses HeroCompse2 with "2" and "5", and a missing bag entry shows "0".
        if (Config.contains("ItemCompositeConfig", itemSid))
        {
            mTitleName.text = "[63320E]" + mItemConfig.name + "[-]";
        }
        else
        {
            bool haveEnoughCompse = false;
            if (mItemData != null)
            {
                if (mNeedNum <= mItemData.count)
                {
                    haveEnoughCompse = true;
                }
            }
            if (haveEnoughCompse)
            {
                mTitleName.text = Lang.get("HeroCompse22", mItemConfig.name, (mItemData != null ? mItemData.count.ToString() : "0"), mNeedNum.ToString());
            }
            else
            {
                mTitleName.text = Lang.get("HeroCompse2", mItemConfig.name, (mItemData != null ? mItemData.count.ToString() : "0"), mNeedNum.ToString());
            }
        }
    }

    private void ShowTop()
    {
        int childCount = mTopGrid.GetChildList().Count;
        int dicCount = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count;

        // The grid lays out items only from five path entries up; with fewer, ShowTopItem places
        // each item at -325 + 90 * index.
        bool response = true;
        if (dicCount < 5) response = false;

        // When the path has shrunk below the number of shown items, the row is cleared and rebuilt
        // from key 0; otherwise only items for keys from childCount up to dicCount - 1 are
        // appended, e.g. 2 shown and 3 entries adds only index 2.
        if (dicCount < childCount)
        {
            Utils.clearChild(mTopGrid.transform);
            mTopGrid.enabled = response;
            for (int i = 0; i < dicCount; i++)
            {
                string itemSid = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[i].itemSid;
                ShowTopItem(itemSid, i, false, response);
            }
            mTopGrid.repositionNow = response;
        }
        else
        {
            mTopGrid.enabled = response;
            for (int i = childCount; i < dicCount; i++)
            {
                string itemSid = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[i].itemSid;
                ShowTopItem(itemSid, i, false, response);
            }
            mTopGrid.repositionNow = response;
        }
    }

    /// <summary>
    /// Keeps keys 0 to index and removes every higher key, relying on keys being contiguous from 0;
    /// e.g. keys 0 to 3 with index 1 removes 2 and 3. An index that is not a key removes nothing.
    /// </summary>
    void DoCompseItemSidDic(int index)
    {
        if (HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.ContainsKey(index))
        {
            int length = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count;
            if (index + 1 < length)
            {
                for (int i = index + 1; i < length; i++)
                {
                    HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Remove(i);
                }
            }
        }
    }
    /// <summary>
    /// Creates a breadcrumb entry for path key index, or reuses the child at that position when
    /// isHave is set, then sets its Current markers. isResponse says whether the grid positions the
    /// item or it gets a fixed x offset.
    /// </summary>
    private void ShowTopItem(string itemSid, int index, bool isHave = false, bool isResponse = true)
    {
        GameObject inst;
        if (isHave)
        {
            inst = mTopGrid.transform.GetChild(index).gameObject;
        }
        else
        {
            inst = Instantiate(mTopItem);
            inst.transform.parent = mTopGrid.transform;
            inst.SetActive(true);
            inst.transform.localScale = Vector3.one;

            if (!isResponse)
            {
                Vector3 v3 = new Vector3(index * 90 + -325f, 0, 0);
                inst.transform.localPosition = v3;
            }
            else
            {
                inst.transform.localPosition = Vector3.zero;
            }

            // The name holds the path key so the click handler can read back which entry was
            // clicked.
            inst.name = index.ToString();

            ItemConfig itemConfig = Config.get<ItemConfig>(itemSid);
            GameObject itemIcon = inst.transform.Find("Icon").gameObject;
            var commonItem = this.GetWidgets<CommonItem>(mTranItem, itemIcon.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemConfig));

            FUIButton btn = inst.GetComponent<FUIButton>();
            btn.OnClickCallback = delegate(GameObject obj)
            {
                string itemSidInArray = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[obj.name.ToInt()].itemSid;
                int needNum = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic[obj.name.ToInt()].needNum;
                int index2 = obj.name.ToInt();
                // The path is trimmed to the clicked entry before any checks, so even clicking the
                // item already on screen drops later entries.
                DoCompseItemSidDic(index2);
                if (itemSidInArray.Equals(HeroRoleModel.inst.MRoleEquipInfo.itemId))
                {
                    OnClose();
                }
                else if (itemSidInArray.Equals(mItemSid))
                {
                    return;
                }
                else
                {
                    UpdateData(itemSidInArray, needNum);
                }
            };

            // The first item hides its Left connector; each later one clears the Current markers
            // of the item before it, since only the newest entry is current.
            if (index == 0)
            {
                inst.transform.Find("Left").gameObject.SetActive(false);
            }
            else
            {
                mTopGrid.GetChild(index - 1).Find("Current").gameObject.SetActive(false);
                mTopGrid.GetChild(index - 1).Find("Current_g").gameObject.SetActive(false);
            }

            
        }
        // Only the last path entry shows Current, and its Current_g only when the item can be
        // composed.
        if (HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count - 1 == index)
        {
            inst.transform.Find("Current").gameObject.SetActive(true);
            inst.transform.Find("Current_g").gameObject.SetActive(mCompseFlag);
        }
        else
        {
            inst.transform.Find("Current").gameObject.SetActive(false);
            inst.transform.Find("Current_g").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the same layout rule as ShowTop to the existing children: under five, fixed x
    /// positions from -325 in steps of 90; otherwise the grid repositions them.
    /// </summary>
    void RespositionTopGrid()
    {
        if (mTopGrid.GetChildList().Count < 5)
        {
            mTopGrid.enabled = false;
            float posX = -325;
            for (int i = 0; i < mTopGrid.GetChildList().Count; i++)
            {
                Vector3 pos = new Vector3(posX, 0, 0);
                mTopGrid.GetChild(i).localPosition = pos;
                posX += 90;
            }
        }
        else
        {
            mTopGrid.enabled = true;
            mTopGrid.repositionNow = true;
        }
    }
    void ShowCompse()
    {
        mCompseFrom.SetActive(false);
        mCompse.SetActive(true);

        // 参数显示
        for (int i = 0; i < mCompsePartsList.Count; i++)
        {
            mCompsePartsList[i].gameObject.SetActive(false);
        }

        ItemCompositeConfig itemCompose = Config.get<ItemCompositeConfig>(mItemSid);
        string[] parts = itemCompose.parts;
        int[] partsCount = itemCompose.partsCount;

        GameObject partsItem = mCompsePartsList[partsCount.Length - 1].gameObject;
        partsItem.SetActive(true);

        // Tracks how much of each item id earlier parts of this recipe have already claimed, so a
        // material listed twice is counted against one stock. E.g. owning 5 of X with two parts
        // needing 3 each: the first sees 5, the second sees 5 - 3 = 2 and is short.
        Dictionary<string, int> exitDic = new Dictionary<string, int>();

        // Starts true and is cleared by any part whose owned amount is below its need.
        mCompseFlag = true;

        for (int i = 1; i <= partsCount.Length; i++)
        {
            GameObject obj = partsItem.transform.Find("Part" + i).gameObject;
            ItemConfig itemConfig = Config.get<ItemConfig>(parts[i - 1]);
            ItemData itemInDic = BagModel.inst.GetItemBySid(parts[i - 1]);
            int own = 0;
            int needNum = partsCount[i - 1];
            // A material missing from the bag counts as 0 owned and is not recorded in the tally.
            if (itemInDic != null)
            {
                if (exitDic.ContainsKey(itemConfig.id))
                {
                    own = itemInDic.count - exitDic[itemConfig.id];
                    if (own < 0) own = 0;
                    exitDic[itemConfig.id] += needNum;
                }
                else
                {
                    own = itemInDic.count;
                    exitDic.Add(itemConfig.id, needNum);
                }
            }

            GameObject itemBase = obj.transform.Find("Icon").gameObject;
            GameObject itemInst;

            // Existing part icons are reused across redraws instead of adding a new child each
            // time.
            if (itemBase.transform.childCount > 0)
            {
                itemInst = itemBase.transform.GetChild(0).gameObject;
            }
            else
            {
                itemInst = Utils.addChild(mCompseItem, itemBase.transform);
            }
            itemInst.SetActive(true);
            // The click handler below recovers the part's item id from this name, four parents
            // above the clicked button.
            itemInst.name = itemConfig.id;

            GameObject itemBaseImage = itemInst.transform.Find("Icon").gameObject;
            CommonItem commonItem;
            if (itemBaseImage.transform.childCount > 0)
            {
                commonItem = itemBaseImage.transform.GetChild(0).gameObject.GetComponent<CommonItem>();
            }
            else
            {
                commonItem = this.GetWidgets<CommonItem>(mTranItem, itemBaseImage.transform);
            }

            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = itemConfig, C_IsClick = true, C_Scroll = true },delegate(GameObject inst)
            {
                // The created icon is named with the needed amount so the click handler can read
                // it from the button's parent.
                inst.name = needNum.ToString() ;
                FUIButton btn = inst.GetComponentInChildren<FUIButton>();
                btn.OnClickCallback = delegate(GameObject clickObj)
                {
                    int length = HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Count;
                    string itemSidInArray = clickObj.transform.parent.parent.parent.parent.name;
                    int needNumInArray = (clickObj.transform.parent.name).ToInt();
                    // The new entry's key is the current Count, keeping keys contiguous so the
                    // last key stays the current item.
                    HeroRoleModel.inst.MRoleEquipInfo.CompseItemSidDic.Add(length, new CompseData("") { itemSid = itemSidInArray, needNum = needNumInArray });
                    UpdateData(itemSidInArray, needNumInArray);
                };
            });

            // Enough of a part gives the lit connector, a glow and a plain count; a shortage gives
            // the dim connector and shows the owned number in red.
            if (own >= needNum)
            {
                obj.transform.Find("Line").GetComponent<UISprite>().spriteName = "compse_line_1";
                (itemInst.transform.Find("Guang")).gameObject.SetActive(true);
                itemInst.transform.Find("Num").GetComponent<FUILabel>().text = "[63320E]" + own + "/" + needNum + "[-]";
            }
            else
            {
                mCompseFlag = false;
                obj.transform.Find("Line").GetComponent<UISprite>().spriteName = "compse_line_0";
                (itemInst.transform.Find("Guang")).gameObject.SetActive(false);
                itemInst.transform.Find("Num").GetComponent<FUILabel>().text = "[9E1A13]" + own + "[-]" + "[63320E]/" + needNum + "[-]";
            }
        }
        if (mCompseFlag)
        {
            mCompseCurrent.GetComponent<UISprite>().spriteName = "compse_1";
        }
        else
        {
            mCompseCurrent.GetComponent<UISprite>().spriteName = "compse_0";
        }
        // The result icon is cleared before adding a fresh CommonItem so redraws don't stack
        // icons.
        Utils.clearChild(compseCurrentIcon.transform);
        var commonItem1 = this.GetWidgets<CommonItem>(mTranItem, compseCurrentIcon);
        commonItem1.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mItemConfig));

        mCompseGoldNum.text = itemCompose.gold.ToString();

        bool haveEnoughCompse = false;
        if (mItemData != null)
        {
            if (mNeedNum <= mItemData.count)
            {
                haveEnoughCompse = true;
            }
        }
        // HeroCompse33 when the bag already holds the amount the parent step needs, HeroCompse3
        // otherwise; a missing bag entry shows "0".
        if (haveEnoughCompse)
        {
            mCompseHave.text = Lang.get("HeroCompse33", (mItemData != null ? mItemData.count.ToString() : "0"), mNeedNum.ToString());
        }
        else
        {
            mCompseHave.text = Lang.get("HeroCompse3", (mItemData != null ? mItemData.count.ToString() : "0"), mNeedNum.ToString());
        }
    }

    void ShowCompseFrom()
    {
        mCompse.SetActive(false);
        mCompseFrom.SetActive(true);
        mCompseFlag = false;

        List<GetWayInfo> getways = mItemConfig.GetOrginInfo();

        // With no ways to obtain the item, the list is cleared and left empty.
        if (getways == null)
        {
            Log.l("此物品在配置中无获取途径");
            Utils.clearChild(mCompseFromGrid.transform);
            return;
        }

        Utils.clearChild(mCompseFromGrid.transform);
        // Each way button is named with its list index; the click handler reads that name back to
        // pick the way.
        for (int i = 0; i < getways.Count; i++)
        {
            GameObject btna = NGUITools.AddChild(mCompseFromGrid.gameObject, mCompseFromGetWay);
            btna.gameObject.SetActive(true);
            btna.name = i.ToString();
            btna.GetComponent<FUIButton>().OnClickCallback = delegate(GameObject Go)
            {
                // For an open way while the hero view is at JINJIE_0, the item id and needed count
                // are stored as sweep data and a history handler records the way ID, item and
                // count; the way's callback then runs whether or not it is open.
                if (getways[Utils.StrToInt(Go.name)].isOpen)
                {
                    if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
                    {

                        GetEquipSweepData getEquipSweepData = new GetEquipSweepData();
                        getEquipSweepData.itemId = mItemConfig.id;
                        getEquipSweepData.count = mNeedNum;
                        HeroRoleModel.inst.EquipSweepData = getEquipSweepData;
                        BaseView.getView<HeroRoleView>().SetHistoryHandler<CompositeAndEquipmentViewHistoryHandler_HeroRole>(new object[]{ getways[Utils.StrToInt(Go.name)].ID, mItemSid, mNeedNum });
                        BaseView.getView<HeroRoleView>().HistoryHandler.IsDispatchShowEvent = false;
                    }
                }
                getways[Utils.StrToInt(Go.name)].getWayClickCallBack(true);
            };
            string getWayIcon = getways[i].getWayIcon;
            string getWayTitle = getways[i].getWayTitle;
            string getWayWord = getways[i].getWayWord;
            FUITexture icon = btna.transform.Find("Icon").GetComponent<FUITexture>();
            icon.load(getWayIcon);
            btna.transform.Find("Title").GetComponent<FUILabel>().text = getWayTitle;
            btna.transform.Find("Desc").GetComponent<FUILabel>().text = getWayWord;
            (btna.transform.Find("Lock")).gameObject.SetActive(!getways[i].isOpen);
            // The Style sprite is shown only for chapter style "JY", using that style string as
            // the sprite name.
            if (getways[i].ChapterStyle.Equals("JY"))
            {
                (btna.transform.Find("Style")).gameObject.SetActive(true);
                (btna.transform.Find("Style")).GetComponent<UISprite>().spriteName = getways[i].ChapterStyle;
            }
            else
            {
                (btna.transform.Find("Style")).gameObject.SetActive(false);
            }
        }
        // Requests a grid layout after all way buttons have been added.
        mCompseFromGrid.repositionNow = true;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Dispatched after the base close so listeners refresh once the panel is closed.
        GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewRefresh);
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
