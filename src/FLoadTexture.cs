/*
 * Loads a named texture into an FUITexture on this object when Init is called with a "url" entry;
 * without that entry, Init does nothing.
 */
using UnityEngine;

/// <summary>
/// 加载贴图
/// 使用方式：
/// SpriteRenderer
/// InspectorAddScriptString
/// InspectorAddScriptFloat
/// 类型：GFloatLoadTexture
/// 参数一：url 贴图的资源名称 触发此方法的配置
/// </summary>
public class FLoadTexture : MonoBehaviour, IInitialization
{
    private string m_url = "";
    private FUITexture m_texture;

    private Transform m_Transform;
    public void Init(InspectorAddScriptEx args)
    {
        m_Transform = transform;
        InspectorDictionaryEx.DicValue key= args.DicGet("url");
        if (null == key) return;
        m_texture = m_Transform.GetComponent<FUITexture>();
        if (m_texture == null) m_texture = m_Transform.gameObject.AddComponent<FUITexture>();
        // Cleared first, so the old image is not shown while the new one loads.
        m_texture.mainTexture = null;
        m_url = args.DicGet("url").Str;
        if (null != m_texture)

        {
            load(m_url, null);
        }
    }

    /// <summary>
    /// In debug builds the texture is loaded synchronously from Resources at
    /// Paths.getTexPath(name), and the callback runs only if it is found; otherwise FUITexture.load
    /// receives the raw name.
    /// </summary>
    private void load(string _name, CallBack _call)
    {
        string path = Paths.getTexPath(_name);
        if (FGame.isDebug)
        {
            Texture tex = Resources.Load(path) as Texture;
            if (null != tex)
            {
                m_texture.mainTexture = tex;
                if (null != _call) _call();
            }
        }
        else
        {
            m_texture.load(_name, _call, true);
        }
    }
}
