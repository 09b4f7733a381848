/*
 * Shows a tabbed list of regression offers: four tab buttons each map to one data group, and that
 * group's items fill a recycled scroll list as either free claims or discounted purchases. Awake
 * caches nodes, wires the tabs and registers the scroll's Init and UpdateItem handlers. Load must
 * hand over the RegressionData before Start, which opens the first tab and sets the red dots,
 * header art and countdown. ShowItems sorts a group into CurRegressionDatas, which the scroll
 * handlers read by index to fill each row through SetItemInfo. A successful claim or buy updates
 * the item locally and rebuilds the list through RefreshDataAndView.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RegressionPreferential : BaseViewWidgets
{
    public Transform MTrans;
    /// <summary>
    /// Row template that InitItem clones for each scroll entry.
    /// </summary>
    private GameObject Item;
    /// <summary>
    /// Award icon template from the view's transform table; SetAwardItem builds one CommonItem from
    /// it per award.
    /// </summary>
    private Transform MAwardItem;
    private FUILabel time;

    private UIScrollView scroll;
    private FUIScrollView fScroll;

    private FUITexture title;
    private FUITexture titleBg;
    private FUITexture heroIcon;

    private FUILabel desc;
    private Transform BtnRoot;

    private List<FUIButton> btns;

    /// <summary>
    /// Starts at 0, which no PageType value uses, so the first OnBtnClick from Start is never
    /// skipped as a repeat click.
    /// </summary>
    private PageType currentPageType;

    private RegressionData regreData;

    /// <summary>
    /// Values 1 to 4 match the number after the underscore in each tab button's name. A page's data
    /// group key is its value plus 4, so Arena uses "5" and SignIn uses "8".
    /// </summary>
    enum PageType
    {
        Arena = 1,
        Athena,
        Material,
        SignIn,
    }

    /// <summary>
    /// Moment the activity ends, StartTime plus DurationTime converted to a DateTime; SetTime
    /// compares the current time against it.
    /// </summary>
    private System.DateTime openTime;

    /// <summary>
    /// Sorted items of the open tab; the scroll handlers and RefreshDataAndView index into it.
    /// </summary>
    List<RegressionItemData> CurRegressionDatas;

    protected override void Awake()
    {
        base.Awake();

        MTrans = transform;
        Item = Utils.FindObj<Transform>(MTrans, "item").gameObject;
        MAwardItem = ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(MTrans, "time");

        scroll = Utils.FindObj<UIScrollView>(MTrans,"scroll/Scroll");
        fScroll = scroll.GetComponent<FUIScrollView>();

        title = Utils.FindObj<FUITexture>(MTrans, "Title");
        titleBg = Utils.FindObj<FUITexture>(MTrans, "Title/bg");
        heroIcon = Utils.FindObj<FUITexture>(MTrans, "Container/heroIcon");
        desc = Utils.FindObj<FUILabel>(MTrans, "desc/Label");
        BtnRoot = Utils.FindObj<Transform>(MTrans, "btns");
        
        btns = new List<FUIButton>();
        // The number of FUIButton components under the root sets how many direct children are
        // read, so the tab buttons are taken to be the root's first children, in order.
        int tempNum = BtnRoot.GetComponentsInChildren<FUIButton>().Length;
        for (int i = 0; i < tempNum; i++)
        {
            btns.Add(BtnRoot.GetChild(i).GetComponent<FUIButton>());
            // Tab captions come from the keys RegressionPreferentialBtnName_1, _2 and so on, in
            // child order.
            btns[i].transform.Find("Label").GetComponent<FUILabel>().setText(Lang.get("RegressionPreferentialBtnName_" + (i+1)));
            btns[i].OnClickCallback = OnBtnClick;
        }

        fScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Undoes the two registrations made in Awake.
        fScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    protected override void Start()
    {
        base.Start();

        // Opens the first tab; this step and the ones below read regreData, which Load must have
        // set.
        OnBtnClick(btns[0].gameObject);

        for (int i = 0; i < btns.Count; i++)
        {
            // Child i is paired with page i+1 and data key i+5. For example, the second button
            // gets page Athena and group "6", so every tab's red dot reflects its group before the
            // tab is opened.
            RefreshPoint((PageType)(i + 1), GetRegressionDatasByType((i+5).ToString()));
        }

        heroIcon.load(regreData.RolePath,() => {
            if (heroIcon)
            {
                heroIcon.MakePixelPerfect();
                RoleConfig role = GameConfig.get<RoleConfig>(regreData.HeroSid);
                role.OnMakeTransformPerfect(heroIcon);
            }
        },true);

        title.load("Regression/preferential", () => { if (title) title.MakePixelPerfect(); }, true);
        titleBg.load("Activity/guang", () => { if (titleBg) titleBg.MakePixelPerfect(); }, true);

        desc.setText(regreData.Desc);

        openTime = STime.ConvertLongDateTime(regreData.StartTime + regreData.DurationTime);
        // Fills the label now rather than waiting for the first one-second tick in Update.
        SetTime();

        // Re-reads the data whenever the global RegressionActRefresh event fires.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionActRefresh, FiveClockRefresh);
        SetBtnsShow();
    }

    private void SetBtnsShow()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            // A button named "btn_2" gives 2+4, so its RegressionTypeOpenConfig key is "6"; a
            // button whose config has open other than 1 is hidden.
            string referTypeKey = (btns[i].gameObject.name.Split('_')[1].toInt()+4).ToString();        
            RegressionTypeOpenConfig tempInfo = GameConfig.get<RegressionTypeOpenConfig>(referTypeKey);
            if (!tempInfo.open.Equals(1))
            {
                btns[i].gameObject.SetActive(false);
            }
        }

        // Re-lays the grid so hidden buttons leave no gaps.
        BtnRoot.GetComponent<UIGrid>().Reposition();
    }

    private void FiveClockRefresh(params object[] args)
    {
        // Unity's overloaded equality reports a destroyed component as null, so an event arriving
        // after destruction is ignored.
        if (this != null)
        {
            // Takes the model's current entry under the same TypeKey, then rebuilds the open tab
            // from it.
            regreData = RegressionModel.inst.RegressionDatas[regreData.TypeKey];

            switch (currentPageType)
            {
                case PageType.Arena:
                    ShowItems(GetRegressionDatasByType("5"));
                    break;
                case PageType.Athena:
                    ShowItems(GetRegressionDatasByType("6"));
                    break;
                case PageType.Material:
                    ShowItems(GetRegressionDatasByType("7"));
                    break;
                case PageType.SignIn:
                    ShowItems(GetRegressionDatasByType("8"));
                    break;
            }
        }
    }
    
    float timer;
    protected override void Update()
    {
        base.Update();
        // Accumulates frame time and refreshes the countdown about once a second; any time past
        // one second is dropped on reset.
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            timer = 0;
            SetTime();
        }
    }

    void SetTime()
    {
        System.DateTime nowTime = STime.getNowDateTime(0);

        if (regreData != null)
        {
            // Once the end time has passed, this label is set and RegressionTimeOverRefresh is
            // dispatched on every tick, about once a second, for as long as the view keeps
            // updating.
            if (nowTime > openTime)
            {
                time.setText(Lang.get("Regression_ActDowntimeOver"));
                GlobalEvent.dispatch(eEventName.RegressionTimeOverRefresh);
            }
            else
            {
                time.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime));
            }
        }
    }

    /// <summary>
    /// Must be called before Start, which reads regreData without a null check.
    /// </summary>
    public void Load(RegressionData data)
    {
        regreData = data;
    }

    private void OnBtnClick(GameObject go)
    {
        // The page comes from the number after the first underscore in the button's name, so
        // "btn_3" gives Material; clicking the tab that is already open does nothing.
        PageType targetPage = (PageType)go.name.Split('_')[1].toInt();

        if (targetPage == currentPageType) return;

        currentPageType = targetPage;

        switch (currentPageType)
        {
            case PageType.Arena:
                ShowItems(GetRegressionDatasByType("5"));
                break;
            case PageType.Athena:
                ShowItems(GetRegressionDatasByType("6"));
                break;
            case PageType.Material:
                ShowItems(GetRegressionDatasByType("7"));
                break;
            case PageType.SignIn:
                ShowItems(GetRegressionDatasByType("8"));
                break;
        }

        // Restyles all tabs after the page changes.
        SetBtnState();
    }

    private void SetBtnState()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            var nowGo = btns[i];

            var targetPage = (PageType)nowGo.name.Split('_')[1].toInt();
            if (targetPage == currentPageType)
            {
               // Selected look: "select" sprite, with gradient and outline on a white caption.
               nowGo.GetComponent<UISprite>().spriteName = "select";
                nowGo.normalSprite = "select";
                nowGo.transform.Find("Label").GetComponent<FUILabel>().applyGradient = true;
               nowGo.transform.Find("Label").GetComponent<FUILabel>().effectStyle = UILabel.Effect.Outline;
               nowGo.transform.Find("Label").GetComponent<FUILabel>().color =Color.white;
            }
            else
            {
                nowGo.GetComponent<UISprite>().spriteName = "normal";
                nowGo.normalSprite = "normal";
                nowGo.transform.Find("Label").GetComponent<FUILabel>().applyGradient = false;
                nowGo.transform.Find("Label").GetComponent<FUILabel>().effectStyle = UILabel.Effect.None;
                // Dividing byte channel values by 255 maps them into Unity's 0–1 range, giving
                // about (0.58, 0.75, 0.78, 1) for tabs that are not selected.
                nowGo.transform.Find("Label").GetComponent<FUILabel>().color =new Color(147, 190, 199, 255) / 255.0F;
            }
        }
    }

    private void RefreshDataAndView(RegressionItemData data)
    {
        // Replaces the first entry whose Id matches; if none matches, the list stays as it is but
        // is still redrawn.
        for (int i = 0, len = CurRegressionDatas.Count; i < len; i++)
        {
            if (data.Id == CurRegressionDatas[i].Id)
            {
                CurRegressionDatas[i] = data;

                break;
            }
        }


        // Redrawing re-sorts the list, so an item that can no longer be claimed or bought moves
        // behind those that still can.
        ShowItems(CurRegressionDatas);
    }

    private void RefreshPoint(PageType page, List<RegressionItemData> datas)
    {
        // The dot for the given page shows when any item in the list has CanGetOrBuy set; a null
        // or empty list hides it.
        bool isCanGet = false;
        
        for (int i = 0, len = datas != null ? datas.Count : 0; i < len; i++)
        {
            var data = datas[i];

            if (data.CanGetOrBuy)
            {
                isCanGet = true;

                break;
            }
        }

        for (int i = 0; i < btns.Count; i++)
        {
            PageType btnPage = (PageType)btns[i].name.Split('_')[1].toInt();

            if (btnPage == page)
            {
                btns[i].transform.Find("RedPoint").gameObject.SetActive(isCanGet);

                // Only the first button with a matching page is updated.
                return;
            }
        }
    }


    List<RegressionItemData> OrderList(List<RegressionItemData> datas)
    {
        // Sorting the bool in descending order puts true first, meaning claimable or buyable
        // items. LINQ's OrderByDescending is stable, so each group keeps its source order. The
        // result is a new list, so the source list's order is not changed.
        List<RegressionItemData> result = datas.ToArray().OrderByDescending(data => data.CanGetOrBuy).ToList();

        return result;
    }

    private void ShowItems(List<RegressionItemData> datas)
    {
        // A missing data group leaves the current list and rows as they were.
        if (datas == null) return;
        CurRegressionDatas = OrderList(datas);

        RefreshPoint(currentPageType, CurRegressionDatas);

        // The registered Init and UpdateItem handlers fill rows from CurRegressionDatas by index,
        // so the list is assigned before the scroll is cleared and reloaded with the new count.
        fScroll.cleanAll();

        var num = CurRegressionDatas.Count;

        fScroll.reLoad(num);
    }

    private void InitItem(params object[] args)
    {
        // args[0] is the row index; an index past the end of the list is logged and no row is
        // made.
        var index = (int)args[0];

        if (index >= CurRegressionDatas.Count)
        {
            Log.error("item错误");

            return;
        }

        GameObject go = NGUITools.AddChild(fScroll.gameObject, Item);

        RegressionItemData data = CurRegressionDatas[index];

        // Makes the clone visible whatever the template's own active state.
        go.SetActive(true);

        // Type "1" items are free claims; any other type is shown with prices and a buy button.
        if (data.Type == "1")
        {
            SetItemInfo(go, data, false);
        }
        else
        {
            SetItemInfo(go, data, true);
        }

        // Registers the new row at its index in the scroll's node list.
        fScroll.nodeList[index] = go;
    }

    private void UpdateItem(params object[] args)
    {
        var index = (int)args[0];

        if (index >= CurRegressionDatas.Count)
        {
            Log.error("item错误");

            return;
        }

        RegressionItemData data = CurRegressionDatas[index];

        // The reused row arrives as args[1] and is refilled in place, overwriting what it showed
        // for its previous item.
        GameObject go = (GameObject)args[1];
        if (data.Type == "1")
        {
            SetItemInfo(go, data, false);
        }
        else
        {
            SetItemInfo(go, data, true);
        }
    }


    //显示buy还是get
    private void SetItemInfo(GameObject go, RegressionItemData data, bool showCost = false)
    {
        UITable table = Utils.FindObj<UITable>(go.transform, "scroll/src");
        UIPanel panel = Utils.FindObj<UIPanel>(go.transform, "scroll");
        FUILabel count = Utils.FindObj<FUILabel>(go.transform, "count");

        FUIButton getBtn = Utils.FindObj<FUIButton>(go.transform, "get");
        FUILabel btnLabel = Utils.FindObj<FUILabel>(go.transform, "get/Label");

        UISprite geted = Utils.FindObj<UISprite>(go.transform, "getted");
        // Stamp sprite follows the mode: "lable_buy" for purchase rows, "label_get" for claim
        // rows.
        geted.spriteName = showCost ? "lable_buy" : "label_get";

        panel.GetComponent<UIScrollView>().ResetPosition();

        if (showCost)
        {
            // Purchase rows get a 330-wide award panel shifted right, leaving room for the price
            // block; claim rows use a 490-wide panel.
            panel.SetRect(0, 0, 330, 110);
            panel.transform.localPosition = new Vector3(-170f, -29f, 0);

            table.transform.localPosition = new Vector3(-150f, 40f, 0);
        }
        else
        {
            panel.SetRect(0, 0, 490, 110);
            panel.transform.localPosition = new Vector3(-100f, -29f, 0);

            table.transform.localPosition = new Vector3(-240f, 40f, 0);
        }



        // Type "2" items are purchases and are sold out once BoughtTimes reaches MaxTimes, so 3 of
        // 3 shows the stamp and hides the button. Otherwise the button shows and is enabled only
        // when NowPrice is at most the player's RMB balance; if not, it is dimmed black and
        // disabled.
        if (data.Type == "2")
        {
            if (data.MaxTimes <= data.BoughtTimes)
            {
                geted.gameObject.SetActive(true);
                getBtn.gameObject.SetActive(false);

                getBtn.enabled = false;
                getBtn.GetComponent<UISprite>().color = Color.black;
            }
            else
            {
                if (data.NowPrice <= UserInfoModel.inst.RMB)
                {
                    geted.gameObject.SetActive(false);
                    getBtn.gameObject.SetActive(true);

                    getBtn.enabled = true;
                    getBtn.GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    geted.gameObject.SetActive(false);
                    getBtn.gameObject.SetActive(true);

                    getBtn.enabled = false;
                    getBtn.GetComponent<UISprite>().color = Color.black;
                }
            }
        }
        else
        {
            // Other types follow State: 2 is claimable, 0 is already claimed with the stamp shown,
            // and 1 means conditions are not met, so the button is dimmed and disabled. Any other
            // value leaves the row's current visibility.
            if (data.State == 2)
            {
                geted.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);

                getBtn.enabled = true;
                getBtn.GetComponent<UISprite>().color = Color.white;
            }
            //已得到
            else if (data.State == 0)
            {
                getBtn.gameObject.SetActive(false);
                geted.gameObject.SetActive(true);
            }
            else if (data.State == 1)
            {
                geted.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(true);

                getBtn.enabled = false;
                getBtn.GetComponent<UISprite>().color = Color.black;
            }
        }
        
        if (showCost)
        {
            // Price block with old and current prices, only for purchase rows.
            Transform Cost = Utils.FindObj<Transform>(go.transform, "CostRoot");
            Cost.gameObject.SetActive(true);

            var futiLabelOld = Utils.FindObj<FUILabel>(Cost, "old/value");

            var futiLabelNew = Utils.FindObj<FUILabel>(Cost, "now/value");

            futiLabelOld.setText(data.OldPrice.ToString());

            futiLabelNew.setText(data.NowPrice.ToString());
        }
        btnLabel.setText(showCost ? Lang.get("activityBuy") : Lang.get("get"));

        // Purchase rows show bought/max, for example "1/3", through the Regression_DiscountBuy
        // text.
        count.setText(showCost ? Lang.get("Regression_DiscountBuy", data.BoughtTimes + "/" + data.MaxTimes) : Lang.get("Regression_PrefrentialGift"));

        SetAwardItem(data.Awards, table, showCost);

        // Assigning replaces the handler left from the row's previous item; the lambda captures
        // this row's data and mode.
        getBtn.OnClickCallback = btn =>
        {
            // When CanGetOrBuy is false, a tip explains why: the buy limit is reached, RMB is
            // short, or, for claims, the conditions are not met.
            if (showCost && !data.CanGetOrBuy)
            {
                if (data.BoughtTimes >= data.MaxTimes)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_buyTimesMax"));
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("artifact_consume_RMB_notEnough"));
                }
            }
            else if (!showCost && !data.CanGetOrBuy)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_conditionNotenough"));
            }
            else
            {
                // Sends one purchase or claim for the item. The response shows the award popup,
                // and the local data is updated when that popup finishes.
                GameNetBase.getNet<RegressionNet>().Buy(data.Id, 1, (array) =>
                {
                    CommonGetAwardView readGiftAward = this.GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonAward"), MTrans);
                    readGiftAward.ShowAwards(data.Awards, () =>
                    {
                        if (!showCost)
                        {
                            // A claim marks the item as claimed (State 0) in both the item and the
                            // model.
                            data.State = 0;
                            RegressionModel.inst.RefreshRegressionData(regreData.TypeKey, data.Id);
                        }
                        else
                        {
                            // A purchase raises BoughtTimes, stores the new count in the model and
                            // deducts NowPrice from the local RMB balance.
                            data.BoughtTimes++;
                            RegressionModel.inst.RefreshRegressionData(regreData.TypeKey, data.Id, data.BoughtTimes);
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, data.NowPrice);
                        }

                        RefreshDataAndView(data);
                    });
                });
            }
        };
    }

    //奖励物品
    private void SetAwardItem(List<AwardData> awards, UITable table, bool showCost = false)
    {
        // Clears the old icons, since the table may belong to a reused row.
        Utils.clearChild(table.transform);

        for (int i = 0, len = awards.Count; i < len; i++)
        {
            AwardData award = awards[i];

            CommonItem MAward = this.GetWidgets<CommonItem>(MAwardItem, table.transform);

            // In the load callback, each icon's drag is tied to the row's own scroll view (the
            // table's parent), so dragging an icon scrolls the awards; the table is then re-laid
            // out.
            ItemUtils.LoadAwardItem(MAward, award, new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Size = 0.9f,
                C_ShowTips = true,
                C_Scroll = true
            }, (go, info) =>
            {
                if (go)
                {
                    var m_UIDragScrollView = go.transform.GetComponent<UIDragScrollView>();

                    if (m_UIDragScrollView)
                    {
                        m_UIDragScrollView.scrollView = table.transform.parent.GetComponent<UIScrollView>();
                    }
                    table.Reposition();
                }
            });
        }

        // Lays out the table once after all icons are created.
        table.Reposition();
    }

    public List<RegressionItemData> GetRegressionDatasByType(string type)
    {
        // Expects regreData.Obj to be a RegressionInfo, whose AllRegressionDatas maps group keys
        // to item lists.
        var dataDict = (regreData.Obj as RegressionInfo).AllRegressionDatas;

        // Only keys "1" through "9" are looked up; any other key, or one missing from the map,
        // returns null.
        switch (type)
        {
            case "1":
                if (dataDict.ContainsKey("1")) return dataDict["1"];
                break;
            case "2":
                if (dataDict.ContainsKey("2")) return dataDict["2"];
                break;
            case "3":
                if (dataDict.ContainsKey("3")) return dataDict["3"];
                break;
            case "4":
                if (dataDict.ContainsKey("4")) return dataDict["4"];
                break;
            case "5":
                if (dataDict.ContainsKey("5")) return dataDict["5"];
                break;
            case "6":
                if (dataDict.ContainsKey("6")) return dataDict["6"];
                break;
            case "7":
                if (dataDict.ContainsKey("7")) return dataDict["7"];
                break;
            case "8":
                if (dataDict.ContainsKey("8")) return dataDict["8"];
                break;
            case "9":
                if (dataDict.ContainsKey("9")) return dataDict["9"];
                break;
        }

        return null;
    }
}
