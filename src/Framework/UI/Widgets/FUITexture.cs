using UnityEngine;

/// <summary>
/// The game's texture widget: load(name) shows the texture at Paths.getTexPath(name). Debug builds
/// read it from Resources at once; others load it through the asset cache.
/// </summary>
public class FUITexture : UITexture
{
	/// <summary>Resize to the texture's own size after each load.</summary>
	public bool Set_LoadedAutoPixel = false;

	private bool mIsGray;
	private string mLoadingName;

	public string TextureName {
		get { return mLoadingName; }
	}

	/// <summary>setMainTextureNull clears the old texture while the new one loads.</summary>
	public void load(string name, CallBack done = null, bool setMainTextureNull = false) {
		mLoadingName = name;
		if (setMainTextureNull) mainTexture = null;
		if (string.IsNullOrEmpty(name)) return;
		string path = Paths.getTexPath(name);
		if (FGame.isDebug) {
			onLoaded(name, Resources.Load<Texture>(path), done);
			return;
		}
		AssetsCachePool.LoadCanUnloadAsset(gameObject, path, delegate (CacheInfoData info, object[] args) {
			if (this == null || info == null) return;
			onLoaded(name, info.assetsData.DebugObj as Texture, done);
		});
	}

	/// <summary>Shows no texture (a later load of the old name is dropped too).</summary>
	public void load() {
		load(null, null, true);
	}

	private void onLoaded(string name, Texture tex, CallBack done) {
		// A later load wins over one still on its way.
		if (name != mLoadingName) return;
		if (tex == null) {
			Log.error("FUITexture.load not found", name);
			return;
		}
		mainTexture = tex;
		if (Set_LoadedAutoPixel) MakePixelPerfect();
		if (done != null) done();
	}

	public void SetGray(bool isGray = true) {
		mIsGray = isGray;
	}

	public bool GetGray() {
		return mIsGray;
	}
}
