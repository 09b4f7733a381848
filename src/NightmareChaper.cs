/*
 * Builds the map for a nightmare chapter with the same flow as the elite type. A missing map shows
 * a localized notice and completes at once. Otherwise the map is cached, instantiated and set up,
 * level nodes lacking an InspectorDictionaryEx are destroyed, and a coroutine builds the levels,
 * star box, chooser and pass effect a frame later, then calls the load callback.
 */
using System;
using System.Collections;

using UnityEngine;
/// <summary>
/// 地狱关卡
/// </summary>
public class NightmareChaper : ChaperAbstract
{
	/// <summary>
	/// 初始化关卡地图
	/// </summary>
	/// <param name="map">地图</param>
	public override void InitMap(GameObject map,
		CacheInfoData mapCacheRes)
	{
		// The load failed: the view is cleared and the chapter Id is reported, and completion is
		// still signalled.
		if (!map)
		{
			mLevelView.ClearChooseLevel();
			mLevelView.ClearBox();
			mLevelView.mChapterName.text =
			    Lang.get("ScriptLang_343") + mCurrentData.Id + 
					Lang.get("ScriptLang_342") ;
			GlobalEvent.dispatch(eEventName.SmallTipsShow,
			                     Lang.get("ScriptLang_343") + mCurrentData.Id + 
			                     Lang.get("ScriptLang_342")); 
			
			if (mLoadMapCompleteCall != null)
				mLoadMapCompleteCall();
		}
		else
		{

			mLevelView.AddChaperCache(this.gameObject,mapCacheRes);
			GameObject chapterInst = NGUITools.AddChild(this.gameObject, map);
			//加载章节地图
			LoadChaper(chapterInst);
			//剔除小关卡
			StartCoroutine(CullSmallLevel(chapterInst.transform,()=>
			                              {
				//加载关卡
				LoadLevels(chapterInst, mCurrentData);
				//加载宝箱
				mLevelView.LoadStarBox(mCurrentData);
				//加载选择关卡
				mLevelView.InitChooseLevel(mCurrentData);
				//通关闪动效果
				LoadLevelPassEffect();
				//完成加载
				if (mLoadMapCompleteCall != null)
				{
					mLoadMapCompleteCall();
				}
			}));
		}
	}
	/// <summary>
	/// 剔除小关卡
	/// </summary>
	/// <param name="level"></param>
	private IEnumerator CullSmallLevel(Transform level,CallBack call)
	{
		Transform levels = level.Find("levels");
		
		for (int i = 0; i < levels.childCount; i++)
		{
			Transform child = levels.GetChild(i);
			
			if (null == child.GetComponent<InspectorDictionaryEx>())
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		// The one-frame wait lets the deferred Destroy calls finish, so the children that
		// LoadLevels pairs by index are only the configured ones.
		yield return 2;
		call();
	}
	
}
