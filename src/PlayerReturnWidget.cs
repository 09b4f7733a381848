/*
 * Shows the returning player's side: score, a countdown to the activity end, reward chests placed
 * along a progress bar, and an input for binding the player who called them back. initWidget
 * rebuilds the chests and the bind area from PlayerCallModel and runs again after a successful
 * bind. A one-second timer started in Awake keeps the countdown current until the window ends or
 * the widget is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerReturnWidget : BaseViewWidgets
{
    FUILabel JFLabel;

    FUIButton HintButtonSprite;

    FUILabel CallLabel;
    UIInput InputSprite;
    FUILabel InputLabel;
    FUIButton EnterButtonSprite;

    GameObject RootNode;
    FUIProgress Process;
    Transform BoxItem;
    /// <summary>
    /// Chest objects created by the last initWidget; they are destroyed and cleared at the start of
    /// the next one.
    /// </summary>
    List<GameObject> cellList = new List<GameObject>();

    FUILabel TimeLabel;

    /// <summary>
    /// Uid being bound; it is set from the input on submit and restored to the sent value when the
    /// reply arrives.
    /// </summary>
    string bindUid;

    protected override void Awake()
    {
        base.Awake();
        JFLabel = this.find<FUILabel>(transform, "Sprite/JFLabel");
        TimeLabel = this.find<FUILabel>(transform, "TimeLabel");


        CallLabel = this.find<FUILabel>(transform, "DescBGSprite/CallLabel");
        InputSprite = this.find<UIInput>(transform, "DescBGSprite/InputSprite");
        InputLabel = this.find<FUILabel>(transform, "DescBGSprite/InputSprite/InputLabel");
        EnterButtonSprite = this.find<FUIButton>(transform, "DescBGSprite/EnterButtonSprite");

        HintButtonSprite = this.find<FUIButton>(transform, "Sprite/HintButtonSprite");

        RootNode = find(transform, "DownWidget/RootNode");
        Process = this.find<FUIProgress>(transform, "DownWidget/Process");
        BoxItem = ViewInfo.TransfDic["ReturnAwardPrefab"];

        HintButtonSprite.OnClickCallback = OnHintClicked;
        EnterButtonSprite.OnClickCallback = OnEnterClicked;
        initTimeUI();
    }

    public void initWidget()
    {
        JFLabel.text = Lang.get("PlayerCall_jf", PlayerCallModel.inst.playerReturn.jfNum);

        int length = cellList.Count;
        for (int i = 0; i < length; i++)
        {
            Destroy(cellList[i]);
        }
        cellList.Clear();

        // The last tier's threshold becomes both the bar maximum and the full 746-unit width; e.g.
        // tiers 100, 200 and 400 give a max of 400 and chests at x = 186.5, 373 and 746.
        length = PlayerCallModel.inst.playerReturn.award.Count;
        Process.SetValue(PlayerCallModel.inst.playerReturn.jfNum);
        if (length > 0)
        {
            int max = PlayerCallModel.inst.playerReturn.award[length - 1].jfNum;
            Process.SetMaxValue(max);
            for (int i=0;i< length;i++)
            {
                ReturnAwardPrefab widget = GetWidgets<ReturnAwardPrefab>(BoxItem, RootNode.transform);
                float x = PlayerCallModel.inst.playerReturn.award[i].jfNum / (float)max;
                widget.transform.localPosition = new UnityEngine.Vector3(746f * x, 0);
                widget.initWidget(PlayerCallModel.inst.playerReturn.award[i]);
                cellList.Add(widget.gameObject);
            }
        }


        // "0" means no caller is bound yet, so the input is cleared and editable with the confirm
        // button shown; otherwise the bound id and name are shown read-only.
        if (PlayerCallModel.inst.playerReturn.callPlayerId == "0")
        {
            EnterButtonSprite.gameObject.SetActive(true);
            CallLabel.text = "";
            InputSprite.value = "";
            InputLabel.text = "";
            InputSprite.enabled = true;
        }
        else
        {
            EnterButtonSprite.gameObject.SetActive(false);
            CallLabel.text = PlayerCallModel.inst.playerReturn.callPlayerName;
            InputSprite.value = PlayerCallModel.inst.playerReturn.callPlayerId;
            InputLabel.text = PlayerCallModel.inst.playerReturn.callPlayerId;
            InputSprite.enabled = false;
        }
    }

    void initTimeUI()
    {
        // Registers a repeating one-second call, then updates at once so the label is filled
        // before the first tick.
        SetTimeout.add(1, updateTime, false, true);
        updateTime();
    }
    void updateTime()
    {
        // A destroyed widget compares equal to null in Unity, so the timer unregisters itself
        // here.
        if (this == null)
        {
            if (SetTimeout.contains(updateTime)) SetTimeout.remove(updateTime);
            return;
        }
        DateTime now = STime.getNowDateTime(0);
        // Before the start or after the end, the label shows a fixed text and the timer stops;
        // otherwise it shows the remaining days, hours, minutes and seconds, e.g. 1, 2, 3, 4.
        if (now < PlayerCallModel.inst.beginTime)
        {
            TimeLabel.text = Lang.get("PlayerCall_12");
            if (SetTimeout.contains(updateTime)) SetTimeout.remove(updateTime);
        }
        else if (now > PlayerCallModel.inst.endTime)
        {
            TimeLabel.text = Lang.get("PlayerCall_11");
            if (SetTimeout.contains(updateTime)) SetTimeout.remove(updateTime);
        }
        else
        {
            TimeSpan endTime = PlayerCallModel.inst.endTime - now;
            TimeLabel.text = Lang.get("PlayerCall_10", endTime.Days, endTime.Hours, endTime.Minutes, endTime.Seconds);
        }
    }

    void OnHintClicked(GameObject obj)
    {
        var mWidget = GetWidgets<PlayerCallJFWidget>(ParentView.ViewInfo.TransfDic["PlayerCallJFWidget"], transform);
        mWidget.initWidget();
    }


    void OnEnterClicked(GameObject obj)
    {
        // This check runs client-side first; the server reply not_back_player shows the same tip.
        if (!PlayerCallModel.inst.IsBack)
        {
            //您没有召回人的资格
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_28"));
            return;
        }
        bindUid = InputSprite.value;
        if (bindUid != null && bindUid != "")
        {
            if (IsStrToInt(bindUid))
            {
                // The uid is captured per request, so the callback writes back exactly the id that
                // was sent even if bindUid changed before the reply.
                string sentUid = bindUid;
                GameNetBase.getNet<PlayerCallNet>().BindFriend(bindUid, t => { bindUid = sentUid; BindFriend(t); });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_13"));
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_13"));
        }
    }

    /// <summary>
    /// A string reply is an error code mapped to a tip. Any other reply is read as an array whose
    /// element 1 is the caller's name; the bind is then stored in the model and the widget redrawn.
    /// </summary>
    void BindFriend(ErlType type)
    {
        if (type is ErlString)
        {
            string str = type.getValueString();
            if (str == "role_binded")
            {
                //已经绑定过用户
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_17"));
                return;
            }
            else if (str == "no_target_role")
            {
                //没有该用户，或目标用户不是玩家之前的好友
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_18"));
                return;
            }
            else if (str == "role_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_27"));
                return;
            }
            else if (str == "not_back_player")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_28"));
                return;
            }
        }
        else
        {
            ErlArray erlArray = (ErlArray)type;
            PlayerCallModel.inst.playerReturn.callPlayerId = bindUid;
            PlayerCallModel.inst.playerReturn.callPlayerName = erlArray.Value[1].getValueString();

            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PlayerCall_19"));

            initWidget();
        }

    }

    /// <summary>
    /// Relies on int.Parse throwing for input that does not parse.
    /// </summary>
    bool IsStrToInt(string str)
    {
        // A leading sign and surrounding whitespace are accepted, while "12a" or values beyond int
        // range such as "99999999999" return false.
        try
        {
            int val = int.Parse(str);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
