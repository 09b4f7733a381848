/*
 * Shows finals battle records in a scrolling list, chosen by one of three day tabs and one of two
 * round tabs per day. Each day and round pair maps to the index mCurDay*2+mCurBtn (1 to 6). Its
 * records are fetched from the server once with log id index+2, cached in the model's
 * BattleRecordArr slot index-1, and loaded into mScroll. The scroll view calls back to build or
 * refresh rows. Each row shows two players, whose panels open a rival detail widget, and a replay
 * button that fetches both players' heroes before it requests the battle log.
 */
using UnityEngine;
using System.Collections.Generic;

public class HonourWarBattleRecordView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIButton mBattleBtn1;
	private FUILabel mBattleBtn1Normal;
	private FUILabel mBattleBtn1Select;
	private FUIButton mBattleBtn2;
	private FUILabel mBattleBtn2Normal;
	private FUILabel mBattleBtn2Select;
	private FUIButton mDayBtn1;
	private FUILabel mDayBtn1Normal;
	private FUILabel mDayBtn1Select;
	private FUIButton mDayBtn2;
	private FUILabel mDayBtn2Normal;
	private FUILabel mDayBtn2Select;
	private FUIButton mDayBtn3;
	private FUILabel mDayBtn3Normal;
	private FUILabel mDayBtn3Select;
	private GameObject mItem;
	private FUIButton mCloseBtn;
	private FUIScrollView mScroll;

	private HonourWarModel mModel;

	/// <summary>
	/// The highlighted tab in each group; null means none is highlighted, so the next click on any
	/// tab of that group is accepted.
	/// </summary>
	private Transform mLastBattleSelect;
	private Transform mLastDaySelect;

	/// <summary>
	/// Zero-based day (0 to 2) and one-based round button (1 or 2); together they give the record
	/// index, e.g. day 1, button 2 → 1*2+2 = 4, cache slot 3, log id 6.
	/// </summary>
	private int mCurDay = 0;
	private int mCurBtn = 0;

	private List<HonourWarRecordInfo> mData = new List<HonourWarRecordInfo> ();

	/// <summary>
	/// One loaded flag per record index minus one; slot 0 (day one, first round) starts true
	/// because OnShow fills BattleRecordArr[0] from the model's current list instead of requesting
	/// it.
	/// </summary>
	private bool[] mHasGetData = new bool[6] { true, false, false, false, false, false };

	protected override void Awake()
	{
		base.Awake ();
		mContent = transform.Find ("Content");
		mTittle = mContent.Find ("tittleBg/tittle").GetComponent<FUILabel> ();
		mBattleBtn1 = mContent.Find ("battleTab/1").GetComponent<FUIButton> ();
		mBattleBtn1Normal = mContent.Find ("battleTab/1/normalBg/label").GetComponent<FUILabel> ();
		mBattleBtn1Select = mContent.Find ("battleTab/1/selectBg/label").GetComponent<FUILabel> ();
		mBattleBtn2 = mContent.Find ("battleTab/2").GetComponent<FUIButton> ();
		mBattleBtn2Normal = mContent.Find ("battleTab/2/normalBg/label").GetComponent<FUILabel> ();
		mBattleBtn2Select = mContent.Find ("battleTab/2/selectBg/label").GetComponent<FUILabel> ();
		mDayBtn1 = mContent.Find ("dayTab/one").GetComponent<FUIButton> ();
		mDayBtn1Normal = mContent.Find ("dayTab/one/normalBg/label").GetComponent<FUILabel> ();
		mDayBtn1Select = mContent.Find ("dayTab/one/selectBg/label").GetComponent<FUILabel> ();
		mDayBtn2 = mContent.Find ("dayTab/two").GetComponent<FUIButton> ();
		mDayBtn2Normal = mContent.Find ("dayTab/two/normalBg/label").GetComponent<FUILabel> ();
		mDayBtn2Select = mContent.Find ("dayTab/two/selectBg/label").GetComponent<FUILabel> ();
		mDayBtn3 = mContent.Find ("dayTab/three").GetComponent<FUIButton> ();
		mDayBtn3Normal = mContent.Find ("dayTab/three/normalBg/label").GetComponent<FUILabel> ();
		mDayBtn3Select = mContent.Find ("dayTab/three/selectBg/label").GetComponent<FUILabel> ();
		mItem = mContent.Find ("item").gameObject;
		mCloseBtn = mContent.Find ("closeBtn").GetComponent<FUIButton> ();
		mScroll = mContent.Find ("scrollRoot/scroll").GetComponent<FUIScrollView> ();
		mModel = HonourWarModel.inst;

		mScroll.AddEvent (eFUIScrollViewEvent.Init, OnInitItem);
		mScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
	}

	protected override void Start()
	{
		base.Start ();
		mBattleBtn1.OnClickCallback = OnBattle1Click;
		mBattleBtn2.OnClickCallback = OnBattle2Click;
		mDayBtn1.OnClickCallback = OnDay1Click;
		mDayBtn2.OnClickCallback = OnDay2Click;
		mDayBtn3.OnClickCallback = OnDay3Click;
		mCloseBtn.OnClickCallback = OnCloseClick;
	}

	protected override void OnShow()
	{
		base.OnShow ();
		InitLabel ();
		mModel.BattleRecordArr [0] = mModel.BattleRecordList;
        // Selecting day one also selects its first round, so the view opens on index 1 and reads
        // cache slot 0 without a network request.
        OnDay1Click(mDayBtn1.gameObject);
	}

	void InitLabel()
	{
		mTittle.setText (Lang.get ("GuildFight_Chat_Btn0"));
		mDayBtn1Normal.setText (Lang.get ("HonourWar_finalsGameDay"+1));
		mDayBtn1Select.setText (Lang.get ("HonourWar_finalsGameDay"+1));
		mDayBtn2Normal.setText (Lang.get ("HonourWar_finalsGameDay"+2));
		mDayBtn2Select.setText (Lang.get ("HonourWar_finalsGameDay"+2));
		mDayBtn3Normal.setText (Lang.get ("HonourWar_finalsGameDay"+3));
		mDayBtn3Select.setText (Lang.get ("HonourWar_finalsGameDay"+3));
	}

	private void OnBattle1Click(GameObject go)
	{
		// Clicking the round that is already highlighted does nothing, so no reload happens.
		if (!OnBattleBtnChange (go.transform))
			return;

		mCurBtn = 1;
		// Round 1 of the second day (mCurDay 1) gives index 3, cache slot 2 and log id 5.
		int index = mCurDay * 2 + mCurBtn;
		GetBattleData (index);
	}

	private void OnBattle2Click(GameObject go)
	{
		if (!OnBattleBtnChange (go.transform))
			return;
		mCurBtn = 2;
		int index = mCurDay * 2 + mCurBtn;
		GetBattleData (index);
	}

	private void GetBattleData(int index)
	{
		// The flag is set when the reply arrives, so the slot is filled before it is read.
		if (!mHasGetData [index - 1]) {
			// Requests log id index+2 (3 to 8 for indices 1 to 6); the reply is read from the
			// model's BattleRecordList and copied into slot index-1.
			GameNetBase.getNet<HonourWarNet> ().OnGetLog (index + 2 , index + 2, (object o) => {
				mModel.BattleRecordArr[index-1] = mModel.BattleRecordList;
				mHasGetData [index - 1] = true;
				// If the user switched tabs while waiting, the data is still cached, but the list
				// keeps showing the newer selection.
				if (mCurDay * 2 + mCurBtn != index)
					return;
				mData = mModel.BattleRecordArr [index - 1];
				// Clearing before reLoad drops the previous tab's rows so the scroll is rebuilt
				// with the new count; an empty list yields no rows.
				mScroll.cleanAll ();
				mScroll.reLoad (mData.Count);
			});
		} else {
			mData = mModel.BattleRecordArr [index - 1];
			mScroll.cleanAll ();
			mScroll.reLoad (mData.Count);
		}
	}

	private void OnDay1Click(GameObject go)
	{
		if (!OnDayBtnChange (go.transform))
			return;
		// mCurDay must be set before OnBattle1Click, because that method builds the record index
		// from it.
		mCurDay = 0;
		ChangeBtnLabel (1);
		// Clearing the round highlight first is required: otherwise OnBattle1Click would find
		// round 1 still selected from the previous day, return false and skip loading this day's
		// data.
		OnSetLastBattleBtnState ();
		OnBattle1Click (mBattleBtn1.gameObject);
	}

	private void OnDay2Click(GameObject go)
	{
		if (!OnDayBtnChange (go.transform))
			return;
		mCurDay = 1;
		ChangeBtnLabel (2);
		OnSetLastBattleBtnState ();
		OnBattle1Click (mBattleBtn1.gameObject);
	}

	private void OnDay3Click(GameObject go)
	{
		if (!OnDayBtnChange (go.transform))
			return;
		mCurDay = 2;
		ChangeBtnLabel (3);
		OnSetLastBattleBtnState ();
		OnBattle1Click (mBattleBtn1.gameObject);
	}

	private void OnCloseClick(GameObject go)
	{
		Close ();
	}

	private bool OnBattleBtnChange(Transform go)
	{
		// Rejects a click on the tab that is already selected; on the first click there is no
		// previous tab to restore.
		if (mLastBattleSelect != null && mLastBattleSelect == go.transform)
			return false;
		go.Find ("normalBg").gameObject.SetActive (false);
		go.Find ("selectBg").gameObject.SetActive (true);
		if (mLastBattleSelect != null) {
			mLastBattleSelect.Find ("normalBg").gameObject.SetActive (true);
			mLastBattleSelect.Find ("selectBg").gameObject.SetActive (false);
		}
		mLastBattleSelect = go;
		return true;
	}

	/// <summary>
	/// Puts the selected round tab back to its normal look and forgets it, so the next round click
	/// counts as a change.
	/// </summary>
	private void OnSetLastBattleBtnState()
	{
		if (mLastBattleSelect != null) {
			mLastBattleSelect.Find ("normalBg").gameObject.SetActive (true);
			mLastBattleSelect.Find ("selectBg").gameObject.SetActive (false);
			mLastBattleSelect = null;
		}
	}

	/// <summary>
	/// Same highlight swap as OnBattleBtnChange, applied to the day tabs.
	/// </summary>
	private bool OnDayBtnChange(Transform go)
	{
		if (mLastDaySelect != null && mLastDaySelect == go)
			return false;
		go.Find ("normalBg").gameObject.SetActive (false);
		go.Find ("selectBg").gameObject.SetActive (true);
		if (mLastDaySelect != null) {
			mLastDaySelect.Find ("normalBg").gameObject.SetActive (true);
			mLastDaySelect.Find ("selectBg").gameObject.SetActive (false);
		}
		mLastDaySelect = go;
		return true;
	}

	private void ChangeBtnLabel(int day)
	{
		string str1 = "";
		string str2 = "";

		// Each day covers two consecutive knockout rounds; a day outside 1 to 3 leaves both labels
		// empty.
		if (day == 1) {
			str1 = Lang.get ("HonourWar_finalsGame64Into32");
			str2 = Lang.get ("HonourWar_finalsGame32Into16");
		} else if (day == 2) {
			str1 = Lang.get ("HonourWar_finalsGame16Into8");
			str2 = Lang.get ("HonourWar_finalsGame8Into4");
		} else if (day == 3) {
			str1 = Lang.get ("HonourWar_finalsGame4Into2");
			str2 = Lang.get ("HonourWar_finalsGame2Into1");
		}

		mBattleBtn1Normal.setText (str1);
		mBattleBtn1Select.setText (str1);
		mBattleBtn2Normal.setText (str2);
		mBattleBtn2Select.setText (str2);
	}

	/// <summary>
	/// Called by the scroll view to create a row; the new object is stored in nodeList at the same
	/// index.
	/// </summary>
	private void OnInitItem(params object[] args)
	{
		int index = (int)args [0];
		// An index past the current data count logs an error and creates nothing.
		if (index >= mData.Count) {
			Log.error ("item错误");
			return;
		}
		var data = mData [index];

		GameObject obj = InitOneItem (data, null);

		mScroll.nodeList [index] = obj;
	}

	private void OnUpdateItem(params object[] args)
	{
		int index = (int)args [0];
		if (index >= mData.Count) {
			Log.error ("item错误");
			return;
		}
		var data = mData [index];

		// Refreshes the row object passed as the second argument instead of creating a new one.
		var item = args [1] as GameObject;

		InitOneItem (data, item);
	}

	private GameObject InitOneItem(HonourWarRecordInfo data , GameObject obj)
	{
	    // With no object given, a copy of mItem is added under the scroll; SetActive(true) makes
	    // the copy visible whatever the template's state.
	    if (obj == null)
			obj = NGUITools.AddChild (mScroll.gameObject, mItem);
		obj.SetActive (true);
		var mT = obj.transform;

		GameObject winner = mT.Find ("winnerBg").gameObject;
		// player1 always fills the winner panel and player2 the loser panel; the flag in each
		// panel still follows that player's own state.
		InitOnePlayer (data.player1,winner);

		GameObject loser = mT.Find ("loserBg").gameObject;
		InitOnePlayer (data.player2 ,loser);

		FUIButton btn = mT.Find ("recordBtn").GetComponent<FUIButton> ();
		btn.transform.Find ("label").GetComponent<FUILabel> ().setText (Lang.get ("HonourWar_viewGame"));
        // The callback is assigned, not added, so a reused row replaces the handler that belonged
        // to its earlier record.
        btn.OnClickCallback = (go) =>
        {
            // A replay recorded under a battle version other than the running one is refused with
            // a tip.
            if (!BattleSystem.BattleSystemConfig.GetBattleVersion().Equals(data.battleVersion))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
                return;
            }
            // Uses the tab selected at click time, which matches the rows on screen, so this is
            // the same log id (index+2) that was used to fetch the list.
            int index = mCurDay * 2 + mCurBtn + 2;
            // Both players' heroes come back through the one shared BattleRecordOnePlayer, so the
            // requests are chained: player2 is requested only after player1's team has been copied
            // out.
            GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(index, data.player1.uid, (object o) =>
            {
                data.player1.teamInfo = HonourWarModel.inst.BattleRecordOnePlayer.teamInfo;
                GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(index, data.player2.uid, (object o2) =>
                {
                    data.player2.teamInfo = HonourWarModel.inst.BattleRecordOnePlayer.teamInfo;
                    // currentRecord is set, with both teams filled, before the battle log is
                    // requested.
                    HonourWarModel.inst.currentRecord = data;
                    Facade.getModule<HonourWarController>().GetFinalsBattleLog(data.id,null);
                });
            });
        };
		return obj;
	}

	private void InitOnePlayer(HonourWarRivalInfo data , GameObject obj)
	{
        // Any state above zero shows the win flag; zero or below shows the fail flag.
        bool isWinner = data.state > 0;
		// Activating first makes a reused panel that was hidden for an empty slot visible again.
		obj.SetActive (true);

		// A uid of "0" marks an empty slot: the panel is hidden.
		if (data.uid.Equals ("0")) {
			obj.SetActive (false);
			return;
		}

		var mT = obj.transform;
		mT.Find ("iconBg/icon").GetComponent<FUITexture> ().load (data.icon);
		mT.Find ("lvBg/lv").GetComponent<FUILabel> ().setText ((data.lv).ToString ());
		mT.Find ("name").GetComponent<FUILabel> ().setText (data.name);
		mT.Find ("server").GetComponent<FUILabel> ().setText (Lang.get ("HonourWar_serverName"));
		mT.Find ("server/name").GetComponent<FUILabel> ().setText (data.Server);
        UISprite flag = mT.Find("flag").GetComponent<UISprite>();
        if (isWinner)
            flag.spriteName = "win_flag";
        else
            flag.spriteName = "fail_flag";

        obj.GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
            {
                // Stored before the request; the widget opened in the reply is given the model's
                // BattleRecordOnePlayer, not data.
                HonourWarModel.inst.BattleRecordOnePlayer = data;

                int index = mCurDay * 2 + mCurBtn + 2;
                GameNetBase.getNet<HonourWarNet>().OnGetLogHeros(index, data.uid, (object o) =>
                {
                    CallBack<HonourWarFinalsRival> win = (setWin) =>
                    {
                        setWin.SetData(HonourWarModel.inst.BattleRecordOnePlayer);

                    };
                    // The rival widget is parented to this view's parent, not to this view.
                    GetWidgets<HonourWarFinalsRival>("HonourWarView/Finals/HonourWarFinalsRival", win, transform.parent, false);
                    
                });
            };
	}

}
