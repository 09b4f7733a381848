/*
 * Shared base for a chapter map panel inside LevelView. Load records the chapter in LevelModel and
 * fetches the map asset, and the loaded object goes to the subclass's InitMap. InitMap runs
 * LoadChaper and then LoadLevels, which fill the camera, background, move-root and
 * mRecordChaper.levelTrans fields that every later step reads. GoLevel picks a source and a target
 * level node, then either snaps there with MoveTo or animates with CameraMove, which tweens the
 * move root, background and camera and shows a screen mask at the same time. When the path tween
 * ends, OnMoveOver rebuilds the level info popup and calls the callback stored by
 * WaitChooseLevelMove.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 关卡面板（切换场景）
/// </summary>
public abstract class ChaperAbstract : BaseViewWidgets
{
	/// <summary>
	/// 主界面
	/// </summary>
	public LevelView mLevelView;
	/// <summary>
	/// 当前章节数据
	/// </summary>
	public ChapterData mCurrentData;
	/// <summary>
	/// 关卡关联
	/// </summary>
	public RecordChaperData mRecordChaper;
	/// <summary>
	/// 相机
	/// </summary>
	public Camera mChapterCamera;
	/// <summary>
	/// 背景位移
	/// </summary>
	public Transform mMapBackGround;
	/// <summary>
	/// 所有场景物体
	/// </summary>
	public Transform mMove;
	/// <summary>
	/// 场景加载完成回调
	/// </summary>
	public CallBack mLoadMapCompleteCall;
	/// <summary>
	/// 完成所有动作的最终回调
	/// </summary>
	private CallBack mMoveOverCall;
	/// <summary>
	/// 初始化界面
	/// </summary>
	public override void Init()
	{
		base.Init();
		// The cast assumes the parent view is a LevelView; any other parent throws
		// InvalidCastException here, and most methods below read prefabs and labels from
		// mLevelView.
		mLevelView = (LevelView)ParentView;
	}
	/// <summary>
	/// 初始化地图信息
	/// </summary>
	/// <param name="map">地图</param>
	public abstract void InitMap(GameObject map,
		CacheInfoData mapCacheRes);

	/// <summary>
	/// 加载章节信息
	/// </summary>
	/// <param name="chapter">章节</param>
	/// <param name="completeCall">加载完成回调</param>
	public virtual void Load(ChapterData chapter, CallBack completeCall)
	{
		// The callback is only stored here; each InitMap override decides when to invoke it,
		// either after the map is built or when the load fails.
		mLoadMapCompleteCall = completeCall;
		// The chapter is written into the shared LevelModel and read back, so mCurrentData is
		// whatever the model holds. LoadChaper later uses it to name the map instance, so Load
		// must run first.
		LevelModel.inst.CurrentChapterData = chapter;
		mCurrentData = LevelModel.inst.CurrentChapterData;
		LoadChapterMap(chapter, InitMap);
	}
	/// <summary>
	/// 加载章节
	/// </summary>
	/// <param name="chapterInst">章节实体</param>
	public void LoadChaper(GameObject chapterInst)
	{
		// The record component lives on the map instance and goes away with it. LoadLevels fills
		// its levelTrans array, which GoLevel and LoadLevelPassEffect search by node name.
		mRecordChaper = chapterInst.AddComponent<RecordChaperData> ();
		//章节放到一边
		chapterInst.transform.localPosition =  new Vector3(100000 ,1000 ,0);
		//缩放还原
		InspectorDictionaryEx mpaInfo = chapterInst.GetComponent<InspectorDictionaryEx>();
		// The scale entry must be an integer string, because int.Parse throws FormatException on a
		// value such as "1.5". The same value is applied to all three axes.
		if(mpaInfo && mpaInfo.DicGet("scale") != null)
		{
			int orignScale = int.Parse(mpaInfo.DicGet("scale").Str);
			chapterInst.transform.localScale = new Vector3(orignScale,orignScale,orignScale);	
		}
		// The prefab must provide these children. ChapterBackMove rotates back, and MoveTo and
		// CameraMove move the move node. The camera must exist under move, or setting
		// backgroundColor throws.
		mMapBackGround = chapterInst.transform.Find("back");
		mMove = chapterInst.transform.Find("move");
		mChapterCamera = find<Camera>(chapterInst, "move/Main Camera");
		mChapterCamera.backgroundColor = Color.black;

		chapterInst.name = mCurrentData.Id;
		mLevelView.mChapterName.text = mCurrentData.Name;

	}
	/// <summary>
	/// 加载章节地图信息
	/// </summary>
	public void LoadChapterMap(ChapterData chapter, CallBack<GameObject,
			CacheInfoData> call)
	{
		// PT-style chapters load their asset by the full Id. Other styles pass the last two
		// characters of the Id through Utils.StrToInt, so the Id needs at least two characters or
		// Substring throws.
		string name = chapter.Style == LevelStyle.PT
			? chapter.Id : Utils.StrToInt(chapter.Id.Substring(chapter.Id.Length - 2)).ToString();
		// The loaded object and its cache info go to the callback, which Load sets to InitMap.
		Loader.getOtherRes ("Level/" + name, call);
	}
	/// <summary>
	/// 加载关卡
	/// </summary>
	/// <param name="chapterInst">章节实体</param>
	public void LoadLevels(GameObject chapterInst, ChapterData cData)
	{
		// Children of levels are matched to cData.Levels only by index, so the child order in the
		// prefab must follow the level order. Example: 5 children and 3 levels give 3 renamed
		// nodes, children 3 and 4 hidden, and a levelTrans array of length 3.
		Transform levels = chapterInst.transform.Find("levels");
		if(levels && levels.childCount > 0)
		{
			
			int levelIndex = 0;
			for (int i = 0; i < levels.childCount; i++)
			{
				//坐标
				Transform level = levels.GetChild(i);

				if( i < cData.Levels.Count)
				{
					LevelData l = cData.Levels[i];
					
					// Renaming the node to the level Id lets later lookups find it by transform
					// name.
					level.name = l.Id;

					// CheckLevelEnable must run before LoadLevelLock. It can set Enable on the
					// next playable level, and that flag keeps the lock icon off that level.
					CheckLevelEnable(l,level);
					{
						LoadArrows(l,level);
						LoadLevelLock(l,level);
					}
					levelIndex++;
				}
				else
				{
					level.gameObject.SetActive(false);
				}
			}
			// levelIndex equals the smaller of the child count and the level count, so each index
			// i stored below falls inside the array.
			mRecordChaper.levelTrans = new Transform[levelIndex];
			for (int i = 0; i < levels.childCount; i++)
			{
				//坐标
				Transform level = levels.GetChild(i);
				if( i < cData.Levels.Count)
				{

					//记录关卡对象
					mRecordChaper.levelTrans[i] = level;

				}
			}
		}
	
	}
	/// <summary>
	/// 加载箭头
	/// </summary>
	/// <param name="l">关卡数据</param>
	/// <param name="level">关卡坐标节点</param>
	private void LoadArrows(LevelData l,Transform level)
	{
		// Only the next level to play gets the bouncing arrow, and only while it is unpassed. A
		// level node without an arrowsPoint child is skipped.
		if(l.Id.Equals(LevelModel.inst.GetNextLevel().Id)
		   && !l.Pass)
		{
			Transform arrowsPoint = level.Find("arrowsPoint");
			if(null == arrowsPoint)
				return;
			GameObject arrows  = NGUITools.AddChild(arrowsPoint.gameObject,
			                                        mLevelView.mArrowsPrefab);
			// A UI size of zero or less falls back to unit scale.
			arrows.transform.localScale = l.baseData.levelArrwosUISize > 0
				? Vector3.one * l.baseData.levelArrwosUISize
					: Vector3.one;
			// The arrow ping-pongs between its spawn position and a point 0.3 units lower, with a
			// 0.6-second leg and z set to 0.
			float x = arrows.transform.localPosition.x;
			float y = arrows.transform.localPosition.y - 0.3f;
			TweenPosition tween = TweenPosition.Begin(arrows,0.6f 
			                                          ,new Vector3(x,y,0));
			tween.style = UITweener.Style.PingPong;

			// Sorting one above the level sprite draws the arrow on top, so the level node must
			// carry a SpriteRenderer.
			int layer = level.GetComponent<SpriteRenderer>().sortingOrder + 1;
			arrows.GetComponent<SpriteRenderer>().sortingOrder = layer;
		}

	}
	/// <summary>
	/// 加载锁
	/// </summary>
	/// <param name="l">关卡数据</param>
	/// <param name="level">关卡坐标节点</param>
	private void LoadLevelLock(LevelData l,Transform level)
	{
		// Locks appear only on levels that are neither passed nor enabled, and never on small
		// levels.
		if(!l.Pass && !l.Enable
		   && l.CType != Def.eSceneChildType.small /* 小关卡没有锁， 不能进入*/)
		{
			GameObject levelIcon  = NGUITools.AddChild(level.gameObject,
			                                           mLevelView.mLockPrefab);

			// The lock child gets the negated local Euler angles of the level node. Its scale is
			// reset to the prefab's own scale, and it is sorted one above the level sprite.
			Vector3 rotate = level.transform.localEulerAngles;

			levelIcon.transform.localEulerAngles  
				= new Vector3(-rotate.x, -rotate.y, -rotate.z);

			int layer = level.GetComponent<SpriteRenderer>().sortingOrder + 1;

			levelIcon.transform.localScale = mLevelView.mLockPrefab.transform.localScale;
		
			levelIcon.GetComponent<SpriteRenderer>().sortingOrder = layer;
		}
	}
	/// <summary>
	/// 加载关卡闪动效果
	/// </summary>
	public void LoadLevelPassEffect()
	{
		// The effect is added only when the next level exists, is enabled and is not yet passed.
		LevelData current = LevelModel.inst.GetNextLevel();

		if(current != null && !current.Pass
		   && current.Enable)
		{
			// This needs LoadLevels to have filled levelTrans. The matching node is found by the
			// Id name it was given there.
			foreach(Transform levelTrans in mRecordChaper.levelTrans)
			{
				string name = levelTrans.name;
				
				LevelData l = LevelModel.inst.GetLevelDataByLevelId(name);
				
				if(l != null && l.Id.Equals(current.Id))
				{
					// The effect child is named effect below, so this check stops a repeated call
					// from stacking a second copy. Only one node matches, so the search ends
					// there.
					if(levelTrans.Find("effect"))
						break;
					// Small levels use the first effect prefab, and all other levels use the
					// second.
					string path = l.CType == Def.eSceneChildType.small 
						? "LevelPoint/LevelPoint_1" 
							: "LevelPoint/LevelPoint_2";
					// The effect loads asynchronously. The callback places it at the FlashPoint
					// child's world position if one exists, otherwise at the level's local origin,
					// and sorts its first SpriteRenderer above the level sprite.
					Loader.getUIEffect(path ,levelTrans, (g) =>
					                   {
						GameObject effect = g.gameObject;
						effect.transform.localScale = Vector3.one;
						effect.name = "effect";
						SpriteRenderer render = effect.GetComponentInChildren<SpriteRenderer> ();
						if (render)
						{
							int layer = levelTrans.GetComponent<SpriteRenderer> ().sortingOrder + 1;
							render.sortingOrder = layer;
						}
						//获取目标点
						Transform flashPoint =  levelTrans.Find("FlashPoint");
						//设置自己的位置
						if(flashPoint)
							effect.transform.position =	flashPoint.position;
						else
							effect.transform.localPosition = Vector3.zero;
					});
				}
			}
		}
	}
	/// <summary>
	/// 设置这一关是否可达
	/// </summary>
	/// <param name="l">关卡数据</param>
	/// <param name="level">关卡坐标节点</param>
	private void CheckLevelEnable(LevelData l,Transform level)
	{
		// Both components must exist on the level node. For a style not listed below, nothing
		// changes.
		BoxCollider collider = level.GetComponent<BoxCollider>();
		SpriteRenderer render = level.GetComponent<SpriteRenderer>();

		// In PT style a passed small level is greyed and made unclickable. An unpassed small level
		// follows the general rule in the else branch.
		if(LevelModel.inst.Style == LevelStyle.PT)
		{
			if(l.Pass && l.CType == Def.eSceneChildType.small)
			{
				render.color = Color.gray;
				collider.enabled = false;
			}
			else
			{
				// Marking the next level Enable changes the shared LevelData, so LoadLevelLock and
				// GoLevel later see it as reachable. This applies in all three branches. A greyed
				// level that is not enabled keeps its collider active.
				if(l.Id.Equals(LevelModel.inst.GetNextLevel().Id))
				{
					l.Enable = true;
				}
				if(!l.Enable)
				{
					render.color = Color.gray;
				}
			}
		}
		else if(LevelModel.inst.Style == LevelStyle.JY)
		{

			// JY style greys and disables every small level, passed or not.
			if(l.CType == Def.eSceneChildType.small)
			{
				collider.enabled = false;
				render.color = Color.gray;
			}
			else
			{
				if(l.Id.Equals(LevelModel.inst.GetNextLevel().Id))
				{
					l.Enable = true;
				}
				if(!l.Enable)
				{
					render.color = Color.gray;
				}
			}
		}
		else if(LevelModel.inst.Style == LevelStyle.EM)
		{
			// EM style applies the same rule as JY.
			if(l.CType == Def.eSceneChildType.small)
			{
				collider.enabled = false;
				render.color = Color.gray;
			}
			else
			{
				if(l.Id.Equals(LevelModel.inst.GetNextLevel().Id))
				{
					l.Enable = true;
				}
				if(!l.Enable)
				{
					render.color = Color.gray;
				}
			}
		}
	}
	/// <summary>
	/// 加载关卡信息
	/// </summary>
	public void LoadLevelInfo()
	{
		// Any popup already open is faded out first, so only the new one stays.
		DestoryLevelInfo();
		LevelInfoView infoView = GetWidgets<LevelInfoView>(mLevelView.mLevelInfoPrefab,this.transform,null);
		infoView.InitLevelInfo(mChapterCamera ,  mRecordChaper);
		// The new view starts at zero scale and is shown 0.1 seconds later. The lambda checks both
		// objects because either may be destroyed before the timeout fires, and Unity's bool
		// conversion is false for destroyed objects.
		infoView.transform.localScale = Vector3.zero;
		
		SetTimeout.add(0.1f,new CallBack(()=>
		                                 {
			if((bool)this && (bool)infoView)
				infoView.transform.localScale = Vector3.one;
		}) ,true,true);

	}
	/// <summary>
	/// 清理关卡对话框
	/// </summary>
	public void DestoryLevelInfo()
	{
		LevelInfoView[] views = null ;

		// All three styles collect the same views. For any other style, views stays null and
		// nothing is closed.
		if(LevelModel.inst.Style == LevelStyle.PT)
		{
			views = GetComponentsInChildren<LevelInfoView>();
		}
		else if(LevelModel.inst.Style == LevelStyle.JY)
		{
			views = GetComponentsInChildren<LevelInfoView>();
		}
		else if(LevelModel.inst.Style == LevelStyle.EM)
		{
			views = GetComponentsInChildren<LevelInfoView>();
		}

		if(views != null && views.Length > 0)
		{

			for (int i = 0; i < views.Length; i++)
			{
				LevelInfoView info = views[i];

				// Each view fades to alpha 0 over 0.2 seconds and closes only when the fade ends,
				// so it stays in the hierarchy until then.
				TweenAlpha ta = TweenAlpha.Begin(info.gameObject , 0.2f ,0.0f );

				ta.AddOnFinished(()=>{ info.Close(); });


			}

		}
	}
	/// <summary>
	/// 移动到某个位置
	/// </summary>
	/// <param name="point"></param>
	/// <param name="chapterInspector">章节数据</param>
	public void MoveTo(Vector3 point,InspectorDictionaryEx chapterInspector)
	{
		// This snaps the move root at once with no tween; it is the single-node branch of GoLevel.
		mMove.transform.position = point;
		if(null != chapterInspector)
		{
			// The x, y and z entries are required. The rx, ry, rz and fov entries are optional and
			// default to 0, and a fov of 0 keeps the camera's current field of view.
			float x = float.Parse(chapterInspector.DicGet("x").Str);
			float y = float.Parse(chapterInspector.DicGet("y").Str);
			float z = float.Parse(chapterInspector.DicGet("z").Str);
			Vector3 rotate = Vector3.zero;
			float fov = 0;
			if(chapterInspector.DicGet("rx") != null)
				rotate.x = float.Parse(chapterInspector.DicGet("rx").Str);
			if(chapterInspector.DicGet("ry") != null)
				rotate.y = float.Parse(chapterInspector.DicGet("ry").Str);
			if(chapterInspector.DicGet("rz") != null)
				rotate.z = float.Parse(chapterInspector.DicGet("rz").Str);
			//修复视野范围
			if(chapterInspector.DicGet("fov") != null)
				fov = float.Parse(chapterInspector.DicGet("fov").Str);
			if(fov > 0)
				mChapterCamera.fieldOfView = fov;



			mChapterCamera.transform.localEulerAngles = rotate;
			mChapterCamera.transform.localPosition =  new Vector3(x ,y ,z);
		}
		else
		{
			Log.l("找不带关卡InspectorDictionaryEx配置");
		}
		//加载关卡信息
		LoadLevelInfo();
	
	}
	/// <summary>
	/// 移动相机
	/// </summary>
	/// <param name="paths">路径</param>
	/// <param name="chapterInspector">章节数据</param>
	/// <param name="isGoOn">是否是下一关</param>
	public void CameraMove(Transform[] paths,InspectorDictionaryEx chapterInspector,bool isGoOn)
	{
		//清理关卡界面
		DestoryLevelInfo();
		//路径
		Vector3[] movePath =  new Vector3[paths.Length];
		// The tween points are the local positions of the level nodes in order, with the source
		// first and the target last.
		for(int i = 0 ; i < paths.Length ; i++)
		{
			movePath[i] = paths[i].localPosition;

		}
		// The duration is 0.5 seconds per point, so a two-point path takes 1 second. Forward moves
		// use quad easing and backward moves use sine easing.
		float time = paths.Length * 0.5f;
		Hashtable tweenConfig = new Hashtable ();
		tweenConfig.Add ("path",movePath);
		tweenConfig.Add ("easeType",isGoOn? iTween.EaseType.easeInOutQuad
		                 :iTween.EaseType.easeInOutSine);
		tweenConfig.Add ("time", time);
		// Ignoring the time scale keeps the move running while the game's time scale is changed or
		// set to zero.
		tweenConfig.Add ("ignoretimescale",true);
		tweenConfig.Add ("movetopath",false);



		// OnMoveOver is registered under the f_oncomplete key so that it runs when the path tween
		// ends.
		tweenConfig.Add ("f_oncomplete", new CallBack(OnMoveOver));
		// The background, camera and screen-mask animations below start in the same frame as this
		// tween. chapterInspector must be non-null here, because ChapterBackMove and MoveMovie
		// read it without a check.
		iTween.MoveTo (mMove.gameObject, tweenConfig);


		//背景缓动
		ChapterBackMove(chapterInspector);
		//相机位移
		ChapterCameraMove(chapterInspector);
		//过关电影
		MoveMovie(chapterInspector,isGoOn);
	}
	/// <summary>
	/// 背景缓动
	/// </summary>
	public void ChapterBackMove(InspectorDictionaryEx chapterInspector)
	{
		//背景移动
		if(chapterInspector.DicGet("bgRz") != null)
		{
			// The background rotates to the bgRz angle on z over 0.8 seconds. Without a bgRz entry
			// it stays put.
			float z = float.Parse(chapterInspector.DicGet("bgRz").Str);
			Hashtable tweenConfig = new Hashtable();
			tweenConfig.Add("z" ,z);
			tweenConfig.Add("easeType" ,iTween.EaseType.easeInOutQuad);	
			tweenConfig.Add("time" ,0.8f);
			tweenConfig.Add ("ignoretimescale",true);
			tweenConfig.Add("movetopath" ,false);
			iTween.RotateTo(mMapBackGround.gameObject, tweenConfig);
		}
	}
	/// <summary>
	/// 移动结束回调
	/// </summary>
	public void OnMoveOver()
	{
		// The tween callback can fire after this panel is destroyed, and in that case the method
		// returns early.
		if(!this)
			return;
		//添加一个关卡表现
		LoadLevelInfo();

		// mMoveOverCall is never cleared, so the same callback fires again after each later move
		// until WaitChooseLevelMove replaces it.
		if(mMoveOverCall != null)
			mMoveOverCall();
	}
	/// <summary>
	/// 摄像机缓动
	/// </summary>
	public void ChapterCameraMove(InspectorDictionaryEx chapterInspector)
	{
		//缓动相机
		if(null != chapterInspector)
		{
			// This reads the same entries as MoveTo but animates them: position moves linearly
			// over 0.5 seconds and rotation over 1 second.
			float x = float.Parse(chapterInspector.DicGet("x").Str);
			float y = float.Parse(chapterInspector.DicGet("y").Str);
			float z = float.Parse(chapterInspector.DicGet("z").Str);

			Vector3 rotate = Vector3.zero;
			if(chapterInspector.DicGet("rx") != null)
				rotate.x = float.Parse(chapterInspector.DicGet("rx").Str);
			if(chapterInspector.DicGet("ry") != null)
				rotate.y = float.Parse(chapterInspector.DicGet("ry").Str);
			if(chapterInspector.DicGet("rz") != null)
				rotate.z = float.Parse(chapterInspector.DicGet("rz").Str);

			float fieldOfView = 0;
			if(chapterInspector.DicGet("fov") != null)
				fieldOfView = float.Parse(chapterInspector.DicGet("fov").Str);

			Hashtable tweenConfig = new Hashtable();
			tweenConfig.Add ("x" ,x);
			tweenConfig.Add ("y" ,y);
			tweenConfig.Add ("z" ,z);

			tweenConfig.Add ("easeType" ,iTween.EaseType.linear);

			tweenConfig.Add ("time" , 0.5f);
			tweenConfig.Add ("movetopath",false);

			// A positive fov is applied in one step after 0.9 seconds. The guard skips it if the
			// panel or camera is destroyed in the meantime.
			if(fieldOfView > 0)
				DelayRun(0.9f,()=>
				         {
					if(this && mChapterCamera)
						mChapterCamera.fieldOfView = fieldOfView;
				});

			iTween.MoveTo (mChapterCamera.gameObject, tweenConfig);

			iTween.RotateTo(mChapterCamera.gameObject,rotate,1.0f);
		}
		else
		{
			Log.l("找不带关卡InspectorDictionaryEx配置");
		}
	}
	/// <summary>
	/// 过关电影
	/// </summary>
	public void MoveMovie(InspectorDictionaryEx chapterInspector ,bool goNext)
	{
		// delayS delays the mask and time sets how long it lasts; both default to 0.
		float beginDelayS = 0;
		float beginTime = 0;
		
		if(chapterInspector.DicGet("delayS") != null)
			beginDelayS = float.Parse(chapterInspector.DicGet("delayS").Str);
		if(chapterInspector.DicGet("time") != null)
			beginTime = float.Parse(chapterInspector.DicGet("time").Str);
		//下一关
		if(goNext 
		   && chapterInspector.DicGet("goTween") != null
		   &&chapterInspector.DicGet("goTween").Str.Equals("1"))
		{
			// A forward move with goTween set to "1" shows a black screen mask with 0.2-second
			// fades. Example: delayS 0.3 and time 1 dispatch the mask after 0.3 seconds with a
			// duration of 1.
			ScreenMaskInfo screenMask = new ScreenMaskInfo();
			screenMask.durationTime = beginTime;
		
			screenMask.maskColor = DefColor.BLACK;
			screenMask.tweenBeginTime = 0.2f;
			screenMask.tweenEndTime = 0.2f;
			
			if(beginDelayS > 0)
				DelayRun(beginDelayS , () =>
				         {
					GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
				});
			else
				GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);

		}

		//返回关
		if(!goNext 
		   && chapterInspector.DicGet("backTween") != null
		   &&chapterInspector.DicGet("backTween").Str.Equals("1"))
		{
			// This is the same mask for a backward move, gated by backTween set to "1".
			ScreenMaskInfo screenMask = new ScreenMaskInfo();
			screenMask.durationTime = beginTime;
		
			screenMask.maskColor = DefColor.BLACK;
			screenMask.tweenBeginTime = 0.2f;
			screenMask.tweenEndTime = 0.2f;
			
			if(beginDelayS > 0)
				DelayRun(beginDelayS , () =>
				         {
					GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
				});
			else
				GlobalEvent.dispatch(eEventName.ScreenMaskShow, screenMask);
		}
	}
	/// <summary>
	/// 选择关卡协程
	/// </summary>
	/// <returns>The choose level move.</returns>
	/// <param name="level">Level.</param>
	/// <param name="overCall">Over call.</param>
	public IEnumerator WaitChooseLevelMove(LevelData level,CallBack overCall)
	{
		// The callback must be stored before GoLevel runs, because OnMoveOver reads it when the
		// move ends. WaitForSeconds delays GoLevel by 0.3 seconds of scaled time.
		mMoveOverCall = overCall;

		yield return new WaitForSeconds(0.3f);

		GoLevel(level);
	}
	/// <summary>
	/// 去下一个关卡
	/// </summary>
	public void GoNewLevel()
	{
		// A null source and a null target make GoLevel move to LevelModel's next level.
		GoLevel(null,null,true);
	}
	/// <summary>
	/// 去最后的一个关卡
	/// </summary>
	public void GoEndLevel()
	{
		// The target is the chapter's last level, mapped through GetCanMoveLevel. An empty level
		// list makes the index -1, and the indexer throws.
		LevelData current = LevelModel.inst.CurrentChapterData.Levels[LevelModel.inst.CurrentChapterData.Levels.Count-1];
		GoLevel(null,LevelModel.inst.GetCanMoveLevel(current) ,true);
	}
	/// <summary>
	/// 去下一关
	/// </summary>
	/// <param name="to">下关.</param>
	public void GoLevel(LevelData to)
	{
		// A null target falls back to the model's next level inside the three-argument overload.
		GoLevel(null ,to != null ? LevelModel.inst.GetCanMoveLevel(to) : null, true);
	}
	/// <summary>
	/// 去一个关卡
	/// </summary>
	/// <param name="from">从哪个关卡开始.</param>
	/// <param name="to">到这个关卡.</param>
	public void GoLevel(LevelData from , LevelData to,bool isGoOn)
	{
		// 当前关
		LevelData cur = from;
		// 下一关
		LevelData next = to;
		// 当前哪个关
		if(null != cur)
		{
			// A small source level is replaced by its GetCanMoveLevel result before its node is
			// looked up.
			if(cur.CType == Def.eSceneChildType.small)
				cur = LevelModel.inst.GetCanMoveLevel(cur);
		}
		// 下一关
		if(null == next)
		{
			// Only this default target gets the small-level mapping. An explicit small target is
			// never matched below, because small nodes are skipped, so no target node is added.
			next = LevelModel.inst.GetNextLevel();
			
			if(next.CType == Def.eSceneChildType.small)
				next = LevelModel.inst.GetCanMoveLevel(next);
		}
		// Without the record that LoadChaper creates, nothing moves.
		if(null != mRecordChaper)
		{
			//去下一个关的时候在设置为当前游戏关
			if(next != null)
			{
				// The move still goes to a target that is neither passed nor enabled, but the
				// current level is then set to the model's next level.
				if(next.Pass || next.Enable)
					LevelModel.inst.CurrentLevelData = next;
				else
					LevelModel.inst.CurrentLevelData = LevelModel.inst.GetNextLevel();
			}
			// paths holds at most two nodes: the source node if found, then the target node. The
			// target also supplies the camera settings and currentLevelIndex.
			List<Transform> paths = new List<Transform>();
			InspectorDictionaryEx chapterInspector = null; //章节数据
			//取得被穿越的关卡坐标 和 目标 关卡坐标
			for(int i = 0 ; i < mRecordChaper.levelTrans.Length ; i ++)
			{
				string name = mRecordChaper.levelTrans[i].name;
				if(cur != null && cur.Id.Equals(name))
				{
					paths.Add(mRecordChaper.levelTrans[i]);
					break;
				}
			}
			for(int i = 0 ; i < mRecordChaper.levelTrans.Length ; i ++)
			{
				string name = mRecordChaper.levelTrans[i].name;
				if(next != null && next.Id.Equals(name))
				{
					if(next.CType != Def.eSceneChildType.small)
					{
						mRecordChaper.currentLevelIndex = i;
						chapterInspector  = mRecordChaper.levelTrans[i].GetComponent<InspectorDictionaryEx>();
						paths.Add(mRecordChaper.levelTrans[i]);
						break;
					}
				}
				
			}
			// Two nodes animate from source to target, and one node snaps. A snap happens when
			// there is no source, or when only the source is found; then chapterInspector is null,
			// and MoveTo only logs and rebuilds the popup.
			if(paths.Count > 1)
			{
				CameraMove(paths.ToArray(), chapterInspector,isGoOn);
			}
			else if(paths.Count > 0)
			{
				MoveTo(paths[0].position ,chapterInspector);           
			}
		}
	}
}
