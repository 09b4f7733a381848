/*
 * Shows the war battle log: Start reads the logs from ServerWarModel, clears its NewLogMessage
 * flag, adds one ServerWarLogItem per entry under the table from the "item" prefab, then lays the
 * table out and resets the scroll position. Closing also dispatches the ZhanBao red-point event.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerWarReportWidget : BaseViewWidgets
{
	private Transform mPre;
	private FUIButton mCloseBtn;
	private UIScrollView mF;
	private UITable mTable;

	private List<ServerWarLogData> mLogList;
	
	protected override void Awake()
	{
		base.Awake();
	
		var t = base.transform;
		
		mPre = ViewInfo.DicGet("item");
		mF = find<UIScrollView>(t, "ScrollRect/F");
		mTable = find<UITable>(mF.transform,"Table");
		mCloseBtn = find<FUIButton>(t, "exitBtn");
	}

	protected override void Start()
	{
		base.Start();
		mCloseBtn.OnClickCallback = delegate(GameObject go) {
			Close();
			GlobalEvent.dispatch(eEventName.ServerWarZhanBaoRedPoint);
		};
		
		mLogList = ServerWarModel.inst.GetBattleLogs();

		ServerWarModel.inst.NewLogMessage = false;
		InitView();
	}
	
	void InitView()
	{
		for (int i = 0; i < mLogList.Count; i++)
		{
			ServerWarLogItem item = GetWidgets<ServerWarLogItem>(mPre, mTable.transform);
			item.UpdateView(mLogList[i]);
		}

		mTable.Reposition();
		mF.ResetPosition();
	}
}
