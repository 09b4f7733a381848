/*
 * Shows one story entry as either a picture alone or a title, text and video thumbnail, chosen by
 * the config's ShowType. Awake looks up the child widgets by fixed paths and wires the play
 * button. OnRefresh then toggles and fills those widgets for each config passed in.
 */
using UnityEngine;

public class StoryItem : MonoBehaviour {

    // 描述图片
    public FUITexture m_descriptionTexture;
    // 描述标题
    public FUILabel   m_storyTittle;
    // 描述文本
    public FUILabel   m_descriptionText;
    // 视频播放器
    public FUITexture m_descriptionVideo;
    // 视频播放按钮
    public FUIButton m_videoPlayButton;
    // 视频标题
    public FUILabel m_tittle;
    // URL
    private string m_vedioURL;

    private StoryConfig m_StoryConfig;
    private Transform m_Transform;

    void Awake()
    {
        m_Transform = transform;

        // The children must exist at these paths; Transform.Find returns null otherwise, and the
        // GetComponent call then throws.
        m_descriptionTexture   = m_Transform.Find("descriptionTexture").GetComponent<FUITexture>();
        m_storyTittle   = m_Transform.Find("storyTittle").GetComponent<FUILabel>();
        m_descriptionText   = m_Transform.Find("descriptionText").GetComponent<FUILabel>();
        m_descriptionVideo   = m_Transform.Find("descriptionVideo").GetComponent<FUITexture>();
        m_videoPlayButton = m_Transform.Find("descriptionVideo/play").GetComponent<FUIButton>();
        m_tittle = m_Transform.Find("descriptionVideo/tittle").GetComponent<FUILabel>();

        m_videoPlayButton.OnClickCallback = delegate(GameObject _go)
        {
            // Pressing play shows a one-button message box built from localized strings.
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("sure"),
                content = Lang.get("tips_toTheater"),
                title = Lang.get("tips")
            });
        };
    }

    public void OnRefresh(StoryConfig _config)  
    {
        m_StoryConfig = _config;

        // A null config hides every part of the entry.
        if (_config == null)
        {
            m_descriptionTexture.gameObject.SetActive(false);
            m_storyTittle.gameObject.SetActive(false);
            m_descriptionText.gameObject.SetActive(false);
            m_descriptionVideo.gameObject.SetActive(false);
            m_descriptionTexture.gameObject.SetActive(false);
        }
        else if (_config.ShowType == 0)
        {
           
       
            m_descriptionTexture.gameObject.SetActive(true);
            m_storyTittle.gameObject.SetActive(false);
            m_descriptionText.gameObject.SetActive(false);
            m_descriptionVideo.gameObject.SetActive(false);
          
            // ShowType 0 shows only the picture.
            m_descriptionTexture.load(_config.TextureName, null, true);
        }
        else if (1 == _config.ShowType)
        { 
            
            m_descriptionTexture.gameObject.SetActive(false);
            m_storyTittle.gameObject.SetActive(true);
            m_descriptionText.gameObject.SetActive(true);
            m_descriptionVideo.gameObject.SetActive(true);
           

            m_storyTittle.setText(_config.StoryTittle);
            m_descriptionText.setText(_config.Description);
            // Vedio needs at least three entries: 0 is the title, 1 the texture loaded into the
            // video widget, and 2 the stored URL.
            m_descriptionVideo.load(_config.Vedio[1], null, true); 

            m_tittle.setText(_config.Vedio[0]);
            m_vedioURL = _config.Vedio[2];
        }

    } 
}
