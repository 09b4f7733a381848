/*
 * Manages the RoleTitleItem instances for scene objects. Each is cloned from a hidden template
 * under ViewInfo.UI_AnimContent and kept in a dictionary keyed by its scene object. Creating,
 * fetching or removing an item reassigns bubble depths across all items.
 */
using UnityEngine;
using System.Collections.Generic;
 

/// <summary>
/// 逻辑.同时绘画FUIAnim在唯一本类下,方便屏蔽组.
/// </summary>
public class RoleTitleView : BaseView
{
    #region ui
    public RoleTitleItem UI_ItemTemplate;
    #endregion
 

    #region unity event function 
    Dictionary<IRoleTitleSceneObj, RoleTitleItem> mTitleDicEx;     
    const int m_baseLayerIndex = 0;
    protected override void Awake()
    {
        base.Awake();
        CloseAllViewButMe = true;
        mTitleDicEx = new Dictionary<IRoleTitleSceneObj, RoleTitleItem>();
        // The template gets its RoleTitleItem component at runtime and stays inactive; only its
        // clones are shown.
        UI_ItemTemplate = ViewInfo.TransfDic["UI_ItemTemplate"].gameObject.AddComponent<RoleTitleItem>();
        UI_ItemTemplate.gameObject.SetActive(false);
    }
    #endregion

	#region public function
    public RoleTitleItem CreateItem(IRoleTitleSceneObj sceneObj, BattleSystem.BattleRole battleRole)
	{
        RoleTitleItem item = null;
        // Clones use no fixed camera and follow their object. Dictionary.Add throws if the same
        // scene object is added twice.
        item =  Utils.addChild<RoleTitleItem>(UI_ItemTemplate, ViewInfo.UI_AnimContent.transform);
        
		item.name = "Item:" + sceneObj.Transf;
		item.gameObject.SetActive(true); 
 
		item.Init(sceneObj, battleRole, null, true);
		mTitleDicEx.Add(sceneObj, item);
        RefreshUILayer();
		return item;
	}
    public RoleTitleItem GetItem(IRoleTitleSceneObj sceneObj)
    {
        RoleTitleItem item = null;
        mTitleDicEx.TryGetValue(sceneObj, out item);
        RefreshUILayer();
        return item;
    }
	public void RemoveItem(IRoleTitleSceneObj sceneObj)
	{ 
        RoleTitleItem item = null;
		mTitleDicEx.TryGetValue(sceneObj, out item);
        if (item == null)
            return;
		
        item.Dispose();
        mTitleDicEx.Remove(sceneObj);
        RefreshUILayer();
	}

    /// <summary>
    /// Depths follow the dictionary's enumeration order. The first item gets background 0 and text
    /// 1, the second gets background 1 and text 2, and so on.
    /// </summary>
    void RefreshUILayer()
    {
        int layerIndex = 0;
        foreach (RoleTitleItem title in mTitleDicEx.Values)
        {
            title.m_SayBg.depth = layerIndex;
            title.UI_Say.depth = layerIndex + 1;
            layerIndex++;
        }
    }

	#endregion

 
}
