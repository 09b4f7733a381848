/*
 * Holds one jump-to-store tip entry from game config; JumpStoreTipsView reads entry 1.
 */
using UnityEngine;

/// <summary>
/// 跳转商品配置
/// </summary>
public class JumpStoreConfig : GameConfigData
{

	public int id;

	public string icon;

	public string name;

	public string instructions;

	public int startcount;

	public bool iphonshow;//苹果审核提交屏蔽是否显示
}
