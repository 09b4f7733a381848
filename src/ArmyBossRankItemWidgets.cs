/*
 * Shows a ranking list in a recycling scroll view. InitWidgets stores the rank data, finds the
 * content container and the hidden template row, then reloads the scroll view with one node per
 * entry. The scroll view raises InitItem for a slot that needs a new object, which clones the
 * template, and UpdateItem to rebind an existing row object to another index. Both paths fill the
 * row's ArmyBossRankInfo, route the background button to the icon click handler and build an
 * avatar from the Head prefab that Init fetched. Every avatar load takes its handle from one
 * shared AsyncCombiner.
 */
using UnityEngine;
using Lorbebex;

public class ArmyBossRankItemWidgets : BaseViewWidgets
{
    public UIPanel mPanel;
    UIScrollView m_ContentScroll;//滚动容器
    Transform m_Content;//滚动目标
    GameObject m_Temple;//模版
    FUIScrollView mFUIScroll;

    protected override void Awake()
    {
        base.Awake();
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, new GameEventHandler(this.InitItem));
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(this.UpdateItem));
        mPanel = find<UIPanel>(base.transform, "Content");
    }


    Transform Head;
    public override void Init()
    {
        base.Init();
        // Head is the prefab that every row's avatar is built from, so Init has to run before any
        // row is created or rebound.
        Head = ViewInfo.TransfDic["UserHead"];
    }

    private void InstObject()
    {
        m_Content = Utils.FindObj<Transform>(transform, "Content");
        m_ContentScroll = Utils.FindObj<UIScrollView>(transform, "Content");
        m_Temple = Utils.FindObj<Transform>(transform, "Temple").gameObject;
        // The template stays inactive so it never shows as a row; InitOneItem activates each
        // clone.
        m_Temple.SetActive(false);
    }

    private MyList<RankData> mRankData = new MyList<RankData>(); 
    AsyncCombiner combiner = new AsyncCombiner();
    /// <summary>
    /// 滚动操作触发函数
    /// </summary>
    private void InitItem(params System.Object[] args)
    {
        int i = (int)args[0];
        // An index past the data builds no row; the widget's scale is reset, the rank view is told
        // to finish and an error is logged.
        if (i >= mRankData.size)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            Log.error(new object[] { "item错误" });
            return;
        }
        RankData by = mRankData[i];
        GameObject go = InitOneItem(by, i);
        // Records the new row in the scroll view's slot for index i.
        mFUIScroll.nodeList[i] = go;
    }

    private void UpdateItem(params object[] args)
    {
        
        int i = (int)args[0];
        if (i >= mRankData.size)
        {
            Log.error(new object[] { "item错误" });
            return;
        }
        RankData by = mRankData[i];
        GameObject item = (GameObject)args[1];
        ArmyBossRankInfo team = item.GetComponent<ArmyBossRankInfo>();
        team.Init(by, i);
        Transform t = item.transform.Find("Head");
        // Old avatar children are destroyed at once, so a rebound row does not stack a second head
        // under the previous one.
        Utils.clearChildImmediate(t);
        CommonUserHead head = GetWidgets<CommonUserHead>(Head, t);
        // Assigning, rather than adding, replaces whatever click callback the row had from its
        // earlier binding.
        item.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
        {
            team.OnClickIcon(null);
        };
        UserInfo user = new UserInfo(by.userIcon) { C_lv = by.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(by.userIcon.ToString()) };
        //添加AsyncH操作
        head.ShowUserHead(user, team.OnClickIcon, combiner.CreateAsyncHandle());
    }

    GameObject InitOneItem(RankData data, int index)
    {
        GameObject item = Object.Instantiate<GameObject>(m_Temple);
        item.transform.parent = m_Content.transform;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        // Points the row's drag handler at the list, so dragging on a row scrolls it.
        item.GetComponent<UIDragScrollView>().scrollView = m_ContentScroll;
        ArmyBossRankInfo team = item.AddComponent<ArmyBossRankInfo>();
        team.Init(data, index);
        item.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject obj1)
        {
            team.OnClickIcon(null);
        };
        CommonUserHead head = GetWidgets<CommonUserHead>(Head, item.transform.Find("Head"));
        UserInfo user = new UserInfo(data.userIcon) { C_lv = data.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(data.userIcon.ToString()) };
        //这里添加AsyncH操作
        head.ShowUserHead(user, team.OnClickIcon, combiner.CreateAsyncHandle());
        return item;
    }

    public void InitWidgets(MyList<RankData> teamData)
    {
        // InstObject runs on every call, looking the nodes up again and hiding the template before
        // reLoad sizes the view to the new count.
        mRankData = teamData;
        InstObject();
        mFUIScroll.reLoad(mRankData.size);
    }


}
