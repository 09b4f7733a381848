/*
 * Fills a role tooltip with a boss marker, avatar, one star, stage sprites, name, level and
 * description, and hides itself once no key or mouse button is held. Awake finds the child widgets
 * by fixed paths, so SetRoleTipsView must run after it.
 */
using UnityEngine;

public class RoleTipsView : MonoBehaviour
{
    private Transform boss;
    private UILabel leveLabel;
    private UILabel desLabel;
    private UILabel nameLabel;
    private Transform hero;

    private void Awake()
    {
        boss = Utils.FindObj<Transform>(transform, "BOSS");
        leveLabel = Utils.FindObj<UILabel>(transform, "Level/val");
        desLabel = Utils.FindObj<UILabel>(transform, "des");
        nameLabel = Utils.FindObj<UILabel>(transform, "name");
        hero = Utils.FindObj<Transform>(transform, "hero");
    }

    /// <summary>
    /// 设置英雄信息
    /// </summary>
    /// <param name="roleData"></param>
    /// <param name="roleInfo"></param>
    /// <param name="isBoss"></param>
    /// <param name="lv">当lv小于0时候lv label为空</param>
    public void SetRoleTipsView(RoleData roleData, RoleConfig roleInfo, bool isBoss,int lv)
    {
        boss.gameObject.SetActive(isBoss);
        FUITexture avatarImg = hero.GetComponent<FUITexture>();
        avatarImg.load(roleInfo.icon);

        Transform starRoot = hero.Find("StarRoot");
        if (starRoot != null)
        {
            foreach (Transform star in starRoot)
                star.gameObject.SetActive(false);
        }
        if (roleInfo.originalStar > 0)
        {
            // Only the star node matching originalStar is switched on. Nodes shown for an earlier
            // role are switched off above.
            hero.Find("StarRoot/" + roleInfo.originalStar).gameObject.SetActive(true);
        }
        hero.Find("stage").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStage2SpriteName(roleData);
        hero.Find("stage/right").GetComponent<UISprite>().spriteName = GameUtils.GetRoleStageSpriteName(roleData);
        // The left and right stage sprites always match: the left copies the name just written to
        // the right.
        hero.Find("stage/left").GetComponent<UISprite>().spriteName = hero.Find("stage/right").GetComponent<UISprite>().spriteName;
        nameLabel.text = roleInfo.name;

        // The level comes from roleData when present and otherwise from lv. A negative lv then
        // blanks the label even when roleData is set, so Lv 30 with lv -1 shows nothing.
        if (roleData != null)
        {
            leveLabel.text = roleData.Lv.ToString();
        }
        else
        {
            leveLabel.text = lv.ToString();
        }
        if (lv < 0)
            leveLabel.text = "";
        desLabel.text = roleInfo.descEx;
    }

    void Update()
    {
        // Uses the same rule as the item tooltip: the panel is hidden once Input.anyKey reports
        // that no key or button is held.
        if (gameObject.activeSelf)
        {
            if (!Input.anyKey)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
