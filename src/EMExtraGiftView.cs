/*
 * Shows the extra gift rewards of one elite stage as two rows, one for the first win and one for
 * three stars, and lets the player claim each from the server. Showing the widget rebuilds
 * everything from the public levelData: the title, the left and right neighbour arrows, and the
 * rows built from LevelModel's gift data for that stage. The arrows swap levelData for a
 * neighbouring stage and rebuild the same way. A successful claim marks the gift data as taken,
 * stores it back in LevelModel and opens the shared award popup. Icon loads report to a
 * per-rebuild async combiner, whose completion finishes a handle on the widget's own combiner.
 */
using System.Collections.Generic;
using UnityEngine;

//聚义大厅--精英关卡--礼包
public class EMExtraGiftView : BaseViewWidgets
{

    /// <summary>
    /// One reward row: which condition it stands for, its localized title, the stage's gift data
    /// and the shared reward config it reads from.
    /// </summary>
    public class LevelConditionData
    {
        public LevelConditionType type;
        public string title;
        public StageExtraGiftData data;
        public StageExtraAwardsConfig temp;
        /// <summary>
        /// Picks the reward list from the shared config by condition type: first win reads
        /// oneWinAwards and three stars reads starAwards. Each inner array describes one award
        /// icon. Any other type yields null.
        /// </summary>
        public string[][] awards
        {
            get
            {
                if (type == LevelConditionType.LCT_首胜)
                {
                    return temp.oneWinAwards;
                }
                else if (type == LevelConditionType.LCT_3星)
                {
                    return temp.starAwards;
                }
                return null;
            }
        }
    }

    public enum LevelConditionType
    {
        LCT_首胜,
        LCT_3星
    }

    private GameObject awardItem;//奖品图标
    private Transform Item;//奖品预设
    private Transform GetAward;//获得奖品
    private UIPanel m_panel;//界面管理

    private UIPanel gearsPanel;

    /// <summary>
    /// Long-lived combiner for the whole widget; each updateUI call adds one handle to it, which
    /// finishes when that call's own combiner completes.
    /// </summary>
    private AsyncCombiner mCombiner;

    private FUIButton BackButtonSprite;//关闭
    private FUIButton LBtn;
    private FUIButton RBtn;
    private Vector3 mLPos;
    private Vector3 mRPos;


    private GameObject RootNode;//条件列表父物体
    private Transform TitleLabel;
    public LevelData levelData;
    private LevelData upData;
    private LevelData downData;

    /// <summary>
    /// Arrow positions captured once in Init, before any tween runs, so each rebuild can return the
    /// arrows to their layout position before restarting the bounce.
    /// </summary>
    private Vector3 LBeginVec3;
    private Vector3 RBeginVec3;

    /// <summary>
    /// Gift data of the stage currently shown; replaced on each rebuild.
    /// </summary>
    StageExtraGiftData giftData;

    protected override void Awake()
    {
        base.Awake();
        m_panel = gameObject.GetComponent<UIPanel>();
        mCombiner = new AsyncCombiner();
    }

    public override void Init()
    {
        base.Init();
        TitleLabel = transform.Find("Content/TopBGSprite/TitleLabel");
        gearsPanel = transform.Find("Content/gears").GetComponent<UIPanel>();
        RootNode = transform.Find("Content/gears/RootNode").gameObject;
        // The row, award icon and award popup templates come from the root view's named-transform
        // table rather than from this widget's hierarchy.
        Item = RootView.ViewInfo.TransfDic["Item"];
        GetAward = RootView.ViewInfo.TransfDic["GetAward"];
        awardItem = RootView.ViewInfo.TransfDic["EMExtraGiftItem"].gameObject;
        BackButtonSprite = transform.Find("Content/BackButtonSprite").GetComponent<FUIButton>();
        BackButtonSprite.OnClickCallback = (arg0) =>
        {
            Close();
        };
        LBtn = find<FUIButton>(transform, "Content/L");
        RBtn = find<FUIButton>(transform, "Content/R");
        mLPos = LBtn.transform.localPosition;
        mRPos = RBtn.transform.localPosition;
        // Replaces the callback assigned above, so a click both closes the widget and dispatches
        // EMExtraGiftViewClose.
        BackButtonSprite.GetComponent<FUIButton>().OnClickCallback = (arg0) =>
        {
            Close();
            GlobalEvent.dispatch(eEventName.EMExtraGiftViewClose);
        };
        LBeginVec3 = LBtn.transform.localPosition;
        RBeginVec3 = RBtn.transform.localPosition;
        // Arrows start hidden; LRBtnControll shows them only when a neighbouring stage exists.
        LBtn.gameObject.SetActive(false);
        RBtn.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
    }

