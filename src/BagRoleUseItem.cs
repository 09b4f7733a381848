/*
 * Lets the player feed experience items into one hero, one item per click on the backing panel.
 * Each use removes one item from the bag, adds its configured experience to the role, queues the
 * use with HeroRoleModel, and redraws the bar and level circle, flashing an effect on level-up.
 * Holding the panel still for 0.2 seconds makes Update call the click handler every frame until
 * release, a drag or a disconnect clears the hold flag. The first click of a hold subscribes to
 * disconnect and timeout events, and the next mouse-up in Update unsubscribes them. Init must run
 * before InitRoleData, and InitRoleData before any click.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class BagRoleUseItem : BaseViewWidgets
{
    private GameObject mTitle;
    private GameObject m_Lv;
    private UILabel m_RoleName;
    private UILabel m_RoleStage;
    private UILabel m_ExpMax;
    private FUIProgress m_ExpProg;
    private GameObject m_LvUpEffect;

    private GameObject[] m_Star = new GameObject[5];
    private const int m_StarMax = 5;

    //当前英雄
    RoleData roleData;
    //经验物品
    ItemData m_tool;
    //壮壮前的等级
    int roleLv;
    //相同操作的时间限制
    float m_CurrentTime;
    private bool m_IsPressIcon = false;
    /// <summary>
    /// Pointer position captured on press; the z of -100 never equals Input.mousePosition, whose z
    /// is 0, so the repeat check in Update fails while nothing is pressed.
    /// </summary>
    private Vector3 mCacheVec = new Vector3(0f,0f,-100f);
	/// <summary>
	/// True while the disconnect and timeout listeners added by OnClickIcon are registered, so a
	/// hold registers them once; Update clears it on mouse-up.
	/// </summary>
	private bool mSetNet = false;
    //starPrafab
    private GameObject mstarBack;
    private GameObject mstarPrefab;
    private UIGrid mstarGrid;

    /// <summary>
    /// 底板 用以区分点击事件
    /// </summary>
    private GameObject mBg;

    /// <summary>
    /// 底板上的拖拽事件
    /// </summary>
    private UIDragScrollView dragScroll;

    /// <summary>
    /// 圆形进度条
    /// </summary>
    private CircleBar mCircleBar;
    /// <summary>
    /// 道具显示
    /// </summary>
    private HeroItemCommon mHeroItemCommon;
    //Prefab
    private Transform mItemPrefab;
    private Transform mCircleBarPrefab;

    /// <summary>
    /// Kept so Reconnect can fetch fresh RoleData and ItemData from BagModel after the bag is
    /// reloaded.
    /// </summary>
    private string mRoleSid;
    private string mItemSid; 

    protected override void Awake()
    {
        base.Awake();
        mTitle = transform.Find("Title").gameObject;
        mBg = transform.Find("Bg").gameObject;
        dragScroll = mBg.GetComponent<UIDragScrollView>();
        m_Lv = transform.Find("Lv").gameObject;
        m_RoleName = Utils.FindObj<UILabel>(transform, "Name");
        m_RoleStage = Utils.FindObj<UILabel>(transform, "Name/Stage");
        m_ExpMax = Utils.FindObj<UILabel>(transform, "Des");
        m_ExpProg = Utils.FindObj<FUIProgress>(transform, "Progress");
        m_LvUpEffect = Utils.FindObj<Transform>(transform, "LvUp/Effect").gameObject;
        mstarBack = transform.Find("starBack").gameObject;
        mstarPrefab = mstarBack.transform.Find("starPrefab").gameObject;
        mstarGrid = Utils.FindObj<UIGrid>(mstarBack.transform,"starGrid");

    }

    public override void Init()
    {
        base.Init();
        // InitRoleData instantiates its child widgets from these two prefabs, so Init has to have
        // run first.
        mCircleBarPrefab = this.ViewInfo.TransfDic["CircleBar"];
        mItemPrefab = this.ViewInfo.TransfDic["HeroItemCommon"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        UIEventListener.Get(mBg).onClick = OnClickIcon;
        UIEventListener.Get(mBg).onPress = OnPressIcon;
    }

    private void OnPressIcon(GameObject arg0, bool press)
    {
        if (press == true)
        {
            // The press records the pointer and starts the 0.2 second timer; when WaitTime
            // finishes it sets m_IsPressIcon, and Update begins repeating uses.
            mCacheVec = Input.mousePosition;
            StartCoroutine(WaitTime(0.2f));
        }
        else {
            // Stopping the coroutines cancels a pending WaitTime, so a tap shorter than 0.2
            // seconds never turns on repeating after release.
            StopAllCoroutines();
            m_IsPressIcon = false;
            mCacheVec = new Vector3(0f,0f,-100f);
        }
    }

    #region 点击事件
    /// <summary>
    /// 点击图标
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickIcon(GameObject arg0)
    {
        if (mSetNet == false)
        {
            AddEventListenerTarget(GlobalEvent.inst, eYKNetEvent.Disconnect, Disconnect);
            GlobalNet.addEvent("r_timeOut", DisconnectE);
            mSetNet = true;
        }

        // Out of items: show a tip, stop repeating and call SendGradeUp, the same exit that the
        // level cap below takes.
        if (!canUseExpItem)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("toolNotEnought"),Vector3.zero);
            m_IsPressIcon = false;
            HeroRoleModel.inst.SendGradeUp();
            return;
        }

        // roleLv is taken before the experience is added, so the comparison after SetRoleLv can
        // see a level rise caused by this single item.
        roleLv = roleData.Lv;
        if (roleData.Lv >= roleData.MaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("cantOverUserLv"), Vector3.zero);
            m_IsPressIcon = false;
            HeroRoleModel.inst.SendGradeUp();
            return;
        }

        // The item's experience is the first entry of its config propValue, parsed as an int; for
        // example, "100" there adds 100 Exp per click.
        int exp_value = Utils.StrToInt(GameConfig.get<ItemConfig>(m_tool.sid + "").propValue[0][0]);
        HeroRoleModel.inst.AddPropToList(roleData.Sid, m_tool.sid, 1);
        BagModel.inst.RemoveItem(m_tool.sid,1);
        roleData.Exp += exp_value;
        SetExpProg();
        SetRoleLv();
        // A level gained since roleLv was taken plays the level-up effect and refreshes all of the
        // role's properties.
        if (roleLv < roleData.Lv)
        {
            //打开升级预览
            OpenUpgradeTips();
            roleData.OnUpdateProp(Def.ePropType.All);
        }
        m_CurrentTime = Time.time;
    }
    #endregion

    #region 接口 - 初始化数据
    public void InitRoleData(RoleData role, ItemData tool)
    {
        roleData = role;
        mRoleSid = role.Sid;
        mItemSid = tool.sid;
        m_tool = tool;
        roleLv = roleData.Lv;

        // The child widgets are created only on the first call and reused later, for example when
        // Reconnect calls this again.
        if (!mHeroItemCommon) mHeroItemCommon = GetWidgets<HeroItemCommon>(mItemPrefab,mTitle.transform);
        if (!mCircleBar) mCircleBar = GetWidgets<CircleBar>(mCircleBarPrefab, m_Lv.transform);

        // The icon's collider and button are disabled, so the icon itself does not react to
        // clicks.
        if(mHeroItemCommon.UI_Icon.GetComponent<BoxCollider>() != null) mHeroItemCommon.UI_Icon.GetComponent<BoxCollider>().enabled = false;
        if(mHeroItemCommon.UI_Icon.GetComponent<FUIButton>() != null) mHeroItemCommon.UI_Icon.GetComponent<FUIButton>().enabled = false;
        mHeroItemCommon.OnRefresh(role.baseData,role.Stage,true);
        mHeroItemCommon.OnSetLevel(-1);
        m_RoleName.text = role.baseData.name;
        //星星进阶(大于已有的星级 文字加上额外的数值 n0代表 0+")
        if (role.GetCurrentStageAddValue() > 0)
        {
         // Adds the stage bonus to the name, so a name "N" with an add value of 2 reads "N+2".
         m_RoleName.text = string.Format("{0}+{1}",m_RoleName.text, role.GetCurrentStageAddValue());
        }
        m_RoleStage.text = "";
        GameUtils.GetRoleColorByQuality(role.Stage,m_RoleName);


        // At the role's cap the bar is drawn full with the "maxExp" label; below it, the label is
        // hidden and the bar shows progress within the current level.
        if (roleData.Lv >= roleData.MaxLv)
        {
            m_ExpProg.SetMaxValue(1);
            m_ExpProg.SetValue(1);
            SetExpMaxLab();
        }
        else
        {
            m_ExpMax.gameObject.SetActive(false);
           SetExpProg();
        }
        SetRoleLv();
        SetStar(role.Star);
    }
    #endregion

    #region 等级-星级 显示
    void SetRoleLv()
    {
      mCircleBar.SetData(true,roleData.Lv);
    }
    void SetStar(int p)
    {
        // Old stars are cleared and p copies of the hidden template are made; p of 0 leaves the
        // grid empty, and repositionNow has the grid lay out the new children.
        Utils.clearChild(mstarGrid.transform);
        for (int i = 0;i < p;i++)
        {
            GameObject go = GameObject.Instantiate(mstarPrefab);
            go.transform.parent = mstarGrid.transform;
            go.SetActive(true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = mstarPrefab.transform.localScale;
        }
        mstarGrid.repositionNow = true;
    }
    #endregion

    #region 经验条-经验增加
    void SetExpProg()
    {
        // At level 1 or below the bar runs from 0 to GetLvNeedExp(Lv) and shows raw Exp.
        if (roleData.Lv - 1 <= 0)
        {
            m_ExpProg.SetMaxValue(roleData.GetLvNeedExp(roleData.Lv));
            m_ExpProg.SetValue(roleData.Exp);
        }
        else if (roleData.Lv == roleData.MaxLv)
        {
            m_ExpProg.SetMaxValue(1);
            m_ExpProg.SetValue(1);
            SetExpMaxLab();
        }
        else
        {
            // Otherwise the bar covers the gap between the two level thresholds; for example,
            // thresholds of 300 for Lv-1 and 500 for Lv with Exp 380 give a maximum of 200 and a
            // value of 80.
            m_ExpProg.SetMaxValue(roleData.GetLvNeedExp(roleData.Lv) - roleData.GetLvNeedExp(roleData.Lv - 1));
            m_ExpProg.SetValue(roleData.Exp - roleData.GetLvNeedExp(roleData.Lv - 1));
        }

        // The global RoleMaxLv cap overrides whichever branch ran above.
        if (HeroRoleModel.inst.RoleMaxLv <= roleData.Lv)
        {
            m_ExpProg.SetMaxValue(1);
            m_ExpProg.SetValue(1);
            SetExpMaxLab();
        }
    }

    void SetExpMaxLab()
    {
        m_ExpProg.UI_Text.gameObject.SetActive(false);
        m_ExpMax.gameObject.SetActive(true);
        m_ExpMax.text = Lang.get("maxExp");
    }
    #endregion

    protected override void Update()
    {
        base.Update();
        // Any left-button release, anywhere on screen, removes the listeners added by OnClickIcon.
        if (Input.GetMouseButtonUp(0)) {
            if (mSetNet == true)
            {
                GlobalEvent.inst.RemoveEvent(eYKNetEvent.Disconnect, Disconnect);
                GlobalNet.removeEvent("r_timeOut", DisconnectE);
                mSetNet=false;
            }
        }
        // Repeating fires once per frame while the pointer sits where it was pressed; moving it
        // pauses the repeat because the positions no longer match.
        if (m_IsPressIcon && mCacheVec==Input.mousePosition )
        {
            OnClickIcon(null);

        }

    }

    #region 升级预览
    void OpenUpgradeTips()
    {
        m_LvUpEffect.gameObject.SetActive(true);
        // The effect is hidden 1.5 seconds later; Unity's overloaded null check skips this if the
        // widget or effect has been destroyed by then.
        SetTimeout.add(1.5f, delegate()
        {
            if (null != this && m_LvUpEffect)
            {
                m_LvUpEffect.gameObject.SetActive(false);
            }
        });
    }
    #endregion

    #region 拖拽事件
    private void OnDrag(Vector2 pos)
    {
        // The condition holds whenever x differs from y, so nearly any drag delta cancels
        // repeating.
        if (pos.y > pos.x || pos.y < pos.x)
        {
            m_IsPressIcon = false;
        }
    }
    #endregion

    #region Getter/Setter
    public bool canUseExpItem
    {
        get
        {
            // A null item or a count of 0 makes this false.
            bool r = (m_tool != null && m_tool.count > 0);
            return r;
        }
    }
    #endregion


    IEnumerator WaitTime(float t)
    {
        yield return new WaitForSeconds(t);
        m_IsPressIcon = true;
    }

    private void DisconnectE(ErlKVMessage msg, Connect _connect)
    {
        Disconnect(null);
    }

    /// <summary>
    /// Clears the hold the same way releasing the press does.
    /// </summary>
    private void Disconnect(params object[] msg)
    {
        m_IsPressIcon = false;
        mCacheVec = new Vector3(0f,0f,-100f);
    }

    //玩家到游戏界面操作
    private void Reconnect(params object[] msg)
	{
		// Clears the hold, reloads the bag, then rebinds the view to the role and item saved by
		// sid; it then unsubscribes itself so it runs only once per subscription.
		Disconnect (null);
        GameNetBase.getNet<BagNet>().BagNetInit(()=> {
            RoleData role = BagModel.inst.GetRoleDataBySid(mRoleSid);
            ItemData tool = BagModel.inst.GetItemBySid(mItemSid);
            InitRoleData(role,tool);
        });
		GlobalEvent.inst.RemoveEvent (eYKNetEvent.Reconnect, Reconnect);
    }

    public void OnDisable()
    {
        // Reconnect is removed only when the event has listeners, both here and in OnDestroy.
        if (GlobalEvent.inst.HasEvent(eYKNetEvent.Reconnect)) GlobalEvent.inst.RemoveEvent(eYKNetEvent.Reconnect, Reconnect);
    }

    public void OnDestroy()
    {
        if (GlobalEvent.inst.HasEvent(eYKNetEvent.Reconnect)) GlobalEvent.inst.RemoveEvent(eYKNetEvent.Reconnect, Reconnect);
    }
}
