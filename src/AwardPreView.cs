/*
 * Builds the reward preview for the player's current target award, a popup that shows one task's
 * condition and reward with a claim or go button, and a dialog for buying level resets.
 * AwardPreView rebuilds itself whenever TargetAwardRefresh is dispatched, reading
 * TaskSystemModel's m_AwardPreViewInfo and the award type from TargetAwardViewModel, and its
 * buttons dispatch TargetAwardViewShow. HeroItem is attached at runtime to a cloned hero template
 * to show a role's icon, stage and stars. PreAwardConditionView is bound through SetDate, and
 * after a claim it refreshes the AwardPreView it was given, then rebinds to the new preview info
 * or closes. BuyNumView checks remaining resets and premium currency locally before sending the
 * reset request, and only spends the currency after the server answers "ok".
 */
using UnityEngine;
using System;
using System.Linq;
using BattleSystem;
using Lorbebex;

/// <summary>
/// 奖励预览
/// </summary>
public class AwardPreView : BaseViewWidgets
{
    /// <summary>
    /// 0==首次通关
    /// 1==战斗胜利
    /// </summary>
    public int m_model = 0;

    FUILabel m_title;
    GameObject m_hero;
    FUILabel m_heroName;
    UIGrid m_starUIGrid;
    GameObject m_starPrefab;
    GameObject m_effect;
    GameObject m_item;
    UIGrid m_itemUIGrid;
    FUIButton m_btn;
    GameObject m_content;
    Transform m_heroItem;
    Transform m_awardPropItem;
    /// <summary>
    /// Holds the hero clone made in the role branch of OnRefreshData, so the next refresh can
    /// destroy it before building a new one.
    /// </summary>
    GameObject m_heroIcon;
    FUILabel m_itemName;
    GameObject m_preAwardConditionView; //预览对应的飘窗
    GameObject m_completeEffect;

    GameObject m_desContent;//描述部分

    GameObject m_mainUIModel;
    Transform m_Transform;


    GameObject m_preParent; //预览的父节点

    GameObject mFunContent;
    FUILabel mFunName;
    UISprite mFunIcon;
    FUITexture mFunTexture;
    FUIButton mFunBtn;


    /// <summary>
    /// Looks up the fixed children and the shared templates; the completion effect, description and
    /// main model start hidden until a refresh decides what to show.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_content = m_Transform.Find("Content").gameObject;
        m_completeEffect = m_Transform.Find("Content/completeEffect").gameObject;
        m_completeEffect.SetActive(false);
        m_desContent = m_Transform.Find("Content/desContent").gameObject;
        m_desContent.SetActive(false);
        m_mainUIModel = m_Transform.Find("Content/mainUIModel").gameObject;
        m_mainUIModel.SetActive(false);
        m_mainUIModel.SetActive(false);
        // Takes the grandparent of this widget, so the widget must sit at least two levels deep in
        // the hierarchy.
        m_preParent = transform.parent.parent.gameObject;
        m_heroItem = ViewInfo.TransfDic["heroItem"];
        m_awardPropItem = ViewInfo.TransfDic["awardPropItem"];
        m_preAwardConditionView = ViewInfo.TransfDic["PreAwardConditionView"].gameObject;

        mFunContent = m_Transform.Find("Content/FunContent").gameObject;
        mFunIcon = mFunContent.transform.FindObj<UISprite>("Icon");
        mFunTexture = mFunContent.transform.FindObj<FUITexture>("Texture");
        mFunName = mFunContent.transform.FindObj<FUILabel>("Name");
        // The button is taken from the same "Icon" child as mFunIcon, which is why OnRefreshData
        // sets its normalSprite to the same icon name it gives the sprite.
        mFunBtn = mFunContent.transform.FindObj<FUIButton>("Icon");

