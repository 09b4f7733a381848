/*
 * Main guessing panel. It draws one card per GuessPlayerArr entry under the matching posRoot child
 * and, while guessing is open, opens HonourWarGuestSelectView for a clicked card. Start sets up
 * the single action button once: it submits the picks during IsInGuessTime, and otherwise claims
 * the guess award, looking greyed in the finals stages. The select view edits the shared
 * HonourWarModel and calls Refresh to redraw the cards. IsGuessChange tracks unsent edits; it is
 * reset when the panel starts and cleared when a submission is sent.
 */
using System;
using UnityEngine;

public class HonourWarGuestView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mTittle;
    FUIButton mCloseBtn;
    FUIButton mHelpBtn;

    Transform mPosRoot;
    GameObject mItem;

    FUIButton mBtn;
    FUILabel mBtnLabel;

    HonourWarModel mModel;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mPosRoot = mContent.Find("posRoot");
        mItem = mContent.Find("item").gameObject;

        mBtn = mContent.Find("btn").GetComponent<FUIButton>();
        mBtnLabel = mContent.Find("btn/label").GetComponent<FUILabel>();

        mModel = HonourWarModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        // Starting with the flag cleared means closing is allowed until the select view records a
        // new pick.
        mModel.IsGuessChange = false;
        mCloseBtn.OnClickCallback = OnCloseClick;
        mHelpBtn.OnClickCallback = OnHelpClick;

        if (mModel.IsInGuessTime())
        {
            mBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mBtnLabel.setText(Lang.get("HonourWar_label1"));
            mBtn.OnClickCallback = OnSelectClick;
        }
        else if (mModel.RealStage.GetHashCode() >= HonourWarStage.Finals64To32.GetHashCode()
            && mModel.RealStage.GetHashCode() < HonourWarStage.Rest.GetHashCode())
        {
            // SetBtnState only paints the button black, and the sprite is tinted grey. The click
            // handler stays attached, so OnGetAward decides what a press does.
            SetBtnState(UIButtonColor.State.Disabled, mBtn);
            mBtn.GetComponent<UISprite>().color = Color.grey;
            mBtnLabel.setText(Lang.get("ShakaEpiphanyGetAward"));
            mBtn.OnClickCallback = OnGetAward;
            if (mModel.RealStage == HonourWarStage.Finals2To1)
            {
                // In Finals2To1 the button regains its normal look once endTime is reached. The
                // delay is endTime minus the current unix time, so 90 remaining gives a delay
                // argument of 90.
                var now = STime.getNowUnixTime();
                if (now < mModel.endTime)
                {
                    DelayRun((mModel.endTime - now), () =>
                        {
                            mBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                            mBtnLabel.setText(Lang.get("ShakaEpiphanyGetAward"));
                            mBtn.OnClickCallback = OnGetAward;
                        });
                }
            }
        }
        else
        {
            // Outside guessing and the finals stages, the button's look follows
            // IsGuessCanGetAward: greyed when it is set, normal otherwise. This matches
            // OnGetAward, which sends no request when the flag is set.
            if (mModel.IsGuessCanGetAward) SetBtnState(UIButtonColor.State.Disabled, mBtn);
            else mBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
            mBtnLabel.setText(Lang.get("ShakaEpiphanyGetAward"));
            mBtn.OnClickCallback = OnGetAward;
        }

    }

    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
        InitPlayerInfo();
    }


    void InitLabel()
    {
        mTittle.setText(Lang.get("HonourWar_guestLabel"));
    }

    void InitPlayerInfo()
    {
        int index = 0;
        // index runs one ahead of i, so array slot i is drawn under posRoot child i and labelled
        // as position i + 1.
        for (int i = 0; i < mModel.GuessPlayerArr.Length; i++)
        {
            index++;
            var data = mModel.GuessPlayerArr[i];
            InitOnePlayer(data, index);
        }
    }

    void InitOnePlayer(HonourWarRivalInfo data, int index)
    {
        // Positions beyond the number of posRoot children are skipped. An existing card under a
        // position is reused, so Refresh redraws in place.
        if (index > mPosRoot.childCount) return;
        var pos = mPosRoot.GetChild(index - 1).gameObject;
        GameObject obj;
        if (pos.transform.childCount == 0) obj = NGUITools.AddChild(pos, mItem);
        else obj = pos.transform.GetChild(0).gameObject;
        obj.SetActive(true);
        var trans = obj.transform;
        var roleInfo = trans.Find("roleInfo");
        var tips = trans.Find("tips").GetComponent<FUILabel>();
        if (data != null)
        {
            tips.gameObject.SetActive(false);
            roleInfo.gameObject.SetActive(true);
            roleInfo.Find("iconBg/icon").GetComponent<FUITexture>().load(data.icon);
            roleInfo.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
            roleInfo.Find("name").GetComponent<FUILabel>().setText(data.name);
            roleInfo.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
            roleInfo.Find("server/name").GetComponent<FUILabel>().setText(data.Server);
            UISprite winOrFail = roleInfo.Find("winOrFail").GetComponent<UISprite>();
            // A state of 0 shows the fail mark, 1 shows the win mark, and any other value hides
            // it.
            if (data.state == 0)
            {
                winOrFail.gameObject.SetActive(true);
                winOrFail.spriteName = "fail";
            }
            else if (data.state == 1)
            {
                winOrFail.spriteName = "win";
                winOrFail.gameObject.SetActive(true);
            }
            else
            {
                winOrFail.gameObject.SetActive(false);
            }
        }
        else
        {
            // An empty slot shows an underlined prompt built from that position's name.
            tips.gameObject.SetActive(true);
            roleInfo.gameObject.SetActive(false);
            string pos1 = GetPos(index);
            tips.setText("[u]" + Lang.get("HonourWar_guessTips", pos1) + "[/u]");
        }
        // The handler captures index, so the select view edits this card's slot. It rechecks the
        // guess window at click time and closes the panel if the window has ended.
        obj.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            if (!mModel.IsInGuessTime())
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips36"));
                Close();
                return;
            }
            CallBack<HonourWarGuestSelectView> callback = (view) =>
                {
                    if (view != null) view.SetData(this, index);
                };
            GetWidgets<HonourWarGuestSelectView>("HonourWarView/GuestView/HonourWarGuestSelectView", callback, mContent, false);
        };
    }

    void OnSelectClick(GameObject go)
    {
        if (!mModel.IsInGuessTime())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips36"));
            Close();
            return;
        }
        // A submission needs at least four entries in GuessSelectPlayerDic; otherwise a tip shows
        // and the change flag is cleared.
        if (mModel.GuessSelectPlayerDic.Count < 4)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_guessTips1"));
            mModel.IsGuessChange = false;
            return;
        }
        if (mModel.IsGuessChange)
        {
            string uids = "";
            // Joins the four slot uids with commas, giving "a,b,c,d"; any empty slot stops the
            // submission without sending.
            for (int i = 0; i < 4; i++)
            {
                var mInfo = mModel.GuessPlayerArr[i];
                if (mInfo == null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_tips2"));
                    return;
                }
                uids += mInfo.uid;
                if (i != 3) uids += ",";
            }
            // The flag is cleared before the reply arrives, so closing right after submitting is
            // allowed.
            mModel.IsGuessChange = false;
            GameNetBase.getNet<HonourWarNet>().OnSetGuess(uids, (o) =>
            {
                mModel.IsGuessRedPoint = false;
                GlobalEvent.dispatch(eEventName.HonourWarRedPointRefresh, 1);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips10"));
            });
        }
        else GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips35"));
    }


    void OnPreAward(GameObject go)
    {

    }

    void OnGetAward(GameObject go)
    {
        // When IsGuessCanGetAward is set, only a tip shows. Otherwise the award request is sent,
        // and on reply the rewards from GuessAwardList are shown, the red point is cleared and the
        // button is greyed.
        if (mModel.IsGuessCanGetAward)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips17"));
        }
        else
        {
            GameNetBase.getNet<HonourWarNet>().OnGetGuessAward((o) =>
            {
                var awardView = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), transform.parent);
                awardView.ShowAwards(mModel.GuessAwardList);
                mModel.IsGuessRedPoint = false;
                SetBtnState(UIButtonColor.State.Disabled, mBtn);
                GlobalEvent.dispatch(eEventName.HonourWarRedPointRefresh, 1);
            });
        }
    }


    void OnCloseClick(GameObject go)
    {
        // Unsent changes block closing and show a tip instead.
        if (mModel.IsGuessChange)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_tips2"));
        }
        else Close();
    }

    void OnHelpClick(GameObject go)
    {
        RootView.GetWidgets<HonourWarGuestAwardView>("HonourWarView/GuestView/HonourWarGuestAwardView", null, mContent, false);
    }

    /// <summary>
    /// HonourWarGuestSelectView calls this after a pick so the cards match the model.
    /// </summary>
    public void Refresh()
    {
        InitPlayerInfo();
    }

    string GetPos(int pos)
    {
        if (pos == 1) return Lang.get("HonourWar_champion");
        else if (pos == 2) return Lang.get("HonourWar_second");
        else return Lang.get("HonourWar_four");
    }

    /// <summary>
    /// Only Disabled has an effect, turning all four state colours black; any other state leaves
    /// the button unchanged.
    /// </summary>
    void SetBtnState(UIButtonColor.State state, FUIButton btn)
    {
        if (state == UIButtonColor.State.Disabled)
        {
            btn.defaultColor = Color.black;
            btn.hover = Color.black;
            btn.disabledColor = Color.black;
            btn.pressed = Color.black;
        }
    }
}
