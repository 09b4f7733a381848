/*
 * Shows a modal message box in one of two modes, picked by the type of the first show argument. A
 * MessageBoxInfo drives OnUpdateData, which can rerun while the box is open. A NewMessageBoxInfo
 * key/value bag drives the Init* methods once, from Start. Awake caches child widgets by fixed
 * paths that both modes share. The cost row places its label, its icon or item texture, and its
 * number side by side, centered by ByAlignCenter and GetBeforeWidth.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

public class MessageBoxView : BaseView
{
    /// <summary>
    /// Panel depth read in Awake; a positive Info.DefaultDepth overwrites this field, so that depth
    /// also applies to later shows that pass none.
    /// </summary>
    private int defaultDepth = 0;
    /// <summary>
    /// Skip state: flipped by each skip click and reset to false by every OnUpdateData.
    /// </summary>
    private bool mIsSkip = false;
    private GameObject m_mask;
    private UIToggle mToggle;
    private FUILabel mTgeLabel;

    public FUIButton[] UI_Btns;
    public UILabel UI_Title;
    public UILabel UI_Content;

    public GameObject UI_Condition;
    public UILabel UI_ConditionLabel;
    public UILabel UI_tip;

    public UILabel UI_ConditionNum;
    public FUITexture UI_ConditionItem;
    public UISprite UI_ConditionIcon;

    private FUIButton mSkipBtn;
    private FUILabel mSkipTips;
    private GameObject mSkipSure;
    public MessageBoxInfo Info;

    /// <summary>
    /// Number of button labels from the last OnUpdateData; CloseBoxView acts only when it is 2.
    /// </summary>
    private int mBtnLen;

    protected override void Awake()
    {
        base.Awake();
        m_mask = transform.Find("Mask").gameObject;
        // The mask starts active; onClickBtn hides it before any button callback runs.
        m_mask.SetActive(true);        
        // Buttons are the children Btn0 to Btn2; onClickBtn parses the digit back out of the
        // object name, so these names fix the click index.
        UI_Btns = new FUIButton[3];
        for (int i = 0; i < 3; i++)
        {
            UI_Btns[i] = transform.Find("Content/Btn" + i).GetComponent<FUIButton>();
        }

        UI_Title = transform.Find("Content/TitleLabel").GetComponent<UILabel>();
        UI_Content = transform.Find("Content/Content").GetComponent<UILabel>();

        UI_Condition = transform.Find("Content/ContentCondition").gameObject;
        UI_ConditionLabel = transform.Find("Content/ContentCondition/Label").GetComponent<UILabel>();
        UI_ConditionNum = transform.Find("Content/ContentCondition/Num").GetComponent<UILabel>(); 
        UI_ConditionItem = transform.Find("Content/ContentCondition/Item").GetComponent<FUITexture>();
        UI_ConditionIcon = transform.Find("Content/ContentCondition/Icon").GetComponent<UISprite>();

        UI_tip = transform.Find("Content/tip").GetComponent<UILabel>();

        mSkipTips = transform.Find("Content/skipBtn/tips").GetComponent<FUILabel>();
        mSkipBtn = transform.Find("Content/skipBtn").GetComponent<FUIButton>();
        mSkipSure = transform.Find("Content/skipBtn/sure").gameObject;
        mSkipBtn.gameObject.SetActive(false);

        defaultDepth = GetComponent<UIPanel>().depth;

        GetWidget(transform.Find("Content"));
    }
    
    protected override void Start()
    {
        mSkipBtn.OnClickCallback = OnSkipClick;
        base.Start();

        // ShowArgs must hold at least one element. A MessageBoxInfo wires all three buttons to
        // onClickBtn, a NewMessageBoxInfo gets per-button lambdas in InitButtonActive, and any
        // other type leaves the buttons unhooked.
        if (ShowArgs[0] is MessageBoxInfo)
        {
            UI_Btns[0].OnClickCallback = onClickBtn;
            UI_Btns[1].OnClickCallback = onClickBtn;
            UI_Btns[2].OnClickCallback = onClickBtn;
            OnUpdateData();
        }
        if (ShowArgs[0] is NewMessageBoxInfo)
        {
            InitMessageView();
        }
        GuideDoSomething();
    }

    void GuideDoSomething()
    {
        if (GuideModel.inst != null)
            GuideModel.inst.OnModulesLoadComplete(GuideEnum.MsgBoxView);
    }

    /// <summary>
    /// Maps the clicked button to a zero-based choice. With one or three labels Btn0 is visible and
    /// the index is the name's digit. With two labels Btn0 is hidden, so Btn1 gives 0 and Btn2
    /// gives 1. A callbackRt returning false keeps the box open; otherwise the box closes and
    /// callback then runs with the same index.
    /// </summary>
    void onClickBtn(GameObject go)
    {
        m_mask.SetActive(false);
        MessageBoxInfo info = (MessageBoxInfo)ShowArgs[0];
        int index = int.Parse(go.name.Replace("Btn", ""));
        if (!UI_Btns[0].gameObject.activeSelf) index--;
        if (info.callbackRt != null)
        {
            if (!info.callbackRt(index, info.args)) return;
        }
        Close();
        if (info.callback != null)
        {
            info.callback(index, info.args);
        }
    }

    /// <summary>
    /// Flips mIsSkip, shows the check mark to match, and passes 1 and a one-element array holding
    /// the new state to skipBtnCall.
    /// </summary>
    void OnSkipClick(GameObject go)
    {
        MessageBoxInfo info = (MessageBoxInfo)ShowArgs[0];
        mIsSkip = !mIsSkip;
        if (mIsSkip) mSkipSure.gameObject.SetActive(true);
        else
            mSkipSure.gameObject.SetActive(false);
        object[] temp = new object[] { mIsSkip };
        if (info.skipBtnCall != null)
            info.skipBtnCall(1, temp);
    }

    /// <summary>
    /// Start calls this, and so does the controller when a show arrives while the box is open. Any
    /// other argument type returns at once, so a NewMessageBoxInfo shown over an open box changes
    /// nothing.
    /// </summary>
    public void OnUpdateData()
    {
        if (!(ShowArgs[0] is MessageBoxInfo))
            return;
        Info = (MessageBoxInfo)ShowArgs[0];
        if (UI_Title == null)
            return;
        // maxDepth forces depth 655350 and ignores DefaultDepth; GodDepth at the end overrides
        // both.
        if (Info.maxDepth)
        {
            GetComponent<UIPanel>().depth = 655350;
        }
        else
        {
            if (Info.DefaultDepth > 0)
                defaultDepth = Info.DefaultDepth;
            GetComponent<UIPanel>().depth = defaultDepth;
        }
        if (Info.skipBtnCall == null)
            mSkipBtn.gameObject.SetActive(false);
        else
        {
            mSkipBtn.gameObject.SetActive(true);
            mSkipTips.setText(Info.ShowSkipTips);
            mSkipSure.gameObject.SetActive(false);
        }
        mIsSkip = false;



        // Colors turn white only when the flag is set and are never reset here. Position arrays
        // are read as x, y, z, so they need at least three entries, and they apply only when the
        // matching text is non-empty.
        if (Info.tittleIsChangeColor) UI_Title.color = Color.white;
        UI_Title.text = Info.title;
        if (!string.IsNullOrEmpty(Info.title))
        {
            if (Info.PositionForTittle != null)
            {                
                UI_Title.transform.localPosition = new Vector3(Info.PositionForTittle[0], Info.PositionForTittle[1], Info.PositionForTittle[2]);
            }   
        }

        if (Info.contentIsChangeColor) UI_Content.color = Color.white;
        UI_Content.alignment = Info.ContentAlign;
        UI_Content.text = Info.content;
        if(!string.IsNullOrEmpty(Info.content))
        {
            if(Info.PositionForContent !=null)
            {
                UI_Content.transform.localPosition = new Vector3(Info.PositionForContent[0], Info.PositionForContent[1], Info.PositionForContent[2]);
            }
        }

        CheckAndUpDateCondition(Info);

        if (Info.tipIsChangeColor) UI_tip.color = Color.white;
        UI_tip.text = Info.tip;
        if (!string.IsNullOrEmpty(Info.tip))
        {
            if (Info.PositionForTips != null)
            {
                UI_tip.transform.localPosition = new Vector3(Info.PositionForTips[0], Info.PositionForTips[1], Info.PositionForTips[2]);
            }
        }

        // The label count picks the buttons: "OK" shows Btn0, "Yes|No" shows Btn1 and Btn2,
        // "A|B|C" shows all three, and four or more hide all. A null btns hides all, but an empty
        // string splits to one empty label and shows Btn0.
        string[] btn = Info.btns == null ? new string[] { } : Info.btns.Split('|');

        UI_Btns[0].gameObject.SetActive((btn != null) && (btn.Length == 1 || btn.Length == 3));
        UI_Btns[1].gameObject.SetActive((btn != null) && (btn.Length == 2 || btn.Length == 3));
        UI_Btns[2].gameObject.SetActive((btn != null) && (btn.Length == 2 || btn.Length == 3));
                
        // The tag goes to all three buttons, hidden ones included; an empty tag leaves the earlier
        // tags in place.
        if (!string.IsNullOrEmpty(Info.tag))
        {
            UI_Btns[0].gameObject.tag = Info.tag;
            UI_Btns[1].gameObject.tag = Info.tag;
            UI_Btns[2].gameObject.tag = Info.tag;
        }
        // Both branches set local z to zPos, so no z value from an earlier show survives.
        if (Info.zPos != 0)
        {
           
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Info.zPos);            
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }
        
        mBtnLen = btn.Length;
        if (btn.Length == 1)
        {
            UI_Btns[0].UI_Label.text = btn[0];
        }
        else if (btn.Length == 2)
        {
            UI_Btns[1].UI_Label.text = btn[0];
            UI_Btns[2].UI_Label.text = btn[1];
        }
        else if (btn.Length == 3)
        {
            UI_Btns[0].UI_Label.text = btn[0];
            UI_Btns[1].UI_Label.text = btn[1];
            UI_Btns[2].UI_Label.text = btn[2];
        }       

        // Applied last, so it wins over maxDepth and DefaultDepth; this panel's render queue then
        // starts at 20000.
        if(Info.GodDepth)
        {
            UIPanel p = this.GetComponent<UIPanel>();
            p.depth = 665350;
            p.renderQueue = UIPanel.RenderQueue.StartAt;
            p.startingRenderQueue = 20000;
        }  
    }

    /// <summary>
    /// Resets the row to (0, 32, 0) on every update, before any PositionForCondition is applied.
    /// The row is shown when any of label, number or item sid is non-null. ByAlignCenter(true) then
    /// zeroes x, so only the y and z of PositionForCondition take effect.
    /// </summary>
    void CheckAndUpDateCondition(MessageBoxInfo info)
    {
        Vector3 localPosition = new Vector3(0,32,0);
        UI_Condition.transform.localPosition = localPosition;
        if (info.PositionForCondition != null)
        {
            UI_Condition.transform.localPosition = new Vector3(info.PositionForCondition[0], info.PositionForCondition[1], info.PositionForCondition[2]);
           
        }
        if (info.conditionLabel != null || info.conditionNum != null || info.conditionItemSid != null)
        {
            UI_Condition.SetActive(true);
            UI_ConditionLabel.text = info.conditionLabel;
            UI_ConditionNum.text = info.conditionNum;
            UI_ConditionIcon.gameObject.SetActive(true);
            // Money and rmb icons take the sprite's native size, and the coin types get fixed
            // squares of 50, 40 and 46. Item hides the sprite and loads the item's texture from
            // ItemConfig. Other types leave the sprite as it was.
            switch (info.conditionIconType)
            {
                case Def.GoodsResType.money:
                    UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
                    UI_ConditionIcon.MakePixelPerfect();
                    break;
                case Def.GoodsResType.rmb:
                    UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
                    UI_ConditionIcon.MakePixelPerfect();
                    break;
                case Def.GoodsResType.coinAthena:
                    UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinAthena);
                    UI_ConditionIcon.width = UI_ConditionIcon.height = 50;
                    break;
                case Def.GoodsResType.coinArena:
                    UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinArena);
                    UI_ConditionIcon.width = UI_ConditionIcon.height = 40;
                    break;
                case Def.GoodsResType.coinSociaty:
                    UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.coinSociaty);
                    UI_ConditionIcon.width = UI_ConditionIcon.height = 46;
                    break;
                case Def.GoodsResType.item:
                    UI_ConditionIcon.gameObject.SetActive(false);
                    UI_ConditionItem.load(GameConfig.get<ItemConfig>(info.conditionItemSid).icon);
                    break;            
            }
            ByAlignCenter( true);
        }
        else
        {
            UI_Condition.SetActive(false);
        }
    }

    /// <summary>
    /// 否要强制居中资源信息的显示
    /// </summary>
    /// <param name="mandatoryCenterDisplay"></param>
    void ByAlignCenter( bool mandatoryCenterDisplay = false)
    {
        // Lays out the label, the icon (or the item texture when conditionItemSid is set) and the
        // number from left to right, centered on the row's origin. With widths 100, 40 and 60 the
        // total is 200, so the centers land at -50, 20 and 70.
        int i = 0;
        float allWidth = 0;
        UIWidget[] temp = new UIWidget[] { UI_ConditionLabel, UI_ConditionIcon, UI_ConditionNum };
        if (Info.conditionItemSid != null)
            temp[1] = UI_ConditionItem;
        if (mandatoryCenterDisplay)
        {
            // When forced, the row itself moves to x 0 while its y and z stay.
            Vector3 v3 = UI_Condition.transform.localPosition;
            if (v3.x != 0)
            {
                v3.x = 0;
                UI_Condition.transform.localPosition = v3;
            }
        }
        while (i < temp.Length)
        {
            allWidth += temp[i].width;
            i++;
        }
        for (int k = 0; k < temp.Length; k++)
        {
            Vector3 localPos = temp[k].transform.localPosition;
            float width = GetBeforeWidth(temp, k);
            localPos.x = -allWidth/2 + GetBeforeWidth(temp, k);
            temp[k].transform.localPosition = localPos;
        }
    }

    float GetBeforeWidth(UIWidget[] arr, int index)
    {
        // Sums the full widths of all earlier widgets plus half of this one's, giving this
        // widget's center measured from the row's left edge. NGUI widths are ints, so an odd width
        // halves down: 41 gives 20.
        float width = 0;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i == index)
            {
                width += arr[i].width / 2;
                break;
            }
            if (i < index)
            {
                width += arr[i].width;
            }
            else
            {
                break;
            }
        }
        return width;
    }
    //extend 销毁windows询问界面，因为有些界面需要点击右上角跳转或返回按钮，所以会收到提示界面的影响，需要点击取消按钮
    public void CloseBoxView()
    {
        // Btn1 holds the first of two labels, so this fires its current callback as if it were
        // clicked; with one or three labels nothing happens.
        if (mBtnLen == 2)
            if (UI_Btns[1].OnClickCallback != null)
                UI_Btns[1].OnClickCallback(UI_Btns[1].gameObject);
    }

    void GetWidget(Transform root)
    {
        mToggle = this.find<UIToggle>(root, "Tge");
        mTgeLabel = this.find<FUILabel>(mToggle.transform, "Label");        
    }
    #region 钻石抽奖使用
    NewMessageBoxInfo mNewInfo;
    /// <summary>
    /// InitContentStr runs before InitResCostHint, so when "str" is absent the content label is
    /// already hidden, and the resource text later written into it stays invisible.
    /// </summary>
    void InitMessageView()
    {
        mNewInfo = ShowArgs[0] as NewMessageBoxInfo;
        InitTitleMes();
        InitContentStr();
        InitContentTips();
        InitButtonActive();
        InitResCostHint();
        InitToggleMessage();
    }

    void InitTitleMes()
    {
        // Each Init* shows its widget only when its key exists and writes the value's ToString; a
        // missing key hides the widget.
        if (mNewInfo.HaveKey("title"))
        {
            this.UI_Title.text = mNewInfo.TryGet("title").ToString();
            this.UI_Title.gameObject.SetActive(true);
        }
        else
        {
            this.UI_Title.gameObject.SetActive(false);
        }
    }

    void InitContentStr()
    {
        if (mNewInfo.HaveKey("str"))
        {
            this.UI_Content.text = mNewInfo.TryGet("str").ToString();
            this.UI_Content.gameObject.SetActive(true);
        }
        else
        {
            this.UI_Content.gameObject.SetActive(false); ;
        }
    }
    
    void InitContentTips()
    {
        if (mNewInfo.HaveKey("tips"))
        {
            this.UI_tip.text = mNewInfo.TryGet("tips").ToString();
            this.UI_tip.gameObject.SetActive(true);
        }
        else
        {
            this.UI_tip.gameObject.SetActive(false);
        }
    }

    void InitResCostHint()
    {
        if (mNewInfo.HaveKey("res"))
        {
            UI_Condition.SetActive(true);
            // The "res" value must be a boxed Def.GoodsResType, or this cast throws.
            Def.GoodsResType iconType = (Def.GoodsResType)mNewInfo.TryGet("res");
            this.UI_ConditionIcon.spriteName = GameUtils.GetIconNameByGoodsResType(iconType);

            if (mNewInfo.HaveKey("resHint"))
            {
                this.UI_ConditionLabel.text = mNewInfo.TryGet("resHint").ToString();
                this.UI_ConditionLabel.gameObject.SetActive(true);
            }
            else
            {
                this.UI_ConditionLabel.text = string.Empty;
                this.UI_ConditionLabel.gameObject.SetActive(false);
            }

            if (mNewInfo.HaveKey("resCount"))
            {
                this.UI_ConditionNum.text = mNewInfo.TryGet("resCount").ToString();
                this.UI_ConditionNum.gameObject.SetActive(true);
            }
            else
            {
                this.UI_ConditionNum.gameObject.SetActive(false);
            }

            // The content text is set to the resource type name only when no "str" text is
            // given.
            if (!mNewInfo.HaveKey("str"))
                this.UI_Content.text = mNewInfo.TryGet("res").ToString();
            ByAlignCenter();
        }
        else
        {
            UI_Condition.SetActive(false);
        }
    }

    void InitButtonActive()
    {
        for (int i = 0; i < UI_Btns.Length; i++)
        {
            this.UI_Btns[i].gameObject.SetActive(false);
        }

        if (mNewInfo.HaveKey("btnNames"))
        {
            // Empty entries are dropped, so "OK|" counts as one label. One label uses Btn0 with
            // btnEvents[0], two use Btn1 and Btn2 with btnEvents[0] and [1], and three or more
            // leave every button hidden. btnEvents must be an object[] of CallBack<GameObject>,
            // with one entry per button.
            string[] btnNames = mNewInfo.TryGet("btnNames").ToString().Split(new char[] { '|'}, StringSplitOptions.RemoveEmptyEntries);
            object[] btnEvents = null;
            if (mNewInfo.HaveKey("btnEvents"))
                btnEvents = (object[])mNewInfo.TryGet("btnEvents");
            switch (btnNames.Length)
            {
                case 1:
                    this.UI_Btns[0].gameObject.SetActive(true);
                    this.UI_Btns[0].SetBtnText(btnNames[0]);
                    this.UI_Btns[0].OnClickCallback = (go) => OnClickEvent(go, btnEvents == null ? null : btnEvents[0]);
                    break;
                case 2:
                    this.UI_Btns[1].gameObject.SetActive(true);
                    this.UI_Btns[1].SetBtnText(btnNames[0]);
                    this.UI_Btns[1].OnClickCallback = (go) => OnClickEvent(go, btnEvents == null ? null : btnEvents[0]);
                    this.UI_Btns[2].gameObject.SetActive(true);
                    this.UI_Btns[2].SetBtnText(btnNames[1]);
                    this.UI_Btns[2].OnClickCallback = (go) => OnClickEvent(go, btnEvents == null ? null : btnEvents[1]);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the callback before closing, the reverse of onClickBtn, which closes first; a null
    /// callback just closes.
    /// </summary>
    void OnClickEvent(GameObject btn, object callBack = null)
    {
        if (callBack != null)
        {
            CallBack<GameObject> tempCallBack = (CallBack<GameObject>)callBack;
            tempCallBack(btn);
        }
        this.Close();
    }

    void InitToggleMessage()
    {
        if (mNewInfo.HaveKey("tgeName"))
        {
            // "tgePos" must be a boxed Vector3 and "tgeEvent" a CallBack<bool>; the event is added
            // to onChange, so it receives the new value on every toggle change.
            mTgeLabel.text = mNewInfo.TryGet("tgeName").ToString();
            if(mNewInfo.HaveKey("tgePos"))
                this.mToggle.transform.localPosition = (Vector3)mNewInfo.TryGet("tgePos");

            if(mNewInfo.HaveKey("tgeEvent"))
            {
                CallBack<bool> cb = (CallBack<bool>)mNewInfo.TryGet("tgeEvent");
                EventDelegate.Add(mToggle.onChange,()=>{
                    if(cb != null)
                        cb(mToggle.value);
                });
            }
            this.mToggle.gameObject.SetActive(true);
        }
        else
        {
            this.mToggle.gameObject.SetActive(false);
        }
    }
    #endregion
}

/// <summary>
/// Key/value bag built from alternating constructor arguments; HaveKey and TryGet are its only
/// accessors.
/// </summary>
public class NewMessageBoxInfo
{
    private Dictionary<string, object> mInfoDataDic;

    public bool HaveKey(string key)
    {
        if (!string.IsNullOrEmpty(key))
        {           
            return mInfoDataDic.ContainsKey(key);
        }
        return false;
    }

    public object TryGet(string key)
    {
        // A missing key gives null, and so does a key stored with a null value; HaveKey tells the
        // two apart.
        if (HaveKey(key))
        {
            return mInfoDataDic[key];
        }
        return null;
    }

    public NewMessageBoxInfo(params object[] keyValues)
    {
        mInfoDataDic = new Dictionary<string, object>();
        if (keyValues == null || keyValues.Length == 0)
            return;
        // Reads two arguments at a time: ("title", "Hi", "res", Def.GoodsResType.rmb) stores two
        // entries. An odd count throws on the missing last value, a repeated key makes
        // Dictionary.Add throw, and a null key throws on ToString.
        for (int i = 0; i < keyValues.Length; i = i + 2)
        {
            mInfoDataDic.Add(keyValues[i].ToString(), keyValues[i + 1]);
        }        
    }
}