        m_itemName = transform.FindObj<FUILabel>("Content/mainUIModel/Name");
    }

    /// <summary>
    /// Registers for refresh events here and removes the listener in OnDestroy, so a destroyed
    /// widget is no longer called.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        GlobalEvent.add(eEventName.TargetAwardRefresh, OnRefreshData);
        // The feature icon and the feature texture both open the same target-award view, since
        // only one of them is visible at a time (see SetIcon).
        mFunBtn.OnClickCallback = (go) => {
            GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
        };
        mFunTexture.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TargetAwardRefresh, OnRefreshData);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void OnInit()
    {
        // Must run before OnRefreshData, since the item and role branches there use the button,
        // hero, star grid and item grid found here. The scroll panel gets a higher depth than the
        // root panel so the reward list draws above it.
        m_Transform.GetComponent<UIPanel>().depth = 120;
        m_Transform.Find("Content/mainUIModel/item/Scroll").GetComponent<UIPanel>().depth = 140;
        m_btn =  m_Transform.Find("Content/mainUIModel/btn").GetComponent<FUIButton>();
        m_hero = m_Transform.Find("Content/mainUIModel/hero").gameObject;
        m_hero.SetActive(false);

        m_starUIGrid = m_Transform.Find("Content/mainUIModel/hero/starBack/starGrid").GetComponent<UIGrid>();
        m_starPrefab = m_Transform.Find("Content/mainUIModel/hero/starPrefab").gameObject;
        m_starPrefab.SetActive(false);
        m_effect = m_Transform.Find("Content/mainUIModel/hero/effect").gameObject;
        m_effect.SetActive(false);

        m_item = m_Transform.Find("Content/mainUIModel/item").gameObject;
        m_item.SetActive(false);
        m_itemUIGrid = m_Transform.Find("Content/mainUIModel/item/Scroll/Grid").GetComponent<UIGrid>();
    }

    /// <summary>
    /// Resets the whole preview and rebuilds it for the award type reported by
    /// TargetAwardViewModel; it takes no data from args. The item, role and VIP types read the task
    /// from TaskSystemModel, while the Fun type reads a feature-unlock config chosen by the user's
    /// level.
    /// </summary>
    public void OnRefreshData(params object[] args)
    {
        // The main model is turned off and then on again before the other parts are hidden.
        m_mainUIModel.SetActive(false);
        m_mainUIModel.SetActive(true);
        // Old reward widgets are removed first, so repeated refreshes do not stack items in the
        // grid.
        if (m_itemUIGrid)
            Utils.clearChild(m_itemUIGrid.transform);
        if (m_hero)
            m_hero.SetActive(false);
        if (m_item)
            m_item.SetActive(false);
        if (m_content)
            m_content.SetActive(false);

        if (null != m_heroIcon)
        {
            UnityEngine.Object.Destroy(m_heroIcon);
            m_heroIcon = null;
        }

        bool complete = false;            //任务是否完成标志位
        TaskSystemConfig _config = null;
        TaskInfoFromServer _taskInfoFromServer = TaskSystemModel.s_instance.m_AwardPreViewInfo;

        TargetAwardType targetAwardType = TargetAwardViewModel.inst.CheckTargetAwardType();

        switch (targetAwardType)
        {
            case TargetAwardType.None:
                m_content.SetActive(false);
                break;
            case TargetAwardType.TargetRole:
            case TargetAwardType.TargetItem:
            case TargetAwardType.VIP:
                mFunContent.SetActive(false);
                if (_taskInfoFromServer != null)
                {
                    // Both model calls run on the server info before its config and Done flag are
                    // read.
                    TaskSystemModel.s_instance.OnConditionUpdate(_taskInfoFromServer);
                    TaskSystemModel.s_instance.OnIsTaskDone(_taskInfoFromServer);
                    _config = _taskInfoFromServer.m_config;
                    complete = _taskInfoFromServer.Done;
                }
                else
                {
                    // With no task info the content stays hidden and nothing else in this case is
                    // built.
                    m_content.SetActive(false);
                    break;
                }

                m_completeEffect.SetActive(complete);
                m_content.SetActive(true);
               
                if (null != m_title)
                {
                    m_title.setText(_config.TaskName);
                }

                // Only the type of the first reward entry picks the layout; each entry is laid out
                // as [type, config id, count].
                if (_config != null)
                {
                    //道具类型
                    if (_config.TaskReward[0][0].Equals(Def.GoodsResType.item.GetHashCode().ToString()))
                    {
                        m_item.SetActive(true);

                        // Each reward entry adds one CommonItem to the grid. The name label is
                        // overwritten on every pass, so it ends with the last entry: for rewards
                        // [normal item, saint stone] it ends empty, and for [saint stone, normal
                        // item] it shows the normal item's name.
                        for (int i = 0, max = _config.TaskReward.Length; i < max; i++)
                        {
                            ItemConfig item = Config.get<ItemConfig>(_config.TaskReward[i][1]);

                            //圣魂石类型道具
                            if (ItemChildType.saintStone == item.childType)
                            {
                                // Saint stone rewards clear the name label and are drawn with the
                                // SoulCircle item style instead of the plain item style.
                                m_itemName.text = "";

                                CommonItem soulCircleItem = GetWidgets<CommonItem>(m_awardPropItem, m_itemUIGrid.transform);
                                soulCircleItem.InitCommonItem(CommonItemType.SoulCircle,
                                                      new CommonItemInfo(item, _config.TaskReward[i][2].StrToInt(),
                                                                         "")
                                                          {
                                                              C_Size = 0.8f,
                                                              C_IsClick = false,
                                                          });
                            }
                            else
                            {
                                m_itemName.text = item.name;

                                CommonItem cItem = GetWidgets<CommonItem>(m_awardPropItem, m_itemUIGrid.transform);
                                cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(item, 
                                _config.TaskReward[i][2].StrToInt(), 
                                "")
                                {C_Size = 0.8f,
                                 C_IsClick = false,
                                });
                            }
                        }

                        // Asks the NGUI grid to lay out the newly added children again.
                        m_itemUIGrid.repositionNow = true;

                        // The button sends the same event whether or not the task is done; a
                        // finished task also shows the circle of the completion effect.
                        if (complete)
                        {
                            //预览页面的奖励领取按钮
                            m_btn.OnClickCallback = (go1) =>
                            {
                                GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
                            };
                            m_completeEffect.transform.Find("circle").gameObject.SetActive(true);
                        }
                        else
                        {
                            m_btn.OnClickCallback = (_notOver) =>
                            {
                                GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
                            };
                        }
                    }
                    //角色类型对应的UI
                    else if (_config.TaskReward[0][0].Equals(Def.GoodsResType.role.GetHashCode().ToString()))
                    {
                        //默认武将UI
                        m_hero.SetActive(true);

                        // The hero template is cloned under the hero icon node and scaled to 0.8
                        // of its size; the clone is kept in m_heroIcon for the next refresh to
                        // remove.
                        GameObject heroItem = NGUITools.AddChild(m_hero.transform.Find("heroIcon").gameObject, m_heroItem.gameObject);
                        heroItem.SetActive(true);
                        m_heroIcon = heroItem;
                        heroItem.transform.localScale *= 0.8f;
                        
                        HeroItem heroItemComment = heroItem.AddComponent<HeroItem>();
                        // The clone's button is switched off in first-clear mode (m_model 0) or
                        // when the task is already complete; both sides of the bool operator are
                        // always evaluated.
                        if (m_model == 0 | complete)
                            heroItemComment.OnEnableButton(false);

                        // Stars from an earlier refresh are removed before new ones are added.
                        Utils.clearChild(m_starUIGrid.transform);

                        RoleConfig roleConfig = Config.get<RoleConfig>(_config.TaskReward[0][1]);
                        if (roleConfig != null)
                        {
                            m_itemName.text = roleConfig.name;

                            heroItemComment.OnRefreshData(roleConfig);
                            // Adds one star per originalStar of the role at 0.55 scale, for
                            // example three stars for an originalStar of 3 and none for 0.
                            for (int i = 0, max = roleConfig.originalStar; i < max; i++)
                            {
                                GameObject star = NGUITools.AddChild(m_starUIGrid.gameObject, m_starPrefab);
                                star.SetActive(true);
                                star.transform.localScale = Vector3.one * 0.55f;
                            }
                            m_starUIGrid.repositionNow = true;

                            // When done, the hero effect and the circle are shown and the rect is
                            // hidden; when not done, the effect is hidden and the rect is shown.
                            if (complete)
                            {
                                m_effect.SetActive(true);
                                m_completeEffect.transform.Find("rect").gameObject.SetActive(false);
                                m_completeEffect.transform.Find("circle").gameObject.SetActive(true);

                                m_btn.OnClickCallback = (go1) => {
                                    GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
                                };
                            }
                            else
                            {
                                m_effect.SetActive(false);
                                m_completeEffect.transform.Find("rect").gameObject.SetActive(true);
                                m_btn.OnClickCallback = (_notOver) =>
                                {
                                    GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
                                };
                            }

                            if (null != m_heroName)
                            {
                                m_heroName.gameObject.SetActive(true);
                                m_heroName.setText(roleConfig.xzName + "-" + roleConfig.name);
                            }
                        }
                    }
                }
            break;
            // Feature-unlock awards hide the task model and show only the feature content, whose
            // icon, button sprite and name come from the config picked for the current user level.
            case TargetAwardType.Fun:
                m_content.SetActive(true);
                m_completeEffect.SetActive(false);
                m_mainUIModel.SetActive(false);
                mFunContent.SetActive(true);

                FunOpenConfig funOpen = TargetAwardViewModel.inst.GetTargetAwardByUserLv(UserInfoModel.inst.Lv).funOpenConfig;
                if (funOpen != null)
                {
                    SetIcon(funOpen.icons);
                    mFunBtn.normalSprite = funOpen.icons;
                    mFunName.text = funOpen.name;

                    m_content.SetActive(true);
                    m_btn.OnClickCallback = (go1) =>
                    {
                        GlobalEvent.dispatch(eEventName.TargetAwardViewShow);
                    };
                }
                break;
        }

    }

    private void SetIcon(string iconPath)
    {
        // Paths that start with "FunOpen/" are loaded as a texture and hide the sprite; any other
        // value is used as a sprite name and hides the texture.
        if(iconPath.StartsWith("FunOpen/"))
        {
            mFunIcon.gameObject.SetActive(false);
            mFunTexture.gameObject.SetActive(true);
            mFunTexture.load(iconPath);
        }
        else
        {
            mFunIcon.spriteName = iconPath;
            mFunIcon.gameObject.SetActive(true);
            mFunTexture.gameObject.SetActive(false);
        }

        // The sprite is resized even when the texture branch ran and the sprite is hidden.
        mFunIcon.MakePixelPerfect();
    }

    /// <summary>
    /// 显示和隐藏奖励预览
    /// </summary>  
    public void OnShowOrHideElement(bool _flag)
    {
        //显示和隐藏奖励预览
        m_content.SetActive(_flag);
        
        // After the flag is applied, a None award type hides the content again, so a true flag
        // cannot show an empty preview.
        TargetAwardType targetAwardType = TargetAwardViewModel.inst.CheckTargetAwardType();

        switch (targetAwardType)
        {
            case TargetAwardType.None:
                m_content.SetActive(false);
                break;
        }
    }
}




