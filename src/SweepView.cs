/*
 * Shows the result of sweeping a level one or more times and lets the player sweep again. Load
 * receives the server's SweepData and builds one row per sweep; with two or more rows, Move
 * reveals and scrolls them one by one until SweepOver shows the final buttons. Rewards are not
 * granted when they arrive: AddAward applies them to the player and bag when the next sweep
 * starts, on LevelClose or on destroy, then clears sweepData so it cannot apply them twice. When
 * HeroRoleModel holds an equipment sweep target, the view also tracks how many of that item are
 * still needed and turns OK/Cancel into a plain close.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static SDrop;

public class SweepView : BaseViewWidgets
{
    /// <summary>
    /// Height of one sweep row holding a single line of up to six item icons; each extra line of
    /// icons adds SWEEP_PROP_ITEM_HEIGHT.
    /// </summary>
    private const int SWEEP_ITEM_HEIGHT = 206;
    private const int SWEEP_PROP_ITEM_HEIGHT = 100;
    private float awardSpeed = 1;
    private float otherAwardSpeed = 1;
    private float itemSpeed = 0.8f;
    /// <summary>
    /// False until the first Sweep from this view; Load then skips its 0.2 s delay before
    /// animating.
    /// </summary>
    bool AgainSweep = false;
    /// <summary>
    /// Button layout after a ten-sweep result, when the extra sweep-once button is shown; the "Old"
    /// pair is the layout for other results.
    /// </summary>
    Vector3 sureBtnPos = new Vector3(208, 0, 0);
    Vector3 sweepTenAgainBtnPos = new Vector3(1, 0, 0);
    Vector3 sweepTenAgainBtnOldPos = new Vector3(-141, 0, 0);
    Vector3 sureBtnOldPos = new Vector3(141, 0, 0);

    private LevelData level;
    private SweepData sweepData;
    private int sweepCount;

    private Transform info;

    private UITable awardsGrid;

    private UIScrollView mScrollRect;
    private UITable otherAwards;
    private Transform closeBtn;

    private Transform itemPrefab;
    private Transform labelPrefab;
    private Transform sweepItemPrefab;
    private Transform title;

    private Transform btns;
    private FUIButton okBtn;
    private FUIButton cancelBtn;
    private FUIButton againBtn;
    FUIButton m_oneKeyOver;
    FUIButton mOneKeyOverBtn;

    /// <summary>
    /// Rows built by LoadAwardItem for the current result, in award order; Move and MoveEnd walk
    /// this list.
    /// </summary>
    private List<GameObject> mAwardsList = new List<GameObject>();
    CallBack m_onGetAwardCallBack;
    GameObject mEquipInfoObj;
    GameObject mEquipRoot;
    FUILabel mEquipTips;
    private FUIButton sweepOnceAgainBtn;
    /// <summary>
    /// Looks up child widgets by fixed paths under "Content", so the prefab must keep that
    /// hierarchy. If an equipment sweep target exists, its count starts from what the bag already
    /// holds.
    /// </summary>
    public override void Init()
    {
        base.Init();

        info = transform.Find("Content/levelName");

        mScrollRect = transform.Find("Content/Scroll").GetComponent<UIScrollView>();
        awardsGrid = transform.Find("Content/Scroll/Grid").GetComponent<UITable>();

        closeBtn = transform.Find("Content/close");

        title = transform.Find("Content/title");
        btns = transform.Find("Content/btns");
        okBtn = btns.Find("ok").GetComponent<FUIButton>();
        cancelBtn = btns.Find("cancel").GetComponent<FUIButton>();
        againBtn = btns.Find("again").GetComponent<FUIButton>();

        sweepOnceAgainBtn = btns.Find("againOnce").GetComponent<FUIButton>();
        itemPrefab = RootView.ViewInfo.TransfDic["Item"];
        labelPrefab = transform.Find("Content/temp/sweepLabel");
        sweepItemPrefab = transform.Find("Content/temp/sweepItem");
        
        m_oneKeyOver = transform.Find("Content/btns/oneKeyOver").GetComponent<FUIButton>();
        mOneKeyOverBtn = transform.Find("Content/btns/oneKeyOver/oneKeyOver").GetComponent<FUIButton>();
        mEquipInfoObj = transform.Find("Content/equipInfo").gameObject;
        mEquipRoot = transform.Find("Content/equipInfo/equipRoot").gameObject;
        mEquipTips = transform.Find("Content/equipInfo/tip").GetComponent<FUILabel>();
        title.Find("effect").gameObject.SetActive(false);

        if (HeroRoleModel.inst.EquipSweepData != null)
        {
            string sid = HeroRoleModel.inst.EquipSweepData.itemId;
            ItemData itemData = BagModel.inst.GetItemBySid(sid);
            if (itemData == null) { mEquipItemCount = 0; }
            else { mEquipItemCount = itemData.count; }
        }
        
    }

    /// <summary>
    /// Sums exp, money and nebula over both Awards and OtherAwards and applies each total in one
    /// call; items go into the bag one entry at a time. For example, three sweeps of 50 exp each
    /// add 150 exp in a single AddExp. It does nothing when sweepData is null, which is the state
    /// it leaves behind, so later calls from OnDestroy or LevelClose grant nothing more.
    /// </summary>
    private void AddAward()
    {
        if (sweepData == null)
            return;

        long roleExp = 0;
        long roleMoney = 0;
        int nebula = 0;
        for (int i = 0; i < sweepData.Awards.Count; i++)
        {
            SweepData.SweepAward award = sweepData.Awards[i];
            if (award.roleExp > 0)
            {
                roleExp += award.roleExp;
            }
            if (award.roleMoney > 0)
            {
                roleMoney += award.roleMoney;
            }
            if (award.nebula > 0)
            {
                nebula += award.nebula;
            }

            if (award.prop != null && award.prop.Count > 0)
            {
                foreach (var it in award.prop)
                {
                    BagModel.inst.AddItem(it.Value.sid, it.Value.count);
                }
            }
        }

        for (int i = 0; i < sweepData.OtherAwards.Count; i++)
        {
            SweepData.SweepAward award = sweepData.OtherAwards[i];
            if (award.roleExp > 0)
            {
                roleExp += award.roleExp;
            }
            if (award.roleMoney > 0)
            {
                roleMoney += award.roleMoney;
            }
            if (award.nebula > 0)
            {
                nebula += award.nebula;
            }

            if (award.prop.Count > 0)
            {
                foreach (var it in award.prop)
                {
                    BagModel.inst.AddItem(it.Value.sid, it.Value.count);
                }
            }
        }

        UserInfoModel.inst.AddExp(roleExp, true);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, roleMoney);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, nebula);

        // The optional callback from Load runs after the rewards are applied.
        if (m_onGetAwardCallBack != null)
            m_onGetAwardCallBack();
 
        sweepData = null;
        GameStoreModel.inst.CheckSMStoreIsTriggerToOpen(true);
    }
    
    /// <summary>
    /// The close button starts scaled to zero and is only tweened visible by SweepOver, once the
    /// animation ends.
    /// </summary>
    protected override void Start()
    {
        base.Start ();

        closeBtn.transform.localScale = Vector3.zero;
        closeBtn.GetComponent<FUIButton>().OnClickCallback = (GameObject arg0) =>
        {
            Close();
        };

        okBtn.OnClickCallback = (GameObject arg0) =>
        {
            Close();

        };

        cancelBtn.OnClickCallback = (GameObject arg0) =>
        {
            Close();
        };

        againBtn.OnClickCallback = (GameObject arg0) =>
        {
            Sweep();
        };
        sweepOnceAgainBtn.OnClickCallback = SweepOnceAgain;

        m_oneKeyOver.OnClickCallback = OnOneKeyOverClick;
        mOneKeyOverBtn.OnClickCallback = OnOneKeyOverClick;
       //----equipsweepdata
        InitEquipSweepData(true);
       CheckShowEquip(true);
       // Closing the level grants any rewards still pending.
       AddEventListenerTarget(GlobalEvent.inst, eEventName.LevelClose, OnAddAward);
       //----equipsweepdata
    }

    /// <summary>
    /// Grants pending rewards before the view goes away, then reports a level-up if one happened.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        AddAward();
        ShowUpLevel();
    }

    /// <summary>
    /// Entry point for a result: stores it, sets the again-button text for a ten-sweep or other
    /// count, and reports the win with the chapter style, count, level id and star count. sweepData
    /// must be set before PlayAnim runs, because PlayAnim reads it.
    /// </summary>
    public void Load(LevelData ld, SweepData sd, int count, CallBack getAwardCallBack = null)
    {
        m_onGetAwardCallBack = getAwardCallBack;
        level = ld;
        sweepData = sd;
        sweepCount = count;
        if (sweepCount == 10)
            (againBtn.transform.Find("Label").GetComponent<FUILabel>()).text = Lang.get("ScriptLang_354"); 
        else
            (againBtn.transform.Find("Label").GetComponent<FUILabel>()).text = Lang.get("BossFight_tips28"); 


        (info.GetComponent<FUILabel>()).text = level.Name;
        GlobalEvent.dispatch(eEventName.AchievePveFightWin, LevelModel.inst.Style.ToString(), count, level.baseData.id, ld.Star);
        TweenScale.Begin(info.gameObject, 0.1f, Vector3.one);

        if (AgainSweep)
            PlayAnim();
        else
            DelayRun(0.2f, PlayAnim);
    }


    /// <summary>
    /// Pass 10 to show the sweep-once button and shift again/cancel to make room; any other value
    /// restores the two-button layout and hides it. Sweep passes 0 so the button is hidden while a
    /// request is pending.
    /// </summary>
    void ShowOnceAgainAfterTenSweep(int sweepCount)
    {
        if (sweepCount == 10)
        {
            againBtn.transform.localPosition = sweepTenAgainBtnPos;
            cancelBtn.transform.localPosition = sureBtnPos;
        }
        else
        {
            againBtn.transform.localPosition = sweepTenAgainBtnOldPos;
            cancelBtn.transform.localPosition = sureBtnOldPos;
        }
        sweepOnceAgainBtn.gameObject.SetActive(sweepCount == 10);
    }

    /// <summary>
    /// Sweeps a single time after a ten-sweep result; sweepCount stays 1 for later again-clicks.
    /// </summary>
    private void SweepOnceAgain(GameObject obj)
    {
        sweepCount = 1;
        Sweep();
    }

    void OnAddAward(params object[] args)
    {
        AddAward();                   
    }

    /// <summary>
    /// OldLv is compared with the current level, so the level-up event fires only when the level
    /// rose.
    /// </summary>
    void ShowUpLevel()
    {
        if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
        {
            GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv);
        }
    }

    /// <summary>
    /// The stamina cost is sweepCount times the level's cost, for example 10 × 6 = 60. If stamina
    /// is short, the purchase status is fetched instead: with no purchases left the limit popup
    /// opens, otherwise the buy popup opens and gets Sweep as its callback to retry.
    /// </summary>
    private void Sweep()
    {
        int needStrength = sweepCount * level.Strength;
        if (UserInfoModel.inst.PvePoint < needStrength)
        {//体力不足
            GameNetBase.getNet<BuyPveNet>().GetBuyPve(msg =>
            {
                if (msg.Count > 0)
                {
                    BuyPveModel.inst.totalNum = msg["totalNum"];
                    BuyPveModel.inst.buyNum = msg["buyNum"];

                    if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveShow, new CallBack(Sweep));
                    }
                }
            });
        }
        else
        {
            // The previous result's rewards are granted, and its rows and buttons cleared, before
            // the new request is sent.
            ShowOnceAgainAfterTenSweep(0);
            AddAward();
            AgainSweep = true;
            Utils.clearChild(awardsGrid.transform);
            closeBtn.transform.localScale = Vector3.zero;
            okBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(false);
            againBtn.gameObject.SetActive(false);
            mEquipInfoObj.SetActive(false);

            // Locks UI input under a key unique to this view while the request is in flight.
            BaseView.LockUI(this + "Sweep", true, "", 0.5f);

            GameNetBase.getNet<SceneNet>().Sweep(level.Id, sweepCount.ToString(), (SweepData data) =>
            {
                // On success the level's sweep count is updated and the new result loaded with the
                // same sweepCount. On a null result the cancel/again buttons come back; the
                // previous rewards are already granted.
                if (data != null)
                {
                    LevelData l = LevelModel.inst.UpdateLevel(level.Id, data.TotalTimes);
                    Load(l, data, sweepCount);

                }
                else
                {
                    cancelBtn.gameObject.SetActive(true);
                    againBtn.gameObject.SetActive(true);
                    ShowOnceAgainAfterTenSweep(sweepCount);
                }
            });
        }
    }

    public void CloseSweep()
    {
        Close();
    }
    /// <summary>
    /// Skips the reveal animation: stops the Move coroutine and jumps straight to the final scroll
    /// position and buttons.
    /// </summary>
    void OnOneKeyOverClick(GameObject go)
    {
        StopAllCoroutines();
        MoveEnd();
    }

    /// <summary>
    /// Resets the scroll panel, then builds all rows. Only two or more rows are animated: they
    /// start transparent, and the skip button is shown. A single row is shown at once and goes
    /// straight to SweepOver.
    /// </summary>
    void PlayAnim()
    {
        mAwardsList.Clear();
        mScrollRect.ResetPosition();
        UIPanel pl = mScrollRect.GetComponent<UIPanel>();
        pl.clipOffset = Vector2.zero;
        pl.transform.localPosition = Vector3.zero;
        bool isAnim = false;
        if (sweepData.Awards.Count >= 2)
        {
            m_oneKeyOver.gameObject.SetActive(true);
            isAnim = true;
        }
        for (int i = 0; i < sweepData.Awards.Count; i++)
        {
            LoadAwardItem(sweepData.Awards[i], isAnim);
        }

        awardsGrid.repositionNow = true;

        if(isAnim)
            StartCoroutine(Move());
        else
            SweepOver();
    }

    /// <summary>
    /// Each row is made opaque, then after 0.6 s the panel springs down by that row's height and
    /// the next row appears when the spring finishes. The last row does not scroll. Row height is
    /// 206 plus 100 per extra line of six icons, so 8 icons give 206 + 100 = 306.
    /// </summary>
    IEnumerator Move()
    {

        int rollDis = 0;
        for (int i = 0; i < mAwardsList.Count; i++)
        {
            mAwardsList[i].GetComponent<UIWidget>().alpha = 1;
            Transform item = mAwardsList[i].transform.Find("awards/Table");

			if(i<mAwardsList.Count-1){
            	yield return new WaitForSeconds(0.6f);
            	rollDis += SWEEP_ITEM_HEIGHT + ((int)Mathf.Ceil(item.childCount * 1.0f / 6) - 1) * SWEEP_PROP_ITEM_HEIGHT;
            	SpringPanel spring = SpringPanel.Begin(mScrollRect.gameObject, new Vector3(0, rollDis, 0), 2.5f);
            	GameObject next = mAwardsList[i + 1];
            	spring.onFinished = () =>
            	{
                	next.GetComponent<UIWidget>().alpha = 1;
            	};
			}
        }
        // Yielding a plain value resumes on a later frame, giving the last spring time to start
        // before the buttons change.
        yield return 2;

        SweepOver();
    }

    /// <summary>
    /// Computes the same cumulative offset as Move and springs once to the sum for all rows except
    /// the last, which is where Move ends. With one row no spring starts.
    /// </summary>
    void MoveEnd()
    {
        int rollDis = 0;
        for (int i = 0; i < mAwardsList.Count; i++)
        {
            mAwardsList[i].GetComponent<UIWidget>().alpha = 1;
            Transform item = mAwardsList[i].transform.Find("awards/Table");
            rollDis += SWEEP_ITEM_HEIGHT + ((int)Mathf.Ceil(item.childCount * 1.0f / 6) - 1) * SWEEP_PROP_ITEM_HEIGHT;

            if (i == mAwardsList.Count - 2)
            {
                SpringPanel.Begin(mScrollRect.gameObject, new Vector3(0, rollDis, 0), 10);
            }
        }

        SweepOver();
    }

    /// <summary>
    /// Final state after the rows: the close button is tweened visible. PT-style chapters get
    /// cancel and again (plus sweep-once after ten sweeps); other chapters get only OK. The
    /// equipment tip is then updated with this result.
    /// </summary>
    void SweepOver()
    {
        m_oneKeyOver.gameObject.SetActive(false);
        title.Find("effect").gameObject.SetActive(false);
        if (closeBtn.transform.localScale != Vector3.one)
            TweenScale.Begin(closeBtn.gameObject, 0.2f, Vector3.one);

        if (LevelModel.inst.ChapterDatas[level.ChapterId].Style == LevelStyle.PT)
        {
            okBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(true);
            againBtn.gameObject.SetActive(true);
            m_oneKeyOver.gameObject.SetActive(false);
            ShowOnceAgainAfterTenSweep(sweepCount);
        }
        else
        {
            okBtn.gameObject.SetActive(true);
            cancelBtn.gameObject.SetActive(false);
            againBtn.gameObject.SetActive(false);
            m_oneKeyOver.gameObject.SetActive(false);
        }

        InitEquipSweepData();
    }

    /// <summary>
    /// Builds one row per sweep. The sweep-count label uses one text key for a single sweep and
    /// another when rows are numbered.
    /// </summary>
    private void LoadAwardItem(SweepData.SweepAward award, bool isAnim)
    {
        GameObject i = NGUITools.AddChild(awardsGrid.gameObject , sweepItemPrefab.gameObject);
        mAwardsList.Add(i);
        if(isAnim)
            i.GetComponent<UIWidget>().alpha = 0;
        FUILabel sweepTimes = this.find<FUILabel>(i, "sweepTimes");
        if (sweepData.Awards.Count == 1)
            (sweepTimes).text = Lang.get("tips_sweepCount", award.bount.ToString());
        else
            (sweepTimes).text = Lang.get("ScriptLang_142", award.bount.ToString());

        (this.find<FUILabel>(i, "exp/val")).text = " +" + award.roleExp;
        (this.find<FUILabel>(i, "gold/val")).text = " +" + award.roleMoney;
        (this.find<FUILabel>(i, "nebula/val")).text = " +" + award.nebula;
        LoadItems(i.transform, award.OrderByProp());
    }

    /// <summary>
    /// Fills a row's icon grid; an empty item list shows a single label instead. The background
    /// grows by 100 per line of six beyond the first, so 13 items make 3 lines and add 200.
    /// </summary>
    private void LoadItems(Transform trans, List<ItemData> items)
    {
        UIGrid grid = this.find<UIGrid>(trans, "awards/Table");
        UISprite bg = this.find<UISprite>(trans, "awards/bg");
        bg.gameObject.SetActive(true);
        if (items == null || items.Count == 0)
        {
            NGUITools.AddChild(grid.gameObject, labelPrefab.gameObject);
        }
        else
        {
            bg.height = ((int)Mathf.Ceil(items.Count * 1.0f / 6) - 1) * SWEEP_PROP_ITEM_HEIGHT + bg.height;
            for (int j = 0; j < items.Count; j++)
            {
            int index = j;
            ItemData item = items[index];
            CommonItem ins = GetWidgets<CommonItem>(itemPrefab, grid.transform);
            bool equiped = false;
            // An InSrc ending in "GetWay" marks only the item whose sid equals the text before its
            // first '_'. Otherwise each item asks HeroRoleModel whether it can be equipped.
            if(!string.IsNullOrEmpty(LevelModel.inst.InSrc) && LevelModel.inst.InSrc.EndsWith("GetWay"))
            {
                string[] itemSid = LevelModel.inst.InSrc.Split('_');
                if(itemSid[0].Equals(item.sid))
                {
                       equiped=true;
                }
            }
            else
            {
                equiped=HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(item.sid);
            } 
            bool isDrop = false;
            // The double-drop check is skipped for EM chapters; path type 1 is used for NORMAL
            // levels and 2 for all others, taken from the current level data.
            if (LevelModel.inst.GetChapterById(LevelModel.inst.CurrentLevelData.ChapterId).Style != LevelStyle.EM)
                isDrop = ActivityModel.inst.DoubleDropCheckItem(item.baseData, (SDrop.PathType)(LevelModel.inst.CurrentLevelData.CType == LevelType.NORMAL ? 1 : 2));
            ItemUtils.LoadAwardItem(ins, new AwardData(item.sid, item.count, AwardType.prop),
                new GeneralCommonInfo()
                {
                    C_Scroll = true,
                    C_IsClick = true,
                    C_Size = 0.8f,
                    I_NumSize = 26,
                    I_Equiped = equiped, 
                    I_Drop = isDrop
                }, (GameObject inst, CommonInfo commonInfo) =>
                    {
                        inst.name = item.sid;
                    });
            }
        }

       grid.repositionNow = true;
    }
    /// <summary>
    /// Shows how many of the equipment sweep target are still needed. The icon is built only while
    /// mEquipRoot is empty, so repeated calls reuse it. When not first, the target item's count
    /// from this result's awards is added to mEquipItemCount, which started from the bag in Init.
    /// </summary>
    private void InitEquipSweepData(bool isfirst=false)
    {
        if (HeroRoleModel.inst.EquipSweepData == null) { return; }
        GetEquipSweepData eData = HeroRoleModel.inst.EquipSweepData;
        ItemConfig item = GameConfig.get<ItemConfig>(eData.itemId);
        if (item == null) { Log.error("ItemConfig 没有id为" + eData.itemId + "的物品"); }
        else
        {
            if (mEquipRoot.transform.childCount == 0)
            {
                bool isDrop = false; 
                if(LevelModel.inst.GetChapterById(LevelModel.inst.CurrentLevelData.ChapterId).Style != LevelStyle.EM)
                    isDrop = ActivityModel.inst.DoubleDropCheckItem(item,(SDrop.PathType)(LevelModel.inst.CurrentLevelData.CType==LevelType.NORMAL?1:2));
                CommonItem ins = GetWidgets<CommonItem>(itemPrefab, mEquipRoot.transform);
                ItemUtils.LoadAwardItem(ins, new AwardData(eData.itemId),
                new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Size = 0.8f,
                    I_Drop=isDrop
                }, (GameObject inst, CommonInfo commonInfo) =>
                    {
                        inst.name = eData.itemId;
                    });
            }
            if (!isfirst)
            {
                mEquipInfoObj.SetActive(true);
                for (int i = 0; i < sweepData.Awards.Count; i++)
                {
                    SweepData.SweepAward award = sweepData.Awards[i];
                    if (award.prop != null && award.prop.Count > 0)
                    {
                        foreach (var it in award.prop)
                        {
                            if (it.Value.sid == eData.itemId) mEquipItemCount += it.Value.count;
                        }
                    }
                }
                for (int i = 0; i < sweepData.OtherAwards.Count; i++)
                {
                    SweepData.SweepAward award = sweepData.OtherAwards[i];
                    if (award.prop.Count > 0)
                    {
                        foreach (var it in award.prop)
                        {
                            if (it.Value.sid == eData.itemId) mEquipItemCount += it.Value.count;
                        }
                    }
                }
            }
            // For example, a target of 5 with 2 in the bag and 1 from this sweep leaves 2; zero or
            // less shows the collected text instead.
            int remainCount = eData.count - mEquipItemCount;

            string colorHex = GameUtils.GetItemStageColor(item.quality);
            string itemName = colorHex + item.name + "[-]";
            if (remainCount > 0)
                mEquipTips.text = Lang.get("ScriptLang_355", itemName, remainCount);
            else
                mEquipTips.text = Lang.get("ScriptLang_357", itemName);    
        }
    }
    /// <summary>
    /// Running count of the target item: the bag amount at Init plus every matching item from sweep
    /// results shown since.
    /// </summary>
    int mEquipItemCount;
    /// <summary>
    /// With an equipment target, OK and Cancel are relabelled and their callbacks from Start are
    /// replaced with OnRetrunEquip. The panel is hidden on the first call and shown afterwards.
    /// </summary>
    bool CheckShowEquip(bool isfirst)
    {
        if (HeroRoleModel.inst.EquipSweepData == null)
        {
            mEquipInfoObj.SetActive(false);
            return false;
        }
        else
        {
            if (!isfirst) mEquipInfoObj.SetActive(true);
            else mEquipInfoObj.SetActive(false);
            (okBtn.transform.Find("Label").GetComponent<FUILabel>()).text = Lang.get("ScriptLang_358");
            (cancelBtn.transform.Find("Label").GetComponent<FUILabel>()).text = Lang.get("ScriptLang_358");  
            okBtn.OnClickCallback = OnRetrunEquip;
            cancelBtn.OnClickCallback = OnRetrunEquip;
            return true;
        }
    }
    void OnRetrunEquip(GameObject go)
    {
        Close();
    }
}
