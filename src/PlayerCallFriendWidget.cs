/*
 * Lists the friends who can be invited, one CallFriendPrefab row each, with a count label and a
 * back button. Rows are rebuilt from the model's callFriend list on every initWidget call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCallFriendWidget : BaseViewWidgets
{
    private List<GameObject> cellList = new List<GameObject>();
    private FUIButton BackButtonSprite;
    private FUILabel FriendCountLabel;
    private UIScrollView ScrollView;
    private Transform Prefab;
    private GameObject RootNode;

    protected override void Awake()
	{
        base.Awake();
        Prefab = ViewInfo.TransfDic["CallFriendPrefab"];
        RootNode = find(transform, "widget/ScrollView/RootNode");
        BackButtonSprite = find<FUIButton>(transform, "widget/BackButtonSprite");
        FriendCountLabel = find<FUILabel>(transform, "widget/FriendCountLabel");
        ScrollView = find<UIScrollView>(transform, "widget/ScrollView");
        BackButtonSprite.OnClickCallback = OnBackClicked;
    }

    public void initWidget()
    {
        FriendCountLabel.text = Lang.get("PlayerCall_4", PlayerCallModel.inst.callFriend.Count);
        int count = cellList.Count;

        for(int i=0;i<count;i++)
		{
            Destroy(cellList[i]);
		}
        cellList.Clear();

        count = PlayerCallModel.inst.callFriend.Count;
        for (int i=0;i< count;i++)
		{
            CallFriendPrefab go = GetWidgets<CallFriendPrefab>(Prefab, RootNode.transform);
            cellList.Add(go.gameObject);
            // Passing initWidget as the row callback rebuilds the whole list after a successful
            // invite, which has already removed that friend from the model.
            go.initWidget(PlayerCallModel.inst.callFriend[i], initWidget);
            // Rows stack downward 138 units apart, so the fourth row (i = 3) sits at y = -414.
            go.gameObject.transform.localPosition = new Vector3(0,-1 * i * 138,0);
        }
        ScrollView.ResetPosition();
    }

    private void OnBackClicked(GameObject obj)
    {
        Close();
    }
}
