/*
 * Lists the rewards for a qualification rank-up and performs it. Start fills a scroll list from
 * HeroRoleModel.inst.QualificationsUpAwardList: Init events create rows and UpdateItem events
 * refill existing ones. Clicking up records the hero's power, qualification and shown stats, then
 * calls GetUpInfo on the server. It applies the awards and material costs locally and reloads bag
 * data. Finally it opens RisesAptitudView with the before and after values and closes itself and
 * its parent view.
 */
using UnityEngine;
using System.Collections.Generic;
using static Def;

public class QualificationsUpRuleWidget : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTips1;
    private FUILabel mTips2;
    private FUIScrollView mScroll;
    private FUIButton mCloseBtn;
    private FUIButton mUpBtn;
    private GameObject mItem;
    private Transform mCommonItem;

    private RoleData mRoleData;
    private string mRoleSid;
    /// <summary>
    /// Start points this at the model's award list, so row indexes refer into that list.
    /// </summary>
    private List<AwardData> mData = new List<AwardData>();

    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");

        mTips1 = mContent.Find("tips1").GetComponent<FUILabel>();
        mTips2 = mContent.Find("tips2").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mUpBtn = mContent.Find("upBtn").GetComponent<FUIButton>();
        mItem = mContent.Find("item").gameObject;

        mRoleData = HeroRoleModel.inst.mRoleData;
        // Holds the Sid read at Awake; the up flow uses it to fetch the refreshed role data after
        // the upgrade.
        mRoleSid = mRoleData.baseData.Sid;
    }

    protected override void Start()
    {
        base.Start();
        mUpBtn.OnClickCallback = OnUpClick;
        mCloseBtn.OnClickCallback = OnCloseClick;

        mCommonItem = RootView.ViewInfo.DicGet("Item");

        InitStaticLabel();

        // The handlers are registered before reLoad so the first rows are built through them.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, new GameEventHandler(OnInitItem));
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, new GameEventHandler(OnUpdateItem));

        mData = HeroRoleModel.inst.QualificationsUpAwardList;
        mScroll.reLoad(mData.Count);
    }

    //初始化静态文本
    void InitStaticLabel()
    {
        mTips1.setText(Lang.get("QualificationsUp_tips2"));
        mTips2.setText(Lang.get("QualificationsUp_tips3"));
    }

    /// <summary>
    /// 滑动列表初始化
    /// </summary>
    /// <param name="args"></param>
    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject Item = NGUITools.AddChild(mScroll.gameObject, mItem);
        Item.SetActive(true);

        AwardData data = mData[index];
        
        RefreshItem(data,Item.transform);

        // The created row is stored at its index in the scroll view's node list.
        mScroll.nodeList[index] = Item;
    }


    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        AwardData data = mData[index];
        RefreshItem(data, go.transform);
    }

    void RefreshItem(AwardData data, Transform item)
    {
        // Clears the row's old children first so a reused row does not stack a second CommonItem.
        Utils.clearChild(item);

        CommonItem commonItem = this.GetWidgets<CommonItem>(mCommonItem, item);
        ItemUtils.LoadAwardItem(commonItem, data, new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Scroll = true,
            C_Size = 0.85f
        });
    }

    /// <summary>
    /// 点击升级
    /// </summary>
    void OnUpClick(GameObject go)
    {
        //刷新升级的传值 放在升级成功后
        QualificationsUpData data = new QualificationsUpData();
        data.heroId = mRoleData.Sid;
        data.lastFighting = mRoleData.Fighting;
        // Old values are taken before the request, because mRoleData is replaced later.
        // Qualification is base Aptitude plus AddQualifications, e.g. 10 + 2 = 12.
        data.lastQualifications = mRoleData.baseData.Aptitude.ToInt() + mRoleData.AddQualifications;
        QualificationsUpConfig config = GameConfig.get<QualificationsUpConfig>(mRoleData.Sid);
        // The star config key is Sid joined with Star, e.g. "1001" and 3 give "10013".
        RoleStarConfig mRoleStarConfig = GameConfig.get<RoleStarConfig>(mRoleData.Sid + mRoleData.Star);
        for (int j = 0; j < config.showProps.Length; j++)
        {
            QualificationsUpPropData qdata = new QualificationsUpPropData();
            qdata.propName = Lang.get(config.showProps[j]);
            // upProp holds one row per qualification rank; the value is read from the current
            // rank's row.
            qdata.lastValue = GameUtils.getArrPropValue(mRoleStarConfig.upProp[mRoleData.AddQualifications], config.showProps[j]).ToDouble();
            data.propList.Add(qdata);
        }

        //升级接口
        GameNetBase.getNet<QualificationsUpNet>().GetUpInfo(mRoleSid.ToInt(), delegate
        {
            //条件满足 升级
             //升级成功，发奖励，扣材料
            if (HeroRoleModel.inst.QualificationsUpAwardList.Count > 0)
                ItemUtils.AddAwards(HeroRoleModel.inst.QualificationsUpAwardList);

            // mRoleData is still the pre-upgrade object here, so this is the cost of the rank just
            // bought.
            List<AwardData> consumeData = ItemUtils.ConvertToList(config.needProp[mRoleData.AddQualifications]);
            ItemUtils.ConsumeAwards(consumeData);

            //基础接口
            GameNetBase.getNet<QualificationsUpNet>().BagNetInit(delegate
            {
                var mMode = HeroRoleModel.inst;
                // Replaces the model's role data with the bag's fresh copy and updates this field
                // too, so the reads below see the new rank.
                mMode.mRoleData = BagModel.inst.GetRoleDataBySid(mRoleSid);
                this.mRoleData = mMode.mRoleData;
                mRoleData.OnUpdateProp(ePropType.All);    

                //开启升级界面--同时刷新界面数据
                this.GetWidgets<RisesAptitudView>("HeroQualificationsUpView/RisesAptitudView", delegate(RisesAptitudView view)
                {
                    data.newFighting = mRoleData.Fighting;
                    data.newQualifications = mRoleData.baseData.Aptitude.ToInt()+mRoleData.AddQualifications;
                    for (int i = 0; i < data.propList.Count; i++)
                    {
                        // propList was filled in showProps order, so index i matches showProps[i];
                        // new values come from the row for the new AddQualifications.
                        data.propList[i].newValue = GameUtils.getArrPropValue(mRoleStarConfig.upProp[mRoleData.AddQualifications], config.showProps[i]).ToDouble();
                    }

                    view.SetData(data);
                    Close();
                    // Closes this widget and then its parent view once the result view has its
                    // data.
                    ParentView.Close();                    
                },RootView.transform,false);
            });            
                       
        });
    }

    /// <summary>
    /// 关闭
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        Close();
    }
}
