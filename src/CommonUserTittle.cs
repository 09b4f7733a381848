/*
 * Builds three currency slots, each a copy of a shared label template placed under Content/Gold,
 * Content/Diamonds and Content/Power, and binds each slot to one Def.GoodsResType held in m_type1,
 * m_type2 and m_type3. Awake creates the slots and calls InitButtones. For every slot,
 * InitButtones subscribes that type's GlobalEvent handlers, picks the icon and add button, writes
 * the starting amount and caches the label in the matching field. Most change handlers read the
 * model again and then either tween or format their cached label. OnSetLabelType retypes the slots
 * after unsubscribing the old types, and OnDestroy unsubscribes whatever types are current.
 */
using UnityEngine;

/// <summary>
/// 用来显示金币和钻石数量
/// </summary>
public class CommonUserTittle : BaseViewWidgets
{
    /// <summary>
    /// Cached own transform; all child lookups in Awake go through it.
    /// </summary>
    private Transform m_transform;
    /// <summary>
    /// Template taken from ViewInfo under the key labelCount; Awake copies it once into each of the
    /// three holders below.
    /// </summary>
    private Transform m_labelCount;
    /// <summary>
    /// Holders found at fixed child paths under Content. OnSetItemPosition moves these, and each
    /// one receives one copy of the template.
    /// </summary>
    private Transform m_tittleDiamonds;//钻石数量
    private Transform m_tittleGold;//黄金
    private Transform m_tittlePower;//体力
    /// <summary>
    /// Slot instances created in Awake. m_Gold shows m_type1, m_Diamond shows m_type2 and m_Power
    /// shows m_type3, whichever currencies those types actually are.
    /// </summary>
    private GameObject m_Diamond;
    private GameObject m_Gold;
    private GameObject m_Power;
    /// <summary>
    /// Per-type cached labels. SetLabelType fills only the fields for the current types; the rest
    /// stay null, so their change handlers return at once.
    /// </summary>
    private FUILabel m_labelDiamond;
    private FUILabel m_labelGold;
    private FUILabel m_labelPower;
    private FUILabel m_labelSociatyCoin;
    private FUILabel m_labelArenaMoreCoin;
    private FUILabel m_labelHonourWarCoin;
    private FUILabel m_labelGalaxyCoin;
    private FUILabel m_labelZhaohuan;
    private FUILabel m_labelGalaxyRTPVPCoin;
    private FUILabel m_ThreeWorld;
    private FUILabel m_Relic;
    private FUILabel m_Summit;
    private FUILabel m_SummitSignUp;
    private FUILabel m_labelTeamServerWarCoin;
    private FUILabel m_HappyGashapon;
    private FUILabel m_CardIcon;
    private FUILabel m_ScoreIcon;
    private FUILabel m_CrystalIcon;
    private FUILabel m_Spar;
    private FUILabel m_BuyIcon;
    /// <summary>
    /// Types currently shown, defaulting to money, rmb and pvePoint. They decide which handlers are
    /// subscribed and which ones OnDestroy removes.
    /// </summary>
    private Def.GoodsResType m_type1= Def.GoodsResType.money;
    private Def.GoodsResType m_type2 = Def.GoodsResType.rmb;
    private Def.GoodsResType m_type3 = Def.GoodsResType.pvePoint;

    protected override void Awake()
    {
        base.Awake();
        m_transform = this.transform;
        // These three children must exist, because the AddChild calls below use their gameObjects.
        m_tittleDiamonds = m_transform.Find("Content/Diamonds");
        m_tittleGold = m_transform.Find("Content/Gold");
        m_tittlePower = m_transform.Find("Content/Power");

        

        // labelCount must be present in ViewInfo, since its gameObject is cloned three times.
        m_labelCount = ViewInfo.DicGet("labelCount");

        // This tip label pair is shared by most press handlers. Their common parent, Tips/Content,
        // is the object those handlers move and toggle.
        mTipsName = m_transform.Find("Tips/Content/name").GetComponent<FUILabel>();
        mTipsDesc = m_transform.Find("Tips/Content/desc").GetComponent<FUILabel>();

        // Clicks start enabled; SetBtnClick can turn them off later.
        isCanClick = true;
        // NGUITools.AddChild instantiates the template under each holder. Each slot then has its
        // own icon, Label and AddBtn children, which later code finds by name.
        m_Gold = NGUITools.AddChild(m_tittleGold.gameObject, m_labelCount.gameObject).gameObject;
        m_Diamond = NGUITools.AddChild(m_tittleDiamonds.gameObject, m_labelCount.gameObject).gameObject;
        m_Power = NGUITools.AddChild(m_tittlePower.gameObject, m_labelCount.gameObject).gameObject;
        // Runs last because it needs m_Gold, m_Diamond and m_Power to exist already.
        InitButtones();
    }

    protected override void Start()
    {
        base.Start();
    }

