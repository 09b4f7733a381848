//联盟boss  击杀奖励  评比奖励信息展示
using UnityEngine;
using System;
using System.Collections.Generic;


public class ArmyBossAwardInfo : BaseViewWidgets
{
    /// <summary>
    /// Selects which award set the popup shows. compare starts at 1, so kill is 2.
    /// </summary>
    public enum Type
    {
        compare = 1,// 评比
        kill, // 击杀
    }

    #region UI

    private Transform L_Transform;
    private FUILabel lab_title;
    private FUIButton btn_close;
    private FUIButton btn_get;
    private FUILabel btn_get_label;
    private FUILabel lab_desTop;
    private FUILabel lab_desFoot;
    private UIScrollView scrollView;
    private UIGrid grid;
    private GameObject awardItemPre;
    private Transform getItemView;
    private FUIButton btnLeft;
    private FUIButton btnRight;
    private GameObject alreadyGetObj;
    #endregion

    /// <summary>
    /// RoleConfig of the boss last shown in kill mode. ShowKillTips reads its name, so it reflects
    /// the most recent successful lookup.
    /// </summary>
    RoleConfig roleConfig;
    /// <summary>
    /// Optional listener told the result of every kill-award request made from this popup, success
    /// or not.
    /// </summary>
    public CallBack<bool> getCallback;
    #region Text

    private Type mType;
    private string mBossId;
    /// <summary>
    /// Index into bossIdDic of the boss currently shown. The arrow handlers treat the valid range
    /// as 1 through bossIdDic.Count.
    /// </summary>
    private int bossIndex;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        L_Transform = transform;
        lab_title = Utils.FindObj<FUILabel>(L_Transform, "Content/title/lab");
        lab_desTop = Utils.FindObj<FUILabel>(L_Transform, "Content/desTop");
        lab_desFoot = Utils.FindObj<FUILabel>(L_Transform, "Content/desFoot");
        btn_close = Utils.FindObj<FUIButton>(L_Transform, "Content/btn_close");
        btn_get = Utils.FindObj<FUIButton>(L_Transform, "Content/btn_get");
        btn_get_label = this.find<FUILabel>(L_Transform, "Content/btn_get/lab");
        
        btnLeft= Utils.FindObj<FUIButton>(L_Transform, "Content/btnLeft");
        btnRight= Utils.FindObj<FUIButton>(L_Transform, "Content/btnRight");

