/*
 * Builds a scrollable list of grade tiers from the grade config table and opens only the player's
 * current tier into its sub-levels. OnShow finds the player's sub-level from their integral and
 * then its parent tier, and stores both in fields. LoadGrade and LoadGradeLevel compare each row
 * against those fields while they create it. Once the sub-level icons are laid out, a coroutine
 * stretches a line across them and scrolls the panel toward the current tier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 等级说明界面
/// </summary>
public class GalaxyRTPVPGradeHelpView : BaseViewWidgets
{
	public const string PREFAB_PATH = "GalaxyRTPVPView/GalaxyRTPVPGradeHelpView";
	private Transform mContent;
	private FUILabel mTitle;
	private UIPanel mScrollPanel;
	private UIGrid mGrid;
	private FUILabel mTips;
	private FUIButton mClose;

	private GameObject mGradePre;
	private GameObject mGradeLvPre;
	private GameObject mLineInfoPre;

	private GalaxyRTPVPGradeConfig mCurrentGrade;		//当前的段位
	private GalaxyRTPVPGradeConfig mCurrentGradeLv;	   //当前的小级段位

	public override void Init()
	{
		base.Init();

		mContent = transform.Find("Content");

		mGradePre = mContent.Find("Pre/Grade").gameObject;
		mGradeLvPre = mContent.Find("Pre/GradeLv").gameObject;
		mLineInfoPre = mContent.Find("Pre/LineInfo").gameObject;

		mTitle = find<FUILabel>(mContent, "tittleBg/tittle");
		mScrollPanel = find<UIPanel>(mContent, "Scroll");
		mGrid = find<UIGrid>(mContent, "Scroll/Grid");
		mTips = find<FUILabel>(mContent, "Tips");

		mClose = find<FUIButton>(mContent, "closeBtn");

		mTitle.setText(Lang.get("galaxyRTPVP_gradeInfo"));
	}

	protected override void Start()
	{
		base.Start();

		mClose.OnClickCallback = delegate (GameObject g) 
		{
			Close();
		};
	}

	protected override void OnShow()
	{
		base.OnShow();

		// The tips text is the msg of entry "3" in the general RTPVP config table.
		int rtpvp_id = 3;
		mTips.setText(GameConfig.get<GalaxyRTPVPConfig>(rtpvp_id.ToString()).msg);

		// The sub-level's mainGrade key selects the parent tier. Both must be set before the loop,
		// because LoadGrade and LoadGradeLevel compare against them.
		mCurrentGradeLv = GalaxyRTPVPModel.Inst.GetGradeByIntegral(GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral, false);
		mCurrentGrade = GameConfig.get<GalaxyRTPVPGradeConfig>(mCurrentGradeLv.mainGrade);

		var grades = Config.getConfig<GalaxyRTPVPGradeConfig>();
		foreach(var item in grades.Values)
		{
			GalaxyRTPVPGradeConfig cfg = (GalaxyRTPVPGradeConfig)item;
			// Only entries that list sub-levels get a row. An entry whose levels array is null or
			// empty is skipped.
			if(cfg.levels != null && cfg.levels.Length != 0)
			{
				LoadGrade(cfg);
			}
		}

		// The grid is laid out once, after every tier row has been added.
		mGrid.Reposition();
	}

	private void LoadGrade(GalaxyRTPVPGradeConfig cfg)
	{
		GameObject gradeGo = NGUITools.AddChild(mGrid.gameObject, mGradePre);
		FUITexture bg = gradeGo.GetComponent<FUITexture>();
		bg.load(cfg.icon, null);
		FUILabel name = find<FUILabel>(gradeGo, "Name");
		name.setText(cfg.name);

		// Only the tier whose config id equals the player's current tier is expanded. Every other
		// tier shows just its icon and name.
		if (cfg.id.Equals(mCurrentGrade.id))
			LoadGradeLevels(gradeGo, cfg);
	}

	private void LoadGradeLevels(GameObject gradeGo, GalaxyRTPVPGradeConfig cfg)
	{
		Transform lvTrans = gradeGo.transform.Find("LevelPoint");

		GameObject lineInfoGo = NGUITools.AddChild(lvTrans.gameObject, mLineInfoPre);
		UISprite line = find<UISprite>(lineInfoGo, "Line");
		UIGrid grid = find<UIGrid>(lineInfoGo, "Line/Grid");

		for (int i = 0; i < cfg.levels.Length; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, mGradeLvPre);
			// Each entry of levels is a key into the same grade config table.
			LoadGradeLevel(go, GameConfig.get<GalaxyRTPVPGradeConfig>(cfg.levels[i]));
		}

		grid.Reposition();
		// The line is drawn in a coroutine because it reads child positions that the Reposition
		// call above has just changed.
		StartCoroutine(CreateLine(line, grid));
	}

	private void LoadGradeLevel(GameObject gradeLvGo, GalaxyRTPVPGradeConfig cfg)
	{
		FUITexture bg = gradeLvGo.GetComponent<FUITexture>();
		bg.load(cfg.icon, null);
		FUILabel name = find<FUILabel>(gradeLvGo, "Name");
		Transform high = gradeLvGo.transform.Find("Light");
		// The sub-level that matches the player's current one gets its Light child switched on and
		// a different NGUI colour tag than the others.
		bool current = mCurrentGradeLv.id.Equals(cfg.id);
		high.gameObject.SetActive(current);
		name.setText(current ? "[9B1212]" + cfg.sName + "[-]" : "[5F330D]" + cfg.sName + "[-]");
	}

	/// <summary>
	/// 线段
	/// </summary>
	private IEnumerator CreateLine(UISprite line, UIGrid grid)
	{
		// Yielding a plain value resumes the coroutine on a later frame, before any child position
		// is read.
		yield return 2;

		// GetChild(0) needs at least one sub-level. The first and last icons are the ends of the
		// line.
		Transform startTrans = grid.GetChild(0);
		Transform endTrans = grid.GetChild(grid.transform.childCount - 1);
		Utils.AutoLineDis(startTrans, endTrans, line, 20);

		// Tiers with index 6 or lower only keep the line inside the panel. Higher tiers spring the
		// panel left. For example, index 8 with a line width of 300 gives x = -(2*100 + 150 +
		// 1*70) = -420.
		if (mCurrentGrade.index <= 6)
		{
			mScrollPanel.ConstrainTargetToBounds(line.transform, true);
		}
		else
		{
			Vector3 pos = Vector3.zero;
			pos.x = -((mCurrentGrade.index - 6) * 100 + line.width / 2 + (mCurrentGrade.index - 7) * 70);
			SpringPanel.Begin(mScrollPanel.gameObject, pos, 8f);
		}
	}
}