//HeroItem 类
 #region
public class HeroItem : MonoBehaviour
{
    /// <summary>
    /// The fields expect a fixed child layout: heroIcon with circle and decoration under it, plus
    /// starPrefab and starRange.
    /// </summary>
    FUITexture m_heroIcon;
    UISprite m_circle;
    UISprite m_decoration;
    FUIButton m_fuiButton;

    GameObject m_starRange;
    GameObject m_starPrefab;

    Transform m_Transform;
    private RoleConfig m_RoleConfig;

    #region Mono
    void Awake()
    {
        m_Transform = transform;
        m_fuiButton = m_Transform.GetComponent<FUIButton>();
        m_heroIcon = m_Transform.Find("heroIcon").GetComponent<FUITexture>();
        m_circle = m_Transform.Find("heroIcon/circle").GetComponent<UISprite>();
        m_decoration = m_Transform.Find("heroIcon/decoration").GetComponent<UISprite>();

        m_starPrefab = m_Transform.Find("starPrefab").gameObject;
        m_starPrefab.SetActive(false);
        m_starRange = m_Transform.Find("starRange").gameObject;
    }
    #endregion
    /// <summary>
    /// Replaces the click callback on the root button; only one callback is kept at a time.
    /// </summary>
    public void OnSetClickCallback(CallBack<GameObject> _callBack)
    {
        m_fuiButton.OnClickCallback = _callBack;
    }

