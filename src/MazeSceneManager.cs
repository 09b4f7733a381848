/*
 * Keeps the maze's event objects and the player's visited blocks. OnInitEventObject counts role
 * events and creates each event's object. As role models finish loading asynchronously, it counts
 * down m_LoadCount and calls the callback set by OnSetLoadObjectsCompleted when the count reaches
 * zero, so that setter must run first. Loaded role objects are kept by event SID for
 * OnGetEventObject until OnClear. Visited positions live in a static list: OnInitPassPath fills it
 * from a file per user and maze type under persistentDataPath, OnAddPassPathPoint extends it, and
 * OnExitScene writes it back.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

public class MazeSceneManager {
	/// <summary>
	/// Set only by the first instance constructed; later instances leave it pointing at the first.
	/// </summary>
	public static MazeSceneManager s_instance;
	public Camera m_MainCamera;

	public bool lockRotate = false;

	private MazeView m_MazeView;

	private Dictionary<string,GameObject> m_ObjectDic = new Dictionary<string,GameObject>();

	private CallBack m_loadObjectsCompleted;

	/// <summary>
	/// Starts at int.MaxValue so OnIsLoading reports loading until OnInitEventObject sets the real
	/// role count.
	/// </summary>
	private int m_LoadCount = int.MaxValue;

	public MazeSceneManager (MazeView _MazeView){
		m_MazeView = _MazeView;
		if(s_instance == null){
			s_instance = this;
		}
	}

	/// <summary>
	/// 初始化迷宫场景
	/// </summary>
	public void OnInitSelf(){
		m_MainCamera = Camera.main;
		if (MazeView.s_AfterFighting)
		{
		}
		Audio.PlayMusic("music_battle_1", 0);
	}


	/// <summary>
	/// Returns null when nothing is stored under the SID, for example a role whose model has not
	/// finished loading.
	/// </summary>
	public GameObject OnGetEventObject(string _sid){
		GameObject _object = null;
		if(m_ObjectDic.TryGetValue(_sid,out _object)){
			return _object;
		}
		return _object;
	}

	/// <summary>
	/// Static, so the visited list is shared by every instance and persists across instances until
	/// it is cleared or replaced.
	/// </summary>
	private static List<Vector2> m_recordPassPathList = new List<Vector2>();

	private static readonly string m_recordPassFilePath = Application.persistentDataPath + "/MazeFogOfWarPathCache/";

	public void OnInitPassPath(List<MazeBlockInfo> _list) {
		// Clears first so that a missing file leaves an empty list. If the file exists, the list
		// is replaced with its parsed points.
		m_recordPassPathList.Clear ();
		DownLoadPassPathFromLocal (UserInfoModel.inst.Uid,MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid);
		int _length = m_recordPassPathList.Count;
		for (int i = 0; i < _length; i++) {
			// Blocks are matched by Index against each stored point, with one linear search per
			// point; a point with no matching block is skipped.
			MazeBlockInfo _data = _list.Find (v => v.Index == new Vector2 (m_recordPassPathList [i].x, m_recordPassPathList [i].y));
			if (_data != null) {
				_data.m_past = true;
			}
		}
	}
	/// <summary>
	/// 添加点
	/// </summary>
	/// <param name="_position">Position.</param>
	public void OnAddPassPathPoint(Vector2 _position) {
		// Contains keeps each position only once. Points stay in memory until
		// UpLoadPassPathToLocal writes them during OnExitScene.
		if (!m_recordPassPathList.Contains (_position))
			m_recordPassPathList.Add (_position);
	}

	/// <summary>
	/// 删除所有路径信息
	/// </summary>
	public void OnClearAllPassPathInfo() {
		// Deletes the whole cache folder recursively, covering every user and maze type; the
		// in-memory list is not touched.
		string _serverPath = m_recordPassFilePath;
		if (Directory.Exists(_serverPath))
		{
			Directory.Delete(_serverPath, true);
		}
	}

	public void OnClearPathInfo (string _mazeType) {
		// Uses the same file name scheme as loading and saving: user Uid, an underscore, then the
		// maze type.
		string _serverPath = m_recordPassFilePath + UserInfoModel.inst.Uid + "_" + _mazeType;
		if (File.Exists(_serverPath))
		{
			File.Delete(_serverPath);
		}
		m_recordPassPathList.Clear ();
	}


	private void DownLoadPassPathFromLocal(string _userUID,string _mazeType) {
		string _serverPath = m_recordPassFilePath + UserInfoModel.inst.Uid + "_" + _mazeType;
		if (File.Exists(_serverPath))
		{
			string _value = File.ReadAllText(_serverPath,Encoding.UTF8);
			m_recordPassPathList = ConvertStringToVector3List(_value);
		}
	}


	private void UpLoadPassPathToLocal(string _userUID,string _mazeType) {
		string _serverPath = m_recordPassFilePath + UserInfoModel.inst.Uid + "_" + _mazeType;

		// Creates the folder on first save, then replaces the old file with the whole current
		// list.
		if (!Directory.Exists(m_recordPassFilePath))
		{
			Directory.CreateDirectory(m_recordPassFilePath);
		}
		if (File.Exists(_serverPath))
		{
			File.Delete(_serverPath);
		}
		string _value = ConvertVector2ListToString (m_recordPassPathList);

		File.WriteAllText(_serverPath, _value,Encoding.UTF8);
	}

	/// <summary>
	/// Splits the text on '$' into points, then each point on ','. A part without a comma makes
	/// _sPoint[1] throw IndexOutOfRangeException.
	/// </summary>
	private List<Vector2> ConvertStringToVector3List(string _content) {
		List<Vector2> _pointList = new List<Vector2> ();
		string[] _allPoint = _content.Split (new char[]{ '$' });
		int _length = _allPoint.Length;
		// An empty file holds no points; otherwise each part after splitting is one point.
		if (string.IsNullOrEmpty (_content)) {
			return _pointList;
		}
		for (int i = 0; i < _length; i++) {
			Vector2 _point = Vector2.zero;
			string[] _sPoint = _allPoint [i].Split (new char[]{ ',' });
			_point.x = Utils.StrToFloat (_sPoint [0]);
			_point.y = Utils.StrToFloat (_sPoint [1]);
			_pointList.Add (_point);
		}
		return _pointList;
	}

	/// <summary>
	/// Joins points with '$' between them and none at the end. For example, two points give
	/// "p0$p1", each part being Utils.Vector2ToStr's text, and an empty list gives an empty string.
	/// </summary>
	private string ConvertVector2ListToString(List<Vector2> _list) {
		string _value = "";
		int _length = _list.Count;
		for (int i = 0; i < _length; i++) {
			string _point = "";
			_point = Utils.Vector2ToStr (_list [i]);
			_value += _point;
			if (i != _length - 1) {
				_value += "$";
			}
		}
		return _value;
	}

	/// <summary>
	/// 设置迷宫视图
	/// </summary>
	/// <param name="_MazeView">Maze view.</param>
	public void OnSetMazeView (MazeView _MazeView) {
		m_MazeView = _MazeView;
	}
	/// <summary>
	/// 退出场景
	/// </summary>
	public void OnExitScene() {
		if(this == null){
		}else{
			// Saves the visited path only when a current maze is set, then clears the stored
			// objects.
			if(MazeModel.s_instance.m_CurrentMazeBaseInfo!=null)UpLoadPassPathToLocal (UserInfoModel.inst.Uid,MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid);
			OnClear();
		}
	}
	/// <summary>
	/// 清除缓存
	/// </summary>
	public void OnClear() {
		m_ObjectDic.Clear();
	}
	/// <summary>
	/// 移除事件
	/// </summary>
	/// <param name="_info">Info.</param>
	public void OnRemoveEvent(MazeEventInfo _info){
		MazeModel.s_instance.OnReMoveEventInfo(_info);
	}
	/// <summary>
	/// 添加事件
	/// </summary>
	/// <param name="_info">Info.</param>
	public void OnAddEvent(MazeEventInfo _info){
		InstantiateObject(_info);
	}

	public bool OnIsLoading(){
		return m_LoadCount != 0;
	}
	/// <summary>
	/// 设置加载所有对象完成后回调
	/// </summary>
	/// <param name="_callBack">Call back.</param>
	public void OnSetLoadObjectsCompleted(CallBack _callBack){
		m_loadObjectsCompleted = _callBack;
		// When loading finishes, this log entry runs and then the callback passed in.
		m_loadObjectsCompleted = delegate {
			Log.l("初始化迷宫事件完成");
			if (_callBack != null) _callBack();
		};
	}

	/// <summary>
	/// 初始化迷宫事件
	/// </summary>
	/// <param name="_list">List.</param>
	public void OnInitEventObject(List<MazeEventInfo> _list) {
		int _count = _list.Count;
		// The role count is set before any load starts; each finished role load lowers it.
		int _roleCount = 0;
		for(int i = 0;i<_count;i++){
			if (IsRoleEvent(_list[i])) _roleCount++;
		}
		// For example, 5 events with 2 monsters and 1 NPC set this to 3, and the third finished
		// role load fires the callback.
		m_LoadCount = _roleCount;
		// With no role events, the callback runs at once, before the non-role objects are added.
		if (_roleCount == 0 && m_loadObjectsCompleted != null) {
			m_loadObjectsCompleted();
		}
		for(int i = 0;i<_count;i++){
			OnAddEvent(_list[i]);
		}
	}

	private bool IsRoleEvent(MazeEventInfo _info) {
		switch ((MazeEventType)_info.m_MazeEventConfig.Type) {
		case MazeEventType.Boss:
		case MazeEventType.LittleMonster:
		case MazeEventType.BusinessMan:
		case MazeEventType.NPC:
		case MazeEventType.BigMonster:
			return true;
		default:
			return false;
		}
	}

	private IEnumerator YieldInitEventObject(List<MazeEventInfo> _list) {
		yield return null;
		int _count = _list.Count;
		m_LoadCount = _count;
		for(int i = 0;i<_count;i++){
			OnAddEvent(_list[i]);
			yield return null;
		}
	}



	private void InstantiateObject(MazeEventInfo _info){
		// Only role events go through ShowRole and lower m_LoadCount, so only they are counted.
		if (IsRoleEvent(_info)) {
			ShowRole (_info);
			return;
		}
		// Buff and unlisted types create nothing; Box, MagicBox and Door share ShowObject.
		switch ((MazeEventType)_info.m_MazeEventConfig.Type) {
		case MazeEventType.Buff:
			break;
		case MazeEventType.Box:
			ShowObject (_info);
			break;
		case MazeEventType.MagicBox:
			ShowObject (_info);
			break;
		case MazeEventType.Block:
			ShowBlock (_info);
			break;
		case MazeEventType.Door:
			ShowObject (_info);
			break;
		}
	}
	/// <summary>
	///显示角色
	/// </summary>
	/// <param name="_info">Info.</param>
	private void ShowRole(MazeEventInfo _info){
		// Loads the first enemy's RoleConfig; ShowRoleEx.Create calls back once its model is
		// loaded.
		RoleConfig _config =  Config.get<RoleConfig>(_info.m_MazeEventConfig.Enemy[0]);
		ShowRoleEx.Create(_config, null, (showRole) => {
			if (this == null) {
				Object.Destroy(showRole.LoadedAssets);
				return;
			}
			// The count is lowered before the object is set up and stored. So when the completion
			// callback runs, the last role is not yet in m_ObjectDic.
			m_LoadCount--;
			if(m_LoadCount.Equals(0)&&m_loadObjectsCompleted!=null){
				m_loadObjectsCompleted();
			}
			Transform trans = showRole.LoadedAssets.transform;
			Utils.setLayer(trans.gameObject,Def.LAYER.Default.GetHashCode());
			Transform _t = trans.Find("root");
			_t.localScale = Vector3.one;
			Animation _anim = _t.GetComponent<Animation>();
			_anim.Play("idle");
			SphereCollider _collider = trans.gameObject.AddComponent<SphereCollider>();
			_collider.center = new Vector3(0,0.5f,0f);
			GameObject _object = trans.gameObject;
			float extents = 0.15f;
			// The collider radius grows with the model's x scale, plus 0.15. For example,
			// localScale.x of 2 gives 0.5 * 2 + 0.15 = 1.15.
			_collider.radius = 0.5f* _object.transform.localScale.x + extents;
			trans.name = _info.m_MazeEventConfig.SID;
			// The object is named after the event SID. Dictionary.Add throws ArgumentException if
			// two events share a SID.
			m_ObjectDic.Add(_info.m_MazeEventConfig.SID,trans.gameObject);
		});
	}

	/// <summary>
	///显示物件
	/// </summary>
	/// <param name="_info">Info.</param>
	private void ShowObject(MazeEventInfo _info) {
	}

	/// <summary>
	///显示障碍物
	/// </summary>
	/// <param name="_info">Info.</param>
	private void ShowBlock(MazeEventInfo _info) {
	}

}
