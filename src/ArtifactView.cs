/*
 * Shows the artifact screen, with three stage buttons on the left and a grid of artifact cells for
 * the selected stage. The stage keys "1", "2" and "3" come from the button names and index
 * ArtifactModel.inst.artifactStageDatas. currentSid remembers the selected key so that cell clicks
 * can find their data. Selecting a stage rebuilds the grid one frame later and names each cell by
 * its artifact key. Clicking a cell opens ArtifactWidget for that artifact. An ArtifactDataChange
 * event redraws the matching cell, and the model's ShowArtifactWidget flag makes the screen return
 * to the current artifact's stage and reopen it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ArtifactView : BaseView
{
	protected override void Awake()
	{
		base.Awake();
		this.MTrans = base.transform;
		this.UserTitleRoot = Utils.FindObj<Transform>(this.MTrans, "Content/userTitle");
		this.WidgetRoot = Utils.FindObj<Transform>(this.MTrans, "Content/widgetRoot");
		this.ArtifactItem = this.ViewInfo.DicGet("artifactItem");
		this.UserTitleItem = this.ViewInfo.DicGet("userTitle");
		this.ArtifactWidget = this.ViewInfo.DicGet("artifactwidget");
		this.TitleTex = Utils.FindObj<FUITexture>(this.MTrans, "Content/Title");
		this.BgTex = Utils.FindObj<FUITexture>(this.MTrans, "Content/Bg");
		this.RuleBtn = Utils.FindObj<FUIButton>(this.MTrans, "Content/Help");
		this.BackBtn = Utils.FindObj<FUIButton>(this.MTrans, "Content/Back");
		this.Jd1Btn = Utils.FindObj<FUIButton>(this.MTrans, "Content/LeftBtns/JD_1");
		this.Jd2Btn = Utils.FindObj<FUIButton>(this.MTrans, "Content/LeftBtns/JD_2");
		this.Jd3Btn = Utils.FindObj<FUIButton>(this.MTrans, "Content/LeftBtns/JD_3");
		this.Grid = Utils.FindObj<UIGrid>(this.MTrans, "Content/Right/scrollView/grid");
		this.scollView = Utils.FindObj<UIScrollView>(this.MTrans, "Content/Right/scrollView");
		this.artifactDesc = Utils.FindObj<FUILabel>(this.MTrans, "Content/Right/artifactDesc");
		// The keys match the text after the underscore in the button names, which lets
		// SetArtifactBtnState pair a stage's data with its button.
		this.artifactBtns.Add("1", this.Jd1Btn);
		this.artifactBtns.Add("2", this.Jd2Btn);
		this.artifactBtns.Add("3", this.Jd3Btn);
	}

	protected override void Start()
	{
		base.Start();
		this.BgTex.load("BgTexture/tex_1", null, true);
		this.RuleBtn.OnClickCallback = new CallBack<GameObject>(this.OpenRulePanel);
		this.BackBtn.OnClickCallback = new CallBack<GameObject>(delegate(GameObject arg0)
		{
			GlobalEvent.dispatch(eEventName.AchieveArtifactLv, new object[0]);
			this.CloseAndDispatchFullView(new object[0]);
		});
		this.Jd1Btn.OnClickCallback = new CallBack<GameObject>(this.OnClickJdBtn);
		this.Jd2Btn.OnClickCallback = new CallBack<GameObject>(this.OnClickJdBtn);
		this.Jd3Btn.OnClickCallback = new CallBack<GameObject>(this.OnClickJdBtn);
		this.SetBtns();
		// Without the flag, the first stage is selected. With it, the current artifact's stage is
		// selected. If there is no current artifact, or its stageNumber isn't "1" to "3", no stage
		// is selected and the grid stays empty.
		if (!ArtifactModel.inst.ShowArtifactWidget)
		{
			this.OnClickJdBtn(this.Jd1Btn.gameObject);
		}
		else if (ArtifactModel.inst.CurArtifactData != null)
		{
			switch (ArtifactModel.inst.CurArtifactData.baseData.stageNumber)
			{
			case "1":
				this.OnClickJdBtn(this.Jd1Btn.gameObject);
				break;
			case "2":
				this.OnClickJdBtn(this.Jd2Btn.gameObject);
				break;
			case "3":
				this.OnClickJdBtn(this.Jd3Btn.gameObject);
				break;
			}
		}
		CommonUserTittle userTitle = base.GetWidgets<CommonUserTittle>(this.UserTitleItem, this.UserTitleRoot, null);
		userTitle.OnSetLabelType(
			Def.GoodsResType.rmb,
			Def.GoodsResType.money,
			Def.GoodsResType.coinSociaty
		);
		userTitle.OnSetItemPosition(
			new Vector3(-309.6f, 0f, 0f),
			new Vector3(-35.2f, 0f, 0f),
			new Vector3(240f, 0f, 0f)
		);
		this.AddEventListenerTarget(GlobalEvent.inst, eEventName.ArtifactDataChange, new GameEventHandler(this.RefreshData), false, false);
	}

	private void OpenRulePanel(GameObject go)
	{
		CommonRuleWidget ruleWidget = base.GetWidgets<CommonRuleWidget>(this.ViewInfo.DicGet("CommonRuleWidget"), this.WidgetRoot, null);
		ruleWidget.SetData(Lang.get("Artifact_Rule"), GameConfig.getConfig<ArtifactRuleConfig>());
	}

	private void RefreshData(object[] args)
	{
		// Only the cell named after the changed artifact's sid is redrawn, and only if that cell
		// belongs to the stage now shown. Other stages pick up the change when they are rebuilt.
		if (args.Length == 0)
		{
			return;
		}
		ArtifactData artifactData = args[0] as ArtifactData;
		int childCount = this.Grid.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = this.Grid.transform.GetChild(i);
			if (child.name == artifactData.sid)
			{
				// Because the redraw goes through SetArtifactInfo, a refresh also re-runs the
				// auto-open check for the current artifact.
				this.SetArtifactInfo(child.gameObject, artifactData);
			}
		}
	}

	private void OnClickJdBtn(GameObject go)
	{
		// The stage key is the part after the first underscore, so "JD_2" gives "2". Clicking the
		// stage already shown returns before any rebuild. currentSid starts null, so the first
		// click always passes.
		if (this.currentSid == go.name.Split(new char[]
		{
			'_'
		})[1])
		{
			return;
		}
		ArtifactStageData stageData = null;
		ArtifactModel.inst.artifactStageDatas.TryGetValue(go.name.Split(new char[]
		{
			'_'
		})[1], out stageData);
		// A stage whose config marks open as 0 shows a tip and keeps the old selection. A key with
		// no stage data is still selected, and ShowArtifactInfo then leaves the grid empty.
		if (stageData != null && stageData.baseData.open.Equals(0))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
			{
				Lang.get("Artifact_ThisVesionNotOpen")
			});
		}
		else
		{
			this.currentSid = go.name.Split(new char[]
			{
				'_'
			})[1];
			this.ShowArtifactInfo(go.name.Split(new char[]
			{
				'_'
			})[1]);
			// Every selection marker is hidden first, so only the clicked button stays marked.
			foreach (KeyValuePair<string, FUIButton> keyValuePair in this.artifactBtns)
			{
				keyValuePair.Value.transform.Find("selected").gameObject.SetActive(false);
			}
			go.transform.Find("selected").gameObject.SetActive(true);
		}
	}

	private void ShowArtifactInfo(string sid)
	{
		// The old cells are cleared at once, but the new ones are built by the delegate on the
		// next frame, using the captured sid.
		this.scollView.ResetPosition();
		Utils.clearChild(this.Grid.transform);
		Utils.clearChildImmediate(this.Grid.transform);
		base.StartCoroutine(base.DelayNextFrameRun(delegate
		{
			ArtifactStageData artifactStageData;
			ArtifactModel.inst.artifactStageDatas.TryGetValue(sid, out artifactStageData);
			Dictionary<string, ArtifactData> artifactDatas = (artifactStageData == null) ? null : artifactStageData.artifactDatas;
			if (artifactDatas != null)
			{
				// Builds the unlock text: the level requirement first, then one entry for each
				// openByLastLvSum row whose second value is above 0. Each entry is "、" plus that
				// row's stage name and value. With rows {1, 30} and {2, 0}, only stage 1's name
				// with 30 is appended.
				string openConditions = string.Empty;
				openConditions += Lang.get("Artifact_UserLevel", new string[]
				{
					artifactStageData.baseData.openLv.ToString()
				});
				if (artifactStageData.baseData.openByLastLvSum != null)
				{
					for (int i = 0; i < artifactStageData.baseData.openByLastLvSum.Length; i++)
					{
						if (artifactStageData.baseData.openByLastLvSum[i][1] > 0)
						{
							ArtifactStageConfig artifactStageConfig = GameConfig.get<ArtifactStageConfig>(artifactStageData.baseData.openByLastLvSum[i][0].ToString());
							openConditions = openConditions + "、" + Lang.get("Artifact_StageDescribed", new string[]
							{
								artifactStageConfig.name,
								artifactStageData.baseData.openByLastLvSum[i][1].ToString()
							});
						}
					}
				}
				this.artifactDesc.setText(Lang.get("Artifact_OpenDescribed", new string[]
				{
					artifactStageData.baseData.name,
					openConditions
				}), new string[0]);
				foreach (KeyValuePair<string, ArtifactData> keyValuePair in artifactDatas)
				{
					GameObject cell = NGUITools.AddChild(this.Grid.gameObject, this.ArtifactItem.gameObject);
					// The cell name is the dictionary key, and RefreshData and OpenArtifactwidget
					// both find a cell's data through it.
					cell.name = keyValuePair.Key;
					cell.SetActive(true);
					this.SetArtifactInfo(cell, keyValuePair.Value);
				}
				this.Grid.Reposition();
			}
		}));
	}

	private void SetArtifactInfo(GameObject target, ArtifactData data)
	{
		ArtifactStageData artifactStageData;
		ArtifactModel.inst.artifactStageDatas.TryGetValue(data.baseData.stageNumber, out artifactStageData);
		// A cell is locked when its stage exists but isn't enabled, or when the player's level is
		// below the artifact's userLvLimit. A missing stage alone doesn't lock it.
		bool locked = (artifactStageData != null && !artifactStageData.Enabel) || data.baseData.userLvLimit > UserInfoModel.inst.Lv;
		FUIButton button = target.transform.GetComponent<FUIButton>();
		FUILabel lvLabel = Utils.FindObj<FUILabel>(target.transform, "lv");
		UISprite typeSprite = Utils.FindObj<UISprite>(target.transform, "type");
		UISprite stageBack = Utils.FindObj<UISprite>(target.transform, "Stage_back");
		FUITexture icon = Utils.FindObj<FUITexture>(target.transform, "icon");
		UISprite lockSprite = Utils.FindObj<UISprite>(target.transform, "Lock");
		lvLabel.setText(data.level + "/" + data.CurMaxLv, new string[0]);
		// Values outside 1 to 6 leave the sprite as it was.
		switch (data.baseData.showTypeIcon)
		{
		case 1:
			typeSprite.spriteName = "mo";
			break;
		case 2:
			typeSprite.spriteName = "wu";
			break;
		case 3:
			typeSprite.spriteName = "tip_front";
			break;
		case 4:
			typeSprite.spriteName = "tip_middle";
			break;
		case 5:
			typeSprite.spriteName = "tip_back";
			break;
		case 6:
			typeSprite.spriteName = "quan";
			break;
		}
		// With no awakening the back is eqBack_1, and one awakening gives eqBack_5. Two or more
		// take their name from GameUtils.GetArtifactStageSpriteName.
		if (data.awakenTimes > 0)
		{
			stageBack.spriteName = "eqBack_5";
			if (data.awakenTimes > 1)
			{
				stageBack.spriteName = "eqBack_" + GameUtils.GetArtifactStageSpriteName(data.awakenTimes);
			}
		}
		else
		{
			stageBack.spriteName = "eqBack_1";
		}
		icon.load((data.awakenTimes <= 0) ? data.baseData.icon : data.baseData.awakenIcon, null, true);
		lockSprite.gameObject.SetActive(locked);
		icon.SetGray(locked);
		// Every tint is set on each call, including the button's hover and pressed colors. A
		// locked cell therefore stays black on hover and press, and an unlocked one returns to
		// white.
		stageBack.color = (locked ? Color.black : Color.white);
		typeSprite.color = (locked ? Color.black : Color.white);
		UISprite buttonSprite = button.GetComponent<UISprite>();
		buttonSprite.color = (locked ? Color.black : Color.white);
		button.defaultColor = (locked ? Color.black : Color.white);
		button.hover = (locked ? Color.black : Color.white);
		button.pressed = (locked ? Color.black : Color.white);
		// Locked cells stay clickable, and OpenArtifactwidget shows a tip for the reason.
		button.OnClickCallback = new CallBack<GameObject>(this.OpenArtifactwidget);
		// When the model asks for the widget, the current artifact's cell opens it, or shows its
		// tip, as soon as the cell is drawn.
		if (ArtifactModel.inst.ShowArtifactWidget && ArtifactModel.inst.CurArtifactData != null && ArtifactModel.inst.CurArtifactData.sid == data.sid)
		{
			this.OpenArtifactwidget(target);
		}
	}

	private void OpenArtifactwidget(GameObject go)
	{
		// Looks up the data by the selected stage and the cell name, so the cell must belong to
		// the stage in currentSid or the index throws.
		ArtifactData artifactData = ArtifactModel.inst.artifactStageDatas[this.currentSid].artifactDatas[go.name];
		ArtifactStageData artifactStageData;
		ArtifactModel.inst.artifactStageDatas.TryGetValue(artifactData.baseData.stageNumber, out artifactStageData);
		// The checks run in order: player level, then stage closed, then stage not yet enabled.
		// Only the first one that fails shows a tip.
		if (artifactData.baseData.userLvLimit > UserInfoModel.inst.Lv)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
			{
				Lang.get("Artifact_CurOpenLv", new object[]
				{
					artifactData.baseData.userLvLimit.ToString()
				})
			});
		}
		else if (artifactStageData != null && artifactStageData.baseData.open.Equals(0))
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
			{
				Lang.get("Artifact_CurNotOpen")
			});
		}
		else
		{
			if (artifactStageData != null && !artifactStageData.Enabel)
			{
				ArtifactStageData limitStageData = null;
				// Uses only the first openByLastLvSum entry. That stage must exist in the model,
				// because limitStageData is used without a check.
				ArtifactModel.inst.artifactStageDatas.TryGetValue(artifactStageData.baseData.openByLastLvSum[0][0].ToString(), out limitStageData);
				GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[]
				{
					Lang.get("Artiface_OpenLimitDesc", new object[]
					{
						limitStageData.baseData.name,
						artifactStageData.baseData.openByLastLvSum[0][1].ToString()
					})
				});
			}
			else
			{
				// Every artifact opened from this screen is handed over with the attack type.
				ArtifactWidget artifactWidget = base.GetWidgets<ArtifactWidget>(this.ArtifactWidget, this.WidgetRoot, null);
				artifactWidget.UpdateRoleInfo(artifactData, ArtifactModel.ArtifactHandleType.attack);
			}
		}
	}

	private void SetBtns()
	{
		foreach (KeyValuePair<string, FUIButton> keyValuePair in this.artifactBtns)
		{
			this.SetArtifactBtnState(keyValuePair.Key);
		}
	}

	private void SetArtifactBtnState(string sid)
	{
		ArtifactStageData artifactStageData;
		ArtifactModel.inst.artifactStageDatas.TryGetValue(sid, out artifactStageData);
		FUIButton stageBtn;
		this.artifactBtns.TryGetValue(sid, out stageBtn);
		// Only ever turns the lock marker on; an enabled stage leaves the button in its prefab
		// state. The Unity object test skips keys that have no button.
		if (artifactStageData != null && !artifactStageData.Enabel && stageBtn)
		{
			stageBtn.transform.Find("locked").gameObject.SetActive(true);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private Transform MTrans;

	private Transform UserTitleRoot;

	private Transform WidgetRoot;

	private Transform ArtifactItem;

	private Transform UserTitleItem;

	private Transform ArtifactWidget;

	private FUITexture TitleTex;

	private FUITexture BgTex;

	private FUIButton RuleBtn;

	private FUIButton BackBtn;

	private FUIButton Jd1Btn;

	private FUIButton Jd2Btn;

	private FUIButton Jd3Btn;

	private Dictionary<string, FUIButton> artifactBtns = new Dictionary<string, FUIButton>();

	private UIGrid Grid;

	private UIScrollView scollView;

	private FUILabel artifactDesc;

	/// <summary>
	/// Holds the selected stage key, not an artifact sid.
	/// </summary>
	private string currentSid;
}