    /// <summary>
    /// Hides every child of the star range, then shows the one whose name is the star count, for
    /// example _star 4 shows the child named "4".
    /// </summary>
    public void OnSetStar(int _star)
    {
        m_starRange.SetActive(true);

        for (int i = 0, max = m_starRange.transform.childCount; i < max; i++)
        {
            m_starRange.transform.GetChild(i).gameObject.SetActive(false);
        }

        m_starRange.transform.Find(_star.ToString()).gameObject.SetActive(true);
    }

    /// <summary>
    /// Both sprites are switched on and get their names from GameUtils for the given stage, then
    /// resized to their sprite size.
    /// </summary>
    public void OnSetStage(int _stage)
    {
        m_circle.gameObject.SetActive(true);
        m_circle.enabled = true;
        m_circle.spriteName = GameUtils.GetRoleStage2SpriteName(_stage);
        m_circle.MakePixelPerfect();

        m_decoration.gameObject.SetActive(true);
        m_decoration.enabled = true;
        m_decoration.spriteName = GameUtils.GetRoleStageSpriteName(_stage);
        m_decoration.MakePixelPerfect();

    }

    /// <summary>
    /// Stores the config even when it is null, then returns early; the icon resizes only after its
    /// asynchronous load finishes.
    /// </summary>
    public void OnRefreshData(RoleConfig _config)
    {
        m_RoleConfig = _config;
       
        if (_config == null) return;

        if (null != m_heroIcon)
            m_heroIcon.load(_config.icon, () =>
            {
                m_heroIcon.MakePixelPerfect();
            });
    }

