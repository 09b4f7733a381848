/*
 * Shows the lottery rules list, filtered by what the current lottery activity offers. SetRulesShow
 * turns the activity data into eight show flags, and Start then wires the close button and builds
 * one row per config entry whose type is enabled. The flags are only read when Start builds the
 * rows, so SetRulesShow must be called before that. Without it, all flags stay false and only
 * entries of unlisted types appear.
 */
using UnityEngine;

public class ActivityLotteryNewRulesView : BaseViewWidgets
{
    private Transform mTransform;

    private UITable m_grid;
    private GameObject m_item;
    private FUIButton m_closeBtn;

    private LotteryActivityData LotteryData;

    /// <summary>
    /// All eight flags default to false, which hides their rule types until SetRulesShow enables
    /// them.
    /// </summary>
    private bool show_Free = false;

    private bool show_Cash = false;

    private bool show_Consume = false;

    private bool show_rmb = false;

    private bool show_money = false;

    private bool show_item = false;

    private bool show_pool = false;

    private bool show_tickets = false;

    protected override void Awake()
    {
        base.Awake();

        mTransform = transform;
        m_grid = mTransform.Find("Content/rulesScroll/grid").GetComponent<UITable>();
        m_item = mTransform.Find("Content/item").gameObject;
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
    }

    public void SetRulesShow(LotteryActivityData data)
    {
        this.LotteryData = data;

        // Each flag is set when its count is positive. show_item also needs a non-null cost list,
        // so a null list hides the item rules.
        show_Free = data.FreeLotteryNum > 0;
        show_Cash = data.cash > 0;
        show_Consume = data.consume > 0;
        show_rmb = data.buyNumRmb > 0;
        show_money = data.buyNumMoney > 0;
        show_item = data.CostItemDatas != null && data.CostItemDatas.Count > 0;
        show_pool = data.ShowPool;
        show_tickets = data.ShowMyTicket;
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.OnClickCallback = (GameObject arg0) => Close();
        InitData();
    }

    private void InitData()
    {
        var list = GameConfig.getConfig("ActivityLotteryNewRulesConfig");
        foreach (ActivityLotteryNewRulesConfig item in list.Values)
        {
            // Rows are visible by default, and only the eight known types can be hidden, so config
            // entries of any other type are always listed.
            bool show = true;

            switch (item.type)
            {
                case "free":
                    {
                        if (!show_Free) 
                        { 
                            show = false; 
                        }
                    }
                    break;
                case "cash":
                    {
                        if (!show_Cash) 
                        { 
                            show = false;
                        }
                    }
                    break;
                case "consume":
                    {
                        if (!show_Consume) 
                        { 
                            show = false;
                        }
                    }
                    break;
                case "rmb":
                    {
                        if (!show_rmb) 
                        { 
                            show = false;
                        }
                    }
                    break;
                case "money":
                    {
                        if (!show_money) 
                        {
                            show = false;
                        }
                    }
                    break;
                case "pool":
                    {
                        if (!show_pool) 
                        {
                            show = false;
                        }
                    }
                    break;
                case "tickets":
                    {
                        if (!show_tickets) 
                        {
                            show = false;
                        }
                    }
                    break;
                case "item":
                    {
                        if (!show_item) 
                        {
                            show = false;
                        }
                    }
                    break;
                default:
                    break;
            }

            if (show)
            {
                // Each row is a copy of m_item under the grid, activated and given its rule text.
                GameObject item2 = NGUITools.AddChild(m_grid.gameObject, m_item);
                item2.SetActive(true);
                item2.transform.Find("label").GetComponent<FUILabel>().setText(item.rule);
            }
        }

        // The layout is recomputed once, after all rows have been added.
        m_grid.Reposition();
    }
}
