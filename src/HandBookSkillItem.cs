/*
 * Shows a skill icon and, while its button is held, the tooltip for the skill id set through
 * OnRefreshData.
 */
using UnityEngine;

public class HandBookSkillItem : MonoBehaviour
{
    public FUIButton m_button;
    public FUITexture m_texture;

    private string m_id = "NULL";
    private Transform m_Transform;

    void Awake()
    {
        m_Transform = transform;
        m_button = m_Transform.GetComponent<FUIButton>();
        m_texture = m_Transform.Find("skillIcon").GetComponent<FUITexture>();
    }

    void Start()
    {
        m_button.onPressCallBack = (GameObject _go, bool _flag) =>
        {
            // "NULL" marks an item that was never given an id, so presses before OnRefreshData do
            // nothing.
            if (m_id.Equals("NULL"))
                return;
            
            SkillConfig config = Config.get<SkillConfig>(m_id);
            if (config == null)
            {
                Log.error("error: 没有这个技能");
                return;
            }

            // _flag is true on press and false on release, so the tooltip shows only while the
            // button is held.
            if (_flag)
                ToolTipsManager.Instance.ShowSkillTips(_go, config, 1, null);
            else
                ToolTipsManager.Instance.HideSkillTips();
        };
    }

    public void OnRefreshData(string _id)
    {
        m_id = _id;
        m_texture.load("SkillIcon/" + _id, null, true);
    }

}
