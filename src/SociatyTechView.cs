/*
 * Runs the guild tech screen: a category list, the tech effects of the selected category in donate
 * mode, the guild's current "appointed" tech in its own slot, and the player's contribution count.
 * On OnShow it requests the army skill data and fills everything from SociatySystemModel in the
 * callback. Selecting a category (SetBtnState) rebuilds the pooled effect list through
 * RefreshItem. The appoint slot is rebuilt whenever SociatySystemRefreshAddSkill fires.
 * m_selectObj and m_selectID carry the current category between these paths. InitTechContent must
 * run before InitAppointDonate, because the latter reads m_selectObj.name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SociatyTechView : BaseViewWidgets
{
    private Transform mTransform;
    /// <summary>
    /// Count label inside either the manager or the member panel; Start chooses which one from the
    /// chief check.
    /// </summary>
    private FUILabel m_myDonateCount;

    private FUIButton m_helpBtn;                         //规则按钮
    private FUIButton m_closeBtn;                              //关闭按钮

    private UIScrollView m_techContentScroll;
    private UIGrid m_techContentGrid;
    private GameObject m_techItem;

    private UIScrollView m_techEffectScroll;
    private UIGrid m_techEffectGrid;
    private GameObject m_content;

    private FUIButton m_appointDonateBtn;
    /// <summary>
    /// Parent of the single appointed-tech item, cleared and refilled by RefreshAppointDonate.
    /// </summary>
    private GameObject m_appointItemRoot;

    //副窗口
    private GameObject m_appointDonateView;
    /// <summary>
    /// Help popup template opened under Content by the help button.
    /// </summary>
    private GameObject mHelp;

    //item
    private GameObject m_techEffectItem;

    //is select game object 
    private GameObject m_selectObj;
    //select id
    private string m_selectID;

    //捐赠的部件
    private GameObject m_SociatySienceWidget;

    //保存effectitem列表
    private List<GameObject> m_effectItemList;

    //宗门信息
    private GameObject m_userTittleRoot;
    /// <summary>
    /// Resource title bar template that InitUserTitle clones into m_userTittleRoot.
    /// </summary>
    private GameObject m_userTittle;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        // Loads the background texture at runtime.
        mTransform.Find("Content/background/backMain").GetComponent<FUITexture>().load("BgTexture/tex_0");      //背景
        m_helpBtn = mTransform.Find("Content/helpBtn").GetComponent<FUIButton>();
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_techContentScroll = mTransform.Find("Content/techContentScroll").GetComponent<UIScrollView>();
        m_techContentGrid = mTransform.Find("Content/techContentScroll/grid").GetComponent<UIGrid>();
        m_techItem = mTransform.Find("Content/techContentScroll/techItem").gameObject;

        m_techEffectScroll = mTransform.Find("Content/techEffectScroll").GetComponent<UIScrollView>();
        m_techEffectGrid = mTransform.Find("Content/techEffectScroll/grid").GetComponent<UIGrid>();
        m_content = mTransform.Find("Content").gameObject;

        m_userTittleRoot = mTransform.Find("Content/userTittleRoot").gameObject;
        m_userTittle = ViewInfo.DicGet("UserTittle").gameObject;

        m_techEffectItem = ViewInfo.DicGet("techEffectItem").gameObject;

        m_SociatySienceWidget = ViewInfo.DicGet("SociatySienceWidget").gameObject;

        m_effectItemList = new List<GameObject>();

        m_appointDonateBtn = mTransform.Find("Content/appointDonate/appointBtn").GetComponent<FUIButton>();
        m_appointItemRoot = mTransform.Find("Content/appointDonate/itemRoot").gameObject;
        m_appointDonateView = ViewInfo.DicGet("AppointDonateInfo").gameObject;

        mHelp = ViewInfo.DicGet("SociatySienceHelp").gameObject;
    }

    protected override void Start()
    {
        base.Start();

        // Chiefs see the manager panel and members see the member panel. The hidden panel's count
        // label is never written.
        if (SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo))
        {
            mTransform.Find("Content/donate/member").gameObject.SetActive(false);
            m_myDonateCount = mTransform.Find("Content/donate/manager/count").GetComponent<FUILabel>();
        }
        else
        {
            mTransform.Find("Content/donate/manager").gameObject.SetActive(false);
            m_myDonateCount = mTransform.Find("Content/donate/member/count").GetComponent<FUILabel>();
        }

        m_helpBtn.OnClickCallback = OnHelpBtnClick;
        m_closeBtn.OnClickCallback = OnCloseBtnClick;
        GlobalEvent.add(eEventName.SociatySystemRefreshAddSkill, RefreshAppointDonate);
        InitUserTitle();
        // Notifies the guide system that this view has finished loading.
        GuidedoSomething();
    }
    private void GuidedoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.SociatyTeachView);
    }
    protected override void OnShow()
    {
        base.OnShow();
        CallBack callback = () =>
        {
            InitData();            
        };
        // Data is filled only after the army skill request calls back, so the lists reflect
        // freshly fetched guild data each time the view is shown.
        GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, callback);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        m_myDonateCount.text = SociatySystemModel.s_instance.m_AllContribution.ToString();
        InitTechContent();
        // Must follow InitTechContent: InitAppointDonate ends with RefreshItem(m_selectObj.name),
        // which needs a selected category.
        InitAppointDonate();
    }

    public override void Dispose()
    {
        GlobalEvent.remove(eEventName.SociatySystemRefreshAddSkill, RefreshAppointDonate);
        base.Dispose();
    }


    /// <summary>
    /// 规则按钮点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnHelpBtnClick(GameObject _go)
    {
        // Opens the help widget under Content so it is drawn inside this view.
        RootView.GetWidgets<SociatySienceHelp>(mHelp.transform, m_content.transform, null);
    }

    /// <summary>
    /// 关闭按钮点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnCloseBtnClick(GameObject _go)
    {
        this.OnClose();
    }

    /// <summary>
    /// 实例化宗门信息
    /// </summary>
    private void InitUserTitle()
    {
        GameObject go = NGUITools.AddChild(m_userTittleRoot, m_userTittle);
        CommonUserTittle userTittle = go.AddComponent<CommonUserTittle>();
        // Shows three resource types in the title bar: money, rmb and guild coin.
        userTittle.OnSetLabelType(Def.GoodsResType.money, Def.GoodsResType.rmb,Def.GoodsResType.coinSociaty);
    }

    /// <summary>
    /// 初始化科技内容
    /// </summary>
    private void InitTechContent()
    {
        Dictionary<string, ConfigData> dic = GameConfig.getConfig("TechContentConfig");
        int ii = 0;
        // Children already in the grid are reused by index. Running this again, as on reconnect,
        // rewrites the existing items instead of adding duplicates; extra configs get new clones.
        int childCount = m_techContentGrid.transform.childCount;
        foreach (var item in dic)
        {
            ConfigData kvData = item.Value;
            TechContentConfig techContentConfig = kvData as TechContentConfig;

            GameObject go = null;
            if (ii < childCount)
            {
                go = m_techContentGrid.transform.GetChild(ii).gameObject;
            }
            else
            {
                go = NGUITools.AddChild(m_techContentGrid.gameObject, m_techItem);
            }
            
            go.SetActive(true);
            // The config id becomes the object name, which OnContentItemClick copies into
            // m_selectID and SetBtnState passes to RefreshItem.
            go.name = techContentConfig.id;
            go.transform.Find("icon").GetComponent<FUITexture>().load(techContentConfig.icon);
            go.transform.Find("name").GetComponent<FUILabel>().text = techContentConfig.name;
            Transform selectTransform = go.transform.Find("select");
            // All highlights are cleared first; the default selection below turns the first one
            // back on through SetBtnState.
            selectTransform.gameObject.SetActive(false);
            go.GetComponent<FUIButton>().OnClickCallback = OnContentItemClick;
            if (ii == 0)
            {
                // m_selectID is set before SetBtnState so it already matches the first category
                // when RefreshItem runs.
                m_selectID = techContentConfig.id;
                SetBtnState(go);
            }
            ii++;
        }
        m_techContentGrid.Reposition();
    }

    /// <summary>
    /// 科技内容点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnContentItemClick(GameObject _go)
    {
        // Records the clicked id for RefreshData, which refreshes by id rather than by object.
        m_selectID = _go.name;
        SetBtnState(_go);
    }

    /// <summary>
    /// 设置科技内容项状态（点击事件）
    /// </summary>
    private void SetBtnState(GameObject _go)
    {
        // Re-selecting the current item returns early. OnReconnectRefresh sets m_selectObj to null
        // so the first item passes this check again.
        if (m_selectObj != null && m_selectObj.Equals(_go)) return;
        _go.transform.Find("select").gameObject.SetActive(true);
        if (m_selectObj != null)
        {
            m_selectObj.transform.Find("select").gameObject.SetActive(false);
        }
        m_selectObj = _go;
        RefreshItem(_go.name);
    }

    /// <summary>
    /// 刷新科技项
    /// </summary>
    /// <param name="id"></param>
    private void RefreshItem(string id)
    {
        TechContentConfig config = Config.GameConfig.get<TechContentConfig>(id);
        if (config == null)
        {
            Log.error("TechContentConfig " + id + " 为空");
            return;
        }

        int itemCount = m_effectItemList.Count;
        // Sorts a copy so the config's own effects array keeps its order; SociatyTechCompare
        // decides the display order.
        string[] canshu = new string[config.effects.Length];
        config.effects.CopyTo(canshu, 0);
        Array.Sort(canshu, new SociatyTechCompare());
        for (int i = 0; i < canshu.Length; i++)
        {
            string el = canshu[i];
            // Pooled slot: it gets the new effect's data, or is hidden when the model has no entry
            // for that effect id.
            if (i < itemCount)
            {
                GameObject item = m_effectItemList[i];
                item.SetActive(true);
                TechEffectItem effectItem = item.GetComponent<TechEffectItem>();
                if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(el))
                {
                    effectItem.SetData(SociatySystemModel.s_instance.m_sociatyEffecDataDic[el], m_techEffectScroll,this, TechEffectShowType.donate);
                }
                else
                {
                    item.SetActive(false);
                }
            }
            else
            {
                // The pool is too small, so a new TechEffectItem is created under the effect grid
                // through RootView and appended, keeping pool index equal to effect index.
                TechEffectItem item = RootView.GetWidgets<TechEffectItem>(m_techEffectItem.transform, m_techEffectGrid.transform, null);
                GameObject effectitem = item.gameObject;
                effectitem.SetActive(true);
                if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(el))
                {
                    item.SetData(SociatySystemModel.s_instance.m_sociatyEffecDataDic[el], m_techEffectScroll, this, TechEffectShowType.donate);
                }
                m_effectItemList.Add(effectitem);
            }
        }
        // Pool entries from the old size down to the new effect count are hidden. For example,
        // with 6 pooled items and 4 effects, items 4 and 5 are hidden.
        int elcount = config.effects.Length;
        for (int i = elcount; i < itemCount; i++)
        {
            m_effectItemList[i].SetActive(false);
        }

        // Marks the grid for repositioning on NGUI's next update instead of laying it out
        // immediately.
        m_techEffectGrid.repositionNow = true;

        // Each call scrolls the effect list back to its top.
        ResetEffectScrollView();
    }

    /// <summary>
    /// 实例化指派捐献
    /// </summary>
    private void InitAppointDonate()
    {
        bool isChief = SociatySystemModel.OnAmIChief(SociatySystemModel.s_instance.MyMemberInfo);
        if (isChief)
        {
            m_appointDonateBtn.gameObject.SetActive(true);
            m_appointDonateBtn.OnClickCallback = OnAppointDonateClick;
            // Chiefs get the appoint button; other members see the label in its place.
            mTransform.Find("Content/appointDonate/Label").gameObject.SetActive(false);
        }
        else
        {
            m_appointDonateBtn.gameObject.SetActive(false);
            mTransform.Find("Content/appointDonate/Label").gameObject.SetActive(true);
        }
        // A skill id of 0 means no tech is appointed, so the slot stays empty. Otherwise one
        // effect item is created under m_appointItemRoot for that id.
        if (SociatySystemModel.s_instance.m_sociatySkill != 0)
        {
            TechEffectItem item = RootView.GetWidgets<TechEffectItem>(m_techEffectItem.transform, m_appointItemRoot.transform, null);
            string itemid = SociatySystemModel.s_instance.m_sociatySkill.ToString();
            GameObject effectitem = item.gameObject;
            effectitem.SetActive(true);
            if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(itemid))
            {
                item.SetData(SociatySystemModel.s_instance.m_sociatyEffecDataDic[itemid], m_techEffectScroll, this, TechEffectShowType.donate);
            }
        }
        // Also refreshes the effect list so the item matching the appointed tech shows its
        // highlight.
        RefreshItem(m_selectObj.name);
    }

    /// <summary>
    /// 指派捐献按钮点击事件
    /// </summary>
    /// <param name="_go"></param>
    private void OnAppointDonateClick(GameObject _go)
    {
        // Opens the appoint popup under Content; that popup closes itself after a successful
        // appoint.
        RootView.GetWidgets<AppointDonateView>(m_appointDonateView.transform, m_content.transform, null);
    }

    /// <summary>
    /// 刷新指派捐献(宗门技能使用)
    /// </summary>
    /// <param name="args"></param>
    public void RefreshAppointDonate(params object[] args)
    {
        // Clears the old slot first, because InitAppointDonate always adds a new item when a skill
        // is set, and stale items would otherwise pile up.
        Utils.clearChild(m_appointItemRoot.transform);
        InitAppointDonate();
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void RefreshData()
    {
        m_myDonateCount.text = SociatySystemModel.s_instance.m_AllContribution.ToString();
        // RefreshAppointDonate already refreshes the list for m_selectObj's name, and the next
        // line refreshes again by m_selectID, which normally holds the same id.
        RefreshAppointDonate();
        RefreshItem(m_selectID);
    }

    /// <summary>
    /// 重置科技列表位置
    /// </summary>
    private void ResetEffectScrollView()
    {
        m_techEffectScroll.DisableSpring();
        // Stops any running spring animation, then zeroes the local y and the clip offset, which
        // together undo NGUI panel scrolling and show the list from its top.
        var localPos = m_techEffectScroll.transform.localPosition;
        m_techEffectScroll.transform.localPosition = new Vector3(localPos.x, 0f, 0f);
        m_techEffectScroll.panel.clipOffset = Vector2.zero;
    }

    private void OnReconnectRefresh()
    {
        // Closes each widget held in WidgetsList before the view is rebuilt.
        int count = WidgetsList.Count;
        for (int i = 0; i < count; i++)
        {
            WidgetsList[i].Close();
        }
        // Cleared so SetBtnState in InitTechContent does not return early and the effect list is
        // fully rebuilt.
        m_selectObj = null;
        // Closes a donate widget that TechEffectItem left open under Content, found by the name
        // that TechEffectItem gives it.
        Transform tra = mTransform.Find("Content/SociatySienceWidget");
        if (tra != null)
            tra.GetComponent<SociatySienceWidget>().Close();
        m_myDonateCount.text = SociatySystemModel.s_instance.m_AllContribution.ToString();
        InitTechContent();
        RefreshAppointDonate();
    }

    private void onReconnect(params object[] args)
    {
        CallBack callback = () =>
        {
            OnReconnectRefresh();
        };
        // Re-fetches state in sequence, each request starting in the previous one's callback: bag,
        // user resources, role info, guild info, then army skill. Only after the last one does the
        // view refresh.
        GameNetBase.getNet<BagNet>().BagNetInit(() =>
        {
            GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() =>
            {
                GameNetBase.getNet<SociatySystemNet>().OnGetRoleInfo(UserInfoModel.inst.Uid, (ErlArray erlarr) =>
                {
                    GameNetBase.getNet<SociatySystemNet>().OnGetSociatyInfo(() =>
                    {
                        GameNetBase.getNet<SociatySystemNet>().OnGetArmySkill(SociatySystemModel.s_instance.m_sociatyID, callback);
                    });
                });
            });
        });
    }
}