        scrollView = Utils.FindObj<UIScrollView>(L_Transform, "Content/sv");
        alreadyGetObj= Utils.FindObj<Transform>(L_Transform, "Content/alreadyGet").gameObject;
        grid = Utils.FindObj<UIGrid>(scrollView.transform, "grid");
        // Award cells are cloned from the shared CommonItem template registered in
        // ViewInfo.TransfDic.
        awardItemPre = ViewInfo.TransfDic["CommonItem"].gameObject;
        // The footer text and the claim button start hidden, and InitWidgets shows whichever ones
        // the chosen type uses.
        lab_desFoot.gameObject.SetActive(false);
        btn_get.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        // Only the close button is wired here. The claim and arrow callbacks depend on the mode
        // and are set in InitWidgets.
        btn_close.OnClickCallback = OnClickClose;
    }

    /// <summary>
    /// Reconfigures the popup for a mode and, in kill mode, for one boss. The arrow buttons call it
    /// again with a neighbouring index, so it runs repeatedly on the same instance. The index is
    /// read only in kill mode.
    /// </summary>
    public void InitWidgets(Type _type, Transform _getItemView,int index=-1)
    {
        getItemView = _getItemView;
        mType = _type;
        if (_type == Type.compare)
        {
            lab_title.setText(Lang.get("Army_boss_killCompare"));
            lab_desTop.setText(Lang.get("Army_boss_tips1"));
            lab_desFoot.gameObject.SetActive(true);
            lab_desFoot.setText(Lang.get("Army_boss_tips2"));
            // Compare awards come from one fixed config entry keyed "0", and no boss index is
            // involved.
            awardArr = GameConfig.get<ArmyBossCompareAwardConfig>("0").awards;
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(false);
            alreadyGetObj.SetActive(false);
        }
        else if (_type == Type.kill)
        {
            bossIndex = index;
            // bossIdDic maps the index to the boss id used for the config lookups below.
            mBossId = ArmyBossModel.inst.bossIdDic[bossIndex];
            // Same first-kill rule as the list rows. First-kill awards show unless the index is in
            // alreadyGetFirstKillAwardList and its kill-award entry is missing or not 0.
            bool isfirstget=!ArmyBossModel.inst.alreadyGetFirstKillAwardList.Contains(bossIndex);
            if (!isfirstget) isfirstget= ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(bossIndex) && ArmyBossModel.inst.alreadyGetKillAwardDic[bossIndex] == 0;
            
            lab_title.setText(isfirstget ? Lang.get("ArmyBoss_firstKillAward") : Lang.get("ArmyBoss_killAward"));  
            
            btn_get.gameObject.SetActive(true);
            if (GameConfig.contains<ArmyBossInfoConfig>(mBossId))
            {
                ArmyBossInfoConfig config = GameConfig.get<ArmyBossInfoConfig>(mBossId);
                awardArr = isfirstget ? config.firstAwards : config.killAwards;
                if (GameConfig.contains<RoleConfig>(config.id))
                {
                    roleConfig = GameConfig.get<RoleConfig>(config.id);
                    lab_desTop.setText(Lang.get("Army_boss_tips3", roleConfig.name));
                }
                else
                    Log.error("RoleConfig not have:" + config.id);
            }
            else
            {
                // Without the boss config there are no awards to show, so the method returns
                // before the button state, the arrows and the grid are updated.
                Log.error("ArmyBossInfoConfig  not have id:" + mBossId);
                lab_desTop.setText(string.Empty);
                return;
            }

            // Button state is checked in order: entry 2 first, then any other recorded entry
            // (GetKillAward writes 0 or 1), then the kill count. Example: with KillCount 2 and no
            // entry, index 3 counts as not killed and shows the kill tip, while index 2 is
            // claimable.
            if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(index) && ArmyBossModel.inst.alreadyGetKillAwardDic[index] == 2)
            {//已领取击杀
                // Entry 2 gets a disabled button with no click handler and no claimed mark.
                btn_get.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                btn_get.OnClickCallback = null;
                alreadyGetObj.SetActive(false);
            }
            else if (ArmyBossModel.inst.alreadyGetKillAwardDic.ContainsKey(index))
            {//已领取
                // Any other recorded entry disables the button and shows the claimed mark.
                btn_get.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                alreadyGetObj.SetActive(true);
            }
            else if (index > ArmyBossModel.inst.KillCount)
            {//未击杀
                // Bosses with an index above KillCount count as not yet killed. The button looks
                // disabled but stays clickable so it can show the reason.
                btn_get.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                btn_get.OnClickCallback = ShowKillTips;
                alreadyGetObj.SetActive(false);
            }
            else
            {//可领取
                // Remaining case is killed and unclaimed, so the button is enabled and sends the
                // claim.
                btn_get.SetBttonDisableState(UIButtonColor.State.Normal, false);
                btn_get.OnClickCallback = OnClickGet;
                alreadyGetObj.SetActive(false);
            }
            btnLeft.gameObject.SetActive(true);
            btnRight.gameObject.SetActive(true);
            btnLeft.OnClickCallback = OnClickLeft;
            btnRight.OnClickCallback = OnClickRight;
        }
        // Cells beyond the new award count are hidden after the used cells are filled.
        if (awardArr == null) return;
        for (int i = 0; i < awardArr.Length; i++)
        {
            // Existing cells are reused by position, and a new one is cloned only when the grid
            // has fewer children than awards.
            Transform child = i < grid.transform.childCount ? grid.transform.GetChild(i) : null;
            GameObject obj = null;
            if (child == null) obj = NGUITools.AddChild(grid.gameObject, awardItemPre);
            else obj = child.gameObject;
            obj.SetActive(true);
            InitstanceObj(obj, Utils.FormatCfgAward(awardArr[i]), 1.1f);
        }
        for (int i = awardArr.Length; i < grid.transform.childCount; i++)
            grid.transform.GetChild(i).gameObject.SetActive(false);
        grid.Reposition();
        // The scroll position is reset through the DelayNextFrameRun coroutine rather than
        // immediately, after Reposition has run.
        StartCoroutine(DelayNextFrameRun(() => scrollView.ResetPosition()));
    }

    private void OnClickLeft(GameObject o)
    {
        // Indices wrap at both ends. Example: with 5 bosses, left from 1 gives 0, which is not
        // above 0, so it wraps to 5.
        int tmp = bossIndex - 1;
        if (!(tmp > 0)) tmp = ArmyBossModel.inst.bossIdDic.Count; 
        InitWidgets(mType,getItemView,tmp);
    }

    private void OnClickRight(GameObject o)
    {
        int tmp = bossIndex + 1;
        // Right from the last index wraps to 1. With 5 bosses, 5 + 1 = 6 exceeds the count and
        // becomes 1.
        if (tmp > ArmyBossModel.inst.bossIdDic.Count) tmp = 1;
        InitWidgets(mType, getItemView, tmp);
    }

    private void ShowKillTips(GameObject obj)
    {
        // Uses roleConfig from the last InitWidgets call that found the boss's RoleConfig.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_tips6", roleConfig.name));
    }
    
    /// <summary>
    /// Awards currently shown, as raw config rows. InitWidgets replaces it, and OnClickGet takes a
    /// copy of the reference when a claim starts.
    /// </summary>
    private string[][] awardArr = null;

    private void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
    {
        // Maps each award type to a resource kind and the matching amount field of AwardData. Prop
        // and hero awards use item and role cells instead. Types not listed leave the cell as it
        // was and never call handle.Finish.
        Def.GoodsResType resType = Def.GoodsResType.None;
        CommonItem item = GameUtils.GetScript<CommonItem>(temp.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType,award.m_gold)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) => 
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType,award.m_money)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
                item.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(resType,award.m_guard_money)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.arena_some_money:
                resType = Def.GoodsResType.CoinArenaMore;
                item.InitCommonItem(CommonItemType.RESOURCE,new CommonResourceInfo(resType,award.m_arenaMore_money)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType,award.m_arena_money)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.nebula:
                resType = Def.GoodsResType.starSoul;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.starSoul)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.securities:
                resType = Def.GoodsResType.Ticket;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_ticket)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.role_exp:
                resType = Def.GoodsResType.exp;
                // Experience is held as a string on the role info, so it is converted to an int
                // for the resource cell.
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, Utils.StrToInt(award.mRoleInfo.exp))
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;

            case AwardType.prop:
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
            case AwardType.hero:
                // Stars are shown only when the hero's star count is above 0.
                item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true,
                    R_showStar = award.m_heroModelInfo.star > 0,
                    R_StarNum = award.m_heroModelInfo.star
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;

            case AwardType.army_money:
                resType = Def.GoodsResType.coinSociaty;
                item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_armyMoney)
                {
                    C_IsClick = true,
                    C_Size = size,
                    C_Scroll = true
                }, (go) =>
                {
                    if (handle != null) handle.Finish();
                });
                break;
        }
    }

    private void OnClickClose(GameObject obj)
    {
        Close();
    }

    private void OnClickGet(GameObject obj)
    {
        if (mType == Type.kill)
        {
            // Index and awards are captured at click time because the arrows can switch the shown
            // boss before the response arrives. The popup and the button update then refer to the
            // boss that was actually claimed.
            int claimIndex = bossIndex;
            string[][] claimAwards = awardArr;
            Facade.getModule<ArmyBossController>().GetKillAward(claimIndex,
                (bool result,bool isFirstKillReward) =>
                {
                    if (result)
                    {
                        List<AwardData> list = new List<AwardData>();
                        // Each raw config row is converted to AwardData for the result popup.
                        foreach (var item in claimAwards) list.Add(Utils.FormatCfgAward(item));
                        // The popup lists the configured awards for the claimed boss, not the awards the
                        // server returned.
                        CommonGetAwardView getAward =this.GetWidgets<CommonGetAwardView>(getItemView, L_Transform, null);
                        getAward.ShowAwards(list, null);
                        // The button is marked claimed only if the popup still shows the claimed
                        // boss.
                        if (bossIndex == claimIndex)
                        {
                            btn_get.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                            alreadyGetObj.SetActive(true);
                        }
                    }
                    // getCallback also hears failures, since it runs outside the success check.
                    if(getCallback!=null) getCallback(result);
                });
        }
        else if (mType == Type.compare)
        {

        }
    }
}
