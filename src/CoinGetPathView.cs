/*
 * Shows where money can be obtained. The controller ties the view to its show and close events.
 * Awake looks up the title, mask, empty-state label, source panel and row template. Start then
 * wires the close actions and builds the title from the player's current money. It also adds one
 * row per acquisition path from the money entry of ResourceGetPathConfig. Clicking a row may first
 * set a history handler on an open hero role view, chosen by its current tab, and then runs that
 * path's own callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/**
*钱路径显示界面
*/
public class CoinGetPathController : BaseController
    {
        /// <summary>
        /// The base controller gets the view type plus the event names that open and close it.
        /// </summary>
        public CoinGetPathController()
            : base(typeof(CoinGetPathView), eEventName.CoinGetPathViewShow, eEventName.CoinGetPathViewClose)
        { }
    }
/**
 * 物品获取途径
 */
public class CoinGetPathView : BaseView
{
    UnityEngine.GameObject mMask;                   //遮罩
    Transform mContent;                             //内容

    //标题
    UnityEngine.GameObject mTitle;                  //标题
    //标题背景
    CommonItem mTitleIcon;                          //标头

    FUILabel mTitleName;                           //名字
    FUILabel mTitleHave;                           //拥有
    FUILabel mTitleNeed;                           //需求

    //装备信息
    UnityEngine.GameObject mEquipsInfo;             //装备信息
    FUILabel mEquipsInfoItem;                      //parameter物品
    UIGrid mEquipsInfoGrid;                       //grid
    //装备确定按
    FUILabel mSureBtnText;                         //确定按钮文本
    //物品来源面板
    UnityEngine.GameObject mEquipFrom;              //超值物品来源
    UnityEngine.GameObject mEquipFromGetWay;        //几种方法
    UIGrid mEquipFromGrid;                         //grid
    FUIButton mEquipFromBtnBack;                    //返回按键

    //缓存
    Transform mTranItem;
    string mItemSid;                           //道具sid
    int mItemNeedNum;                          //物品要求个数
    ItemConfig mItemConfig;                    //道具
    ItemData mItemData;                        //道具数据
    string mRoleSid;                           //英雄sid
    RoleConfig mRoleConfig;                    //英雄config     
    RoleData mRoleData;                        //英雄数据
    int mIndex;
    FUILabel Null;

    bool mCompseFlag = true;

    protected override void Awake()
    {
        base.Awake();

        string path = "Content/";
        mTitle = transform.Find(path + "Title").gameObject;
        Transform iconTra = mTitle.transform.Find("Icon");
        mTitleName = Utils.FindObj<FUILabel>(mTitle.transform,"Name");
        mTitleHave = Utils.FindObj<FUILabel>(mTitle.transform, "Have");
        mTitleNeed = Utils.FindObj<FUILabel>(mTitle.transform, "Need");

        mMask = transform.Find("Mask").gameObject;


        // This empty-state label starts hidden; ShowCoinFrom shows it when the config lists no
        // paths.
        Null = Utils.FindObj<FUILabel>(transform, path + "NULL");
        Null.gameObject.SetActive(false);
        //物品来源基本信息
        mEquipFrom = transform.Find(path + "EquipFrom").gameObject; //用途用来显示来源获取途径
        // GetWay is the row template that ShowCoinFrom clones once per path.
        mEquipFromGetWay = mEquipFrom.transform.Find("GetWay").gameObject;
        mEquipFromGrid = Utils.FindObj<UIGrid>(mEquipFrom.transform, "Scroll View/Grid");
        mEquipFromBtnBack = Utils.FindObj<FUIButton>(mEquipFrom.transform, "BtnBack");
        mSureBtnText = mEquipFromBtnBack.transform.Find("Label").GetComponent<FUILabel>();

        // The "Item" prefab from the view's transform table is the source the title icon widget is
        // built from.
        mTranItem = ViewInfo.TransfDic["Item"];

        // The icon holder is emptied first so only the CommonItem created next sits under it.
        Utils.clearChild(iconTra);
        mTitleIcon = GetWidgets<CommonItem>(mTranItem, iconTra);

        //关闭按钮
        CloseCallBack = (go) => { Close(); };
    }
    protected override void Start()
    {
        base.Start();

        mEquipFromBtnBack.OnClickCallback = OnEquipFromBtnBack;

        // A click on the mask outside the panel closes the view, just like the back button.
        UIEventListener.Get(mMask).onClick = obj =>
        {
            Close();
        };

        mSureBtnText.setText(Lang.get("CoinGetPath_sure"));

        // Both run here, after Awake has found every node they touch.
        SetCoinTittle();
        ShowCoinFrom();

    }

    void OnEquipFromBtnBack(UnityEngine.GameObject go)
    {
        Close();
    }