    /// <summary>
    /// Toggles the BoxCollider on the button object, which is what NGUI uses to receive clicks.
    /// </summary>
    public void OnEnableButton(bool _flag)
    {
        m_fuiButton.transform.GetComponent<BoxCollider>().enabled = _flag;
    }

}
#endregion





//PreAwardConditionView 类
#region
public class PreAwardConditionView : BaseViewWidgets
{
    /// <summary>
    /// Shows one task in a popup: the condition text, the first reward, and a button that either
    /// claims the reward or sends the player to the place where the condition can be met.
    /// </summary>
    private Transform mTransform;
    FUITexture m_bg;
    FUITexture m_heroIcon;
    GameObject m_itemPrefab;
    FUIButton m_closeBtn;

    FUIButton m_goOrGetBtn;  //前往与领取按钮
    GameObject m_canGetTag;  //是否可领取标记
    UIGrid m_rewardGrid;     //奖励列表
    FUILabel m_rewardsLabel;  //奖励2个字的标签文本
    GameObject m_getItemView;
    GameObject m_fubenObj;
    FUILabel m_fubenDes2;
    GameObject m_notOver;

    GameObject m_lvObj;
    FUILabel m_needLv;

    /// <summary>
    /// Kept after SetDate so the click callbacks and InitReward can read the bound task later.
    /// </summary>
    TaskSystemConfig m_config;
    /// <summary>
    /// The preview that opened this popup, refreshed after a claim.
    /// </summary>
    AwardPreView m_awardPreView;

    GameObject m_HeroShow;
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_bg = mTransform.Find("Content/bg").GetComponent<FUITexture>();
        m_heroIcon = mTransform.Find("Content/heroIcon").GetComponent<FUITexture>();
        m_closeBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        m_goOrGetBtn = mTransform.Find("Content/goAndGetBtn").GetComponent<FUIButton>();
        m_canGetTag = mTransform.Find("Content/canGetTag").gameObject;
        m_rewardGrid = mTransform.Find("Content/rewards/grid").GetComponent<UIGrid>();
        m_rewardsLabel = mTransform.Find("Content/rewards/Label").GetComponent<FUILabel>();
        m_getItemView = ViewInfo.TransfDic["GetItemView"].gameObject;
        m_HeroShow = ViewInfo.TransfDic["HeroShow"].gameObject;

