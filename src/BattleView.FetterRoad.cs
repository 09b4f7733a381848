/*
 * Sets up the battle title bar for the FetterRoad mode. It finds the FighterEx title node and
 * binds the timer, pause button, boss icon and boss HP bar into shared BattleView fields, then
 * fills in the player's portrait, name, level and liking coefficient. It also wires a give-up
 * button that pauses the battle and asks for confirmation; on confirm it requests FetterRoad info
 * and then exits the scene. When BattleBackModel reports a log battle, the give-up and auto
 * buttons are hidden. The fields after the method hold state that other parts of the partial class
 * share.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleView : BaseView {
	/// <summary>
	/// Dereferences mSkipLock, mSkipButton, m_autoButton and m_autoButtonLock directly, so they
	/// must already be assigned when this runs.
	/// </summary>
	private void InitFetterRoad(){
		m_tittle = transform.Find("Content/Tittle/FighterEx").gameObject;
		m_tittle.gameObject.SetActive (true);
		UI_TimeLabel = find<FUILabel> ( m_tittle, "Time" );
		m_pauseButton = find<FUIButton>( m_tittle, "PauseBtn" );

		var bossRoot = find<Transform>( m_tittle, "Info" );
		m_bossIcon = find<FUITexture> (bossRoot,"icon");
		UI_BossHP = find<FUIProgress> ( bossRoot, "Hp" );

		//血量
        var temp = UI_BossHP.transform.Find("Label");
        FUILabel label = temp.GetComponent<FUILabel>();
        // A right pivot with this fixed offset pins the HP text's right edge at x = -240, so
        // longer numbers grow leftward.
        label.pivot = UIWidget.Pivot.Right;
        label.transform.localPosition = new Vector3(-240, -9, 0);

		//角色血量
		ArtifactBloodNum = m_tittle.transform.Find("Current/hpPercent").GetComponent<FUILabel>();
		Transform _rootTran = m_tittle.transform.Find("Current");

		_rootTran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(UserInfoModel.inst.Style), null);
		_rootTran.Find("name").GetComponent<FUILabel>().setText(UserInfoModel.inst.Nickname);
		_rootTran.Find("lv").GetComponent<FUILabel>().setText(UserInfoModel.inst.Lv.ToString());
		_rootTran.Find("LikingNum").GetComponent<FUILabel>().text = Lang.get("Liking_AllRolesCofficientNum", HeroLikingModel.Inst.GetSomeRolesCoefficientValueByRoleSidList().ToString());


		// Read once here; both the give-up button and the auto button are hidden when it is true.
		bool _isLogBattle = BattleBackModel.inst.IsLogBattle;
		m_tittle.transform.Find("GiveUp").gameObject.SetActive (!_isLogBattle);
		m_tittle.transform.Find("show").gameObject.SetActive (false);
		
		
		mSkipLock.gameObject.SetActive (false);
		mSkipButton.gameObject.SetActive(false);
		m_autoButton.gameObject.SetActive (!_isLogBattle);
		m_autoButtonLock.SetActive (false);
		
		// Pauses before showing the box, and the box callback unpauses for any button. Only t == 1
		// continues to leave the battle.
		m_tittle.transform.Find("GiveUp").GetComponent<FUIButton>().OnClickCallback=(arg)=>{
			BattleSceneManager.inst.Pause(true, true);
			GlobalEvent.dispatch(eEventName.MessageBoxShow,  new MessageBoxInfo{content= Lang.get("FetterRoad_Tips27"),btns=Lang.get("cancelOrSureSpace"),maxDepth=true,callback=(t, args) => {
				BattleSceneManager.inst.Pause(false, true);
				if (t == 1)
				{
					// The scene exits only inside GetInfo's callback. The MainUIController flags
					// and BattleJump are set first, so they are in place when ExitScene runs.
					GameNetBase.getNet<FetterRoadNet>().GetInfo(()=>
					{
						MainUIController.onShowedDispatchEvent = eEventName.FetterRoadViewShow;
						MainUIController.onDispatchEventNoShowMainUI = true;
						FetterRoadModel.Inst.BattleJump=true;
						BattleSceneManager.inst.ExitScene();
					});
				}
			}});
        };

		// Called last, after ArtifactBloodNum and UI_BossHP are bound.
		LoadBattleHp(true);
	}
	private bool m_BossBarShow = false;		// boss血条是否显示
	private bool isGuardShow = true  ;
	private bool isEnemyGuardShow = false;	// 防守方是否显示

	/// <summary>
	/// Fixed at three slots.
	/// </summary>
	private GameObject[] enemyGuardObj = new GameObject[3];
	
	public List<BattleBoxItem> BattleBoxItemList = new List<BattleBoxItem> ();
	private Material[] m_power = new Material[3];
	
	private bool mIsGameOver = false;
	private bool mIsFifhterEx=false;
	private float mFighterExNoSuperTime=0;
	long m_curSuperSkillHurt=0;
	bool m_isInSuperSkill=false;
	string m_curSuperSkillHeroUid="";
	Dictionary<string,int> mArenaMoreMyDic = new Dictionary<string, int>();
	Dictionary<string,int> mArenaMoreEnemyDic = new Dictionary<string, int>();
	
	Dictionary<string,int> mArenaMoreMyAllDic = new Dictionary<string, int>();
	Dictionary<string,int> mArenaMoreEnemyAllDic = new Dictionary<string, int>();
	
	bool GalaxyTitleInit=false;
	bool voicePlay=false;
	
	public long WaitStartFightTime=0;
	
	public static bool IsDebugTestBattle=false;
	
	private bool IsDis=false;

	private bool isInited = false;
	
	/// <summary>
	/// The two max-HP values start at zero until something in the class assigns them.
	/// </summary>
	private long ArtifactMyMaxHpVal=0;
	private long ArtifactRealMaxHpVal=0;
}