    void SetCoinTittle()
    {
        // The title icon is a money resource that cannot be clicked, and the need label is blanked
        // because this view has no target amount.
        mTitleIcon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, 0,true, 1) { C_IsClick = false });
        mTitleName.text = Lang.get("goodsResTypeName3");
        mTitleHave.text = Lang.get("haveCount", UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money).ToString());
        mTitleNeed.text = "";
    }

    /// <summary>
    /// 显示出物品获取途径
    /// </summary>
    void ShowCoinFrom()
    {

        mEquipFrom.SetActive(true);

        List<GetWayInfo> getways = new List<GetWayInfo>();
        // The config key is the enum's hash code as text, which for an enum equals its underlying
        // value, so a value of 5 would look up "5".
        ResourceGetPathConfig obj = GameConfig.get<ResourceGetPathConfig>(Def.GoodsResType.money.GetHashCode().ToString());
        // With no config entry the method returns early, leaving the panel shown with no rows and
        // the empty label hidden.
        if (obj == null) return;
        getways = GameUtils.GetOrginInfo(obj.originType,obj.origin,"");
        // The grid is emptied before rows are added so rows from an earlier build are not kept.
        Utils.clearChild(mEquipFromGrid.transform);
        //有获取方法就隐藏，没有显示
        if (getways == null || getways.Count <= 0)
        {
            Null.gameObject.SetActive(true);
            Log.l("此物品在配置中无获取途径");
        }
        else
        {
            Null.gameObject.SetActive(false);

            for (int i = 0; i < getways.Count; i++)
            {
                UnityEngine.GameObject item = NGUITools.AddChild(mEquipFromGrid.gameObject, mEquipFromGetWay);
                item.gameObject.SetActive(true);
                // The row is named after its index so the shared click handler can recover its
                // path from g.name; the third row is "2".
                item.name = i.ToString();
                item.GetComponent<FUIButton>().OnClickCallback = (g) =>
                {
                    // Only open paths adjust the hero role view's history, but the path callback
                    // below runs for locked paths too.
                    if (getways[Utils.StrToInt(g.name)].isOpen)
                    {
                        var mRoleView = BaseView.getView<HeroRoleView>();
                        if (mRoleView)
                        {
                            // When the cloth view's resonance subview is open, no history handler
                            // is set; otherwise the hero role tab decides which one is used.
                            ClothView clothView = Facade.getModuleView<HeroRoleController, HeroRoleView>().ClothView;
                            if (null != clothView && null != clothView.ClothGongMingView)
                            {
                            }
                            else
                            {
                                if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JINJIE_0)
                                {
                                    // The handler gets whether the hero view currently holds an
                                    // adam war view, and its show event is turned off.
                                    mRoleView.SetHistoryHandler<CompositeAndCoinViewHistoryHandler_HeroRole>(null != mRoleView.mAdamWarView);
                                    mRoleView.HistoryHandler.IsDispatchShowEvent = false;
                                }
                                else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
                                {
                                    // The cloth and micro-universe tabs pass the saved coin info
                                    // args to their handlers.
                                    mRoleView.SetHistoryHandler<CompositeAndCoinViewHistoryHandler_HeroCloth>(HeroRoleModel.inst.MCoinInfo.args);
                                    mRoleView.HistoryHandler.IsDispatchShowEvent = false;
                                }
                                else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_JB_4)
                                {
                                }
                                else if (HeroRoleModel.inst.MHeroRoleIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_XIAOYUZHOU_3)
                                {
                                    mRoleView.SetHistoryHandler<GetStardustViewHistoryHandler_CoinInfo_MicFeelRegionEvolution>(HeroRoleModel.inst.MCoinInfo.args);
                                    mRoleView.HistoryHandler.IsDispatchShowEvent = false;
                                }  
                            }


                        }
                        else if (BaseView.getView<BagItemView>() != null)
                        {
                        }
                    }
                    // Every click ends here, and the path's callback is always given true.
                    getways[Utils.StrToInt(g.name)].getWayClickCallBack(true);
                };

                string getwayIcon = getways[i].getWayIcon;
                string getwayTitle = getways[i].getWayTitle;
                string getwayWord = getways[i].getWayWord;
                item.transform.Find("Icon").GetComponent<FUITexture>().load(getwayIcon);
                item.transform.Find("Title").GetComponent<FUILabel>().text = getwayTitle;
                // The lock overlay shows on rows whose path is not open yet.
                item.transform.Find("Lock").gameObject.SetActive(!getways[i].isOpen);

                // Paths with chapter style "JY" get the remaining fight count added to their text
                // and a visible style badge; other rows hide the badge.
                if (getways[i].ChapterStyle.Equals("JY"))
                {
                    getwayWord += LevelFightNum(getways[i]);
                    item.transform.Find("Style").gameObject.SetActive(true);
                    item.transform.Find("Style").GetComponent<UISprite>().spriteName = "bg_jy_fuben";
                }
                else
                {
                    item.transform.Find("Style").gameObject.SetActive(false);//关掉
                }
                item.transform.Find("Desc").GetComponent<FUILabel>().text = getwayWord;
            }



            // Once all rows are added, the grid lays them out again and the scroll view returns to
            // its start.
            mEquipFromGrid.Reposition();
            mEquipFromGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Returns an empty string for locked paths or levels without data; otherwise it gives
    /// remaining over maximum fights, so MaxTimes 5 and Times 2 give "(3/5)".
    /// </summary>
    private string LevelFightNum(GetWayInfo getway)
    {
        string getwayFightNum = "";
        if (!getway.isOpen) return getwayFightNum;
        LevelData LData = LevelModel.inst.GetLevelDataByLevelId(getway.ID);
        if (LData != null) getwayFightNum = string.Format("({0}/{1})", LData.MaxTimes - LData.Times, LData.MaxTimes);
        return getwayFightNum;
    }

}
