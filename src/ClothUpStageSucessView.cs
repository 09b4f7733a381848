/*
 * Plays a result screen after a piece moves up in quality, comparing its old and new states and
 * listing changed stats. InitData covers one step, where the old quality is one below the current.
 * SetAutoData covers a batch, where the old quality is the current minus the model's batch count.
 * Both fill two icon slots and rebuild the stat grid with a quality row, a level-cap row and one
 * row per shared stat. Both then start a timed reveal. The confirm button appears at the reveal's
 * end, and only then does a click run the model's callback and close the parent view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothUpStageSucessView : BaseViewWidgets
{
    private Transform mTrans;

    private GameObject mEvolutionOK;

    // 进化Icon
    private GameObject mItemContent;
    private GameObject mItem1;
    private GameObject mItemPoint;
    private GameObject mItem2;

    // 属性
    private GameObject mPropInfo;
    private UIGrid mPropGrid;

    private GameObject mPropItemTemp;

    // 确定按钮
    private FUIButton mBtn;

    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;

        // Every node is found under Content. The badge, stat panel and button start hidden so the
        // reveal controls when they appear.
        string _contentPath = "Content/";
        mEvolutionOK = Utils.FindObj<Transform>(mTrans, _contentPath + "EvolutionOK").gameObject;
        mEvolutionOK.SetActive(false);

        mItemContent = Utils.FindObj<Transform>(mTrans, _contentPath + "ItemContent").gameObject;
        mItem1 = Utils.FindObj<Transform>(mItemContent.transform, "Item1").gameObject;
        mItem2 = Utils.FindObj<Transform>(mItemContent.transform, "Item2").gameObject;
        mItemPoint = Utils.FindObj<Transform>(mItemContent.transform, "Point").gameObject;

        mPropInfo = Utils.FindObj<Transform>(mTrans, _contentPath + "PropInfo").gameObject;
        mPropGrid = Utils.FindObj<UIGrid>(mPropInfo.transform, "Grid");
        mPropInfo.SetActive(false);

        mBtn = Utils.FindObj<FUIButton>(mTrans, _contentPath + "Btn");
        mBtn.gameObject.SetActive(false);

        mPropItemTemp = ViewInfo.TransfDic["propItem"].gameObject;

        // Close clicks are ignored until PropertyAnim's final delayed step sets this to true.
        mIsOver = false;

    }
    protected override void Start()
    {
        base.Start();

        mBtn.OnClickCallback = OnCloseClick;

        Audio.PlaySound("EffectUI/common_battle_victory",
            Def.AudioSoundType.UI.GetHashCode());
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void InitData()
    {
        mItem1.transform.Find("Icon").GetComponent<FUITexture>().load(
            ClothUpSucessModel.inst.StolePiece.StolePieceInfo.icon);

        // Slot 1 uses the previous quality and slot 2 the current one; for example, current
        // quality 6 gives 5 and 6. The stage sprite is "eqBack_" plus the stage number.
        int _stage = ClothModel.Inst.OnGetStage(ClothUpSucessModel.inst.StolePiece.quality - 1);
        int _plus = ClothModel.Inst.GetStolePieceStagePlusByQuality(ClothUpSucessModel.inst.StolePiece.quality - 1, true);
        mItem1.transform.Find("Stage").GetComponent<UISprite>().spriteName = "eqBack_" + _stage;
        GameUtils.SetPieceStageShow(mItem1.transform, _stage, _plus);

        mItem2.transform.Find("Icon").GetComponent<FUITexture>().load(
            ClothUpSucessModel.inst.StolePiece.StolePieceInfo.icon);
        _stage = ClothModel.Inst.OnGetStage(ClothUpSucessModel.inst.StolePiece.quality);
        _plus = ClothModel.Inst.GetStolePieceStagePlusByQuality(ClothUpSucessModel.inst.StolePiece.quality, true);
        mItem2.transform.Find("Stage").GetComponent<UISprite>().spriteName = "eqBack_" + _stage;
        GameUtils.SetPieceStageShow(mItem2.transform, _stage, _plus);

        // The grid is cleared first, so repeated calls do not stack rows. The quality and
        // level-cap rows are always the first two children.
        Utils.clearChild(mPropGrid.transform);
        // 特殊的等级操作
        var item_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
        item_.InitData("Quality", ClothUpSucessModel.inst.StolePiece.quality - 1, ClothUpSucessModel.inst.StolePiece.quality);
        // Rows are created inactive; PropertyAnim activates them one by one.
        item_.gameObject.SetActive(false);

        var itemLv_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
        itemLv_.InitData("LvLimit", ClothUpSucessModel.inst.OldMaxLv, ClothUpSucessModel.inst.NewMaxLv);
        itemLv_.gameObject.SetActive(false);

        Dictionary<string, double> oldProp_ = ClothUpSucessModel.inst.GetCurrentProp();
        Dictionary<string, double> newProp_ = ClothUpSucessModel.inst.GetNextProp();
        // Stat rows come only from keys present in both the old and new sets and allowed by
        // IsShowProp. Values are truncated to int for display, so 12.8 shows as 12.
        foreach (var item in newProp_)
        {
            if (oldProp_.ContainsKey(item.Key)&&GameUtils.IsShowProp(item.Key))
            {
                var property_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
                property_.InitData(item.Key, (int)oldProp_[item.Key], (int)newProp_[item.Key]);
                property_.gameObject.SetActive(false);
            }
        }

        mPropGrid.repositionNow = true;

        GuideDoSomething();

        HeroIconAnim();
    }
    // 批量进阶的升阶成功操作
    public void SetAutoData()
    {
        // Batch gap example: current quality 8 with StageAutoQuaily 3 gives quality 5 for slot 1
        // and the quality row.
        int _quality = ClothUpSucessModel.inst.StolePiece.quality - ClothModel.Inst.StageAutoQuaily;
        mItem1.transform.Find("Icon").GetComponent<FUITexture>().load(
            ClothUpSucessModel.inst.StolePiece.StolePieceInfo.icon);

        int _stage = ClothModel.Inst.OnGetStage(_quality);
        int _plus = ClothModel.Inst.GetStolePieceStagePlusByQuality(_quality, true);
        mItem1.transform.Find("Stage").GetComponent<UISprite>().spriteName = "eqBack_" + _stage;
        GameUtils.SetPieceStageShow(mItem1.transform, _stage, _plus);

        mItem2.transform.Find("Icon").GetComponent<FUITexture>().load(
            ClothUpSucessModel.inst.StolePiece.StolePieceInfo.icon);
        _stage = ClothModel.Inst.OnGetStage(ClothUpSucessModel.inst.StolePiece.quality);
        _plus = ClothModel.Inst.GetStolePieceStagePlusByQuality(ClothUpSucessModel.inst.StolePiece.quality, true);
        mItem2.transform.Find("Stage").GetComponent<UISprite>().spriteName = "eqBack_" + _stage;
        GameUtils.SetPieceStageShow(mItem2.transform, _stage, _plus);

        Utils.clearChild(mPropGrid.transform);
        // 特殊的等级操作
        var item_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
        item_.InitData("Quality", _quality, ClothUpSucessModel.inst.StolePiece.quality);
        item_.gameObject.SetActive(false);

        var itemLv_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
        itemLv_.InitData("LvLimit", ClothUpSucessModel.inst.OldMaxLv, ClothUpSucessModel.inst.NewMaxLv);
        itemLv_.gameObject.SetActive(false);

        Dictionary<string, double> oldProp_ = ClothUpSucessModel.inst.GetCurrentProp();
        Dictionary<string, double> newProp_ = ClothUpSucessModel.inst.GetNextProp();
        foreach (var item in newProp_)
        {
            if (oldProp_.ContainsKey(item.Key) && GameUtils.IsShowProp(item.Key))
            {
                var property_ = GetWidgets<ClothUpSucessPropItem>(mPropItemTemp.transform, mPropGrid.transform);
                property_.InitData(item.Key, (int)oldProp_[item.Key], (int)newProp_[item.Key]);
                property_.gameObject.SetActive(false);
            }
        }

        mPropGrid.repositionNow = true;

        GuideDoSomething();

        HeroIconAnim();
    }

    private bool mIsOver = false;
    private void OnCloseClick(GameObject go)
    {
        // After the reveal, the optional model callback runs before the parent view closes.
        if (mIsOver)
        {
            if (ClothUpSucessModel.inst.CallBack != null)
                ClothUpSucessModel.inst.CallBack();
            ParentView.Close();
        }
    }

    #region 新手引导

    void GuideDoSomething()
    {
    }

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // 展示英雄的所有按钮
        getView<HeroRoleView>().OnShowOrHideBtn(true);

       
    }

    /// <summary>
    /// Timeline: the badge appears at once, slot 1 at 0.2 s, the point object at 0.4 s, slot 2 at
    /// 0.6 s, and the stat rows start at 0.8 s.
    /// </summary>
    private void HeroIconAnim()
    {
        mEvolutionOK.SetActive(true);

        DelayRun(0.2f, delegate() { mItem1.SetActive(true); });
        DelayRun(0.4f, delegate() { mItemPoint.SetActive(true); });
        DelayRun(0.6f, delegate() { mItem2.SetActive(true); });
        DelayRun(0.8f, delegate() { PropertyAnim(); });
    }
    private void PropertyAnim()
    {
        mPropInfo.SetActive(true);

        int i = 0;
        int length = mPropGrid.transform.childCount;
        for (; i < length; ++i)
        {
            Transform tf = mPropGrid.transform.GetChild(i);
            // Rows are stacked 49 units apart going down, so row 0 sits at y 0 and row 3 at y
            // -147.
            tf.localPosition = new Vector3(0, 0 - 49 * i);

            // Each row appears 0.3 s after the one before it. tf is declared inside the loop, so
            // each delegate captures its own row.
            DelayRun(0.3f * i, delegate()
            {
                tf.gameObject.SetActive(true);
            });
        }

        // The button delay is 0.5 s for each row after the first, so 5 rows give 2 s while the
        // last row appears at 1.2 s. A single row gives no delay.
        DelayRun(0.5f * (length - 1), delegate()
         {
             mBtn.gameObject.SetActive(true);
             mIsOver = true;
         });

    }
}
