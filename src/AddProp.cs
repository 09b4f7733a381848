/*
 * Shows a collapsible panel of stat bonuses for one temple. OnRefresh fills a header, a multi-line
 * bonus list built from a string-to-float dictionary and an optional top fight row, then sets the
 * content open or closed. A moment later it stretches two backgrounds to follow the top
 * background's width. Awake must run before OnRefresh, because it caches the child widgets and the
 * starting background widths that the resize reads. Each time the toggle button's tween finishes,
 * OnFinished matches the arrow to whether the content ended up visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 神像属性加成组件
/// </summary>
public class AddProp : BaseViewWidgets
{
    private Transform mTrans;
    private FUILabel mPropOpenTitle;
    private FUIButton mPropOpenBtn;
    private Transform mPropOpenArrows;
    private FUILabel mPropOpenLabel;
    private GameObject mAddPropContent;
    private FUILabel mAddPropLabel;
    private FUILabel mFightNum;
    private GameObject mTopInfo;
    private UISprite mTopBg;
    private UISprite mPropOpenBg;
    private UISprite mAddPropBg;
    private UIPlayTween mUIPlayTween;
    /// <summary>
    /// Holds the dictionary from the last OnRefresh call; SetAppProp and the top-row check both
    /// read it.
    /// </summary>
    private Dictionary<string, float> mPropDic;

    /// <summary>
    /// These three widths are captured once in Awake. The delayed resize in OnRefresh grows the
    /// backgrounds from them or restores them.
    /// </summary>
    private int mTopBgW;
    private int mPropOpenBgW;
    private int mAddPropBgW;
    
    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        //查找上方文本和按钮
        mPropOpenTitle = Utils.FindObj<FUILabel>(mTrans, "PropOpen/Title");
        mPropOpenBtn = Utils.FindObj<FUIButton>(mTrans, "PropOpen/Bg");
        mPropOpenArrows = Utils.FindObj<Transform>(mTrans, "PropOpen/Arrows");
        mPropOpenLabel = Utils.FindObj<FUILabel>(mTrans, "PropOpen/Label");

        //查找属性文本Content
        mAddPropContent = Utils.FindObj<Transform>(mTrans, "Content").gameObject;
        mAddPropLabel = Utils.FindObj<FUILabel>(mAddPropContent.transform, "AddProp/Prop");

        //顶部
        mTopInfo = Utils.FindObj<Transform>(mTrans, "TopInfo").gameObject;
        mFightNum = Utils.FindObj<FUILabel>(mTrans, "TopInfo/FightNum");

        //开关按钮动画
        mUIPlayTween = mPropOpenBtn.GetComponent<UIPlayTween>();

        //背景Sprite
        mTopBg = Utils.FindObj<UISprite>(mTopInfo.transform, "TopBg");
        mPropOpenBg = Utils.FindObj<UISprite>(mTrans, "PropOpen/Bg");
        mAddPropBg = Utils.FindObj<UISprite>(mAddPropContent.transform, "AddProp/Bg");
        mTopBgW = mTopBg.width;
        mPropOpenBgW = mPropOpenBg.width;
        mAddPropBgW = mAddPropBg.width;
    }

    protected override void Start()
    {
        base.Start();
        mPropOpenBtn.OnClickCallback = OnPropOpenArrowsClick;
        // OnFinished runs each time the button's play tween completes, which is after every open
        // or close animation.
        EventDelegate.Add(mUIPlayTween.onFinished, OnFinished);

    }

    public void OnRefresh(string templeSid, Dictionary<string, float> dic,bool propIsOpen)
    {
        FeteTempleData dat = FeteGodModel.inst.GetTempleData(templeSid);
        mPropDic = dic;

        //设置开关按钮上方文本数据
        mPropOpenTitle.text = dat.BaseData.typeName2;
        mPropOpenLabel.text = Lang.get("FeteGod_allAdd");

        //设置属性数据
        SetAppProp();

        //判断Top是否显示
        if (mPropDic.ContainsKey("zdl"))
        {
            // If both keys are present, zdl wins over sd_zdl. The two keys use different text
            // entries, and with neither key the top row is hidden.
            mTopInfo.SetActive(true);
            int zdl = Utils.CeilAndFloorToInt(mPropDic["zdl"]);
            mFightNum.text = Lang.get("FeteGod_AllFight", zdl.ToString());
        }
        else if (mPropDic.ContainsKey("sd_zdl"))
        {
            mTopInfo.SetActive(true);
            int zdl = Utils.CeilAndFloorToInt(mPropDic["sd_zdl"]);
            mFightNum.text = Lang.get("FeteGod_addFight", zdl.ToString());
        }
        else
        {
            mTopInfo.SetActive(false);
        }

        //检查开关是否打开,关闭后端
        if (propIsOpen)
        {
            // A rotation with x set and w at zero turns the arrow half a turn about X for the open
            // state, and identity is the closed state. OnFinished uses the same two values.
            mPropOpenArrows.localRotation = new Quaternion(-180, 0, 0, 0);
            mAddPropContent.SetActive(true);
        }
        else
        {
            mPropOpenArrows.localRotation = Quaternion.identity;
            mAddPropContent.SetActive(false);
        }

        //设置背景长度
        DelayRun(0.01f, () =>
        {
            // Unity reports a destroyed component as null, so the delayed resize does nothing if
            // the widget was destroyed during the wait.
            if (null != this)
            {
                // The growth is measured against the Awake baseline. For example, a baseline of
                // 300 that is now 340 gives p = 40, so the other two backgrounds become their
                // baselines plus 40. With no growth, all three widths are reset to their
                // baselines.
                int p = mTopBg.width - mTopBgW;
                if (p > 0)
                {
                    mPropOpenBg.width = mPropOpenBgW + p;
                    mAddPropBg.width = mAddPropBgW + p;
                }
                else
                {
                    mTopBg.width = mTopBgW;
                    mPropOpenBg.width = mPropOpenBgW;
                    mAddPropBg.width = mAddPropBgW;
                }
            }
        });
    }

    /// <summary>
    /// 属性数据显示
    /// </summary>
    private void SetAppProp()
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;
        string id = "";
        float value = 0;
        // Only keys accepted by GameUtils.IsShowProp become lines. Each line is the localized key
        // followed by the value with a plus sign, and each part is wrapped in its own NGUI color
        // tag. An empty or fully filtered dictionary leaves the label empty.
        foreach (var kv in mPropDic)
        {
            if (GameUtils.IsShowProp(kv.Key))
            {
                id = kv.Key;
                value = kv.Value;

                // The newline goes before every line except the first, so the text has no leading
                // or trailing blank line.
                if (index > 0)
                {
                    sb.Append("\n");
                }
                sb.Append("[ffe373]" + Lang.get(id) + "[-]").Append("[4bf435] +").Append(value).Append("[-]");
                id = "";
                value = 0;
                index++;
            }
        }
        mAddPropLabel.text = sb.ToString();
    }

    //这个动画播放完后判断添加属性的显示与否，显示后播放动画，没显示先还原 在播放
    //因为属性段播放时长度是固定的，又和按钮动画不一样，关闭时会出现弹黄
    private void OnFinished()
    {
        // The content's active state 0.1 seconds after the tween decides the arrow rotation. Only
        // when the parent is FeteTempleWidgetsView does it also set the model's
        // FetePropTip_TempleView flag.
        SetTimeout.add(0.1f, () =>
        {
            if (mAddPropContent.activeSelf)
            {
                if (ParentView is FeteTempleWidgetsView)
                {
                    FeteGodModel.inst.FetePropTip_TempleView = true;
                }
                mPropOpenArrows.localRotation = new Quaternion(-180, 0, 0, 0);
            }
            else
            {
                if (ParentView is FeteTempleWidgetsView)
                {
                    FeteGodModel.inst.FetePropTip_TempleView = false;
                }
                mPropOpenArrows.localRotation = Quaternion.identity;
            }
        }, true, true);
    }

    private void OnPropOpenArrowsClick(GameObject obj)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
