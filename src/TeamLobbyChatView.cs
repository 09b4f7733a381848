/*
 * Collapsible box of world team-recruitment messages that the player can click to ask to join that
 * team. The box is rebuilt from the model's WorldReqs list when shown and on each
 * TeamServerWarInviteWorldUpdate event. The arrow button tweens the background height between 120
 * and 600, and the tween callback moves the table and arrow with the top edge. While expanded, a
 * mask is shown whose click collapses the box again.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class TeamLobbyChatView : BaseViewWidgets
{
    float mMessageBoxMaxHeight = 600;
    float mMessageBoxMinHeight = 120;

    FUIButton mArrows;
    UISprite mMsgBg;
    UIScrollView mScrollView;
    UITable mTable;

    /// <summary>
    /// Offsets of the table and the arrow from the background height, fixed when a resize starts
    /// and added to each tweened height.
    /// </summary>
    float mTableDiff;
    float mArrowsDiff;
    FUIButton mMask;
    Transform mContentItem;

    #region LifeCycle
    protected override void Awake()
    {
        base.Awake();

        mArrows = this.find<FUIButton>("Arrows");
        mMsgBg = this.find<UISprite>("Bg");
        mScrollView = this.find<UIScrollView>("Bg/ScrollView");
        mTable = this.find<UITable>("Bg/ScrollView/Table");
        mMask = this.find<FUIButton>("Mask");

        mContentItem = transform.Find("ContentItem");

        // The box starts collapsed, so the mask that collapses it on click starts hidden.
        mMask.gameObject.SetActive(false);

    }

    protected override void Start()
    {
        base.Start();

        mArrows.OnClickCallback = AdjustMessageBox;
        mMask.OnClickCallback = OnClickMask;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.TeamServerWarInviteWorldUpdate, OnReceiveMessage);

    }

    protected override void OnShow()
    {
        base.OnShow();
        InitMsgBox();
    }
    #endregion

    void OnReceiveMessage(object[] args)
    {
        InitMsgBox();
    }

    void OnClickMsgItem(TeamWarWorldReq ms)
    {
        if (TeamServerWarModel.Inst.MyTeam != null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_AlreadyJoinTeam"));
            return;
        }

        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("TeamServerWar_TeamJoinTips"),
            btns = Lang.get("tips_canel_ok_btn"),
            callback = (state, args) => {
                if (state == 1)
                {
                    var view = BaseView.getView<TeamServerWarView>();
                    // This view passes 0 as JoinTeam's second argument, where the invite list
                    // passes 1 and 2.
                    TeamServerWarNet.Inst.JoinTeam(ms.teamUid, 0, () => {
                        view.RefreshView();
                    });
                }
            }
        });
    }

    void InitMsgBox()
    {
        // All rows are destroyed and recreated, so the table always mirrors WorldReqs in order.
        Utils.clearChild(mTable.transform);
        for (int i = 0; i < TeamServerWarModel.Inst.WorldReqs.Count; i++)
        {
            AddMsg(TeamServerWarModel.Inst.WorldReqs[i]);
        }
        // Repositioning the table is requested once, after all rows are added.
        mTable.repositionNow = true;
    }

    void AddMsg(TeamWarWorldReq msg)
    {
        GameObject go = NGUITools.AddChild(mTable.gameObject, mContentItem.gameObject);
        // The row is named by team uid; the click handler uses the captured msg, not the name.
        go.name = msg.teamUid;
        go.gameObject.SetActive(true);
        go.GetComponent<FUIButton>().OnClickCallback = (g) =>
        {
            OnClickMsgItem(msg);
        };

        go.GetComponent<FUILabel>().text = msg.GetReqMsg();

        // The collider is sized to the label's widget size so the whole text area is clickable.
        go.GetComponent<BoxCollider>().size = go.GetComponent<UIWidget>().localSize;

        go.transform.localPosition = Vector3.zero;
    }

    #region Event

    void OnClickMask(GameObject go)
    {
        // The mask only collapses; it does nothing unless the box is at or above full height.
        if (mMsgBg.height >= mMessageBoxMaxHeight)
            AdjustMessageBox();
    }

    /// <summary>
    /// 调整MsgBox高度
    /// </summary>
    void AdjustMessageBox(GameObject g = null)
    {
        //防止点击时间传递
        LockUI(this, true);
        // At or above 600 the box collapses to 120; anything lower expands to 600.
        if (mMsgBg.height >= mMessageBoxMaxHeight)
        {
            mMask.gameObject.SetActive(false);
            // The offset is taken against the height the box is leaving: a table at y 650 gives 50
            // here, so at height 120 it moves to 170.
            mTableDiff = mTable.transform.localPosition.y - mMessageBoxMaxHeight;
            mArrowsDiff = mArrows.transform.localPosition.y - mMessageBoxMaxHeight;

            // LockUI stays on for the 0.3 second tween and is released in f_oncomplete; the 600
            // and 120 limits are cast to int to match the int height.
            iTween.ValueTo(mMsgBg.gameObject, iTween.Hash("from", mMsgBg.height, "to", (int)mMessageBoxMinHeight, "time", 0.3f,
                "onupdatetarget", gameObject, "onupdate", "OnTweenOnUpdateCallBack", "easetype", iTween.EaseType.easeInOutQuad, "f_oncomplete", new CallBack(() => LockUI(this, false))));

            // The arrow is flipped vertically while expanded and returned to normal scale when
            // collapsing.
            mArrows.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            mMask.gameObject.SetActive(true);
            mTableDiff = mTable.transform.localPosition.y - mMessageBoxMinHeight;
            mArrowsDiff = mArrows.transform.localPosition.y - mMessageBoxMinHeight;

            iTween.ValueTo(mMsgBg.gameObject, iTween.Hash("from", mMsgBg.height, "to", (int)mMessageBoxMaxHeight, "time", 0.3f,
                "onupdatetarget", gameObject, "onupdate", "OnTweenOnUpdateCallBack", "easetype", iTween.EaseType.easeInOutQuad,
                "f_oncomplete", new CallBack(() => { mScrollView.ResetPosition(); LockUI(this, false); })));
            mArrows.gameObject.transform.localScale = new Vector3(1, -1, 1);
        }
    }

    void OnTweenOnUpdateCallBack(int newValue)
    {
        mMsgBg.height = newValue;
        // The table and arrow keep the offset captured when the resize started, so they follow the
        // top of the background on every frame.
        mTable.transform.localPosition = new Vector3(mTable.transform.localPosition.x, mTableDiff + newValue, mTable.transform.localPosition.z);
        mArrows.transform.localPosition = new Vector3(mArrows.transform.localPosition.x, mArrowsDiff + newValue, mArrows.transform.localPosition.z);
    }

    #endregion
}