    #region Widget数据填充

    private void initWidget()
    {
        updateUI();
    }

    private void updateUI()
    {

        // A fresh combiner per rebuild collects one handle per award icon; when it completes, it
        // finishes the handle taken from mCombiner, tying this rebuild's loading into the
        // widget-level combiner.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(mCombiner.CreateAsyncHandle().Finish);
        // levelData must be set before the widget is shown, because every part of the rebuild
        // reads it.
        TitleLabel.GetComponent<UILabel>().text = levelData.Name;

        LRBtnControll();

        giftData = LevelModel.inst.getStageExtraGiftData(levelData.Id);//当前关卡的额外礼包数据
        // Local alias captured by the claim callbacks, so a response updates the gift data of the
        // stage it was requested for even if giftData is later replaced by arrow navigation.
        StageExtraGiftData stageGiftData = giftData;

        // The rows from the previous stage are cleared first, so with no gift data, or no reward
        // config, the list is left empty.
        Utils.clearChild(RootNode.transform);
        if (giftData == null)
        {
            return;
        }
        StageExtraAwardsConfig stageTemp = giftData.stageTemp;//关卡领取奖品的条件
        if (stageTemp==null)
            return;
        // Exactly two rows are built, first win and then three stars, and both share the same
        // config and gift data.
        List<LevelConditionData> conditions = new List<LevelConditionData>();
        LevelConditionData condition = new LevelConditionData();
        condition.title = Lang.get("Level_em_one_win");
        condition.temp = stageTemp;
        condition.data = giftData;
        condition.type = LevelConditionType.LCT_首胜;
        conditions.Add(condition);

        LevelConditionData condition2 = new LevelConditionData();
        condition2.title = Lang.get("Level_em_one_star");
        condition2.temp = stageTemp;
        condition2.data = giftData;
        condition2.type = LevelConditionType.LCT_3星;
        conditions.Add(condition2);

        for (int k = 0; k < conditions.Count; k++)
        {

            Transform item = AddChild(RootNode, awardItem).transform;
            item.name = k.ToString();
            // Rows stack downward 180 units apart: row 0 sits at y 0 and row 1 at y -180.
            item.localPosition = new Vector3(0, -180 * k, 0);

            FUILabel titleLabel = item.Find("TitleLabel").GetComponent<FUILabel>();
            FUILabel getButtonLabel = item.Find("GiftBGSprite/GetButtonSprite/GetButtonLabel").GetComponent<FUILabel>();
            GameObject GetTagSprite = item.Find("GiftBGSprite/GetTagSprite").gameObject;
            GameObject NoGetTagSprite = item.Find("GiftBGSprite/NoGetTagSprite").gameObject;
            GameObject itemNode = item.Find("GiftBGSprite/RootNode").gameObject;
            UITable itemTable = itemNode.GetComponent<UITable>();
            FUIButton GetButtonSprite = item.Find("GiftBGSprite/GetButtonSprite").GetComponent<FUIButton>();

            titleLabel.text = conditions[k].title;

            for (int t = 0; t < conditions[k].awards.Length; t++)
            {
                // One handle per icon; its Finish is handed to the loader as the completion call,
                // so the combiner knows when every icon has loaded.
                AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
                CommonItem cii = GetWidgets<CommonItem>(Item, itemNode.transform);
                ItemUtils.LoadAwardItem(cii, conditions[k].awards[t], new GeneralCommonInfo
                {
                    C_IsClick = true,
                    C_Size = 0.8f,
                    C_Scroll = true,
                    C_CompleteCall = handle.Finish
                }, (_go, info) =>
                {
                    // Each loaded icon asks the table to lay out again, so icons arriving in any
                    // order end up arranged.
                    itemTable.repositionNow = true;
                });
            }
            // All three state markers are hidden first, and then at most one is shown below,
            // depending on star progress and claim state.
            GetButtonSprite.gameObject.SetActive(false);
            GetTagSprite.gameObject.SetActive(false);
            NoGetTagSprite.gameObject.SetActive(false);
            if (conditions[k].type == LevelConditionType.LCT_首胜)
            {
                // Any star means the stage has been won at least once. For example, with Star 2
                // the first-win row shows the claim button or the claimed tag, while the
                // three-star row shows the not-reached tag.
                if (levelData.Star > 0)
                {
                    if (giftData.isGetOneWin)
                    {
                        GetTagSprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        GetButtonSprite.gameObject.SetActive(true);
                        GetButtonSprite.OnClickCallbackEnabledBtn = (arg0) =>
                        {
                            // Argument 0 asks the server for the first-win reward; the stage id is
                            // held as a string and parsed here.
                            GameNetBase.getNet<ChapterNet>().GetGainExtraAward(int.Parse(levelData.Id), 0, param =>
                            {
                                
                      
                                // An empty award list leaves the row unchanged, so the button
                                // stays and can be pressed again.
                                if (param.Count>0)
                                {
                                    Audio.PlaySound("EffectUI/common_get_goods");
                                    // The Unity null check skips the row update if the row object
                                    // was destroyed, for example by a rebuild, while the flag and
                                    // model update below still run.
                                    if (GetTagSprite != null)
                                    {
                                        GetTagSprite.gameObject.SetActive(true);
                                        GetButtonSprite.gameObject.SetActive(false);
                                    }
                                    stageGiftData.isGetOneWin = true;
                                    // Writes the claimed flag back to LevelModel so later rebuilds
                                    // show this stage's reward as claimed.
                                    LevelModel.inst.AddEMStageExtraGiftData(stageGiftData);
                                    // The award popup is created under the root view's levelLoad
                                    // node and shows what the server returned.
                                    CommonGetAwardView getAvardView = GetWidgets<CommonGetAwardView>(GetAward, RootView.transform.Find("levelLoad"));
                                    getAvardView.ShowAwards(param);
                                }
                            });
                
                        };
                    }
                }
                else
                {
                    NoGetTagSprite.SetActive(true);
                }

            }
            else if (conditions[k].type == LevelConditionType.LCT_3星)
            {
                // The star reward needs the full three stars; lower star counts show the
                // not-reached tag.
                if (levelData.Star >= 3)
                {
                    if (giftData.isGetStar)
                    {
                        GetTagSprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        GetButtonSprite.gameObject.SetActive(true);
                        GetButtonSprite.OnClickCallbackEnabledBtn = (arg0) =>
                        {

                            // Argument 1 selects the three-star reward; the response handling
                            // mirrors the first-win branch but sets isGetStar.
                            GameNetBase.getNet<ChapterNet>().GetGainExtraAward(int.Parse(levelData.Id), 1, param =>
                            {
                                if (param.Count>0)
                                {
                                    Audio.PlaySound("EffectUI/common_get_goods");
                                    if (GetTagSprite != null)
                                    {
                                        GetTagSprite.gameObject.SetActive(true);
                                        GetButtonSprite.gameObject.SetActive(false);
                                    }
                                    stageGiftData.isGetStar = true;
                                    LevelModel.inst.AddEMStageExtraGiftData(stageGiftData);
                                    CommonGetAwardView getAvardView = GetWidgets<CommonGetAwardView>(GetAward, RootView.transform.Find("levelLoad"));
                                    getAvardView.ShowAwards(param);
                                }
                               
                            });
                        };
                    }

                }
                else
                {
                    NoGetTagSprite.SetActive(true);
                }
            }
        }

        // Comes after the loop so that every award handle of this rebuild already exists on the
        // combiner.
        combiner.RefreshAsyncHandles();
    }

