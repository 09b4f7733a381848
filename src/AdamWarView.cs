/*
 * Shows the AdamWar skill panel for the role held by HeroRoleModel.inst: a scrolling grid of
 * AdamWarWidgets rows, one per entry of the role's adamWarList, plus the owned counts of the
 * role's own soul stone and, when one is configured, a common soul stone. InitView runs from Start
 * and again from UpdateView, in a fixed order: reset the toggle, make sure the data list exists,
 * build or reuse the rows, then show the two stones. Rows call back into the view for stone ids,
 * bag counts, tips and the level-up request, so the view owns the shared toggle state and the list
 * of created rows. On a successful level-up the view raises the level and lets the row deduct
 * costs. It then refreshes every row, the stone labels, the role properties and the floating tips.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdamWarView : BaseViewWidgets
{
    private Transform mTrans;
    private Transform mCommonRoot;
    private Transform mCurrentRoot;
    /// <summary>
    /// Public because each row reads this and the two need prefabs below through its parent-view
    /// properties when it builds its cost slots.
    /// </summary>
    public Transform mCommonItem;
    private Transform mItemPrefab;
    public GameObject mNeedResPrefab;
    public GameObject mNeedItemPrefab;

    private FUIButton mPathBtn;
    private UIToggle mSelectTge;

    private FUILabel mComSoulStone;
    private FUILabel mCurSoulStone;

    private UIScrollView mScrollRect;
    private UIGrid mGrid;

    private GameObject mTips;
    private FUILabel mTipsName;
    private FUILabel mTipsLv;
    private FUILabel mTipsDesc;
    private List<AdamWarData> mAdamWarList;
    private HeroRoleModel mRoleModel;
    private RoleData mHeroData;
    /// <summary>
    /// Mirrors the SelectAll toggle; while true, GetSoulStoneCount adds the common soul stone to
    /// the role's own soul stone.
    /// </summary>
    private bool mUseOther = false;
    /// <summary>
    /// Every row this view has instantiated, including hidden ones; all of them are recounted after
    /// each level-up.
    /// </summary>
    private List<AdamWarWidgets> mList;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform resRootTrans = mTrans.Find("haveResRoot");
        mCommonRoot = resRootTrans.Find("root_0");
        mCurrentRoot = resRootTrans.Find("root_1");
        mCommonItem = ViewInfo.TransfDic["item"];
        mItemPrefab = mTrans.Find("itemPrefab");
        mNeedResPrefab = mTrans.Find("resNeedPrefab").gameObject;
        mNeedItemPrefab = mTrans.Find("itemNeedPrefab").gameObject;
        mTips = mTrans.Find("descRoot").gameObject;
        mTipsLv = mTips.transform.Find("Lv").GetComponent<FUILabel>();
        mTipsName = mTips.transform.Find("Name").GetComponent<FUILabel>();
        mTipsDesc = mTips.transform.Find("Des").GetComponent<FUILabel>();
        mPathBtn = mTrans.Find("pathBtn").GetComponent<FUIButton>();
        mSelectTge = mTrans.Find("SelectAll").GetComponent<UIToggle>();
        mComSoulStone = resRootTrans.Find("num_0").GetComponent<FUILabel>();
        mCurSoulStone = resRootTrans.Find("num_1").GetComponent<FUILabel>();
        mScrollRect = mTrans.Find("ScrollRect").GetComponent<UIScrollView>();
        mGrid = mScrollRect.transform.Find("Grid").GetComponent<UIGrid>();
        mTrans.Find("title").GetComponent<FUILabel>().text = Lang.get("HeroRoleView_tips1");
        mTrans.Find("SelectAll/Label").GetComponent<FUILabel>().text = Lang.get("ScriptLang_313");
        mTrans.Find("pathBtn/Label").GetComponent<FUILabel>().text = Lang.get("myGet");

        // The role is cached once in Awake; later refreshes keep using this same RoleData
        // instance.
        mRoleModel = HeroRoleModel.inst;
        mHeroData = mRoleModel.mRoleData;
        mList = new List<AdamWarWidgets>();
    }

    protected override void Start()
    {
        base.Start();
        mPathBtn.OnClickCallback = ResourcePathClickEvent;
        UIEventListener.Get(mTrans.Find("Mask").gameObject).onClick = delegate { Close(); };
        EventDelegate.Add(mSelectTge.onChange, OnValueChange);

        InitView();
    }

    private void InitView()
    {
        mSelectTge.value = false;
        InitRoleAdamWarData();
        InitAdamWarSkillShow();
        InitHaveResourceShow();
    }

    public void UpdateView()
    {
        InitView();
    }

    private void InitRoleAdamWarData()
    {
        mAdamWarList = mHeroData.adamWarList;
        // The list is rebuilt through the model when it is missing or its count differs from the
        // length of the role's configured adamWar array, and only when CheckRoleOpenAdamWar allows
        // it.
        if (mAdamWarList == null || mAdamWarList.Count != mHeroData.baseData.adamWar.Length)
        {
            if (mRoleModel.CheckRoleOpenAdamWar(mHeroData))
            {
                mRoleModel.InitAdamWarBy(mHeroData);
            }
        }
        // Re-read after InitAdamWarBy so the view holds whatever list the role carries after that
        // call.
        mAdamWarList = mHeroData.adamWarList;
    }

    private void InitAdamWarSkillShow()
    {
        AdamWarWidgets widgets;
        Transform parents = mGrid.transform;
        int widgetCount = parents.childCount;
        // First build: one row per entry, each given its parent view before InitWidgets because
        // the row takes its cost prefabs from that view.
        if (widgetCount <= 0)
        {
            for (int i = 0; i < mAdamWarList.Count; i++)
            {
                widgets = GetWidgets<AdamWarWidgets>(mItemPrefab, parents);
                widgets.gameObject.SetActive(true);
                widgets.mParentView = this;
                widgets.InitWidgets(mAdamWarList[i]);
                mList.Add(widgets);
            }
        }
        else
        {
            // Enough rows exist: reuse them in order and hide the surplus, e.g. 6 rows for 4
            // entries leaves rows 4 and 5 inactive.
            if (widgetCount >= mAdamWarList.Count)
            {
                for (int i = 0; i < widgetCount; i++)
                {
                    widgets = parents.GetChild(i).GetComponent<AdamWarWidgets>();
                    if (i < mAdamWarList.Count)
                    {
                        widgets.gameObject.SetActive(true);
                        widgets.InitWidgets(mAdamWarList[i]);
                    }
                    else
                    {
                        widgets.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Too few rows: reuse the existing ones and instantiate the rest, e.g. 3 rows for
                // 5 entries reuses 3 and creates 2; only the new rows need mParentView and an
                // mList entry.
                for (int i = 0; i < mAdamWarList.Count; i++)
                {
                    if (i < widgetCount)
                    {
                        widgets = parents.GetChild(i).GetComponent<AdamWarWidgets>();
                    }
                    else
                    {
                        widgets = GetWidgets<AdamWarWidgets>(mItemPrefab, parents);
                        widgets.mParentView = this;
                        mList.Add(widgets);
                    }
                    widgets.gameObject.SetActive(true);
                    widgets.InitWidgets(mAdamWarList[i]);
                }
            }
        }
        // Lays the grid out again after rows were added or toggled, then resets the scroll view's
        // position.
        mGrid.Reposition();
        mScrollRect.ResetPosition();
    }

    private void InitHaveResourceShow()
    {
        // The common stone id is empty when the role has no usable universal debris config;
        // InitCommmonItem then builds nothing, though the label is still written.
        string tid = GetCommonSoulStoneID();
        InitCommmonItem(tid, mCommonRoot);
        HaveResourceNumber(tid, mComSoulStone);

        tid = GetCurrentRoleSoulStoneID();
        InitCommmonItem(tid, mCurrentRoot);
        HaveResourceNumber(tid, mCurSoulStone);
    }

    /// <summary>
    /// Reuses the single child of parent if there is one, otherwise instantiates the common item
    /// prefab; either way the item is clickable and shows tips.
    /// </summary>
    private void InitCommmonItem(string itemID, Transform parent)
    {
        if (!string.IsNullOrEmpty(itemID))
        {
            ItemConfig config = GameConfig.get<ItemConfig>(itemID);
            CommonItemInfo info = new CommonItemInfo(config);
            info.C_IsClick = true;
            info.C_ShowTips = true;
            if (parent.childCount <= 0)
            {
                var commonItem = GetWidgets<CommonItem>(mCommonItem, parent);
                commonItem.InitCommonItem(CommonItemType.ITEM, info);
            }
            else
            {
                var commonItem = parent.GetChild(0).GetComponent<CommonItem>();
                commonItem.Resfresh(CommonItemType.ITEM, info);
            }
        }
    }

    // 根据指定物品ID获取现有物品数量，并显示指定Label上
    private void HaveResourceNumber(string itemID, FUILabel target)
    {
        int ncount = GetItemCount(itemID);
        target.text = Lang.get("buy_vitality_needCost", ncount.ToString());
    }

    // 更新现有物品数量
    private void UpdateResourceNumber()
    {
        string tid = GetCommonSoulStoneID();
        HaveResourceNumber(tid, mComSoulStone);

        tid = GetCurrentRoleSoulStoneID();
        HaveResourceNumber(tid, mCurSoulStone);
    }

    /// <summary>
    /// Plain bag count by sid; 0 when the bag has no such item.
    /// </summary>
    public int GetItemCount(string itemID)
    {
        int ncount = 0;
        ItemData item = BagModel.inst.GetItemBySid(itemID);
        if (item != null)
            ncount = item.count;
        return ncount;
    }

    /// <summary>
    /// Shown while a row is pressed and hidden on release. At level 0 the level-1 bonus text is
    /// shown because there is no current config. The panel's y is the grid's local y plus the row's
    /// local y plus 50, e.g. grid at 100 and row at -120 gives 30.
    /// </summary>
    public void ShowTips(AdamWarData data, bool ps, float height)
    {
        if (ps)
        {
            AdamWarAddConfig config;
            if (data.level > 0)
                config = data.GetCurrentAddConfig();
            else
                config = data.GetAddBy(1);
            mTipsLv.text = Lang.get("lv") + data.level;
            mTipsName.text = data.baseConfig.name;
            mTipsDesc.text = config.desc;

            Vector3 pos = mTips.transform.localPosition;
            pos.y = mGrid.transform.localPosition.y + height + 50;
            mTips.transform.localPosition = pos;
        }
        mTips.SetActive(ps);
    }

    /// <summary>
    /// Rows use this total both to colour the soul stone cost and to decide whether a level-up may
    /// be sent.
    /// </summary>
    public int GetSoulStoneCount()
    {
        int count = 0;
        string tid = GetCurrentRoleSoulStoneID();
        count += GetItemCount(tid);
        if (mUseOther)
        {
            tid = GetCommonSoulStoneID();
            count += GetItemCount(tid);
        }
        return count;
    }

    /// <summary>
    /// Looks up RoleUniversalDebrisConfig by the role sid and picks the item id at index
    /// AddQualifications; returns empty when the config is absent or isCanUse is false.
    /// </summary>
    public string GetCommonSoulStoneID()
    {
        string sid = mHeroData.Sid;
        if (Config.contains<RoleUniversalDebrisConfig>(sid))
        {
            RoleUniversalDebrisConfig rudConfig = Config.get<RoleUniversalDebrisConfig>(sid);
            if (rudConfig.isCanUse)
                return rudConfig.itemID[mHeroData.AddQualifications];
        }
        return string.Empty;
    }

    public string GetCurrentRoleSoulStoneID()
    {
        // The RoleStarConfig key is the sid with the star appended, e.g. sid "1001" at star 3
        // gives "10013".
        string sid = mHeroData.Sid + mHeroData.Star;
        RoleStarConfig rsConfig = Config.get<RoleStarConfig>(sid);
        return rsConfig.tId;
    }

    /// <summary>
    /// Sends the level-up for one entry; nothing changes locally until the server confirms through
    /// the callback.
    /// </summary>
    public void SendLevelToNet(AdamWarData data, CallBack levelUpCall)
    {
        // Order matters: the level is raised first so the row's callback reads the next level's
        // costs and deducts what was spent. Only then are all rows and stone labels recounted, the
        // role properties recomputed and the success event sent.
        CallBack successCallBack = delegate
        {
            data.level++;
            if (null != levelUpCall)
                levelUpCall();

            for (int i = 0; i < mList.Count; i++)
            {
                mList[i].UpdateNeedExpNumber();
            }

            UpdateResourceNumber();
            HeroRoleModel.inst.UpdateAdamWarProp(mHeroData);
            mHeroData.OnUpdateProp(Def.ePropType.AdamWar);
            LeftTips(data);
            GlobalEvent.dispatch(eEventName.AdamWarLevelUpSuccess, mHeroData);
        };
        GameNetBase.getNet<AdamWarNet>().LevelUp(mHeroData.Sid, data.id.ToString(), successCallBack);
    }

    private void LeftTips(AdamWarData data)
    {
        // Waits 0.3 s, then queues green floating texts 0.3 s apart, one per bonus of the new
        // level, each as the localised property name, "+" and its value, 200 units below the view.
        DelayRun(0.3f, delegate
        {
            Vector3 mPos = mTrans.localPosition;
            mPos.y -= 200;
            string[][] mArray = data.GetCurrentAddConfig().adds;
            for (int i = 0; i < mArray.Length + 4; i++)
            {
                string msg = "";
                if (i < mArray.Length)
                {
                    msg = Lang.get(mArray[i][0]) + "+" + mArray[i][1];
                }
                SetTimeout.add(i * 0.3f, delegate
                {
                    // Timeouts can fire after the view is destroyed; Unity's overloaded null check
                    // stops them from touching it.
                    if (null == this) return;
                    msg = "[" + GameUtils.ColorToString(new Color(70.0f / 255.0f, 228.0f / 255.0f, 65.0f / 255.0f)) + "]" + msg + "[-]";
                    GlobalEvent.dispatchAsync(eEventName.TextTipsShow, msg, new Vector3(-370, mPos.y), new Vector2(1, 1), new Vector3(9, 8, 9));
                },
                    true);
            }
        });
    }

    private void ResourcePathClickEvent(GameObject go)
    {
        // Loads the path view under this view's parent, offsets it 120 units to the right and
        // hands it the current role.
        GetWidgets<AdamWarPathView>("AdamWarView/AdamWarPathView", delegate(AdamWarPathView cs)
            {
                cs.transform.localPosition = new Vector3(120.0f, 0.0f, 0.0f);
                cs.UpdateData(mHeroData);
            }, mTrans.parent);
    }

    /// <summary>
    /// Only active rows are recounted; a hidden row gets fresh counts when InitWidgets runs for it
    /// again.
    /// </summary>
    private void OnValueChange()
    {
        mUseOther = mSelectTge.value;
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].gameObject.activeSelf)
                mList[i].UpdateNeedExpNumber();
        }
    }
}
