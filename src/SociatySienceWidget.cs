/*
 * Shows the detail panel for one guild tech: its current and next level effects, an experience
 * bar, the player's guild contribution and coin totals, and a grid of donation options built from
 * SociatyTechContributionConfig. OnInit stores the tech data and the owning view, draws the header
 * with RefreshBaseInfo, then asks the server for the player's role info and builds one grid item
 * per configured donation type. Each item's remaining count is that type's VIP-indexed maximum
 * minus the donations the server reports. The button wired in InitItem checks remaining count,
 * level cap and owned amount, then sends the donation; the reply updates model totals, tech exp,
 * local counts and the item, and plays an award tip. Currency change events refresh owned amounts
 * through RefreshMoeny, which, like RefreshItem, relies on grid child i matching
 * m_contributionArray[i].
 */
using System;
using UnityEngine;
using System.Collections.Generic;

class SociatySienceWidget : BaseViewWidgets
{
    private FUIButton m_CloseButton;
    private FUITexture m_sienceIcon;
    private FUILabel m_currentDes;
    private FUILabel m_currentLv;
    private FUILabel m_nextDes;
    private FUILabel m_nextLv;

    //可以不用关注
    private FUILabel mMaxLv;
    /// <summary>
    /// Shown with the "hasMaxLv" text whenever RefreshBaseInfo finds the tech capped; hidden at
    /// every other level.
    /// </summary>
    private GameObject mIsMax;

    private FUILabel m_ContributionLabel;
    private FUILabel m_CoinCountLabel;
    private FUILabel m_ExpPercentLabel;
    private FUIProgress m_FUIProgress;
    private UIGrid m_UIGrid;
    /// <summary>
    /// Template for donation entries; each entry is cloned into m_UIGrid and the template itself
    /// stays hidden.
    /// </summary>
    private GameObject m_itemPrefab;

    //称号
    private GameObject m_userTittleRoot;

    //科技数据
    private SociatyEffectData m_SociatyEffectData;
    /// <summary>
    /// Owning tech list view, kept so a successful donation can call RefreshData on it and so
    /// OnInit can be re-run with the same view.
    /// </summary>
    private SociatyTechView m_SociatyTechView;

    private Transform m_Transform;
    /// <summary>
    /// Next-level block, hidden by RefreshBaseInfo once the tech can rise no further.
    /// </summary>
    private GameObject InfoContentNext;
    private int m_itemCount;

    //重写awake  
    protected override void Awake()
    {
        base.Awake();

        //获取组件  
        m_Transform = transform;
        // M_mask is assigned here but is not declared in this class.
        M_mask = m_Transform.Find("Mask").gameObject;
        InfoContentNext = transform.Find("Content/info/content/nextLevel").gameObject;
        m_CloseButton = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
        m_sienceIcon = m_Transform.Find("Content/info/sienceIcon").GetComponent<FUITexture>();

        mMaxLv = m_Transform.Find("Content/info/content/curLevel/MaxLv").GetComponent<FUILabel>();
        mIsMax = m_Transform.Find("Content/info/content/FProgress/IsMax").gameObject;
        m_currentDes = m_Transform.Find("Content/info/content/curLevel/Des").GetComponent<FUILabel>();
        m_currentLv = m_Transform.Find("Content/info/content/curLevel/Lv").GetComponent<FUILabel>();
        m_nextDes = m_Transform.Find("Content/info/content/nextLevel/Des").GetComponent<FUILabel>();
        m_nextLv = m_Transform.Find("Content/info/content/nextLevel/Lv").GetComponent<FUILabel>();

        m_FUIProgress = m_Transform.Find("Content/info/content/FProgress").GetComponent<FUIProgress>();
        m_ExpPercentLabel = m_Transform.Find("Content/info/content/FProgress/Label").GetComponent<FUILabel>();
        m_ContributionLabel = m_Transform.Find("Content/info/ContributionTittle/ContributionLabel").GetComponent<FUILabel>();
        m_CoinCountLabel = m_Transform.Find("Content/info/CoinCountLabel").GetComponent<FUILabel>();
        m_UIGrid = m_Transform.Find("Content/scroll/UIGrid").GetComponent<UIGrid>();
        // Removes any children already under the grid so that only entries built in OnInit exist;
        // RefreshItem and RefreshMoeny index children by position.
        Utils.clearChild(m_UIGrid.transform);
        m_itemPrefab = m_Transform.Find("Content/itemPrefab").gameObject;
        // The template is hidden; clones are activated one by one in OnInit.
        m_itemPrefab.SetActive(false);
        m_awardTipRoot = m_Transform.Find("Content/getTipsRoot").gameObject; //奖励tip
        m_awardTipItem = m_Transform.Find("Content/getTipsRoot/tipItem").gameObject;   //奖励tipitem

        //称号
        m_userTittleRoot = m_Transform.Find("Content/userTittle").gameObject;
        // The title bar prefab is taken from this view's ViewInfo, added under m_userTittleRoot,
        // and set up to show the three resource types in the order given, at the three x positions
        // that follow.
        GameObject _tittlePrefab = ViewInfo.DicGet("UserTittle").gameObject;
        GameObject _userTittleObject = NGUITools.AddChild(m_userTittleRoot, _tittlePrefab);
        CommonUserTittle _userTittle = _userTittleObject.AddComponent<CommonUserTittle>();
        _userTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.coinSociaty);
        _userTittle.OnSetItemPosition(new Vector3(-330, 0, 0), new Vector3(-57.4f, 0, 0), new Vector3(222, 0, 0));

