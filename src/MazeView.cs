/*
 * Runs the hex-grid maze screen: it either shows the level-choice widget or builds the current
 * maze layer from a matrix of cells, loads the player model and lets taps move the player or fire
 * cell events. Each cell is a block object named "column+row", and that name ties the scene to the
 * event data kept in MazeModel. A tap on a far cell is routed through AStarPoly6 and walked by
 * RoleMotion. A tap on a neighbouring event cell opens a box, fight or door flow. Moves, box
 * openings, doors and resets are reported to MazeNet, and the screen is refreshed or rebuilt in
 * the server callback. Awake, then Start, then OnInitMaze (InitMap before InitRole) must run in
 * that order, because the role-load callback reads the block list that InitMap fills.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
///  迷宫主界面
/// </summary>
public class MazeView : BaseView
{
	private GameObject m_RulesView;                             // 点击帮助后弹出的说明
	private GameObject m_CompletePanel;                         // 迷宫完成界面
	private FUIButton m_closeButton;                            // 离开按钮
	private FUIButton m_questionButton;                         // 规则
	private Transform m_chooseLevelRoot;                        // 迷宫选关界面
	private GameObject m_MazeMonsterFightInfoRoot;              // 战斗弹窗节点
	private GameObject m_MazeBoxEventWidget;                    // 宝箱事件界面容器
	private GameObject m_Tittle;                                // 标题
	private Transform m_backGround;                             // 背景
	private Transform mContent;                                 //  背景容器,用来当成UI坐标中心，子节点可移动
	private GameObject m_sceneRoot;                             // (NGUI坐标系) 迷宫背景容器
	public GameObject m_EventIconRoot;                          // 事件icon
	private GameObject m_MonsterInfoRoot;                       // 怪血条
	private GameObject m_roleRoot;                              // 玩家角色容器
	private GameObject m_blockRoot;                             // 地图根结点
	private GameObject m_monsterRoot;                           // 迷宫怪动作移动容器
	private GameObject m_eventRoot;                             // 迷宫事件icon的根结点
	private FUILabel m_mazeName;                                // 迷宫名称
	private FUILabel m_mazeDifficulty;                          // 迷宫难度
	private FUILabel m_mazeLayer;                               // 迷宫层数
	private FUILabel m_boxCount;                                // 宝箱剩余
	private FUILabel m_monsterCount;                            // 怪物剩余
	private FUILabel m_moveCount;                               // 可移动数
	private FUIButton m_resetCountButton;                       // 重置按钮
	private RoleMotion m_RoleMotion;                            // 角色控制器
	private Transform m_MazeChooseLevelWidget;                  // 迷宫选关界面
	private GameObject m_MazeMonsterFightInfoWidget;            // 怪物战斗信息界面
	private GameObject m_CommonGetAwardView;                    // 宝箱领奖
	private GameObject m_blockPrefab;                           // 格子模板

	/// <summary>
	/// Every non-empty cell of the current layer, in row-major build order; lookups by index, by
	/// position and by block view position all search this list.
	/// </summary>
	public List<MazeBlockInfo> m_currentBlockInfoList = new List<MazeBlockInfo>();
	private readonly float m_R = 1f;                    // 六边形block边长
	private bool m_isRoleRunning = false;               // 角色是否running
	private readonly int BaseDepth = 0;
	/// <summary>
	/// Start reads this: when true, the maze is rebuilt and entered directly; otherwise the
	/// level-choice widget is shown. ClearMazeScene and afterReset set it back to false.
	/// </summary>
	public static bool s_AfterFighting = false;
	public static bool s_win = false;                   // 是否从战斗界面返回
	/// <summary>
	/// The camera that draws the 3D maze into the render texture; every 3D-to-UI conversion here
	/// goes through it, and FixedUpdate slides it along x to follow the role.
	/// </summary>
	public Camera m_renderCamera;
	public FUITexture m_rolesTexture;                   // 遮罩渲染
	public MazeBlockInfo m_currentMazeBlockInfo;        // 当前角色所在block
	/// <summary>
	/// Horizontal offset passed to every GameUtils.toUICameraPosView call; it is 0 after
	/// construction and is set to 1 in Start.
	/// </summary>
	private float mOffsetX = 0f;
	/// <summary>
	/// Pairs a UI object with the 3D point it must follow, so Update can reposition it every frame
	/// as the camera moves.
	/// </summary>
	private struct IconInfo
	{
		public GameObject m_go;
		public Vector3 m_position;
	}
	/// <summary>
	/// Health-bar icons that Update keeps pinned over monsters; OnRefreshAllBlock and
	/// ClearMazeScene empty it.
	/// </summary>
	private List<IconInfo> m_IconInfoList = new List<IconInfo>();
	/// <summary>
	/// True only while a maze is built; Update returns at once when false, so no input, icon
	/// tracking or base update runs on the level-choice screen.
	/// </summary>
	private bool m_isSearching = false;
	/// <summary>
	/// Screen position of a press that began over an NGUI collider; Vector3.zero means no such
	/// press is pending.
	/// </summary>
	private Vector3 hitPoint = Vector3.zero;   // ngui碰撞
	private MazeEventInfo m_PreMazeEventInfo;           // 为了体验上不可以直接走到事件格子，记录下当前触发地图事件
	public float m_backSpeed = 15f;
	public MazeSceneManager m_MazeSceneManager;


	#region cache
	private GameObject m_tipArrow;                      //  点击提示
	/// <summary>
	/// Last 3D point the tip arrow was shown at; Update reprojects it each frame so the arrow stays
	/// on the cell while the camera moves.
	/// </summary>
	private Vector3 m_tipArrowTargetPosition;
	private Transform m_Transform;
    private Transform m_roleTransform;
	/// <summary>
	/// Cell matrix of the current layer, indexed [row][column]; a zero entry is an empty cell.
	/// FixedUpdate does nothing while it is null.
	/// </summary>
	private int[][] m_Matrix = null;
	/// <summary>
	/// Flat x/z positions the pathfinder must avoid: every zero cell plus every cell holding a type
	/// 9 event. InitMap only appends, so ClearMazeScene must empty it before a layer is rebuilt.
	/// </summary>
	private List<Vector2> m_mapBlockPositionList = new List<Vector2>();
	private UICamera uiCamera;
	private Vector3 m_mouseBeiginPos;
	private Vector3 m_mouseEndPos;
	private bool m_gestureDown = false;
	private bool m_gestureUp = false;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		// Every Find below uses fixed child paths under this view; renaming a node in the prefab
		// makes the matching Find return null.
		m_Transform = transform;


		mContent = m_Transform.Find("Content");
		m_backGround = m_Transform.Find("Content/backGround");
		m_CompletePanel = m_Transform.Find("Content/CompletePanel").gameObject;
		// Panels and the tip arrow start hidden and are shown only by the flows that need them.
		m_CompletePanel.SetActive(false);
		m_tipArrow = m_Transform.Find("Content/positionArrow").gameObject;
		m_tipArrow.SetActive(false);

		m_RulesView = m_Transform.Find("Content/question/RulesView").gameObject;
		m_RulesView.SetActive(false);
		m_closeButton = m_Transform.Find("Content/closeButton").GetComponent<FUIButton>();
		m_questionButton = m_Transform.Find("Content/question/questionButton").GetComponent<FUIButton>();
		m_chooseLevelRoot = m_Transform.Find("Content/root/MazeChooseLevelWidget");
		m_MazeMonsterFightInfoRoot = m_Transform.Find("Content/root/MazeMonsterFightInfoWidget").gameObject;
		m_MazeBoxEventWidget = m_Transform.Find("Content/root/MazeBoxEventWidget").gameObject;
		m_Tittle = m_Transform.Find("Content/Tittle").gameObject;
		m_sceneRoot = m_Transform.Find("Content/root/Scene").gameObject;
		m_sceneRoot.SetActive(true);
		m_EventIconRoot = m_Transform.Find("Content/root/EventIconRoot").gameObject;
		m_MonsterInfoRoot = m_Transform.Find("Content/root/MonsterInfoRoot").gameObject;
		m_rolesTexture = m_Transform.Find("Content/rolesTexture").GetComponent<FUITexture>();


		m_mazeName = m_Tittle.transform.Find("name").GetComponent<FUILabel>();
		m_mazeDifficulty = m_Tittle.transform.Find("name/difficulty").GetComponent<FUILabel>();
		m_mazeLayer = m_Tittle.transform.Find("layer").GetComponent<FUILabel>();
		m_boxCount = m_Tittle.transform.Find("BoxCount/Label").GetComponent<FUILabel>();
		m_monsterCount = m_Tittle.transform.Find("MonsterCount/Label").GetComponent<FUILabel>();
		m_moveCount = m_Tittle.transform.Find("MoveCount/Label").GetComponent<FUILabel>();
		m_resetCountButton = m_Tittle.transform.Find("RemainResetCount/resetBtn").GetComponent<FUIButton>();
        m_resetCountButton.gameObject.SetActive(true);

		// The block, role, monster and event containers all sit under the same scene node, so they
		// share one local space; block local positions are compared with role and monster
		// positions throughout.
		m_blockRoot = m_Transform.Find("Content/root/Scene/1001/Root/blockRoot").gameObject;
		m_roleRoot = m_Transform.Find("Content/root/Scene/1001/Root/roleRoot").gameObject;
		m_monsterRoot = m_Transform.Find("Content/root/Scene/1001/Root/monsterRoot").gameObject;
		m_eventRoot = m_Transform.Find("Content/root/Scene/1001/Root/eventRoot").gameObject;
		m_renderCamera = m_Transform.Find("Content/root/Scene/1001/Camera").GetComponent<Camera>();

		m_blockPrefab = m_Transform.Find("Content/root/Scene/1001/Root/blockPrefab").gameObject;
		// The block template stays inactive; InitMap clones it and activates each clone.
		m_blockPrefab.SetActive(false);
        m_MazeChooseLevelWidget = ViewInfo.TransfDic["MazeChooseLevelWidget"];
        m_MazeMonsterFightInfoWidget = ViewInfo.TransfDic["MazeMonsterFightInfoWidget"].gameObject;
        m_CommonGetAwardView = ViewInfo.TransfDic["CommonGetAwardView"].gameObject;
		// The scene manager gets this view so it can keep the walked-path data of the maze.
		m_MazeSceneManager = new MazeSceneManager(this);

		// On the first open of a new day the after-fight flag is dropped, so Start shows level
		// choice rather than re-entering a maze, and the model's daily reset runs.
		if(MazeModel.s_instance.OnIsAnotherDay())
		{
			s_AfterFighting = false;
			MazeModel.s_instance.OnDoAnotherDayNow();
		}
		MazeModel.s_instance.OnSetLoginDayOfWeek();

        uiCamera = UICamera.mainCamera.GetComponent<UICamera>();

		SetManuallyFinish();

		// 打通流程使用
		UIPanel uip = gameObject.GetComponent<UIPanel>();
		// The panel stays invisible until Start finds loading complete, which hides the half-built
		// view.
		uip.AlphaVisible = false;
		CloseCallBack = (go) =>
		{
			// The back-key or close callback only leaves the maze when the close button is
			// visible, that is, while inside a maze rather than on level choice.
			if (m_closeButton.gameObject.activeInHierarchy)
				OnCloseClick(m_closeButton.gameObject); //  退出迷宫
		};

	}

	public void OnSetBack(bool _flag)
	{
		// Toggles the in-maze chrome as a group: true inside a maze, false on the level-choice
		// screen.
		m_closeButton.gameObject.SetActive(_flag);
		m_questionButton.gameObject.SetActive(_flag);
		m_Transform.Find("Content/backGround").gameObject.SetActive(_flag);
		m_Tittle.SetActive(_flag);
		m_rolesTexture.gameObject.SetActive(_flag);
	}

	/// <summary>
	/// Leaves the maze without reporting the move, unlike OnCloseClick: it shows level choice,
	/// exits the scene manager and tears down the scene.
	/// </summary>
	private void CloseBtn(GameObject _go)
	{
		AddWidget();
		MazeSceneManager.s_instance.OnExitScene();
		ClearMazeScene();
	}

	/// <summary>
	///  迷宫完成
	/// </summary>
	public void OnMazeComplete()
	{
		// Tells the server the maze type is finished, then hides the tip arrow and the reset
		// button so no more input reaches the finished maze.
		GameNetBase.getNet<MazeNet>().FinishMazeType(Utils.StrToInt( MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.SID));
		ShowClickTip(Vector3.zero,false);
		m_resetCountButton.gameObject.SetActive(false);
		m_CompletePanel.SetActive(true);
		GameObject m_Mask = m_CompletePanel.transform.Find("Mask").gameObject;
		m_Mask.SetActive(true);
		FUIButton button0 = m_CompletePanel.transform.Find("Content/Button0").GetComponent<FUIButton>();
		FUIButton button1 = m_CompletePanel.transform.Find("Content/Button1").GetComponent<FUIButton>();
		// Button0 resets the same maze type through the normal reset-count and purchase flow in
		// OnResetBtn.
		button0.OnClickCallback = (_go) =>
		{
			OnResetBtn(_go, MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.SID);
		};
		// Button1 leaves to level choice and hides the panel.
		button1.OnClickCallback = (_go) =>
		{
			CloseBtn(null);
			m_CompletePanel.SetActive(false);
		};
	}

	/// <summary>
	///  添加选关界面
	/// </summary>
	private void AddWidget()
	{
		// The chrome is hidden first, and the old widget children are cleared so repeated calls do
		// not stack widgets.
		OnSetBack(false);
		Utils.clearChild(m_chooseLevelRoot.transform);
		m_MazeChooseLevelWidget.gameObject.SetActive(true);
		MazeChooseLevelWidget widget = GetWidgets<MazeChooseLevelWidget>(m_MazeChooseLevelWidget, m_chooseLevelRoot.transform, null);
		// The widget gets this view so it can later start a maze through OnInitMaze.
		widget.OnRefresh(this);
	}

	protected override void Start()
	{
		base.Start();
		// When an async combiner exists, the panel becomes visible only once all of its loads
		// complete; otherwise it is shown at once.
		if (AsyncCombiner != null) {
			AsyncCombiner.AddCompletionCall (() => {
                UIPanel uip = gameObject.GetComponent<UIPanel>();
                uip.AlphaVisible = true;	
			});
		} else {
            UIPanel uip = gameObject.GetComponent<UIPanel>();
            uip.AlphaVisible = true;
		}
		DelayRun (() => { 
			Finish ();
		});

		m_questionButton.OnClickCallback = (go) =>
		{
            CommonRuleWidget ruleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mContent, null);
            ruleWidget.SetData("",GameConfig.getConfig<MazeRulesConfig>());
        };
		m_closeButton.OnClickCallback = OnCloseClick;
		// Reset uses the current maze type config SID, the same one OnMazeComplete passes.
		m_resetCountButton.OnClickCallback = (_go) =>
		{
			OnResetBtn(_go, MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.SID);
		};
		// Returning from a fight rebuilds the maze and re-enters it; any other open goes to level
		// choice.
		if (s_AfterFighting)
		{
			OnSetBack(true);
			Enter();
		}
		else
		{
			AddWidget();
		}
		mOffsetX = 1f;
		// A screen-sized temporary render texture receives the maze camera output and is shown
		// through m_rolesTexture; OnDestroy releases it.
		RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
		renderTexture.filterMode = FilterMode.Point;
		m_renderCamera.enabled = true;
		m_renderCamera.targetTexture = renderTexture;
		m_rolesTexture.mainTexture = renderTexture;
	}

	protected override void OnShow()
	{
		base.OnShow();
		// At the daily reset hour the model runs its new-day logic while the view is open.
		AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, onTimeToFiveClock);
	}

	private void onTimeToFiveClock(params object[] args)
	{
		MazeModel.s_instance.OnDoAnotherDayNow();
	}

	protected override void Update()
	{
		// base.Update is skipped as well while no maze is built.
		if(!m_isSearching) return ;
		base.Update();

		// NGUI坐标转换
		for (int i = 0; i < m_IconInfoList.Count; i++)
		{
			if (null == m_IconInfoList[i].m_go) continue;
			Vector3 pos = GameUtils.toUICameraPosView(m_renderCamera, m_IconInfoList[i].m_position, mOffsetX);
			m_IconInfoList[i].m_go.transform.position = pos;
		}
		Vector3 des = GameUtils.toUICameraPosView(m_renderCamera, m_tipArrowTargetPosition,mOffsetX);
		m_tipArrow.transform.position = des;

		// Map taps are ignored while the fight-info view is up or the pointer is over an NGUI
		// control, which stops one tap acting on both UI and map.
		if (MazeModel.s_instance.MazeMonsterFightViewShow||IsNGUIObject()) return;
        // A tap is ignored while the role walks or loads. In guide mode the tap must also pass the
        // press-and-release check in CheckClickMove.
        if (!m_isRoleRunning)
        {
			if (GuideModel.inst.MazeUseGuideClick ())
			{
				CheckClickMove (ClickMap);
			}
			else
			{
				if (Input.GetMouseButtonUp (0))
				{
					ClickMap ();
				}
			}
        }

	}

	private void OnCloseClick(GameObject go)
	{
		// The current cell index and the moves spent are sent first; the scene is torn down and
		// level choice shown only in the server callback.
		if(m_isRoleRunning) return ;     // 移动中不能点击取消
		string currentPosition = Utils.Vector2ToStr(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		GameNetBase.getNet<MazeNet>().OnAfterMove(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid), currentPosition, MazeModel.s_instance.m_CurrentMazeBaseInfo.m_costMoveCount, () =>
		{
			// TrialModel.s_instance.mCurrentNum is set to 4 in this callback before level choice
			// is shown.
			TrialModel.s_instance.mCurrentNum = 4;

			AddWidget();
			ClearMazeScene();
		});
	}

	/// <summary>
	/// ngui碰撞
	/// </summary>
	/// <param name="call"></param>
	private void CheckClickMove(CallBack call)
	{
		// The ray comes from the NGUI camera, so only colliders on the NGUI layer count.
		Ray ray = UICamera.currentCamera.ScreenPointToRay (Input.mousePosition);
		LayerMask nguiLayer = (LayerMask)Def.LAYER.NGUI.GetHashCode ();
		RaycastHit hit;
		// A press is recorded only if none is pending and it lands on an NGUI collider.
		if (Input.GetMouseButtonDown (0) && hitPoint == Vector3.zero) {
			if (Physics.Raycast (ray, out hit,long.MaxValue,1<<nguiLayer.value)) {
				hitPoint = Input.mousePosition;
				Log.l ("Raycast", hitPoint);
			}
		}
		// A release runs the callback only when it also lands on an NGUI collider, NGUI reports a
		// click on the same object it was pressed on, and the pointer moved at most 40 on each
		// screen axis. For example a press at (100,200) and a release at (130,250) fails because y
		// moved 50.
		if (Input.GetMouseButtonUp (0) && Vector3.zero != hitPoint ) {
			Log.warning ("点击手指弹起进入");
			if (Physics.Raycast (ray, out hit,long.MaxValue,1<<nguiLayer.value)) {
				// The press start is kept here for the distance check below; hitPoint is reset to
				// zero once the press ends.
				Vector3 startPoint = hitPoint;

				//点击无效滑动的位置不给出提示
				if (null != uiCamera && 
					uiCamera.MCurrentTouch != null && uiCamera.MCurrentTouch.clickNotification != UICamera.ClickNotification.None 
					&& uiCamera.MCurrentTouch.pressed == uiCamera.MCurrentTouch.current)
				{
					var x = Mathf.Abs ((startPoint - Input.mousePosition).x);
					var y = Mathf.Abs ((startPoint - Input.mousePosition).y);
					Log.l ("MazeView ", x, y);
					if (x <= 40 && y <= 40) {
						Log.error ("响应了");
						call.Invoke();
					}
				}
				Log.l ("Raycast", hitPoint);
			}
			// The pending press is cleared on every release, whether or not it counted.
			hitPoint = Vector3.zero;
		}
	}

	private void FixedUpdate()
	{
		// Camera follow runs only while a maze layer and a role controller both exist.
		if (null == m_Matrix || null == m_RoleMotion)
			return;

		float backGroundMaxX = 0.0f;
		// Right edge of the map in scene units: columns spaced 1.5 × m_R apart. With 10 columns
		// and m_R = 1 this is 15.
		float cameraMaxX = m_Matrix[0].Length * 1.5f * m_R;
		Vector3 roleWorldPos = m_RoleMotion.transform.localPosition;


		// Past either edge the camera and background are left alone, so the view stops scrolling
		// at the map bounds.
		if (roleWorldPos.x < backGroundMaxX || roleWorldPos.x > cameraMaxX)
		{
			return;
		}

		float trueSpeed = 10.0f;



		Vector3 backGroundWorldPos = m_renderCamera.transform.position;

		float lerpX = backGroundWorldPos.x;

		float roleWorldPosX = m_RoleMotion.transform.position.x;

		// The camera x eases toward the role x. With camera at 0, role at 3 and deltaTime 0.02, t
		// = 0.2 and the camera moves to 0.6.
		lerpX = Mathf.Lerp(lerpX, roleWorldPosX, trueSpeed * Time.deltaTime);

		backGroundWorldPos.x = lerpX;

		m_renderCamera.transform.position = backGroundWorldPos;

		backGroundWorldPos = m_backGround.position;

		// The background shifts against the remaining gap divided by m_backSpeed for a parallax
		// effect; in the example it moves by -(3 - 0.6) / 15 = -0.16.
		backGroundWorldPos.x -= (roleWorldPosX - lerpX) / m_backSpeed;

		m_backGround.position = backGroundWorldPos;

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Releases the render texture created in Start and exits the scene manager.
		RenderTexture.ReleaseTemporary(m_renderCamera.targetTexture);
		m_MazeSceneManager.OnExitScene();
	}

	/// <summary>
	///  点击地图
	/// </summary>
	private void ClickMap()
	{
		// With no moves left, a tip is shown and the tap does nothing. Only exactly 0 blocks here,
		// so a count of -1 does not.
		if (0 == MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount)
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_390"),Vector3.zero);
			return;
		}

		GameObject hitGo = null;
		Vector3 worldPos = Vector3.zero;
		MazeEventInfo info = null;

		// Monsters are tried first on the role layer, so a monster standing on a cell wins over
		// the cell below it.
		LayerMask maskDef = (LayerMask)Def.LAYER.Default.GetHashCode();
		maskDef = (LayerMask)Def.LAYER.role.GetHashCode();//排除穿透角色
		hitGo = GameUtils.OnClickedSomething(m_renderCamera, maskDef);
		if (null != hitGo)
		{
			// The hit collider sits two levels under the "Monster" node, whose parent is the "x+y"
			// mover built in OnInitMonster; that mover's local position is the monster's cell
			// position.
			GameObject monsterGo = hitGo.transform.parent.parent.gameObject;
			worldPos = monsterGo.transform.parent.localPosition;
			if (monsterGo.name.Equals("Monster"))
			{
				// An adjacent monster fights at once, looked up through the mover's "x+y" name. A
				// far one is walked toward: the walk stops before its cell and the fight is queued
				// for arrival.
				bool isNeibourMon = IsNeibour(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition, worldPos);
				if (isNeibourMon)
				{
					info = HasEvent(monsterGo.transform.parent.name);
					if (null != info)
					{
						TriggerMazeEvent(info);
					}
				}
				else
				{
					MoveRespond(worldPos);
					ShowClickTip(monsterGo.transform.parent.position,true);
				}
				return;
			}
		}

		// No monster was hit, so cells on the Default layer are tried next. Each block is named
		// "column+row", which HasEvent(string) parses.
		maskDef = (LayerMask)Def.LAYER.Default.GetHashCode();
		hitGo = GameUtils.OnClickedSomething(m_renderCamera, maskDef);
		if (null != hitGo)
		{
			worldPos = hitGo.transform.position;
			info = HasEvent(hitGo.transform.name);
			// Adjacency uses the block local position, which shares space with the player's
			// CurrentAtPosition.
			bool isNeibour = IsNeibour(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition, hitGo.transform.localPosition);
			if (null != info)
			{
				if (IsBlock(info))
				{
					Log.error("这个点是障碍物");
				}
				// An adjacent event cell fires at once; a far one is walked to through
				// MoveRespond, which halts before the first event cell on the route.
				if (isNeibour)
				{
					TriggerMazeEvent(info);
				}
				else
				{
					MoveRespond(hitGo.transform.localPosition);
				}
			}
			else
			{
				// An empty cell is walked to unless it is the cell the player already stands on.
				if (hitGo.name != (MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex.x + "+" + MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex.y))
					MoveRespond(hitGo.transform.localPosition);
			}
		}

		if (null != hitGo)
		{
			// Tip arrow at the hit block's world position for Default-layer hits.
			ShowClickTip(worldPos,true);
		}

	}

	/// <summary>
	///  点击后检测ngui按钮，使3d不响应
	/// </summary>
	/// <returns><c>true</c> if an NGUI object was hit; otherwise, <c>false</c>.</returns>
	private bool IsNGUIObject()
	{
		bool result = false;
		// In guide mode the render-texture quad gets a collider so a hit on it can be told apart
		// from hits on other NGUI controls.
		BoxCollider box = m_rolesTexture.transform.GetComponent<BoxCollider>();
		RaycastHit hit;
		Ray ray = UICamera.currentCamera.ScreenPointToRay (Input.mousePosition);
		if (GuideModel.inst.CheckMazeRenderTexEnable())
		{
			if (null == box)
			{
				box = m_rolesTexture.gameObject.AddComponent<BoxCollider>();
				// A collider added here is given a fixed size of (1280, 720, 0).
				box.size = new Vector3(1280f,720f,0f);
			}
			else
			{
				box.enabled = true;
			}

			if (Physics.Raycast(ray, out hit, long.MaxValue))
			{
				// A hit on the object tagged "RenderTex" returns false, so a tap on the maze
				// picture still reaches the map.
				if (hit.collider.transform.tag.Equals("RenderTex"))
				{
					return result;
				}
			}
		}
		else
		{
			if (null != box)
			{
				// Outside guide mode the quad collider is switched off, so it never counts as an
				// NGUI hit.
				box.enabled = false;
			}
		}

		LayerMask nguiLayer = (LayerMask)Def.LAYER.NGUI.GetHashCode ();
		// Any other NGUI-layer hit counts as UI and blocks map input.
		if (Physics.Raycast(ray, out hit, long.MaxValue,1<<nguiLayer.value)) 
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// 点击提示标示
	/// </summary>
	/// <param name="_position"></param>
	/// <param name="_show"></param>
	private void ShowClickTip(Vector3 _position,bool _show)
	{

		if (_show)
		{
			// The target is stored only when shown, so hiding keeps the last point.
			m_tipArrowTargetPosition = _position;
		}
		m_tipArrow.SetActive(_show);
		if (!_show) return;
		Vector3 pos = GameUtils.toUICameraPosView(m_renderCamera, _position, mOffsetX);
        m_tipArrow.transform.position = pos;
		// Scale shrinks with depth: z is cut to an integer, then the scale is 1 - 0.1 z clamped to
		// [0.5, 1]. z = 3.7 gives 3 and scale 0.7; z = 7 gives 0.3, clamped to 0.5; negative z
		// gives 1.
		int z = (int)_position.z;
		float positionZ = 1.0f - z*0.1f;
		positionZ = Mathf.Clamp(positionZ,0.5f,1f);
		m_tipArrow.transform.localScale = Vector3.one * positionZ;
	}

	/// <summary>
	///  判断该位置对应的Index索引迷宫格是否有迷宫事件
	/// </summary>
	/// <param name="_position"></param>
	private MazeEventInfo HasEvent(Vector3 _position)
	{
		// Position lookup: finds the block at exactly this local position, then the remaining
		// event with that block's index. Returns null when no block matches or the event is
		// already gone.
		MazeBlockInfo info = m_currentBlockInfoList.Find((v) => v.m_position == _position);
		if (info != null)
		{
			Vector2 _index = info.Index;
			return MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList.Find((value) => value.m_Index == _index);
		}
		else
		{
			Log.warning("没有找到事件");
			return null;
		}
	}

	private MazeEventInfo HasEvent(string _name)
	{
		// Name lookup: a block or mover name "x+y" is parsed back to an index, so "3+5" gives
		// (3,5). The name must hold a '+' or split[1] does not exist.
		string[] split = _name.Split('+');
		Vector2 _position = new Vector2(Utils.StrToInt(split[0]), Utils.StrToInt(split[1]));
		return MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList.Find((value) => value.m_Index == _position);
	}

    /// <summary>
    ///  将索引转换为block的position
    /// </summary>
    /// <param name="_index"></param>
    private Vector3 GetPosition(Vector2 _index)
    {
        // The index must belong to a built block; there is no null check on the result.
        MazeBlockInfo info = m_currentBlockInfoList.Find((v) => v.Index == _index);
        return info.m_position;
	}

	/// <summary>
	///  角色移动 引路
	/// </summary>
	/// <param name="_targetPosition"></param>
	private void MoveRespond(Vector3 _targetPosition)
	{
		// Ignored until the role model has loaded.
		if (null == m_RoleMotion) return;

		// Tapping the player's own cell only hides the tip.
		if (_targetPosition == MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition)
		{
			ShowClickTip(Vector3.zero,false);
		}
		else
		{
			// The shared obstacle list is copied so the target can be removed from the copy; this
			// lets a path be found to an obstacle-coloured target without changing the map data.
			List<Vector2> mBlocks = new List<Vector2>();
			for (int i = 0; i < m_mapBlockPositionList.Count; i++)
			{
				mBlocks.Add(m_mapBlockPositionList[i]);
			}
			Vector2 pos = new Vector2(_targetPosition.x, _targetPosition.z);
			if (mBlocks.Contains(pos))
			{
				mBlocks.Remove(pos);
			}

			AStarPoly6 aStar = new AStarPoly6(m_Matrix, mBlocks, m_R, true);

			// Pathing runs on flat x/z coordinates from the player's cell to the target.
			List<Vector2> way = aStar.OnFindPath(new Vector2(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition.x, MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition.z),
				new Vector2(_targetPosition.x, _targetPosition.z), false);

			// Any queued event from an earlier walk is dropped before the new one is chosen.
			m_PreMazeEventInfo = null;

			if (way.Count == 0) return;
			List<Vector3> mPath = new List<Vector3>();

			// The route is cut at the remaining move count when moves are limited; with 3 moves
			// left only way[0] to way[2] are kept. It also stops before the first cell holding a
			// remaining event, and that event, unless type 9, is queued for afterMove.
			for (int i = 0; i < way.Count; i++)
			{
				// 达到最大步数
				if (MazeModel.s_instance.m_CurrentMazeBaseInfo.LimitMoveCount && !(i < MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount))
				{
					break;
				}

				MazeEventInfo info = HasEvent(new Vector3(way[i].x, 0f, way[i].y));
				if (null != info)
				{
					if (!IsBlock(info))
					{
						m_PreMazeEventInfo = info;
					}
					break;
				}
				mPath.Add(new Vector3(way[i].x, 0f, way[i].y));
			}

			// The move cost is zeroed before walking; after the walk, whatever m_costMoveCount
			// holds is sent to the server.
			MazeModel.s_instance.m_CurrentMazeBaseInfo.m_costMoveCount = 0;

			// Map input stays locked until the walk callback clears this flag.
			m_isRoleRunning = true;
			m_RoleMotion.OnMoveWithPath(m_roleTransform, mPath, this, () =>
				{
					m_isRoleRunning = false;
					ShowClickTip(Vector3.zero,false);
					string currentPosition = Utils.Vector2ToStr(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
					// Only after the server confirms the move does afterMove fire the queued
					// event, so the event runs against the updated position.
					GameNetBase.getNet<MazeNet>().OnAfterMove(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid), currentPosition, MazeModel.s_instance.m_CurrentMazeBaseInfo.m_costMoveCount, () =>
						{
							// 触发引路那个格子
							afterMove();
						});
				});
		}
	}

    /// <summary>
    /// 到达触发事件
    /// </summary>
    private void afterMove()
    {
        // A null current block, left by InitMap or ClearMazeScene, skips the arrival logic.
        if (null == m_currentMazeBlockInfo)
		{
 			// 重置的时候 角色返回起点
		}else
		{
			if (null != m_PreMazeEventInfo)
			{
				// The event queued by MoveRespond fires now that the player stands next to it.
				TriggerMazeEvent(m_PreMazeEventInfo);
			}
			OnUIRefresh();

			// Guide hints: the first neighbour whose event still remains decides the hint; types 4
			// and 8 send the box hint, types 1, 7 and 2 send the enemy hint, and the method
			// returns after the first one sent.
			List<MazeBlockInfo> info = GetNeibourBlock(m_currentMazeBlockInfo.Index);
			for (int i = 0; i < info.Count; i++)
			{
				if (null != info[i].m_MazeEventInfo && MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList.Contains(info[i].m_MazeEventInfo))
				{
					if (4 == info[i].m_MazeEventInfo.m_MazeEventConfig.Type||8 == info[i].m_MazeEventInfo.m_MazeEventConfig.Type)
					{
						// 宝箱
						GlobalEvent.dispatch(eEventName.GuideForMazeBox);
						return;
					}
					if (1 == info[i].m_MazeEventInfo.m_MazeEventConfig.Type ||7 == info[i].m_MazeEventInfo.m_MazeEventConfig.Type||2 == info[i].m_MazeEventInfo.m_MazeEventConfig.Type)
					{
						// 怪
						GlobalEvent.dispatch(eEventName.GuideForMazeEnemy);
						return;
					}
				}

			}
		}
    }

	/// <summary>
	///  初始化迷宫
	/// </summary>
	public void OnInitMaze()
	{
		// Input is enabled first, then the map is built before the role, because the role-load
		// callback reads the block list.
		m_isSearching = true;
		InitMap();
		InitRole();
		InitEvent();
	}

	/// <summary>
	///  初始化角色
	/// </summary>
	private void InitRole()
	{

		// Any old player model is removed before a new one is loaded.
		Transform _role = m_roleRoot.transform.Find("move/Role");
		Utils.clearChild(_role);

		string str = GameUtils.GetUserIconId(UserInfoModel.inst.Style); 
		RoleConfig config = GameConfig.get<RoleConfig>(str);

		Transform _move = m_roleRoot.transform.Find("move");
		// Loading is async; position, animator, block states, UI and the completion check all run
		// only in this callback.
		ShowRoleEx.Create(config, _role, (showRole) =>
		{
			Transform _ro = showRole.LoadedAssets.transform.parent;
			_ro.localPosition = Vector3.zero;
			_ro.localRotation = Quaternion.Euler(Vector3.zero);
			_ro.localScale = Vector3.one;

			Collider comp = _ro.GetComponentInChildren<BoxCollider>();
			// The model's own box collider is turned off so it does not interfere with map taps
			// and hit lists.
			comp.enabled = false;//伤害计算时候，添加的自己的盒子碰撞体，地图的碰撞盒会影响被攻击队伍列表的显示，故假如为false
			showRole.LoadedAssets.transform.localScale = Vector3.one;
			showRole.LoadedAssets.transform.localRotation = Quaternion.Euler(Vector3.zero);
			showRole.LoadedAssets.transform.localPosition = new Vector3(0f, 0.1f, 0f);

			m_roleTransform = showRole.LoadedAssets.transform;
			// The model is moved to the role layer, which ClickMap raycasts separately from cells.
			Utils.setLayer(showRole.LoadedAssets.transform.gameObject,Def.LAYER.role.GetHashCode());
			Transform root = m_roleTransform.Find("root");

			Animator animator = root.GetComponent<Animator>();
			// RoleMotion is reused if the mover already has one, else added.
			m_RoleMotion = _move.GetComponent<RoleMotion>();
			if (null == m_RoleMotion)
			{
				m_RoleMotion = _move.gameObject.AddComponent<RoleMotion>();

			}
			m_RoleMotion.OnInitPosition(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition);
			m_RoleMotion.OnSetAnimator(animator);
			OnRefreshAllBlock();
			OnUIRefresh();

			// A maze that is already complete on load shows the complete panel at once.
			if (MazeModel.s_instance.OnIsMazeComplete(MazeModel.s_instance.m_CurrentMazeBaseInfo))
			{
				OnMazeComplete();
			}
			// Input unlocks only here, ending the lock InitMap set.
			m_isRoleRunning = false;
		});

	}
	private void InitMap()
	{
		// Locks map input until InitRole's callback clears it.
		m_isRoleRunning = true;
		m_currentBlockInfoList.Clear();
		m_currentMazeBlockInfo = null;
		m_PreMazeEventInfo = null;

		// The map config comes from the maze config MapSid list at the current layer index.
		string _SID = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeConfig.MapSid[MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeLayer];
		MazeMapConfig config = Config.getConfig("MazeMapConfig")[_SID] as MazeMapConfig;
		Utils.clearChild(m_blockRoot.transform);
		// 挑选Matrix数据层
		m_Matrix = config.Matrix;

		int length = config.Matrix.Length;
		int width = config.Matrix[0].Length;
		Vector2 baseVector2 = Vector2.zero;   // 基础xy坐标



		// Hex layout with m_R = 1: columns 1.5 apart, rows 2 × 0.866 = 1.732 apart, odd columns
		// raised by 0.866. Cell (1,0) sits at (1.5, 0.866); cell (2,1) at (3.0, 1.732).
		float radioY = Mathf.Sqrt(3f) * 0.5f * m_R;  //  蜂窝排列 y轴偏移值
		Vector2 offsetV = new Vector2(m_R / 2f * 3f, radioY * 2f);  //  偏移

		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < width; j++)
			{
				Vector2 _position = Vector2.zero;
				_position.x = baseVector2.x + offsetV.x * j;
				_position.y = baseVector2.y + offsetV.y * i;
				if (j % 2 == 1)
				{
					_position.y += radioY;
				}
				// Only non-zero cells get a block; zero cells become obstacle positions further
				// down.
				if (config.Matrix[i][j] != 0)
				{
					// Index convention is (column, row) = (j, i), matching the "j+i" object name.
					MazeEventInfo info = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList.Find((v) => v.m_Index == new Vector2(j, i));
					GameObject go = Instantiate(m_blockPrefab);  //  生产格子

					go.SetActive(true);
					go.name = j.ToString() + "+" + i.ToString();
					Utils.setLayer(go, Def.LAYER.Default.GetHashCode());
					go.transform.parent = m_blockRoot.transform;
					go.transform.localPosition = new Vector3(_position.x, 0f, _position.y);
					go.transform.localScale = Vector3.one;

					MazeBlockView view = go.AddComponent<MazeBlockView>();   //  对应GoTools内的prefab节点View
					MazeBlockInfo block = new MazeBlockInfo(info, view); //  Data
					block.Index = new Vector2(j, i);
					block.m_position = go.transform.localPosition;

					// 记录路上障碍点
					if (info!=null)
					{
						// The event stores its cell position for later lookups such as
						// afterBoxEvent.
						info.m_position = new Vector3(_position.x, 0f, _position.y);
						if (IsBlock(info))
						{
							m_mapBlockPositionList.Add(_position);
						}
					}
					m_currentBlockInfoList.Add(block);
				}
				else
				{
					// 记录路上障碍点
					m_mapBlockPositionList.Add(_position);
				}

			}
		}

		// The scene manager gets the fresh block list for its walked-path tracking.
		m_MazeSceneManager.OnInitPassPath(m_currentBlockInfoList);
	}

	/// <summary>
	/// 清除 迷宫操作
	/// </summary>
	private void ClearMazeScene()
	{
		// Stops Update input first, then clears every per-layer list and the spawned objects so
		// the next build starts empty.
		m_isSearching = false;
		m_currentBlockInfoList.Clear();
		m_currentMazeBlockInfo = null;
		m_PreMazeEventInfo = null;
		m_RoleMotion = null;
		Utils.clearChild(m_blockRoot.transform);
		Utils.clearChild(m_eventRoot.transform);
		Utils.clearChild(m_monsterRoot.transform);

		Transform _role = m_roleRoot.transform.Find("move/Role");
		Utils.clearChild(_role);

		Utils.clearChild(m_EventIconRoot.transform);
		Transform _monsterInfoRoot = m_MonsterInfoRoot.transform.Find("infoRoot");
		Utils.clearChild(_monsterInfoRoot);
		m_isRoleRunning = false;
		m_tipArrow.SetActive(false);
		m_MazeSceneManager.OnExitScene();
		// Clears the after-fight flag, so a later view open does not skip level choice.
		s_AfterFighting = false;
		m_IconInfoList.Clear();
		m_mapBlockPositionList.Clear();
	}

	/// <summary>
	///  初始化迷宫事件
	/// </summary>
	private void InitEvent()
	{
	}

    /// <summary>
    ///  初始化怪物
    /// </summary>
    /// <param name="_info"></param>
    /// <param name="_flag"></param>
    public void OnInitMonster(MazeEventInfo _info, bool _flag)
    {
        // The mover is named "x+y" from the event index; ClickMap parses this name back.
        string goName = _info.m_Index.x + "+" + _info.m_Index.y;
        Transform _monster = m_monsterRoot.transform.Find(goName);

        if (_flag)
        {
            /// 若角色移动到达该格子怪物消失了
            if (null != _monster)
            {
                // A true flag only hides an existing monster; none is created.
                _monster.gameObject.SetActive(false);
            }
        }
        else
        {
            /// 再次进入怪物出现
            if (null == _monster)
            {
                // The hidden move template is cloned for each monster.
                GameObject _pre = m_monsterRoot.transform.parent.Find("movePrefab").gameObject;
                _pre.SetActive(false);
                GameObject _move = Instantiate(_pre);
                _move.gameObject.SetActive(true);
                _move.transform.parent = m_monsterRoot.transform;
                _move.name = goName;
                
                Transform _monsterInner = _move.transform.Find("Monster");
                // The model is the first entry of the event's Enemy list.
                RoleConfig roleCfg = Config.getConfig("RoleConfig")[_info.m_MazeEventConfig.Enemy[0]] as RoleConfig;
                ShowRoleEx showRole = ShowRoleEx.Create(roleCfg, _monsterInner, (showRoleEx) =>
                {
                    Transform _ro = showRoleEx.LoadedAssets.transform.parent;
                    _ro.localPosition = Vector3.zero;
                    _ro.localRotation = Quaternion.Euler(Vector3.zero);
                    _ro.localScale = Vector3.one;

                    showRoleEx.LoadedAssets.transform.localScale = Vector3.one;
                    showRoleEx.LoadedAssets.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    showRoleEx.LoadedAssets.transform.localPosition = new Vector3(0f, 0.1f,0f);

                    Transform model = (showRoleEx).LoadedAssets.transform;
                    Utils.setLayer(showRoleEx.LoadedAssets.transform.gameObject, Def.LAYER.role.GetHashCode());
                    Transform root = model.Find("root");

                    Animator animator = root.GetComponent<Animator>();
                    // The mover is placed at the event's cell position only once the model has
                    // loaded.
                    _move.transform.localPosition = _info.m_position;
                    
                    animator.Play("idle");
                });
            }
            else
            {
                _monster.gameObject.SetActive(true);
            }
        }
    }

	/// <summary>
	///  初始化怪物血条
	/// </summary>
	/// <param name="_info"></param>
	public void OnInitMonsterInfo(MazeEventInfo _info, Vector3 _position, bool _flag = false)
	{
		// Bars are keyed by event SID rather than by cell index.
		Transform _curRoot = m_MonsterInfoRoot.transform.Find("infoRoot");
		string goName = _info.m_eventSid;
		if (_flag)
		{
			/// 若角色移动到达该格子怪物血条消失了
			Transform returnGo = _curRoot.Find(goName);
			if (null != returnGo)
			{
				returnGo.gameObject.SetActive(false);
			}
		}
		else
		{
			GameObject _pre = null;
			GameObject returGo = null;
			// Type 1 gets the boss bar and type 7 the big-monster bar; any other type leaves no
			// template, and the method returns.
			if (_info.m_MazeEventConfig.Type == 1)
			{
				_pre = m_MonsterInfoRoot.transform.Find("bossTypePrefab").gameObject;
			}
			else if (_info.m_MazeEventConfig.Type == 7)
			{
				_pre = m_MonsterInfoRoot.transform.Find("bigMonsterTypePrefab").gameObject;
			}
			else if(_info.m_MazeEventConfig.Type == 2) 
			{}

			if (null == _pre) return;
			Transform returnGo = _curRoot.Find(goName);
			if (null == returnGo)
			{
				returGo = NGUITools.AddChild(_curRoot.gameObject, _pre);
				returGo.name = goName;
			}
			else
			{
				returGo = returnGo.gameObject;
			}

			// The bar is lifted 2.1 above the cell so it sits over the model.
			_position.y += 2.1f;
			IconInfo info = new IconInfo() { m_go = returGo, m_position = _position };
			// IconInfo is a struct, so Contains compares field values: the same object at the same
			// point is not added twice.
			if (!m_IconInfoList.Contains(info))
			{
				m_IconInfoList.Add(info);
			}
			returGo.SetActive(true);
			Vector3 des = GameUtils.toUICameraPosView(m_renderCamera, _position, mOffsetX);
			returGo.transform.position = des;
		}
	}
    /// <summary>
    ///  初始化迷宫地图事件
    /// </summary>
    /// <param name="_info"></param>
    /// <param name="_flag"></param>
    public void OnInitEventIcon(MazeEventInfo _info, Vector3 _position,bool _flag = false)
    {
        // Icons use the "x+y" index name that afterBoxEvent later finds. An index of (3,5) gives
        // "3+5" here and with the int casts there.
        string goName = _info.m_Index.x + "+" + _info.m_Index.y;
        Transform _event = m_eventRoot.transform.Find(goName);

        if (_flag)
        {
            /// 若角色移动到达该格子事件消失了
            if (null != _event)
            {
                _event.gameObject.SetActive(false);
            }
        }
        else
        {
            /// 再次进入事件出现
            if (null == _event)
            {
                // The icon template is picked by the event config's Icon key.
                GameObject _pre = this.ViewInfo.TransfDic[_info.m_MazeEventConfig.Icon].gameObject;
                GameObject _eveIcon = NGUITools.AddChild(m_eventRoot, _pre);
                _eveIcon.SetActive(true);
                _eveIcon.name = goName;
                _eveIcon.transform.position = _position;
                Vector3  pos = _eveIcon.transform.localPosition;
                // A 0.1 nudge in local z after world placement.
                pos.z += 0.1f;
				_eveIcon.transform.localPosition = pos;
            }
            else
            {
                _event.gameObject.SetActive(true);
            }

        }
    }
	/// <summary>
	/// 迷宫事件触发
	/// </summary>
	/// <param name="_info"></param>
	private void TriggerMazeEvent(MazeEventInfo _info)
	{
		// The model's current event is set first; the box, fight and door flows read it from
		// there.
		MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo = _info;
		MazeEventConfig config = _info.m_MazeEventConfig;
		// Box, monster and door types open flows; Buff, BusinessMan and NPC do nothing here.
		switch ((MazeEventType)config.Type)
		{
			case MazeEventType.Box:
				ShowMazeBoxEventWidget();
				break;
			case MazeEventType.BigMonster:
				ShowMazeMonsterFightInfoWidget(_info);
				break;
			case MazeEventType.Boss:
				ShowMazeMonsterFightInfoWidget(_info);
				break;
			case MazeEventType.LittleMonster:
				ShowMazeMonsterFightInfoWidget(_info);
				break;

			case MazeEventType.Door:
				DoorEvent(_info);
				break;
			case MazeEventType.Buff:
				break;
			case MazeEventType.BusinessMan:
				break;
			case MazeEventType.NPC:
				break;
			
		}
	}

	/// <summary>
	///  一次进入
	/// </summary>
	private void Enter()
	{
        // Removes level choice, rebuilds the maze, and, unless s_win is set, runs the stored
        // current event again.
        Utils.clearChild(m_chooseLevelRoot.transform);
        OnInitMaze();
		if (!s_win)
		{
			TriggerMazeEvent(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo);
		}
	}

	public void OnUIRefresh()
	{
		m_mazeName.setText(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.Name);
		m_resetCountButton.gameObject.SetActive(true);
		m_mazeName.setText(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.Name);

		m_mazeDifficulty.setText("- " + MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentDifficulty);
		// The layer is stored 0-based: layer 0 of 3 shows "1/3".
		m_mazeLayer.setText(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeLayer + 1 + "/" + MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeConfig.AllLayer);
		// Remaining counts are totals minus progress, e.g. 5 boxes with 2 opened shows 3.
		m_boxCount.setText(Lang.get("ScriptLang_391") + (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_AllBoxProgress - MazeModel.s_instance.m_CurrentMazeBaseInfo.m_BoxProgress).ToString());
		m_monsterCount.setText(Lang.get("ScriptLang_392") + (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_AllMonsterProgress - MazeModel.s_instance.m_CurrentMazeBaseInfo.m_MonsterProgress).ToString());
		m_moveCount.setText(Lang.get("ScriptLang_393") + MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount.ToString());
		// A move count of -1 hides the move counter.
		if (-1 == MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount)
		{
			m_moveCount.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_moveCount.transform.parent.gameObject.SetActive(true);
		}
	}

	private void ShowMazeMonsterFightInfoWidget(MazeEventInfo _info)
	{
		// Old fight-info children are cleared so only one widget exists.
		Utils.clearChild(m_MazeMonsterFightInfoRoot.transform);
		MazeMonsterFightInfoWidget widget = GetWidgets<MazeMonsterFightInfoWidget>(m_MazeMonsterFightInfoWidget.transform, m_MazeMonsterFightInfoRoot.transform, null);
		widget.OnRefresh(_info, this);
	}

	/// <summary>
	/// 显示宝箱事件
	/// </summary>
	private void ShowMazeBoxEventWidget()
	{
		CallBack<List<AwardData>> callback = (_list) =>
		{
			afterBoxEvent(_list);
		};
		// The box is opened on the server with the maze type and the current event SID; the result
		// arrives in afterBoxEvent.
		GameNetBase.getNet<MazeNet>().OnEventBox(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid), Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo.m_eventSid), callback);
	}

	private void afterBoxEvent(List<AwardData> _list)
	{
		/// 显示获得的道具
		MazeEventInfo curBox = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo;
		Utils.clearChild(m_MazeBoxEventWidget.transform);

		// Opening a box moves the player onto its cell and spends one move.
		SetPlayerPosition(curBox.m_position);
		MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount--;
		MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex = curBox.m_Index;
		// Marks the new cell and its neighbours and refreshes the neighbour views.
		OnRefreshNeibourBlock(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);
		OnUIRefresh();


		/// 宝箱消失
		Vector2 _index = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo.m_Index;
		// Int casts give the same "x+y" name used in OnInitEventIcon.
		string goName = (int)_index.x + "+" + (int)_index.y;
		Transform returnGo = m_eventRoot.transform.Find(goName);
		if (null != returnGo)
		{
			Destroy(returnGo.gameObject);
		}
		

		// Re-finds the current block by view position after the player moved.
		m_currentMazeBlockInfo = m_currentBlockInfoList.Find((v) => v.m_MazeBlockView.transform.localPosition == MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition);

		if (null != _list&&_list.Count>0)
		{
			GameObject _awards = NGUITools.AddChild(m_MazeBoxEventWidget, m_CommonGetAwardView);
			_awards.SetActive(true);
			// The reward view is added to the box container, which the start of this method
			// cleared.
			CommonGetAwardView comAwards = _awards.AddComponent<CommonGetAwardView>();
			// The event is removed from the model only after the reward animation ends; with no
			// rewards it is removed below at once.
			comAwards.ShowAwards(_list,()=>
				{
					//  飘完资源后发生
					MazeModel.s_instance.OnReMoveEventInfo(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo);
					OnUIRefresh();
				});
		}      
		else
		{
			MazeModel.s_instance.OnReMoveEventInfo(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo);
			OnUIRefresh();
		}
	}

	private void DoorEvent(MazeEventInfo _info)
	{
		// The door is reported to the server; on success the whole layer is torn down and rebuilt,
		// which picks up the next MapSid layer from the model.
		GameNetBase.getNet<MazeNet>().OnEventDoor(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid), Utils.StrToInt(_info.m_MazeEventConfig.SID), () =>
			{
				ClearMazeScene();
				OnInitMaze();
			});

	}

	/// <summary>
	///  重置角色位置
	/// </summary>
	/// <param name="_position"></param>
	private void SetPlayerPosition(Vector3 _position)
	{
		// Places the role directly at the position without walking.
		m_RoleMotion.OnInitPosition(_position);
	}

	public Vector2 OnGetIndex(Vector3 _position)
	{
		// The current block is overwritten even on failure. (0,0) is returned when no block
		// matches, which cannot be told from cell (0,0).
		m_currentMazeBlockInfo = m_currentBlockInfoList.Find((v) => v.m_MazeBlockView.transform.localPosition == _position);
		if (m_currentMazeBlockInfo != null)
		{
			return m_currentMazeBlockInfo.Index;
		}
		return Vector2.zero;
	}

	/// <summary>
	///  刷新周围block
	/// </summary>
	public void OnRefreshNeibourBlock(Vector2 _index)
	{
		// Current block and neighbour flags are set first; only neighbour views are refreshed, and
		// those explored feed the walked-path manager.
		m_currentMazeBlockInfo = m_currentBlockInfoList.Find((v) => v.Index == _index);
		if (m_currentMazeBlockInfo != null)
		{
			SetCurrentBlockState(_index);
			SetNeibourBlockState(_index);
			List<MazeBlockInfo> info = GetNeibourBlock(_index);
			for (int i = 0,len = info.Count; i < len; i++)
			{
				info[i].m_MazeBlockView.OnRefresh(info[i],this);
				if (info[i].m_past)
					m_MazeSceneManager.OnAddPassPathPoint(info[i].Index);
			}
		}
	}
	/// <summary>
	///  刷新所有安开启的block
	/// </summary>
	public void OnRefreshAllBlock()
	{
		// Old icon tracking is dropped; block views add entries again as they refresh.
		m_IconInfoList.Clear();
		m_currentMazeBlockInfo = m_currentBlockInfoList.Find((v) => v.m_MazeBlockView.transform.localPosition == MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtPosition);
		if (m_currentMazeBlockInfo != null)
		{
			// The current and neighbour flags must be set before the views refresh.
			SetCurrentBlockState(m_currentMazeBlockInfo.Index);
			SetNeibourBlockState(m_currentMazeBlockInfo.Index);
			RefreshAllBlock();
		}
	}

	private void RefreshAllBlock()
	{
		m_EventIconRoot.SetActive(true);
		m_MonsterInfoRoot.SetActive(true);
		List<MazeBlockInfo> list = m_currentBlockInfoList;
		for (int i = 0,len = list.Count; i < len; i++)
		{
			// Every view refreshes from its info, and explored cells are sent to the walked-path
			// manager.
			list[i].m_MazeBlockView.OnRefresh(list[i],this);
			if (list[i].m_past)
				m_MazeSceneManager.OnAddPassPathPoint(list[i].Index);
		}
	}

	/// <summary>
	///  防止重置状态
	/// </summary>
	/// <param name="_flag"></param>
	private void SetAllBlockCurrent(bool _flag)
	{
		// Clears the current and neighbour flags on every block whatever the argument; m_past is
		// left, so explored cells stay explored.
		List<MazeBlockInfo> list = m_currentBlockInfoList;
		for (int i = 0,len = list.Count; i < len; i++)
		{
			list[i].m_currentState = false;
			list[i].m_neibour = false;
		}
	}

	/// <summary>
	///  初始化周围可以探索灰色区域
	/// </summary>
	private void SetNeibourBlockState(Vector2 _index)
	{
		List<MazeBlockInfo> infoList = GetNeibourBlock(_index);
		for (int i = 0; i < infoList.Count; i++)
		{
			// Neighbours become explored and flagged as neighbours, which reveals the ring around
			// the player.
			infoList[i].m_currentState = false;
			infoList[i].m_past = true;
			infoList[i].m_neibour = true;
		}
	}

	/// <summary>
	///  设置角色当前所在block状态
	/// </summary>
	private void SetCurrentBlockState(Vector2 _index)
	{
		// Every block loses its current mark before the new one gets it, so one block is current.
		MazeBlockInfo info = m_currentBlockInfoList.Find((v) => v.Index == _index);
		if (info != null)
		{
			SetAllBlockCurrent(false);
			info.m_past = true;
			info.m_currentState = true;
			info.m_neibour = false;
		}
	}

	private bool IsBlock(MazeEventInfo _info)
	{
		// Type 9 events are the ones InitMap adds to the obstacle list and MoveRespond never
		// queues.
		return _info.m_MazeEventConfig.Type ==  9;
	}

    /// <summary>
    ///  是否是相邻
    /// </summary>
    /// <param name="_myPosition">自己的角色位置</param>
    /// <param name="_objectPosition">将要判断的位置</param>
    private bool IsNeibour(Vector3 _myPosition, Vector3 _objectPosition)
    {
        // Adjacency by position: the six hex offsets from the player. From cell (1,0) at (1.5,
        // 0.866), up is (1.5, 2.598), left is (0, 1.732) and left2 is (0, 0).
        bool _neibour = false;

        float radioY = Mathf.Sqrt(3f) * 0.5f * m_R;  //  蜂窝排列 y轴偏移值


        Vector2 _position = new Vector2(_myPosition.x, _myPosition.z);

        Vector2 _up = new Vector2(_position.x, _position.y + 2 * radioY);
        Vector2 _down = new Vector2(_position.x, _position.y - 2 * radioY);
        Vector2 _left = new Vector2(_position.x - 1.5f * m_R, _position.y + radioY);
        Vector2 _left2 = new Vector2(_position.x - 1.5f * m_R, _position.y - radioY);
        Vector2 _right = new Vector2(_position.x + 1.5f * m_R, _position.y + radioY);
        Vector2 _right2 = new Vector2(_position.x + 1.5f * m_R, _position.y - radioY);

        Vector2 _target = new Vector2(_objectPosition.x, _objectPosition.z);

        // Unity's Vector2 == allows a small tolerance, so float error in the offsets still matches
        // block positions.
        if (_target == _up || _target == _down || _target == _left || _target == _left2 || _target == _right || _target == _right2)
        {
            _neibour = true;
        }

        return _neibour;
    }

    /// <summary>
    /// 获取周围六边形格子信息
    /// </summary>
    /// <param name="_index"></param>
    private List<MazeBlockInfo> GetNeibourBlock(Vector2 _index)
    {
        List<MazeBlockInfo> list = new List<MazeBlockInfo>();
        Vector2 _up = Vector2.zero, _down = Vector2.zero, _left = Vector2.zero, _left2 = Vector2.zero, _right = Vector2.zero, _right2 = Vector2.zero;

        // Index neighbours: both row branches give the same offsets, so the column parity alone
        // decides. For even column (2,3) they are (2,4), (2,2), (1,3), (1,2), (3,3), (3,2).
        if (_index.y % 2 == 0)
        {
            if (_index.x % 2 == 0)
            {
                _up = new Vector2(_index.x, _index.y + 1);
                _down = new Vector2(_index.x , _index.y - 1);
                _left = new Vector2(_index.x - 1 , _index.y);
                _left2 = new Vector2(_index.x - 1 , _index.y - 1);
                _right = new Vector2(_index.x + 1 , _index.y );
                _right2 = new Vector2(_index.x + 1 , _index.y - 1);
            }
            else
            {
                _up = new Vector2(_index.x , _index.y + 1);
                _down = new Vector2(_index.x , _index.y - 1 );
                _left = new Vector2(_index.x - 1 , _index.y + 1);
                _left2 = new Vector2(_index.x - 1 , _index.y);
                _right = new Vector2(_index.x + 1 , _index.y + 1);
                _right2 = new Vector2(_index.x + 1, _index.y );
            }

        }
        else
        {
            if (_index.x % 2 == 0)
            {
                _up = new Vector2(_index.x, _index.y + 1);
                _down = new Vector2(_index.x , _index.y - 1);
                _left = new Vector2(_index.x - 1, _index.y);
                _left2 = new Vector2(_index.x - 1 , _index.y - 1 );
                _right = new Vector2(_index.x + 1 , _index.y );
                _right2 = new Vector2(_index.x + 1, _index.y - 1);
            }
            else
            {
                _up = new Vector2(_index.x, _index.y + 1 );
                _down = new Vector2(_index.x , _index.y - 1 );
                _left = new Vector2(_index.x - 1 , _index.y + 1);
                _left2 = new Vector2(_index.x - 1 , _index.y );
                _right = new Vector2(_index.x + 1 , _index.y + 1);
                _right2 = new Vector2(_index.x + 1 , _index.y );
            }
        }
        // Each candidate index is kept only if a block exists there, so edges and empty cells give
        // fewer than six.
        for (int i = 0; i < 6; i++)
        {
            Vector2 _test = Vector2.zero;
            if(i == 0)
            {
                _test = _up;
            }
            else if( 1 == i)
            {
                _test = _down;
            }
            else if(2 == i)
            {
                _test = _left;
            }
            else if (3 == i)
            {
                _test = _left2;
            }
            else if (4 == i)
            {
                _test = _right;
            }
            else if (5 == i)
            {
                _test = _right2;
            }

            MazeBlockInfo _tempinfo = m_currentBlockInfoList.Find((v) => v.Index == _test);
            if(_tempinfo != null)
            {
                list.Add(_tempinfo);
            }
        }

        return list;
    }

    /// <summary>
    ///  获取周围格子的UI position数组
    /// </summary>
    /// <param name="_type"></param>
    public List<Vector3> OnGetNeibourBlockUIPositionByType(MazeEventType _type = MazeEventType.end)
    {
        // With the default end type the result holds UI positions of neighbours with no event;
        // otherwise it holds those whose event has the given type.
        List<Vector3> list = new List<Vector3>();
        List<MazeBlockInfo> infoList = GetNeibourBlock(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex);

		for (int i = 0,len = infoList.Count; i < len; i++)
        {
            if (_type == MazeEventType.end)
            {
                //获取空格子
                if (null == infoList[i].m_MazeEventInfo)
                {
					Vector3 pos = GameUtils.toUICameraPosView(m_renderCamera, infoList[i].m_MazeBlockView.transform.position, mOffsetX);
					list.Add(pos);
                }
            }
            else
            {
                if (null != infoList[i].m_MazeEventInfo)
                {
                    MazeEventType _curType = (MazeEventType)infoList[i].m_MazeEventInfo.m_MazeEventConfig.Type;
                    if (_type == _curType)
                    {
						Vector3 pos = GameUtils.toUICameraPosView(m_renderCamera, infoList[i].m_MazeBlockView.transform.position, mOffsetX);
						list.Add(pos);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    ///  打眼药水获得周围随机迷雾地图坐标
    /// </summary>
    public Vector3 OnGetRandomFogBlockUIPosition()
    {
        // Returns the UI position of the first block in list order that is not yet explored, or
        // Vector3.zero when every block is explored.
        Vector3 _position = Vector3.zero;

        for (int i = 0; i < m_currentBlockInfoList.Count; i++)
        {
            if(!m_currentBlockInfoList[i].m_past)
            {
				Vector3 pos = GameUtils.toUICameraPosView(m_renderCamera, m_currentBlockInfoList[i].m_MazeBlockView.transform.position, mOffsetX);
				_position = pos;
                break;
            }
        }

        return _position;
    }

	/// <summary>
	///  点击重置
	/// </summary>
	/// <param name="_go"></param>
	public void OnResetBtn(GameObject _go, string _sid)
	{
		// With reset counts left, a finished maze resets at once and an unfinished one asks to
		// confirm; button type 1 confirms.
		if (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount > 0)       // 重置次数
		{
			if (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentProgress >= MazeModel.s_instance.m_CurrentMazeBaseInfo.m_AllProgress)
			{
				DoReset(_sid);
            }
			else GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
			{
				btns = Lang.get("cancelOrSure"),
				content = Lang.get("Maze_confirmResetMaze", MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount.ToString()),
				callback = (_type, _arg) =>
				{
					if (_type == 1)
					{
						DoReset(_sid);
					}
				}
			});
		}
		else
		{
			// 购买次数
			if (MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainBuyCount > 0)
			{
				// With no resets left, a reset can be bought while buy counts remain.
				GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
				{
					btns = Lang.get("cancelOrSureSpace"),
					title = Lang.get("ScriptLang_394"),
					content = Lang.get("ScriptLang_395") + MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainBuyCount + Lang.get("ScriptLang_396"),
					conditionLabel = "",
					conditionNum = "X" + MazeModel.s_instance.BuyResetCost,
					conditionIconType = Def.GoodsResType.rmb,
					PositionForCondition = new float[] { -38, 44, 0 },
					PositionForContent = new float[] { 0, 15, 0 },
					callback = (_type, _arg) =>
					{
						// 钻石等往服务器发数据
						if (_type == 1)
						{
							// The balance is checked locally; if short, a recharge prompt is
							// offered, gated by whether the recharge feature is open.
							if (UserInfoModel.inst.RMB < MazeModel.s_instance.BuyResetCost)
							{
								GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
								{
									btns = Lang.get("cancelOrRecharge"),
									content = Lang.get("RMBNotEnough"),
									callback = (type, arg) =>
									{
										if (type == 1)
										{
											if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
											{
												GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"),Vector3.zero);
												return;
											}
											ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
										}
									}
								});
							}
							else
							{
								// After the server confirms the purchase, the buy count and
								// balance drop locally and the reset runs.
								GameNetBase.getNet<MazeNet>().OnBuyReset(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.SID), () =>
								{
									MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainBuyCount--;
									UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, MazeModel.s_instance.BuyResetCost);
									DoReset(_sid);
								});
							}
						}
					}
				});

			}
			else
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Maze_ResetTimeRunOut"));
			}
		}
	}

	private int m_remainResetCount = 0;
	private bool m_resettingFlag = false;
	private void DoReset(string _sid)
	{
		// Snapshot of the count and a busy flag before the server call; afterReset updates both.
		m_remainResetCount = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount;
		m_resettingFlag = true;

		// The server performs the reset; all local teardown waits for afterReset.
		GameNetBase.getNet<MazeNet>().OnReset(Utils.StrToInt(_sid), afterReset);
	}

	private void afterReset()
	{
		m_CompletePanel.SetActive(false);
		m_resettingFlag = false;
		// Walked-path data for this maze type is wiped and the day is flagged as first-time, then
		// the scene is cleared.
		m_MazeSceneManager.OnClearPathInfo(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid);
		MazeModel.s_instance.m_CurrentMazeBaseInfo.m_firstTimeToday = true;
		ClearMazeScene();
		// The local reset count is decreased only after the server succeeds.
		MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount--;
		m_remainResetCount = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_remainResetCount;
		GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_397"),Vector3.zero);
        string _SID2 = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeConfig.MapSid[MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeLayer];
        MazeMapConfig config1 = Config.getConfig("MazeMapConfig")[_SID2] as MazeMapConfig;
		// A reset ends on level choice with input unlocked.
		AddWidget();
		s_AfterFighting = false;
		m_isRoleRunning = false;
	}

	public void OnSweepContinue()
	{
		// Continuing after a sweep leaves the maze the same way as the complete panel's leave
		// button.
		CloseBtn(null);
	}
}
