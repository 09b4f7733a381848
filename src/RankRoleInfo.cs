/*
 * Fills a role cell with its icon, a stage frame sprite and a centred row of stars cloned from a
 * hidden template.
 */
using UnityEngine;

public class RankRoleInfo : MonoBehaviour
{
    private FUITexture m_RoleIcon;
    private UISprite m_Star;
    private Transform m_StarGrid;
    private UISprite m_Stage;
    private Transform m_StageDecoration;

    private void InstObject ()
    {
        m_Stage = GetComponent<UISprite> ();
        m_RoleIcon = Utils.FindObj<FUITexture> (transform, "Icon");
        m_Star = Utils.FindObj<UISprite> (transform, "star");
        m_StarGrid = transform.Find ("StarContent");
        m_StageDecoration = Utils.FindObj<Transform> (transform, "Stages");
    }

    /// <summary>
    /// Offsets for an even star count, placed in pairs moving outward from the centre: four stars
    /// sit at -10, 10, -30 and 30 on x.
    /// </summary>
    private Vector3[] m_evenNumbersPos = new Vector3[] {
        new Vector3(-10f,-31f,0f),
        new Vector3(10f,-31f,0f),
        new Vector3(-30f,-31f,0f),
        new Vector3(30f,-31f,0f),
    };

    /// <summary>
    /// Odd counts start at the centre and then spread out in pairs, so three stars land at 0, -20
    /// and 20.
    /// </summary>
    private Vector3[] m_oddNumbersPos = new Vector3[] {
        new Vector3(0f,-31f,0f),
        new Vector3(-20f,-31f,0f),
        new Vector3(20f,-31f,0f),
        new Vector3(-40f,-31f,0f),
        new Vector3(40f,-31f,0f),
    };
    public void Init (RoleData r)
    {
        
        InstObject ();

        m_RoleIcon.load (r.baseData.icon, null);

        m_Stage.spriteName = "stagekuang_" + GameUtils.GetRoleStage2SpriteName (r.Stage);

        // Old stars are removed first so that calling Init again does not stack rows. The loop
        // indexes the tables directly, which covers up to four stars for even counts and five for
        // odd counts.
        Utils.clearChildImmediate (m_StarGrid.transform);
        for (int i = 0; i < r.Star; i++) {
            GameObject star = Instantiate (m_Star.gameObject);
            star.transform.parent = m_StarGrid.transform;
            if (r.Star % 2 == 0)
                star.transform.localPosition = m_evenNumbersPos[i];
            else
                star.transform.localPosition = m_oddNumbersPos[i];
            star.transform.localScale = Vector3.one;
            star.SetActive (true);
        }

    }
}
