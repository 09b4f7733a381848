/*
 * Shows a popup of final-ranking rewards in a recycling scroll view. Start hooks up the close
 * button and the scroll's Init and UpdateItem events, then InitData copies every
 * HWFinalAwardConfig into mData and reloads the scroll with that count. Init events create a row
 * from the template and record it in nodeList, while UpdateItem refills a row that already exists.
 * Each row shows a medal and a large number for ranks 1 and 2, otherwise the config name, plus a
 * grid of CommonItem widgets built from the award arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using Lorbebex;

public class HonourWarFinalAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;

    private List<HWFinalAwardConfig> mData = new List<HWFinalAwardConfig>();
    private FUIScrollView mScroll;
    private GameObject mAwardItem;

    private FUIButton mCloseBtn;

    private Transform mCommonItem;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("title/title").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mAwardItem = mContent.Find("item").gameObject;
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (o) => { 
            Close();
        };
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        InitData();
    }

    private void InitData()
    {
        InitLabel();
        // The CommonItem template is taken from the root view's info before reLoad, because
        // building rows needs it.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        var dic = Config.getConfig<HWFinalAwardConfig>(); // Dictionary<string, ConfigData>
        var _dic = new HWFinalAwardConfig[dic.Count];
        // Rows follow the enumeration order of the dictionary's values; no sorting is applied.
        dic.Values.CopyTo(_dic, 0);
        mData = new List<HWFinalAwardConfig>(_dic);
        mScroll.reLoad(mData.Count);
    }

    private void InitLabel()
    {
        mTittle.setText(Lang.get("Question_rankAwardTittle"));
    }

    private void OnInitItem(params object[] args)
    {
        var index = (int)args[0];
        // An index beyond mData logs an error and leaves that slot unfilled.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var info = mData[index];
        var go = InitOneItem(info);
        // Storing the new row in nodeList lets the scroll reuse it in later UpdateItem events.
        mScroll.nodeList[index] = go;
    }

    private void OnUpdateItem(params object[] args)
    {
        var index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var go = args[1] as GameObject;
        var info = mData[index];
        InitOneItem(info, go);
    }

    private GameObject InitOneItem(HWFinalAwardConfig data, GameObject obj = null)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);
        obj.SetActive(true);
        Transform objTransform = obj.transform;
        FUILabel rankLabel = objTransform.Find("rank").GetComponent<FUILabel>();
        UISprite medal = objTransform.Find("medal").GetComponent<UISprite>();

        SetMedal(medal, data.id.ToInt());

        // The ids are compared as strings, so only the exact values "1" and "2" get the big
        // number; all other rows show their name in a smaller font, and SetMedal hides their medal
        // too.
        if (data.id.Equals("1") || data.id.Equals("2"))
        {
            rankLabel.fontSize = 72;
            rankLabel.setText(data.id);
            rankLabel.transform.localPosition = new Vector3(-204, 0, 0);
            medal.gameObject.SetActive(true);
        }
        else
        {
            rankLabel.fontSize = 53;
            rankLabel.setText(data.name);
            rankLabel.transform.localPosition = new Vector3(-268.8f, 0, 0);
            medal.gameObject.SetActive(false);
        }

        UIGrid grid = objTransform.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.award);
        return obj;
    }

    private void SetMedal(UISprite medal, int rank)
    {
        medal.gameObject.SetActive(true);
        if (rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);

        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else
        {
            medal.gameObject.SetActive(false);
        }
    }
    private void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        var height = 75;
        // The medal is scaled to a height of 75 while keeping its aspect: a native size of 100x50
        // gives a width of 100/50*75 = 150.
        float width = medal.width * 1f / medal.height * height;
        medal.height = height;
        medal.width = (int)width;
    }

    /// <summary>
    /// 奖励item
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="_award"></param>
    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Old award widgets are cleared first, because recycled rows would otherwise keep the
        // previous contents.
        Utils.clearChild(grid.transform);
        for (int j = _award.Length, k = 0; k < j; k++)
        {
            CommonItem commonItem = this.GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, _award[k],
                (new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_ShowTips = true }),
                (GameObject go, CommonInfo info) =>
                {
                    // Each item flags the grid for repositioning when it loads, and the Reposition
                    // call after the loop lays out the grid at once.
                    grid.repositionNow = true;
                });
        }
        grid.Reposition();
    }
}
