//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Display row for one expression entry: textures, text and detail title.
/// </summary>
public class AnniversaryMoodsKingConfig : GameConfigData
{    
    ///~8 ID	
	public string id;

    ///~8 掉帽图标名字	
	public string nameTexture;

    ///~8 图标背景名字	
	public string bgTexture;

    ///~8 表情描述	
	public string content;

    ///~8 详情描述的title	
	public string detailTitle;
}
