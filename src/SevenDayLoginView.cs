/*
 * Shows a seven-day login reward panel. On each show it builds one cell per day from
 * SevenDayLoginModel.inst.sLoginDic, sorted by baseData.index, and marks claimed days. It then
 * simulates a tap on the first unclaimed day, which fills the awards table and sets the claim
 * button. Claiming calls the network check-in, then shows an award popup, refreshes the model
 * data, the button and the day cell, and moves to the next unclaimed day when the popup closes.
 * Arrow buttons slide the days strip between two positions with a SpringPanel, and a timed refresh
 * rebuilds the days and hero art.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SevenDayLoginView : BaseView
{

    private FUITexture heroIcon;        //英雄图标
    private FUITexture nameIcon;        //英雄标题图
    private UISprite dayIcon;           //第几天
    private FUIButton closeBtn;
    private UIGrid daysUIGrid;
    private UITable awardsTable;
    private UIScrollView awardsView;

    private FUIButton m_buttonGet;
    private FUIButton m_arrowRight;
    private FUIButton m_arrowLeft;


    /// <summary>
    /// Template day cell. InitDay clones it once per day and activates each clone explicitly.
    /// </summary>
    private GameObject day;
    private Vector3 m_daysTablePosition;

    private UIPanel m_daysUIPanel;

    /// <summary>
    /// Resting x of the days panel, read in Awake. InitsSpringPanel measures every slide target
    /// from this value.
    /// </summary>
    private float mX = 0;

    private RenderTexture tempTexture;
    /// <summary>
    /// Template for award widgets in the awards table, taken from ViewInfo.TransfDic under "Item".
    /// </summary>
    private Transform mItemTemp;

    private SpringPanel mSpringPanel;

    protected override void Awake()
    {
        base.Awake();

        //设置主标题
        transform.Find("Content/tittle").GetComponent<FUITexture>().load("TittleIcon/title_barilogin");
        // Must be read before any day is selected, because LoadAwards clones this template.
        mItemTemp = ViewInfo.TransfDic["Item"];

        day = transform.Find("Content/day").gameObject;

        heroIcon = Utils.FindObj<FUITexture>(transform, "Content/icon/bgRoot/bg");
        nameIcon = Utils.FindObj<FUITexture>(transform, "Content/icon/name");
        dayIcon = Utils.FindObj<UISprite>(transform, "Content/icon/day");
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/closeBtn");

        m_buttonGet = Utils.FindObj<FUIButton>(transform, "Content/get");

        daysUIGrid = Utils.FindObj<UIGrid>(transform, "Content/days/Table");
        awardsTable = Utils.FindObj<UITable>(transform, "Content/awards/Table");
        awardsView = Utils.FindObj<UIScrollView>(transform, "Content/awards");

        // The panel that clips the day grid is the grid's direct parent.
        m_daysUIPanel = daysUIGrid.transform.parent.GetComponent<UIPanel>();

        m_arrowRight = transform.Find("Content/arrowRight").GetComponent<FUIButton>();
        m_arrowLeft = transform.Find("Content/arrowLeft").GetComponent<FUIButton>();

        FUITexture bg = Utils.FindObj<FUITexture>(transform, "Content/tittle/Bg");
        bg.load("Activity/guang", bg.MakePixelPerfect);

        // The spring target starts at the strip's current position, so the SpringPanel has nothing
        // to move. It stays disabled until an arrow button turns it on.
        Transform tempDays = transform.Find("Content/days");
        mSpringPanel = tempDays.GetComponent<SpringPanel>();
        mSpringPanel.target = tempDays.localPosition;
        mX = mSpringPanel.target.x;
        mSpringPanel.enabled = false;

        CloseCallBack = OnCloseClick;
    }

    protected override void Start()
    {
        base.Start();

        // Schedules one rebuild after GameUtils.GetNextDaySeconds(5) plus 10 seconds. The rebuild
        // runs TimeToFiveRefesh.
        DelayRun(GameUtils.GetNextDaySeconds(5) + 10, TimeToFiveRefesh);

        closeBtn.OnClickCallback = OnCloseClick;
        m_arrowRight.OnClickCallback = ArrowRightButton;
        m_arrowLeft.OnClickCallback = ArrowLeftButton;

        m_daysTablePosition = new Vector3(daysUIGrid.transform.localPosition.x, daysUIGrid.transform.localPosition.y, daysUIGrid.transform.localPosition.z);


        // The strip starts unshifted at index 0, so only the right arrow is offered.
        m_arrowLeft.gameObject.SetActive(false);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // InitDay builds the day cells and auto-selects a day. That selection also loads the
        // awards and the claim button.
        InitDay();
        LoadHeroIcon();
    }

    #region Action
    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void ArrowRightButton(GameObject _go)
    {
        // Shifts the strip so the last five cells show. With 7 cells the index is 2, so the target
        // is mX - 2 * cellWidth. With fewer than 5 cells nothing moves.
        int tempIndex = daysUIGrid.transform.childCount;
        if (tempIndex < 5) tempIndex = 0;
        else tempIndex -= 5;
        InitsSpringPanel(tempIndex);
        m_arrowRight.gameObject.SetActive(false);
        m_arrowLeft.gameObject.SetActive(true);
    }

    private void ArrowLeftButton(GameObject _go)
    {
        InitsSpringPanel(0);
        m_arrowRight.gameObject.SetActive(true);
        m_arrowLeft.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the strip so the cell at the given index sits where cell 0 sat. Enabling the
    /// SpringPanel animates it toward the new target at strength 8.
    /// </summary>
    private void InitsSpringPanel(int index)
    {
        mSpringPanel.strength = 8f;
        Vector3 tempVect = mSpringPanel.target;
        tempVect.x = mX - index * daysUIGrid.cellWidth;
        mSpringPanel.target = tempVect;
        mSpringPanel.enabled = true;
    }

    #endregion

    /// <summary>
    /// 加载左侧的英雄标题图
    /// </summary>
    private void LoadHeroIcon()
    {
        string name = string.Empty;
        // Returns the day data for the next hero reward and gives the hero name through the out
        // parameter. A null result means no such day remains.
        SevenDayLoginData Data = SevenDayLoginModel.inst.GetNextHaveRole(out name);
        if (Data != null)
        {
            // The day badge sprite is named after the day index, so index 3 uses sprite "3".
            dayIcon.spriteName = Data.baseData.index.ToString();
            if (!string.IsNullOrEmpty(name))
            {
                //加载左下角英雄图标
                RoleConfig config = Config.getConfig("RoleConfig")[name] as RoleConfig;
                if (null != config)
                    heroIcon.load(config.iconShow,
                        () =>
                        {
                            heroIcon.MakePixelPerfect();
                            config.OnMakeTransformPerfect(heroIcon);
                        });
            }
            if (!string.IsNullOrEmpty(Data.baseData.nameIcon))
            {
                nameIcon.load(Data.baseData.nameIcon, () =>
                {
                    nameIcon.MakePixelPerfect();
                });
            }
        }
        else
        {
            // With no upcoming hero day, the last hero is shown instead. The day badge, the inner
            // icon and the title art are all hidden.
            string heroId = SevenDayLoginModel.inst.OnTheLastHeroSid();
            RoleConfig config = Config.getConfig("RoleConfig")[heroId] as RoleConfig;
            if (null != config)
                heroIcon.load(config.iconShow,
                    () =>
                    {
                        heroIcon.MakePixelPerfect();
                        config.OnMakeTransformPerfect(heroIcon);
                    });
            transform.Find("Content/icon/day").gameObject.SetActive(false);
            transform.Find("Content/icon/icon").gameObject.SetActive(false);
            nameIcon.gameObject.SetActive(false);

        }

    }

    /// <summary>
    /// 初始化每天，包括数量排序和启用每天的摇钱树动画，并自动单击选中第一个可领取的
    /// </summary>
    private void InitDay()
    {
        // The dictionary's values are copied and sorted by baseData.index, so cells are created in
        // day order whatever order the dictionary holds.
        SevenDayLoginData[] tempSevenDays = new SevenDayLoginData[SevenDayLoginModel.inst.sLoginDic.Count];
        SevenDayLoginModel.inst.sLoginDic.Values.CopyTo(tempSevenDays, 0);

        tempSevenDays = tempSevenDays.OrderBy(o => o.baseData.index).ToArray();

        GameObject first = null;

        for (int i = 0; i < tempSevenDays.Length; i++)
        {
            SevenDayLoginData sevenDay = tempSevenDays[i];

            GameObject dayInst = NGUITools.AddChild(daysUIGrid.gameObject, day);
            // Each cell is named by its day id. RefreshDay and LoadNext find cells again through
            // this name.
            dayInst.name = sevenDay.baseData.id;
            dayInst.SetActive(true);
            // showAward holds a type, an id and a count. Type 2 rewards are drawn in the "role"
            // child; all other types use the "item" child.
            string type = sevenDay.baseData.showAward[0];
            if (int.Parse(type) == 2)
            {
                LoadAwardItem(sevenDay.baseData.showAward, dayInst.transform.Find("role"));
                // This runs after LoadAwardItem, which already set this frame from the role's
                // originalStage. Hero days therefore end with frame 5.
                dayInst.transform.Find("stage").GetComponent<UISprite>().spriteName = "stagekuang_" + 5;
            }
            else
            {
                LoadAwardItem(sevenDay.baseData.showAward, dayInst.transform.Find("item"));
                // Type 1 items take their frame from the item's quality. Every other non-hero type
                // keeps frame 1.
                int stage = 1;
                if (int.Parse(type) == 1)
                {
                    string itemId = sevenDay.baseData.showAward[1];
                    ItemConfig config = GameConfig.get<ItemConfig>(itemId);
                    stage = config.quality;
                }
                dayInst.transform.Find("stage").GetComponent<UISprite>().spriteName = "stagekuang_" + stage;
            }
            dayInst.transform.Find("name").GetComponent<FUILabel>().setText(sevenDay.baseData.name);
            //检测是否领取
            GameObject get = dayInst.transform.Find("get").gameObject;
            get.SetActive(sevenDay.isGet);
            get.GetComponent<UISprite>().MakePixelPerfect();

            // The first enabled unclaimed day is the claimable one. It pulses and becomes the
            // auto-selected cell.
            if (sevenDay.enable)
            {
                //第一个可以领取
                if (null == first && !sevenDay.isGet)
                {
                    AddEffect(dayInst);
                    first = dayInst;
                    // Cells from the fourth onward get UICenterOnClick, so selecting them scrolls
                    // that cell into view.
                    if (i >= 3)
                    {
                        dayInst.AddComponent<UICenterOnClick>();
                    }
                }
            }
            else
            {
                //检测当天是否领取
                if (null == first && !sevenDay.isGet)
                {
                    first = dayInst;
                    if (i >= 3)
                    {
                        dayInst.AddComponent<UICenterOnClick>();
                    }
                }

            }

            // sevenDay is declared inside the loop body, so each cell's closure keeps its own day.
            dayInst.GetComponent<FUIButton>().OnClickCallback = (args) => LoadAwards(sevenDay);
        }

        daysUIGrid.repositionNow = true;

        // When no day is unclaimed, nothing is selected and the awards table stays empty.
        if (null != first)
        {
            UICenterOnClick uiCenter = first.GetComponent<UICenterOnClick>();
            if (null != uiCenter)
            {
                // The click is delayed by 0.2 seconds so the grid has already been laid out when
                // the view centers on the cell. The centering component is then removed, so later
                // taps on that cell do not re-center.
                DelayRun(0.2f, () =>
                {
                    uiCenter.SendMessage("OnClick");
                    Destroy(uiCenter);
                });
            }
            else
            {
                // SendMessage calls OnClick on the components of the cell, which selects it as a
                // tap would.
                first.SendMessage("OnClick");

            }


        }

    }

    /// <summary>
    /// 下一奖励
    /// </summary>
    private void LoadNext()
    {
        // Runs after the award popup closes, to move the selection to the next unclaimed day. The
        // cells are looked up by baseData.id, the name InitDay gave them. As in InitDay, the days
        // here are sorted by index.
        SevenDayLoginData[] tempSevenDays = new SevenDayLoginData[SevenDayLoginModel.inst.sLoginDic.Count];
        // Unlike InitDay, no cells are created here and no pulse effect is added.
        SevenDayLoginModel.inst.sLoginDic.Values.CopyTo(tempSevenDays, 0);
        tempSevenDays = tempSevenDays.OrderBy(o => o.baseData.index).ToArray();

        Transform first = null;
        for (int i = 0; i < tempSevenDays.Length; i++)
        {
            SevenDayLoginData sevenDay = tempSevenDays[i];
            if (sevenDay.enable)
            {
                if (!sevenDay.isGet)
                {
                    if (null == first)
                    {
                        if (i >= 3)
                        {
                            first = daysUIGrid.transform.Find(sevenDay.baseData.id);
                            // Centering is added only for cells from the fourth onward, matching
                            // InitDay. It is removed again after the delayed click.
                            first.gameObject.AddComponent<UICenterOnClick>();
                        }
                        else
                            first = daysUIGrid.transform.Find(sevenDay.baseData.id);
                    }
                }
            }
            else
            {
                if (!sevenDay.isGet && null == first)
                {
                    if (i >= 3)
                    {
                        first = daysUIGrid.transform.Find(sevenDay.baseData.id);
                        first.gameObject.AddComponent<UICenterOnClick>();
                    }
                    else
                        first = daysUIGrid.transform.Find(sevenDay.baseData.id);
                }
            }
        }

        if (null != first)
        {
            UICenterOnClick uiCenter = first.GetComponent<UICenterOnClick>();
            if (null != uiCenter)
            {
                DelayRun(0.2f, () =>
                {
                    uiCenter.SendMessage("OnClick");
                    Destroy(uiCenter);
                });
            }
            else
            {
                first.SendMessage("OnClick");
            }
        }
    }

    /// <summary>
    /// 摇钱树动画
    /// </summary>
    /// <param name="dayInst"></param>
    private void AddEffect(GameObject dayInst)
    {
        // Fades the cell's alpha between 0.3 and 1, taking 0.8 seconds each way and repeating back
        // and forth. RefreshDay removes this tween once the day is claimed.
        TweenAlpha alpha = TweenAlpha.Begin(dayInst, 0.8f, 1);
        alpha.from = 0.3f;
        alpha.style = UITweener.Style.PingPong;
    }

    /// <summary>
    /// 加载奖励
    /// </summary>
    /// <param name="sevenDay"></param>
    private void LoadAwards(SevenDayLoginData sevenDay)
    {
        // Clears the previously selected day's items before adding this day's.
        Utils.clearChild(awardsTable.transform);
        for (int i = 0; i < sevenDay.baseData.award.Length; i++)
        {
          
            // Each entry of baseData.award gets one CommonItem cloned from mItemTemp under the
            // table.
            CommonItem item = GetWidgets<CommonItem>(mItemTemp, awardsTable.transform) ;

            ItemUtils.LoadAwardItem(item, sevenDay.baseData.award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (GameObject go, CommonInfo info) =>
            {
                // Items load asynchronously, so the table is laid out again as each one finishes.
                // The call after the loop handles the first layout.
                awardsTable.repositionNow = true;
            });
        }
        awardsTable.repositionNow = true;
        LoadGetBtn(sevenDay);
    }

    private void RefreshDay(SevenDayLoginData sevenDay)
    {
        // Finds the cell by the id name InitDay gave it.
        Transform dayInst = daysUIGrid.transform.Find(sevenDay.baseData.id);
        dayInst.Find("get").gameObject.SetActive(sevenDay.isGet);
        // Destroying the tween leaves alpha wherever the fade stopped, so full opacity is restored
        // explicitly.
        Destroy(dayInst.GetComponent<TweenAlpha>());
        dayInst.GetComponent<UIWidget>().alpha = 1f;
    }

    /// <summary>
    /// 领取按钮
    /// </summary>
    /// <param name="sevenDay"></param>
    private void LoadGetBtn(SevenDayLoginData sevenDay)
    {
        // The checks run in this order: disabled first, then claimed, then enabled. A disabled day
        // takes the first branch even if isGet is set, and the final condition always holds when
        // reached.
        if (!sevenDay.enable)
        {
            m_buttonGet.GetComponentInChildren<UILabel>().text = Lang.get("get");
            FunOpenManager.GetInstance().SetBtn(m_buttonGet.gameObject, eFunOpenButtonState.Disable);
            m_buttonGet.GetComponentInChildren<UILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
            // Each branch replaces OnClickCallback, so only the most recently selected day's
            // handler stays active. Every handler checks first whether the activity has ended.
            m_buttonGet.OnClickCallback = (GameObject arg0) =>
            {
                if (SevenDayLoginModel.inst.OnIsActivityOver())
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"));
                    return;
                }
                // The tip text is built with the day's id as its argument.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_750", sevenDay.baseData.id));
            };
        }
        else if (sevenDay.isGet)
        {
            m_buttonGet.GetComponentInChildren<UILabel>().text = Lang.get("Army_getted");
            FunOpenManager.GetInstance().SetBtn(m_buttonGet.gameObject, eFunOpenButtonState.Disable);
            m_buttonGet.GetComponentInChildren<UILabel>().effectColor = new Color(0.17f, 0.17f, 0.17f);
            m_buttonGet.OnClickCallback = (GameObject arg0) =>
            {
                if (SevenDayLoginModel.inst.OnIsActivityOver())
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"));
                    return;
                }
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_749"));
            };
        }
        else if (sevenDay.enable)
        {
            m_buttonGet.GetComponentInChildren<UILabel>().text = Lang.get("get");
            FunOpenManager.GetInstance().SetBtn(m_buttonGet.gameObject, eFunOpenButtonState.Normal);
            m_buttonGet.OnClickCallback = (GameObject btngo) =>
            {
                if (SevenDayLoginModel.inst.OnIsActivityOver())
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyBoss_activityEnd"));
                    return;
                }
                Get(sevenDay);
            };
        }
    }

    /// <summary>
    /// 签到
    /// </summary>
    /// <param name="CurrentDay"></param>
    private void Get(SevenDayLoginData CurrentDay)
    {
        // All follow-up work happens in the check-in callback, so nothing changes locally until
        // the server replies.
        GameNetBase.getNet<SevenDayLoginNet>().Checkin(
            (ErlKVMessage msg) =>
            {
                // The award popup is created under this view. When it closes, ShowAwards calls
                // LoadNext, which selects the next unclaimed day.
                CommonGetAwardView view = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["GetAwardView"], transform);
                view.ShowAwards(CurrentDay.baseData.award, LoadNext);

                // The refreshed data returned by the model drives the button and the cell. The
                // CurrentDay object the handler captured is not used for them.
                SevenDayLoginData tempdata = SevenDayLoginModel.inst.RefreshData(CurrentDay.baseData.id);
                LoadGetBtn(tempdata);
                RefreshDay(tempdata);
                SevenDayLoginModel.inst.GetCount++;
                GlobalEvent.dispatch(eEventName.RefareshLoadSevenDayLogin);
                //登录领奖跳转商店
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (Main.inst.Plantform == ePlantform.Ios_jikushidai_tx_mby || Main.inst.Plantform == ePlantform.Ios_jikushidai)
                    {
                        bool isFlag = false;
                        string awardID = string.Empty;
                        //判断是否包含英雄，发第七天奖励的时候跳转到商店
                        for (int i = 0; i < CurrentDay.baseData.award.Length; i++)
                        {
                            // Looks for the first award whose type is "2", the same type the day
                            // cells treat as a hero. Its id is kept.
                            if (CurrentDay.baseData.award[i][0].Equals("2"))
                            {
                                isFlag = true;
                                awardID = CurrentDay.baseData.award[i][1];
                                break;
                            }
                        }
                        Log.l("登录领奖第几天" + CurrentDay.baseData.index);
                        // The jump needs a day index at least as large as the number of
                        // SevenDayLoginConfig entries, plus a hero award. With 7 entries, only
                        // index 7 or above qualifies.
                        if (CurrentDay.baseData.index >= (Config.getCount<SevenDayLoginConfig>()) && isFlag && !string.IsNullOrEmpty(awardID))
                        {
                            // The jump event is sent 2 seconds later, while the award popup is
                            // still shown.
                            DelayRun(2f, () =>
                            {
                                //通知跳转商店
                                GlobalEvent.dispatch(eEventName.JumpStoreViewShow, OpenCommonHeroShowAnimType.loginActive);
                            });
                        }
                    }
                }
            }
        );
    }


    /// <summary>
    /// itemData holds a type, an id and a count, in that order. Types 1 to 4 are drawn; any other
    /// type only activates the widget and sets up its press tooltip.
    /// </summary>
    private void LoadAwardItem(string[] itemData, Transform item)
    {
        string type = itemData[0];
        string itemId = itemData[1];
        string count = itemData[2];
        item.gameObject.SetActive(true);
        if (int.Parse(type) == 1)
        {
            ItemConfig itemConfig = GameConfig.get<ItemConfig>(itemId);
            FUITexture icon = item.GetComponentInChildren<FUITexture>();
            // An item tied to a role shows that role's icon, shifted slightly and drawn at a fixed
            // 120 by 120. Plain items show their own icon at native size.
            if (!string.IsNullOrEmpty(itemConfig.roleId))
            {
                icon.transform.localPosition = new Vector3(2, 9);
                icon.load(GameConfig.get<RoleConfig>(itemConfig.roleId).icon,
                    () =>
                    {
                        icon.width = 120;
                        icon.height = 120;
                    });
            }
            else
            {
                icon.load(itemConfig.icon,
                    () =>
                    {
                        icon.MakePixelPerfect();
                    });
            }
            item.Find("count").GetComponent<FUILabel>().text = count;
            // Saint stones show the soul mark, equipment chips show the piece mark, and other
            // items show neither.
            if (itemConfig.childType == ItemChildType.saintStone)
            {
                item.Find("piece").gameObject.SetActive(false);
                item.Find("soul").gameObject.SetActive(true);
            }
            else if (itemConfig.childType == ItemChildType.equipChip)
            {
                item.Find("piece").gameObject.SetActive(true);
                item.Find("soul").gameObject.SetActive(false);
            }
            else
            {
                item.Find("piece").gameObject.SetActive(false);
                item.Find("soul").gameObject.SetActive(false);
            }
        }
        else if (int.Parse(type) == 3)
        {
            FUITexture icon = item.GetComponentInChildren<FUITexture>();
            icon.load("ItemIcon/3", () =>
            {
                icon.MakePixelPerfect();
            });
            item.Find("count").GetComponent<UILabel>().text = count;
        }
        else if (int.Parse(type) == 2)
        {
            RoleConfig config = GameConfig.get<RoleConfig>(itemId);
            FUITexture icon = item.GetComponentInChildren<FUITexture>();
            icon.load(config.icon);
            // Enables the star child named after the role's originalStar; an originalStar of 4
            // shows "star/4". The stage frame sits on the parent cell, not on the widget.
            item.Find("star/" + config.originalStar).gameObject.SetActive(true);
            item.parent.Find("stage").GetComponent<UISprite>().spriteName = "stagekuang_" + config.originalStage;
        }
        else if (int.Parse(type) == 4)
        {
            FUITexture icon = item.GetComponentInChildren<FUITexture>();
            icon.load("ItemIcon/4", () =>
            {
                icon.MakePixelPerfect();
            });
            item.Find("count").GetComponent<UILabel>().text = count;
        }
        FUIButton itemBtn = item.GetComponentInChildren<FUIButton>();
        // Pressing shows a tooltip for this id, with the config type converted for the tooltip
        // manager, and releasing hides it.
        itemBtn.onPressCallBack = (GameObject go, bool b) =>
        {
            if (b)
            {
                ToolTipsManager.Instance.ShowGoodsResTipsByType(GoodsResTool.ConfingTypeConvertGoodsResType(int.Parse(type)), go, itemId);
            }
            else
            {
                ToolTipsManager.Instance.HideItemTips();
            }
        };
    }

    /// <summary>
    /// 时间到5点刷新当前页面
    /// </summary>
    private void TimeToFiveRefesh()
    {
        // The old cells must be cleared first, because InitDay only adds cells.
        Utils.clearChild(daysUIGrid.transform);
        InitDay();
        LoadHeroIcon();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns tempTexture to Unity's temporary render texture pool when the view is destroyed.
        RenderTexture.ReleaseTemporary(tempTexture);
    }
}
