/*
 * Popup listing the small ranking through a recycling scroll view, with the player's own rank,
 * name and best move count shown below. The scroll view calls InitItem to create a row for a new
 * index and UpdateItem to refill a reused row. Both go through InitOneObj. mList is read once in
 * InitView, called from Start after the handlers are attached. The handlers are removed again in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class YarnSmallRankWidget : BaseViewWidgets
{
    private Transform mPrefab;
    private FUILabel mRank;
    private FUILabel mName;
    private FUILabel mMove;

    private FUIScrollView mF;
    private FUIButton mExitBtn;

    private List<MYRankData> mList;

    protected override void Awake()
    {
        base.Awake();
        Transform tran = transform.Find("Content");
        mF = find<FUIScrollView>(tran, "F/ScrollView");
        mPrefab = tran.Find("Prefab");
        mRank = find<FUILabel>(tran, "LabelRoot/rank");
        mName = find<FUILabel>(tran, "LabelRoot/name");
        mMove = find<FUILabel>(tran, "LabelRoot/move");

        mExitBtn = find<FUIButton>(tran, "exitBtn");
    }

    protected override void Start()
    {
        base.Start();
        // Handlers are registered before InitView triggers reLoad, so the rows that reLoad creates
        // are built by InitItem.
        mF.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mF.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        mExitBtn.OnClickCallback = OnClickClose;
        UIEventListener.Get(transform.Find("Mask").gameObject).onClick = OnClickClose;
        InitView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters the handlers added in Start, so the scroll view does not call back into a
        // destroyed widget.
        mF.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        mF.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    private void InitView()
    {
        var model = MissYarnModel.inst;
        mList = model.GetSmallRank();
        // Reloads only for a non-empty list. With no entries, the scroll view is left as it was.
        if(mList != null && mList.Count > 0)
        {
            mF.cleanAll();
            mF.reLoad(mList.Count);
        }

        // A rank of zero or less counts as unranked and shows the localized "not on rank" text in
        // place of a number.
        if (model.rankCount > 0)
            mRank.text = model.rankCount.ToString();
        else
            mRank.text = Lang.get("Question_notOnRank");
        mName.text = UserInfoModel.inst.Nickname;
        mMove.text = model.MaxMoveCount.ToString();
    }

    private void InitItem(params object[] args)
    {
        // args[0] is the row index. The created row is written into nodeList at that slot, which
        // is how the scroll view tracks it.
        int _index = (int)args[0];
        if(_index < mList.Count)
        {
            GameObject go = InitOneObj(mList[_index], null);
            mF.nodeList[_index] = go;
        }
        else
        {
            Log.error("item错误");
        }
    }

    private void UpdateItem(params object[] args)
    {
        int _index = (int)args[0];
        if (_index < mList.Count)
        {
            // args[1] is the existing row object, refilled in place rather than recreated.
            GameObject go = (GameObject)args[1];
            InitOneObj(mList[_index], go);

        }
        else
        {
            Log.error("item错误");
        }
    }

    private GameObject InitOneObj(MYRankData rank, GameObject go = null)
    {
        // Without a row to reuse, clones the prefab under the scroll view and activates it.
        if (go == null)
        {
            go = NGUITools.AddChild(mF.gameObject, mPrefab.gameObject);
            go.SetActive(true);
        }
        Transform tran = go.transform;
        // The top three show a medal sprite with the number drawn on it and hide the plain label.
        // Other ranks do the reverse. Both branches set visibility, so a reused row changes
        // correctly either way.
        if (rank.rank < 4)
        {
            tran.Find("rank").gameObject.SetActive(false);
            tran.Find("icon").gameObject.SetActive(true);
            tran.Find("icon").GetComponent<UISprite>().spriteName = GetStr(rank.rank);
            tran.Find("icon/rank").GetComponent<FUILabel>().text = rank.rank.ToString();
        }
        else
        {   
            tran.Find("rank").GetComponent<FUILabel>().text = rank.rank.ToString();
            tran.Find("icon").gameObject.SetActive(false);
            tran.Find("rank").gameObject.SetActive(true);
        }
        tran.Find("name").GetComponent<FUILabel>().text = rank.name;
        tran.Find("move").GetComponent<FUILabel>().text = rank.count.ToString();

        return go;
    }

    /// <summary>
    /// Same mapping as in the rank row: 1 gold, 2 silver, anything else bronze.
    /// </summary>
    private string GetStr(int rank)
    {
        if (rank == 1) return "medal_gold";
        else if (rank == 2) return "medal_silver";
        else return "medal_bronze";
    }

    private void OnClickClose(GameObject go)
    {
        Close();
    }
}
