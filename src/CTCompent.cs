/*
 * Displays one difficulty badge with a passed marker. The sprite name is "win_level_" plus the
 * difficulty, so 3 gives "win_level_3", and the pass object shows for any state other than 0.
 */
using UnityEngine;
public class CTCompent : BaseViewWidgets
{
    public UISprite m_difficultySprite;
    public GameObject m_pass;
    private Transform m_Transform;
    protected override void Awake()
    {
        base.Awake();
        m_Transform = this.transform;
        m_difficultySprite = m_Transform.Find("difficluty").GetComponent<UISprite>();
        m_pass = m_Transform.Find("pass").gameObject;
    }
    public void OnRefresh(int _difficulty,int _state)
    {
        m_difficultySprite.spriteName = "win_level_" + _difficulty;
        if (_state == 0)
        {
            m_pass.SetActive(false);
        }
        else
        {
            m_pass.SetActive(true);
        }
    }
}