        // Starts with the max-level marker hidden until RefreshBaseInfo decides the tech is
        // capped.
        mMaxLv.text = "";
        mIsMax.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        // Grid entries are destroyed before closing, so reopening always rebuilds them through
        // OnInit.
        m_CloseButton.OnClickCallback = (_go) =>
        {
            Utils.clearChild(m_UIGrid.transform);
            Close();
        };

        // Either currency change re-reads owned amounts for the money and rmb donation entries.
        GlobalEvent.add(eEventName.UserRmbChange, OnRMBChange, false);     //钻石
        GlobalEvent.add(eEventName.UserGoldCoinChange, OnCoinChange, false);    //军团币

        //获取奖励
        SociatySystemView _SocitySystemView = Facade.getModuleView<SociatySystemController, SociatySystemView>();
        // The award popup prefab comes from the guild system view; GetAwardAnim clones it for each
        // successful donation.
        mCommonAwardView = _SocitySystemView.ViewInfo.DicGet("CommonGetAwardView").gameObject;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserInfoVipLevelChange, onUserInfoVipLevelChange);
    }

    /// <summary>
    /// 购买VIP等级后：购买次数更改刷新数据
    /// </summary>
    /// <param name="args"></param>
    void onUserInfoVipLevelChange(params object[] args)
    {
        // ContributionCountMax is indexed by VIP level, so a VIP change rebuilds the whole panel
        // with the stored data, which gives new remaining counts.
        OnInit(m_SociatyEffectData, m_SociatyTechView);
    }

    public override void Dispose()
    {
        // Removes the two listeners that Start registered with GlobalEvent.add, before the base
        // disposal runs.
        GlobalEvent.remove(eEventName.UserRmbChange, OnRMBChange);
        GlobalEvent.remove(eEventName.UserGoldCoinChange, OnCoinChange);
        base.Dispose();
    }

    /// <summary>
    /// 刷新基本信息
    /// </summary>
    private void RefreshBaseInfo()
    {
        //效果
        string str = "";
        string str_1 = "";
        string str_2 = "";
        // The effect config is looked up by the tech's base config id; its name, desc and descLock
        // feed the labels below.
        Dictionary<string, ConfigData> _config = Config.getConfig("TechEffectConfig");
        TechEffectConfig _effectConfig = _config[m_SociatyEffectData._baseConfig.id] as TechEffectConfig;

        //当前等级
        m_currentLv.setText(_effectConfig.name + "  Lv." + m_SociatyEffectData.lv);
        m_nextLv.setText(_effectConfig.name + "  Lv." + (m_SociatyEffectData.lv + 1));

        // Colors are reset to white so that the NGUI color tags inside the text decide the shown
        // color.
        m_currentDes.color = Color.white;
        m_nextDes.color = Color.white;

        // desc acts as a String.Format pattern; TechAddEffect fills its placeholders with the
        // red-tagged effect value.
        str = "[5F330D]" + _effectConfig.desc + "[-]";
        mMaxLv.text = "";
        m_ExpPercentLabel.gameObject.SetActive(true);
        mIsMax.SetActive(false);

        m_FUIProgress.TweenTime = 0.5f;

        // The progress bar's maximum is the exp entry indexed by the current level. For example,
        // at lv 2 with exp[2] = 300 and current exp 120, the bar shows 120 of 300 with a 0.5
        // second tween.
        SociatyTechConfig _expConfig = GameConfig.get<SociatyTechConfig>(m_SociatyEffectData.id.ToString());
        if (_expConfig != null)
        {
            m_FUIProgress.SetMaxValue(_expConfig.exp[m_SociatyEffectData.lv]);
            float _exp = m_SociatyEffectData.exp;
            m_FUIProgress.SetValue(_exp);
        }


        // Level 0: the current block shows the locked text and the next block shows the level 1
        // effect.
        if (m_SociatyEffectData.lv == 0)
        {
            InfoContentNext.SetActive(true);

            m_currentDes.setText("[5F330D]" + _effectConfig.descLock + "[-]");
            str_2 = "[FF0000]" + SociatySystemModel.s_instance.GetValueEffectStr(_effectConfig.id, m_SociatyEffectData.lv + 1) + "[-]";
            str_1 = TechAddEffect(str, str_2);
            str_1 = TechAddEffect(str, str_2);
            m_nextDes.setText(str_1 + "");
        }
        else if (m_SociatyEffectData._baseConfig.effectArr.Length - 1 <= m_SociatyEffectData.lv)
        {
            InfoContentNext.SetActive(false);

            str_2 = "[FF0000]" + SociatySystemModel.s_instance.GetValueEffectStr(_effectConfig.id, m_SociatyEffectData.lv) + "[-]";

            str_1 = TechAddEffect(str, str_2);
            m_currentDes.setText(str_1 + "");

            m_ExpPercentLabel.gameObject.SetActive(false);
            mMaxLv.text = Lang.get("hasMaxLv");
            mIsMax.SetActive(true);
            m_FUIProgress.SetMaxValue(1);
            m_FUIProgress.SetValue(1);
        }
        else if (SociatySystemModel.s_instance.IsEffecFullLv(m_SociatyEffectData.id, m_SociatyEffectData.lv))
        {
            InfoContentNext.SetActive(false);

            str_2 = "[FF0000]" + SociatySystemModel.s_instance.GetValueEffectStr(_effectConfig.id, m_SociatyEffectData.lv) + "[-]";

            str_1 = TechAddEffect(str, str_2);
            m_currentDes.setText(str_1 + "");

            mMaxLv.text = Lang.get("hasMaxLv");
            m_ExpPercentLabel.gameObject.SetActive(false);
            mIsMax.SetActive(true);
            m_FUIProgress.SetMaxValue(100);
            m_FUIProgress.SetValue(100);
        }
        else
        {
            // Normal level: both blocks are shown, the current one formatted with the lv effect
            // value and the next one with the lv + 1 value.
            InfoContentNext.SetActive(true);

            int next = m_SociatyEffectData.lv + 1;
            next = next < _effectConfig.effectArr.Length - 1 ? next : _effectConfig.effectArr.Length - 1;

            str_2 = "[FF0000]" + SociatySystemModel.s_instance.GetValueEffectStr(_effectConfig.id, m_SociatyEffectData.lv) + "[-]";

            str_1 = TechAddEffect(str, str_2);
            m_currentDes.setText(str_1 + "");

            str_2 = "[FF0000]" + SociatySystemModel.s_instance.GetValueEffectStr(_effectConfig.id, m_SociatyEffectData.lv + 1) + "[-]";
            str_1 = TechAddEffect(str, str_2);
            m_nextDes.setText(str_1 + "");
        }

        //军团贡献
        m_ContributionLabel.setText(SociatySystemModel.s_instance.m_AllContribution.ToString());

        //军团币
        m_CoinCountLabel.setText(UserInfoModel.inst.CoinSociaty.ToString());

    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_SociatyTechView"></param>
    /// 
    public void OnInit(SociatyEffectData _data, SociatyTechView _SociatyTechView)
    {
        m_SociatyTechView = _SociatyTechView;
        m_SociatyEffectData = _data;

        // The header is drawn right away from local data; the donation grid waits for the server
        // reply below.
        m_sienceIcon.load(_data._baseConfig.icon);

        //初始化基本信息
        RefreshBaseInfo();

        //获取数据
        GameNetBase.getNet<SociatySystemNet>().OnGetOtherRoleInfo(SociatySystemModel.s_instance.MyMemberInfo.m_uid, (ErlArray _array) =>
        {
            // The reply replaces every donation count kept locally, so counts are never merged
            // with earlier ones.
            m_ContributionInfoList.Clear();
            //军团科技贡献配置
            Dictionary<string, ConfigData> configSociatyTechContributionConfig = Config.getConfig("SociatyTechContributionConfig");
            int _ContributionArrayCount = configSociatyTechContributionConfig.Values.Count;

            // Element 7 of the reply is a list of pairs; element 0 of each pair is a donation type
            // and element 1 is the number of times already donated.
            ErlArray _soicatyInfo = _array.Value[7] as ErlArray;
            for (int i = 0, length = _soicatyInfo.Value.Length; i < length; i++)
            {
                ErlArray _ContributionArray = _soicatyInfo.Value[i] as ErlArray;
                ContributionInfo _mContributionInfo = new ContributionInfo();
                _mContributionInfo.m_type = Utils.StrToInt(_ContributionArray.Value[0].getValueString());
                _mContributionInfo.m_count = Utils.StrToInt(_ContributionArray.Value[1].getValueString());
                m_ContributionInfoList.Add(_mContributionInfo);
            }

            // The grid order follows the enumeration order of the config dictionary's values. The
            // same array and index are later used by RefreshItem, RefreshMoeny and the click
            // handlers, so child i and m_contributionArray[i] must stay paired.
            SociatyTechContributionConfig[] _contributionArray = new SociatyTechContributionConfig[_ContributionArrayCount];
            m_costCountArr = new long[_ContributionArrayCount];
            configSociatyTechContributionConfig.Values.CopyTo(_contributionArray, 0);
            m_contributionArray = _contributionArray;

            // Entries from an earlier OnInit, such as one re-run after a VIP change or a skill
            // switch, are destroyed before rebuilding.
            Utils.clearChild(m_UIGrid.transform);

            for (int index = 0; index < _ContributionArrayCount; index++)
            {
                GameObject item = NGUITools.AddChild(m_UIGrid.gameObject, m_itemPrefab);
                item.SetActive(true);
                //默认 
                int _contribucount = _contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip];
                //这条数据是否已经存在
                ContributionInfo _moncont = m_ContributionInfoList.Find(value => value.m_type.Equals(_contributionArray[index].ContributionType));
                if (_moncont != null)
                {
                    //刷新次数
                    _contribucount = _contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip] - _moncont.m_count;
                }

                InitItem(index, item, _contributionArray[index], _contribucount);
            }


            // Repositioning is deferred, presumably so the newly added children are in place
            // before the grid lays them out.
            DelayRun(delegate()
            {
                m_UIGrid.Reposition();
            });
        });
    }

    /// <summary>
    /// 刷新奖励
    /// </summary>
    private void RefreshItem()
    {
        for (int index = 0; index < m_UIGrid.transform.childCount; index++)
        {
            GameObject item = m_UIGrid.transform.GetChild(index).gameObject;
            item.SetActive(true);
            //默认 ;
            int _contribucount = m_contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip];
            //这条数据是否已经存在
            ContributionInfo _moncont = m_ContributionInfoList.Find(value => value.m_type.Equals(m_contributionArray[index].ContributionType));
            if (_moncont != null)
            {
                //刷新次数
                _contribucount = m_contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip] - _moncont.m_count;

                // Both branches call InitItem; they differ only in whether the count was reduced
                // by a recorded donation.
                InitItem(index, item, m_contributionArray[index], _contribucount);
            }
            else
            {
                InitItem(index, item, m_contributionArray[index], _contribucount);
            }
        }
    }

    /// <summary>
    /// _go:提交框
    /// _config:总数据配置
    /// _count：第index个格子的贡献次数（可显示贡献次数减捐献的数据）
    /// </summary>
    /// <param name="itme"></param>
    /// <param name="index"></param>
    private void InitItem(int index, GameObject _go, SociatyTechContributionConfig _config, int _count = 0)
    {
        //判断是否可以捐献
        GameObject _maskGo = _go.transform.Find("back/Mask").gameObject;
        _maskGo.SetActive(false);

        //该数据是否配置满级 已满级
        if (m_SociatyEffectData._baseConfig.effectArr.Length - 1 <= m_SociatyEffectData.lv)
        {
            _maskGo.SetActive(true);
            UIEventListener.Get(_maskGo.transform.Find("Bg").gameObject).onClick = delegate (GameObject obj)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_scienIsMaxLv"), Vector3.zero);
            };
        }
        else if (SociatySystemModel.s_instance.IsEffecFullLv(m_SociatyEffectData.id, m_SociatyEffectData.lv))
        {
            _maskGo.SetActive(true);
            UIEventListener.Get(_maskGo.transform.Find("Bg").gameObject).onClick = delegate (GameObject obj)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_scienIsMaxLv2"), Vector3.zero);
            };
        }

        //捐献数据
        FUITexture _icon = _go.transform.Find("back/content/CostInfo/icon").GetComponent<FUITexture>();
        _icon.load(_config.Icon, delegate ()
        {
            _icon.MakePixelPerfect();
            _icon.transform.localScale = Vector3.one * 0.35f;
        });

        FUILabel _costValue = _go.transform.Find("back/content/CostInfo/CostValue").GetComponent<FUILabel>();

        //判断是否有折扣，获取折扣价格
        int _costNum = GetCostMoney(_go.transform, _config);

        _costValue.setText(_costNum.ToString());

        //贡献奖励
        FUILabel _contributionReward = _go.transform.Find("back/content/ContributionReward").GetComponent<FUILabel>();
        _contributionReward.color = Color.white;
        _contributionReward.setText("[5b350e]" + Lang.get("ScriptLang_490") + _config.ContributionReward + "[-]");

        //军团币奖励
        FUILabel _sociatyCionReward = _go.transform.Find("back/content/SociatyCoinReward").GetComponent<FUILabel>();
        _sociatyCionReward.color = Color.white;
        // When this tech is the guild's current skill (m_sociatySkill), a green bonus of a tenth
        // of the coin reward is shown. For example, a reward of 50 shows "+5".
        if(m_SociatyEffectData.id == SociatySystemModel.s_instance.m_sociatySkill.ToString())
        {
            float add = _config.SociatyCoinReward * 0.1f;
            _sociatyCionReward.setText("[5b350e]" + _config.SociatyCoinReward + "[-]" + "[578b3a] +" + add + "[-]");
        }
        else
            _sociatyCionReward.setText("[5b350e]" + _config.SociatyCoinReward + "[-]");
        

        //贡献次数
        FUILabel _contributionCount = _go.transform.Find("back/remainCount").GetComponent<FUILabel>();
        // Shown as remaining over VIP maximum, for example 7/10.
        _contributionCount.setText(Lang.get("ScriptLang_491") + _count + "/" + _config.ContributionCountMax[UserInfoModel.inst.vip]);

        //剩余可用
        FUILabel _lastCount = _go.transform.Find("back/haveCount").GetComponent<FUILabel>();

        // The owned amount depends on the donation type, which is compared with the enum's integer
        // value through GetHashCode. Gold and RMB come from the user model and items from the bag
        // by PropSID; any other type leaves 0.
        long _num = 0;
        ItemData _items = null;
        if (_config.ContributionType.Equals(Def.GoodsResType.money.GetHashCode()))
        {
            _num = UserInfoModel.inst.Gold;
        }
        else if (_config.ContributionType.Equals(Def.GoodsResType.rmb.GetHashCode()))
        {
            _num = UserInfoModel.inst.RMB;
        }
        else if (_config.ContributionType.Equals(Def.GoodsResType.item.GetHashCode()))
        {
            _items = BagModel.inst.GetItemBySid(_config.PropSID);
            if (_items != null)
                _num = _items.count;
        }
        // Stored by entry index so the click handler and RefreshMoeny can compare or update it
        // without reading the label.
        m_costCountArr[index] = _num;
        _lastCount.setText(Lang.get("BagItemView_tips1") + _num);

        //使用
        FUIButton _useButton = _go.transform.Find("back").GetComponent<FUIButton>();

        //使用
        _useButton.OnClickCallback = (GameObject _btn) =>
        {

            // No donations left: a tip if recharge is not yet open, otherwise a box whose button
            // type 1 opens the recharge view.
            if (_count <= 0)
            {
                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        btns = Lang.get("checkPrivilegBtn"),
                        content = Lang.get("Army_DonateTimeRunOut"),
                        maxDepth = true,
                        zPos = -500,
                        tag = "MessageBox",
                        callback = (int type, object[] args) =>
                        {
                            if (type == 1)
                            {
                                //跳转至充值界面
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                            }
                        }
                    });
                }
            }
            else if (m_SociatyEffectData._baseConfig.effectArr.Length - 1 <= m_SociatyEffectData.lv || SociatySystemModel.s_instance.IsEffecFullLv(m_SociatyEffectData.id, m_SociatyEffectData.lv))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_492"));
            }
            else if (m_costCountArr[index] >= _config.Cost)
            {

                //捐献道具
                string _sid = "9527";
                // Only item donations send their PropSID; other types send the default sid above.
                if (_config.ContributionType.Equals(Def.GoodsResType.item.GetHashCode()))
                {
                    _sid = _config.PropSID;
                }

                CallBack _ccb = new CallBack(() =>
                {
                    // Everything below runs only in the server's success callback, so local counts
                    // and balances change only after the server accepts the donation.
                    GameNetBase.getNet<SociatySystemNet>().OnDonateSkill(SociatySystemModel.s_instance.m_sociatyID, Utils.StrToInt(m_SociatyEffectData.id), _config.ContributionType, _sid, (string result) =>
                    {
                        _count--;

                        SociatySystemModel.s_instance.m_AllContribution += _config.ContributionReward;
                        SociatySystemModel.s_instance.m_donateValue += _config.Cost;

                        // The old level is saved before exp is added, so comparing lv afterwards
                        // shows whether the donation caused a level up. If so, lvChangeRadio is
                        // parsed as an eEventName, ignoring case, and dispatched; Enum.Parse
                        // throws if it names no member.
                        int _oldLv = m_SociatyEffectData.lv;
                        m_SociatyEffectData.exp += _config.EXP;
                        if (_oldLv != m_SociatyEffectData.lv && !m_SociatyEffectData._baseConfig.lvChangeRadio.IsNullOrEmpty())
                        {
                            GlobalEvent.dispatch((eEventName)Enum.Parse(typeof(eEventName), m_SociatyEffectData._baseConfig.lvChangeRadio, true));
                        }

                        m_SociatyTechView.RefreshData();
                        // Counts donations per PropSID in the model, adding the key with 1 the
                        // first time.
                        if (!SociatySystemModel.s_instance.SociatyTechDonateDic.ContainsKey(_config.PropSID))
                        {
                            SociatySystemModel.s_instance.SociatyTechDonateDic.Add(_config.PropSID, 1);
                        }
                        else
                            SociatySystemModel.s_instance.SociatyTechDonateDic[_config.PropSID]++;

                        // The displayed, possibly discounted, price is taken from the matching
                        // currency or removed from the bag as a negative item count.
                        if (_config.ContributionType.Equals(Def.GoodsResType.money.GetHashCode()))
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, _costNum);
                        }
                        else if (_config.ContributionType.Equals(Def.GoodsResType.rmb.GetHashCode()))
                        {
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, _costNum);
                        }
                        else if (_config.ContributionType.Equals(Def.GoodsResType.item.GetHashCode()))
                        {
                            BagModel.inst.AddItem(_sid, -_costNum);
                        }

                        //刷新本地次数
                        ContributionInfo _moncont = null;
                        for (int i = 0; i < m_ContributionInfoList.Count; i++)
                        {
                            if (m_ContributionInfoList[i].m_type == m_contributionArray[index].ContributionType)
                            {
                                _moncont = m_ContributionInfoList[i];
                                break;
                            }
                        }
                        //判断是否有数据
                        if (_moncont != null)
                        {
                            // The used count is the VIP maximum minus the remaining count. For
                            // example, 10 - 6 gives 4.
                            _moncont.m_count = m_contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip] - _count;
                        }
                        else
                        {
                            // A new local entry is added while the list holds fewer entries than
                            // there are configured donation types.
                            if (m_ContributionInfoList.Count < m_contributionArray.Length)
                            {
                                ContributionInfo _contributinInfo = new ContributionInfo();
                                _contributinInfo.m_type = m_contributionArray[index].ContributionType;
                                _contributinInfo.m_value = m_contributionArray[index].Cost;
                                _contributinInfo.m_count = m_contributionArray[index].ContributionCountMax[UserInfoModel.inst.vip] - _count;
                                m_ContributionInfoList.Add(_contributinInfo);
                            }
                        }
                        // If this donation capped the tech, every entry is redrawn to get its
                        // mask; otherwise only this entry is redrawn, which also rebinds its
                        // handler with the lowered _count.
                        if (m_SociatyEffectData._baseConfig.effectArr.Length - 1 <= m_SociatyEffectData.lv || SociatySystemModel.s_instance.IsEffecFullLv(m_SociatyEffectData.id, m_SociatyEffectData.lv))
                        {
                            RefreshItem();
                        }
                        else
                        {
                            InitItem(index, _go, _config, _count);
                        }

                        RefreshBaseInfo();

                        //奖励动画
                        string _text_1 = Lang.get("ScriptLang_493");
                        string _text_2 = _config.ContributionReward.ToString();
                        string _text = _text_1 + _text_2;

                        bool isChange = false;
                        // A "change_ok" result makes the award popup's callback offer a switch to
                        // the guild's current skill.
                        if (result == "change_ok")
                        {
                            isChange = true;
                        }
                        GetAwardAnim(_text, isChange);

                        //连续捐献廷
                        GlobalEvent.dispatch(eEventName.TechDonate);
                    });
                });

                //如果是元宝，先二次确认
                if (_config.ContributionType.Equals(Def.GoodsResType.rmb.GetHashCode()))
                {
                    // RMB donations go through a confirmation first and send only if the player
                    // agrees; other types send at once.
                    GameUtils.RmbConsumeDoubleTips(_costNum, _ccb);
                }
                else
                {
                    _ccb();
                }
            }
            else
            {
                // Not enough of the resource: coin shows where to get more, RMB offers recharge
                // (button 0 closes), and items show a tip.
                if (_config.ContributionType.Equals(Def.GoodsResType.money.GetHashCode()))
                {
                    GameUtils.ShowCoinGetPath();
                }
                else if (_config.ContributionType.Equals(Def.GoodsResType.rmb.GetHashCode()))
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        content = Lang.get("Army_DonateLimitByGold"),
                        btns = Lang.get("cancelOrRecharge"),
                        callback = (int types, object[] args1) =>
                        {
                            if (types == 0)
                            {
                                GlobalEvent.dispatch(eEventName.MessageBoxClose);
                            }
                            else
                            {
                                //判断是否开启充值操作
                                if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                                }
                                else
                                    //跳转至充值界面
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }
                        }
                    });

                }
                else if (_config.ContributionType.Equals(Def.GoodsResType.item.GetHashCode()))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_63"), Vector3.zero);
                }
            }



        };

    }

    /// <summary>
    /// Updates the owned money and rmb amounts, both stored and shown, for each grid child; item
    /// entries are left as they are. It relies on m_contributionArray having been filled by
    /// OnInit's server reply.
    /// </summary>
    private void RefreshMoeny()
    {
        int count = m_UIGrid.transform.childCount;
        long _num = 0;
        for (int index = 0; index < count; index++)
        {
            Transform childGo = m_UIGrid.transform.GetChild(index);
            if (m_contributionArray[index].ContributionType.Equals(Def.GoodsResType.money.GetHashCode()))
            {
                _num = UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money);
                m_costCountArr[index] = _num;
                childGo.Find("back/haveCount").GetComponent<FUILabel>().setText(Lang.get("BagItemView_tips1") + _num);
            }
            else if (m_contributionArray[index].ContributionType.Equals(Def.GoodsResType.rmb.GetHashCode()))
            {
                _num = UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb);
                m_costCountArr[index] = _num;
                childGo.Find("back/haveCount").GetComponent<FUILabel>().setText(Lang.get("BagItemView_tips1") + _num);
            }
        }
    }

    private void OnRMBChange(params object[] args)
    {
        RefreshMoeny();
    }

    private void OnCoinChange(params object[] args)
    {
        RefreshMoeny();
    }

    //获取学会奖励动画
    private void GetAwardAnim(string contribution, bool isChange)
    {
        // A fresh popup is cloned for each donation and given the contribution text at a fixed
        // offset.
        GameObject _mCommonGetawardGO = NGUITools.AddChild(gameObject, mCommonAwardView);
        _mCommonGetawardGO.SetActive(true);
        CommonGetAwardView _commonGetAwardView = _mCommonGetawardGO.AddComponent<CommonGetAwardView>();
        _commonGetAwardView.SetTips(contribution, new Vector3(0, -96f, 0));
        List<AwardData> _awardData = SociatySystemModel.s_instance.SociatyDonateAwards;
        TechEffectConfig _config = GameConfig.get<TechEffectConfig>(SociatySystemModel.s_instance.m_sociatySkill.ToString());
        // If the guild's current skill has no TechEffectConfig, an error is logged and no awards
        // are shown.
        if (_config == null)
        {
            Log.error("没有科技id为" + SociatySystemModel.s_instance.m_sociatySkill + "的科技");
            return;
        }
        string pointName = _config.name;

        // Used only when isChange is true: after the awards, a box names this tech and the current
        // skill, and confirming re-runs OnInit with the current skill's data if the model has it.
        CallBack _cb = () =>
         {
             GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
             {
                 btns = Lang.get("sure"),
                 content = Lang.get("Army_pointSkillChangeTips", m_SociatyEffectData._baseConfig.name, pointName),
                 maxDepth = true,
                 zPos = -500,
                 tag = "MessageBox",
                 callback = (int type, object[] arg) =>
                 {
                     if (isChange)
                     {

                         //切换技能
                         string daginsId = SociatySystemModel.s_instance.m_sociatySkill.ToString();
                         if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(daginsId))
                         {
                             SociatyEffectData _SociatyEffectData = SociatySystemModel.s_instance.m_sociatyEffecDataDic[daginsId];
                             OnInit(_SociatyEffectData, m_SociatyTechView);
                         }
                     }
                 }
             });
         };

        // Both calls show the model's donate awards; only the switch case passes the callback.
        if (isChange)
            _commonGetAwardView.ShowAwards(_awardData, _cb);//显示经验
        else
            _commonGetAwardView.ShowAwards(_awardData);//显示经验
    }

    /// <summary>
    /// 科技增加文本
    /// </summary>
    private string TechAddEffect(string s, params string[] add)
    {
        return String.Format(s, add);
    }


    /// <summary>
    /// 获取当前捐献金额数据
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    private int GetCostMoney(Transform tran, SociatyTechContributionConfig con)
    {
        int value = con.Cost;
        //军团折扣判断
        if (GuildDefinitelyModel.inst.IsSale)
        {
            GdDiscountData data = GuildDefinitelyModel.inst.SaleDic.Find(k => k.id.Equals("army_skill"));
            //是否开测并且当前有数据
            if(data != null && data.endTime > STime.getNowDateTime())
            {
                int sale = data.value;
                GuildDefinitelyConfig corefidConfig = GameConfig.get<GuildDefinitelyConfig>("1");
                tran.Find("back/sale").gameObject.SetActive(true);
                tran.Find("back/sale/label").GetComponent<FUILabel>().setText(corefidConfig.winnerSaleDesc[0]);
                
                float dat = value * (float)sale / 1000f;
                value = Mathf.CeilToInt(dat);
            }
            else
            {
                tran.Find("back/sale").gameObject.SetActive(false);
            }
        }
        return value;
    }

    //军团贡献次数
    private List<ContributionInfo> m_ContributionInfoList = new List<ContributionInfo>();
    class ContributionInfo
    {
        public int m_type;
        public int m_value;
        public int m_count;
    }

    /// <summary>
    /// Donation configs in grid order; index i belongs to grid child i.
    /// </summary>
    private SociatyTechContributionConfig[] m_contributionArray;
    /// <summary>
    /// Owned amount for each grid index, compared with Cost when the entry is clicked.
    /// </summary>
    private long[] m_costCountArr;

    private GameObject m_awardTipRoot;
    private GameObject m_awardTipItem;
    private GameObject mCommonAwardView;
};