        m_itemPrefab = ViewInfo.TransfDic["CommonItem"].gameObject;
        m_fubenObj = mTransform.Find("Content/fuben").gameObject;
        m_fubenDes2 = mTransform.Find("Content/fuben/des2").GetComponent<FUILabel>();
        m_notOver = mTransform.Find("Content/fuben/notComplete").gameObject;
        m_lvObj = mTransform.Find("Content/lv").gameObject;
        m_needLv = mTransform.Find("Content/lv/des2").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.OnClickCallback = (go) =>
        {
            Close();
        };
    }

    /// <summary>
    /// 用于数据更新 关闭与显示
    /// </summary>
    /// <param name="_config"></param>
    /// <param name="isdwon"></param>
    public void SetDate(TaskSystemConfig _config, bool isdwon, AwardPreView view)
    {
        // The view and config are stored before the null check, so a null config still clears the
        // bound task.
        m_awardPreView = view;
        m_config = _config;
        if (_config == null)  return;

        InitData(_config, isdwon);
    }

    //UI数据更新
    void InitData(TaskSystemConfig _config, bool isdown)
    {
        // The can-get tag shows only when the task is done, and the reward grid is emptied before
        // InitReward adds the new entry.
        m_canGetTag.SetActive(isdown);

        Utils.clearChild(m_rewardGrid.transform);     //先清除原先的奖励列表
        //完成则显示领取按钮
        if (isdown)
        {
            // A done task turns the button into the claim button; otherwise it becomes a go button
            // whose target depends on the first condition field, "1" or "5". For any other value
            // the button keeps whatever callback it had before.
            m_goOrGetBtn.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("TimeLimit_getLabel");
            m_goOrGetBtn.OnClickCallback = OnGetClick;
        }
        else //否则显示前往按钮
        {
            m_goOrGetBtn.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("ScriptLang_351");
            if (_config.TaskCondition[0].Equals("1"))
            {
                m_rewardsLabel.text = Lang.get("targetTGTJ");
                m_goOrGetBtn.OnClickCallback = OnFubenGoClick;
            }
            else if (_config.TaskCondition[0].Equals("5"))
            {
                m_rewardsLabel.text = Lang.get("targetMBJL");
                m_goOrGetBtn.OnClickCallback = OnLevelGoClick;
            }
        }
        //设置飘窗上两个界面的显示，及通关条件的文本信息
        if (_config.TaskCondition[0].Equals("1"))
        {
            // A condition of "1" shows the stage panel with the description minus a localized
            // phrase, and the not-complete mark while the task is not done; "5" shows the level
            // panel with the required level taken from TaskCondition[2].
            m_fubenObj.SetActive(true);
            m_lvObj.SetActive(false);
            m_fubenDes2.text = _config.TaskDescription.Replace(Lang.get("collect_passLevel"), "");
            m_notOver.SetActive(!isdown);
        }
        else if (_config.TaskCondition[0].Equals("5"))
        {
            m_fubenObj.SetActive(false);
            m_lvObj.SetActive(true);
            m_needLv.text = Lang.get("BoxOfLevel2", m_config.TaskCondition[2]);
        }

        // Runs after the button and panels are set, so the reward list always matches the bound
        // config.
        InitReward();

    }

    //加载奖励信息列表
    void InitReward()
    {
        // Only the first reward entry is shown. Item rewards use a fixed icon scaled to 0.37 once
        // loaded; if the item config is missing the method returns after the icon load has started
        // and adds no grid entry.
        if (m_config.TaskReward[0][0].Equals(Def.GoodsResType.item.GetHashCode().ToString()))
        {
            m_heroIcon.load("Common/icon_athena", () =>
            {
                m_heroIcon.MakePixelPerfect();
                m_heroIcon.transform.localScale = Vector3.one * 0.37f;
            });
            ItemConfig itemcon = Config.get<ItemConfig>(m_config.TaskReward[0][1]);
            if (itemcon == null)  return;
            CommonItem cItem = GetWidgets<CommonItem>(m_itemPrefab.transform, m_rewardGrid.transform);
            cItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo()
                {
                    I_ItemCfg = itemcon,
                    C_IsClick = true,
                    C_Scroll = true,
                    I_Num = m_config.TaskReward[0][2].StrToInt(),
                    C_Size = 0.8f,

                });
        }
        else if (m_config.TaskReward[0][0].Equals(Def.GoodsResType.role.GetHashCode().ToString()))
        {
            // Role rewards load the role's show icon and let the role config adjust its transform
            // once the load completes, then add a clickable role entry with name and stars.
            RoleConfig itemcon = Config.get<RoleConfig>(m_config.TaskReward[0][1]);
            if (itemcon == null)  return;
            m_heroIcon.load(itemcon.iconShow, () =>
            {
                m_heroIcon.MakePixelPerfect();
                itemcon.OnMakeTransformPerfect(m_heroIcon);
            });
            CommonItem cItem = GetWidgets<CommonItem>(m_itemPrefab.transform, m_rewardGrid.transform);
            cItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo()
                {
                    R_RoleCfg = itemcon,
                    R_showName = true,
                    R_showStar = true,
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                });
        }
    }

    /// <summary>
    /// 领取奖励按钮回调
    /// </summary>
    /// <param name="go"></param>
    void OnGetClick(GameObject go)
    {
        // Item claims build a callback that adds every reward entry to the bag, shows the
        // get-award view and refreshes, then dispatch TaskSystemGetReward with the task ID as an
        // int and that callback.
        if (m_config.TaskReward[0][0].Equals(Def.GoodsResType.item.GetHashCode().ToString()))
        {
            CallBack callBack = () =>
                {
                    for (int i = 0; i < m_config.TaskReward.Length; i++)
                    {
                        BagModel.inst.AddItem(m_config.TaskReward[i][1], int.Parse(m_config.TaskReward[i][2]));
                    }
                    CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(m_getItemView.transform, mTransform.parent);
                    getAwardView.ShowAwards(m_config.TaskReward);
                    OnRefreshData();
                };

            GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_config.ID), callBack);
        }
        //角色
        else if (m_config.TaskReward[0][0].Equals(Def.GoodsResType.role.GetHashCode().ToString()))
        {
            // Ownership is checked before the show animation, so the claim logic below knows
            // whether the role is new.
            RoleConfig _roleConfig = Config.get<RoleConfig>(m_config.TaskReward[0][1]);
            if (_roleConfig == null) return;
            RoleData _roleData = BagModel.inst.GetRoleDataBySid(_roleConfig.Sid);      //获得对应的武将ID正在使用的武将列表

            // The show animation object is created under this popup's parent, and the claim event
            // is only dispatched from its end callback.
            GameObject _heroShowObj = NGUITools.AddChild(mTransform.parent.gameObject, m_HeroShow);
            CommonHeroShowAnim _heroShowAnim = _heroShowObj.AddComponent<CommonHeroShowAnim>();
            int _starLevel = _roleConfig.originalStar;

            CallBack endCallBack = () =>
            {
                //领取成功回调
                CallBack callBack = () =>
                {
                    bool isFirst = false;
                    if (_roleData != null)       //已拥有
                    {
                        // An owned role is turned into stones: the count is read from StarToStone
                        // at originalStar minus one, so a 3-star role uses index 2, and the item
                        // ID is the role Sid plus 3000, so Sid "12" gives "3012".
                        int stoneNum = int.Parse(_roleData.baseData.StarToStone[_starLevel - 1]);
                        BagModel.inst.AddItem(((int.Parse(_roleConfig.Sid) + 3000).ToString()), stoneNum);
                    }
                    else
                    {
                        isFirst = true;
                        // A new role is added at its original star level and then has all its
                        // properties recomputed.
                        _roleData = BagModel.inst.AddRoleBySid(_roleConfig.Sid, _starLevel);
                        _roleData.OnUpdateProp(Def.ePropType.All);
                    }
                    OnRefreshData();
                };
                GlobalEvent.dispatch(eEventName.TaskSystemGetReward, Utils.StrToInt(m_config.ID), callBack);
            };
            _heroShowAnim.SetHeroInfo(_roleConfig.Sid, _roleData != null, endCallBack);
        }
    }     

    /// <summary>
    /// 前往关卡界面回调
    /// </summary>
    /// <param name="go"></param>
    void OnLevelGoClick(GameObject go)
    {
        // The popup closes before the next view opens. If DailyTaskRemainCount is 0 the level view
        // opens, otherwise the task system view does.
        OnClose();

        if (TaskSystemModel.s_instance.DailyTaskRemainCount == 0)      //任务奖励值已满or
        {
            GlobalEvent.dispatch(eEventName.LevelShow);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.TaskSystemShow);    //关卡过了，任务值–1，领取的时候要刷新
        }
    }

    /// <summary>
    /// 前往副本界面回调
    /// </summary>
    /// <param name="go"></param>
    void OnFubenGoClick(GameObject go)
    {
        // Checks the condition again, so the button does nothing unless the bound task's first
        // condition is "1".
        if (m_config.TaskCondition[0].Equals("1"))
        {
            OnClose();
            GlobalEvent.dispatch(eEventName.LevelShow);
        }
    }

    /// <summary>
    /// Called after a claim. Without a preview view the popup just closes; otherwise the preview is
    /// rebuilt and the popup is rebound to the current preview task, or closed when there is none.
    /// </summary>
    void OnRefreshData()
    {
        if (m_awardPreView == null)
        {
            OnClose();
            return;
        }
        m_awardPreView.OnRefreshData();

        //刷新对应封印解放的数据
        TaskInfoFromServer _taskInfoFromServer = TaskSystemModel.s_instance.m_AwardPreViewInfo;
        if (_taskInfoFromServer != null)
        {
            SetDate(_taskInfoFromServer.m_config, _taskInfoFromServer.Done, m_awardPreView);
        }
        else
        {
            OnClose();

        }
    }
}
#endregion