    private void onReconnect(params object[] args)
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only the three types held now are unsubscribed; handlers of types replaced earlier were
        // already removed by OnSetLabelType.
        ClearButtonEvent(m_type1);
        ClearButtonEvent(m_type2);
        ClearButtonEvent(m_type3);
    }

    /// <summary>
    /// 初始化三个货币栏的按钮和文本
    /// </summary>
    private void InitButtones()
    {
        FUIButton _btn = null;
        // Reset the cached labels so a handler for a type no longer shown finds null and returns
        // early. Every cached label field is cleared before a retype.
        ClearLabel();

        //设置第一个文本
        _btn = m_Gold.transform.Find("AddBtn").GetComponent<FUIButton>();
        // The add button is configured before the label, because SetLabelType may overwrite the
        // click callback chosen here; for pvePoint the final callback is onPowerLabelClick.
        SetAddButtonType(m_type1, _btn);
        SetLabelType(m_type1, _btn);

        _btn = m_Diamond.transform.Find("AddBtn").GetComponent<FUIButton>();
        SetAddButtonType(m_type2, _btn);
        SetLabelType(m_type2, _btn);

        // The power slot goes through the same two steps with m_type3.
        _btn = m_Power.transform.Find("AddBtn").GetComponent<FUIButton>();
        SetAddButtonType(m_type3, _btn);
        SetLabelType(m_type3, _btn);
    }

    /// <summary>
    /// Covers all twenty cached label fields. A new type with its own field needs a line here as
    /// well as a case in SetLabelType.
    /// </summary>
    private void ClearLabel()
    {
        m_labelDiamond = null;
        m_labelGold = null;
        m_labelPower = null;
        m_labelSociatyCoin = null;
        m_labelArenaMoreCoin = null;
        m_labelZhaohuan = null;
        m_Spar = null;
        m_HappyGashapon = null;
        m_labelHonourWarCoin = null;
        m_labelGalaxyCoin = null;
        m_labelGalaxyRTPVPCoin = null;
        m_ThreeWorld = null;
        m_Relic = null;
        m_Summit = null;
        m_SummitSignUp = null;
        m_labelTeamServerWarCoin = null;
        m_CardIcon = null;
        m_ScoreIcon = null;
        m_CrystalIcon = null;
        m_BuyIcon = null;
    }

    //增加通知
    private void AddButtonEvent(Def.GoodsResType _type)
    {
        // Maps each type to the global events that can change its amount. money and rmb each
        // listen to two events. zhaohuan, SummitSignUp and Spar all share BagUpdateItem, so they
        // recount their item from the bag on any bag update.
        switch (_type)
        {
            case Def.GoodsResType.money:
                GlobalEvent.add(eEventName.UserGoldCoinChange, OnUserGoldChange, false);
                GlobalEvent.add(eEventName.AddGlod, OnGlodAdd, false);
                break;
            case Def.GoodsResType.rmb:
                GlobalEvent.add(eEventName.AddDiamond, OnDiamondAdd, false);
                GlobalEvent.add(eEventName.UserRmbChange, OnUserDiamondChange, false);
                break;
            case Def.GoodsResType.pvePoint:
                GlobalEvent.add(eEventName.UserPVEPointChange, OnPveChange, false);
                break;
            case Def.GoodsResType.CoinArenaMore:
                GlobalEvent.add(eEventName.UserArenaCoinMoreChange, ArenaMoreCoinChange, false);
                break;
            case Def.GoodsResType.HonourWarCoin:
                GlobalEvent.add(eEventName.UserHonourWarCoinChange, HonourWarCoinChange, false);
                break;
            case Def.GoodsResType.GalaxyCoin:
                GlobalEvent.add(eEventName.UserGalaxyCoinChange, GalaxyCoinChange, false);
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                GlobalEvent.add(eEventName.UserGalaxyRTPVPCoinChange, GalaxyRTPVPCoinChange, false);
                break;
            case Def.GoodsResType.ThreeWorld:
                GlobalEvent.add(eEventName.TwMoneyChange, TwMoneyChange, false);
                break;
            case Def.GoodsResType.Relic:
                GlobalEvent.add(eEventName.RelicMoneyUpdate, OnRelicMoneyUpdate, false);
                break;
            case Def.GoodsResType.Summit:
                GlobalEvent.add(eEventName.SummitMoneyUpdate, OnSummitMoneyUpdate, false);
                break;
            case Def.GoodsResType.coinSociaty:
                GlobalEvent.add(eEventName.UserSociatyCoinChange, SociatyCoinChange, false);
                break;
            case Def.GoodsResType.zhaohuan:
                GlobalEvent.add(eEventName.BagUpdateItem, ZhaohuanChange, false);
                break;
            case Def.GoodsResType.SummitSignUp:
                GlobalEvent.add(eEventName.BagUpdateItem, SummitSignUpChange, false);
                break;
            case Def.GoodsResType.Spar:
                GlobalEvent.add(eEventName.BagUpdateItem, SparChange, false);
                break;
            case Def.GoodsResType.HappyGashapon:
                GlobalEvent.add(eEventName.HappyGashaponChange, HgChange, false);
                break;
            case Def.GoodsResType.CardCoin:
                GlobalEvent.add(eEventName.RoleEquipCoinChange, RcChange, false);
                break;
            case Def.GoodsResType.ScoreCoin:
                GlobalEvent.add(eEventName.ScoreCoinChange, ScChange, false);
                break;
            case Def.GoodsResType.TeamServerWar:
                GlobalEvent.add(eEventName.UserTeamServerWarCoinChange, TeamServerWarCoinChange, false);
                break;
            case Def.GoodsResType.CrystalFlyTicket:
                GlobalEvent.add(eEventName.CrystalTickesChange, WalkChange, false);
                break;
            case Def.GoodsResType.BuyCoin:
                GlobalEvent.add(eEventName.HappyBuyCoinChange, BcChange, false);
                break;
            // Types without a case here log an error and get no refresh handler.
            default:
                Log.error("暂时没有设置的类型，请添加。。", _type);
                break;
        }
    }

    //清除通知事件
    private void ClearButtonEvent(Def.GoodsResType _type)
    {
        // Mirror of AddButtonEvent. Each case removes exactly the handlers that the matching add
        // case registered, so the two switches have to be kept in step.
        switch (_type)
        {
            case Def.GoodsResType.money:
                GlobalEvent.remove(eEventName.UserGoldCoinChange, OnUserGoldChange);
                GlobalEvent.remove(eEventName.AddGlod, OnGlodAdd);
                break;
            case Def.GoodsResType.rmb:
                GlobalEvent.remove(eEventName.AddDiamond, OnDiamondAdd);
                GlobalEvent.remove(eEventName.UserRmbChange, OnUserDiamondChange);
                break;
            case Def.GoodsResType.pvePoint:
                GlobalEvent.remove(eEventName.UserPVEPointChange, OnPveChange);
                break;
            case Def.GoodsResType.coinSociaty:
                GlobalEvent.remove(eEventName.UserSociatyCoinChange, SociatyCoinChange);
                break;
            case Def.GoodsResType.CoinArenaMore:
                GlobalEvent.remove(eEventName.UserArenaCoinMoreChange, ArenaMoreCoinChange);
                break;
            case Def.GoodsResType.HonourWarCoin:
                GlobalEvent.remove(eEventName.UserHonourWarCoinChange, HonourWarCoinChange);
                break;
            case Def.GoodsResType.TeamServerWar:
                GlobalEvent.remove(eEventName.UserTeamServerWarCoinChange, TeamServerWarCoinChange);
                break;
            case Def.GoodsResType.GalaxyCoin:
                GlobalEvent.remove(eEventName.UserGalaxyCoinChange, GalaxyCoinChange);
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                GlobalEvent.remove(eEventName.UserGalaxyRTPVPCoinChange, GalaxyRTPVPCoinChange);
                break;
            case Def.GoodsResType.ThreeWorld:
                GlobalEvent.remove(eEventName.TwMoneyChange, TwMoneyChange);
                break;
            case Def.GoodsResType.Relic:
                GlobalEvent.remove(eEventName.RelicMoneyUpdate, OnRelicMoneyUpdate);
                break;
            case Def.GoodsResType.Summit:
                GlobalEvent.remove(eEventName.SummitMoneyUpdate, OnSummitMoneyUpdate);
                break;
            case Def.GoodsResType.zhaohuan:
                GlobalEvent.remove(eEventName.BagUpdateItem, ZhaohuanChange);
                break;
            case Def.GoodsResType.SummitSignUp:
                GlobalEvent.remove(eEventName.BagUpdateItem, SummitSignUpChange);
                break;
            case Def.GoodsResType.Spar:
                GlobalEvent.remove(eEventName.BagUpdateItem, SparChange);
                break;
            case Def.GoodsResType.HappyGashapon:
                GlobalEvent.remove(eEventName.HappyGashaponChange, HgChange);
                break;
            case Def.GoodsResType.CardCoin:
                GlobalEvent.remove(eEventName.RoleEquipCoinChange, RcChange);
                break;
            case Def.GoodsResType.ScoreCoin:
                GlobalEvent.remove(eEventName.ScoreCoinChange, ScChange);
                break;
            case Def.GoodsResType.CrystalFlyTicket:
                GlobalEvent.remove(eEventName.CrystalTickesChange, WalkChange);
                break;
            case Def.GoodsResType.BuyCoin:
                GlobalEvent.remove(eEventName.HappyBuyCoinChange, BcChange);
                break;
            default:
                Log.error("暂时没有设置的类型，请添加。。", _type);
                break;
        }
    }

    /// <summary>
    /// 设置该金币之类的类型1
    /// </summary>
    /// <param name="_type"></param>
    private void SetAddButtonType(Def.GoodsResType _type, FUIButton _btn)
    {
        // Removing before adding means that setting the same type up again leaves a single
        // registration for it.
        ClearButtonEvent(_type);
        AddButtonEvent(_type);
        // The icon is a sibling of the button, found by name, and it gets the sprite name that
        // GameUtils maps for this type.
        UISprite _cur_spirit = _btn.transform.parent.Find("icon").GetComponent<UISprite>();
        _cur_spirit.spriteName = GameUtils.GetIconNameByGoodsResType(_type);

        // The add button stays visible only for money, rmb, pvePoint and CrystalFlyTicket; every
        // other type hides it in the default case.
        _btn.gameObject.SetActive(true);
        switch (_type)
        {
            case Def.GoodsResType.money:
                _btn.OnClickCallback = new CallBack<GameObject>(onGoldClick);
                break;
            case Def.GoodsResType.rmb:
                _btn.OnClickCallback = new CallBack<GameObject>(onDiamondClick);
                break;
            case Def.GoodsResType.pvePoint:
                _btn.OnClickCallback = new CallBack<GameObject>(onPowerAddClick);
                break;
            case Def.GoodsResType.CrystalFlyTicket:
                _btn.OnClickCallback = new CallBack<GameObject>(onBuyCsFlyTicket);
                break;
            default:
                _btn.gameObject.SetActive(false);
                break;
        }
        // Scale is reset and MakePixelPerfect applied, so the sprite takes its own size rather
        // than one left from a previous type. The two special cases below adjust it afterwards.
        _cur_spirit.transform.localScale = Vector3.one;
        _cur_spirit.MakePixelPerfect();//特殊处理
        // zhaohuan is shrunk to 75 percent scale. HonourWarCoin is forced to 63 by 63 after the
        // pixel-perfect resize.
        if (_type== Def.GoodsResType.zhaohuan)
            _cur_spirit.transform.localScale = new Vector3(0.75f,0.75f,1f);
        else if (_type== Def.GoodsResType.HonourWarCoin)
        {
            _cur_spirit.height = 63;
            _cur_spirit.width = 63;
        }
    }

    /// <summary>
    /// 设置该金币之类的类型2
    /// </summary>
    /// <param name="_type"></param>
    private void SetLabelType(Def.GoodsResType _type, FUIButton _btn)
    {
        // The Label sits next to AddBtn inside the same slot instance.
        FUILabel _label = _btn.transform.parent.Find("Label").GetComponent<FUILabel>();

        // Colour and font size are reset on every call. The colour is RGB 247, 246, 248 each
        // divided by 255, roughly 0.969, 0.965 and 0.973, and the size is 24.
        SetLabel(_label, new Color((float)247 / 255, (float)246 / 255, (float)248 / 255), 24);

        switch (_type)
        {
            // money and rmb reassign the same click handler that SetAddButtonType gave them, and
            // they show the amount through Utils.UnitChange with 7 as its second argument.
            case Def.GoodsResType.money:
                _btn.OnClickCallback = new CallBack<GameObject>(onGoldClick);
                _label.text = Utils.UnitChange(UserInfoModel.inst.GetMoneyByType(_type), 7);
                m_labelGold = _label;
                break;
            case Def.GoodsResType.rmb:
                _btn.OnClickCallback = new CallBack<GameObject>(onDiamondClick);
                _label.text = Utils.UnitChange(UserInfoModel.inst.GetMoneyByType(_type), 7);
                m_labelDiamond = _label;
                break;
            // pvePoint replaces the add button's click with onPowerLabelClick. The text is the
            // current points over pvePointMax from the UserConfig keyed by level; for example, 45
            // points at a level whose max is 120 gives 45/120.
            case Def.GoodsResType.pvePoint:
                _btn.OnClickCallback = new CallBack<GameObject>(onPowerLabelClick);
                _label.text = UserInfoModel.inst.PvePoint.ToString() + "/" + GameConfig.get<UserConfig>( UserInfoModel.inst.Lv.ToString()).pvePointMax;
                m_labelPower = _label;
                break;
            // From here on, the label's own FUIButton is used: press shows a tip and click is
            // cleared. These types write the raw amount with ToString instead of UnitChange.
            case Def.GoodsResType.CoinArenaMore:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnArenaMorePress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_labelArenaMoreCoin = _label;
                break;
            case Def.GoodsResType.HonourWarCoin:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnHonourWarPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_labelHonourWarCoin = _label;
                break;
            case Def.GoodsResType.TeamServerWar:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnTeamServerWarPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_labelTeamServerWarCoin = _label;
                break;
            case Def.GoodsResType.GalaxyCoin:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnGalaxyWarPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_labelGalaxyCoin = _label;
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnRTPVPWarPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_labelGalaxyRTPVPCoin = _label;
                break;
            case Def.GoodsResType.ThreeWorld:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnThreeWorldPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_ThreeWorld = _label;
                break;
            case Def.GoodsResType.Relic:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnRelicPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_Relic = _label;
                break;
            case Def.GoodsResType.Summit:
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = OnSummitPress;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_Summit = _label;
                break;
            case Def.GoodsResType.SummitSignUp:
                // The entry item's sid comes from SummitSysCfg EnterConsumeItem, and a missing bag
                // item shows 0. Both press and click are cleared, so this label shows no tip.
                var _item2 = BagModel.inst.GetItemBySid(Config.get<SummitSysCfg>("EnterConsumeItem").Str);
                _label.text = _item2 == null ? "0" : _item2.count.ToString();
                _label.GetComponent<FUIButton>().onPressCallBack = null;
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                m_SummitSignUp = _label;
                break;
            // coinSociaty reads its amount from UserInfoModel like the currencies above.
            case Def.GoodsResType.coinSociaty:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                _label.text = UserInfoModel.inst.GetMoneyByType(_type).ToString();
                m_labelSociatyCoin = _label;
                break;
            case Def.GoodsResType.zhaohuan:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                // The bag sid is the enum value written as a decimal string, because an enum's
                // GetHashCode returns its underlying value. A missing item counts as 0.
                var _item = BagModel.inst.GetItemBySid(Def.GoodsResType.zhaohuan.GetHashCode().ToString());
                var count = _item == null ? 0 : _item.count;
                _label.text = count.ToString();
                m_labelZhaohuan = _label;
                break;
            case Def.GoodsResType.Spar:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                var _item1 = BagModel.inst.GetItemBySid(Def.GoodsResType.Spar.GetHashCode().ToString());
                var count1 = _item1 == null ? 0 : _item1.count;
                _label.text = count1.ToString();
                m_Spar = _label;
                // Spar uses ToolTipsManager rather than the shared Tips panel. Pressing shows an
                // item tip anchored on this label, and releasing hides it; the lambda captures
                // this _label.
                _label.GetComponent<FUIButton>().onPressCallBack = (GameObject _go, bool b) =>
                {
                    if (b)
                        ToolTipsManager.Instance.ShowGoodsResTipsByType(Def.GoodsResType.item, _label.gameObject, 3769);
                    else
                        ToolTipsManager.Instance.HideItemTips();
                };

                break;
            case Def.GoodsResType.HappyGashapon:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                // The item sid comes from HappyGashaponModel.propId, so the shown count follows
                // whatever prop that model names.
                var _item3 = BagModel.inst.GetItemBySid(HappyGashaponModel.inst.propId);
                var count3 = _item3 == null ? 0 : _item3.count;
                _label.text = count3.ToString();
                m_HappyGashapon = _label;
                _label.GetComponent<FUIButton>().onPressCallBack = OnGashaponPress;
                break;
            case Def.GoodsResType.CardCoin:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                var _item4 = BagModel.inst.GetItemBySid(Def.GoodsResType.CardCoin.GetHashCode().ToString());
                var count4 = _item4 == null ? 0 : _item4.count;
                _label.text = count4.ToString();
                m_CardIcon = _label;
                _label.GetComponent<FUIButton>().onPressCallBack = OnCardPress;
                break;
            // ScoreCoin, CrystalFlyTicket and BuyCoin read their values straight from model
            // properties, not from the bag.
            case Def.GoodsResType.ScoreCoin:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                _label.text = UserInfoModel.inst.ScoreCoin.ToString();
                m_ScoreIcon = _label;
                _label.GetComponent<FUIButton>().onPressCallBack = OnScorePress;
                break;
            case Def.GoodsResType.CrystalFlyTicket:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                // CrystalFlyTicket keeps the onBuyCsFlyTicket click set on its add button, because
                // this case changes only the label's own button.
                _label.text = CrystalBattleModel.Inst.myAirTickets.ToString();
                m_CrystalIcon = _label;
                _label.GetComponent<FUIButton>().onPressCallBack = OnBuyWalkPress;
                break;
            case Def.GoodsResType.BuyCoin:
                _label.GetComponent<FUIButton>().OnClickCallback = null;
                _label.text = UserInfoModel.inst.BuyCoin.ToString();
                m_BuyIcon = _label;
                _label.GetComponent<FUIButton>().onPressCallBack = OnBuyCoinPress;
                break;
            // An unknown type leaves the label restyled but with no new text and no cached field.
            default:
                Log.error("暂时没有设置的类型，请添加。。", _type);
                break;
        }
    }

    /// <summary>
    /// 战队里程
    /// </summary>
    private void TeamServerWarCoinChange(params object[] args)
    {
        // Returns unless a TeamServerWar label is cached. Below 10,000,000, an active label tweens
        // to the new amount over 1.0 second and an inactive one is left as it was. At or above
        // that limit, UnitChange formats the value.
        if (m_labelTeamServerWarCoin == null) return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.TeamServerWar) < 10000000)
        {
            if (m_labelTeamServerWarCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelTeamServerWarCoin.gameObject, 1.0f, UserInfoModel.inst.TeamServerWarCoin);
        }
        else
        {
            m_labelTeamServerWarCoin.text = Utils.UnitChange(UserInfoModel.inst.TeamServerWarCoin, 7);
        }
    }

    /// <summary>
    /// Pressing moves the shared tip panel 20 right and 80 down from the slot holder's local
    /// position, then fills it from language keys; releasing hides it. For example, a holder at
    /// (100, 300) puts the tip at (120, 220).
    /// </summary>
    private void OnTeamServerWarPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("goodsResTypeName27");
            mTipsDesc.text = Lang.get("goodsResTypeDesc27");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 设置三个货币栏的位置
    /// </summary>
    public void OnSetItemPosition(Vector3 _type1, Vector3 _type2, Vector3 _type3)
    {
        // Moves the three holders, and each slot's children move with them. The arguments follow
        // the gold, diamond, power order, which is the m_type1, m_type2, m_type3 slots.
        m_tittleGold.transform.localPosition = _type1;
        m_tittleDiamonds.transform.localPosition = _type2;
        m_tittlePower.transform.localPosition = _type3;
    }

    /// <summary>
    /// Handles UserGoldCoinChange. Below 10,000,000 with an active label, the label gets the exact
    /// value and then tweens over 1.0 second. An inactive label gets UnitChange text with no tween.
    /// For example, 9,999,999 animates while 10,000,000 is formatted.
    /// </summary>
    private void OnUserGoldChange(params object[] obj)
    {
        if (m_labelGold == null)
            return;
        if (UserInfoModel.inst.Gold < 10000000)
        {
            if (m_labelGold.gameObject.activeInHierarchy)
            {
                m_labelGold.setText(UserInfoModel.inst.Gold.ToString());
                TweenLabelNumber.Begin(m_labelGold.gameObject, 1.0f, UserInfoModel.inst.Gold);
            }
            else
                m_labelGold.text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);
        }
        else
        {
            m_labelGold.text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);
        }
    }

    /// <summary>
    /// 钻石数量当改变时
    /// </summary>
    /// <param name="obj"></param>
    private void OnUserDiamondChange(params object[] obj)
    {
        // Same scheme as OnUserGoldChange, driven by UserInfoModel.RMB.
        if (m_labelDiamond == null)
            return;
        if (UserInfoModel.inst.RMB < 10000000)
        {
            if (m_labelDiamond.gameObject.activeInHierarchy)
            {
                m_labelDiamond.setText(UserInfoModel.inst.RMB.ToString());
                TweenLabelNumber.Begin(m_labelDiamond.gameObject, 1.0f, UserInfoModel.inst.RMB);
            }
            else
                m_labelDiamond.text = Utils.UnitChange(UserInfoModel.inst.RMB, 7);
        }
        else
        {
            m_labelDiamond.text = Utils.UnitChange(UserInfoModel.inst.RMB, 7);
        }
    }

    /// <summary>
    /// Handles AddDiamond. Unlike OnUserDiamondChange, an inactive label below the limit is not
    /// updated at all.
    /// </summary>
    private void OnDiamondAdd(params object[] args)
    {
        if (m_labelDiamond == null)
            return;
        if (UserInfoModel.inst.RMB < 10000000)
        {
            if (m_labelDiamond.gameObject.activeInHierarchy)
            {
                m_labelDiamond.setText(UserInfoModel.inst.RMB.ToString());
                TweenLabelNumber.Begin(m_labelDiamond.gameObject, 1.0f, UserInfoModel.inst.RMB);
            }
        }
        else
        {
            m_labelDiamond.text = Utils.UnitChange(UserInfoModel.inst.RMB, 7);
        }
    }

    /// <summary>
    /// Gates every click handler in this class; press tips ignore it. It is set to true in Awake
    /// and changed by SetBtnClick.
    /// </summary>
    private bool isCanClick;
    /// <summary>
    /// AddGlod counterpart of OnUserGoldChange; an inactive label under the limit stays unchanged.
    /// </summary>
    private void OnGlodAdd(params object[] args)
    {
        if (m_labelGold == null)
            return;
        if (UserInfoModel.inst.Gold < 10000000)
        {
            if (m_labelGold.gameObject.activeInHierarchy)
            {
                m_labelGold.setText(UserInfoModel.inst.Gold.ToString());
                TweenLabelNumber.Begin(m_labelGold.gameObject, 1.0f, UserInfoModel.inst.Gold);
            }
        }
        else
        {
            m_labelGold.text = Utils.UnitChange(UserInfoModel.inst.Gold, 7);
        }
    }

    /// <summary>
    /// Rewrites the whole points/max text without a tween, reading pvePointMax for the current
    /// level on every call.
    /// </summary>
    private void OnPveChange(params object[] args)
    {
        if (m_labelPower != null)
            m_labelPower.text = UserInfoModel.inst.PvePoint +
                                              "/" + GameConfig.get<UserConfig>( UserInfoModel.inst.Lv.ToString()).pvePointMax;
    }

    //军团币
    private void SociatyCoinChange(params object[] args)
    {
        // Tweens or formats as the other currency handlers do, with the 10,000,000 limit, and
        // leaves an inactive label unchanged below it.
        if (m_labelSociatyCoin == null)
            return;
        if (UserInfoModel.inst.CoinSociaty < 10000000)
        {
            if (m_labelSociatyCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelSociatyCoin.gameObject, 1.0f, UserInfoModel.inst.CoinSociaty);
        }
        else
        {
            m_labelSociatyCoin.text = Utils.UnitChange(UserInfoModel.inst.CoinSociaty, 7);
        }
    }

    /// <summary>
    /// Runs on every BagUpdateItem and recounts the entry item. Its limit is 1,000,000, ten times
    /// lower than most currency handlers: 999,999 tweens and 1,000,000 is formatted.
    /// </summary>
    private void SummitSignUpChange(params object[] args)
    {
        if (m_SummitSignUp == null)
            return;
        var _item = BagModel.inst.GetItemBySid(Config.get<SummitSysCfg>("EnterConsumeItem").Str);
        var count = _item == null ? 0 : _item.count;
        if (count < 1000000)
        {
            if (m_SummitSignUp.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_SummitSignUp.gameObject, 1.0f, count);
        }
        else
            m_SummitSignUp.text = Utils.UnitChange(count, 7);
    }

    //远古召唤石
    private void ZhaohuanChange(params object[] args)
    {
        // Also driven by BagUpdateItem. It counts the item whose sid is the zhaohuan enum value
        // and uses the 10,000,000 limit.
        if (m_labelZhaohuan == null)
            return;
        var _item = BagModel.inst.GetItemBySid(Def.GoodsResType.zhaohuan.GetHashCode().ToString());
        var count = _item == null ? 0 : _item.count;
        if (count < 10000000)
        {
            if (m_labelZhaohuan.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelZhaohuan.gameObject, 1.0f, count);
        }
        else
            m_labelZhaohuan.text = Utils.UnitChange(count, 7);
    }

    //扭蛋
    private void HgChange(params object[] args)
    {
        // Uses the 1,000,000 limit and, when the label is active, sets the exact count before
        // tweening.
        if (m_HappyGashapon == null)
            return;
        var _item = BagModel.inst.GetItemBySid(HappyGashaponModel.inst.propId);
        var count = _item == null ? 0 : _item.count;
        if (count < 1000000)
        {
            if (m_HappyGashapon.gameObject.activeInHierarchy)
            {
                m_HappyGashapon.setText(count.ToString());
                TweenLabelNumber.Begin(m_HappyGashapon.gameObject, 1.0f, count);
            }
        }
        else
            m_HappyGashapon.text = Utils.UnitChange(count, 7);
    }

    //开心购买
    private void BcChange(params object[] args)
    {
        // Decides by GetMoneyByType(BuyCoin) against 1,000,000 and writes UserInfoModel.BuyCoin,
        // setting the exact value before the tween.
        if (m_BuyIcon == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.BuyCoin) < 1000000)
        {
            if (m_BuyIcon.gameObject.activeInHierarchy)
            {
                m_BuyIcon.setText(UserInfoModel.inst.BuyCoin.ToString());
                TweenLabelNumber.Begin(m_BuyIcon.gameObject, 1.0f, UserInfoModel.inst.BuyCoin);
            }
        }
        else
            m_BuyIcon.text = Utils.UnitChange(UserInfoModel.inst.BuyCoin, 7);
    }

    //水晶飞梭
    private void WalkChange(params object[] args)
    {
        // Reads myAirTickets from CrystalBattleModel on each CrystalTickesChange and uses the
        // 1,000,000 limit.
        if (m_CrystalIcon == null)
            return;
        if (CrystalBattleModel.Inst.myAirTickets < 1000000)
        {
            if (m_CrystalIcon.gameObject.activeInHierarchy)
            {
                m_CrystalIcon.setText(CrystalBattleModel.Inst.myAirTickets.ToString());
                TweenLabelNumber.Begin(m_CrystalIcon.gameObject, 1.0f, CrystalBattleModel.Inst.myAirTickets);
            }
        }
        else
            m_CrystalIcon.text = Utils.UnitChange(CrystalBattleModel.Inst.myAirTickets, 7);
    }

    /// <summary>
    /// Arena coin uses the 10,000,000 limit; below it, an inactive label is left as it is.
    /// </summary>
    private void ArenaMoreCoinChange(params object[] args)
    {
        if (m_labelArenaMoreCoin == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.CoinArenaMore) < 10000000)
        {
            if (m_labelArenaMoreCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelArenaMoreCoin.gameObject, 1.0f, UserInfoModel.inst.CoinArenaMore);
        }
        else
        {
            m_labelArenaMoreCoin.text = Utils.UnitChange(UserInfoModel.inst.CoinArenaMore, 7);
        }
    }

    /// <summary>
    /// Same pattern as ArenaMoreCoinChange, displaying CoinHonourWar.
    /// </summary>
    private void HonourWarCoinChange(params object[] args)
    {
        if (m_labelHonourWarCoin == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.HonourWarCoin) < 10000000)
        {
            if (m_labelHonourWarCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelHonourWarCoin.gameObject, 1.0f, UserInfoModel.inst.CoinHonourWar);
        }
        else
        {
            m_labelHonourWarCoin.text = Utils.UnitChange(UserInfoModel.inst.CoinHonourWar, 7);
        }
    }

    /// <summary>
    /// Galaxy coin uses the 10,000,000 limit and displays GalaxyCoin.
    /// </summary>
    private void GalaxyCoinChange(params object[] args)
    {
        if (m_labelGalaxyCoin == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.GalaxyCoin) < 10000000)
        {
            if (m_labelGalaxyCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelGalaxyCoin.gameObject, 1.0f, UserInfoModel.inst.GalaxyCoin);
        }
        else
        {
            m_labelGalaxyCoin.text = Utils.UnitChange(UserInfoModel.inst.GalaxyCoin, 7);
        }
    }

    /// <summary>
    /// GalaxyRTPVP coin uses the 10,000,000 limit and displays GalaxyRTPVPCoin.
    /// </summary>
    private void GalaxyRTPVPCoinChange(params object[] args)
    {
        if (m_labelGalaxyRTPVPCoin == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.GalaxyRTPVP) < 10000000)
        {
            if (m_labelGalaxyRTPVPCoin.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_labelGalaxyRTPVPCoin.gameObject, 1.0f, UserInfoModel.inst.GalaxyRTPVPCoin);
        }
        else
        {
            m_labelGalaxyRTPVPCoin.text = Utils.UnitChange(UserInfoModel.inst.GalaxyRTPVPCoin, 7);
        }
    }

    /// <summary>
    /// Triggered by TwMoneyChange; uses the 10,000,000 limit and displays ThreeWorldMoney.
    /// </summary>
    private void TwMoneyChange(params object[] args)
    {
        if (m_ThreeWorld == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.ThreeWorld) < 10000000)
        {
            if (m_ThreeWorld.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_ThreeWorld.gameObject, 1.0f, UserInfoModel.inst.ThreeWorldMoney);
        }
        else
        {
            m_ThreeWorld.text = Utils.UnitChange(UserInfoModel.inst.ThreeWorldMoney, 7);
        }
    }

    /// <summary>
    /// Relic money uses the lower 1,000,000 limit, as Summit money does below.
    /// </summary>
    private void OnRelicMoneyUpdate(params object[] args)
    {
        if (m_Relic == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.Relic) < 1000000)
        {
            if (m_Relic.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_Relic.gameObject, 1.0f, UserInfoModel.inst.RelicMoney);
        }
        else
            m_Relic.text = Utils.UnitChange(UserInfoModel.inst.RelicMoney, 7);
    }

    /// <summary>
    /// Mirrors OnRelicMoneyUpdate with SummitMoney.
    /// </summary>
    private void OnSummitMoneyUpdate(params object[] args)
    {
        if (m_Summit == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.Summit) < 1000000)
        {
            if (m_Summit.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_Summit.gameObject, 1.0f, UserInfoModel.inst.SummitMoney);
        }
        else
            m_Summit.text = Utils.UnitChange(UserInfoModel.inst.SummitMoney, 7);
    }

    //积分
    private void ScChange(params object[] args)
    {
        // Score coin uses the 1,000,000 limit and sets the exact text before the tween.
        if (m_ScoreIcon == null)
            return;
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.ScoreCoin) < 1000000)
        {
            if (m_ScoreIcon.gameObject.activeInHierarchy)
            {
                m_ScoreIcon.setText(UserInfoModel.inst.ScoreCoin.ToString());
                TweenLabelNumber.Begin(m_ScoreIcon.gameObject, 1.0f, UserInfoModel.inst.ScoreCoin);
            }
        }
        else
            m_ScoreIcon.text = Utils.UnitChange(UserInfoModel.inst.ScoreCoin, 7);
    }

    //万能卡
    private void RcChange(params object[] args)
    {
        // RoleEquipCoinChange handler. It recounts the bag item whose sid is the CardCoin enum
        // value and uses the 1,000,000 limit.
        if (m_CardIcon == null)
            return;
        var _item = BagModel.inst.GetItemBySid(Def.GoodsResType.CardCoin.GetHashCode().ToString());
        var count = _item == null ? 0 : _item.count;
        if (count < 1000000)
        {
            if (m_CardIcon.gameObject.activeInHierarchy)
            {
                m_CardIcon.setText(count.ToString());
                TweenLabelNumber.Begin(m_CardIcon.gameObject, 1.0f, count);
            }
        }
        else
            m_CardIcon.text = Utils.UnitChange(count, 7);
    }

    /// <summary>
    /// Does nothing while clicks are disabled. If the Recharge function is not open, only a small
    /// tip with the openCharge text is dispatched. Otherwise the recharge count is requested and
    /// then the recharge view is dispatched.
    /// </summary>
    private void onDiamondClick(GameObject obj)
    {
        if (!isCanClick)
            return;
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount();
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// Only dispatches GoldPointingShow; listeners elsewhere decide what opens.
    /// </summary>
    private void onGoldClick(GameObject obj)
    {
        if (!isCanClick)
            return;
        GlobalEvent.dispatch(eEventName.GoldPointingShow);

    }

    private void onPowerLabelClick(GameObject obj)
    {
        if (!isCanClick)
            return;
        // Asks BuyPveNet for purchase counts and stores totalNum and buyNum in BuyPveModel when
        // the reply is not empty. buyNum at or past totalNum dispatches BuyPveOverShow, as with 5
        // of 5; otherwise BuyPveShow is dispatched, as with 2 of 5. An empty reply does nothing.
        GameNetBase.getNet<BuyPveNet>().GetBuyPve((msg) =>
        {
            if (msg.Count > 0)
            {
                BuyPveModel.inst.totalNum = msg["totalNum"];
                BuyPveModel.inst.buyNum = msg["buyNum"];

                if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                {
                    GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.BuyPveShow);
                }
            }
        });
    }

    /// <summary>
    /// Same request and branching as onPowerLabelClick. It is the add button's callback only until
    /// SetLabelType replaces it for pvePoint.
    /// </summary>
    void onPowerAddClick(GameObject obj)
    {
        if (!isCanClick)
            return;
        GameNetBase.getNet<BuyPveNet>().GetBuyPve((msg) =>
        {
            if (msg.Count > 0)
            {
                BuyPveModel.inst.totalNum = msg["totalNum"];
                BuyPveModel.inst.buyNum = msg["buyNum"];

                if (BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum)
                {
                    GlobalEvent.dispatch(eEventName.BuyPveOverShow);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.BuyPveShow);
                }
            }
        });
    }
    /// <summary>
    /// 打开飞船水晶购买飞梭界面
    /// </summary>
    /// <param name="arg0"></param>
    void onBuyCsFlyTicket(GameObject arg0)
    {
        // Dispatches CrystalOpenBuyFlyView when clicks are enabled.
        if (!isCanClick)
            return;
        GlobalEvent.dispatch(eEventName.CrystalOpenBuyFlyView);
    }
    #region  文本的事件
    /// <summary>
    /// Found in Awake under Tips/Content. Every press handler in this region writes to these two
    /// labels, so only one such tip shows at a time.
    /// </summary>
    private FUILabel mTipsName;
    private FUILabel mTipsDesc;

    /// <summary>
    /// Each press handler below has the same shape as OnTeamServerWarPress and differs only in the
    /// text it loads.
    /// </summary>
    private void OnArenaMorePress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("Arena_coinName");
            mTipsDesc.text = Lang.get("Arene_coinTips");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnHonourWarPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("HonourWar_coinName");
            mTipsDesc.text = Lang.get("HonourWar_coinTips");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Galaxy, RTPVP and ThreeWorld tips use numbered goodsResTypeName and goodsResTypeDesc
    /// language keys.
    /// </summary>
    private void OnGalaxyWarPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("goodsResTypeName21");
            mTipsDesc.text = Lang.get("goodsResTypeDesc21");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnRTPVPWarPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("goodsResTypeName25");
            mTipsDesc.text = Lang.get("goodsResTypeDesc25");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnThreeWorldPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("goodsResTypeName26");
            mTipsDesc.text = Lang.get("goodsResTypeDesc26");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnRelicPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("Relic_Money");
            mTipsDesc.text = Lang.get("Relic_Money01");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnSummitPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("Summit_Money");
            mTipsDesc.text = Lang.get("Summit_MoneyDesc");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnCardPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("RoleEquipCard_Tips19");
            // The description comes from the ItemConfig entry keyed by the CardCoin enum value,
            // not from a language key.
            mTipsDesc.text = Config.get<ItemConfig>(Def.GoodsResType.CardCoin.GetHashCode().ToString()).desc;
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnScorePress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("SpinParty_Tips34");
            mTipsDesc.text = Lang.get("SpinParty_Tips35");
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    private void OnGashaponPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("GashaponMoeny");
            // The description is read from ItemConfig entry 3879 rather than a language key.
            mTipsDesc.text = Config.get<ItemConfig>("3879").desc;
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开心购买
    /// </summary>
    /// <param name="go"></param>
    /// <param name="b"></param>
    private void OnBuyCoinPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("HappyBuyTips13");
            mTipsDesc.text = Lang.get("HappyBuyTips14"); 
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 水晶飞梭
    /// </summary>
    /// <param name="go"></param>
    /// <param name="b"></param>
    private void OnBuyWalkPress(GameObject go, bool b)
    {
        var trans = mTipsDesc.transform.parent;
        if (b)
        {
            var pos = go.transform.parent.parent.localPosition;
            trans.localPosition = new Vector3(pos.x + 20f, pos.y - 80f, 0f);
            trans.gameObject.SetActive(true);
            mTipsName.text = Lang.get("Crystal_Battle_WalkTips1");
            mTipsDesc.text = Lang.get("Crystal_Battle_WalkTips2"); 
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 其他方法
    /// <summary>
    /// Applies the font size and then the colour; SetLabelType uses it to reset each slot label.
    /// </summary>
    void SetLabel(FUILabel label, Color color, int fontsize)
    {
        label.fontSize = fontsize;
        label.color = color;
    }
    /// <summary>
    /// Sets isCanClick, which turns all click handlers on or off at once.
    /// </summary>
    public void SetBtnClick(bool iscanclick)
    {
        isCanClick = iscanclick;
    }
    #endregion
    /// <summary>
    /// Selects a slot for SetOneHide: rmb is m_Diamond, coin is m_Gold and power is m_Power.
    /// </summary>
    public enum CoinShowType
    {
        rmb,
        coin,
        power
    }

    /// <summary>
    /// Hides a whole slot instance. Its subscriptions and cached label stay in place, and nothing
    /// in this class shows the slot again.
    /// </summary>
    public void SetOneHide(CoinShowType type)
    {
        switch (type)
        {
            case CoinShowType.coin:
                m_Gold.SetActive(false);
                break;
            case CoinShowType.power:
                m_Power.SetActive(false);
                break;
            case CoinShowType.rmb:
                m_Diamond.SetActive(false);
                break;
        }
    }
    public void SetAllAddBtnHide()
    {
        // Hides all three add buttons. A later InitButtones call shows them again for the types
        // that use one.
        m_Gold.transform.Find("AddBtn").gameObject.SetActive(false);
        m_Diamond.transform.Find("AddBtn").gameObject.SetActive(false);
        m_Power.transform.Find("AddBtn").gameObject.SetActive(false);
    }

    public void OnSetLabelType(Def.GoodsResType _type1, Def.GoodsResType _type2, Def.GoodsResType _type3)
    {
        // The previous three types are unsubscribed before the fields change, because
        // ClearButtonEvent needs the old values.
        ClearButtonEvent(m_type1);
        ClearButtonEvent(m_type2);
        ClearButtonEvent(m_type3);
        m_type1 = _type2;
        m_type2 = _type1;
        m_type3 = _type3;
        // The handlers of the types shown before are removed above, and InitButtones subscribes
        // the new types. OnDestroy only clears the types held at that moment.
        InitButtones();
    }

    /// <summary>
    /// Recounts Spar from the bag on each BagUpdateItem, using the 10,000,000 limit. The press tip
    /// set in SetLabelType is not touched here.
    /// </summary>
    private void SparChange(params object[] args)
    {
        if (m_Spar == null)
            return;
        var _item1 = BagModel.inst.GetItemBySid(Def.GoodsResType.Spar.GetHashCode().ToString());
        var count1 = _item1 == null ? 0 : _item1.count;
        if (count1 < 10000000)
        {
            if (m_Spar.gameObject.activeInHierarchy)
                TweenLabelNumber.Begin(m_Spar.gameObject, 1.0f, count1);
        }
        else
            m_Spar.text = Utils.UnitChange(count1, 7);
    }
}