    #endregion


    protected override void OnShow()
    {
        base.OnShow();
        initWidget();
    }




    //左右按钮控制
    private void LRBtnControll()
    {
        // Returns the arrows to their Init positions before TweenPosition.Begin, so the 20-unit
        // outward bounce is measured from the layout position rather than from wherever the
        // previous tween stopped.
        LBtn.transform.localPosition = LBeginVec3;
        RBtn.transform.localPosition = RBeginVec3;
        // Each arrow bounces 20 units outward over 0.8 seconds in ping-pong; the tweens stay
        // disabled unless a neighbour is found below.
        TweenPosition lTween = TweenPosition.Begin(LBtn.gameObject, 0.8f, new Vector3(LBeginVec3.x - 20, LBeginVec3.y, 0));
        TweenPosition rTween = TweenPosition.Begin(RBtn.gameObject, 0.8f, new Vector3(RBeginVec3.x + 20, RBeginVec3.y, 0));
        lTween.style = UITweener.Style.PingPong;
        rTween.style = UITweener.Style.PingPong;
        lTween.enabled = false;
        rTween.enabled = false;
        // With no current chapter, both arrows keep their earlier visibility.
        if (LevelModel.inst.CurrentChapterData != null)
        {
            // Neighbouring stages are searched among these scene child types, and boss stages
            // count only in the JY and EM styles.
            Dictionary<string, Def.eSceneChildType> types = new Dictionary<string, Def.eSceneChildType>();
            types.Add("large", Def.eSceneChildType.large);
            if (LevelModel.inst.Style == LevelStyle.JY || LevelModel.inst.Style == LevelStyle.EM)
            {
                types.Add("boss", Def.eSceneChildType.boss);
            }
            upData = LevelModel.inst.GetBeforeLevelByType(levelData, types);
            downData = LevelModel.inst.GetAfterLevelByType(levelData, types);
            //LBtn
            if (upData != null)
            {
                LBtn.gameObject.SetActive(true);
                lTween.enabled = true;
                // Assignment replaces any earlier handler, so repeated rebuilds do not stack click
                // handlers.
                UIEventListener
                    .Get(LBtn.gameObject).onClick = OnUpLevel;
            }
            else
            {
                LBtn.gameObject.SetActive(false);
                lTween.enabled = false;
            }
            //RBtn
            if (downData != null)
            {
                RBtn.gameObject.SetActive(true);
                rTween.enabled = true;
                UIEventListener
                    .Get(RBtn.gameObject).onClick = OnDownLevel;
            }
            else
            {
                RBtn.gameObject.SetActive(false);
                rTween.enabled = false;
            }
        }
    }
    //上一关
    private void OnUpLevel(GameObject obj)
    {
        // Moves to the previous stage and rebuilds the widget, including new neighbours found
        // relative to that stage.
        levelData = upData;
        initWidget();

    }
    //下一关
    private void OnDownLevel(GameObject obj)
    {
        // Same as OnUpLevel, but moves to the following stage.
        levelData = downData;
        initWidget();
    }

    private void ResetLRBtnTween(bool l, bool r)
    {
        LBtn.GetComponent<TweenPosition>().enabled = l;
        if (l) LBtn.GetComponent<TweenPosition>().ResetToBeginning();
        RBtn.GetComponent<TweenPosition>().enabled = r;
        if (r) RBtn.GetComponent<TweenPosition>().ResetToBeginning();
    }

    private void ChangeBtnColor(FUIButton btn, bool isGrey)
    {
        if (isGrey)
        {
            btn.SetBttonDisableState(UIButtonColor.State.Disabled);
            UISprite spr = btn.GetComponent<UISprite>();
            spr.color = DefColor.DISABLE_BTN;
        }
        else
        {
            btn.SetBttonDisableState(UIButtonColor.State.Normal);
            UISprite spr = btn.GetComponent<UISprite>();
            spr.color = DefColor.WHITE;
        }

    }

    private GameObject AddChild(GameObject t, GameObject child)
    {
        // NGUITools.AddChild clones the template under the parent, and the clone is activated so
        // it shows even when the template is kept inactive.
        GameObject obj = NGUITools.AddChild(t, child);
        obj.SetActive(true);
        return obj;
    }
}