#region  ResetView 关卡重置界面

/// <summary>
/// Dialog for buying one more reset of a level, priced from ResetCostConfig.
/// </summary>
public class BuyNumView : BaseViewWidgets {
    public GameObject mask;
    public UILabel tittle;
    private UILabel cost;
    private UILabel num;
    private int costVal = 0;
    private FUIButton cancelBtn;
    private FUIButton okBtn;

    private LevelData levelData;

    protected override void Awake() {
        base.Awake();
        cost = transform.Find("Content/cost/val").GetComponent<UILabel>();
        num = transform.Find("Content/num").GetComponent<UILabel>();
        cancelBtn = transform.Find("Content/cancel").GetComponent<FUIButton>();
        okBtn = transform.Find("Content/ok").GetComponent<FUIButton>();
        tittle = transform.Find("Content/tittle").GetComponent<UILabel>();
    }

    protected override void Start() {
        base.Start();
        mask = transform.Find("Mask").gameObject;
        UIEventListener.Get(mask).onClick = delegate(GameObject _go) { Close(); };
        cancelBtn.OnClickCallback = delegate { Close(); };
        okBtn.OnClickCallback = delegate { OnBuy(); };
    }

    /// <summary>
    /// Must be called before OK is pressed, since OnBuy reads the stored level data and cost. The
    /// cost is looked up by the level's ResetIndex, and the label shows the remaining ResetTimes.
    /// </summary>
    public void InIt(LevelData levelData) {
        this.levelData = levelData;
        tittle.text = Lang.get("level_resetTip");
        costVal = GameConfig.get<ResetCostConfig>(levelData.ResetIndex.ToString()).cost;
        cost.text = "X" + costVal;
        num.text = Lang.get("level_resetTime", levelData.ResetTimes + "");
    }

