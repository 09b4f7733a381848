/*
 * Shows the sign-up screen for the current relic play mode, filling its title, description and
 * info text from RelicPlayModeCfg. Holding the info button shows the info panel. The main button
 * opens RelicChooseTeam for the same mode. When that view reports Success, the two teams are sent
 * to CreateTeam as comma-joined role-id strings, and the parent RelicView then switches its child
 * view.
 */
using UnityEngine;

public class RelicSignUpView : BaseViewWidgets
{
	public FUIButton UI_Btn;
	public FUILabel UI_PlayModeTitle;
	public FUIButton UI_PlayModeInfoBtn;
	public GameObject UI_PlayModeInfo;
	public FUILabel UI_PlayModeInfoTxt;
	public FUILabel UI_PlayModeDesc;

	protected override void Awake ()
	{
		base.Awake ();
		UI_Btn = find<FUIButton>("Btn");
		UI_PlayModeInfoBtn = find<FUIButton> ("PlayModeInfoBtn");
		UI_PlayModeInfo = find ("PlayModeInfo");
		UI_PlayModeInfoTxt = find<FUILabel> ("PlayModeInfo/Text");
		UI_PlayModeDesc = find<FUILabel> ("PlayModeDesc");
		UI_PlayModeTitle = find<FUILabel> ("PlayModeTitle");
	}

	protected override void OnShow ()
	{
		base.OnShow ();
		UI_Btn.OnClickCallback = OnClickBtn;
		UI_PlayModeInfoBtn.onPressCallBack = onPressHelp;

		var db = GameConfig.get<RelicPlayModeCfg> (RelicModel.Inst.PlayMode);
		UI_PlayModeTitle.text = db.name;
		UI_PlayModeDesc.text = db.desc;
		UI_PlayModeInfoTxt.text = db.info;
	}

	private void OnClickBtn (GameObject go)
	{

		// Locks the UI while the team view loads; the load callback unlocks it under the same tag.
		BaseView.LockUI (this + " -> DoEmbattle", true, "ChooseRole", 1f);
		GetWidgets<RelicChooseTeam>("Common/ChooseTeam/CommonChooseTeam",view=>{
			view.InitData(GameConfig.get<RelicPlayModeCfg> (RelicModel.Inst.PlayMode));
			// RelicChooseTeam dispatches Success with its CacheTeam as the single argument.
			view.AddEvent(eEventName.Success,onSuccessSaveTeam, true, false);
			BaseView.LockUI (this + " -> GetWidgets<HonourWarChooseRole>", false, "ChooseRole", 0f);
		},transform,false);
	}
	private void onSuccessSaveTeam(object[] args)
	{
		// args[0] is the two-team array. For example, a team holding ids "a" and "b" becomes
		// "a,b".
		var list=(System.Collections.Generic.List<string>[])args[0];
		RelicNet.Inst.CreateTeam(string.Join(",", list[0].ToArray()),string.Join(",", list[1].ToArray()),((RelicView)ParentView).AutoChildView);
	}

	private void onPressHelp (GameObject go, bool state)
	{
		// The info panel is visible only while the button is held.
		UI_PlayModeInfo.SetActive (state);
	}
}
