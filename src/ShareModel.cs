/*
 * Holds share state, reached through inst from the model registered with ShareController: a PVE
 * flag plus a texture and rect the size of the screen.
 */
using UnityEngine;

public class ShareModel : BaseModel
{
    public static ShareModel inst
    {
        get { return Facade.getModuleModel<ShareController, ShareModel>(); }
    }

    public bool IsSharePve = false;

    public Texture2D m_pveTexture;

    public Rect m_pveRect;

    public ShareModel()
    {
        // Sized from Screen when the model is constructed, as RGB24 without mipmaps.
        m_pveTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
        m_pveRect = new Rect(0,0,Screen.width,Screen.height);        
    }

}
