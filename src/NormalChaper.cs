/*
 * Builds a story chapter's map in a single call, with no culling of small levels and no coroutine.
 * Levels, star box, chooser and pass effect are set up right after the map is instantiated.
 */
using UnityEngine;
/// <summary>
/// 剧情关卡
/// </summary>
public class NormalChaper : ChaperAbstract
{
	/// <summary>
	/// 初始化关卡
	/// </summary>
	/// <param name="map">地图</param>
    public override void InitMap(GameObject map,
	                             CacheInfoData mapCacheRes)
    {
		if (!map)
		{
			mLevelView.ClearChooseLevel();
			mLevelView.ClearBox();
			mLevelView.mChapterName.text = 
				Lang.get("ScriptLang_343") + mCurrentData.Id + 
					Lang.get("ScriptLang_342") ;
			GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_343") + mCurrentData.Id + 
			                     Lang.get("ScriptLang_342")); 
		}
		else
		{

			mLevelView.AddChaperCache(this.gameObject,mapCacheRes);
			GameObject chapterInst = NGUITools.AddChild(this.gameObject, map);
			//加载章节地图
			LoadChaper(chapterInst);
			//加载关卡
			LoadLevels(chapterInst, mCurrentData);
			//加载宝箱
			mLevelView.LoadStarBox(mCurrentData);
			//加载选择关卡
			mLevelView.InitChooseLevel(mCurrentData);
			//显示完成闪动
			LoadLevelPassEffect();
		}
		// Completion runs on both branches, either after the map is built or after the missing-map
		// notice.
		if (mLoadMapCompleteCall != null)
			mLoadMapCompleteCall();
    }    
}