    private void OnBuy() {
        // Checks run in order: no resets left, then not enough premium currency, and only if both
        // pass is the request sent to the server.
        if (levelData.ResetTimes <= 0) {
            ShowTimesNotEnough();
        } else if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) < costVal) {
            ShowRmbNotEnough();
        } else
            GameNetBase.getNet<SceneNet>().AddNum(levelData.Id, delegate(ErlKVMessage msg) {
                // On "ok" the cost is spent locally, the level's reset count is updated through
                // LevelModel, its Times is set to 0, and RestNumClose carries that level data
                // before the dialog closes. Other known replies only show a tip and leave the
                // dialog open.
                if (msg.Cmd.Equals("r_ok")) {
                    var val = msg.getValue("msg");
                    if (val.getValueString().Equals("ok")) {
                        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, costVal);
                        LevelData ld = LevelModel.inst.UpdateLevelResetTimes(levelData.Id);
                        ld.Times = 0;
                        GlobalEvent.dispatch(eLevelEvent.RestNumClose, ld);
                        Close();
                    } else if (val.getValueString().Equals("condition_limit")) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notSatisfyCondition"));
                    } else if (val.getValueString().Equals("no_enough_rmb")) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                    }
                } else {
                    // Any command other than "r_ok" shows a generic tip followed by the whole
                    // message as JSON.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_37") + msg.toJsonString());
                }
            });
    }

    /// <summary>
    /// The message box callback reacts only to button index 1, which opens recharge if that feature
    /// is open and otherwise shows a tip.
    /// </summary>
    private void ShowRmbNotEnough() {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo {
            btns = Lang.get("cancelOrRecharge"),
            content = Lang.get("level_resetTip2"),
            GodDepth = true,
            callback = delegate(int type, object[] args) {
                if (type == 1) {
                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                    } else
                        ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 0);
                }
            }
        });
    }

    /// <summary>
    /// Here button index 0 leads to recharge, with the same feature-open check, and recharge is
    /// dispatched with 1 instead of 0.
    /// </summary>
    private void ShowTimesNotEnough() {
        GlobalEvent.dispatch(eEventName.MessageBoxShow,
                             new MessageBoxInfo {
                                 btns = Lang.get("ScriptLang_138"), content = Lang.get("ScriptLang_352"),
                                 title = Lang.get("ScriptLang_353"),
                                 callback = delegate(int type, object[] args) {
                                     if (type == 0) {
                                         if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge)) {
                                             GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"),
                                                                  Vector3.zero);
                                         } else
                                             ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                                     }
                                 }
                             });
    }
}
#endregion
