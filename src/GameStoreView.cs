/*
 * Runs the store window, whose tabs each show a different StoreType. Awake caches every panel,
 * tab, label and button by hierarchy path. Start wires callbacks and event listeners, picks the
 * opening store and hides locked tabs, and OnShow offers the bag's sell-tool items before loading
 * the current store. GameStoreModel.inst.CurrentStoreType decides which cached StoreData is used
 * or fetched, which table a coroutine fills one entry per frame, and which currency the shared
 * "other" slot shows. Buying, refreshing, timed resets and server events all come back through
 * LoadStore, RefreshStoreView, LoadRes and RefreshPrice to redraw.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds on the BaseView hooks Awake, Start, OnShow, OnClose and OnDestroy. It also uses the base
/// members ShowArgs, ViewInfo, AsyncCombiner, CloseCallBack, GetWidgets and the
/// SetManuallyFinish/Finish pair.
/// </summary>
public class GameStoreView : BaseView
{

    /// <summary>
    /// Bag items whose config childType is sellTool. CheckAutoSell rebuilds this list each time the
    /// view is shown. The sell button sends exactly these sids and counts to the server. After a
    /// successful sale the same entries are removed from BagModel and the list is cleared, so it
    /// must not change between the click and the server reply.
    /// </summary>
    private List<ItemData> autoSellGoods = new List<ItemData>();
    /// <summary>
    /// Every reference below is resolved by a fixed path. Renaming or moving a node in the prefab
    /// makes the matching Find return null, and the chained GetComponent then throws, so Awake
    /// stops partway. Later methods assume every field set here is non-null.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        autoSellPanel = transform.Find("AutoSellPanel");
        resouceTipPanel = transform.Find("ResouceTipPanel");
        // The mask is looked up under resouceTipPanel, so the panel has to be found first.
        // Clicking the mask only hides the tip panel (wired in Start).
        closeMask = resouceTipPanel.Find("Mask").GetComponent<FUIButton>();

        autoSellTitle = autoSellPanel.Find("Content/title").GetComponent<FUILabel>();
        autoSellGoldLabel = autoSellPanel.Find("Content/sellGold").GetComponent<FUILabel>();
        autoSellGold = autoSellPanel.Find("Content/sellGold/Value").GetComponent<FUILabel>();
        autoSellTable = autoSellPanel.Find("Content/Goods/Scroll/Table").GetComponent<UITable>();
        autoSellClose = autoSellPanel.Find("Mask").GetComponent<FUIButton>();
        autoSellBtn = autoSellPanel.Find("Content/Sell").GetComponent<FUIButton>();

        // Each store repeats the same pattern: a toggle under Tabs, a list under
        // StoreContents/<Name>Panel, a role icon button and a speech label. The label's parent is
        // the bubble that ClickRoleSay and SellOutSay show and fade.
        Tabs = transform.Find("Content/Tabs");
        MTab = Tabs.Find("M").GetComponent<UIToggle>();
        MTable = transform.Find("Content/StoreContents/MPanel/M_list/Table").GetComponent<UITable>();
        MRole = transform.Find("Content/StoreContents/MPanel/Icon/icon").GetComponent<FUIButton>();
        MRoleMsg = transform.Find("Content/StoreContents/MPanel/msg/val").GetComponent<FUILabel>();


        SMTab = Tabs.Find("SM").GetComponent<UIToggle>();
        SMTable = transform.Find("Content/StoreContents/SMPanel/SM_list/Table").GetComponent<UITable>();
        SMRole = transform.Find("Content/StoreContents/SMPanel/Icon/icon").GetComponent<FUIButton>();
        SMRoleMsg = transform.Find("Content/StoreContents/SMPanel/msg/val").GetComponent<FUILabel>();

        JJCTab = Tabs.Find("JJC").GetComponent<UIToggle>();
        JJCTable = transform.Find("Content/StoreContents/JJCPanel/JJC_list/Table").GetComponent<UITable>();
        JJCRole = transform.Find("Content/StoreContents/JJCPanel/Icon/icon").GetComponent<FUIButton>();
        JJCRoleMsg = transform.Find("Content/StoreContents/JJCPanel/msg/val").GetComponent<FUILabel>();

        GATab = Tabs.Find("GA").GetComponent<UIToggle>();
        GATable = transform.Find("Content/StoreContents/GAPanel/GA_list/Table").GetComponent<UITable>();
        GARole = transform.Find("Content/StoreContents/GAPanel/Icon/icon").GetComponent<FUIButton>();
        GARoleMsg = transform.Find("Content/StoreContents/GAPanel/msg/val").GetComponent<FUILabel>();

        JTTab = Tabs.Find("JT").GetComponent<UIToggle>();
        // This list is a UIGrid, while the other stores use UITable. ShowJTStore reuses the grid's
        // existing children by index instead of always cloning new ones, and calls Reposition once
        // at the end.
        JTTable = transform.Find("Content/StoreContents/JTPanel/JT_list/Table").GetComponent<UIGrid>();
        JTRole = transform.Find("Content/StoreContents/JTPanel/Icon/icon").GetComponent<FUIButton>();
        JTRoleMsg = transform.Find("Content/StoreContents/JTPanel/msg/val").GetComponent<FUILabel>();

        SaintArenaTab = Tabs.Find("Saint").GetComponent<UIToggle>();
        SaintArenaTable = transform.Find("Content/StoreContents/SaintPanel/Saint_list/Table").GetComponent<UITable>();
        SaintArenaRole = transform.Find("Content/StoreContents/SaintPanel/Icon/icon").GetComponent<FUIButton>();
        SaintArenaRoleMsg = transform.Find("Content/StoreContents/SaintPanel/msg/val").GetComponent<FUILabel>();


        /// <summary>
        /// 召唤
        /// </summary>
        ZHTab = Tabs.Find("ZH").GetComponent<UIToggle>();
        ZHTable = transform.Find("Content/StoreContents/ZHPanel/ZH_list/Table").GetComponent<UITable>();
        ZHRole = transform.Find("Content/StoreContents/ZHPanel/Icon/icon").GetComponent<FUIButton>();
        ZHRoleMsg = transform.Find("Content/StoreContents/ZHPanel/msg/val").GetComponent<FUILabel>();
        // Shows how many of the item used as the price of the first goods entry the player holds.
        // ShowZhaoHuanStore sets it, and RereshPanel refreshes it after a purchase.
        ZHResCount = transform.Find("Content/StoreContents/ZHPanel/res/value").GetComponent<FUILabel>();

        /// <summary>
        /// 集换卡商店
        /// </summary>
        RCPanel = transform.Find("Content/StoreContents/RCPanel/M_list/Table").GetComponent<UITable>();

        // The timeLabel caption, the time value and the refresh button are always shown or hidden
        // together by RefreshTimeOffOn. LoadStore turns them on for every store, and the card and
        // ZhaoHuan paths turn them off again.
        timeLabel = transform.Find("Content/timeLabel").GetComponent<FUILabel>();
        time = transform.Find("Content/time").GetComponent<FUILabel>();
        refresh = transform.Find("Content/refresh").GetComponent<FUIButton>();
        exit = transform.Find("Content/exit").GetComponent<FUIButton>();   

        // The resource bar has three slots. The rmb and gold slots always show those two balances.
        // The other slot's icon, value and tip callback are swapped per store by LoadRes.
        Resouce = transform.Find("Content/res");
        rmb = Resouce.Find("rmb");
        gold = Resouce.Find("gold");
        other = Resouce.Find("other");

        rmbVal = rmb.Find("val").GetComponent<FUILabel>();
        goldVal = gold.Find("val").GetComponent<FUILabel>();
        otherVal = other.Find("val").GetComponent<FUILabel>();
        rmbAdd = rmb.Find("add").GetComponent<FUIButton>();
        goldAdd = gold.Find("add").GetComponent<FUIButton>();
        otherAdd = other.Find("add").GetComponent<FUIButton>();

        // Clicking the background of the other slot opens the resource tip. LoadRes sets this
        // callback to null for the Normal and Mysic stores and to ShowResouceTips for the rest.
        otherBgTip = other.Find("bgTip").GetComponent<FUIButton>();

        // StoreItem is the template for one store entry. It is deactivated so the template itself
        // never appears in the view. Each Show*Store coroutine clones it with NGUITools.AddChild
        // and activates only the clone.
        StoreItem = transform.Find("Item").gameObject;
        StoreItem.SetActive(false);

        // Item is the CommonItem prefab from the view's transform dictionary. GetWidgets
        // instantiates it inside store entries and inside the auto-sell list.
        Item = ViewInfo.TransfDic["Item"].gameObject;

        // Both overlays start hidden. CheckAutoSell opens the auto-sell panel only when sell-tool
        // items exist, and ShowResouceTips opens the tip panel.
        autoSellPanel.gameObject.SetActive(false);
        resouceTipPanel.gameObject.SetActive(false);

        // Paired with the Finish call at the end of Start and the Finish call in
        // StoreShowTexture's texture-load callback.
        SetManuallyFinish();

        // Keeps the whole panel invisible while the contents are still being set up. Start turns
        // AlphaVisible back on, either at once or when AsyncCombiner completes.
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
    }

    /// <summary>
    /// Adds an FUIToggleTween with MoveX -30 to the tabs under Tabs.
    /// </summary>
    void BingTabTween()
    {
        // GetComponentsInChildren without includeInactive returns only toggles on active objects,
        // so tabs that are already hidden are never tweened.
        UIToggle[] toggles = Tabs.GetComponentsInChildren<UIToggle>();

        if (toggles != null && toggles.Length != 0)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (!toggles[i].gameObject.activeInHierarchy)
                    continue;
                // AddComponent runs on every call, so calling this method twice stacks a second
                // tween on the same toggle.
                toggles[i].gameObject.AddComponent<FUIToggleTween>().MoveX = -30f;
            }
        }
    }

    /// <summary>
    /// The order of steps matters. Callbacks and listeners are wired first. DefalutShow picks the
    /// opening store and draws the resource bar. Locked tabs are hidden next, so that
    /// UpdateButtonPos stacks only the tabs still active. Finish runs last.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // When the view opens as part of a combined UI event, it becomes visible only when that
        // combiner completes. Otherwise it becomes visible immediately.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true; ;
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }

        // The base view's close callback and the exit button both go to OnCloseClick, so every way
        // of closing behaves the same.
        CloseCallBack = OnCloseClick;
        exit.OnClickCallback = OnCloseClick;
        // The refresh button refreshes the current store. The refresh cost and any confirmation
        // are handled in Refresh and RefreshShop.
        refresh.OnClickCallback = g => Refresh();
        closeMask.OnClickCallback = (g) => { resouceTipPanel.gameObject.SetActive(false); };
        autoSellClose.OnClickCallback= g => { autoSellPanel.gameObject.SetActive(false); };
        // Sells every listed sell-tool item in one request. itemInfos maps sid to count.
        // Dictionary.Add throws if two bag entries share a sid.
        autoSellBtn.OnClickCallback = g =>
            {
                // Cleared so the gold-change event caused by this sale does not start the gold
                // tween. The success callback redraws the gold label through LoadRes instead.
                externalAct = false;
                Dictionary<string, int> itemInfos = new Dictionary<string, int>();
                for (int i = 0; i < autoSellGoods.Count; i++)
                {
                    itemInfos.Add(autoSellGoods[i].sid, autoSellGoods[i].count);
                }
                // Everything in this callback runs only after the server accepts the sale. It
                // shows an award tip for SellTotalMoney and hides the panel. Then it credits that
                // money locally, removes each sold item from BagModel and empties the list.
                // Finally LoadRes redraws the balances and RefreshPrice recolours the prices
                // against the new gold.
                GameNetBase.getNet<BagNet>().SellToolItem(itemInfos, delegate
                {
                    GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.money, new object[] { SellTotalMoney }, Lang.get("sellGet"));
                    autoSellPanel.gameObject.SetActive(false);
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, SellTotalMoney);
                    for (int i = 0; i < autoSellGoods.Count; i++)
                    {
                        BagModel.inst.RemoveItem(autoSellGoods[i].sid, autoSellGoods[i].count);
                    }
                    autoSellGoods.Clear();
                    LoadRes();
                    RefreshPrice();
                });
            };

        // The diamond and gold buttons set externalAct before opening their panels. The other
        // slot's button depends on the current store (see onPowerAddClick).
        rmbAdd.OnClickCallback = onDiamondClick;
        goldAdd.OnClickCallback = onGoldClick;
        otherAdd.OnClickCallback = onPowerAddClick;

        // ClickRoleSay has to run before DefalutShow. A simulated tab click can load store data,
        // and the role callbacks should already be in place by then.
        ClickRoleSay();
        DefalutShow();

        // These five listeners are removed again in OnClose. If any of them is left registered, it
        // would keep calling into a closed view.
        GlobalEvent.add(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.add(eEventName.AddGlod, OnGlodAdd);
        GlobalEvent.add(eEventName.UserRmbChange, OnUserDiamondChange);
        GlobalEvent.add(eEventName.UserGoldCoinChange, OnUserGoldChange);
		GlobalEvent.add(eEventName.UserPVEPointChange, OnUserPveChange);
        // StoreRefresh is added through AddEventListenerTarget on GlobalEvent.inst instead of
        // GlobalEvent.add, so OnClose does not remove it.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.StoreRefresh, OnStoreRefresh);

        // The tab for StoreType.Sociaty is shown only when the player has a non-empty
        // m_sociatyName. The next three tabs are hidden when FunOpenManager reports their function
        // as not unlocked.
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
            JTTab.gameObject.SetActive(false);

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
            JJCTab.gameObject.SetActive(false);

        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Trial))
            GATab.gameObject.SetActive(false);
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ZhaoHuanStore))
            ZHTab.gameObject.SetActive(false);

        // Passing null marks the first child of Tabs as the selected one. That tab gets the -30 x
        // offset.
        UpdateButtonPos(null);
        // Adds OnValueChange to each tab, so any later selection re-runs the layout.
        ToggleEventDelegate();

		// Pairs with SetManuallyFinish in Awake.
		Finish ();
    }

    /// <summary>
    /// Stops the pending refresh timer and clears GameStoreModel's data, so the next open fetches
    /// fresh data from the server. Then it removes the listeners added in Start.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        // Without this, the timer scheduled by UpdateTimer could fire RefreshStoreData on a closed
        // view.
        SetTimeout.remove(RefreshStoreData);
        GameStoreModel.inst.ClearData();

        GlobalEvent.remove(eEventName.AddDiamond, OnDiamondAdd);
        GlobalEvent.remove(eEventName.AddGlod, OnGlodAdd);
        GlobalEvent.remove(eEventName.UserRmbChange, OnUserDiamondChange);
        GlobalEvent.remove(eEventName.UserGoldCoinChange, OnUserGoldChange);
        GlobalEvent.remove(eEventName.UserPVEPointChange, OnUserPveChange);
    }

    /// <summary>
    /// Removes the refresh timer a second time. If the view is destroyed without OnClose running,
    /// the timer still cannot call back into it.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SetTimeout.remove(RefreshStoreData);
    }

    /// <summary>
    /// Gives each role icon a click that shows a random line from that store's baseData.speak. The
    /// line appears in the store's speech bubble, which then fades out.
    /// </summary>
    private void ClickRoleSay()
    {
        // Nothing happens until this store's data has loaded, because the speech lines come from
        // the loaded StoreData.
        MRole.OnClickCallback = arg0 =>
        {
            if (GameStoreModel.inst.NormalStoreData != null)
            {
                // currentSayRole is shared by every store and by SellOutSay. ChangeColor always
                // fades whichever bubble was shown last.
                currentSayRole = MRoleMsg.transform.parent.gameObject;
                currentSayRole.SetActive(true);
                MRoleMsg.text = GameStoreModel.inst.NormalStoreData.baseData.speak[UnityEngine.Random.Range(0, GameStoreModel.inst.NormalStoreData.baseData.speak.Length - 1)];
                // iTween calls the method named ChangeColor on this view for two seconds, passing
                // values from 255 down to 0. ChangeColor turns each value into an alpha from 1
                // down to 0.
                iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
            }
        };

        // Same behaviour as above, using MysticStoreData and the SM labels.
        SMRole.OnClickCallback = arg0 =>
        {
            if (GameStoreModel.inst.MysticStoreData != null)
            {
                currentSayRole = SMRoleMsg.transform.parent.gameObject;
                currentSayRole.SetActive(true);
                SMRoleMsg.text = GameStoreModel.inst.MysticStoreData.baseData.speak[UnityEngine.Random.Range(0, GameStoreModel.inst.MysticStoreData.baseData.speak.Length - 1)];
                iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
            }
        };

        // Same behaviour, using ArenaStoreData and the JJC labels.
        JJCRole.OnClickCallback = arg0 =>
        {
            if (GameStoreModel.inst.ArenaStoreData != null)
            {
                currentSayRole = JJCRoleMsg.transform.parent.gameObject;
                currentSayRole.SetActive(true);
                JJCRoleMsg.text = GameStoreModel.inst.ArenaStoreData.baseData.speak[UnityEngine.Random.Range(0, GameStoreModel.inst.ArenaStoreData.baseData.speak.Length - 1)];
                iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
            }
        };

        // Same behaviour, using GuardAthenaStoreData and the GA labels.
        GARole.OnClickCallback = arg0 =>
        {
            if (GameStoreModel.inst.GuardAthenaStoreData != null)
            {
                currentSayRole = GARoleMsg.transform.parent.gameObject;
                currentSayRole.SetActive(true);
                GARoleMsg.text = GameStoreModel.inst.GuardAthenaStoreData.baseData.speak[UnityEngine.Random.Range(0, GameStoreModel.inst.GuardAthenaStoreData.baseData.speak.Length - 1)];
                iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
            }
        };

        // Same behaviour, using SociatyStoreData and the JT labels.
        JTRole.OnClickCallback = arg0 =>
            {
                if (GameStoreModel.inst.SociatyStoreData != null)
                {
                    currentSayRole = JTRoleMsg.transform.parent.gameObject;
                    currentSayRole.SetActive(true);
                    JTRoleMsg.text = GameStoreModel.inst.SociatyStoreData.baseData.speak[UnityEngine.Random.Range(0,GameStoreModel.inst.SociatyStoreData.baseData.speak.Length - 1)];
                    iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
                }
            };

        // Same behaviour, using ZhaoHuanStoreData and the ZH labels.
        ZHRole.OnClickCallback = arg0 =>
        {
            if (GameStoreModel.inst.ZhaoHuanStoreData != null)
            {
                currentSayRole = ZHRoleMsg.transform.parent.gameObject;
                currentSayRole.SetActive(true);
                ZHRoleMsg.text = GameStoreModel.inst.ZhaoHuanStoreData.baseData.speak[UnityEngine.Random.Range(0, GameStoreModel.inst.ZhaoHuanStoreData.baseData.speak.Length - 1)];
                iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
            }
        };
    }

    /// <summary>
    /// Runs when a sold-out entry's "out" button is clicked. It picks the speech label of the
    /// current store and shows the isSell text with the same two-second fade. StoreType.CardStore
    /// has no case here, so msg stays null and nothing is shown.
    /// </summary>
    private void SellOutSay()
    {
        FUILabel msg = null;
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case (StoreType.Normal):
                msg = MRoleMsg;
                break;
            case (StoreType.Mysic):
                msg = SMRoleMsg;
                break;
            case (StoreType.Arena):
                msg = JJCRoleMsg;
                break;
            case (StoreType.GuardAthena):
                msg = GARoleMsg;
                break;
            case StoreType.Sociaty:
                msg = JTRoleMsg;
                break;
            case StoreType.StoreArenaMore:
                msg = SaintArenaRoleMsg;
                break;
            case StoreType.ZhaoHuan:
                msg = ZHRoleMsg;
                break;
        }

        // Skips the bubble when the current store type has no matching label.
        if(null != msg)
        {
            currentSayRole = msg.transform.parent.gameObject;
            currentSayRole.SetActive(true);
            msg.text = Lang.get("isSell");
            iTween.ValueTo(currentSayRole, iTween.Hash("from", 255, "to", 0, "onupdate", "ChangeColor", "onupdateTarget", this.gameObject, "time", 2.0f, "easetype", iTween.EaseType.easeInBack));
        }
    }

    /// <summary>
    /// Must stay public and keep this name, because the iTween calls in this class invoke it by
    /// name through "onupdate". value runs from 255 down to 0, so the alpha is value/255. For
    /// example, 127.5 gives 0.5. Only the alpha is changed; the RGB of the sprite is kept.
    /// </summary>
    public void ChangeColor(float value)
    {
        if (null != currentSayRole)
        {
            Color color = currentSayRole.GetComponent<UISprite>().color;
            // The bubble object must carry a UISprite, or this line throws.
            currentSayRole.GetComponent<UISprite>().color = new Color(color.r, color.g, color.b, value / 255);
        }
    }

    /// <summary>
    /// Does nothing unless onGoldClick set externalAct earlier. Purchases, sales and refreshes
    /// clear the flag first, so their own charges do not start a tween. Below 10,000,000 gold, the
    /// label tweens to its current parsed value minus the event's first argument. At or above that,
    /// it shows the UnitChange text instead.
    /// </summary>
    void OnUserGoldChange(params object[] obj)
    {
        if (!externalAct)
        {
            return;
        }

        if (UserInfoModel.inst.Gold < 10000000)
        {
            // Example: the label reads 5000 and obj[0] is "1200". TweenLabelNumber counts the
            // label to 3800 over one second.
            TweenLabelNumber.Begin(goldVal.gameObject, 1, Utils.StrToLong(goldVal.text) - Utils.StrToLong(obj[0].ToString()));

        }
        else
        {
            goldVal.text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);
        }
        // Rebuilds the current store from its cached data, so price colours and entries match the
        // new gold balance.
        RefreshStoreView();
    }

    /// <summary>
    /// The other slot shows PvePoint over the level's pvePointMax only in the Normal and Mysic
    /// stores, as in LoadRes. This handler is not gated by externalAct.
    /// </summary>
    void OnUserPveChange(params object[] obj)
    {
		// Example: PvePoint 45 and a level config pvePointMax of 120 give the text "45/120".
		if (GameStoreModel.inst.CurrentStoreType == StoreType.Mysic || GameStoreModel.inst.CurrentStoreType == StoreType.Normal) otherVal.setText(UserInfoModel.inst.PvePoint+"/"+GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString()).pvePointMax);
    }
    /// <summary>
    /// Mirrors OnUserGoldChange for diamonds. It uses the same externalAct gate and the same
    /// 10,000,000 threshold, then rebuilds the store view.
    /// </summary>
    void OnUserDiamondChange(params object[] obj)
    {
        if (!externalAct)
        {
            return;
        }

        if (UserInfoModel.inst.RMB < 10000000)
        {
            // The tween target is the shown value minus the event's first argument. For example,
            // 300 shown and "50" in obj[0] tween to 250.
            TweenLabelNumber.Begin(rmbVal.gameObject, 1, Utils.StrToLong(rmbVal.text) - Utils.StrToLong(obj[0].ToString()));
        }
        else
        {
            rmbVal.text = Utils.UnitChange(UserInfoModel.inst.RMB, 7);
        }
        RefreshStoreView();
    }
    /// <summary>
    /// The opposite direction from OnUserDiamondChange: it adds args[0] to the shown value. It does
    /// not rebuild the store view.
    /// </summary>
    void OnDiamondAdd(params object[] args)
    {
        if (!externalAct)
        {
            return;
        }

        if (UserInfoModel.inst.RMB < 10000000)
        {
            // Example: the label reads 200 and args[0] is "100". The label counts up to 300.
            TweenLabelNumber.Begin(rmbVal.gameObject, 1, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(rmbVal.text));
        }
        else
        {
            rmbVal.text = Utils.UnitChange(UserInfoModel.inst.RMB, 7);
        }
    }
    /// <summary>
    /// Gold version of OnDiamondAdd, with the same gate and the same threshold.
    /// </summary>
    void OnGlodAdd(params object[] args)
    {
        if (!externalAct)
        {
            return;
        }

        if (UserInfoModel.inst.Gold < 10000000)
        {
            TweenLabelNumber.Begin(goldVal.gameObject, 1, Utils.StrToLong(args[0].ToString()) + Utils.StrToLong(goldVal.text));
        }
        else
        {
            goldVal.text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);
        }
    }

    /// <summary>
    /// Opens the recharge flow only when the Recharge function is unlocked. Otherwise it shows a
    /// small tip and leaves externalAct unchanged.
    /// </summary>
    void onDiamondClick(GameObject obj)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        // Arms the diamond handlers, so a top-up made while this view is open animates the diamond
        // label.
        externalAct = true;
        // Asks the server for the recharge count without a callback, then opens the recharge view
        // right away without waiting for the reply.
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount(null);
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// Arms the gold handlers in the same way before the gold panel opens.
    /// </summary>
    void onGoldClick(GameObject obj)
    {
        externalAct = true;
        GlobalEvent.dispatch(eEventName.GoldPointingShow);
    }

    /// <summary>
    /// In the GuardAthena store, this button shows the coin tip. In every other store it asks the
    /// server how many energy purchases remain.
    /// </summary>
    void onPowerAddClick(GameObject obj)
    {
        if (GameStoreModel.inst.CurrentStoreType == StoreType.GuardAthena)
        {
            ShowResouceTips();
        }
        else
            GameNetBase.getNet<BuyPveNet>().GetBuyPve(delegate(Dictionary<string, int> msg)
            {
                // An empty reply does nothing. A non-empty reply must hold both totalNum and
                // buyNum, or the dictionary lookup throws. Example: totalNum 5 and buyNum 3 open
                // the buy panel; buyNum 5 opens the sold-out notice.
                if (msg.Count > 0)
                {
                    BuyPveModel.inst.totalNum = msg["totalNum"];
                    BuyPveModel.inst.buyNum = msg["buyNum"];
                    if (BuyPveModel.inst.buyNum < BuyPveModel.inst.totalNum)
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveShow);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                    }
                }
            });
    }

    /// <summary>
    /// ShowArgs[0] chooses the opening store; with no arguments it is Normal. CurrentStoreType is
    /// not set here. LoadRes at the end reads whatever the model already holds. Normal keeps the
    /// tab bar. Every other type hides the tab bar, so only that one store can be reached.
    /// </summary>
    void DefalutShow()
    {
        StoreType _type = StoreType.Normal;
        if (ShowArgs.Length > 0)
        {
            _type = (StoreType)ShowArgs[0];
        }
        switch (_type)
        {
            case StoreType.Normal:
                // These TapChange hooks make tab switching load stores. Only the Normal case adds
                // them. In the other cases the tab bar is hidden anyway.
                UIToggle[] tabs = Tabs.GetComponentsInChildren<UIToggle>();
                if (tabs != null && tabs.Length > 0)
                {
                    for (int i = 0; i < tabs.Length; i++)
                    {
                        EventDelegate.Add(tabs[i].onChange, TapChange);
                    }
                }
                // The SM tab is shown only when the mystery shop is unlocked and the model reports
                // it open.
                bool isSMOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MysteryShop);
                SMTab.gameObject.SetActive(isSMOpen && GameStoreModel.inst.SMStoreOpen);
                otherAdd.isEnabled = true;
                if (isSMOpen && GameStoreModel.inst.SMStoreOpen)
                {
                    // GetComponentsInChildren above skips toggles on inactive objects. This line
                    // gives the SM tab its TapChange hook when it is shown.
                    EventDelegate.Add(SMTab.onChange, TapChange);
                }
                break;
            case StoreType.Mysic:
                // Simulates a click on the tab's FUIButton through SendMessage, so the tab is
                // selected as if the user had clicked it.
                SMTab.GetComponent<FUIButton>().SendMessage("OnClick");
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = true;
                break;
            case StoreType.Arena:
                JJCTab.GetComponent<FUIButton>().SendMessage("OnClick");
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;
            case StoreType.GuardAthena:
                GATab.GetComponent<FUIButton>().SendMessage("OnClick");
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;
            case StoreType.Sociaty:
                JTTab.GetComponent<FUIButton>().SendMessage("OnClick");
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;
            case StoreType.StoreArenaMore:
                // This store has no tab to click. Instead the background texture is swapped, the
                // right background is hidden, the content background is moved, and the Normal
                // store panel (MTable's grandparent) is hidden.
                transform.Find("Mask").GetComponent<FUITexture>().load("BgTexture/tex_1");
                transform.Find("Mask/right_bg").gameObject.SetActive(false);
                transform.Find("Content/bg").localPosition = new Vector3(23.1f, -38f, 0f);
                MTable.transform.parent.parent.gameObject.SetActive(false);
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;
            case StoreType.ZhaoHuan:
                ZHTab.GetComponent<FUIButton>().SendMessage("OnClick");
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;

            //集换卡商店
            case StoreType.CardStore:
                // The card store only hides the tab bar and disables the add button. Its list
                // panel is switched on later by ShowCardStore.
                Tabs.gameObject.SetActive(false);
                otherAdd.isEnabled = false;
                break;
        }
        // Draws the resource bar for the chosen store, so the other slot shows the right currency
        // straight away.
        LoadRes();
    }

    /// <summary>
    /// NGUI calls this for both toggles involved in a switch: the one turning off and the one
    /// turning on. UIToggle.current tells them apart.
    /// </summary>
    void TapChange()
    {
        // Stops the mystery-store countdown. Otherwise it would keep writing the time label after
        // switching to another store.
        CancelInvoke("MysticalTimeInvoke");
        if (!UIToggle.current.value)
        {
            // The toggle turning off clears every tab table except RCPanel. Showing a store
            // therefore always rebuilds its entries and never appends to old ones.
            Utils.clearChild(MTable.transform);
            Utils.clearChild(SMTable.transform);
            Utils.clearChild(JJCTable.transform);
            Utils.clearChild(GATable.transform);
            Utils.clearChild(JTTable.transform);
            Utils.clearChild(SaintArenaTable.transform);
            Utils.clearChild(ZHTable.transform);

        }
        else
        {
            // Maps the toggle's object name to a store type. The names must match the child names
            // under Tabs. An unknown name leaves CurrentStoreType unchanged but still reloads that
            // store. The add button is enabled only for the M and SM stores.
            switch (UIToggle.current.name)
            {
                case "M":
                    otherAdd.isEnabled = true;
                    GameStoreModel.inst.CurrentStoreType = StoreType.Normal;
                    break;
                case "SM":
                    otherAdd.isEnabled = true;
                    GameStoreModel.inst.CurrentStoreType = StoreType.Mysic;
                    break;
                case "JJC":
                    otherAdd.isEnabled = false;
                    GameStoreModel.inst.CurrentStoreType = StoreType.Arena;
                    break;
                case "GA":
                    otherAdd.isEnabled = false;
                    GameStoreModel.inst.CurrentStoreType = StoreType.GuardAthena;
                    break;
                case "JT":
                    otherAdd.isEnabled = false;
                    GameStoreModel.inst.CurrentStoreType = StoreType.Sociaty;
                    break;
                case "Saint"://+竞技商店
                    otherAdd.isEnabled = false;
                    GameStoreModel.inst.CurrentStoreType = StoreType.StoreArenaMore;
                    break;
                case "ZH":
                    otherAdd.isEnabled = false;
                    GameStoreModel.inst.CurrentStoreType = StoreType.ZhaoHuan;
                    break;
            }
            // LoadStore(false) reuses cached data where the store allows it. Some store types
            // always fetch from the server again.
            LoadRes();
            LoadStore(false);
        }
    }

    /// <summary>
    /// Shows the "point" marker on each tab whose store is unlocked and for which
    /// GameStoreModel.IsUpdateTime returns true. Every check uses the same synced time taken once
    /// at the start. The config keys "1" to "5" and "8" match the StoreConfig fields at the bottom
    /// of the class.
    /// </summary>
    void UpdateRedPoint()
    {
        DateTime now = STime.getNowDateTime(0);
        StoreConfig cfg = GameConfig.get<StoreConfig>("1");
        GameObject pointobj = MTab.transform.Find("point").gameObject;
        // The Normal store has no unlock check; its marker depends only on IsUpdateTime.
        pointobj.SetActive(GameStoreModel.inst.IsUpdateTime(cfg, StoreType.Normal, now));
        pointobj = SMTab.transform.Find("point").gameObject;
        cfg = GameConfig.get<StoreConfig>("2");
        pointobj.SetActive(
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MysteryShop)
            && GameStoreModel.inst.SMStoreOpen
            && GameStoreModel.inst.IsUpdateTime(cfg, StoreType.Mysic, now)
            );

        pointobj = JJCTab.transform.Find("point").gameObject;
        cfg = GameConfig.get<StoreConfig>("3");
        pointobj.SetActive(
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena)
            && GameStoreModel.inst.IsUpdateTime(cfg, StoreType.Arena, now)
            );

        pointobj = GATab.transform.Find("point").gameObject;
        cfg = GameConfig.get<StoreConfig>("4");
        pointobj.SetActive(
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena)
            && GameStoreModel.inst.IsUpdateTime(cfg, StoreType.GuardAthena, now)
            );
        pointobj = JTTab.transform.Find("point").gameObject;
        cfg = GameConfig.get<StoreConfig>("5");
        pointobj.SetActive(
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty) 
            && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty()
            && GameStoreModel.inst.IsUpdateTime(cfg, StoreType.Sociaty, now)
            );
        pointobj = SaintArenaTab.transform.Find("point").gameObject;
        // The marker on the Saint tab is always hidden.
        pointobj.SetActive(false);
        pointobj = ZHTab.transform.Find("point").gameObject;
        cfg = GameConfig.get<StoreConfig>("8");
        // The ZH marker uses a PlayerPrefs flag whose key has no day in it. ShowZhaoHuanStore sets
        // the flag to 1, and a value of 0 means unseen. After one visit the marker stays hidden on
        // this device for that user.
        int CheckZHTime = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "_storeUpdate_" + cfg.title);
        pointobj.SetActive(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ZhaoHuanStore) && CheckZHTime == 0);
    }

    /// <summary>
    /// Sets the visibility of the JT, JJC and GA tabs from their unlock flags and always hides the
    /// Saint tab. Then it lays out the grid again.
    /// </summary>
    void StoreOpenFilter()
    {
        SaintArenaTab.gameObject.SetActive(false);
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty))
            JTTab.gameObject.SetActive(true);
        else
            JTTab.gameObject.SetActive(false);

        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
            JJCTab.gameObject.SetActive(true);
        else
            JJCTab.gameObject.SetActive(false);

        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena))
            GATab.gameObject.SetActive(true);
        else
            GATab.gameObject.SetActive(false);
        // Reposition requires a UIGrid on Tabs, and it only arranges the children that are active.
        Tabs.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Redraws the resource bar. Diamonds and gold are always read from UserInfoModel and shortened
    /// with UnitChange(…, 7). The other slot shows pve points for Normal and Mysic, the matching
    /// coin for the coin stores, and a bag item count for the ZhaoHuan and card stores. Each case
    /// also sets the tip callback the slot needs.
    /// </summary>
    void LoadRes()
    {
        rmb.Find("val").GetComponent<FUILabel>().setText(Utils.UnitChange(UserInfoModel.inst.RMB, 7));
        gold.Find("val").GetComponent<FUILabel>().setText(Utils.UnitChange(UserInfoModel.inst.Gold, 7));
        // The other slot's icon is the UISprite on the slot object itself. The Sociaty case below
        // does not call MakePixelPerfect, so it keeps the size from the previous case.
        UISprite sprite = other.GetComponent<UISprite>();
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case StoreType.Normal:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.pvePoint);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.PvePoint + "/" + GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString()).pvePointMax);
                otherBgTip.OnClickCallback = null;
                sprite.MakePixelPerfect();
                break;
            case StoreType.Mysic:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.pvePoint);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.PvePoint + "/" + GameConfig.get<UserConfig>(UserInfoModel.inst.Lv.ToString()).pvePointMax);
                otherBgTip.OnClickCallback = null;
                sprite.MakePixelPerfect();
                break;
            case StoreType.Arena:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.CoinArena.ToString());
                // Coin stores open the tip panel when the slot background is clicked.
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                sprite.MakePixelPerfect();
                break;
            case StoreType.GuardAthena:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinAthena);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.CoinAthena.ToString());
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                sprite.MakePixelPerfect();
                break;
            case StoreType.Sociaty:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinSociaty);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.CoinSociaty.ToString());
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                break;
            case StoreType.StoreArenaMore://竞技商店
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CoinArenaMore);
                other.Find("val").GetComponent<FUILabel>().setText(UserInfoModel.inst.CoinArenaMore.ToString());
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                sprite.MakePixelPerfect();
                break;
            case StoreType.ZhaoHuan:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.zhaohuan);
                int count = 0;
                // The bag sid is the enum's numeric value as a string. A missing item shows 0.
                ItemData itemdata = BagModel.inst.GetItemBySid(((int)Def.GoodsResType.zhaohuan).ToString());
                if (itemdata == null)
                    count = 0;
                else
                    count = itemdata.count;

                other.Find("val").GetComponent<FUILabel>().setText(count.ToString());
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                // This sets a fixed 80x80 size instead of the sprite's native size.
                sprite.width = 80;
                sprite.height = 80;
                break;

            //集换卡商店
            case StoreType.CardStore:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CardCoin);

                int cardcollectCount = 0;
                // Uses the same lookup as the ZhaoHuan case, with the CardCoin value as the sid.
                ItemData cardcollectitemdata = BagModel.inst.GetItemBySid(((int)Def.GoodsResType.CardCoin).ToString());
                if (cardcollectitemdata == null)
                    cardcollectCount = 0;
                else
                    cardcollectCount = cardcollectitemdata.count;

                other.Find("val").GetComponent<FUILabel>().setText(cardcollectCount.ToString());
                otherBgTip.OnClickCallback = arg0 => ShowResouceTips();
                break;
        }
    }
    /// <summary>
    /// Opens the tip panel and fills the icon, name and description for the current store, with a
    /// fixed icon size per currency. Normal and Mysic have no case, so the panel shows whatever
    /// content it held before.
    /// </summary>
    void ShowResouceTips()
    {
        resouceTipPanel.gameObject.SetActive(true);
        UISprite icon = resouceTipPanel.Find("icon").GetComponent<UISprite>();
        FUILabel name = resouceTipPanel.Find("name").GetComponent<FUILabel>();
        FUILabel desc = resouceTipPanel.Find("desc").GetComponent<FUILabel>();
        switch (GameStoreModel.inst.CurrentStoreType)
        {

            case StoreType.Arena:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);
                name.text = Lang.get("ScriptLang_268");
                desc.text = Lang.get("ScriptLang_269");
                icon.height = 50;
                icon.width = 50;
                break;
            case StoreType.GuardAthena:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinAthena);
                name.text = Lang.get("ScriptLang_270");
                desc.text = Lang.get("ScriptLang_271");
                icon.height = 56;
                icon.width = 66;
                break;
            case StoreType.Sociaty:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinSociaty);
                name.text = Lang.get("ScriptLang_272");
                desc.text = Lang.get("ScriptLang_273");
                icon.height = 66;
                icon.width = 66;
                break;
            case StoreType.StoreArenaMore:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CoinArenaMore);
                name.text = Lang.get("Arena_coinName");
                desc.text = Lang.get("Arene_coinTips");
                icon.height = 66;
                icon.width = 66;
                break;
            case StoreType.ZhaoHuan:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.zhaohuan);
                name.text = Lang.get("ScriptLang_274");
                desc.text = Lang.get("ScriptLang_275");
                icon.height = 66;
                icon.width = 66;
                break;

            //集换卡商店
            case StoreType.CardStore:
                icon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CardCoin);
                name.text = Lang.get("RoleEquipCard_Tips19");
                // For an int-backed enum, GetHashCode returns its numeric value. This ItemConfig
                // key therefore matches the (int) sid used in LoadRes.
                desc.text = Config.get<ItemConfig>(Def.GoodsResType.CardCoin.GetHashCode().ToString()).desc;
                icon.height = 66;
                icon.width = 66;
                break;
        }
    }

    /// <summary>
    /// The auto-sell check runs before the store loads, so its panel is up while the store entries
    /// fill in behind it.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        CheckAutoSell();
        LoadStore(false);
    }

    /// <summary>
    /// Collects the sell-tool items from the bag. If there are any, it shows them in the auto-sell
    /// panel with their total sale value. The panel is hidden when there are none.
    /// </summary>
    private void CheckAutoSell()
    {
        autoSellGoods.Clear();
        for (int i = 0; i < BagModel.inst.ItemDataList.Count; i++)
        {
            if (BagModel.inst.ItemDataList[i].baseData.childType == ItemChildType.sellTool)
            {
                autoSellGoods.Add(BagModel.inst.ItemDataList[i]);
            }
        }

        if (autoSellGoods != null)
        {
            if (autoSellGoods.Count > 0)
            {
                // More than four items: the table is offset to x -265.6 and pivoted left, so the
                // row starts at the left edge. Four or fewer stay centred.
                if (autoSellGoods.Count > 4)//道具有需要移动
                {
                    autoSellTable.transform.localPosition = new Vector3(-265.6f, 0, 0);
                    autoSellTable.pivot = UIWidget.Pivot.Left;
                }
                else
                {
                    autoSellTable.transform.localPosition = Vector3.zero;
                    autoSellTable.pivot = UIWidget.Pivot.Center;
                }

                autoSellPanel.gameObject.SetActive(true);
                // The total is rebuilt from zero on every show, so a sale only ever credits what
                // is listed now.
                SellTotalMoney = 0;
                long sellPrice = 0;
                autoSellTitle.text = Lang.get("autoSellLabel");
                autoSellGoldLabel.text = Lang.get("sellGold");
                Utils.clearChild(autoSellTable.transform);
                for (int i = 0; i < autoSellGoods.Count; i++)
                {

                    // One CommonItem is created per bag entry under the table. The table's old
                    // children were cleared just above, so repeated shows do not stack entries.
                    CommonItem commItem = this.GetWidgets<CommonItem>(Item.transform, autoSellTable.transform);
                    commItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = autoSellGoods[i].baseData, I_Num = autoSellGoods[i].count, C_Scroll = true, C_Size = 1 });
                    // Only price[1] counts toward the sale value, and only when the price array
                    // has at least two entries. Example: counts 3 and 1 with price[1] of 50 and 20
                    // give 3*50 + 1*20 = 170. An item without that entry adds nothing but is still
                    // sold.
                    if (autoSellGoods[i].baseData.price != null && autoSellGoods[i].baseData.price.Length > 1)
                    {
                        sellPrice += autoSellGoods[i].baseData.price[1] * autoSellGoods[i].count;
                    }
                }
                autoSellGold.text = sellPrice.ToString();
                // SellTotalMoney is what the sell callback credits and shows after the server
                // accepts the sale.
                SellTotalMoney = sellPrice;
                autoSellTable.Reposition();
            }
            else
            {
                autoSellPanel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws the current store. Normal, Mysic, Arena and GuardAthena reuse cached data unless it is
    /// null or bNeedReRequestData is true. Sociaty, StoreArenaMore, ZhaoHuan and CardStore always
    /// fetch again. A null server reply leaves the table as it is.
    /// </summary>
    void LoadStore(bool bNeedReRequestData)
    {
        // Turns the timer row on first. The card store turns it off again below, and
        // ShowZhaoHuanStore turns it off too.
        RefreshTimeOffOn(true);
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case StoreType.Normal:
                // The non-short-circuit | evaluates both sides. For two bools it gives the same
                // result as ||.
                if ((GameStoreModel.inst.NormalStoreData == null) | bNeedReRequestData)
                {
                    GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.Normal, store =>
                    {
                        // A null reply from the server leaves the cache unchanged and the table
                        // empty.
                        if (store == null)
                            return;

                        GameStoreModel.inst.NormalStoreData = store;
                        StartCoroutine(ShowNormalStore(store));
                        // Updates the refresh label and schedules RefreshStoreData for the next
                        // refresh slot.
                        RefreshStoreTime(store);
                        GameStoreModel.inst.NormalStoreDataChecked = true;
                        UpdateRedPoint();
                    });
                }
                else
                {
                    StartCoroutine(ShowNormalStore(GameStoreModel.inst.NormalStoreData));
                    RefreshStoreTime(GameStoreModel.inst.NormalStoreData);
                }
                break;
            case StoreType.Mysic:
                if ((GameStoreModel.inst.MysticStoreData == null) | bNeedReRequestData)
                {
                    GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.Mysic, store =>
                    {
                        if (store == null)
                            return;
                        GameStoreModel.inst.MysticStoreData = store;
                        StartCoroutine(ShowSMStore(store));
                        // The mystery store uses OnStoreMysticalTime (a countdown or a
                        // refresh-time label) instead of RefreshStoreTime.
                        OnStoreMysticalTime(store);
                        GameStoreModel.inst.MysticStoreDataChecked = true;
                        UpdateRedPoint();
                    });
                }
                else
                {
                    StartCoroutine(ShowSMStore(GameStoreModel.inst.MysticStoreData));
                    OnStoreMysticalTime(GameStoreModel.inst.MysticStoreData);
                    // Unlike the other cached branches, the mystery store also marks its data
                    // checked and updates the markers when it is drawn from the cache.
                    GameStoreModel.inst.MysticStoreDataChecked = true;
                    UpdateRedPoint();
                }
                break;
            case StoreType.Arena:
                if ((GameStoreModel.inst.ArenaStoreData == null) | bNeedReRequestData)
                {
                    GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.Arena, store =>
                    {
                        if (store == null)
                            return;

                        GameStoreModel.inst.ArenaStoreData = store;
                        StartCoroutine(ShowJJCStore(store));
                        RefreshStoreTime(store);
                        GameStoreModel.inst.ArenaStoreDataChecked = true;
                        UpdateRedPoint();
                    });
                }
                else
                {
                    StartCoroutine(ShowJJCStore(GameStoreModel.inst.ArenaStoreData));
                    RefreshStoreTime(GameStoreModel.inst.ArenaStoreData);
                }
                break;
            case StoreType.GuardAthena:
                if ((GameStoreModel.inst.GuardAthenaStoreData == null) | bNeedReRequestData)
                {
                    GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.GuardAthena, store =>
                        {
                            if (store == null)
                                return;
                            GameStoreModel.inst.GuardAthenaStoreData = store;
                            StartCoroutine(ShowGAStore(store));
                            RefreshStoreTime(store);
                            GameStoreModel.inst.GuardAthenaStoreDataChecked = true;
                            UpdateRedPoint();
                        });
                }
                else
                {
                    StartCoroutine(ShowGAStore(GameStoreModel.inst.GuardAthenaStoreData));
                    RefreshStoreTime(GameStoreModel.inst.GuardAthenaStoreData);
                }
                break;
            case StoreType.Sociaty:
                // Drops the cached data before each request, so a failed reply leaves null in the
                // model.
                if (GameStoreModel.inst.SociatyStoreData != null)
                    GameStoreModel.inst.SociatyStoreData = null;
                // The shop request is sent only after OnSkillMin's callback runs, so the Sociaty
                // shop always waits for that call first.
                GameNetBase.getNet<GameStoreNet>().OnSkillMin(() =>
                {
                    GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.Sociaty, store =>
                    {
                        if (store == null)
                            return;

                        GameStoreModel.inst.SociatyStoreData = store;
                        StartCoroutine(ShowJTStore(store));
                        RefreshStoreTime(store);
                        GameStoreModel.inst.SociatyStoreDataChecked = true;
                        UpdateRedPoint();
                    });
                });
                break;
            case StoreType.StoreArenaMore:
                if (GameStoreModel.inst.SaintArenaStoreData != null)
                    GameStoreModel.inst.SaintArenaStoreData = null;
                GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.StoreArenaMore, store =>
                {
                    if (store == null)
                        return;
                    GameStoreModel.inst.SaintArenaStoreData = store;
                    StartCoroutine(ShowSaintArenaStore(store));
                    RefreshStoreTime(store);
                    UpdateRedPoint();
                });
                break;
            case StoreType.ZhaoHuan:
                // Before the ZhaoHuan request, this clears SaintArenaStoreData, not
                // ZhaoHuanStoreData.
                if (GameStoreModel.inst.SaintArenaStoreData != null)
                    GameStoreModel.inst.SaintArenaStoreData = null;
                GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.ZhaoHuan, store =>
                {
                    if (store == null)
                        return;
                    GameStoreModel.inst.ZhaoHuanStoreData = store;
                    StartCoroutine(ShowZhaoHuanStore(store));
                    GameStoreModel.inst.ZhaoHuanStoreDataChecked = true;
                    UpdateRedPoint();
                });
                break;

            //集换卡商店
            case StoreType.CardStore:
                // The card store updates neither the red markers nor the refresh timer.
                GameNetBase.getNet<GameStoreNet>().GetStoreData(StoreType.CardStore, store =>
                {
                    if (store == null)
                        return;
                    GameStoreModel.inst.CardStoreData = store;
                    StartCoroutine(ShowCardStore(store));
                    GameStoreModel.inst.CardStoreDataChecked = true;
                });
                // Hides the timer row right away, before the reply arrives.
                RefreshTimeOffOn(false);
                break;
        }
    }

    /// <summary>
    /// Sets a per-day PlayerPrefs flag, loads the store's role texture, then adds one entry per
    /// frame. Example key: uid 1001, day-of-year 45, title T and pt_index 2 give
    /// "100145_storeUpdate_T2". The loop stops as soon as the user switches store, so late entries
    /// never land on another tab's turn.
    /// </summary>
    IEnumerator ShowNormalStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + pt_cfg.title+GameStoreModel.inst.pt_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + pt_cfg.title + GameStoreModel.inst.pt_index, 1);
        StoreShowTexture(store.baseData, MTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());

        for (int i = 0; i < store.goodsList.Count; i++)
        {
            // Checked before each entry. A store switch in the middle of the coroutine abandons
            // the rest of the list.
            if (GameStoreModel.inst.CurrentStoreType != StoreType.Normal)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(MTable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            // For equipChip items, this asks whether the first composite entry can be equipped.
            // For RoleEquipItem it asks about the item's own id. Every other type passes false.
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count,C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });

            // Sets the entry's name, sold state, click handler and price. The entry's object name
            // becomes the goods id that RefreshPrice later looks up.
            LoadStoreItem(storeItemInst, goods);

            // Asks the table to lay itself out again on its next update.
            MTable.repositionNow = true;
            // Yielding any value that Unity does not recognise waits one frame. Each entry
            // therefore appears on its own frame.
            yield return 1;
        }
    }

    /// <summary>
    /// Same steps as ShowNormalStore, using the SM table, sm_cfg and sm_index.
    /// </summary>
    IEnumerator ShowSMStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + sm_cfg.title + GameStoreModel.inst.sm_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + sm_cfg.title + GameStoreModel.inst.sm_index, 1);
        StoreShowTexture(store.baseData, SMTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.Mysic)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(SMTable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count,C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });

            LoadStoreItem(storeItemInst, goods);
            SMTable.repositionNow = true;
            yield return 1;
        }
    }

    /// <summary>
    /// Same steps as ShowNormalStore, using the JJC table, arean_cfg and arean_index.
    /// </summary>
    IEnumerator ShowJJCStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + arean_cfg.title + GameStoreModel.inst.arean_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + arean_cfg.title + GameStoreModel.inst.arean_index, 1);
        StoreShowTexture(store.baseData, JJCTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.Arena)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(JJCTable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });

            LoadStoreItem(storeItemInst, goods);
            JJCTable.repositionNow = true;
            yield return 1;
        }
    }

    /// <summary>
    /// Same steps as ShowNormalStore, using the GA table, guard_cfg and guard_index.
    /// </summary>
    IEnumerator ShowGAStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + guard_cfg.title + GameStoreModel.inst.guard_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + guard_cfg.title + GameStoreModel.inst.guard_index, 1);
        StoreShowTexture(store.baseData, GATable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());

        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.GuardAthena)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(GATable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });

            LoadStoreItem(storeItemInst, goods);
            GATable.repositionNow = true;
            yield return 1;
        }
    }

    /// <summary>
    /// Fills the JT grid in two passes. First the real goods, reusing existing children by index.
    /// Then locked placeholders up to SociatyBaseConfig shopCount, each labelled with the level
    /// that unlocks it. The grid is repositioned once at the end.
    /// </summary>
    IEnumerator ShowJTStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + sociaty_cfg.title + GameStoreModel.inst.sociaty_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + sociaty_cfg.title + GameStoreModel.inst.sociaty_index, 1);
        StoreShowTexture(store.baseData, JTTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());
        // The child count is taken before any entries are added. Indices below it reuse an
        // existing child, and higher ones clone the template.
        int count = JTTable.transform.childCount;
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.Sociaty)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst;
            if (i < count)
            {
                storeItemInst = JTTable.transform.GetChild(i).gameObject;
            }
            else
            {
                storeItemInst = NGUITools.AddChild(JTTable.gameObject, StoreItem);
            }
            storeItemInst.gameObject.SetActive(true);
            // A reused child still holds its old CommonItem. It is found by Unity's "(Clone)"
            // instance name and destroyed, so each entry shows only one.
            Transform common = storeItemInst.transform.Find("CommonItem(Clone)");
            if (common != null)
                Destroy(common.gameObject);
            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });

            LoadStoreItem(storeItemInst, goods);
            JTTable.repositionNow = true;
            yield return 1;
        }
        int len = GameConfig.get<SociatyBaseConfig>("1").shopCount;
        int scou = store.goodsList.Count;
        // Example: with 6 goods and shopCount 8, lv starts at 2. The placeholders at indices 6 and
        // 7 show levels 3 and 4.
        int lv = store.goodsList.Count - 4;
        for (int i = scou; i < len; i++)
        {
            GameObject storeItemInst;
            if (i < count)
            {
                storeItemInst = JTTable.transform.GetChild(i).gameObject;
            }
            else
            {
                storeItemInst = NGUITools.AddChild(JTTable.gameObject, StoreItem);
            }
            storeItemInst.gameObject.SetActive(true);
            // lv is increased before it is used, so each placeholder shows the next level in turn.
            string tip = Lang.get("ScriptLang_578")+ (++lv) +Lang.get("ScriptLang_579");
            LoadLockItem(storeItemInst.transform, tip);
        }
        // Runs even when the loop stopped early because the store changed.
        JTTable.Reposition();
    }

    /// <summary>
    /// Same steps as ShowNormalStore, using the Saint table, areanMore_cfg and areanMore_index. It
    /// also activates the Saint panel, which the tab hides otherwise.
    /// </summary>
    IEnumerator ShowSaintArenaStore(StoreData store)
    {
        DateTime dt = STime.getNowDateTime(0);
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + areanMore_cfg.title + GameStoreModel.inst.areanMore_index) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + dt.DayOfYear + "_storeUpdate_" + areanMore_cfg.title + GameStoreModel.inst.areanMore_index, 1);
        SaintArenaTable.transform.parent.parent.gameObject.SetActive(true);
        StoreShowTexture(store.baseData, SaintArenaTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.StoreArenaMore)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(SaintArenaTable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });
            LoadStoreItem(storeItemInst, goods);
            SaintArenaTable.repositionNow = true;
            yield return 1;
        }
    }

    /// <summary>
    /// Switches the refresh caption, the time value and the refresh button together.
    /// </summary>
    void RefreshTimeOffOn(bool show)
    {
        timeLabel.gameObject.SetActive(show);
        time.gameObject.SetActive(show);
        refresh.gameObject.SetActive(show);
    }

    /// <summary>
    /// The flag key here has no day in it, so UpdateRedPoint's ZH marker is hidden for good after
    /// the first visit. The first goods entry's priceType picks the bag item counted in ZHResCount,
    /// so goodsList must not be empty.
    /// </summary>
    IEnumerator ShowZhaoHuanStore(StoreData store)
    {
        if (PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "_storeUpdate_" + zhaohuan_cfg.title) == 0)
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "_storeUpdate_" + zhaohuan_cfg.title, 1);

        // A missing bag item means the player holds none, and "0" is shown.
        ItemData zhaomuData = BagModel.inst.GetItemBySid(store.goodsList[0].baseData.priceType.ToString());

        if (zhaomuData == null)
            ZHResCount.text = "0";
        else
            ZHResCount.text = BagModel.inst.GetItemBySid(store.goodsList[0].baseData.priceType.ToString()).count.ToString();

        // This store has no timed refresh, so the timer row is hidden.
        RefreshTimeOffOn(false);
        StoreShowTexture(store.baseData, ZHTable.transform.parent.parent.Find("Icon/icon").GetComponent<FUITexture>());
        ZHTable.transform.parent.parent.gameObject.SetActive(true);
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.ZhaoHuan)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(ZHTable.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });
            LoadStoreItem(storeItemInst, goods);

            ZHTable.repositionNow = true;
            yield return 1;
        }

    }

    /// <summary>
    /// Unlike the other stores, all entries are created in the same frame and there is a single
    /// yield after the loop. There is no PlayerPrefs flag and no role texture either.
    /// </summary>
    IEnumerator ShowCardStore(StoreData store)
    {
        RCPanel.transform.parent.parent.gameObject.SetActive(true);
        for (int i = 0; i < store.goodsList.Count; i++)
        {
            if (GameStoreModel.inst.CurrentStoreType != StoreType.CardStore)
            {
                break;
            }
            GoodsData goods = store.goodsList[i];
            GameObject storeItemInst = NGUITools.AddChild(RCPanel.gameObject, StoreItem);
            storeItemInst.gameObject.SetActive(true);

            CommonItem commonItem = this.GetWidgets<CommonItem>(Item.transform, storeItemInst.transform);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo() { I_ItemCfg = goods.itemData, I_Num = goods.baseData.count, C_Size = 1, C_Pos = new Vector3(0, -5, 0), I_Equiped = (goods.itemData.childType == ItemChildType.equipChip ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.composite[0]) : (goods.itemData.childType == ItemChildType.RoleEquipItem ? HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(goods.itemData.id) : false)) });
            LoadStoreItem(storeItemInst, goods);

            RCPanel.repositionNow = true;
        }
        yield return 1;
    }

    /// <summary>
    /// Binds one store entry to its goods. Entries with sellState 1 lose their buy click and show
    /// the "out" overlay, whose click plays SellOutSay. The ZhaoHuan and card stores use
    /// OtherBuyGoods; every other store uses BuyGoods.
    /// </summary>
    void LoadStoreItem(GameObject storeItem, GoodsData goods)
    {
        // RefreshPrice later takes the config id from this object name, so the name must stay
        // goods.baseData.id.
        storeItem.name = goods.baseData.id;
        storeItem.SetActive(true);
        storeItem.transform.Find("out").GetComponent<FUIButton>().OnClickCallback = arg0 => SellOutSay();
        // A JT entry reused from a locked placeholder would still show its lock without this
        // reset.
        storeItem.transform.Find("lock").gameObject.SetActive(false);
        if (goods.sellState == 1)
        {
            storeItem.transform.Find("bg").GetComponent<FUIButton>().OnClickCallback = null;
            storeItem.transform.Find("out").gameObject.SetActive(true);
        }
        else
        {
            //集换卡特殊处理
            if (GameStoreModel.inst.CurrentStoreType == StoreType.ZhaoHuan || GameStoreModel.inst.CurrentStoreType == StoreType.CardStore)
            {
                //特殊购买处理
                storeItem.transform.Find("bg").GetComponent<FUIButton>().OnClickCallback = g => OtherBuyGoods(GameStoreModel.inst.CurrentStoreType, g, goods, delegate
                {
                    // When the purchase calls back, the lottery view opens with a combined event,
                    // and this view closes once that event's combiner completes.
                    SyncUiEvent ev = new SyncUiEvent();
                    ev.Combiner.AddCompletionCall(delegate
                    {
                        Close();
                    });
                    GlobalEvent.dispatch(eEventName.LotteryShow, ev);
                    ev.TryFinish();
                });
            }
            else
            {
                // The clicked bg object is passed on. BuyResult later finds the "out" overlay as a
                // sibling of it through the bg's parent.
                storeItem.transform.Find("bg").GetComponent<FUIButton>().OnClickCallback = g =>
                {
                    BuyGoods(g, goods);
                };
            }
            storeItem.transform.Find("out").gameObject.SetActive(false);
        }
        storeItem.transform.Find("name").GetComponent<FUILabel>().setText(goods.itemData.name);
        // Price and colour are set from the goods' own config here. RefreshPrice repeats this
        // later by looking the config up from the entry's name.
        LoadGoodSprice(storeItem.transform, goods.baseData);
    }

    /// <summary>
    /// Turns an entry into a locked slot: a white name with the unlock tip, hidden cost and "out"
    /// overlay, and the lock child shown with its text. The entry keeps its previous object name.
    /// </summary>
    void LoadLockItem(Transform item, string tip)
    {
        item.gameObject.SetActive(true);
        FUILabel n = item.Find("name").GetComponent<FUILabel>();
        n.color = Color.white;
        n.setText(tip);
        item.Find("out").gameObject.SetActive(false);
        item.Find("cost").gameObject.SetActive(false);
        FUILabel tipP = item.Find("lock/locktip").GetComponent<FUILabel>();
        tipP.transform.parent.gameObject.SetActive(true);
        tipP.setText(Lang.get("Store_SociatyUnLock"));
    }

    /// <summary>
    /// externalAct is cleared so the balance events caused by this purchase do not animate. The buy
    /// view is created under this view's transform, and BuyResult runs when it raises Close.
    /// </summary>
    void BuyGoods(GameObject goodsInst, GoodsData goods)
    {
        externalAct = false;
        // BuyResult needs this to find the right entry. It must stay set until the buy view
        // closes.
        currentGoodsInst = goodsInst;
        m_StoreBuyView = this.GetWidgets<StoreBuyView>(ViewInfo.TransfDic["buy"], transform);
        m_StoreBuyView.Init(goods);
        m_StoreBuyView.AddEvent(eCommonEvent.Close, BuyResult);
    }

    /// <summary>
    /// Used by the ZhaoHuan and card stores. The callback is passed to OtherStoreBuyView, which
    /// decides when it runs.
    /// </summary>
    void OtherBuyGoods(StoreType type, GameObject goodsInst, GoodsData goods, CallBack call = null)
    {
        currentGoodsInst = goodsInst;
        m_otherStoreBuyView = this.GetWidgets<OtherStoreBuyView>(ViewInfo.TransfDic["otherBuy"], transform);
        m_otherStoreBuyView.InitBuyView(type, goods, call);


    }
    /// <summary>
    /// 重新刷新面板
    /// </summary>
    public void RereshPanel(GoodsData goodsData)
    {
        // Public entry point that redraws the balances and price colours, then the recruit count.
        // The card store is then rebuilt from the server.
        LoadRes();
        RefreshPrice();
        //招募文本刷新
        ItemData zhaomuData = BagModel.inst.GetItemBySid(goodsData.baseData.priceType.ToString());
        ZHResCount.text = zhaomuData == null ? "0" : BagModel.inst.GetItemBySid(goodsData.baseData.priceType.ToString()).count.ToString();

        //集换卡商店刷新
        if (GameStoreModel.inst.CurrentStoreType == StoreType.CardStore)
        {
            // Clearing the table first stops the reload from adding entries after the old ones.
            Utils.clearChild(RCPanel.transform);
            LoadStore(true);
        }
    }

    /// <summary>
    /// args[0] is the success flag. On success, args[1] is the goods id.
    /// </summary>
    void BuyResult(params object[] args)
    {
        bool issuccess = (bool)args[0];
        // The "out" overlay is a sibling of the clicked bg button. currentGoodsInst must still be
        // set here, or this line throws.
        Transform outT = currentGoodsInst.transform.parent.Find("out");
        if (issuccess)
        {
            // The overlay scales from 2 down to 1 over 0.2 seconds as it appears.
            TweenScale ts = TweenScale.Begin(outT.gameObject, 0.2f, Vector3.one);
            ts.from = new Vector3(2, 2, 2);
            outT.gameObject.SetActive(true);
        }
        if (issuccess)
        {
            string goodsId = (string)args[1];
            // Marks the goods sold in the cached StoreData, so the entry stays sold when it is
            // drawn again from cache.
            UpdateModelData(goodsId);
        }
        // Cleared after use. A later purchase sets it again before the next result arrives.
        currentGoodsInst = null;
        LoadRes();
        RefreshPrice();

    }

    /// <summary>
    /// Recolours every entry of the current store's table against the current balances. Each
    /// entry's object name is trimmed and used as its StoreGoodsConfig key.
    /// </summary>
    void RefreshPrice()
    {
        StoreType _type = GameStoreModel.inst.CurrentStoreType;
        switch (_type)
        {
            case StoreType.Normal:
                for (int i = 0; i < MTable.GetChildList().Count; i++)
                {
                    Transform item = MTable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
            case StoreType.Mysic:
                for (int i = 0; i < SMTable.GetChildList().Count; i++)
                {
                    Transform item = SMTable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
            case StoreType.Arena:
                for (int i = 0; i < JJCTable.GetChildList().Count; i++)
                {
                    Transform item = JJCTable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
            case StoreType.GuardAthena:
                for (int i = 0; i < GATable.GetChildList().Count; i++)
                {
                    Transform item = GATable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
            case StoreType.Sociaty:
                for (int i = 0; i < JTTable.GetChildList().Count; i++)
                {
                    Transform item = JTTable.GetChildList()[i];
                    // The JT table can hold locked placeholders, whose names may have no goods
                    // config. TryGetValue then leaves goodsCfg null, and LoadGoodSprice skips that
                    // entry.
                    Dictionary<string, ConfigData> cfgs = GameConfig.getConfig<StoreGoodsConfig>();
                    ConfigData data = null;
                    StoreGoodsConfig goodsCfg = null;
                    if (cfgs.TryGetValue(item.name.Trim(), out data))
                    {
                        goodsCfg = (StoreGoodsConfig)data;
                    }
                    LoadGoodSprice(item, goodsCfg);
                }
                break;
            case StoreType.StoreArenaMore:
                for (int i = 0; i < SaintArenaTable.GetChildList().Count; i++)
                {
                    Transform item = SaintArenaTable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
            case StoreType.ZhaoHuan:
                for (int i = 0; i < ZHTable.GetChildList().Count; i++)
                {
                    Transform item = ZHTable.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;

            //集换卡商店
            case StoreType.CardStore:
                for (int i = 0; i < RCPanel.GetChildList().Count; i++)
                {
                    Transform item = RCPanel.GetChildList()[i];
                    LoadGoodSprice(item, GameConfig.get<StoreGoodsConfig>(item.name.Trim()));
                }
                break;
        }
    }

    /// <summary>
    /// Shows the price and currency icon, and colours the value red when the player cannot afford
    /// it. Example: price 500 with Gold 499 is red, and with Gold 500 it is white. A null config
    /// changes nothing. A price type with no case keeps its text but keeps the old icon and colour.
    /// </summary>
    void LoadGoodSprice(Transform item, StoreGoodsConfig goodsCfg)
    {
        if (goodsCfg == null)
            return;
        GameObject cost = item.Find("cost").gameObject;
        cost.SetActive(true);
        FUILabel val = item.Find("cost/val").GetComponent<FUILabel>();
        val.setText(goodsCfg.price.ToString());
        UISprite sprite = item.Find("cost/icon").GetComponent<UISprite>();
        switch (goodsCfg.priceType)
        {
            case (int)Def.GoodsResType.money:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                sprite.height = 32;
                sprite.width = 32;
                val.color = UserInfoModel.inst.Gold < goodsCfg.price ? Color.red : Color.white;
                break;
            case (int)Def.GoodsResType.rmb:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                sprite.MakePixelPerfect();
                sprite.width = 38;
                sprite.height = 32;
                val.color = UserInfoModel.inst.RMB < goodsCfg.price ? Color.red : Color.white;
                break;
            case (int)Def.GoodsResType.coinSociaty:
                // Locked JT slots hide their cost. Unlocked ones show the price after
                // GameStoreModel.SociatySalePrice and compare the coin balance with that result,
                // not with the listed price.
                if (item.Find("lock").gameObject.activeInHierarchy)
                {
                    cost.SetActive(false);
                }
                else
                {
                    int realCount = GameStoreModel.inst.SociatySalePrice(goodsCfg.price);
                    val.setText(realCount.ToString());
                    sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinSociaty);
                    sprite.MakePixelPerfect();
                    sprite.width = 32;
                    sprite.height = 32;
                    val.color = UserInfoModel.inst.CoinSociaty < realCount ? Color.red : Color.white;
                }
                break;
            case (int)Def.GoodsResType.coinArena:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);
                sprite.height = 32;
                sprite.width = 32;
                val.color = UserInfoModel.inst.CoinArena < goodsCfg.price ? Color.red : Color.white;
                break;
            case (int)Def.GoodsResType.coinAthena:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinAthena);
                sprite.height = 36;
                sprite.width = 34;
                val.color = UserInfoModel.inst.CoinAthena < goodsCfg.price ? Color.red : Color.white;
                break;
            case (int)Def.GoodsResType.CoinArenaMore://竞技币
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CoinArenaMore);
                sprite.height = 36;
                sprite.width = 34;
                val.color = UserInfoModel.inst.CoinArenaMore < goodsCfg.price ? Color.red : Color.white;
                break;
            case (int)Def.GoodsResType.zhaohuan://招募令
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.zhaohuan);
                sprite.height = 40;
                sprite.width = 40;
                // Bag-item currencies are looked up by the price type as a sid. A missing item
                // counts as unaffordable.
                ItemData data = BagModel.inst.GetItemBySid(goodsCfg.priceType.ToString());
                if (data == null)
                    val.color = Color.red;
                else
                {

                    if (data.count >= goodsCfg.price)
                        val.color = Color.white;
                    else
                        val.color = Color.red;
                }
                break;
            case (int)Def.GoodsResType.ScoreCoin://科技版全民争霸货币
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.ScoreCoin);
                sprite.height = 35;
                sprite.width = 35;
                ItemData scoreData = BagModel.inst.GetItemBySid(goodsCfg.priceType.ToString());
                if (scoreData == null)
                    val.color = Color.red;
                else
                {
                    if (scoreData.count >= goodsCfg.price)
                        val.color = Color.white;
                    else
                        val.color = Color.red;
                }
                break;

            //集换卡商店
            case (int)Def.GoodsResType.CardCoin:
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.CardCoin);
                sprite.height = 35;
                sprite.width = 35;
                ItemData CardCoinData = BagModel.inst.GetItemBySid(goodsCfg.priceType.ToString());
                if (CardCoinData == null)
                    val.color = Color.red;
                else
                {
                    if (CardCoinData.count >= goodsCfg.price)
                        val.color = Color.white;
                    else
                        val.color = Color.red;
                }
                break;
            case (int)Def.GoodsResType.BuyCoin://科技版全民争霸购物币
                sprite.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.BuyCoin);
                sprite.height = 35;
                sprite.width = 35;
                ItemData BuyCoinData = BagModel.inst.GetItemBySid(goodsCfg.priceType.ToString());
                if (BuyCoinData == null)
                    val.color = Color.red;
                else
                {
                    if (BuyCoinData.count >= goodsCfg.price)
                        val.color = Color.white;
                    else
                        val.color = Color.red;
                }
                break;
        }
    }

    /// <summary>
    /// Finds the current store's cached data and sets sellState to 1 on every goods entry whose
    /// goodsId equals the given id. ZhaoHuan has no case, so nothing is marked for it.
    /// </summary>
    void UpdateModelData(string goodsId)
    {
        StoreData sd = null;
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case StoreType.Normal:
                sd = GameStoreModel.inst.NormalStoreData;
                break;
            case StoreType.Mysic:
                sd = GameStoreModel.inst.MysticStoreData;
                break;
            case StoreType.Arena:
                sd = GameStoreModel.inst.ArenaStoreData;
                break;
            case StoreType.GuardAthena:
                sd = GameStoreModel.inst.GuardAthenaStoreData;
                break;
            case StoreType.Sociaty:
                sd = GameStoreModel.inst.SociatyStoreData;
                break;
            case StoreType.StoreArenaMore:
                sd = GameStoreModel.inst.SaintArenaStoreData;
                break;

            //集换卡商店
            case StoreType.CardStore:
                sd = GameStoreModel.inst.CardStoreData;
                break;
        }
        if (sd != null)
        {
            for (int i = 0; i < sd.goodsList.Count; i++)
            {
                // This compares goodsId, while LoadStoreItem names entries by baseData.id.
                if (sd.goodsList[i].goodsId.Equals(goodsId))
                {
                    sd.goodsList[i].sellState = 1;
                }
            }
        }
    }

    /// <summary>
    /// baseData.time holds refresh moments as seconds-of-day strings, and it must be ascending with
    /// at least one entry. After updating the label, this method schedules RefreshStoreData for the
    /// next slot after the server's SecondsOfDay. Past the last slot it uses the first one instead.
    /// </summary>
    void RefreshStoreTime(StoreData storeData)
    {
        CalculateRefreshTime(storeData.baseData.time);
        // Example: times {"18000","43200"}. At 50000 seconds the first branch schedules 18000,
        // which is 5:00. At 30000 seconds the loop picks 43200, which is 12:00.
        if (Utils.StrToInt(storeData.SecondsOfDay) > Utils.StrToInt(storeData.baseData.time[storeData.baseData.time.Length - 1]))
        {
            int nextSecond = Utils.StrToInt(storeData.baseData.time[0]);
            int hour = nextSecond / 60 / 60;
            // Example: 45900 seconds gives hour 45900/3600 = 12 and minute (45900 % 3600)/60 = 45.
            int min = nextSecond % 3600 / 60;
            // The extra second makes the timer fire just past the refresh moment.
            int timeout = GameUtils.GetNextDaySeconds(hour, min) + 1;
            UpdateTimer(timeout);
        }
        else
        {
            for (int i = 0; i < storeData.baseData.time.Length; i++)
            {
                if (Utils.StrToInt(storeData.SecondsOfDay) <= Utils.StrToInt(storeData.baseData.time[i]))
                {
                    int nextSecond = Utils.StrToInt(storeData.baseData.time[i]);

                    int hour = nextSecond / 60 / 60;
                    int min = nextSecond % 3600 / 60;

                    int timeout = GameUtils.GetNextDaySeconds(hour, min) + 1;
                    UpdateTimer(timeout);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Players at vip 6 or higher get a static refresh-time label. Everyone else gets a per-second
    /// countdown to SecondsOfDay plus 3600 seconds, measured against the current time of day.
    /// </summary>
    void OnStoreMysticalTime(StoreData storeData)
    {
        if(UserInfoModel.inst.vip >= 6)
        {
            SetStoreTime(storeData);
            return;
        }

        // Example: SecondsOfDay 36000 and a current total of 38000 seconds give 36000 - 38000 +
        // 3600 = 1600 seconds left.
        int nextSecond = (Utils.StrToInt(storeData.SecondsOfDay) - STime.getNowDateTotalSeconds() + 3600);
        if (nextSecond > 0)
        {
            // Cancelling first means a reload never runs two countdowns at once.
            if (IsInvoking("MysticalTimeInvoke"))
            {
                CancelInvoke("MysticalTimeInvoke");
            }
            InvokeRepeating("MysticalTimeInvoke", 0, 1);
        }
        // The countdown caption is set even when no time is left. In that case the time label
        // keeps its previous text.
        timeLabel.text = Lang.get("teacherStayTime");
    }

    /// <summary>
    /// Called every second by InvokeRepeating. It reads MysticStoreData again each tick, so that
    /// data must not become null while the countdown runs.
    /// </summary>
    void MysticalTimeInvoke()
    {
        int nextSecond = (Utils.StrToInt(GameStoreModel.inst.MysticStoreData.SecondsOfDay) - STime.getNowDateTotalSeconds() + 3600);
        int hour = 0;
        int mins = 0;
        int secs = 0;

        if (nextSecond >= 0)
        {
            // Example: 3725 seconds become 1 hour, 2 minutes and 5 seconds, shown as "01:02:05".
            hour = nextSecond / 3600;
            mins = nextSecond / 60 % 60;
            secs = nextSecond % 60;
        }
        else
        {
            // Once time runs out, it stops ticking, announces that the mystery store has left and
            // shows a message box. Confirming the box closes this view. The time label then shows
            // 00:00:00.
            CancelInvoke("MysticalTimeInvoke");
            GlobalEvent.dispatch(eEventName.StoreMysticalLeave);
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                title = Lang.get("tips"),
                content = Lang.get("ShenMiStoreClose"),
                btns = Lang.get("sure"),
                maxDepth = true,
                callback = delegate
                {
                    SyncUiEvent ev = new SyncUiEvent();
                    CloseAndDispatchFullView(ev);
                    ev.TryFinish();
                }
            });
        }

        time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, mins, secs);
    }

    /// <summary>
    /// Label-only version of RefreshStoreTime for players at vip 6 or higher. It schedules no
    /// timer. Past the last slot it shows the first slot as today when the current hour is before 5
    /// and that slot is at 5. Otherwise it shows tomorrow.
    /// </summary>
    void SetStoreTime(StoreData storeData)
    {
        if (Utils.StrToInt(storeData.SecondsOfDay) > Utils.StrToInt(storeData.baseData.time[storeData.baseData.time.Length - 1]))
        {
            int nextSecond = Utils.StrToInt(storeData.baseData.time[0]);
            int nextHour = nextSecond / 60 / 60;
            string nextMin = (nextSecond % 3600 / 60).ToString();
            // Pads single-digit minutes, so 7 becomes "07".
            if (Utils.StrToInt(nextMin) < 10)
                nextMin = "0" + nextMin;
            timeLabel.text = Lang.get("refreshTime2");
            DateTime dt = STime.getNowDateTime(0);
            if (dt.Hour >= 0 && dt.Hour < 5 && nextHour == 5)
                time.text = Lang.get("today") + nextHour + ":" + nextMin;
            else
                time.text = Lang.get("tom") + nextHour + ":" + nextMin;
        }

        // When SecondsOfDay is past the last slot, this loop finds no match and the text from the
        // block above stays.
        for (int i = 0; i < storeData.baseData.time.Length; i++)
        {
            if (Utils.StrToInt(storeData.SecondsOfDay) <= Utils.StrToInt(storeData.baseData.time[i]))
            {
                int nextSecond = Utils.StrToInt(storeData.baseData.time[i]);

                int nextHour = nextSecond / 60 / 60;
                string min = (nextSecond % 3600 / 60).ToString();
                if (Utils.StrToInt(min) < 10)
                    min = "0" + min;

                timeLabel.text = Lang.get("refreshTime");
                time.text = Lang.get("today") + nextHour + ":" + min;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the local synced clock (STime) instead of the server's SecondsOfDay. It shows the first
    /// slot after now as today. When now is past the last slot, it shows the first slot as
    /// tomorrow, with the same before-5 exception as SetStoreTime.
    /// </summary>
    void CalculateRefreshTime(string[] timeArr)
    {
        DateTime n = STime.getNowDateTime(0);
        // The number of seconds since midnight for the synced time. For example, 13:30:15 gives
        // 48615.
        int sec = (int)(n - new DateTime(n.Year, n.Month, n.Day, 0, 0, 0)).TotalSeconds;
        for (int i = 0; i < timeArr.Length; i++)
        {
            int s = Utils.StrToInt(timeArr[i]);
            // spc is true only on the last slot and only when now is strictly past it. A slot
            // equal to the current second counts as neither future nor past. If that slot is the
            // last one, the label is left as it was.
            bool spc = s < sec && i == timeArr.Length - 1;
            if (s > sec || spc)
            {
                if (spc)
                    s = Utils.StrToInt(timeArr[0]);
                int h = s / 60 / 60;
                int m = s % 3600 / 60;
                timeLabel.text = Lang.get("refreshTime2");
                // Example: now is 03:00 and the next slot is 18000, which is 5:00. The label shows
                // today, "5:00", even when that slot was reached through the wrap-around.
                if (n.Hour >= 0 && n.Hour < 5 && h == 5)
                    time.text = string.Format("{0}{1}:{2:D2}", Lang.get("today"), h, m);
                else
                    time.text = string.Format("{0}{1}:{2:D2}", !spc ? Lang.get("today") : Lang.get("tom"), h, m);
                break;
            }
        }
    }

    /// <summary>
    /// The refresh button's handler. Every store type with a case goes through RefreshShop with its
    /// cached data. ZhaoHuan has no case, so the button does nothing there.
    /// </summary>
    void Refresh()
    {
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case StoreType.Normal:
                RefreshShop(GameStoreModel.inst.NormalStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.Mysic:
                RefreshShop(GameStoreModel.inst.MysticStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.Arena:
                RefreshShop(GameStoreModel.inst.ArenaStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.GuardAthena:
                RefreshShop(GameStoreModel.inst.GuardAthenaStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.Sociaty:
                RefreshShop(GameStoreModel.inst.SociatyStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.StoreArenaMore:
                RefreshShop(GameStoreModel.inst.SaintArenaStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
            case StoreType.CardStore:
                RefreshShop(GameStoreModel.inst.CardStoreData, GameStoreModel.inst.CurrentStoreType);
                break;
        }
    }

    /// <summary>
    /// Clears the tab tables (RCPanel is left alone) and reloads the current store from the server.
    /// Passing true skips the cache.
    /// </summary>
    void OnStoreRefresh(params object[] args)
    {

        Utils.clearChild(MTable.transform);
        Utils.clearChild(SMTable.transform);
        Utils.clearChild(JJCTable.transform);
        Utils.clearChild(GATable.transform);
        Utils.clearChild(JTTable.transform);
        Utils.clearChild(SaintArenaTable.transform);
        Utils.clearChild(ZHTable.transform);

        LoadStore(true);
    }

    /// <summary>
    /// Ends one of three ways. With no refreshes left, it shows a prompt that can open the VIP
    /// recharge page. With too few diamonds for spend, it shows a recharge prompt. Otherwise it
    /// asks for confirmation and shows the remaining count and cost. storeData must not be null
    /// here.
    /// </summary>
    void RefreshShop(StoreData storeData, StoreType _type)
    {
        externalAct = false;

        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            // Button type 1 is the recharge or VIP choice. Recharge must be unlocked, or only a
            // small tip is shown. The extra argument 1 is passed to the recharge view.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo{content = Lang.get("not_enough_times"), btns = Lang.get("cancelOrVip"), callback = delegate(int type, object[] args1) {
                                if (type == 1)
                                {
									if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                        return;
                                    }
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            }});
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            // Here the player has refreshes left but fewer diamonds than storeData.spend.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("Store_NoEnoughRMBToRefresh"), btns = Lang.get("cancelOrRecharge"), 
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {

                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                } });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                btns = Lang.get("cancelOrSure"),
                content = Lang.get("Store_FreshCost"),
                tip = Lang.get("Store_FreshTime", (storeData.AllRefreshCount - storeData.alreadyRefreshCount).ToString()),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1) {
                    // Only button type 1 confirms. The local deduction waits until the server
                    // reply has been drawn by RefreshStoreView.
                    if (type == 1)
                    {
                        RefreshStoreViewNet(_type, delegate
                        {
                            // The charge is read from baseData.spend at the refresh count captured
                            // before this refresh. Example: spend {"10","20","50"} with
                            // alreadyRefreshCount 1 charges 20 diamonds.
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, Utils.StrToInt(storeData.baseData.spend[storeData.alreadyRefreshCount]));
                            LoadRes();
                            RefreshPrice();
                        });
                    }
                }
            });
    }

    /// <summary>
    /// Mystery-store version of RefreshShop. It uses the same three outcomes but deducts the flat
    /// storeData.spend instead of the per-count table entry.
    /// </summary>
    void RefreshSM(StoreData storeData)
    {
        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("not_enough_times"), btns = Lang.get("cancelOrVip"), 
                callback = delegate(int type, object[] args1) {
                                if (type == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                        return;
                                    }
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            } });
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("Store_NoEnoughRMBToRefresh"), btns = Lang.get("cancelOrRecharge"), 
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                } });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Store_FreshCost"),
                tip = Lang.get("Store_FreshTime", (storeData.AllRefreshCount - storeData.alreadyRefreshCount).ToString()),
                btns = Lang.get("cancelOrSure"),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {
                        RefreshStoreViewNet(StoreType.Mysic, delegate
                        {
                            // The old storeData captured here still holds the spend shown in the
                            // prompt.
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, storeData.spend);
                            LoadRes();
                            RefreshPrice();
                        });
                    }
                }
            });
    }

    /// <summary>
    /// Arena version. When diamonds are short it shows a plain notice with only a confirm button
    /// and no recharge link.
    /// </summary>
    void RefreshJJC(StoreData storeData)
    {
        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("not_enough_times"), btns = Lang.get("cancelOrVip"), 
                callback = delegate(int type, object[] args1) {
                                if (type == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                        return;
                                    }
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            } });
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            // The notice has no callback, so confirming it only closes the message box.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("Store_NoEnoughRMBToRefresh"), btns = Lang.get("sure") });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Store_FreshCost"),
                tip = Lang.get("Store_FreshTime", (storeData.AllRefreshCount - storeData.alreadyRefreshCount).ToString()),
                btns = Lang.get("cancelOrSure"),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {
                        RefreshStoreViewNet(StoreType.Arena, delegate
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, storeData.spend);
                            LoadRes();
                            RefreshPrice();
                        });
                    }
                }
            });
    }

    /// <summary>
    /// GuardAthena version. Its shortfall notice combines two text keys and has no recharge link.
    /// </summary>
    void RefreshGA(StoreData storeData)
    {
        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("not_enough_times"), btns = Lang.get("cancelOrVip"), callback = delegate(int type, object[] args1) {
                                if (type == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                        return;
                                    }
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            }});
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("guardMoneyNotEnough")+","+Lang.get("noRefresh"), btns = Lang.get("sure") });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Store_FreshCost"),
                tip = Lang.get("Store_FreshTime", (storeData.AllRefreshCount - storeData.alreadyRefreshCount).ToString()),
                btns = Lang.get("cancelOrSure"),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {
                        RefreshStoreViewNet(StoreType.GuardAthena, delegate
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, storeData.spend);
                            LoadRes();
                            RefreshPrice();
                        });
                    }
                }
            });
    }

    /// <summary>
    /// Sociaty version. It uses its own text keys for the confirmation and builds the
    /// remaining-count tip by joining strings.
    /// </summary>
    void RefreshJT(StoreData storeData)
    {
        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("not_enough_times"), btns = Lang.get("cancelOrVip"), 
                callback = delegate(int type, object[] args1) {
                                if (type == 1)
                                {
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                        return;
                                    }
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                }
                            }});
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("sociatyCoinNotEnough")+","+Lang.get("noRefresh"), btns = Lang.get("sure") });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("ScriptLang_580"),
                btns = Lang.get("cancelOrSure"),
                tip = Lang.get("ScriptLang_581")+ (storeData.AllRefreshCount - storeData.alreadyRefreshCount)+ Lang.get("ScriptLang_582"),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1) {
                    if (type == 1)
                    {
                        RefreshStoreViewNet(StoreType.Sociaty, delegate
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, storeData.spend);
                            LoadRes();
                            RefreshPrice();
                        });
                    }
                }
            });
    }

    /// <summary>
    /// Saint arena version. Like RefreshShop, it clears externalAct and charges the spend table
    /// entry at the current refresh count.
    /// </summary>
    void RefreshSaintArena(StoreData storeData)
    {
        externalAct = false;
        if (storeData.AllRefreshCount <= storeData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("not_enough_times"),
                btns = Lang.get("cancelOrVip"),
                callback = delegate(int type, object[] args1)
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                    }
                }
            });
        }
        else if (UserInfoModel.inst.RMB < storeData.spend)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("storeNotEnoughRMB") + "," + Lang.get("noRefresh"),
                btns = Lang.get("cancelOrRecharge"),
                callback = delegate(int type, object[] args1)
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            return;
                        }
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                }
            });
        }
        else
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
            {
                content = Lang.get("Store_FreshCost"),
                tip = Lang.get("Store_FreshTime", (storeData.AllRefreshCount - storeData.alreadyRefreshCount).ToString()),
                btns = Lang.get("cancelOrSure"),
                conditionIconType = Def.GoodsResType.rmb,
                conditionNum = "x" + storeData.spend,
                conditionLabel = Lang.get("cost"),
                callback = delegate(int type, object[] args1)
                {
                    if (type == 1)
                    {
                        // LoadRes waits for the server reply. RefreshPrice on the next non-comment
                        // line runs right after the request is sent.
                        RefreshStoreViewNet(StoreType.StoreArenaMore, delegate
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, Utils.StrToInt(storeData.baseData.spend[storeData.alreadyRefreshCount]));
                            LoadRes();
                        });
                        RefreshPrice();
                    }
                }
            });
    }

    /// <summary>
    /// Sends a refresh request for the given store. A non-null reply is passed to RefreshStoreView
    /// together with the callback. A null reply drops the callback. ZhaoHuan has no case here.
    /// </summary>
    void RefreshStoreViewNet(StoreType type, CallBack _callBack = null)
    {
        switch (type)
        {
            case StoreType.Normal:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.Normal, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.Mysic:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.Mysic, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.Arena:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.Arena, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.GuardAthena:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.GuardAthena, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.Sociaty:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.Sociaty, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.StoreArenaMore:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.StoreArenaMore, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
            case StoreType.CardStore:
                GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.CardStore, store =>
                {
                    if (store == null)
                        return;
                    RefreshStoreView(type, store, _callBack);
                });
                break;
        }
    }

    /// <summary>
    /// Redraws the current store from cached data after a balance change. ZhaoHuan and CardStore
    /// have no case and are left as they are.
    /// </summary>
    void RefreshStoreView()
    {
        switch (GameStoreModel.inst.CurrentStoreType)
        {
            case StoreType.Normal:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.NormalStoreData);
                break;
            case StoreType.Mysic:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.MysticStoreData);
                break;
            case StoreType.Arena:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.ArenaStoreData);
                break;
            case StoreType.GuardAthena:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.GuardAthenaStoreData);
                break;
            case StoreType.Sociaty:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.SociatyStoreData);
                break;
            case StoreType.StoreArenaMore:
                RefreshStoreView(GameStoreModel.inst.CurrentStoreType, GameStoreModel.inst.SaintArenaStoreData);
                break;
        }
    }
    /// <summary>
    /// Clears the store's table, stores the data in the model, restarts the fill coroutine and the
    /// timer, then runs the callback at once. The callback runs before the coroutine has added
    /// every entry. A null store leaves the table empty and skips the callback.
    /// </summary>
    void RefreshStoreView(StoreType type, StoreData store, CallBack _callBack = null)
    {
        switch (type)
        {
            case StoreType.Normal:
                Utils.clearChild(MTable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.NormalStoreData = store;
                StartCoroutine(ShowNormalStore(store));
                RefreshStoreTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.Mysic:
                Utils.clearChild(SMTable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.MysticStoreData = store;
                StartCoroutine(ShowSMStore(store));
                OnStoreMysticalTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.Arena:
                Utils.clearChild(JJCTable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.ArenaStoreData = store;
                StartCoroutine(ShowJJCStore(store));
                RefreshStoreTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.GuardAthena:
                Utils.clearChild(GATable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.GuardAthenaStoreData = store;
                StartCoroutine(ShowGAStore(store));
                RefreshStoreTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.Sociaty:
                // This clears GATable; ShowJTStore then reuses JTTable's existing children by
                // index.
                Utils.clearChild(GATable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.SociatyStoreData = store;
                StartCoroutine(ShowJTStore(store));
                RefreshStoreTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.StoreArenaMore:
                Utils.clearChild(SaintArenaTable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.SaintArenaStoreData = store;
                StartCoroutine(ShowSaintArenaStore(store));
                RefreshStoreTime(store);
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.ZhaoHuan:
                Utils.clearChild(ZHTable.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.ZhaoHuanStoreData = store;
                StartCoroutine(ShowZhaoHuanStore(store));
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
            case StoreType.CardStore:
                Utils.clearChild(RCPanel.transform);
                if (store == null)
                    return;
                GameStoreModel.inst.CardStoreData = store;
                StartCoroutine(ShowCardStore(store));
                if (_callBack != null)
                {
                    _callBack();
                }
                break;
        }
    }

    /// <summary>
    /// Keeps at most one pending refresh timer by removing the old one first. A time of zero or
    /// less schedules nothing and leaves any previous timer in place.
    /// </summary>
    void UpdateTimer(long time)
    {
        if (time > 0)
        {
            SetTimeout.remove(RefreshStoreData);
            SetTimeout.add(time, RefreshStoreData);
        }
    }

    /// <summary>
    /// Fires at a refresh moment. It clears every tab table and drops the cached Normal, Arena,
    /// GuardAthena, Mysic and card data. Then it closes any open buy view and reloads the current
    /// store from the server.
    /// </summary>
    void RefreshStoreData()
    {
        Utils.clearChild(MTable.transform);
        Utils.clearChild(SMTable.transform);
        Utils.clearChild(JJCTable.transform);
        Utils.clearChild(GATable.transform);
        Utils.clearChild(JTTable.transform);
        Utils.clearChild(SaintArenaTable.transform);
        Utils.clearChild(ZHTable.transform);
        // The Sociaty, Saint and ZhaoHuan caches are not dropped here. LoadStore always fetches
        // those stores again anyway.
        GameStoreModel.inst.NormalStoreData = null;
        GameStoreModel.inst.ArenaStoreData = null;
        GameStoreModel.inst.GuardAthenaStoreData = null;
        GameStoreModel.inst.MysticStoreData = null;
        GameStoreModel.inst.CardStoreData = null;
        // An open buy view could still be showing goods from before the refresh, so it is closed.
        if (m_StoreBuyView != null)
            m_StoreBuyView.Close();

        LoadStore(true);
    }

    /// <summary>
    /// If a GuardAthenaView or LotteryView is showing, this view closes as a plain window on top of
    /// it. Otherwise it closes and hands control to the full-screen view through a combined UI
    /// event.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        if (isShow<GuardAthenaView>() || isShow<LotteryView>())
        {
            // The type is changed before Close, so the close path treats this view as a window.
            ViewInfo.ViewType = eViewType.Window;
            Close();

        }
        else
        {

            // TryFinish is called after CloseAndDispatchFullView, once any completion calls have
            // had the chance to join the event.
            SyncUiEvent ev = new SyncUiEvent();
            CloseAndDispatchFullView(ev);
            ev.TryFinish();
        }
    }

    /// <summary>
    /// Tabs.GetChild includes inactive children, unlike GetComponentsInChildren. Hidden tabs are
    /// hooked too, and every child must carry a UIToggle.
    /// </summary>
    void ToggleEventDelegate()
    {
        for (int i = 0; i < Tabs.childCount; i++)
        {
            EventDelegate.Add(Tabs.GetChild(i).GetComponent<UIToggle>().onChange, OnValueChange);
        }
    }

    /// <summary>
    /// Lays the tabs out again only for the toggle turning on. The toggle turning off is ignored.
    /// </summary>
    void OnValueChange()
    {
        if (UIToggle.current.value)
        {
            UpdateButtonPos(UIToggle.current.transform);
        }
    }

    /// <summary>
    /// Stacks the active tabs at y = count * height, so the default -90 gives 0, -90, -180 and so
    /// on. Inactive tabs take no slot. The selected tab, matched by name, or child 0 when tr is
    /// null, gets x reduced by 30.
    /// </summary>
    void UpdateButtonPos(Transform tr, int height = -90)
    {
        int count = 0;
        for (int i = 0; i < Tabs.childCount; i++)
        {
            Transform child = Tabs.GetChild(i);
            if (!(child.gameObject.activeSelf))
                continue;
            Vector3 localPos = child.localPosition;
            localPos.y = count * height;
            if (tr != null && child.name == tr.name) localPos.x -= 30;
            if (tr == null && i == 0) localPos.x -= 30;
            child.localPosition = localPos;
            count++;
        }
    }
    /// <summary>
    /// Loads the store's role texture. Finish is called from its load callback, so the view
    /// completes when a texture arrives. The texture is then positioned from iconOffset when that
    /// array has at least three entries.
    /// </summary>
    void StoreShowTexture(StoreConfig cfg, FUITexture tex)
    {
        tex.load(cfg.icon, () =>
        {
			Finish ();
        });
        // This runs right after the load request, not in the load callback.
        tex.MakePixelPerfect();
        int[] quaver = cfg.iconOffset;
        if (quaver != null && quaver.Length >= 3)
        {
            tex.transform.localPosition = new Vector3(quaver[0], quaver[1], quaver[2]);
        }
    }
    /// <summary>
    /// Set true only by the diamond and gold add buttons. Purchases, sales and shop refreshes set
    /// it false. It decides whether the four balance handlers animate the labels.
    /// </summary>
    bool externalAct = false;
    float TabOffset = 90;
    /// <summary>
    /// The value of the last auto-sell list, in gold. The sell callback shows it and adds it to the
    /// player's money.
    /// </summary>
    long SellTotalMoney = 0;
    /// <summary>
    /// The store configs are read in field initializers, before Awake. Their titles make up the
    /// PlayerPrefs keys in the Show*Store coroutines. UpdateRedPoint looks up the same keys again
    /// on its own.
    /// </summary>
    StoreConfig pt_cfg = GameConfig.get<StoreConfig>("1");
    StoreConfig sm_cfg = GameConfig.get<StoreConfig>("2");
    StoreConfig arean_cfg = GameConfig.get<StoreConfig>("3");
    StoreConfig guard_cfg = GameConfig.get<StoreConfig>("4");
    StoreConfig sociaty_cfg = GameConfig.get<StoreConfig>("5");
    StoreConfig areanMore_cfg = GameConfig.get<StoreConfig>("6");
    StoreConfig zhaohuan_cfg = GameConfig.get<StoreConfig>("8");

    /// <summary>
    /// Parent of every store toggle. Its child order decides the vertical order in UpdateButtonPos.
    /// </summary>
    private Transform Tabs;

    //PT
    private UIToggle MTab; 
    private UITable MTable;
    private FUIButton MRole;
    private FUILabel MRoleMsg;

    //SM
    private UIToggle SMTab;
    private UITable SMTable;
    private FUIButton SMRole;
    private FUILabel SMRoleMsg;

    //JJ
    private UIToggle JJCTab;
    private UITable JJCTable;
    private FUILabel JJCRoleMsg;
    private FUIButton JJCRole;


    //GA
    private UIToggle GATab; 
    private UITable GATable;
    private FUILabel GARoleMsg;
    private FUIButton GARole;

    //社团
    private UIToggle JTTab;
    /// <summary>
    /// A UIGrid, unlike the other store lists (see Awake).
    /// </summary>
    private UIGrid JTTable;
    private FUILabel JTRoleMsg;
    private FUIButton JTRole;

    private UIToggle SaintArenaTab;
    private UITable SaintArenaTable;
    private FUILabel SaintArenaRoleMsg;
    private FUIButton SaintArenaRole;


    private UIToggle ZHTab;
    private UITable ZHTable;
    private FUILabel ZHRoleMsg;
    private FUIButton ZHRole;
    private FUILabel ZHResCount;//招募令数量

    //集换卡
    private UITable RCPanel;

    /// <summary>
    /// Caption and value of the refresh or countdown row, which RefreshStoreTime, SetStoreTime,
    /// CalculateRefreshTime and MysticalTimeInvoke write.
    /// </summary>
    private FUILabel timeLabel;
    private FUILabel time;
    private FUIButton refresh;
    private FUIButton exit;
    private Transform autoSellPanel;//出售UI

    private FUILabel autoSellTitle;
    private FUILabel autoSellGoldLabel;//可获得XX金币
    private FUILabel autoSellGold;//可获得XX金币
    private UITable autoSellTable;
    private FUIButton autoSellClose;
    private FUIButton autoSellBtn;//出售按钮

    private Transform Resouce;
    private Transform rmb;
    private Transform gold;
    private Transform other;

    /// <summary>
    /// The rmb and gold value labels are tweened by the balance handlers. otherVal is written only
    /// by OnUserPveChange, because LoadRes looks the same label up by path.
    /// </summary>
    private FUILabel rmbVal;
    private FUILabel goldVal;
    private FUILabel otherVal;
    private FUIButton rmbAdd;
    private FUIButton goldAdd;
    /// <summary>
    /// Enabled only for the Normal and Mysic stores, where it leads to buying pve points.
    /// </summary>
    private FUIButton otherAdd;
    private FUIButton otherBgTip;

    private Transform resouceTipPanel;
    private FUIButton closeMask;

    /// <summary>
    /// The hidden template for one store entry.
    /// </summary>
    private GameObject StoreItem;
    /// <summary>
    /// The CommonItem prefab placed inside entries and in the auto-sell list.
    /// </summary>
    private GameObject Item;

    /// <summary>
    /// The most recent buy view. RefreshStoreData closes it when the store resets.
    /// </summary>
    private StoreBuyView m_StoreBuyView;
    private OtherStoreBuyView m_otherStoreBuyView;

    /// <summary>
    /// The speech bubble that ChangeColor currently fades. It is shared by all role clicks and by
    /// SellOutSay.
    /// </summary>
    private GameObject currentSayRole;
    /// <summary>
    /// The bg button of the entry being bought. BuyGoods and OtherBuyGoods set it, and BuyResult
    /// reads it and then clears it.
    /// </summary>
    private GameObject currentGoodsInst;
}
