/*
 * Drives one condition slot of a star-upgrade display. GetObj binds the child widgets and button
 * callbacks, and each later UpdateData call stores the lock, size, consume and point flags, then
 * rebuilds the sprite, tip labels and effect through SetShow. SetShow reads the current star from
 * ClothModel.Inst and looks up the condition and cost configs from GameConfig, while GetPieceStar
 * supplies the star value of the next upgrade step. The press handler shows the tip only while the
 * button is held, and the click handler either asks the owning ClothView to show a fight tip or
 * dispatches a small-tip event. GetObj must run before UpdateData or SetSlider.
 */
using UnityEngine;

public class ClothUpStar
{
    public Transform mTrans;
    private UISprite mSprite;
    private GameObject mPoint;
    private GameObject mTip;
    private FUIButton mBtn;
    private GameObject mGuang;
    private UISlider mSlider;

    /// <summary>
    /// Raw index passed to UpdateData; SetShow subtracts 7 from it to index the upgrade condition
    /// list for the current star.
    /// </summary>
    private int mConditionIndex;
    private bool mIsLock = true;
    /// <summary>
    /// Selects the small layout in SetShow and changes the press and click behaviour; stays true
    /// until UpdateData sets it.
    /// </summary>
    private bool mIsSmall = true;

    private ClothModel mModel;
    /// <summary>
    /// Set in SetShow only when the derived index is in range; otherwise it keeps the value from an
    /// earlier call, or null, which OnBtnClick checks.
    /// </summary>
    private StoleOpenConditionConfig mStoleOpenConditionConfig;

    private bool mIsShowPoint = false;
    private ClothView mClothView;
    private int mCurrentStar;
    private int mCurrentConditionIndex;
    /// <summary>
    /// In the large layout, switches SetShow to showing the upgrade cost instead of a condition
    /// description.
    /// </summary>
    private bool mIsConsume = false;
    public ClothUpStar(ClothView clothView)
    {
        mClothView = clothView;
    }

    /// <summary>
    /// Binds child widgets by name under trans; the Sprite child is both the displayed sprite and
    /// the button, and Guang is optional, so mGuang may stay null. The tip starts hidden.
    /// </summary>
    public void GetObj(Transform trans)
    {
        mTrans = trans;
        mSprite = Utils.FindObj<UISprite>(mTrans, "Sprite");
        mSlider = Utils.FindObj<UISlider>(mTrans, "Slider");
        mPoint = mTrans.Find("Point").gameObject;
        mTip = mTrans.Find("Tip").gameObject;
        mBtn = Utils.FindObj<FUIButton>(mTrans, "Sprite");
        if (mTrans.Find("Guang"))
            mGuang= mTrans.Find("Guang").gameObject;
        mModel = ClothModel.Inst;
        mTip.gameObject.SetActive(false);
        // Callbacks are assigned with =, so calling GetObj again on the same button replaces them
        // instead of adding a second handler.
        mBtn.onPressCallBack = this.OnBtnPress;
        mBtn.OnClickCallback = this.OnBtnClick;
    }

    /// <summary>
    /// 更新显示条件数据
    /// </summary>
    public void UpdateData(bool isLock, bool isSmall, int conditionIndex, bool isShowPoint = false, bool isConsume = false)
    {
        // Activates the slot and hides the point, tip and optional glow before SetShow decides
        // what to turn on.
        mTrans.gameObject.SetActive(true);
        mIsLock = isLock;
        mIsSmall = isSmall;
        mConditionIndex = conditionIndex;
        mIsShowPoint = isShowPoint;
        mIsConsume = isConsume;
        mPoint.gameObject.SetActive(false);
        mTip.gameObject.SetActive(false);
        if (mGuang != null)
            mGuang.gameObject.SetActive(false);

        SetShow();
    }

