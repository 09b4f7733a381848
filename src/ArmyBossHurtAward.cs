/*
 * Shows the damage-threshold reward list for the army boss event in a recycled scroll view, with a
 * claim button on each row and a claim-all button. Awake binds the widgets and registers the
 * scroll view's Init and UpdateItem callbacks, which build or reuse rows through InitItem. Start
 * sorts the config entries so unclaimed ones come first, collects the entries that can be claimed
 * now, and reloads the scroll view with that count. Claims go through
 * ArmyBossController.GetHurtAward or ArmyBossNet.GetAllAward, and their callbacks write claimed
 * ids into ArmyBossModel.alreadyGetDamageAwardList, sort and refresh the list, show
 * CommonGetAwardView and run getCallback. InitView must supply the award view and callback first,
 * because a single claim only updates when getAwardView is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyBossHurtAward : BaseViewWidgets
{
    private Transform mTran;

    private FUILabel mHurtDes;
    private FUIButton btnClose;

    private FUILabel labLack;
    private GameObject itemPre;
    private GameObject propPre;

    private UIScrollView msv;
    private FUIScrollViewAmend fuisv;

    /// <summary>
    /// Every reward config entry in display order, unclaimed entries first and claimed ones last; a
    /// scroll row's index is its position here.
    /// </summary>
    private MyList<ArmyBossHurtAwardConfig> cfgList = new MyList<ArmyBossHurtAwardConfig>();

    /// <summary>
    /// Template that GetWidgets uses to open CommonGetAwardView after a claim; it is set only by
    /// InitView.
    /// </summary>
    private Transform getAwardView;

    private CallBack getCallback;
    /// <summary>
    /// Bound by the ViewComponentBind attribute to a child under "Content/", so it is not looked up
    /// in Awake.
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_GetAllAward;
    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        btnClose = find<FUIButton>(mTran, "Content/btn_close");
        mHurtDes = find<FUILabel>(mTran, "Content/desTop");
        itemPre = find<Transform>(mTran, "Content/Item").gameObject;
        // Shared icon template from the view's TransfDic; InitPropList clones it when a row's grid
        // has fewer children than the row has rewards.
        propPre = ViewInfo.TransfDic["CommonItem"].gameObject;
        msv = find<UIScrollView>(mTran, "Content/sv");

        // The row callbacks are registered here, but rows are created only after Start calls
        // reLoad.
        fuisv = GameUtils.GetScript<FUIScrollViewAmend>(msv.transform);
        fuisv.lineCount = 8;
        fuisv.nodeHeight = 137;
        fuisv.nodeWidth = 0;
        fuisv.AddEvent(eFUIScrollViewEvent.Init,DynamicInitItem);
        fuisv.AddEvent(eFUIScrollViewEvent.UpdateItem, DynamicUpdateItem);
    }

    /// <summary>
    /// 已经完成的奖励
    /// </summary>
    private List<ArmyBossHurtAwardConfig> mListsCfg = new List<ArmyBossHurtAwardConfig>();

    /// <summary>
    /// RefreshCfgOder must run before AddAllGetAward, because that method walks cfgList; reLoad
    /// then asks the scroll view for exactly cfgList.size rows.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        btnClose.OnClickCallback = OnClickClose;
        mHurtDes.setText(Lang.get("ArmyBoss_PeriodDamage1", ArmyBossModel.inst.globleSumDamage.ToString()));
        RefreshCfgOder();
        AddAllGetAward();
        fuisv.reLoad(cfgList.size);
        UI_GetAllAward.OnClickCallback = OnGetAllAward;
    }

    /// <summary>
    /// Splits the config into two buckets and appends the claimed bucket at the end, keeping
    /// dictionary enumeration order within each bucket. Example: ids 1, 2, 3 with 2 claimed give 1,
    /// 3, 2.
    /// </summary>
    private void RefreshCfgOder()
    {
        cfgList.Clear();
        MyList<ArmyBossHurtAwardConfig> alreadyGetList = new MyList<ArmyBossHurtAwardConfig>();
        Dictionary<string, ConfigData> config = Config.getConfig<ArmyBossHurtAwardConfig>();
        foreach (KeyValuePair<string, ConfigData> kv in config)
        {
            ArmyBossHurtAwardConfig cfg = kv.Value as ArmyBossHurtAwardConfig;
            if (ArmyBossModel.inst.alreadyGetDamageAwardList.Contains(cfg.id))
                alreadyGetList.Add(cfg);
            else
                cfgList.Add(cfg);
        }
        cfgList.AddRange(alreadyGetList);
    }
    /// <summary>
    /// args[0] is the row index. A new row object is created and stored in the scroll view's
    /// nodeList slot, and the scroll position is reset after each creation.
    /// </summary>
    private void DynamicInitItem(params object[] args)
    {
        if (args == null)
            return;
        int index = (int)args[0];
        if (!(index < cfgList.size))
            return;
        fuisv.nodeList[index] = InitItem(index);
        msv.ResetPosition();
    }

    /// <summary>
    /// args[0] is the row index and args[1] an existing row object, which is refilled in place
    /// instead of being created again.
    /// </summary>
    private void DynamicUpdateItem(params object[] args)
    {
        if (args == null)
            return;
        int index = (int)args[0];
        if (index >= cfgList.size || index < 0)
            return;
        GameObject obj = (GameObject)args[1];
        InitItem(index, obj);
    }

    /// <summary>
    /// Supplies the award popup template and an optional callback, which runs after each successful
    /// claim.
    /// </summary>
    public void InitView(Transform _getAwardView, CallBack _getCallback)
    {
        getAwardView = _getAwardView;
        getCallback = _getCallback;
    }

    /// <summary>
    /// Fills a row from cfgList[index] and creates the row from itemPre when o is null. Exactly one
    /// state marker stays visible: alreadyGet when claimed, lackLab when globleSumDamage is below
    /// cfg.Hurt (for example 5000 against 8000), otherwise getBtn.
    /// </summary>
    private GameObject InitItem(int index, GameObject o = null)
    {
        ArmyBossHurtAwardConfig cfg = cfgList[index];
        if (o == null)
            o = NGUITools.AddChild(msv.gameObject, itemPre);
        o.SetActive(true);
        FUIButton btn1 = find<FUIButton>(o.transform, "getBtn");
        FUILabel lab1 = find<FUILabel>(o.transform, "lackLab");
        GameObject alreadyGet = find<Transform>(o.transform, "alreadyGet").gameObject;
        // All three markers are hidden first because rows are reused and may still show another
        // entry's state.
        alreadyGet.SetActive(false);
        btn1.gameObject.SetActive(false);
        lab1.gameObject.SetActive(false);
        lab1.setText(Lang.get("tips_notSuccess2"));

        if (ArmyBossModel.inst.alreadyGetDamageAwardList.Contains(cfg.id))
        {    //判断领取列表 领过 不能再领
            alreadyGet.SetActive(true);
        }
        else
        {//没领取
            if (ArmyBossModel.inst.globleSumDamage < cfg.Hurt)//判断可领数量 不够 不能领
            {
                lab1.gameObject.SetActive(true);
            }
            else                  //可领
            {
                btn1.gameObject.SetActive(true);
                btn1.OnClickCallback = OnGetAward;
            }
        }

        // The row carries its config, which lets OnGetAward get back from the clicked button to
        // the entry through the button's parent.
        ArmyBossHurtAwardData data = GameUtils.GetScript<ArmyBossHurtAwardData>(o.transform);
        data.id = cfg.id;
        data.cfg = cfg;
        find<FUILabel>(o.transform, "hurt/val").setText(cfg.hurt);
        find<FUIButton>(o.transform, "getBtn").OnClickCallback = OnGetAward;
        // Reward icons are rebuilt in the row's own grid, reusing icons left over from the row's
        // earlier use.
        InitPropList(find<UIGrid>(o.transform, "sv/grid"), cfg.awards);
        return o;
    }

    /// <summary>
    /// o is the clicked getBtn, so its parent is the row holding ArmyBossHurtAwardData. The id is
    /// sent as an int, and nothing changes unless the callback reports success.
    /// </summary>
    private void OnGetAward(GameObject o)
    {
        ArmyBossHurtAwardConfig cfg = GameUtils.GetScript<ArmyBossHurtAwardData>(o.transform.parent).cfg;
        int id = Utils.StrToInt(cfg.id);
        Facade.getModule<ArmyBossController>().GetHurtAward(id, count =>
        {
            if (!count)
                return;
            if (getAwardView)
            {
                // The popup's award list is built from the config, not from the server reply.
                List<AwardData> lists = new List<AwardData>();
                string[][] awards = cfg.awards;
                for (int i = 0; i < awards.Length; i++)
                    lists.Add(Utils.FormatCfgAward(awards[i]));
                CommonGetAwardView widgets = this.GetWidgets<CommonGetAwardView>(getAwardView, mTran, null);
                widgets.ShowAwards(lists);
                // Recording the id locally makes the sort below move the entry to the end and
                // makes InitItem show it as claimed.
                ArmyBossModel.inst.alreadyGetDamageAwardList.Add(cfg.id);
                int index = Utils.StrToInt(o.transform.parent.name);
                RefreshCfgOder();
                fuisv.Refresh();
                // Removing the entry keeps claim-all from sending it again, and ChankIsHaveAward
                // then updates the claim-all button when nothing is left.
                mListsCfg.Remove(cfg);
                ChankIsHaveAward();
                if (getCallback != null)
                    getCallback();
            }
        });
    }

    /// <summary>
    /// Rebuilds mListsCfg from cfgList with every entry that is unclaimed and whose Hurt is at most
    /// globleSumDamage, so the list is in display order.
    /// </summary>
    private void AddAllGetAward()
    {
        mListsCfg.Clear();
        for (int i = 0; i < cfgList.size; i++)
        {
            string tempId = cfgList[i].id;
            if (!ArmyBossModel.inst.alreadyGetDamageAwardList.Contains(tempId))
            {  //判断领取列表 领过 不能再领
               //没领取
                if (ArmyBossModel.inst.globleSumDamage >= cfgList[i].Hurt)//可领
                {
                    mListsCfg.Add(cfgList[i]);
                }
            }
        }
        ChankIsHaveAward();
    }  
    /// <summary>
    /// Sends one claim-all request only when mListsCfg is not empty, and otherwise shows a small
    /// tip. On reply it shows the awards the server returned and marks each entry then in mListsCfg
    /// as claimed.
    /// </summary>
    private void OnGetAllAward(GameObject go)
    {
        if (ChankIsHaveAward())
        {
            CallBack<List<AwardData>> callback = (num) =>
            {
                CommonGetAwardView widgets1 = this.GetWidgets<CommonGetAwardView>(getAwardView, mTran, null);
                widgets1.ShowAwards(num);
                for (int i = 0; i < mListsCfg.Count; i++)
                {
                    ArmyBossModel.inst.alreadyGetDamageAwardList.Add(mListsCfg[i].id);
                }
                // The pending list is cleared before the sort and refresh so rows and the
                // claim-all state agree with the model.
                mListsCfg.Clear();
                ChankIsHaveAward();
                RefreshCfgOder();
                fuisv.Refresh();
                if (getCallback != null)
                {
                    getCallback();
                }
            };
            GameNetBase.getNet<ArmyBossNet>().GetAllAward(1,callback);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_Boss_noawardmore"), Vector3.zero);
        }

    }

    /// <summary>
    /// Reports whether any claimable entry is pending. When none is, it also calls SetButtonState
    /// on the claim-all button, so calling it is not free of side effects.
    /// </summary>
    private bool ChankIsHaveAward()
    {
        if (mListsCfg.Count > 0)
        {
            //可领
            return true;
        }
        else
        {       //不可领
            FunOpenManager.GetInstance().SetButtonState(UI_GetAllAward, true, true);
            return false;
        }
    }

    /// <summary>
    /// Makes the grid show one icon per award. Example: 4 children and 2 awards hide children 2 and
    /// 3 and reuse 0 and 1; 1 child and 3 awards reuse child 0 and add two from propPre.
    /// </summary>
    private void InitPropList(UIGrid _grid, string[][] _awards)
    {
        List<Transform> ts = _grid.GetChildList();
        if (ts != null && ts.Count > _awards.Length)
        {
            for (int i = _awards.Length; i < ts.Count; i++)
                ts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _awards.Length; i++)
        {
            Transform t = _grid.GetChild(i);
            GameObject obj = null;
            // A null child from GetChild means the grid has no child at this index yet, so a new
            // icon is added.
            if (t == null)
                obj = NGUITools.AddChild(_grid.gameObject, propPre);
            else
                obj = t.gameObject;
            obj.SetActive(true);
            InitstanceObj(obj, Utils.FormatCfgAward(_awards[i]), 1.0f);
        }
        // Reposition runs once after all icons are set, so the grid lays out the final set of
        // active children.
        _grid.Reposition();
    }

    /// <summary>
    /// Maps the award type onto a CommonItem: currency types use CommonResourceInfo with their
    /// matching amount field, props use CommonItemInfo, and heroes use CommonRoleInfo. Any other
    /// type leaves the item untouched. The handle, if given, is finished when the item reports
    /// back.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
    {
        Def.GoodsResType type = Def.GoodsResType.None;
        CommonItem script = GameUtils.GetScript<CommonItem>(temp.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                type = Def.GoodsResType.money;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_gold)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.rmb:
                type = Def.GoodsResType.rmb;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_money)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true

                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.guard_money:
                type = Def.GoodsResType.coinAthena;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_guard_money)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.arena_some_money:
                type = Def.GoodsResType.CoinArenaMore;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_arenaMore_money)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.arena_money:
                type = Def.GoodsResType.coinArena;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_arena_money)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.nebula:
                type = Def.GoodsResType.starSoul;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.mRoleInfo.starSoul)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.securities:
                type = Def.GoodsResType.Ticket;
                script.InitCommonItem(CommonItemType.RESOURCE,
                        new CommonResourceInfo(type, award.m_ticket)
                        {
                            C_IsClick = true,
                            C_Size = size,
                            C_Scroll = true
                        }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.role_exp:
                type = Def.GoodsResType.exp;
                // Experience is stored as a string in the role info and is converted to an int
                // here.
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, Utils.StrToInt(award.mRoleInfo.exp))
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.prop:
                script.InitCommonItem(CommonItemType.ITEM,
                       new CommonItemInfo(award.mItemData.baseData, award.mItemData.count)
                       {
                           C_IsClick = true,
                           C_Size = size,
                           C_Scroll = true
                       }, go => { if (handle != null) handle.Finish(); });
                break;
            case AwardType.hero:
                script.InitCommonItem(CommonItemType.ROLE,
                      new CommonRoleInfo(award.m_heroModelInfo.baseData)
                      {
                          C_IsClick = true,
                          C_Size = size,
                          C_Scroll = true,
                          R_showStar = award.m_heroModelInfo.star > 0,
                          R_StarNum = award.m_heroModelInfo.star
                      }, go => { if (handle != null) handle.Finish(); });
                break;

            case AwardType.army_money:
                type = Def.GoodsResType.coinSociaty;
                script.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_armyMoney)
                    {
                        C_IsClick = true,
                        C_Size = size,
                        C_Scroll = true
                    }, go => { if (handle != null) handle.Finish(); });
                break;
        }
    }

    private void OnClickClose(GameObject obj)
    {
        Close();
    }
}
