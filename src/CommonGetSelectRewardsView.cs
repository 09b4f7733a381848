/*
 * Lets the player pick rewards from a selectable box and choose how many boxes to open at once.
 * ShowAwards takes the candidate rewards, converting a ChooseRewardData list if needed, loads the
 * item prefab asynchronously and then has ShowAwardsItem build one SelectRewardsItem per reward
 * and set up the count controls. Picks arrive through AddToSelectAward and CloseToSelectAward,
 * which keep mSelectDatas no longer than iMultiselectMaxNum and restyle the confirm button. The
 * confirm handler set in Start sends the joined choose ids and the count to the server. Its reply
 * removes the boxes from the bag, may play a hero show, opens CommonGetAwardView, closes this view
 * and runs CloseCallBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CommonGetSelectRewardsView : BaseViewWidgets
{
    #region UI Members
    /// <summary>
    /// 展示奖励列表
    /// </summary>
    List<AwardData> Awards;

    GameObject mContent;
    Transform Item; //拖入展示的奖励列表控件
    Transform mAwardView;//拖入展示的奖励展示控件
    Transform HeroAnim;//拖入展示的英雄上演动画层
    Transform HeroShowContent;//拖入英雄上演动画层父控件
    Transform mDrag;
    Transform mConmmonItem;

    UITable table;
    FUIButton Cancel;
    FUIButton CancelMaskBtn;
    FUIButton PleaseSelectReward;
    FUILabel CancelLabel;
    FUILabel PleaseSelectRewardLabel;
    FUILabel mOtherTips;
    CommonHeroShowAnim heroShow;
    #endregion

    #region Data Members
    /// <summary>
    /// Runs after this view closes, whether by cancel, mask tap or after rewards are shown;
    /// ShowAwards overwrites it with its closeCall argument, so it becomes null when that argument
    /// is omitted.
    /// </summary>
    public CallBack CloseCallBack;
    /// <summary>
    /// Each confirm appends every selected award here, and the list is never cleared in this class.
    /// </summary>
    public List<AwardData> AwardsArray = new List<AwardData>();
    /// <summary>
    /// Currently picked items in pick order; index 0 is the oldest and the first evicted when a new
    /// pick arrives at the limit.
    /// </summary>
    List<SelectRewardsItem> mSelectDatas = new List<SelectRewardsItem>();
    /// <summary>
    /// Exact number of picks the confirm button requires, exposed through iMultiselectMaxNum.
    /// </summary>
    int MultiselectMaxNum = 2;
    /// <summary>
    /// Number of boxes to open, kept in the range 1..maxBoxUseNum by the buttons and the slider
    /// mapping.
    /// </summary>
    int currentBoxNum = 1;
    /// <summary>
    /// Bag count capped at 50; the slider's top end maps to this value.
    /// </summary>
    int maxBoxUseNum;
    int haveBoxNum;
    FUILabel _selectTips;

    FUIButton _minBtn;
    FUIButton _removeBtn;
    FUIButton _addBtn;
    FUIButton _maxBtn;
    UISlider _numSlider;
    #endregion

    public string chooseid;
    public string SelectRewardsBoxID;//开宝箱ID
    /// <summary>
    /// Must be set before ShowAwards, because the tips text and the confirm check read the limit
    /// when the items are built.
    /// </summary>
    public int iMultiselectMaxNum
    {
        get
        {
            return MultiselectMaxNum;
        }
        set
        {
            MultiselectMaxNum = value;
        }
    }

    /// <summary>
    /// Resolves the widgets and the prefab templates (taken from ViewInfo.TransfDic), then wires
    /// the count controls; Item is replaced later by the asynchronously loaded prefab in
    /// ShowAwards.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content").gameObject;
        HeroShowContent = transform.Find("HeroShowContent");
        CancelMaskBtn = Utils.FindObj<FUIButton>(transform, "Mask");
        Item = this.ViewInfo.TransfDic["SelectRewardsItem"];
        HeroAnim = this.ViewInfo.TransfDic["HeroAnim"];
        mAwardView = this.ViewInfo.TransfDic["CommonGetAwardView"];
        mConmmonItem = this.ViewInfo.TransfDic["ConmmonItem"];

        table = Utils.FindObj<UITable>(mContent.transform, "Container/Scroll/Table");
        Cancel = Utils.FindObj<FUIButton>(mContent.transform, "Cancel");
        PleaseSelectReward = Utils.FindObj<FUIButton>(mContent.transform, "PleaseSelectReward");
        mOtherTips = Utils.FindObj<FUILabel>(mContent.transform, "other/tips");
        mOtherTips.gameObject.SetActive(true);
        _selectTips = transform.Find("Content/other/tips2").GetComponent<FUILabel>();
        mDrag = find<Transform>(mContent.transform, "drag");
        CancelLabel = Utils.FindObj<FUILabel>(mContent.transform, "Cancel/Label");
        PleaseSelectRewardLabel = Utils.FindObj<FUILabel>(mContent.transform, "PleaseSelectReward/Label");
        CancelLabel.setText(Lang.get("cancelSpace"));
        PleaseSelectRewardLabel.setText(Lang.get("bag_chests_pleaseselecreward"));

        // The confirm button starts dark and black; ChangeSelectBtnState treats a black sprite as
        // already showing the not-ready look and skips restyling it.
        PleaseSelectReward.SetBttonDisableState(UIButtonColor.State.Disabled, false);
        PleaseSelectReward.defaultColor = Color.black;
        PleaseSelectReward.GetComponent<UISprite>().color = Color.black;
        PleaseSelectRewardLabel.setText(Lang.get("bag_chests_pleaseselecreward"));
        _minBtn = transform.Find("Content/Btn_min").GetComponent<FUIButton>();
        _removeBtn = transform.Find("Content/Btn_Reduce").GetComponent<FUIButton>();
        _addBtn = transform.Find("Content/Btn_add").GetComponent<FUIButton>();
        _maxBtn = transform.Find("Content/Btn_max").GetComponent<FUIButton>();
        _numSlider = transform.Find("Content/Progress_num").GetComponent<UISlider>();
        SetManuallyFinish();

        // Handlers are attached here once; SetMin and SetMax only move the slider and rely on
        // OnSliderChange to update currentBoxNum.
        SelcetBtnCallBack();
        currentBoxNum = 1;
    }

    void SelcetBtnCallBack()
    {
        _minBtn.OnClickCallback = SetMin;
        _removeBtn.OnClickCallback = ReduceNum;
        _addBtn.OnClickCallback = AddNum;
        _maxBtn.OnClickCallback = SetMax;
        _numSlider.onChange.Add(new EventDelegate(OnSliderChange));
    }

    /// <summary>
    /// Reads the owned count of SelectRewardsBoxID from the bag, so that id must be assigned before
    /// ShowAwards runs.
    /// </summary>
    void InitNum()
    {
        haveBoxNum = BagModel.inst.GetItemBySid(SelectRewardsBoxID).count;
        // Caps the batch at 50: owning 73 boxes gives 50, owning 7 gives 7.
        maxBoxUseNum = haveBoxNum > 50 ? 50 : haveBoxNum;
        // One slider step per possible count, so with a limit of 5 the slider snaps to 0, 0.25,
        // 0.5, 0.75 and 1.
        _numSlider.numberOfSteps = maxBoxUseNum;
        currentBoxNum = maxBoxUseNum;
        // With a single box there is nothing to choose, so the slider is made non-interactive.
        if (maxBoxUseNum == 1)
            _numSlider.enabled = false;
        else
            _numSlider.enabled = true;
        // Starts at the top end, which OnSliderChange maps back to maxBoxUseNum, matching
        // currentBoxNum set above.
        _numSlider.value = 1;

        _selectTips.text = Lang.get("bag_chests_tipnumberselect",currentBoxNum, haveBoxNum,maxBoxUseNum);
    }

    /// <summary>
    /// Steps the count down by one and moves the slider to the matching position: with a limit of
    /// 5, going from 3 to 2 sets the value to (2-1)/4 = 0.25.
    /// </summary>
    void ReduceNum(GameObject arg0)
    {
        if (currentBoxNum > 1)
        {
            currentBoxNum--;
            _numSlider.value = 1f * (currentBoxNum - 1) / (maxBoxUseNum - 1);
        }
    }

    /// <summary>
    /// Moves the slider to 0, which OnSliderChange turns into a count of 1; nothing changes if the
    /// count is already 1.
    /// </summary>
    void SetMin(GameObject arg0)
    {
        if (currentBoxNum != 1)
        {
            _numSlider.value = 0;
        }
    }

    /// <summary>
    /// Moves the slider to 1, which maps to maxBoxUseNum; nothing changes when already there.
    /// </summary>
    void SetMax(GameObject arg0)
    {
        if (currentBoxNum != maxBoxUseNum)
        {
            _numSlider.value = 1;
        }
    }

    /// <summary>
    /// Counterpart of ReduceNum: with a limit of 5, going from 2 to 3 sets the value to 0.5. The
    /// bound check keeps the divisor away from zero when only one box exists.
    /// </summary>
    void AddNum(GameObject arg0)
    {
        if (currentBoxNum < maxBoxUseNum)
        {
            currentBoxNum++;
            _numSlider.value = 1f * (currentBoxNum - 1) / (maxBoxUseNum - 1);
        }
    }

    void OnSliderChange()
    {
        // Inverse of the mapping in ReduceNum and AddNum: count = round((max - 1) * value) + 1, so
        // 0.5 with max 5 gives 3 and 0 gives 1. Rounding absorbs a slightly low or high float.
        currentBoxNum = Mathf.RoundToInt((maxBoxUseNum - 1) * _numSlider.value) + 1;
        _selectTips.text = Lang.get("bag_chests_tipnumberselect", currentBoxNum, haveBoxNum, maxBoxUseNum);
    }

    /// <summary>
    /// Tells the guide system this view has finished loading, so guide steps tied to it can
    /// proceed.
    /// </summary>
    void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.GetSelectRewardsView, -1);
    }

    /// <summary>
    /// Attaches the cancel and confirm handlers; the mask shares the cancel handler, so tapping
    /// outside behaves like Cancel.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Cancel.OnClickCallback = (GameObject arg0) => {
            Close();
            if (CloseCallBack != null)
            {
                CloseCallBack();
            }
        };
        CancelMaskBtn.OnClickCallback = Cancel.OnClickCallback;
        PleaseSelectReward.OnClickCallback = (GameObject arg1) =>
        {
            // Confirm only proceeds with exactly the required number of picks; any other count
            // shows a tip instead.
            if (mSelectDatas.Count == MultiselectMaxNum)
            {
                string chooseId = "";
                string roleSid = string.Empty;
                // Maps each picked hero's sid to whether the player already owns that hero (a
                // RoleData exists in the bag).
                Dictionary<string, bool> heroDic = new Dictionary<string, bool>();
                for (int i = 0; i < mSelectDatas.Count; i++)
                {
                    if (mSelectDatas[i].mAwardData.mAwardType == AwardType.hero)
                    {
                        if (mSelectDatas[i].mAwardData.mRoleInfo == null)
                        {
                            roleSid = mSelectDatas[i].mAwardData.m_heroModelInfo.sid;
                        }
                        else
                        {
                            roleSid = mSelectDatas[i].mAwardData.mRoleInfo.Sid;
                        }
                        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
                        if (roleData == null)
                        {
                            heroDic.Add(roleSid, false);
                        }
                        else
                        {
                            heroDic.Add(roleSid, true);
                        }
                    }
                    // Joins the picks' choose ids with commas in pick order, for example "a" and
                    // "b" give "a,b".
                    if (i == 0)
                    {
                        chooseId = mSelectDatas[i].mAwardData.ChooseId;
                    }
                    else
                    {
                        chooseId = chooseId + "," + mSelectDatas[i].mAwardData.ChooseId;
                    }
                    AwardsArray.Add(mSelectDatas[i].mAwardData);
                }

                // Captured so the reply removes the number of boxes actually sent, even if the
                // count controls change before the server answers.
                int sentBoxNum = currentBoxNum;
                CallBack<ErlArray> call = delegate (ErlArray msg)
                {
                    // The bag is updated only once the server replies, never when the request is
                    // sent.
                    BagModel.inst.RemoveItem(SelectRewardsBoxID, sentBoxNum);

                    ErlArray retArr = msg;
                    var Awards = new List<AwardData>();
                    for (int i = 0; i < retArr.Value.Length; i++)
                    {
                        AwardData awardData = new AwardData(retArr.Value[i] as ErlArray);
                        Awards.Add(awardData);
                    }
                    ItemData item = new ItemData(SelectRewardsBoxID);
                    //特殊处理圣衣选择宝箱
                    if (item.baseData.name == "圣衣选择宝箱")
                    {
                        // For that specific box the reply's awards are not shown here; mOpenBox
                        // sends a second request using the chooseid field and the same count.
                        mOpenBox(chooseid, sentBoxNum);
                    }
                    else
                    {
                        // The hero show plays only when at least one picked hero is already owned;
                        // the award view then opens from its completion callback, otherwise it
                        // opens at once.
                        if (!string.IsNullOrEmpty(roleSid) && heroDic.ContainsValue(true))
                        {
                            //回调函数  
                            heroShow = GetWidgets<CommonHeroShowAnim>(HeroAnim, HeroShowContent);
                            heroShow.SetHeroInfo(heroDic, () =>
                            {
                                var ga = GetWidgets<CommonGetAwardView>(mAwardView, transform.parent);
                                ga.ShowAwards(Awards);
                                Close();
                                if (CloseCallBack != null)
                                {
                                    CloseCallBack();
                                }
                            });
                        }
                        else
                        {
                            var ga = GetWidgets<CommonGetAwardView>(mAwardView, transform.parent);
                            ga.ShowAwards(Awards);
                            Close();
                            if (CloseCallBack != null)
                            {
                                CloseCallBack();
                            }
                        }
                    }
                };
                // Sends the box id, the joined choose ids and the count; everything after confirm
                // happens inside the reply delegate above.
                GameNetBase.getNet<BagNet>().OnUseSelectBox(SelectRewardsBoxID, chooseId, currentBoxNum, call);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("bag_chests_pleaseselecreward"));
            }
        };
    }

    /// <summary>
    /// Opens id as a treasure box num times; on reply it removes those items from the bag, shows
    /// the returned awards in CommonGetAwardView, closes this view and runs CloseCallBack.
    /// </summary>
    public void mOpenBox(string id, int num)
    {
        CallBack<ErlArray> call = delegate (ErlArray msg)
        {
            //移除物品
            BagModel.inst.RemoveItem(id, num);

            ErlArray retArr = msg;
            var heros = new Dictionary<string, bool>();
            var Awards = new List<AwardData>();
            for (int i = 0; i < retArr.Value.Length; i++)
            {
                ErlArray erlArr = (ErlArray)retArr.Value[i];
                Awards.Add(new AwardData(erlArr));
                if (Awards[i].mAwardType == AwardType.hero)
                {
                    if (!heros.ContainsKey(Awards[i].mRoleInfo.Sid))
                        heros.Add(Awards[i].mRoleInfo.Sid, false);
                }
            }
            var ga = GetWidgets<CommonGetAwardView>(mAwardView, transform.parent);
            ga.ShowAwards(Awards);
            Close();
            if (CloseCallBack != null)
                CloseCallBack();
        };
        GameNetBase.getNet<BagNet>().OnUseTreasureBox(id, num, call);
    }

    /// <summary>
    /// 展示奖励
    /// </summary>
    /// <param name="awards">奖励列表</param>
    public void ShowAwards(object awards, CallBack closeCall = null)
    {
        // A null argument only makes this panel visible and leaves the awards, callback and item
        // list untouched.
        if (awards == null)
        {
            UIPanel uip = this.gameObject.GetComponent<UIPanel>();
            uip.AlphaVisible = true;
        }
        else
        {
            // A List of AwardData is used as given; any other object is cast to a ChooseRewardData
            // list by Convert, which throws if the cast fails.
            if (awards is List<AwardData>)
            {
                Awards = (List<AwardData>)awards;
            }
            else
            {
                Awards = Convert(awards);
            }
            CloseCallBack = closeCall;
            // Items are built only after the prefab loads; the loaded prefab replaces the template
            // from Awake, and this view is registered as a reference on the cached asset.
            AssetsCachePool.Load(null, Paths.getOtherRes("Common/SelectRewardsItem"), delegate (CacheInfoData cacheInfo, object[] args)
            {
                GameObject DebugObj = (GameObject)cacheInfo.assetsData.DebugObj;
                Item = DebugObj.transform;
                cacheInfo.GameObjRefList.Add(this.gameObject);
                ShowAwardsItem(combiner.CreateAsyncHandle());
            });
        }
    }

    /// <summary>
    /// Replaces the text and position of the tip label and shows it; a later ShowAwardsItem or
    /// ChangeSelectBtnState call overwrites the text again.
    /// </summary>
    public void SetTips(string tip, Vector3 tipVec)
    {
        mOtherTips.setText(tip);
        mOtherTips.transform.localPosition = tipVec;
        mOtherTips.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restyles the tip label; the effect colour is applied only when an effect is set, and the
    /// gradient colours only when the gradient is on.
    /// </summary>
    public void ChangeTips(int fontSize, bool grad, UILabel.Effect type, Color mainColor, Color gradTop, Color gradDown, Color effColor)
    {
        mOtherTips.fontSize = fontSize;
        mOtherTips.applyGradient = grad;
        mOtherTips.effectStyle = type;
        if (type != UILabel.Effect.None)
            mOtherTips.effectColor = effColor;
        if (grad)
        {
            mOtherTips.gradientTop = gradTop;
            mOtherTips.gradientBottom = gradDown;
        }
        mOtherTips.color = mainColor;
    }

    /// <summary>
    /// Builds a sid-to-owned map with each hero counted once, plays the hero show and builds the
    /// item list when it finishes; with no heroes the list is built at once. heroShow must already
    /// be assigned.
    /// </summary>
    private void ShowHeroMore(List<AwardData> heros)
    {
        if (heros.Count > 0)
        {
            Dictionary<string, bool> tmpHeros = new Dictionary<string, bool>();
            for (int i = 0; i < heros.Count; i++)
            {
                if (!tmpHeros.ContainsKey(heros[i].mRoleInfo.Sid))
                    tmpHeros.Add(heros[i].mRoleInfo.Sid, BagModel.inst.GetRoleDataBySid(heros[i].mRoleInfo.Sid) != null);
            }
            heroShow.SetHeroInfo(tmpHeros, () =>
            {
                ShowAwardsItem(combiner.CreateAsyncHandle());
            }, combiner.CreateAsyncHandle());
        }
        else
        {
            ShowAwardsItem(combiner.CreateAsyncHandle());
        }
    }
    /// <summary>
    /// Source of the async handles passed into SetHeroInfo and ShowAwardsItem.
    /// </summary>
    AsyncCombiner combiner = new AsyncCombiner();

    /// <summary>
    /// Shows the content, sets up the count controls and spawns one SelectRewardsItem per award
    /// under the table, passing this view to each item.
    /// </summary>
    private void ShowAwardsItem(AsyncCombiner.AsyncHandle handle)
    {
        mContent.SetActive(true);
        InitNum();
        if (Awards != null && Awards.Count > 0)
        {
            for (int i = 0; i < Awards.Count; i++)
            {
                SelectRewardsItem item = GetWidgets<SelectRewardsItem>(Item, table.transform);
                item.InitReward(Awards[i], this);
            }
        }
        // More than four items are left-aligned so the row starts at the scroll's left edge; four
        // or fewer are centred.
        if (Awards.Count > 4)
            table.pivot = UIWidget.Pivot.Left;
        else
            table.pivot = UIWidget.Pivot.Center;
        mOtherTips.setText(Lang.get("bag_chests_tipnumber_no", MultiselectMaxNum.ToString()));
        table.Reposition();
        GuideDoSomething();
    }

    /// <summary>
    /// Returns the hero awards in their original order; an empty input gives an empty list.
    /// </summary>
    private List<AwardData> GetAwardHero(List<AwardData> awadList)
    {
        List<AwardData> heroList = new List<AwardData>();
        for (int i = 0; i < awadList.Count; i++)
        {
            if (awadList[i].mAwardType == AwardType.hero)
            {
                heroList.Add(awadList[i]);
            }
        }
        return heroList;
    }

    /// <summary>
    /// Turns each ChooseRewardData into one AwardData at the same index, so tmpAwards[i] below
    /// always refers to the entry just added for rewards[i].
    /// </summary>
    private List<AwardData> Convert(object args)
    {
        List<AwardData> tmpAwards = new List<AwardData>();
        List<ChooseRewardData> rewards = (List<ChooseRewardData>)args;
        for (int i = 0; i < rewards.Count; i++)
        {
            // Non-prop rewards start as a generic goods award; heroes and force cards are then
            // replaced by an award built from their own sid and star, and the choose id is copied
            // last so it survives the replacement.
            if (rewards[i].mAwardType != AwardType.prop)
            {
                tmpAwards.Add(new AwardData(rewards[i].mGoodsType, (int)rewards[i].mCount));
                if (rewards[i].mAwardType == AwardType.hero)
                {
                    tmpAwards[i] = new AwardData(rewards[i].mRoleData.Sid, rewards[i].mRoleData.Star, (int)rewards[i].mCount);
                }
                else if (rewards[i].mAwardType == AwardType.force_card)
                {
                    tmpAwards[i] = new AwardData(rewards[i].mCardData.Sid, rewards[i].mCardData.Star, (int)rewards[i].mCount, AwardType.force_card);
                }
                tmpAwards[i].ChooseId = rewards[i].ChooseId;
            }
            else
            {
                // Props are built from the item sid and also carry the mark, goods type and, when
                // present, a RoleInfo made from the role data.
                AwardData award = new AwardData(rewards[i].mItemData.sid, (int)rewards[i].mCount, rewards[i].mAwardType);
                award.Marked = rewards[i].Marked;
                award.ChooseId = rewards[i].ChooseId;
                award.mGoodsType = rewards[i].mGoodsType;
                award.mRoleInfo = rewards[i].mRoleData == null ? null : new RoleInfo(rewards[i].mRoleData);
                tmpAwards.Add(award);
            }
        }
        return tmpAwards;
    }

    /// <summary>
    /// Below the limit, the button is switched to the dark not-ready look only if it is not already
    /// black; at the limit it always gets the white confirm label and the ready tip.
    /// </summary>
    private void ChangeSelectBtnState()
    {
        if (mSelectDatas.Count < iMultiselectMaxNum)
        {
            if (PleaseSelectReward.GetComponent<UISprite>().color != Color.black)
            {
                PleaseSelectReward.SetBttonDisableState(UIButtonColor.State.Normal, true);
                PleaseSelectReward.defaultColor = Color.black;
                PleaseSelectReward.GetComponent<UISprite>().color = Color.black;
                PleaseSelectRewardLabel.color = Color.red;
                PleaseSelectRewardLabel.spacingX = 0;
                PleaseSelectRewardLabel.text = Lang.get("select_act_hint1");
                mOtherTips.setText(Lang.get("bag_chests_tipnumber_no", MultiselectMaxNum.ToString()));
            }
        }
        else
        {
            PleaseSelectReward.SetBttonDisableState(UIButtonColor.State.Normal, false);
            PleaseSelectRewardLabel.color = Color.white;
            PleaseSelectRewardLabel.spacingX = 0;
            PleaseSelectRewardLabel.text = Lang.get("statue_sure");
            mOtherTips.setText(Lang.get("bag_chests_tipnumber_yes", MultiselectMaxNum.ToString()));
        }
    }

    public void AddToSelectAward(SelectRewardsItem item, string id = null)
    {
        // At the limit the oldest pick is deselected and dropped before adding: with a limit of 2
        // and picks A, B, adding C leaves B, C.
        if (mSelectDatas.Count >= iMultiselectMaxNum)
        {
            mSelectDatas[0].CloseSelectState();
            mSelectDatas.RemoveAt(0);
        }
        // Each pick overwrites chooseid, even with null when no id is passed.
        this.chooseid = id;
        mSelectDatas.Add(item);
        ChangeSelectBtnState();
    }

    /// <summary>
    /// Removes only the first matching entry; chooseid changes only when a match is found, but the
    /// button state is refreshed either way.
    /// </summary>
    public void CloseToSelectAward(SelectRewardsItem item, string id = null)
    {
        for (int i = 0; i < mSelectDatas.Count; i++)
        {
            if (mSelectDatas[i].Equals(item))
            {
                mSelectDatas.RemoveAt(i);
                this.chooseid = id;
                break;
            }
        }
        ChangeSelectBtnState();
    }

    /// <summary>
    /// Creates a clickable, scrollable CommonItem under parent from the mConmmonItem template; once
    /// it has loaded, its first child button is wired to selectCall.
    /// </summary>
    public void InstanceItem(CallBack<GameObject> selectCall, AwardData award, Transform parent)
    {
        var item = GetWidgets<CommonItem>(mConmmonItem, parent);
        ItemUtils.LoadAwardItem(item, award, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, delegate (GameObject go, CommonInfo info)
        {
            var _btn = go.GetComponentInChildren<FUIButton>();
            _btn.OnClickCallback = selectCall;
        });
    }
}
