/*
 * A Unity base class for UI views and their child widgets, with a static registry that loads,
 * tracks and closes views by script type name. show loads a UI asset through AssetsCachePool, and
 * OnShowLoadComplete clones it, attaches the named script, parents it under NGUIRoot and records
 * it in showViewDic and showViewList. close takes a view out of both collections and calls its
 * Close, which leads to OnClose, Dispose and destruction. Full views toggle their ShowEvent in the
 * shared History on close. LockUIFlagDic drives LockUI, which turns off input on the first
 * UICamera while any flag is held. Widgets made through GetWidgets or ToWidgets are tracked in
 * WidgetsList, and ICacheable ones are pooled by type when their owner is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class BaseView : MonoBehaviour,IGameEvent {

	public CallBack<UnityEngine.GameObject> CloseCallBack = null;

	public ViewHistory.HistoryHandler HistoryHandler;

	public ViewInfo ViewInfo;
	public bool CloseAllViewButMe = false;
	public float WaitFullViewTime = 2.0f;
	public float WaitFinishTime = 3.0f;

	public ViewLoader Loader;

	private object[] _showArgs;
	/// <summary>
	/// The getter passes the stored array through SyncUiEvent.GetArgs instead of returning it raw;
	/// OnShowLoadComplete fills the backing field directly.
	/// </summary>
	public object[] ShowArgs{ get{ return SyncUiEvent.GetArgs(_showArgs); } set{ _showArgs = value; } }

	public Enum ShowEvent;
	public Enum CloseEvent;
	public List<BaseViewWidgets> WidgetsList;
	public GameObject M_mask;
	
	public Transform CacheTransf;
	public GameObject CacheGameObj;
		
	public static UIPanel NGUIRoot;
	
	/// <summary>
	/// Shared by all views: idle widget instances keyed by concrete type, filled in OnDestroy
	/// through _addCacheWidgets and drained by _GetCacheableWidgets.
	/// </summary>
	private static Dictionary<Type, Queue<BaseViewWidgets>> _widgetsCache = new Dictionary<Type, Queue<BaseViewWidgets>>();

	/// <summary>
	/// Keyed by script type name, so only one view per type can be registered; a second Add with
	/// the same name throws.
	/// </summary>
	public static Dictionary<string,BaseView> showViewDic = new Dictionary<string,BaseView>();
	public static List<BaseView> showViewList = new List<BaseView>();
	private const string LOCKUI_FLAG_LOADVIEW_INIT = "BaseView_LOCKUI_FLAG_LOADVIEW_INIT";
	private const string LOCKUI_FLAG_LOADVIEW_LOAD = "BaseView_LOCKUI_FLAG_LOADVIEW_LOAD";
	/// <summary>
	/// Only locked flags are stored, so a key being present means locked; LockUI keeps input off
	/// while any entry remains.
	/// </summary>
	private static Dictionary<string, bool> LockUIFlagDic = new Dictionary<string, bool>();
	public static ViewHistory History = new ViewHistory();
    /// <summary>
    /// Set by OnClose and checked by Close, OnClose and CloseAndDispatchFullView so closing runs
    /// once; Start skips showing a view already marked closing.
    /// </summary>
    public bool IsCloseing = false;

	/// <summary>
	/// When true, Start calls Finish at once; SetManuallyFinish clears it so the subclass calls
	/// Finish itself, with the WaitFinishTime timer in OnShow as a fallback.
	/// </summary>
	private bool _autoFinish = true;

	/// <summary>
	/// Created by the first Awake and kept for the whole session; pooled widgets are hidden under
	/// it.
	/// </summary>
	private static GameObject _baseViewCache;

	private GameEvent mInternalEvent;

	/// <summary>
	/// Records each subscription made through AddEventListenerTarget so ClearEventListenerTarget
	/// can remove it on destroy.
	/// </summary>
	private Stack<ViewListenerEventInfo> mListenerEventList;

	/// <summary>
	/// Returns null once Finish has run, because Finish clears FinishHandle.
	/// </summary>
	public AsyncCombiner AsyncCombiner { get{ 
			return FinishHandle == null ? null : FinishHandle.Combiner; 
		} 
	}

	public AsyncCombiner.AsyncHandle FinishHandle;

	/// <summary>
	/// Empties every queue but keeps the type keys; the pooled GameObjects are not destroyed here.
	/// </summary>
	public static void ClearCache() {
		foreach (var i in _widgetsCache) {
			i.Value.Clear();
		}
	}

	protected virtual void Awake() {
		CacheTransf = transform;
		CacheGameObj = gameObject;
		// A single shared cache object, made by whichever view wakes first.
		if(null == _baseViewCache) {
			_baseViewCache = new GameObject("BaseViewCache");
		}

		mInternalEvent = new GameEvent();

		Loader = new ViewLoader(gameObject);
		if(null == ViewInfo) ViewInfo = GetComponent<ViewInfo>();
		mListenerEventList = new Stack<ViewListenerEventInfo>();
		WidgetsList = new List<BaseViewWidgets>();
		
		GlobalEvent.dispatchAsync(eEventName.ViewAwake, this);

		// An optional child named "Mask" gets its sprite resized to 1800 by 1700.
		var maskTF = transform.Find("Mask");
		if(null != maskTF){
			M_mask = maskTF.gameObject;
			if(null!=M_mask){
				var sp = M_mask.GetComponent<UISprite>();
				if(null!=sp){
					sp.width = 1800;
					sp.height = 1700;
				}
			}
		}
		
		//Component自动绑定
		FieldInfo[] fields = GetType().GetFields (BindingFlags.Public | BindingFlags.Instance);
		for(int i=0; i < fields.Length; i++) {
			FieldInfo field = fields [i];
			var attrs = field.GetCustomAttributes (true);
			// Only attrs[0] is checked, so a field whose bind attribute is not the first one
			// returned is skipped.
			if (attrs != null && attrs.Length > 0) {
				ViewComponentBindAttribute attr = attrs [0] as ViewComponentBindAttribute;
				if (attr != null) {
					Transform tf = transform;
					if(!ClassStaticEx.IsNullOrEmpty(attr.ParentPath)) tf = transform.Find (attr.ParentPath);
					// With no AbsolutePath, the child name is the field name minus its first three
					// characters, so a field "UI_Title" binds to the child "Title". A field name
					// shorter than three characters throws here.
					if(ClassStaticEx.IsNullOrEmpty(attr.AbsolutePath)) tf = tf.Find (field.Name.Substring(3));
					else tf = tf.Find (attr.AbsolutePath);

					// GameObject fields receive the found child itself; any other field type
					// receives that child's component of the field's type.
					if(null == tf) Log.error("Component Bind To " + field.Name + " Fail, Not Found Path : [" + attr.ParentPath + "],[" + attr.AbsolutePath + "],[" + field.Name + "]");
					else if(field.FieldType == typeof(GameObject)) field.SetValue(this, tf.gameObject);
					else {
						var com = tf.GetComponent(field.FieldType);
						if(null == com) Log.error("Component Bind To " + field.Name + " Fail, Not Found Component : [" + attr.ParentPath + "],[" + attr.AbsolutePath + "],[" + field.Name + "], Component Type : " + field.FieldType);
						else field.SetValue(this, com);
					}
				}
			}
		}
	}

	/// <summary>
	/// 页面加载工作全部完成，通知第三方不在等待
	/// </summary>
	protected void Finish() {
		
		// Clearing FinishHandle makes a second call a no-op. For full views it replaces the 2
		// second INIT lock set in OnShowLoadComplete with an unlock after about 0.067 seconds.
		if(null != FinishHandle) {
			FinishHandle.Finish();
			FinishHandle = null;
			Log.lHide(new object[] {GameUtils.GetTransfParentListStr(transform), "Finish"});
			if(ViewInfo.ViewType == eViewType.FullView)
				DelayLockUI(false, LOCKUI_FLAG_LOADVIEW_INIT, 0.066666f);
		}
	}
	protected void SetManuallyFinish() {
		_autoFinish = false;
	}

	/// <summary>
	/// Finish runs before the ViewInfo check and the show, so anything waiting on the handle is
	/// released even if the view is still animating in.
	/// </summary>
	protected virtual void Start (){
		if(_autoFinish){
			Finish();
		}
		if(null == ViewInfo) throw new Exception("Cannot Find ViewInfo : " + this);
		// Reopening a full view removes its own ShowEvent from History, so that entry is not used
		// again by a later close.
		if(History.Count > 0 && ViewInfo.ViewType == eViewType.FullView && History.Contains(ShowEvent)) {
			History.Remove(ShowEvent);
		}
		
		if(IsCloseing == false){
			tweenShow(OnShow);
			GlobalEvent.dispatchAsync(eEventName.ViewStart, this);
		}
	}
	protected virtual void Update(){
		mInternalEvent.UpdateEvent ();
	}

	/// <summary>
	/// The history recovery runs at end of frame when the object is active, otherwise at once; the
	/// handler is used once and then cleared.
	/// </summary>
	protected virtual void OnShow() {
		GlobalEvent.dispatchAsync(eEventName.ViewShow, this);
		FUIButton.isDisabledBtn = false;
		DelayRun(() => {
			if(HistoryHandler != null) {
				HistoryHandler.View = this;
				HistoryHandler.Recover();		
				HistoryHandler = null;
			}
		});
		// With the default 3 seconds, a view that called SetManuallyFinish is still finished 3
		// seconds after showing; Finish does nothing if it already ran.
		if(WaitFinishTime > 0)
			DelayRun(WaitFinishTime, Finish);
		if(ViewInfo.ViewType == eViewType.FullView) GameUtils.GC(false, false);
	}
	protected virtual void OnEnable(){
		
	}
	protected virtual void OnDisable(){
		
	}

	public virtual void OnViewVisible(bool _io) {
		gameObject.SetActive (_io);
	}
	
	/// <summary>
	/// A widget unregisters from its root view unless that root is already disposed.
	/// </summary>
	protected virtual void OnDestroy(){

		if(this is BaseViewWidgets) {
			if(null != (this as BaseViewWidgets).RootView && ! (this as BaseViewWidgets).RootView.IsDispose) {
				(this as BaseViewWidgets).RootView.WidgetsList.Remove(this as BaseViewWidgets);
			}
		}
		
		ClearEventListenerTarget ();
		for(int i=0; i<WidgetsList.Count; i++) {
			Queue <BaseViewWidgets> queue;
			// A cacheable widget is pooled if its type has no queue yet or the queue is below
			// MaxCacheCount. For example, with MaxCacheCount 2 and 2 already queued it is not
			// pooled and falls through.
			if((WidgetsList[i] is ICacheable) && (!_widgetsCache.TryGetValue(WidgetsList[i].GetType(), out queue) || ((ICacheable)WidgetsList[i]).MaxCacheCount > queue.Count )) {
				_addCacheWidgets(WidgetsList[i], true);
				continue;
			}
			// Inactive widgets are sent OnDestroy explicitly, since Unity only calls it by itself
			// on objects that have been active.
			if(null != WidgetsList[i] && ! WidgetsList[i].gameObject.activeInHierarchy)
				WidgetsList[i].gameObject.SendMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
		}
		WidgetsList.Clear ();
		mInternalEvent.Dispose ();
		
		// Releases the unnamed "" lock that OnClose took for full views.
		if(ViewInfo.ViewType == eViewType.FullView) 
			LockUI(false, "", 0f);
		GlobalEvent.dispatch(eEventName.ViewDestroy, this);
		// With the list null, a later Close returns early.
		WidgetsList = null;
	}

	/// <summary>
	///  事件&子界面退出之前回掉
	/// </summary>
	protected virtual void OnClose() { if(this.IsCloseing) return;
		// Logs when called directly on a top-level view that is still registered, but goes on
		// closing anyway.
		if(isShow(GetType().Name) && !(this is BaseViewWidgets)) {
			Log.error("this is the event, cannot invoke, use Close()");
		}
		
		this.StopAllCoroutines();
		this.IsCloseing = true;
		
		Dispose ();

		// Takes the "" lock with no auto-unlock; OnDestroy releases it.
		if(ViewInfo.ViewType == eViewType.FullView) 
			LockUI(true, "", 0f);
		GlobalEvent.dispatch(eEventName.ViewClose, this);
		
		// Closing a full view toggles its ShowEvent in History: it is removed if present,
		// otherwise pushed with the saved HistoryHandler. A null ShowEvent is never pushed.
		if (ViewInfo.ViewType == eViewType.FullView) {
				if (History.Contains (ShowEvent)) {
					History.Remove (ShowEvent); 
				} else {
                    if(ShowEvent != null) { 
						History.Push(ShowEvent, HistoryHandler);
					}
				}
		}
	}

	/// <summary>
	/// The view is marked EventView during the close, so OnClose skips the full view lock and the
	/// History push; the real type is restored afterwards. With a SyncUiEvent the close waits until
	/// the combiner completes, but PopAndShow runs at once either way.
	/// </summary>
	public virtual void CloseAndDispatchFullView(params object[] args){	if(this.IsCloseing) return;
		SyncUiEvent uiEvent = SyncUiEvent.Get(args);
		var temp = ViewInfo.ViewType;
		this.ViewInfo.ViewType = eViewType.EventView;
		
		if(uiEvent != null){
			uiEvent.Combiner.AddCompletionCall(delegate{
				Close();
				ViewInfo.ViewType = temp;
			});
		}
		else{
			Close();
			ViewInfo.ViewType = temp;
		}
		History.PopAndShow(args);
	}

	/// <summary>
	/// 可用于主动关闭界面，配合GetWidgets用，获取Widgets后调用该函数关闭界面
	/// </summary>
	public virtual void Close() { if(this.IsCloseing) return;
		try {
			if(WidgetsList == null) return;
			if(null != gameObject) {
				if(null != M_mask) M_mask.SetActive(false);
			}
			if(this is BaseViewWidgets || !isShow(GetType().Name)) OnClose();
			else close(GetType().Name);
		} catch (Exception e) { 
			Log.error(this, e);
		}
	}

	/// <summary>
	///  从子控件中查询指定的子控件,根据全路径
	/// </summary>
	/// <param name="name">全路径</param>
	public virtual T find<T>(string name) where T : Component {
		return find<T>(transform, name);
	} 
	/// <summary>
	///  从子控件中查询指定的子控件
	/// </summary>
	/// <param name="parent">Root的GO</param>
	/// <param name="name">相对路径</param>
	public virtual T find<T>(GameObject parent, string name) where T : Component {

		return find<T>(parent.transform, name);
	} 
	/// <summary>
	///   从子控件中查询指定的子控件
	/// </summary>
	/// <param name="parent">Root的TF</param>
	/// <param name="name">相对路径</param>
	public virtual T find<T>(Transform parent, string name) where T : Component {
		// Returns null when the path is missing or the child lacks a T.
		T sub = default(T);
		Transform tf = parent.Find(name);
		if (tf != null) sub = tf.GetComponent<T>();
		return sub;
	}
	/// <summary>
	/// 从子控件中查询指定的子控件(根据全路径)
	/// </summary>
	/// <param name="name">全路径</param>
	public virtual GameObject find(string name) {
		return find(transform, name);
	} 
	/// <summary>
	/// 从子控件中查询指定的子控件
	/// </summary>
	/// <param name="parent">Root的GO</param>
	/// <param name="name">相对路径</param>
	public virtual GameObject find(GameObject parent, string name) {
		return find(parent.transform, name);
	} 
	/// <summary>
	/// 从子控件中查询指定的子控件
	/// </summary>
	/// <param name="parent">Root的TF</param>
	/// <param name="name">相对路径</param>
	public virtual GameObject find(Transform parent, string name) {
		// Returns null when no child matches the relative path.
		GameObject sub = null;
		Transform tf = parent.Find(name);
		if (tf != null) {
			sub = tf.gameObject;
		}
		return sub;
	}


	/// <summary>
	///   Override Event
	/// </summary>
	protected virtual void tweenShow(CallBack callback = null) {
		// The base version has no animation and just defers the callback.
		if(callback != null){
			DelayRun(callback);
		}
	}
	/// <summary>
	///   Override Event
	/// </summary>
	protected virtual void tweenClose(CallBack callback) {
		if(callback != null){
			DelayRun(callback);
		}
	}

	/// <summary>
	/// DELAY RUN BY FRAME 
	/// </summary>
	private IEnumerator DelayRunFunc (float delay, CallBack func) {
		// A zero delay waits for end of frame rather than a timed wait.
		if(delay == 0.0f)
			yield return new WaitForEndOfFrame();
		else
			yield return new WaitForSeconds (delay);
		// Skips the callback if the view's GameObject has been destroyed meanwhile.
		if(gameObject && func != null){
			func();
		}
	}

	/// <summary>
	/// A delay of zero or less runs the callback synchronously. A positive delay on an inactive
	/// object starts nothing, so the callback never runs.
	/// </summary>
	public virtual void DelayRun(float delay, CallBack func) {
		if(delay <= 0) func();
		else if(gameObject.activeInHierarchy)
			StartCoroutine (DelayRunFunc (delay, func));
	}

	/// <summary>
	/// Waits one frame and then calls back; the caller must start it with StartCoroutine.
	/// </summary>
	public IEnumerator DelayNextFrameRun(CallBack callback) {
		yield return 1;
		callback();
	}

	/// <summary>
	/// Unity's overloaded equality makes this null for a destroyed component. On an inactive object
	/// no coroutine can be started, so the callback runs at once.
	/// </summary>
	public virtual void DelayRun (CallBack func) {
        if (this == null) return;
		if(gameObject.activeInHierarchy)
			StartCoroutine (DelayRunFunc (0.0f, func));
		else func();
	}

	public void ClearEventListenerTarget() {
		while(mListenerEventList.Count > 0 ) {
			var info = mListenerEventList.Pop();
			// Skips targets that are disposed or are Unity objects already destroyed, which print
			// as "null".
			if(null != info.target && !info.target.IsDispose && info.target.ToString() != "null")
				info.target.RemoveEvent(info.type, info.handler);
		}
	}

	public void AddEventListenerTarget(IGameEvent target, Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false) {
		mListenerEventList.Push(new ViewListenerEventInfo {
			handler = handler,
			type = type,
			target = target
		});
		
		target.AddEvent(type, handler, isUseOnce, isFirst);
	}

	#region IGameEvent implementation

	public void AddEvent(Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false) {
		// isFirst is not passed on; handlers are always added with false.
		mInternalEvent.AddEvent(type, handler, isUseOnce, false); 
	}
	
	public void DispatchEvent(Enum type, params object[] args) {
		mInternalEvent.DispatchEvent(type, args);
	}

	public void DispatchAsyncEvent (Enum type, params object[] args) {
		mInternalEvent.DispatchAsyncEvent (type, args);
	}
	
	public bool HasEvent(Enum type) {
		return mInternalEvent.HasEvent(type);
	}

	public void RemoveEvent(Enum type, GameEventHandler handler) {
		mInternalEvent.RemoveEvent (type, handler);
	}
	
	public void RemoveEvent(Enum type) {
		mInternalEvent.RemoveEvent (type);
	}
	
	public void RemoveEvent() {
		mInternalEvent.RemoveEvent();
	}
	
	public virtual bool IsDispose { get { return mInternalEvent.IsDispose; } }		
	#endregion


	/// <summary>
	/// Returns null when no pooled instance of type t exists. Otherwise it dequeues one, reparents
	/// it if a parent is given and reactivates it.
	/// </summary>
	public BaseViewWidgets _GetCacheableWidgets(Type t, Transform parent = null) {
		
		Queue <BaseViewWidgets> queue;
		if(!_widgetsCache.TryGetValue(t, out queue) || queue.Count == 0) return null;
		var wantObj = (BaseViewWidgets)queue.Dequeue().GetComponent(t);
		if(parent != null) Utils.setParent(wantObj.transform, parent, true);
		wantObj.gameObject.SetActive(true);
		return wantObj;
	}
	
	public T _GetCacheableWidgets<T>(Transform parent = null) where T : BaseViewWidgets {
		return (T)_GetCacheableWidgets(typeof(T), parent);
	}

	/// <summary>
	/// When reset is true the widget must implement ICacheable, or the cast throws. The widget is
	/// hidden and moved under the shared cache object before being queued.
	/// </summary>
	public void _addCacheWidgets(BaseViewWidgets widgets, bool reset) {
		
		Queue <BaseViewWidgets> queue;
		if(!_widgetsCache.TryGetValue(widgets.GetType(), out queue)) {
			queue = new Queue<BaseViewWidgets>();
			_widgetsCache[widgets.GetType()] = queue;
		}
		
		if(reset) {
			((ICacheable)widgets).Reset();
		}

		widgets.gameObject.SetActive(false);
		Utils.setParent(widgets.transform, _baseViewCache.transform, true);
		queue.Enqueue(widgets);
	}

	public virtual T ToWidgets<T>(GameObject parent, string srcGameObjPath) where T : BaseViewWidgets {
		return ToWidgets<T>(find<Transform>(parent, srcGameObjPath));
	}
	public virtual T ToWidgets<T>(Transform parent, string srcGameObjPath) where T : BaseViewWidgets {
		return ToWidgets<T>(find<Transform>(parent, srcGameObjPath));
	}
	public virtual T ToWidgets<T>(string srcGameObjPath) where T : BaseViewWidgets {
		return ToWidgets<T>(find<Transform>(srcGameObjPath));
	}
	public virtual T ToWidgets<T>(Transform src) where T : BaseViewWidgets {
		return (T) ToWidgets(typeof(T), src);
	}

	/// <summary>
	/// Attaches the script to the existing object without cloning. RootView is inherited from a
	/// widget parent, so nested widgets all point at the top-level view. The script is then
	/// initialised and tracked.
	/// </summary>
	public virtual BaseViewWidgets ToWidgets(Type t, Transform src) {
		BaseViewWidgets script = (BaseViewWidgets)GameUtils.AddScript(src.gameObject, t.FullName);
		script.ParentView = this;
		if(this is BaseViewWidgets) script.RootView = (this as BaseViewWidgets).RootView;
		else script.RootView = this;
		script.Init ();

		WidgetsList.Add (script);
		return script;
	}

	/// <summary>
	/// Clones src under parent and keeps its local transform values (worldPositionStays false).
	/// </summary>
	public virtual T AddToWidgets<T> (Transform src, Transform parent) where T : BaseViewWidgets {
		Transform tf = UnityEngine.Object.Instantiate (src);
		tf.SetParent (parent, false);
		return ToWidgets<T> (tf);
	}
	public virtual T AddToWidgets<T> (GameObject src, Transform parent) where T : BaseViewWidgets {
		return AddToWidgets <T> (src.transform, parent);
	}

	/// <summary>
	/// ICacheable types reuse a pooled instance if one exists; otherwise, and for all other types,
	/// source is cloned and the script is added. A reused instance is initialised again and gets a
	/// new FinishHandle when uiEvent is given.
	/// </summary>
	public virtual BaseViewWidgets GetWidgets(Type t, Transform source, Transform parent = null, SyncUiEvent uiEvent = null) {
		BaseViewWidgets sc;
		if(typeof(ICacheable).IsAssignableFrom(t)) {			
			sc = _GetCacheableWidgets(t, parent);
			if(sc == null) {
				sc = (BaseViewWidgets)GameUtils.AddScript(GetWidgets(source, parent).gameObject, t.FullName);
			}
		} else {
			sc = (BaseViewWidgets)GameUtils.AddScript(GetWidgets(source, parent).gameObject, t.FullName);
		}
		
		sc.ParentView = this;
		if(this is BaseViewWidgets) sc.RootView = (this as BaseViewWidgets).RootView;
		else sc.RootView = this;
		if(uiEvent != null) {
			sc.FinishHandle = uiEvent.Combiner.CreateAsyncHandle();
		}
		sc.Init ();
		WidgetsList.Add (sc);
		return sc;
	}
	public virtual T GetWidgets<T>(Transform source, Transform parent = null, SyncUiEvent uiEvent = null) where T : BaseViewWidgets {
		return (T) GetWidgets(typeof(T), source, parent, uiEvent);
	}
	
	/// <summary>
	/// The clone must carry a ViewInfoWidgets component for the calls after it to work.
	/// </summary>
	public virtual ViewInfoWidgets GetWidgets(Transform source, Transform parent = null) {
		ViewInfoWidgets script = (UnityEngine.Object.Instantiate (source)).GetComponent<ViewInfoWidgets>();
		script.gameObject.SetActive(true);
		if(parent != null) Utils.setParent(script.transform, parent, true);
		return script;
	}

	/// <summary>
	/// The optional lock auto-releases after 2 seconds in case the load never returns. Adding this
	/// view's object to GameObjRefList ties the loaded asset's cache entry to this view.
	/// </summary>
	public virtual void GetWidgets(Type t, string name, CallBack<BaseViewWidgets> onLoadComplete, Transform parent = null, bool autoLockUI = false) {
		if(autoLockUI) LockUI(this, true, "GetWidgets Auto Lock", 2.0f);
		Loader.getOtherRes(name, delegate(GameObject go, CacheInfoData info){
			if(autoLockUI) LockUI(this, false, "GetWidgets Auto Lock", 0f);
			if(this == null) return;
			info.GameObjRefList.Add(this.gameObject);
			var widgets = GetWidgets(t, go.transform, parent);
			// The view may have been destroyed while the asset was loading. In that case no
			// widget is created and the callback is skipped.
			if(this != null && onLoadComplete != null)onLoadComplete(widgets);
		});
	}

	public virtual void GetWidgets<T>(string name, CallBack<T> onLoadComplete = null, Transform parent = null, bool autoLockUI = false) where T : BaseViewWidgets {
		if(autoLockUI) LockUI(this, true, "GetWidgets Auto Lock", 2.0f);
		Loader.getOtherRes(name, delegate(GameObject go, CacheInfoData info){
			if(autoLockUI) LockUI(this, false, "GetWidgets Auto Lock", 0f);
			if(this == null) return;
			info.GameObjRefList.Add(this.gameObject);
			var widgets = GetWidgets<T>(go.transform, parent);
			if(this != null && onLoadComplete != null)onLoadComplete(widgets);
		});
	}

	/// <summary>
	/// Matches on type name. With isAllFind it searches depth-first through each widget's own
	/// widgets and returns the first match.
	/// </summary>
	public virtual BaseViewWidgets GetShowedWidgets(string name, bool isAllFind = false) {
		if(WidgetsList == null) {
			return null;
		}
		for(int i=0; i<WidgetsList.Count; i++) {
			if(WidgetsList[i].GetType().Name == name) return WidgetsList[i];
			if(isAllFind) {
				BaseViewWidgets view = WidgetsList[i].GetShowedWidgets(name, isAllFind);
				if(null != view) return view;
			}
		}
		return null;
	}

	/// <summary>
	/// Stores a new handler of type T with args saved in it; OnClose pushes it into History with
	/// the ShowEvent.
	/// </summary>
	public void SetHistoryHandler<T>(params object[] args) where T : ViewHistory.HistoryHandler, new() {
		HistoryHandler = new T().Save(args) as T;
	}

	public virtual void Dispose() {
		onStartDestory(null);
	}

	/// <summary>
	/// Also unsubscribes itself from the global ViewShow event.
	/// </summary>
	protected void onStartDestory(object[] args) {
		Destroy (this);
		Destroy (gameObject);
		GlobalEvent.remove(eEventName.ViewShow, onStartDestory);;
	}

	/// <summary>
	///   Override Event
	/// </summary>
	public virtual void HideEffect() {}
	/// <summary>
	///   Override Event
	/// </summary>
	public virtual void ShowEffect() {}



	public static bool IsContainViewType(eViewType _type){
		bool isContain = false;
		foreach(var view in showViewDic.Values){
			if(view.ViewInfo.ViewType.Equals(_type)){
				isContain = true;
				break;
			}
		}
		return isContain;
	}

	/// <summary>
	/// An already registered view gets the callback with null. A view whose asset is already
	/// loading returns with no callback at all.
	/// </summary>
	public static void show(string name, CallBack<BaseView> loadViewComplete, params object[] args) {
		if(isShow(name)) {
			if(null != loadViewComplete) loadViewComplete(null);
			return;
		}
		
		string path = Paths.getUIPath(name);
		if(AssetsCachePool.GetLoadingAsset(path) != null) return;
		
		AsyncCombiner.AsyncHandle async = null;
		// Only a SyncUiEvent given as the first argument yields an async handle, which the new
		// view finishes later.
		if(args != null && args.Length > 0 && args[0] is SyncUiEvent) {
			AsyncCombiner combiner = ((SyncUiEvent)args[0]).Combiner;
			async = combiner.CreateAsyncHandle();
		}
		
		// The LOAD lock auto-releases after 2 seconds if the load does not complete first.
		LockUI("BaseView -> show", true, LOCKUI_FLAG_LOADVIEW_LOAD, 2.0f);
        AssetsCachePool.Load(null, path, OnShowLoadComplete, args, loadViewComplete, name, async);
	}

	private static void OnShowLoadComplete (CacheInfoData cacheInfo, object[] args) {
		LockUI("BaseView -> OnShowLoadComplete", false, LOCKUI_FLAG_LOADVIEW_LOAD, 0f);
		// The args arrive in the same order they were passed to Load after the callback: show
		// args, callback, view name, async handle.
		var showArgs = args[0] as object[];
		CallBack<BaseView> loadViewComplete = args[1] as CallBack<BaseView>;
		string type = args[2] as string;
		AsyncCombiner.AsyncHandle async = args[3] as AsyncCombiner.AsyncHandle;
		
		ViewInfo vInfo = (UnityEngine.Object.Instantiate(cacheInfo.assetsData.DebugObj) as GameObject).GetComponent<ViewInfo>();
		BaseView view = GameUtils.AddScript(vInfo, type) as BaseView;
		view.FinishHandle = async;
		view._showArgs = showArgs;
		
		Utils.setParent(view.transform, NGUIRoot.transform, true);
		
		// A full view loaded with an async handle holds the INIT lock until Finish; without one,
		// every other closable full view is closed first. The new view is not registered yet, so
		// it is not among them.
		if(vInfo.ViewType == eViewType.FullView) {
			if(async != null) {
				LockUI("BaseView -> OnShowLoadComplete", true, LOCKUI_FLAG_LOADVIEW_INIT, 2.0f);
			}
			else {
				CloseAllFullView();
			}
		}
		
		showViewList.Add (view);
		showViewDic.Add (type, view);
		cacheInfo.GameObjRefList.Add (vInfo.gameObject);

		if(null != loadViewComplete) loadViewComplete(view);
	}

	public static void close<T>() {
		close(typeof(T).Name);
	}
	/// <summary>
	/// 自动关闭界面或界面事件
	/// </summary>
	/// <param name="name">Name.</param>
	public static void close(string name) {
		if(isShow(name)) {
			BaseView widgets = getView(name);
			showViewDic.Remove (name);
			if(showViewList.Contains (widgets)) showViewList.Remove (widgets);
			widgets.Close();
		}
	}

	/// <summary>
	/// Same unregistering as close, but the view also pops and shows the previous History entry.
	/// </summary>
	public static void closeAndDispatchFullView(string name) {
		if(isShow(name)) {
			BaseView widgets = getView(name);
			showViewDic.Remove (name);
			if(showViewList.Contains (widgets)) showViewList.Remove (widgets);
			widgets.CloseAndDispatchFullView();
		}
	}

    public static bool isShow<T>() {
        return isShow(typeof(T).Name);
    }
    public static bool isShow(string name) {
        return showViewDic.ContainsKey(name);
    }

	public static T getView<T>() where T : BaseView {
		return (T) getView(typeof(T).Name);
	}
	public static BaseView getView(string name) {
		BaseView view = null;
		showViewDic.TryGetValue(name, out view);
		return view;
	}

	/// <summary>
	/// Does nothing, not even a flag update, when there is no UICamera. For example, with flag "A"
	/// locked, unlocking "B" leaves isLock true, so input stays off until "A" is also released.
	/// </summary>
	public static void LockUI(bool isLock, string flag = "", float autoUnlockTime = 0) {

		if(UICamera.list.size <= 0 || null == UICamera.list[0]) return;
		// Cancels any pending auto-unlock for this flag so an earlier timer cannot release a new
		// lock.
		SetTimeout.Clear(flag);

		if(isLock) LockUIFlagDic[flag] = isLock;
		else LockUIFlagDic.Remove(flag);

		var realIsLock = isLock;
		foreach(var _isLock in LockUIFlagDic.Values) {
			if(_isLock) {
				isLock = true;
				break;
			}
		}

		Log.lHide("LockUI", "Flag : " + flag, "LastIsLock : " + realIsLock, "IsLock: " + isLock, "UnlockTime" + autoUnlockTime);
		UICamera.list[0].useMouse = ! isLock;
		UICamera.list[0].useTouch = ! isLock;
		UICamera.list[0].useController = !isLock;
		UICamera.list[0].useKeyboard = !isLock;
		if(autoUnlockTime > 0) {
			DelayLockUI(false, flag, autoUnlockTime);
		}
	}
	/// <summary>
	/// target is ignored; it only forwards to the flag version.
	/// </summary>
	public static void LockUI(object target, bool isLock = true, string flag = "", float autoUnlockTime = 0) {
		LockUI(isLock, flag, autoUnlockTime);
	}
	/// <summary>
	/// A delay of zero or less does nothing.
	/// </summary>
	public static void DelayLockUI(bool isLock, string flag = "", float delay = 0) {
		if(delay > 0) {
			SetTimeout.Clear(flag);
			SetTimeout.add(flag, delay, delegate {
				LockUI(isLock, flag);
			}, true, true);
		}
	}

	/// <summary>
	/// Keys are gathered first because close removes entries from showViewDic, which cannot change
	/// while it is being enumerated. Views with CloseAllViewButMe set stay open.
	/// </summary>
	public static void closeAllView(params string[] argsExcludeView) {

		var keys = new List<string> ();

		foreach(var view in showViewDic) {
			bool isExclude = false;
			for(int i=0; i<argsExcludeView.Length; i++) {
				if(argsExcludeView[i] == view.Key) {
					isExclude = true;
					break;
				}
			}
			if( ! isExclude && ! view.Value.CloseAllViewButMe) keys.Add(view.Key);
		}

		for(int i=0; i<keys.Count; i++) {
			close(keys[i]);
		}
	}

	/// <summary>
	/// Same two-pass approach as closeAllView, limited to views whose type is FullView.
	/// </summary>
	public static void CloseAllFullView(params string[] argsExcludeView) {
		
		var keys = new List<string> ();
		
		foreach(var view in showViewDic) {
			bool isExclude = false;
			for(int i=0; i<argsExcludeView.Length; i++) {
				if(argsExcludeView[i] == view.Key) {
					isExclude = true;
					break;
				}
			}
			if( 	! isExclude
			   		&& ! view.Value.CloseAllViewButMe
			   		&& view.Value.ViewInfo.ViewType == eViewType.FullView
			   	) keys.Add(view.Key);
		}
		
		for(int i=0; i<keys.Count; i++) {
			close(keys[i]);
		}
	}

	public static bool CheckWigetShow<T>() {
		return CheckWigetShow(typeof(T).Name);
	}

	/// <summary>
	/// Relies on Unity's implicit bool conversion, which is false for a null or destroyed widget.
	/// </summary>
	public static bool CheckWigetShow(string name) {
		foreach(var view in showViewDic.Values) {
			if(view.GetShowedWidgets(name, true)) return true;
		}
		return false;
	}

    /// <summary>
    /// Resets all static bookkeeping, including the widget pool dictionary and lock flags. It does
    /// not destroy open views, cancel SetTimeout timers or re-enable UICamera input.
    /// </summary>
    public static void Clear()
    {
        _widgetsCache.Clear();
        showViewDic.Clear();
        showViewList.Clear();
        LockUIFlagDic.Clear();
        History = new ViewHistory();
    }
}
