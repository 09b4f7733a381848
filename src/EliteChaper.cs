/*
 * Builds the map for an elite chapter. A missing map shows a localized notice and completes at
 * once. Otherwise the map is cached and instantiated, level nodes without an InspectorDictionaryEx
 * are removed, and a frame later the levels, star box, level chooser and pass effect are built
 * before the load callback runs.
 */
using System;
using System.Collections;

using UnityEngine;

public class EliteChaper : ChaperAbstract
{

	/// <summary>
	/// 初始化关卡地图
	/// </summary>
	/// <param name="map">地图</param>
	public override void InitMap(GameObject map,
		CacheInfoData mapCacheRes)
	{
		// A null map means the asset did not load. The chooser and box are cleared, the label and
		// a tip show the chapter Id between two localized strings, and the callback still runs.
		if (!map)
		{
			mLevelView.ClearChooseLevel();
			mLevelView.ClearBox();
			mLevelView.mChapterName.text =
			    Lang.get("ScriptLang_343") + mCurrentData.Id + 
					Lang.get("ScriptLang_342") ;
			GlobalEvent.dispatch(eEventName.SmallTipsShow,
			                     Lang.get("ScriptLang_343") +
			                     mCurrentData.Id + 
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

			StartCoroutine(CullSmallLevel(chapterInst.transform, ()=>
			                               {
				//加载关卡
				LoadLevels(chapterInst, mCurrentData);
				mLevelView.LoadStarBox(mCurrentData);
				mLevelView.InitChooseLevel(mCurrentData);
				LoadLevelPassEffect();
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
	private IEnumerator CullSmallLevel(Transform level, CallBack call)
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
		// Destroy takes effect at the end of the frame. Yielding waits one frame so that
		// LoadLevels indexes only the remaining children; Unity treats the yielded 2 as a
		// single-frame wait.
		yield return 2;
		call();
	}


}
