/*
 * Main screen of the wish tree activity. Awake caches the five wish slot buttons and subscribes to
 * WishTreeUpdate. OnShow wires the buttons, requests fresh global wish values whose callback runs
 * RefreshView, and then either closes after 0.2 s when the activity is not open or starts the end
 * countdown. RefreshView rebuilds the box widgets and the progress bar, sets the reward indicators
 * and redraws the five wish slots. Side panels open through ChildView, which keeps a single
 * CurChildView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




using Lorbebex;


using Object = System.Object;

public class WishTreeView : BaseView
{
    [ViewComponentBind(ParentPath = "Content/")] public Transform UI_Widgets;
    
    [ViewComponentBind(ParentPath = "Content/")] public FUIButton UI_Close;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;

    [ViewComponentBind(ParentPath = "Content/TimeBG/")]
    public FUILabel UI_Time;

    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_UserTitle;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_AllWishAward;

    [ViewComponentBind(ParentPath = "Content/AllWishAward/")]
    public GameObject UI_GiftTx;

    [ViewComponentBind(ParentPath = "Content/AllWishAward/")]
    public FUILabel UI_WishTargetVal;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_HelpOther;

    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_AwardBtn;

    [ViewComponentBind(ParentPath = "Content/AwardBtn/")]
    public GameObject UI_AwardRed;

    [ViewComponentBind(ParentPath = "Content/HelpOther/")]
    public FUILabel UI_MyWishVal;

    [ViewComponentBind(ParentPath = "Content/WishValAward/")]
    public FUIProgress UI_Progress;

    [ViewComponentBind(ParentPath = "Content/WishValAward/")]
    public Transform UI_BoxRoot;

    

    /// <summary>
    /// Holds slots 0 to 4, found at Content/MyWish/Wishs/0 to 4; SetWishState indexes this array
    /// and model.WishState over the same range.
    /// </summary>
    private FUIButton[] MyWish;
    
    public BaseViewWidgets CurChildView = null;

    private WishTreeModel model;
    /// <summary>
    /// Countdown component, added to the time label the first time it is needed and reused on later
    /// shows.
    /// </summary>
    private MissYarnRestTime mOver; //活动结束时间

    protected override void Awake()
    {
        base.Awake();
        
        model = WishTreeModel.inst;
        
        MyWish = new FUIButton[5];
        for (int i = 0; i < 5; i++)
        {
            MyWish [i]= find<FUIButton>("Content/MyWish/Wishs/" + i);
        }
        
        // Registered once in Awake, whereas the WishTreeRefreshMyWishData listener is added in
        // OnShow.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.WishTreeUpdate, (args)=>{   
            RefreshView();
		});
    }

    protected override void OnShow()
    {
        base.OnShow();
        
        AddEventListenerTarget(GlobalEvent.inst, eEventName.WishTreeRefreshMyWishData, RefreshMyWishData);
        
        UI_Close.OnClickCallback = (go) => CloseAndDispatchFullView();
        UI_Help.OnClickCallback = (go) =>
        {
            CommonRuleWidget ruleView =GetWidgets<CommonRuleWidget>(ViewInfo.TransfDic["Help"], transform);
            ruleView.SetData(Config.getConfig<WishTreeHelpConfig>());
        };
        UI_AllWishAward.OnClickCallback = OnClickAllWish;
        UI_HelpOther.OnClickCallback = OnClickOther;
        UI_AwardBtn.OnClickCallback = OnClickAward;

        //玩家信息框
        GetWidgets<CommonUserTittle>(ViewInfo.DicGet("UserTitle"), UI_UserTitle);
        
        InitView();

        if (!model.IsOpen)
        {
            // The short delay lets the view finish opening before the tip appears and the view
            // closes.
            DelayRun(0.2f, () =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("PandoraBox_actIsOver"));
                CloseAndDispatchFullView();
            });
        }
        else
        {
            SetSurplusTime();
        }
    }

    private void RefreshMyWishData(object[] args)
    {
        // args[0] must be an ActivityData; only the activity this model holds triggers the tip and
        // the refresh.
        if (args.Length == 0) return;
        ActivityData data = (ActivityData) args[0];
        if (data.id == model.ActData.id) //活动ID
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_Tips29"));
            model.UpdateGloabalWishValue(() => { RefreshView(); });
        }
    }
    
    private void InitView()
    {
        // RefreshView runs only in the callback, so the screen is first drawn with updated global
        // values.
        model.UpdateGloabalWishValue(() =>{ RefreshView(); });
    }

    public void RefreshView()
    {
        
        //设置进度
        UI_Progress.SetMaxValue(model.GlobalAwardDic.Count);
        UI_Progress.SetValue(SetProgress());

        //初始化全局礼包
        GameUtils.TransfClearChilds(UI_BoxRoot);
        // Integer spacing across 860 units, e.g. 4 boxes gives 215, placing boxes at x = 215, 430,
        // 645 and 860.
        var posValue = 860 / model.GlobalAwardDic.Count;
        for (int i = 0; i < model.GlobalAwardDic.Count; i++)
        {
            var item = GetWidgets<WishBoxItem>(ViewInfo.TransfDic["WishBoxItem"], UI_BoxRoot);
            // Boxes are keyed "0" to Count-1, matching the keys SetProgress walks; a key that is
            // absent only logs inside SetItemData.
            item.InitBoxItem(i.ToString(),this);
            item.gameObject.SetActive(true);
            item.transform.localPosition = new Vector3(posValue * (i + 1), 0, 0);
        }
        //设置总分
        UI_MyWishVal.text = model.OwnCurWishVal.ToString();
        
        //个人礼包动效
        foreach(KeyValuePair<string, WishAwardData> item in model.SubAwardDic)
        {
            // The loop stops at the first unclaimed award whose condition is reached, so the red
            // dot is on if any award qualifies; each non-qualifying entry turns it off, and an
            // empty dictionary leaves it unchanged.
            if(!item.Value.isAlreadyGet && model.OwnCurWishVal >= item.Value.condition)
            {
                UI_AwardRed.SetActive(true);
                break;
            }
            else UI_AwardRed.SetActive(false);
        }
        //全服全局礼包动效
        foreach(KeyValuePair<string, WishGlobalAwardData> item in model.GlobalAwardDic)
        {
            // The first unclaimed box in enumeration order sets the target label and the gift
            // highlight; if every box is claimed, the label ends on the last box's condition and
            // the highlight is off.
            if(!item.Value.isAlreadyGet)
            {
                UI_WishTargetVal.text = Lang.get("WishTree_Tips3", item.Value.globalCondition);
                if(model.OwnCurWishVal >= item.Value.userCondition && model.AllCurWishVal >= item.Value.globalCondition)
                   UI_GiftTx.SetActive(true);
                else 
                   UI_GiftTx.SetActive(false);
                break;
            }
            else
            {
                UI_GiftTx.SetActive(false);
                UI_WishTargetVal.text = Lang.get("WishTree_Tips3", item.Value.globalCondition);
                continue;
            }
        }
        
        //初始化心愿信息
        SetWishState();
    }
    

    /// <summary>
    /// 设置进度
    /// </summary>
    public int SetProgress()
    {
        // Counts boxes from key "0" upward whose global and personal thresholds are both met,
        // stopping at the first missing key. With global conditions 100, 200 and 300, a global
        // value of 250 and enough personal value, it returns 2 against a maximum equal to the box
        // count.
        var value = 0;
        
        for (int i = 0; i < model.GlobalAwardDic.Count; i++)
        {
            WishGlobalAwardData data = null;
            if (!model.GlobalAwardDic.TryGetValue(i.ToString(),out data))
            {
                break;
            }
            if (model.AllCurWishVal >= data.globalCondition && model.OwnCurWishVal >= data.userCondition)
            {
                value++;
            }
        }
        
        return value;
    }

    /// <summary>
    /// 设置心愿状态
    /// </summary>
    public void SetWishState()
    {
        for (int i = 0; i < 5; i++)
        {
            // A per-iteration copy, so each click closure keeps its own slot number rather than
            // the final loop value.
            int index = i;
            // Slot i maps to wish type i+1; awardData can be null for an empty slot, and
            // GetStageBg then falls back to quality 2 art.
            var awardData = model.GetCurrentMyWishData(model.GetWishTypeWishInt(index + 1));         
            var type = model.GetWishTypeWishInt(index + 1);
            eWishState state = model.WishState[index];
            MyWish[i].transform.Find("kuang").GetComponent<UISprite>().spriteName = GetStageBg(awardData,false);
            MyWish[i].transform.Find("kuang/bg").GetComponent<UISprite>().spriteName = GetStageBg(awardData,true);
            switch (state)
            {
                case eWishState.none:
                    MyWish[i].transform.Find("add").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item").gameObject.SetActive(false);
                    break;
                case eWishState.get:
                    MyWish[i].transform.Find("add").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item/tx").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item/getted").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item").GetComponent<FUITexture>().load(awardData.mItemData.baseData.icon);
                    MyWish[i].transform.Find("item/num").GetComponent<FUILabel>().text = awardData.mItemData.count.ToString();
                    break;
                case eWishState.getted:
                    MyWish[i].transform.Find("add").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item/tx").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item/getted").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item").GetComponent<FUITexture>().load(awardData.mItemData.baseData.icon);
                    MyWish[i].transform.Find("item/num").GetComponent<FUILabel>().text = awardData.mItemData.count.ToString();
                    break;
                case eWishState.wishing:
                    MyWish[i].transform.Find("add").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item").gameObject.SetActive(true);
                    MyWish[i].transform.Find("item/tx").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item/getted").gameObject.SetActive(false);
                    MyWish[i].transform.Find("item").GetComponent<FUITexture>().load(awardData.mItemData.baseData.icon);
                    MyWish[i].transform.Find("item/num").GetComponent<FUILabel>().text = awardData.mItemData.count.ToString();
                    break;
            }

            // The chips and stone markers depend on the item's show type; a null awardData hides
            // both.
            if (awardData!=null && awardData.mItemData.baseData.showType == ItemShowType.Chips)
            {
                MyWish[i].transform.Find("item/chips").gameObject.SetActive(true);
                MyWish[i].transform.Find("item/stone").gameObject.SetActive(false);
            }
            else if (awardData!=null && awardData.mItemData.baseData.showType == ItemShowType.SoulStone)
            {
                MyWish[i].transform.Find("item/chips").gameObject.SetActive(false);
                MyWish[i].transform.Find("item/stone").gameObject.SetActive(true);
            }
            else
            {
                MyWish[i].transform.Find("item/chips").gameObject.SetActive(false);
                MyWish[i].transform.Find("item/stone").gameObject.SetActive(false);
            }

            // State and type are captured when SetWishState runs, so a click acts on the last
            // refresh. The public wishType is set before the handler runs.
            MyWish[i].OnClickCallback = lox =>
            {
                wishType = type;
                OnClickMyWish(state,index);
            };
        }
    }

    /// <summary>
    /// Builds sprite names from item quality, e.g. quality 4 gives "wishbg_4" for the background or
    /// "wishkuang_4" for the frame.
    /// </summary>
    private string GetStageBg(AwardData data, bool isBg)
    {
        var result = string.Empty;
        if (isBg)
        {
            result = "wishbg_2";
            if(data != null)
            {
                result = "wishbg_" + data.mItemData.baseData.quality;
            }
        }
        else
        {
            result = "wishkuang_2";
            if(data != null)
            {
                result = "wishkuang_" + data.mItemData.baseData.quality;
            }
        }
        return result;
    }

    public eWishItemType wishType = eWishItemType.None;

    /// <summary>
    /// 点击我的心愿
    /// </summary>
    private void OnClickMyWish(eWishState state, int index)
    {
        // Empty and in-progress slots both open the chooser for that slot; a claimable slot opens
        // a confirm dialog with its single reward; a claimed slot only shows a tip.
        switch (state)
        {
            case eWishState.none:
                ChildView<WishTree.WishChooseView>(v =>
                    v.IntiView(index));
                break;
            case eWishState.get:
                // A null reward means the click does nothing.
                if (model.MyWishRewardData[model.GetWishTypeWishInt(index + 1)].awardData != null)
                {
                    List<AwardData> tempList=new List<AwardData>();
                    tempList.Add(model.MyWishRewardData[model.GetWishTypeWishInt(index + 1)].awardData);
                    var view = GetWidgets<WishConfirmView>(ViewInfo.TransfDic["WishConfirmView"], UI_Widgets);
                    view.ShowConfirmView(tempList, eConfirmViewType.GetGiftConfirm,this,model.GetWishTypeWishInt(index+1));
                }
                break;
            case eWishState.getted:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_already_award"));
                break;
            case eWishState.wishing:
                ChildView<WishTree.WishChooseView>(v =>
                    v.IntiView(index));
                break;
        }
    }
    
    /// <summary>
    /// 领取宝箱凭证
    /// </summary>
    private void OnClickAward(GameObject go)
    {
        ChildView<WishSubRewardView>();
    }

    private void OnClickOther(GameObject go)
    {
        ChildView<WishPresentGiftView>();
    }
    
    /// <summary>
    /// 点击领取全服目标值礼包
    /// </summary>
    private void OnClickAllWish(GameObject go)
    {
        // Finds the box this button targets and either claims it through its widget or previews
        // its rewards.
        WishTreeModel wishModel = WishTreeModel.inst;
        List<AwardData> receiveRewardList = new List<AwardData>();
        int lastglobalCondition = 0;
        string currentBoxID = string.Empty;
        bool isBoxHasReceiv = false;
        foreach(KeyValuePair<string, WishGlobalAwardData> item in wishModel.GlobalAwardDic)
        {
            // Entries whose condition is not below the previous entry's become the candidate, and
            // the walk stops at the first unclaimed candidate. Example: 100 claimed, then 200
            // unclaimed with a global value of 150 makes box "1" the candidate, which cannot be
            // claimed, so its rewards are previewed.
            if (item.Value.globalCondition >= lastglobalCondition)
            {
                receiveRewardList = item.Value.rewardList;
                currentBoxID = item.Key;
                if (!item.Value.isAlreadyGet)
                {
                    if (item.Value.globalCondition <= wishModel.AllCurWishVal && item.Value.userCondition <= wishModel.OwnCurWishVal)
                    {
                        isBoxHasReceiv = true;
                    }
                    else
                    {
                        isBoxHasReceiv = false;
                    }
                    break;
                }
            }
            // This updates for every entry, including ones skipped as candidates.
            lastglobalCondition = item.Value.globalCondition;
        }
        if (isBoxHasReceiv)
        {
            // Matches by boxID string among the widgets RefreshView built, then reuses the
            // widget's own claim path.
            WishBoxItem[] allBoxItem = UI_BoxRoot.GetComponentsInChildren<WishBoxItem>();
            foreach (WishBoxItem it in allBoxItem)
            {
                if (it.boxID.Equals(currentBoxID))
                {
                    it.OnClickBoxItem(null);
                }
            }
        }
        else
        {
            WishConfirmView view = GetWidgets<WishConfirmView>(ViewInfo.TransfDic["WishConfirmView"], UI_Widgets);
            // If every box is claimed, this previews the last candidate's rewards.
            view.ShowConfirmView(receiveRewardList,eConfirmViewType.TotleValueReward,this,currentBoxID);
        }
    }

    /// <summary>
    /// 子界面
    /// </summary>
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        // The type name serves both as the cached transform key and as the resource name under
        // "WishTree/".
        string path = typeof(T).Name;
        Transform dic = ViewInfo.DicGet(path);
        if (dic == null)
        {
            // With no cached transform, the panel loads asynchronously, and the old child is
            // destroyed only when the new one arrives.
            GetWidgets<T>("WishTree/" + path, v =>
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }

                CurChildView = v;

                if (call != null)
                    call(v);

            }, UI_Widgets, true);
        }
        else
        {
            // In both branches the previous child is destroyed before the new one is stored, so at
            // most one panel stays open.
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);

            CurChildView = GetWidgets<T>(dic, UI_Widgets);

            if (call != null)
                call((T) CurChildView);
        }
    }
    
    private void SetSurplusTime()
    {
        // The end time is startTime + operationTime, in Unix seconds, shown as a formatted date.
        UI_Time.text = Lang.get("Event_end_time") + STime.TimeFormatConversion(
            Utils.UnixTimeToDateTime(model.ActData.startTime + model.ActData.operationTime));

        //活动时间
        var restTime = model.ActData.startTime + model.ActData.operationTime - STime.getNowUnixTime();
        // An activity that has already ended closes the view at once; otherwise the countdown
        // calls CloseShow when it reaches zero.
        if (restTime <= 0)
        {
            CloseShow();
        }
        else
        {
            if (mOver == null)
                mOver = UI_Time.gameObject.AddComponent<MissYarnRestTime>();
            mOver.CheckRest(restTime, null, CloseShow, 1);
        }
    }
    
    private void CloseShow()
    {
        CloseAndDispatchFullView();
    }
}
