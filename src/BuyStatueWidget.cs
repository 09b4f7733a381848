/*
 * Shows a purchase panel for one statue part. InitView must run after Awake has cached the
 * controls; it picks the part at the given level and that part's first-star quality config, then
 * fills in the texts, the texture and the attribute list. The buy button passes three gates in
 * order: the role requirement, affordability and a model check. Only then does it send a network
 * request. On success, OnBuyPartSucess deducts the currency, raises the part's quality, refreshes
 * the model and other views through global events, and shows a success panel whose OK button hands
 * off to FeteGodView and closes this widget.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BuyStatueWidget : BaseViewWidgets
{
    private FUIButton mBuyBtn;
    private FUIButton mExitBtn;
    private FUITexture mStatueTet;
    private FUILabel mNameLab;
    private FUILabel mDescLab;
    private FUILabel mGoldLab;
    private FUILabel mPartNameLab;

    private UIGrid mGrid;
    private UIScrollView mScrollView;
    private GameObject mPrefabLab;

    private Transform mTransform;
    /// <summary>
    /// Statue chosen in InitView; every text, texture and the purchase request read from it.
    /// </summary>
    private FeteStatueData mStatueDat;
    private FeteStatuePartData mStatuePartDat;
    /// <summary>
    /// Quality config for the part's first star: consume holds the currency type at [0] and the
    /// amount at [2], and growValue holds name/value pairs for the attribute list.
    /// </summary>
    private FeteStatuePartQualityConfig mStatuePartQualityCfg;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        Transform containerTra = mTransform.Find("Container/BackGround");
        Transform leftShowTra = containerTra.Find("LeftShow");
        Transform rightShowTra = containerTra.Find("RightShow");

        mBuyBtn = rightShowTra.FindObj<FUIButton>("BuyBtn");
        mExitBtn = containerTra.FindObj<FUIButton>("ExitBtn");
        mStatueTet = leftShowTra.FindObj<FUITexture>("bg/StatueTet");
        mNameLab = leftShowTra.FindObj<FUILabel>("NameLab");
        mDescLab = rightShowTra.FindObj<FUILabel>("DescLab");
        mGoldLab = rightShowTra.FindObj<FUILabel>("Gold/Label");
        mPartNameLab = leftShowTra.FindObj<FUILabel>("LevelLab");
        mScrollView = rightShowTra.FindObj<UIScrollView>("bg/ScrollView");
        mGrid = mScrollView.transform.FindObj<UIGrid>("Grid");
        mPrefabLab = rightShowTra.Find("PrefabLab").gameObject;
    }

    protected override void Start()
    {
        base.Start();

        mExitBtn.OnClickCallback = ExitThisUiEvent;
        mBuyBtn.OnClickCallback = BuyStatueEvent;
    }

    #region 初始化界面
    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitView(FeteStatueData dat, int level = 1)
    {
        mStatueDat = dat;
        // level is 1-based: level 1 reads index 0, so level 0 or a level past the list length
        // throws.
        mStatuePartDat = mStatueDat.BasePartDataList[level - 1];       
        // Appends the text 1 to the part Sid to form the config key, e.g. Sid 3001 gives 30011.
        mStatuePartQualityCfg = mStatuePartDat.GetQualityBaseData(mStatuePartDat.Sid + "1");//第一星的属性
        mNameLab.text = GetStatueName();
        mPartNameLab.text = GetStatuePartName();
        mGoldLab.text = GetStatuePrice();
        mDescLab.text = GetStatueTypeName();
        StatueTextureShow(mStatueTet);
        UnbindAttributeAndInstance();
    }

    /// <summary>
    /// 获取神像名字
    /// </summary>
    /// <returns></returns>
    private string GetStatueName()
    { 
        return string.Format("{0}·{1}", mStatueDat.BaseRoleData.xzName, mStatueDat.BaseRoleData.name);
    }

    /// <summary>
    /// 获取配件名字
    /// </summary>
    /// <returns></returns>
    private string GetStatuePartName()
    {       
        return mStatuePartDat.BasePartData.name;
    }

    /// <summary>
    /// 获取配件价格
    /// </summary>
    /// <returns></returns>
    private string GetStatuePrice()
    {
        int price = mStatuePartQualityCfg.consume[2];
        // The price turns red when the currency that consume[0] names is short.
        if (FeteGodModel.inst.CheckCost(mStatuePartQualityCfg.consume) == 0)
            return string.Format("[5f330d]x{0}[-]", price);
        else
            return string.Format("[ff4848]x{0}[-]", price);
    }

    /// <summary>
    /// 获取装饰部位类型
    /// </summary>
    /// <returns></returns>
    private string GetStatueTypeName()
    {
        // typeName2 is expected to start with a bracketed six-character colour tag. Remove(1, 6)
        // drops the six characters after the opening bracket, and Insert puts a2642e in their
        // place. The tip text then goes before the last three characters, the closing [-]. E.g.
        // "[ffffff]Head[-]" becomes "[a2642e]Head" + tip + "[-]". A string shorter than seven
        // characters makes Remove throw.
        string str = mStatuePartQualityCfg.typeName2;
        str = str.Remove(1, 6);
        str = str.Insert(1, "a2642e");
        str = str.Insert(str.Length - 3, Lang.get("OtherResHeroRoleWidgets_tips70"));
        return str;
    }

    /// <summary>
    /// 神像贴图显示
    /// </summary>
    /// <param name="target">显示到那个UI控件</param>
    private void StatueTextureShow(FUITexture target)
    {
        string texStr = mStatueDat.BaseData.icon + "1";
        // The callback can run after the widget is gone; Unity's bool test on this is false for a
        // destroyed object, so MakePixelPerfect is then skipped.
        target.load(texStr, () =>
        {
            if (this) target.MakePixelPerfect();
        });
    }

    /// <summary>
    /// 配件属性显示
    /// </summary>
    private void UnbindAttributeAndInstance()
    {
        string[][] attrArr = mStatuePartQualityCfg.growValue;
        if (attrArr == null)
            return;
        // Old rows are cleared first so calling InitView again does not stack a second set of
        // attribute labels.
        Utils.clearChild(mGrid.transform);
        for (int i = 0; i < attrArr.Length; i++)
        {
            // Physical and magic attack strength entries are left out; every other pair becomes
            // one cloned row showing the localized name and +value.
            if (attrArr[i][0].Equals("PAttackStrength") || attrArr[i][0].Equals("MAttackStrength"))
            {
                continue;
            }
            GameObject obj = NGUITools.AddChild(mGrid.gameObject, mPrefabLab);
            obj.GetComponent<FUILabel>().text = string.Format("[5f330d]{0}[-]  [26960c]+{1}[-]", Lang.get(attrArr[i][0]), attrArr[i][1]);
            obj.SetActive(true);
        }
        mGrid.Reposition();
    }
    #endregion

    #region 事件
    /// <summary>
    /// 购买神像配件成功显示
    /// </summary>
    private void TheStatueToBuySuccess()
    {
        // The success panel is looked up on every call, and its OK callback is reassigned each
        // time, so only the latest closure runs.
        Transform buySuccess = mTransform.Find("Container/BackGround/BuyScuess");
        
        FUITexture texture = buySuccess.FindObj<FUITexture>("bg/StatueTet");
        StatueTextureShow(texture);

        FUILabel nameLab = buySuccess.FindObj<FUILabel>("NameLab");
        nameLab.text = GetStatueName();
        nameLab = buySuccess.FindObj<FUILabel>("TypeNameLab");
        nameLab.text = GetStatuePartName();

        FUIButton okBtn = buySuccess.FindObj<FUIButton>("OKBtn");
        okBtn.OnClickCallback = (GameObject go) =>
        {
            buySuccess.gameObject.SetActive(false);        
            FeteGodView feteView = BaseView.getView<FeteGodView>();
            feteView.OnStatueAttributeWidget(mStatueDat);
            ExitThisUiEvent(null);
        };
        buySuccess.gameObject.SetActive(true);
    }

    /// <summary>
    /// 购买金币
    /// </summary>
    private void OpenBuyGoldView()
    {
        // The handler rewrites the price label when the gold panel closes, so the price colour
        // follows the new balance.
        GlobalEvent.add(eEventName.GoldPointingClose, (msg) =>
        {
            mGoldLab.text = GetStatuePrice();
        }, true);

        GameUtils.ShowCoinGetPath(true);
    }

    /// <summary>
    /// 购买配件
    /// </summary>
    private void OnBuyPartSucess()
    {
        // Only money and rmb are deducted locally; item, coinArena, exp and any other type leave
        // the local balance unchanged here.
        switch ((Def.GoodsResType)mStatuePartQualityCfg.consume[0])
        {
            case Def.GoodsResType.item:
                break;
            case Def.GoodsResType.coinArena:
                break;
            case Def.GoodsResType.exp:
                break;
            case Def.GoodsResType.money:
                //金币
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, mStatuePartQualityCfg.consume[2]);
                break;
            case Def.GoodsResType.rmb:
                //钻石
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mStatuePartQualityCfg.consume[2]);
                break;
        }

        // The following steps keep this order: FeteTempData is rebuilt before the refresh event
        // that carries it and before UpDateRolesFight, which reads it.
        mStatueDat.SetPartData(mStatuePartDat.Sid, mStatuePartDat.Quality + 1, true); //加 1 是设置下个品质
        FeteGodModel.inst.UpdatePropInfo();
        FeteGodModel.inst.FeteTempData = FeteGodModel.inst.GetTempleData(mStatueDat.TempleSid); //更新神殿和神象数据
        GlobalEvent.dispatch(eEventName.FeteGodViewRefresh);
        GlobalEvent.dispatch(eEventName.FeteTempleWidgetsRefresh, FeteGodModel.inst.FeteTempData);
        UpDateRolesFight();
        TheStatueToBuySuccess();
    }
    
    /// <summary>
    /// 刷新英雄战斗力
    /// </summary>
    private void UpDateRolesFight()
    {
        Log.l("==============>>刷新英雄战斗力");
        FeteGodModel.inst.UpdateRolesFight(FeteGodModel.inst.FeteTempData);
    }
    #endregion

    #region 点击事件
    private void ExitThisUiEvent(GameObject go)
    {
        Close();
    }

    private void BuyStatueEvent(GameObject go)
    {
        MonoBehaviour.print(Lang.get("ScriptLang_573"));
        if (mStatuePartQualityCfg.isCheckHasRole && !mStatueDat.IsHasRole)//有些配件需要拥有神象激活
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeteGod_MustHasRole", mStatueDat.BaseRoleData.name, Lang.get("buy")), Vector3.zero);
            return;
        }
        // The check skips an empty consume array; CheckCost gives 1 only when the currency type is
        // gold and the price is above the gold held.
        if (mStatuePartQualityCfg.consume.Length != 0 && FeteGodModel.inst.CheckCost(mStatuePartQualityCfg.consume) == 1)//金币不够则弹框提示是否购买
        {
            OpenBuyGoldView();//购买金币
            return;
        }
        // The request is sent only after the role and cost gates pass and this model check returns
        // true; OnBuyPartSucess runs as its completion callback.
        if (FeteGodModel.inst.CheckStatuePartBuyOrLevelUp2(mStatuePartDat, mStatueDat.BaseData.roleId, true))
        {
            GameNetBase.getNet<FeteBuyPartNet>().RequsetBuyPart(mStatueDat.TempleSid, mStatueDat.Sid, mStatuePartDat.Sid, 0, OnBuyPartSucess);
        }
    }
    #endregion
}
