using UnityEngine;

/// <summary>
/// Put on a UISprite whose atlas is not in its prefab: on Start it loads the atlas prefab
/// Paths.getOtherRes(AtlasName), gives it to the sprite and dispatches DefaultAssetLoadComplete.
/// </summary>
public class AutoDefaultAtlasSprite : GameEventUnity
{
	public enum eEventName
	{
		DefaultAssetLoadComplete,
	}

	public string AtlasName;

	protected override void Start() {
		base.Start();
		var sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas != null || string.IsNullOrEmpty(AtlasName)) return;
		AssetsCachePool.Load(gameObject, Paths.getOtherRes(AtlasName), delegate (CacheInfoData info, object[] args) {
			if (this == null || info == null) return;
			var go = info.assetsData.DebugObj as GameObject;
			if (go != null) sprite.atlas = go.GetComponent<UIAtlas>();
			DispatchEvent(eEventName.DefaultAssetLoadComplete, this);
		});
	}
}
