/*
 * Shows the star-lowering panel for one feel region. It puts the current and resulting star levels
 * side by side, lists the items and RMB the step costs, and offers a confirm button. Awake locates
 * the widgets, and then InitDownStarView stores the role, the region data and the up-star view
 * before InitBackInfo fills the panel. OnLowerStar checks RMB locally and sends the request
 * through FeelRegionNet. When the server returns an award list, outburstLv drops by one and
 * OnLowerStarSuccess charges the RMB, shows the awards, and then either closes the panel or
 * redraws it along with the linked up-star view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FeelRegionLowerStarView:BaseViewWidgets
{

    FUIButton OkBtn;
    UILabel evolutionNeedGoldCount;
    UILabel backUiLabel;
    FUILabel starDownDesc;
    Transform contentRoot;
    FUITexture mPiece1;
    GameObject   mInfo;
    UILabel stolePieceName;
    Transform mPiece1Root;
    Transform mPiece2Root;
    Transform mPieceItem;
    FeelItem eCurrentFeelItem;
    FeelItem eNextFeelItem;
    GameObject mItem;
    UIGrid mGrid;
    FUIButton closeButton;

    protected override void Awake()
    {
        base.Awake();
        // Every later lookup except the close button is resolved under ContentRoot/root, so the
        // prefab hierarchy must match these paths.
        contentRoot = Utils.FindObj<Transform>(transform, "ContentRoot/root");
        evolutionNeedGoldCount = Utils.FindObj<UILabel>(contentRoot, "NeedMoney");
        OkBtn = Utils.FindObj<FUIButton>(contentRoot , "OkBtn");
        OkBtn.transform.Find("Label").GetComponent<UILabel>().text = Lang.get("clothPieceStarDown_btn");
        closeButton = Utils.FindObj<FUIButton>(transform, "CloseBtn");
        mPiece1Root = Utils.FindObj<Transform>(contentRoot, "Top/Piece1");
        mPiece2Root = Utils.FindObj<Transform>(contentRoot, "Top/Piece2");
        mInfo = contentRoot.Find("Info").gameObject ;
        mPiece1   = Utils.FindObj<FUITexture>(contentRoot, "Top/Piece1");
        mItem = contentRoot.Find("ItemInfo/ItemIcon").gameObject ;
        mGrid = Utils.FindObj<UIGrid>(contentRoot, "ItemInfo/Scroll View/Grid");
        stolePieceName = Utils.FindObj<UILabel>(contentRoot, "Top/PieceName");
        backUiLabel = Utils.FindObj<UILabel>(contentRoot, "needitem");
        backUiLabel.text = Lang.get("FeelLowerStarDown");
        starDownDesc = Utils.FindObj<FUILabel>(mInfo.transform, "descLabel");
        starDownDesc.setText(Lang.get("FeelLowerStarDown_Desc"));
    }

    protected override void Start()
    {
        base.Start();
        closeButton.OnClickCallback = go => { Close(); };
        OkBtn.OnClickCallback = OnLowerStar;
    }

    private FeelRegionData m_feelRegionData;
    private FeelRegionUpStarView m_feelRegionUpStarView;
    private RoleData roleData;

    /// <summary>
    /// The up-star view passed in here is refreshed after every successful lowering.
    /// </summary>
    public void InitDownStarView(RoleData roleData, FeelRegionData feelRegionData, FeelRegionUpStarView feelRegionUpStarView)
    {
        this.roleData = roleData;
        m_feelRegionData = feelRegionData;
        m_feelRegionUpStarView = feelRegionUpStarView;
        InitBackInfo();
    }

    /// <summary>
    /// Redraws the panel from m_feelRegionData and runs again after each successful lowering while
    /// stars remain; with no data set it returns before drawing anything.
    /// </summary>
    public void InitBackInfo()
    {
        if (m_feelRegionData == null)
            return ;

        // At zero stars there is nothing to lower, so the confirm button is hidden while the rest
        // of the panel still draws.
        if (m_feelRegionData.outburstLv <= 0)
        {
          OkBtn.gameObject.SetActive(false);
        }
        stolePieceName.text = m_feelRegionData.baseData.name;
        // The two FeelItem widgets are created only on the first pass and reused on later
        // refreshes, the current one under Piece1 and the next one under Piece2.
        if (eCurrentFeelItem == null)
        {
            Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
            {
                eCurrentFeelItem = GetWidgets<FeelItem>(go.transform, mPiece1Root);
            });
        }
        if (eNextFeelItem == null)
        {
            Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (go, info) =>
            {
                eNextFeelItem = GetWidgets<FeelItem>(go.transform, mPiece2Root);
            });
        }

        string lv = MicrocosmModel.inst.GetCurrentFeelEvoLv(m_feelRegionData).ToString();
        // Both previews share the evolution level and stage and differ only in star, so outburstLv
        // 3 shows 3 on the left and 2 on the right; only the left one hides its stage when stage
        // is 0.
        eCurrentFeelItem.Load(new FeelItemInfo()
        {
            cfg = m_feelRegionData.baseData,
            lv = lv,
            star = m_feelRegionData.outburstLv,
            stage = m_feelRegionData.stage,
            size = 0.95f,
            hideStage = m_feelRegionData.stage == 0
        });

        eNextFeelItem.Load(new FeelItemInfo()
        {
            cfg = m_feelRegionData.baseData,
            lv = lv,
            star = m_feelRegionData.outburstLv - 1,
            stage = m_feelRegionData.stage,
            size = 0.95f
        });
        // Old cost icons are removed first so repeated refreshes do not stack them in the grid.
        Utils.clearChild(mGrid.transform);
        if (m_feelRegionData.outburstLv > 0)
        {
            // The consume table is chosen by the role's AddQualifications value, and the row by
            // outburstLv - 1, so star 3 reads row index 2.
            string consumeId = m_feelRegionData.baseData.consume[roleData.AddQualifications];
            FeelRegionConsumeConfig cfg = GameConfig.get<FeelRegionConsumeConfig>(consumeId);
            if (cfg == null)
                return;

           
            var consume = cfg.consume[m_feelRegionData.outburstLv - 1];
            // Each consume entry is an array whose element 1 is read as the ItemConfig key and
            // element 2 as the count.
            for (int i = 0; i < consume.Length; i++)
            {
                CommonItem item = GetWidgets<CommonItem>(ViewInfo.TransfDic["Item"], mGrid.transform);
                ItemConfig itemCfg = GameConfig.get<ItemConfig>(consume[i][1].ToString());
                if (itemCfg != null)
                {
                    int count = Utils.StrToInt(consume[i][2]);
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemCfg, count, "", false)
                    {
                        C_Size = 0.8f,
                        I_Percent_Num  = count.ToString(),
                        C_IsClick = true,
                        C_ShowTips = true,
                    });
                }
            }
        }

        // The RMB cost uses the same outburstLv - 1 index into lowerStarRmbConsume and stays 0 at
        // zero stars.
        int evolutionNeedRMB = 0;
        
        if (m_feelRegionData.outburstLv > 0)
        {
	        evolutionNeedRMB = m_feelRegionData.baseData.lowerStarRmbConsume[m_feelRegionData.outburstLv - 1];
        }
        
        // NGUI colour tags wrap the number: the first colour when the player's RMB is below the
        // cost, the second otherwise.
        if (evolutionNeedRMB > UserInfoModel.inst.RMB)
        {
            evolutionNeedGoldCount.text = "[FF0033]" + evolutionNeedRMB + "[-]";
        }
        else
        {
            evolutionNeedGoldCount.text = "[5f330d]" + evolutionNeedRMB + "[-]";
        }
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Repeats the star and RMB checks locally so the request is sent only when the player can pay;
    /// on a shortfall a message box opens whose OK button leads to recharge.
    /// </summary>
    void OnLowerStar(GameObject obj)
    {
        if (m_feelRegionData.outburstLv <= 0)
            return ;
        if (m_feelRegionData.baseData.lowerStarRmbConsume[m_feelRegionData.outburstLv - 1] > UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("clothPieceStarDown_RMBNotEnough"),
                btns = Lang.get("cancelOrRecharge"),
                callback = (int types2, object[] args2) =>
                {
                    if (types2 != MessageBoxType.OK)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxClose);
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.ReChargeShow);
                    }
                }
            });
        }
        else
            GameNetBase.getNet<FeelRegionNet>().FeelLowerStar(roleData.Sid, m_feelRegionData.baseData.id, m_feelRegionData.baseData.index,
                (msg) =>
                {
                    // An r_ok reply carries a msg value that is either a refusal string or an
                    // array of awards, and only the array counts as success.
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        ErlType type = msg.getValue("msg");
                        string msgStr = type.getValueString();
                        if (msgStr == "consume_not_enough")
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("clothPieceStarDown_RMBNotEnough"));
                        }
                        else if (msgStr == "min_star")
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FeelLowerMinStar"));
                        }
                        else if (type is ErlArray)
                        {
                            List<AwardData> datas = new List<AwardData>();
                            ErlArray array = type as ErlArray;
                            for (int i = 0; i < array.Value.Length; i++)
                            {
                                AwardData data = new AwardData(array.Value[i] as ErlArray);
                                datas.Add(data);
                            }
                            // The local star count drops only after awards arrive, and before
                            // OnLowerStarSuccess reads it.
                            m_feelRegionData.outburstLv --;//回退星级
                            OnLowerStarSuccess(datas);
                        }
                    }
                });
    }

    /// <summary>
    /// Runs after outburstLv has been decremented, so indexing with the new value charges the same
    /// entry that was checked: from 3 stars the check read index 2, and at 2 stars this reads index
    /// 2 too.
    /// </summary>
    public void OnLowerStarSuccess(List<AwardData> datas)
    {
        UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, m_feelRegionData.baseData.lowerStarRmbConsume[m_feelRegionData.outburstLv]);
        CommonGetAwardView showViw =
            GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["getAward"], transform.parent);
        // The model and views refresh only when the award popup finishes.
        showViw.ShowAwards(datas, () =>
        {
            MicrocosmModel.inst.UpdateFeelRegionFightData(roleData.Sid);
            roleData.OnUpdateProp(Def.ePropType.Microcosm);
            // At 0 stars nothing can be lowered further, so the panel closes instead of redrawing.
            if (m_feelRegionData.outburstLv == 0)
                Close();
            else
                InitBackInfo();//刷新左下功法信息
            m_feelRegionUpStarView.RefreshUI();//刷新底部功法底部升级信息
            GlobalEvent.dispatch(eEventName.FeelRegionRefresh);
        });
    }
}
