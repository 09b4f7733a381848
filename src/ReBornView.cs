/*
 * Shows the reborn screen for the role held in ReBornModel.mCurRoleId: the hero's icon, name and
 * description, plus one entry for each ReBornConfig row. The entries are paired by position with
 * the children of reBornRoot, in the enumeration order of the config dictionary. Clicking an entry
 * asks ReBornModel.CheckCanReborn; a refusal shows a condition tip, and a pass opens ReBornPreView
 * for that type. After a reborn, the preview calls RefershView, which updates the hero text and
 * the stone-shortage tips. Closing sends a SyncUiEvent carrying the role's position in the
 * called-hero list, and the icon-change listener added in InitView is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReBornView : BaseView {
    private Transform mTrans;

    private Transform mContent; 


    #region  用户头部信息
    Transform mUserTittleRoot;
    FUIButton mHelpBtn;
    FUIButton mCloseBtn;

    #endregion
    
    #region  左侧
    FUITexture mHeroIcon;
    FUILabel mHeroName;
    FUILabel mHeroDesc;
    #endregion

    #region 突破
    Transform mReBornRoot;
    #endregion


    protected override void Awake()
    {
        base.Awake();

        mTrans = this.transform;

        this.mContent = mTrans.Find("Content");
        #region
        #region  用户头部信息
        mUserTittleRoot = mContent.Find("userTittle");

        mHelpBtn = this.mContent.Find("helpBtn").GetComponent<FUIButton>();
        mCloseBtn = this.mContent.Find("closeBtn").GetComponent<FUIButton>();
        #endregion

        #region
        mHeroIcon = this.mContent.Find("heroInfo/heroIcon").GetComponent<FUITexture>();
        mHeroName = this.mContent.Find("heroInfo/name").GetComponent<FUILabel>();
        mHeroDesc = this.mContent.Find("heroInfo/descBg/desc").GetComponent<FUILabel>();
        #endregion

        #region
        mReBornRoot = mContent.Find("reBornRoot");
        #endregion
        #endregion
        // Routes a close from the base view through the same sync logic as the close button.
        CloseCallBack = OnCloseClick;
    }
    protected override void Start()
    {
        base.Start();
        mHelpBtn.OnClickCallback = OnHelpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
       
        InitView();
    }
    /// <summary>
    /// 注册需要监听的事件
    /// </summary>
    void InitView()
    {
        // Builds the shared user header under userTittle.
        CommonUserTittle commonUser = this.GetWidgets<CommonUserTittle>(this.ViewInfo.DicGet("UserTittle"), mUserTittleRoot);

        SetData();
        // Paired with the removal in OnDestroy, so the handler does not outlive this view.
        GlobalEvent.add(eEventName.UserInfoChangeIconSuc, OnChangeUserIconSuc);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserInfoChangeIconSuc, OnChangeUserIconSuc);
    }
    public void SetData()
    {
        string sid = ReBornModel.inst.mCurRoleId;
        // Without a current role, the hero panel and the entries are left unfilled.
        if (string.IsNullOrEmpty(sid))
            return;
        InitHero(sid);
        InitAllRebornItem();
    }

    void InitHero(string id)
    {
        RoleConfig con = GameConfig.get<RoleConfig>(id);
        RoleData roleData = BagModel.inst.GetRoleDataBySid(id); 
        if (con == null || roleData == null)
            return;
        // The size is fixed only after the texture finishes loading, so MakePixelPerfect runs in
        // the load callback.
        mHeroIcon.load(con.iconShow, () => { this.mHeroIcon.MakePixelPerfect(); });
        mHeroDesc.text = con.descEx;
        mHeroName.text = roleData.GetName(true, true);
        GameUtils.SetFUILabelPropByStage(roleData.Stage, mHeroName);
        mHeroName.effectColor = Color.black;
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public  void RefershView()
    { 
       
        RoleConfig con = GameConfig.get<RoleConfig>( ReBornModel.inst.mCurRoleId);
        RoleData roleData = BagModel.inst.GetRoleDataBySid( ReBornModel.inst.mCurRoleId);
        if (con == null || roleData == null)
            return;
        mHeroDesc.text = con.descEx;
        mHeroName.text = roleData.GetName(true, true);
        GameUtils.SetFUILabelPropByStage(roleData.Stage, mHeroName);
        // Each config row is paired with a child by position; for example, with 3 children and 4
        // rows, the fourth row is ignored, and with fewer rows the extra children are left
        // unchanged.
        Dictionary<string, ConfigData> dicReBorn = Config.getConfig<ReBornConfig>();
        if (dicReBorn == null)
            return;
        int temp = 0;
        int total = mReBornRoot.childCount;
        foreach (ReBornConfig item in dicReBorn.Values)
        {
            temp++;
            if (temp > total)
                return;
            Transform go = mReBornRoot.GetChild(temp - 1);
            RereshRebornStoneTips(go, item);
        }

    }


    /// <summary>
    /// 初始化突破列表界面
    /// </summary>
    void InitAllRebornItem()
    {
        // Same position pairing as RefershView; children without a row get no name, cost or click
        // handler.
        Dictionary<string, ConfigData> dicReBorn = Config.getConfig<ReBornConfig>();
        if (dicReBorn == null)
            return;
        int temp = 0;
        int total = mReBornRoot.childCount;
        foreach (ReBornConfig item in dicReBorn.Values)
        {
            temp++;
            if (temp > total)
                return;
            Transform go = mReBornRoot.GetChild(temp - 1);
            InitRebornItem(go, item);
        }
    }

    void InitRebornItem(Transform item, ReBornConfig con)
    {
        item.Find("name").GetComponent<FUILabel>().text = con.name;
        // The name is set before this check, so an entry without a full stone array still shows
        // its name but gets no cost, tip or click handler.
        if (con.needRebornStone == null||con.needRebornStone.Length < 3)
            return;
        ItemConfig itemCon = GameConfig.get<ItemConfig>(con.needRebornStone[1].ToString());
        if (itemCon != null)
            item.Find("icon").GetComponent<FUITexture>().load(itemCon.icon);
        item.Find("cost").GetComponent<FUILabel>().text = Lang.get("Reborn_spendTip1",con.needRebornStone[2].ToString());
        ItemData itemData = BagModel.inst.GetItemBySid(con.needRebornStone[1].ToString());
        GameObject GotTip = item.Find("lack").gameObject;
        FUILabel GotTipLabel = item.Find("lack/tip").GetComponent<FUILabel>();
        // The shortage tip shows both when the stone item is absent and when its count is below
        // the cost.
        if (itemData == null)
        {
            GotTip.SetActive(true);
            GotTipLabel.text = Lang.get("Reborn_lackTip");
        }
        else
        {
            if (itemData.count < con.needRebornStone[2])
            {
                // Short stones also turn the cost number red with the NGUI color tag.
                item.Find("cost").GetComponent<FUILabel>().text = Lang.get("Reborn_spendTip1", "[E63831]" + con.needRebornStone[2].ToString() + "[-]");
                GotTip.SetActive(true);
                GotTipLabel.text = Lang.get("Reborn_lackTip");
            }
            else
                GotTip.SetActive(false);
        }
        FUIButton btn = item.GetComponent<FUIButton>() ;
        btn.OnClickCallback = (GameObject go)=>
        { 
            // The row id is the numeric value of RebornType, the same number the preview uses as
            // the config key.
            RebornType rebornType = (RebornType)con.id.ToInt();
            if (!ReBornModel.inst.CheckCanReborn(rebornType))
            {
                // Stage conditions are shown as a stage description, linking conditions as the
                // stage limit and level of a LikingExpConfig row, and any other condition as its
                // raw value.
                if (rebornType == RebornType.stage)
                {
                    string str = GameUtils.GetStageDescAddValue(con.rebornCondition, true);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_CanNotReborn" + con.id, str), Vector3.zero, 20, Color.white);
                }
                else if (rebornType == RebornType.linking)
                {

                    LikingExpConfig c = GameConfig.get<LikingExpConfig>(con.rebornCondition.ToString());
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_CanNotReborn" + con.id, c.stageLimit.ToString(), c.stageLv.ToString()));
                }
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Reborn_CanNotReborn" + con.id, con.rebornCondition.ToString()));
            }
            else
            { 
                // The preview is placed under Content and fills itself from the type passed to
                // SetData.
                ReBornPreView  preview=  this.GetWidgets<ReBornPreView>(this.ViewInfo.DicGet("ReBornPreView"),mContent);
                preview.SetData(rebornType);//界面数据依赖这个type，但是service暂时不管

              
            }
        
        };

    }
    /// <summary>
    /// Refreshes only the shortage tip and leaves the cost color unchanged; like InitRebornItem, it
    /// skips an entry without a full stone array.
    /// </summary>
    void RereshRebornStoneTips(Transform item, ReBornConfig con)
    {
        if (con.needRebornStone == null||con.needRebornStone.Length < 3)
            return;
        ItemData itemData = BagModel.inst.GetItemBySid(con.needRebornStone[1].ToString());
        GameObject GotTip = item.Find("lack").gameObject;
        FUILabel GotTipLabel = item.Find("lack/tip").GetComponent<FUILabel>();
        if (itemData == null)
        {
            GotTip.SetActive(true);
            GotTipLabel.text = Lang.get("Reborn_lackTip");
        }
        else
        {
            if (itemData.count < con.needRebornStone[2])
            {
                GotTip.SetActive(true);
                GotTipLabel.text = Lang.get("Reborn_lackTip");
            }
            else
                GotTip.SetActive(false);
        }
    }


    #region 帮助和退出界面


    void OnHelpClick(GameObject go)
    {
        RebornRulesView ruleView = this.GetWidgets<RebornRulesView>(this.ViewInfo.DicGet("RebornRulesView"), mContent);
    }
    void OnCloseClick(GameObject go)
    {
        // The event payload is the role id, true, 0, the role's index in the called-hero list, and
        // that list itself.
        List<RoleConfig> starSortHeroList = HeroRoleModel.inst.GetHasCalledHeros();
        var syncUi = new SyncUiEvent(new object[]{
                    ReBornModel.inst.mCurRoleId, true, 0,
                    HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(ReBornModel.inst.mCurRoleId,starSortHeroList), starSortHeroList
            });
        CloseAndDispatchFullView(syncUi);
        // Called after CloseAndDispatchFullView has received the event.
        syncUi.TryFinish();
    }
    #endregion
    #region 特殊字符
    void OnChangeUserIconSuc(params object[] args)
    { 
        SDKHandler.inst.SendSDKUserInfo();
        // args[0] carries the new icon style; it is converted to int and stored as text before the
        // refresh events are sent.
        UserInfoModel.inst.Style = Utils.ObjToInt(args[0]).ToString();
        GlobalEvent.dispatch(eEventName.UserInfoIconRefresh);
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
    }
    #endregion
}
