/*
 * Shows one artifice slot of a hero-guard role: the top area describes the piece in the slot or
 * the chosen piece, a tabbed scroll list shows the owned pieces, and one button equips or unequips
 * the selection. SetData binds the parent view, role data, slot and role config, then turns on a
 * tab, whose change event fills mConData through GetNowData and reloads the scroll. The scroll's
 * Init and UpdateItem events build rows in InitOneItem, and each row's click goes to OnItemClick.
 * mLastItemId holds the shared selection that drives the top labels, the row highlight, the button
 * state and the OnEquipClick request.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroGuardArtificeDetail : BaseViewWidgets {

    Transform mConrtent;
    Transform mArtifice;
    FUILabel mUseRoleDesc;
    FUILabel mStageDesc;
    FUILabel mPropDesc;
    FUILabel mPosDesc;

    FUIButton mEquipBtn;
    FUIButton mBackBtn;
    UIToggle[] mToggle;

    FUIScrollView mScroll;
    GameObject mItem;

    //记录一下上次选择的页签
    UIToggle mLastSelectToggle = null;
    //记录一下上次点击的Item
    GameObject mLastSelectItem = null;
    //记录一下上次点击数据，如果为空说明是卸下了
    HeroGuardArtificeConfig mLastItemId = null;

    /// <summary>
    /// The list the scroll is bound to; the index passed by scroll events is an index into this
    /// list, so it must not change between reLoad and the row callbacks.
    /// </summary>
    List<HeroGuardArtificeConfig> mConData = new List<HeroGuardArtificeConfig>();

    /// <summary>
    /// Per-tab cache indexed by tab number minus one; a null entry means that tab's list has not
    /// been built yet.
    /// </summary>
    List<HeroGuardArtificeConfig>[] mAllConData;

    private HeroGuardModel mModel;
    private HeroGuardArtifice mParentView;
    private HeroGuardSkillData mData;

    //记录上次点击的是那个槽的数据
    int mCurPos;

    private RoleConfig mRoleCon;

    protected override void Awake()
    {
        base.Awake();

        mConrtent = transform.Find("Content");

        mArtifice = mConrtent.Find("top/artificeRoot/artificeItem");
        mUseRoleDesc = mConrtent.Find("top/useRole/desc").GetComponent<FUILabel>();
        mStageDesc = mConrtent.Find("top/stage/desc").GetComponent<FUILabel>();
        mPropDesc = mConrtent.Find("top/prop/desc").GetComponent<FUILabel>();
        mPosDesc = mConrtent.Find("top/pos/desc").GetComponent<FUILabel>();

        mEquipBtn = mConrtent.Find("top/equipBtn").GetComponent<FUIButton>();
        mBackBtn = mConrtent.Find("top/backBtn").GetComponent<FUIButton>();

        var toggle = mConrtent.Find("bottom/btns");

        // Each child of bottom/btns becomes a tab, and its name is later parsed with ToInt as the
        // tab number, so the children must be named with numbers.
        mToggle = new UIToggle[toggle.childCount];
        for (int i = 0; i < mToggle.Length; i++)
        {
            mToggle[i] = toggle.GetChild(i).GetComponent<UIToggle>();
            EventDelegate.Add(mToggle[i].onChange, OnTabChange);
        }


        mScroll = mConrtent.Find("bottom/scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mConrtent.Find("bottom/item").gameObject;

        // Four cache entries, so tab numbers 1 to 4 map to entries 0 to 3.
        mAllConData = new List<HeroGuardArtificeConfig>[4];

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem, false, false);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem, false, false);

        mModel = HeroGuardModel.Inst;
    }

    protected override void Start()
    {
        base.Start();

        mEquipBtn.OnClickCallback = OnEquipClick;
        mBackBtn.OnClickCallback = OnBackClick;
    }

    /// <summary>
    /// Always stores the view, data and role config, but resets the selection and top area only
    /// when the slot differs from mCurPos. A second call with the same slot keeps the current
    /// selection and tab.
    /// </summary>
    public void SetData(HeroGuardArtifice view, HeroGuardSkillData data, int pos, RoleConfig con)
    {
        mParentView = view;
        mData = data;
        mRoleCon = con;
        BaseView.LockUI(this + " -> SetData", false); // the slot's lock, held until the detail is fetched or refreshed

        if (mCurPos == pos) return;

        mCurPos = pos;

        mLastItemId = null;
        mLastSelectItem = null;

        // The slot dictionary maps a slot to a config id string, which is resolved through
        // GameConfig before display.
        if (mData.artifice.ContainsKey(pos))
            InitArtificeData(GameConfig.get<HeroGuardArtificeConfig>(mData.artifice[pos]));
        else
            InitArtificeData(null);

        // Turning the toggle on fires its onChange, which runs OnTabChange and reloads the list.
        // If that toggle is already the recorded tab, OnTabChange returns and the list is not
        // rebuilt.
        mToggle[con.types[3]].value = true;
    }

    /// <summary>
    /// Creates a new row for the given index and records it in the scroll's node list.
    /// </summary>
    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];

        var item = InitOneItem(null, mConData[index], index);

        mScroll.nodeList[index] = item;
    }

    /// <summary>
    /// Reuses a row object that the scroll hands back and redraws it for a new index.
    /// </summary>
    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];

        var obj = (GameObject)args[1];

        InitOneItem(obj, mConData[index], index);
    }


    /// <summary>
    /// Clones the mItem template under the scroll when no row is given. The highlight test compares
    /// config objects by reference, and a match records the row in mLastSelectItem so a later click
    /// can clear its highlight.
    /// </summary>
    GameObject InitOneItem(GameObject item, HeroGuardArtificeConfig data, int index)
    {
        if (item == null)
        {
            item = NGUITools.AddChild(mScroll.gameObject, mItem);
        }

        if (mLastItemId == data)
        {
            item.transform.Find("select").gameObject.SetActive(true);
            mLastSelectItem = item;
        }
        else
            item.transform.Find("select").gameObject.SetActive(false);

        item.SetActive(true);

        //更新数量

        ItemData d = BagModel.inst.GetItemBySid(data.id);
        var count = data == null ? 0 : d.count;
        item.transform.Find("count").GetComponent<FUILabel>().text = count.ToString();

        FUILabel plusLabel = item.transform.Find("plus").GetComponent<FUILabel>();
        int stagePlus = GameUtils.GetStagePlusByQuality(data.stage, true);

        // The label is cleared when there is no plus, so a reused row does not keep the text of
        // the piece it showed before.
        if (stagePlus > 0)
        {
            plusLabel.text = "+" + stagePlus;
            GameUtils.SetFUILabelPropByStage1(data.stage, plusLabel, true);
        }
        else
            plusLabel.text = "";

        var s = item.transform.Find("artificeItem");
        FUITexture tex = s.GetComponent<FUITexture>();
        // Fixes the row icon at 95 by 95 before the model sets the icon.
        tex.width = tex.height = 95;
        s.gameObject.SetActive(true);
        mModel.SetArtificeItemIcon(s, data);

        // The callback is set again on every redraw, so a reused row reports the piece it shows
        // now and not the one it was built for.
        var btn = item.GetComponent<FUIButton>();

        //绑定一下按钮的回调
        btn.OnClickCallback = (go) =>
        {
            OnItemClick(data, item);
        };

        return item;
    }

    #region 事件处理

    /// <summary>
    /// Does nothing without a selection. If the slot already holds the selected id, the request
    /// sends 0 as the piece id to unequip. Otherwise it equips the selection and returns any
    /// replaced piece to the bag.
    /// </summary>
    void OnEquipClick(GameObject go)
    {
        //表示未选择
        if (mLastItemId == null) return;
        //表示是卸下
        string lastId;
        if (mData.artifice.TryGetValue(mCurPos, out lastId))
        {
            //卸下自己的
            if (mLastItemId.id.Equals(lastId))
            {
                GameNetBase.getNet<HeroGuardNet>().EquipArtifice(mRoleCon.Sid.ToInt(), mCurPos, 0, delegate ()
                {
                    //删除自己的装备
                    mData.artifice.Remove(mCurPos);

                    //增加到背包
                    BagModel.inst.AddItem(mLastItemId.id, 1);

                    // The slot and bag are updated either way, but the parent, top area and list
                    // are redrawn only when the piece's useType matches the role's position type.
                    if (mLastItemId.useType == (int)mRoleCon.RolePosType)
                    {
                        //刷新一下父界面的数据
                        if (mParentView == null) return;

                        mParentView.RefreshArtifice(mCurPos);

                        //更新详情
                        InitArtificeData(null);

                        // The current tab's name gives the tab number, and isRefresh true rebuilds
                        // that list from the model so bag changes show.
                        int type = mLastSelectToggle.name.ToInt();

                        //根据当前的toggle显示数据
                        GetNowData(type, true);

                        mScroll.cleanAll();
                        mScroll.reLoad(mConData.Count);
                    }
                });
                return;
            }
        }

        //表示装备宝物

        GameNetBase.getNet<HeroGuardNet>().EquipArtifice(mRoleCon.Sid.ToInt(), mCurPos, mLastItemId.id.ToInt(), delegate ()
        {
            //需要增加原有的宝物回到背包
            if (mData.artifice.ContainsKey(mCurPos))
                BagModel.inst.AddItem(mData.artifice[mCurPos], 1);

            // The old piece was added back to the bag just before, so this overwrite does not lose
            // it; the new piece then leaves the bag.
            mData.artifice[mCurPos] = mLastItemId.id;

            BagModel.inst.RemoveItem(mLastItemId.id, 1);

            if (mLastItemId.useType == (int)mRoleCon.RolePosType)
            {
                //刷新一下父界面的数据
                if (mParentView == null) return;

                mParentView.RefreshArtifice(mCurPos);

                //更新详情
                InitArtificeData(mLastItemId);

                int type = mLastSelectToggle.name.ToInt();

                //根据当前的toggle显示数据
                GetNowData(type, true);

                mScroll.cleanAll();
                mScroll.reLoad(mConData.Count);
            }
        });
    }

    void OnBackClick(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// onChange fires for the toggle turning off as well as the one turning on. The check keeps
    /// only a newly selected tab that is on, so each switch reloads once.
    /// </summary>
    void OnTabChange()
    {
        //1.判断上次有没有选中
        if (UIToggle.current == mLastSelectToggle || !UIToggle.current.value)
            return;

        mLastSelectToggle = UIToggle.current;

        if (mLastSelectToggle == null) return;

        int type = mLastSelectToggle.name.ToInt();
        //把数据显示
        GetNowData(type, false);

        mScroll.cleanAll();
        mScroll.reLoad(mConData.Count);
    }

    /// <summary>
    /// Fills the top area with the clicked piece, moves the highlight from the old row to this one,
    /// makes the piece the selection and updates the button.
    /// </summary>
    void OnItemClick(HeroGuardArtificeConfig data, GameObject item)
    {
        if (mLastSelectItem != null && mLastSelectItem == item && mLastItemId != null && mLastItemId != data)
            return;

        mModel.SetArtificeItemIcon(mArtifice, data);

        mUseRoleDesc.text = Lang.get("HeroGuard_UsePos" + data.useType);

        mPosDesc.text = Lang.get("HeroGuard_Artifice2", data.pos);

        int stage = data.stage;

        mStageDesc.text = GameUtils.GetStageDescAddValueForCloth(stage, "");

        mPropDesc.text = data.desc;

        if (mLastSelectItem != null)
            mLastSelectItem.transform.Find("select").gameObject.SetActive(false);

        mLastSelectItem = item;
        mLastItemId = data;
        //设置按钮文字状态
        SetBtnLabel(mEquipBtn);

        item.transform.Find("select").gameObject.SetActive(true);
    }

    #endregion

    /// <summary>
    /// Shows the slot's current piece, or the not-equipped text when data is null, and makes it the
    /// selection. The button then offers unload for an equipped piece. The row reference is cleared
    /// because the list is rebuilt afterward.
    /// </summary>
    void InitArtificeData(HeroGuardArtificeConfig data)
    {
        mModel.SetArtificeItemIcon(mArtifice, data);

        mLastItemId = data;
        mLastSelectItem = null;
        //设置按钮文字状态
        SetBtnLabel(mEquipBtn);

        if (data == null)
        {
            mUseRoleDesc.text = Lang.get("HeroGuard_NotEquip");

            mPosDesc.text = Lang.get("HeroGuard_NotEquip");

            // The stage text alone is wrapped in a colour tag that ends with [-].
            mStageDesc.text = "[A2642E]" + Lang.get("HeroGuard_NotEquip") + "[-]";

            mPropDesc.text = Lang.get("HeroGuard_NotEquip");
        }
        else
        {
            mUseRoleDesc.text = Lang.get("HeroGuard_UsePos" + data.useType);

            mPosDesc.text = Lang.get("HeroGuard_Artifice2", data.pos);

            mStageDesc.text = GameUtils.GetStageDescAddValueForCloth(data.stage, "");

            mPropDesc.text = data.desc;
        }
    }

    /// <summary>
    /// The label reads unload only when the selection is the id already in the slot, and equip
    /// otherwise. The button is greyed when nothing is selected, when the piece's useType differs
    /// from the role's position type, or when its pos differs from the slot. For example, a piece
    /// with pos 3 viewed from slot 2 is greyed.
    /// </summary>
    void SetBtnLabel(FUIButton btn)
    {
        bool isGrey;
        if (mLastItemId == null)
        {
            btn.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("equip");
            isGrey = true;
        }
        else
        {
            isGrey = false;

            if (mData.artifice.ContainsKey(mCurPos))
            {
                if (mData.artifice[mCurPos] == mLastItemId.id)
                    btn.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("HeroGuard_UnLoad");
                else
                    btn.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("equip");
            }
            else
            {
                btn.transform.GetChild(0).GetComponent<FUILabel>().text = Lang.get("equip");
            }

            //如果职业不一样或者槽位不一样,也设置
            if ((int)mRoleCon.RolePosType != mLastItemId.useType || mLastItemId.pos != mCurPos)
                isGrey = true;

            //否则可以点击装备或者卸下
        }

        //设置灰白
        SetBtnState(btn, isGrey);
    }

    /// <summary>
    /// The grey state sets the Disabled look. Otherwise the Normal state is set.
    /// </summary>
    void SetBtnState(FUIButton btn, bool isGrey)
    {
        if (isGrey)
            btn.SetButtonState(UIButtonColor.State.Disabled, true);
        else
            btn.SetButtonState(UIButtonColor.State.Normal, false);
    }

    /// <summary>
    /// 根据不同添加的数据
    /// </summary>
    /// <param name="index">1-全部 其他-按职业类型(index-1)筛选</param>
    List<HeroGuardArtificeConfig> GetNowData(int index, bool isRefresh)
    {
        var list = new List<HeroGuardArtificeConfig>();

        // Tab 1 lists every owned piece. Any other tab keeps pieces whose useType equals the tab
        // number minus one, so tab 3 keeps useType 2. A cached list is reused unless isRefresh is
        // true, and the cached object itself becomes mConData.
        if (index == 1)
        {
            if (mAllConData[index - 1] != null && !isRefresh)
                mConData = mAllConData[index - 1];
            else
            {
                //现在表示需要全部，直接读取所有的数据
                var ownList = new List<HeroGuardArtificeConfig>();
                for (int i = 0; i < mModel.HadOwnArtifice.Count; i++)
                {
                    ownList.Add(mModel.HadOwnArtifice[i].mConfig);
                }

                mAllConData[index - 1] = ownList;
                mConData = ownList;
            }
        }
        else
        {
            if (mAllConData[index - 1] != null && !isRefresh)
                mConData = mAllConData[index - 1];
            else
            {
                var ownList = new List<HeroGuardArtificeConfig>();

                for (int i = 0; i < mModel.HadOwnArtifice.Count; i++)
                {
                    var data = mModel.HadOwnArtifice[i].mConfig;
                    if (data.useType == index - 1)
                        ownList.Add(data);
                }

                mAllConData[index - 1] = ownList;

                mConData = ownList;
            }
        }

        return mConData;
    }
}
