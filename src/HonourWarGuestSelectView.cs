/*
 * Lets the player pick which finalist goes into one numbered guess slot. SetData takes the calling
 * HonourWarGuestView and the slot number, builds the candidate list from the model and reloads a
 * recycling scroll. Each row shows a player and a ribbon for any slot that player already holds.
 * Clicking a row writes the choice into the shared HonourWarModel: GuessSelectPlayerDic maps uid
 * to slot, and GuessPlayerArr maps slot - 1 to player. The view then refreshes the caller and
 * closes. SetData must run before rows are built, because mPos and mData come from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HonourWarGuestSelectView : BaseViewWidgets
{
    List<HonourWarRivalInfo> mData = new List<HonourWarRivalInfo>();
    Transform mContent;
    FUILabel mTittle;
    FUIButton mCloseBtn;

    FUIScrollView mScroll;
    GameObject mItem;

    FUILabel mTips;


    HonourWarModel mModel;
    HonourWarGuestView mView;
    int mPos;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
        mTips = mContent.Find("tips").GetComponent<FUILabel>();
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        mModel = HonourWarModel.inst;
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseClick;
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitLabel();
    }

    public void SetData(HonourWarGuestView view, int pos)
    {
        mView = view;
        mPos = pos;
        InitTips(pos);
        // The candidate pool is built once and cached in the model. Both players of every pairing
        // in newFinalsData1 are added, skipping uid "0" and any uid already present, so a player
        // found in two pairings appears once.
        if (mModel.Guess64PlayerDic.Count == 0)
        {
            for (int i = 0; i < mModel.newFinalsData1.Count; i++)
            {
                if (!mModel.Guess64PlayerDic.ContainsKey(mModel.newFinalsData1[i].player1.uid) && !mModel.newFinalsData1[i].player1.uid.Equals("0"))
                    mModel.Guess64PlayerDic.Add(mModel.newFinalsData1[i].player1.uid, mModel.newFinalsData1[i].player1);
                if (!mModel.Guess64PlayerDic.ContainsKey(mModel.newFinalsData1[i].player2.uid) && !mModel.newFinalsData1[i].player2.uid.Equals("0"))
                    mModel.Guess64PlayerDic.Add(mModel.newFinalsData1[i].player2.uid, mModel.newFinalsData1[i].player2);
            }
        }
        int len = mModel.Guess64PlayerDic.Count;
        var dataArr = new HonourWarRivalInfo[len];
        mModel.Guess64PlayerDic.Values.CopyTo(dataArr, 0);
        // mData copies the dictionary's value order, which fixes the row index each player gets.
        mData = new List<HonourWarRivalInfo>(dataArr);
        mScroll.reLoad(len);
    }

    void InitLabel()
    {
        mTittle.setText(Lang.get("HonourWar_guestSelectLabel"));
    }

    void InitTips(int pos)
    {
        string posStr = GetPos(pos);
        mTips.setText(Lang.get("HonourWar_guessTips2", posStr));
    }

    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mData[index];

        GameObject obj = InitOnePlayer(data, null);

        // Keeps the new row so the scroll view can reuse it through UpdateItem.
        mScroll.nodeList[index] = obj;

    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mData[index];
        var obj = args[1] as GameObject;
        InitOnePlayer(data, obj);
    }

    GameObject InitOnePlayer(HonourWarRivalInfo data, GameObject obj)
    {
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mItem);
        obj.SetActive(true);
        var trans = obj.transform;
        trans.Find("iconBg/icon").GetComponent<FUITexture>().load(data.icon);
        trans.Find("lvBg/lv").GetComponent<FUILabel>().setText(data.lv.ToString());
        trans.Find("name").GetComponent<FUILabel>().setText(data.name);
        UISprite flag = trans.Find("flagBg").GetComponent<UISprite>();
        SetFlag(data, flag);
        trans.Find("server").GetComponent<FUILabel>().setText(Lang.get("HonourWar_serverName"));
        trans.Find("server/name").GetComponent<FUILabel>().setText(data.Server);
        // The handler is reassigned on every fill, so a recycled row acts on the player it now
        // shows.
        trans.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            OnItemClick(data);
        };
        return obj;
    }

    void SetFlag(HonourWarRivalInfo data, UISprite spr)
    {
        int pos = 0;
        // Players without a slot get no ribbon. Slot 3 borrows slot 4's art: a player in slot 3
        // shows rank_ribbon_4 and rank_label_4, the same as a player in slot 4.
        if (mModel.GuessSelectPlayerDic.TryGetValue(data.uid, out pos))
        {
            UISprite flag = spr.transform.Find("flag").GetComponent<UISprite>();
            if (pos == 3) pos = 4;
            spr.spriteName = "rank_ribbon_" + pos;
            flag.spriteName = "rank_label_" + pos;
            spr.gameObject.SetActive(true);
        }
        else spr.gameObject.SetActive(false);
    }

    void OnCloseClick(GameObject go)
    {
        Close();
    }

    void OnItemClick(HonourWarRivalInfo data)
    {
        // Three cases keep both model maps in step. Picking the player already in this slot just
        // closes. Picking a player held in another slot moves them and empties their old slot.
        // Picking an unassigned player adds them. In the last two cases, whoever held mPos first
        // loses their dictionary entry, so the slot ends up mapped to this one uid.
        if (mModel.GuessSelectPlayerDic.ContainsKey(data.uid))
        {
            if (mModel.GuessSelectPlayerDic[data.uid] == mPos)
            {
                Close();
                return;
            }
            else
            {
                int oldPos = mModel.GuessSelectPlayerDic[data.uid];
                // Example: moving a player from slot 2 to slot 1 nulls GuessPlayerArr[1], then
                // writes them into GuessPlayerArr[0].
                mModel.GuessPlayerArr[oldPos - 1] = null;
                if (mModel.GuessSelectPlayerDic.ContainsValue(mPos))
                {
                    string oldUid = GetUid(mModel.GuessSelectPlayerDic, mPos);
                    if (!string.IsNullOrEmpty(oldUid))
                    {
                        mModel.GuessSelectPlayerDic.Remove(oldUid);
                    }
                }
                mModel.GuessSelectPlayerDic[data.uid] = mPos;
                mModel.GuessPlayerArr[mPos - 1] = data;
            }
        }
        else
        {
            if (mModel.GuessSelectPlayerDic.ContainsValue(mPos))
            {
                string oldUid = GetUid(mModel.GuessSelectPlayerDic, mPos);
                if (!string.IsNullOrEmpty(oldUid))
                {
                    mModel.GuessSelectPlayerDic.Remove(oldUid);
                }
            }
            mModel.GuessSelectPlayerDic.Add(data.uid, mPos);
            mModel.GuessPlayerArr[mPos - 1] = data;
        }
        if (mView != null) mView.Refresh();
        // Marks the picks as unsent. HonourWarGuestView only submits while this is set and refuses
        // to close until it is cleared.
        mModel.IsGuessChange = true;
        Close();
    }

    /// <summary>
    /// Scans the dictionary for the uid mapped to slot p. It returns an empty string when no entry
    /// has that slot, and callers skip that case.
    /// </summary>
    string GetUid(Dictionary<string, int> dic, int p)
    {
        foreach (var uid in dic.Keys)
        {
            var pos = dic[uid];
            if (pos == p) return uid;
        }
        return "";
    }

    string GetPos(int pos)
    {
        // Slots 1 and 2 have their own text; every other slot number uses the HonourWar_four text.
        if (pos == 1) return Lang.get("HonourWar_champion");
        else if (pos == 2) return Lang.get("HonourWar_second");
        else  return Lang.get("HonourWar_four");
    }
}