    /// <summary>
    /// 设置显示参数
    /// </summary>
    private void SetShow()
    {
        // With no stole data, the star count falls back to 0 for the condition lookup.
        if (mModel.MStoleData() != null)
        {
            mCurrentStar = mModel.MStoleData().CurrentStar;
        }
        else
        {
            mCurrentStar = 0;
        }

        // Example: a conditionIndex of 9 gives 2, which picks element 2 of the condition IDs for
        // the current star if that array has at least three entries; values below 7 give a
        // negative index and skip the lookup.
        mCurrentConditionIndex = mConditionIndex - 7;
        if (mCurrentConditionIndex > -1 && mCurrentConditionIndex < mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar).Length)
        {
            mStoleOpenConditionConfig = GameConfig.get<StoleOpenConditionConfig>(mModel.MStoleConfig().GetUpStarConditionId(mCurrentStar)[mCurrentConditionIndex]);
        }
        // Tip labels are looked up again on every call.
        var Label1 = Utils.FindObj<UILabel>(mTip.transform, "Label1");
        var Label2 = Utils.FindObj<UILabel>(mTip.transform, "Label2");
        var Label3 = Utils.FindObj<UILabel>(mTip.transform, "Label3");
        var current = Utils.FindObj<Transform>(mTip.transform, "Consume");
        Label2.gameObject.SetActive(false);
        // In the small layout, Label2 names the condition number and the next step's star value,
        // and the sprite only switches between locked and unlocked.
        if (mIsSmall)
        {
            Label2.gameObject.SetActive(true);
            Label1.text = Lang.get("StolePieceUpStar");
            Label2.text = Lang.get("ScriptLang_237") + mConditionIndex + Lang.get("ScriptLang_238") + GetPieceStar() + Lang.get("ScriptLang_239");
            if (mIsLock)
            {
                Label3.text = Lang.get("tips_notSuccess2");
                Label3.color = new Color(246f / 255f, 41f / 255f, 41f / 255f);

                mSprite.spriteName = "cloth_unActive";
                mBtn.normalSprite = "cloth_unActive";
            }
            else
            {
                Label3.text = Lang.get("tips_success");
                Label3.color = new Color(18f / 255f, 213f / 255f, 69f / 255f);
                mSprite.spriteName = "cloth_active";
                mBtn.normalSprite = "cloth_active";
            }
        }
        else
        {
            // The large layout first hides the cost row and the lock icon; each branch below turns
            // on what it needs.
            current.gameObject.SetActive(false);
            mSprite.transform.Find("Lock").gameObject.SetActive(false);
            if (mIsConsume)
            {
                // The config key is the string StoleId followed by the current star. Only the
                // first consume entry is read, as resource type, item id and amount.
                string steStarId = mModel.MStoleData().StoleId + mModel.MStoleData().CurrentStar;
                StoleUpStarConfig steStarConfig = GameConfig.get<StoleUpStarConfig>(steStarId);
                string resCountStr = "";
                bool isOk = false;
                // An item cost checks the bag count, while money and rmb compare against Gold and
                // RMB. Any other type leaves isOk false and the icon and name unchanged.
                switch ((Def.GoodsResType)steStarConfig.consume[0][0])
                {
                    case Def.GoodsResType.item:
                        ItemData itemData = BagModel.inst.GetItemBySid(steStarConfig.consume[0][1].ToString());
                        if (itemData != null && itemData.count >= steStarConfig.consume[0][2])
                        {
                            isOk = true;
                        }
                        var itemConfig = GameConfig.get<ItemConfig>(steStarConfig.consume[0][1].ToString());
                        current.Find("Icon").GetComponent<FUITexture>().load(itemConfig.icon);
                        current.Find("Name").GetComponent<UILabel>().text = itemConfig.name;
                        break;
                    case Def.GoodsResType.money:
                        if (UserInfoModel.inst.Gold >= steStarConfig.consume[0][2])
                        {
                            isOk = true;
                        }
                        current.Find("Icon").GetComponent<FUITexture>().load("ItemIcon/3");
                        current.Find("Name").GetComponent<UILabel>().text = Lang.get("goodsResTypeName3");
                        break;
                    case Def.GoodsResType.rmb:
                        if (UserInfoModel.inst.RMB >= steStarConfig.consume[0][2])
                        {
                            isOk = true;
                        }
                        current.Find("Icon").GetComponent<FUITexture>().load("ItemIcon/4");
                        current.Find("Name").GetComponent<UILabel>().text = Lang.get("goodsResTypeName4");
                        break;

                }

                // The amount and label are tinted with NGUI colour tags, using one colour when the
                // cost can be paid and another when it cannot.
                if (isOk)
                {
                    resCountStr = "[efdf9e]x" + steStarConfig.consume[0][2] + "[-]";
                    Label3.text = "[efdf9e]" + Lang.get("StolePieceHasUpStarToUnLock") + "[-]";
                }
                else
                {
                    resCountStr = "[f12929]x" + steStarConfig.consume[0][2] + "[-]";
                    Label3.text = "[f62929]" + Lang.get("StolePieceHasUpStarToUnLock") + "[-]";
                }
                current.Find("Num").GetComponent<UILabel>().text = resCountStr;
                current.gameObject.SetActive(true);
                Label1.text = Lang.get("StoleUpStarTitle");
                // When the slot is locked or the cost can't be paid, it shows the locked sprite
                // plus either the point effect or the lock icon, and removes any point2 effect in
                // the lock-icon case. Otherwise it removes the effect and shows the upgrade
                // sprite.
                if (mIsLock || !isOk)
                {
                    Label3.text = "[f62929]" + Lang.get("StolePieceHasUpStarToUnLock") + "[-]";
                    mSprite.spriteName = "cloth_222";
                    mBtn.normalSprite = "cloth_222";
                    if (mIsShowPoint)
                    {
                        LoadActivedEffect(mTrans);
                    }
                    else
                    {
                        mSprite.transform.Find("Lock").gameObject.SetActive(true);
                        if (mTrans.Find("point2"))
                        {
                            GameObject.Destroy(mTrans.Find("point2").gameObject);
                        }
                    }
                }
                else
                {
                    if (mTrans.Find("point2"))
                    {
                        GameObject.Destroy(mTrans.Find("point2").gameObject);
                    }
                    mSprite.spriteName = "cloth_upStar";
                    mBtn.normalSprite = "cloth_upStar";
                }
            }
            else
            {
                Label2.gameObject.SetActive(true);
                if (mIsLock)
                {
                    // The title uses the derived index plus one, passed through
                    // GameUtils.NumConvertChinese. Label2 keeps its earlier text when no condition
                    // config is held.
                    Label1.text = Lang.get("StoleTip2", GameUtils.NumConvertChinese(mCurrentConditionIndex + 1));
                    if (mStoleOpenConditionConfig != null)
                    {
                        Label2.text = mStoleOpenConditionConfig.Des;
                    }
                    mSprite.spriteName = "cloth_222";
                    mBtn.normalSprite = "cloth_222";
                    if (mIsShowPoint)
                    {
                        LoadActivedEffect(mTrans);
                    }
                    else
                    {
                        mSprite.transform.Find("Lock").gameObject.SetActive(true);
                        if (mTrans.Find("point2"))
                        {
                            GameObject.Destroy(mTrans.Find("point2").gameObject);
                        }

                    }
                }
                else
                {
                    if (mTrans.Find("point2"))
                    {
                        GameObject.Destroy(mTrans.Find("point2").gameObject);
                    }

                    mSprite.spriteName = "cloth_111";
                    mBtn.normalSprite = "cloth_111";
                }
                // Set in both the locked and unlocked cases, using the next step's star value.
                Label3.text = "[f62929]" + Lang.get("StoleAllPiececUpToStar", GetPieceStar().ToString()) + "[-]";
            }
        }
    }

    /// <summary>
    /// 获取当前升星碎片
    /// </summary>
    private int GetPieceStar()
    {
        // Example: a StoleId of S with CurrentStar 2 looks up the key "S3"; if the key is missing,
        // it returns 0.
        int star = mModel.MStoleData().CurrentStar + 1;
        string steStarId = mModel.MStoleData().StoleId + (star);
        int currentPieceStar = 0;
        if (GameConfig.contains<StoleUpStarConfig>(steStarId))
        {
            var steStarConfig = GameConfig.get<StoleUpStarConfig>(steStarId);
            currentPieceStar = steStarConfig.star;
        }
        return currentPieceStar;
    }

    private void LoadActivedEffect(Transform obj)
    {
        // Removes an earlier point2 child so repeated SetShow calls keep a single effect; the new
        // effect is renamed point2 so later calls can find it.
        if (obj.Find("point2"))
        {
            GameObject.Destroy(obj.Find("point2").gameObject);
        }
        GameObject fx = mClothView.Loader.getUIEffect("MicrocosmGanJuePoint2/MicrocosmGanJuePoint2").gameObject;
        fx.transform.SetParent(obj, false);
        fx.name = "point2";
        fx.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }

    void OnBtnPress(GameObject obj, bool isPressed)
    {
        // The tip follows the press state: always for small slots, and for large ones only when
        // locked or in consume mode.
        if (mIsSmall)
        {
            mTip.gameObject.SetActive(isPressed);
        }
        else
        {
            if (mIsLock || mIsConsume)
            {
                mTip.gameObject.SetActive(isPressed);
            }
        }
    }

    private void OnBtnClick(GameObject gameobj)
    {
        // Clicks act only on large, non-consume slots. With the point shown, the condition config
        // and derived index go to ClothView, or a tip event is sent if no config is held; an
        // unlocked slot without the point dispatches a different tip.
        if (!mIsSmall && !mIsConsume)
        {
            if (mIsShowPoint)
            {
                if (mStoleOpenConditionConfig != null)
                {
                    mClothView.ShowClothFightTipView(mStoleOpenConditionConfig, mConditionIndex - 7);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_challengeTip"), Vector3.zero);
                }
            }
            else if (!mIsLock)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_hasChallenged"), Vector3.zero);
            }
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    public void SetSlider(bool flag, float value)
    {
        // Does nothing when mSlider is null; otherwise flag sets visibility and value sets the
        // fill, which UISlider keeps between 0 and 1.
        if (mSlider != null)
        {
            mSlider.gameObject.SetActive(flag);
            mSlider.value = value;
        }

    }
}
