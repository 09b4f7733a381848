/*
 * Gem purchase confirmation popup for the lottery, with a "don't remind me" toggle. Awake finds
 * the controls and loads the toggle's current value from GameSetModel.IsTipsRmbConsume. InitView
 * or CardLotteryTips fills the cost row and binds the buy button. Buying checks the gem balance,
 * runs the caller's callback, and persists the toggle through SaveState. The popup closes whether
 * or not the purchase went ahead.
 */
using UnityEngine;

public class LotteryBuyHintWidget : BaseViewWidgets
{
    public const string PREFAB_PATH = "LotteryView/LotteryBuyHintWidget";
    public const string HINT_AGAIN = "hint_again";

    public FUIButton exitBtn;
    public FUILabel contentLabel;
    public Transform cost;
    public Transform get;
    public FUIButton buy;
    private FUILabel comhint;


    /// <summary>
    /// Loaded from the setting in Awake; changed only in memory by the toggle until SaveState
    /// writes it back.
    /// </summary>
    private bool hintAgain = false;  //下过以后不再提示
    private FUIButton hintAgainBtn;       //不再提示按钮
    private Transform checkTran;     //打勾对象
    public LotteryType type;              //抽奖类型
    public LotteryCountType count;        //一抽还是十抽

    protected override void Awake()
    {
        base.Awake();
        exitBtn = find<FUIButton>("Content/exitBtn");
        contentLabel = find<FUILabel>("Content/Word");
        cost = transform.Find("Content/Cost");
        get = transform.Find("Content/Get");
        buy = find<FUIButton>("Content/BuyBtn");
        comhint = find<FUILabel>("Content/hint");
        hintAgainBtn = find<FUIButton>(transform, "Content/SkipState");
        checkTran = transform.Find("Content/SkipState/check");
        hintAgain = GameSetModel.inst.IsTipsRmbConsume;

    }


    protected override void Start()
    {
        base.Start();
        exitBtn.OnClickCallback = delegate(GameObject go)
            {
                Close();
            };
        // The checkmark is shown when hintAgain is false, so the tick and the flag are always
        // opposite. A click flips both without saving.
        hintAgainBtn.OnClickCallback = delegate(GameObject go)
          {
              hintAgain = !hintAgain;
              checkTran.gameObject.SetActive(!hintAgain);
          };
    }


    public void InitView(int rmb, string itemId, int itemCount, CallBack call)
    {
        this.contentLabel.text = Lang.get("loterry_not_enough" );
        this.find<FUILabel>(cost, "hint").text = Lang.get("cost"); 
        find<FUITexture>(cost, "icon").load("ItemIcon/4"); 
        this.find<FUILabel>(cost, "Num").text = rmb + "";

        this.find<FUILabel>(get, "hint").text = Lang.get("buy");
        this.find<UISprite>(get, "icon").spriteName = itemId;
        // A negative count is clamped so the label reads "x0", never "x-3".
        if (itemCount < 0) itemCount = 0;

        this.find<FUILabel>(get, "Num").text = "x" + itemCount;

        // Assigning OnClickCallback replaces any earlier handler, so the most recent InitView or
        // CardLotteryTips call decides what Buy does. The check is strict: with 300 gems, a cost
        // of 300 buys and a cost of 301 dispatches DiamondUnEnough.
        buy.OnClickCallback = delegate(GameObject go)
        {
            if (rmb > UserInfoModel.inst.RMB)
            {
                GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
            }
            else
            {
                if (call != null)
                    call();
                // The toggle is saved only on a completed purchase. Closing, or lacking gems,
                // leaves the stored setting unchanged.
                SaveState();
            }
            Close(); 
        };
    }

    public void CardLotteryTips(int rmb, string oneORten, CallBack call)
    {
        this.contentLabel.text = Lang.get("loterry_not_enough0", oneORten);
        this.find<FUILabel>(cost, "hint").text = Lang.get("cost");
        find<FUITexture>(cost, "icon").load("ItemIcon/4");
        this.find<FUILabel>(cost, "Num").text = rmb + "";
        // This variant shows only the cost row; the "get" row is hidden.
        get.gameObject.SetActive(false);

        comhint.text = Lang.get("TeamServerWar_InProgress") + Lang.get("loterry_not_enough0", oneORten);
        // Only x moves, to 82, and the label keeps its current y.
        comhint.transform.localPosition = new Vector2(82, comhint.transform.localPosition.y);

        buy.OnClickCallback = delegate(GameObject go)
        {
            if (rmb > UserInfoModel.inst.RMB)
            {
                GlobalEvent.dispatch(eEventName.DiamondUnEnough, eEventName.NULL);
            }
            else
            {
                if (call != null)
                    call();
                SaveState();
            }
            Close();
        };

    }


    /// <summary>
    /// Writes only when the stored value differs from hintAgain. Passing the negation of the stored
    /// value makes it equal hintAgain, and PlayerPrefs.Save then flushes it to disk.
    /// </summary>
    public void SaveState()
    {
        if (GameSetModel.inst.IsTipsRmbConsume != hintAgain)
        {
            GameSetModel.inst.SetTipsRmbConsume(!GameSetModel.inst.IsTipsRmbConsume);
            PlayerPrefs.Save();
        }
    }
}
