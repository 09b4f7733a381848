/*
 * Shows the caller's side of the activity: current score, activity dates and up to four reward
 * tiers in fixed slots. It also has buttons that open the friend list and the score hint as child
 * widgets.
 */
using UnityEngine;

public class PlayerCallWidget : BaseViewWidgets
{
    FUIButton CallButtonSprite;
    FUIButton HintButtonSprite;
    FUILabel DescLabel;
    FUILabel TimeLabel;
    FUILabel JFLabel;

    CallAwardPrefab[] getWidget;

    GameObject RootNode;

    protected override void Awake()
    {
        base.Awake();
        CallButtonSprite = this.find<FUIButton>(transform, "CallButtonSprite");
        HintButtonSprite = this.find<FUIButton>(transform, "Sprite/HintButtonSprite");
        JFLabel = this.find<FUILabel>(transform, "Sprite/JFLabel");
        DescLabel = this.find<FUILabel>(transform, "DescBGSprite/DescLabel");
        TimeLabel = this.find<FUILabel>(transform, "DescBGSprite/TimeLabel");

        RootNode = find(transform, "RootNode");

        // Creates the four slots once, in a 2x2 grid: i=0 at (0,0), 1 at (338,0), 2 at (0,-174)
        // and 3 at (338,-174).
        getWidget = new CallAwardPrefab[4];
        Vector2 itemSpace = new Vector2(338, 174);
        for (int i = 0; i < 4; i++)
        {
            getWidget[i] = GetWidgets<CallAwardPrefab>(ViewInfo.TransfDic["CallAwardPrefab"], RootNode.transform);
            getWidget[i].transform.localPosition = new Vector3(itemSpace.x * (i % 2), -1 * itemSpace.y * (i / 2), 0);
        }
        CallButtonSprite.OnClickCallback = OnCallClicked;
        HintButtonSprite.OnClickCallback = OnHintClicked;
    }

    public void initWidget()
    {
        JFLabel.text = Lang.get("PlayerCall_jf", PlayerCallModel.inst.playerCall.jfNum);
        // Dates come from the model's beginTime and endTime fields, not from the config window
        // that IsOpen reads.
        TimeLabel.text = Lang.get("PlayerCall_time", PlayerCallModel.inst.beginTime.Year, PlayerCallModel.inst.beginTime.Month, PlayerCallModel.inst.beginTime.Day, PlayerCallModel.inst.endTime.Year, PlayerCallModel.inst.endTime.Month, PlayerCallModel.inst.endTime.Day);

        int length = PlayerCallModel.inst.playerCall.award.Count;

        // Slots past the award count are hidden, and tiers beyond the fourth get no slot.
        for (int i = 0; i < 4; i++)
        {
            if (i < length)
            {
                getWidget[i].gameObject.SetActive(true);
                getWidget[i].initWidget(PlayerCallModel.inst.playerCall.award[i]);
            }
            else
            {
                getWidget[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each click instantiates a new friend widget under this widget and initialises it.
    /// </summary>
    void OnCallClicked(GameObject obj)
    {
        var mWidget = GetWidgets<PlayerCallFriendWidget>(ParentView.ViewInfo.TransfDic["PlayerCallFriendWidget"], transform);
        mWidget.initWidget();
    }

    void OnHintClicked(GameObject obj)
    {
        var mWidget = GetWidgets<PlayerCallJFWidget>(ParentView.ViewInfo.TransfDic["PlayerCallJFWidget"], transform);
        mWidget.initWidget();
    }

}
